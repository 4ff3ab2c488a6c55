using System.Collections.Generic;
using System.Linq;
using BridgeBinder;
using Data;
using Data.Person;
using Data.Sport;
using Logic.Estate;
using Logic.FacadesBase;
using Logic.Persons;
using Logic.Persons.Facade;
using Logic.PlayerProfile;
using Logic.Estate.Facade;
using Logic.SportAgency.Facade;
using Presentation.Facades;
using UnityEngine;

namespace Logic.Facades
{
    /// <summary>
    /// Training on sport equipment: an athlete of the exercise's starting rank takes one unit of
    /// the exercise's resource and trains; its rank changes when the exercise ends.
    /// </summary>
    [BindBridgeInterface(typeof(SportsmanTrainingPresenter))]
    [DisallowMultipleComponent]
    public class SportsmanTrainingLogic : BaseLogicFacade
    {
        public LogicSportsmen sportsmanManager => gameCore.sportsmen;
        public LogicSportAgency sportAgencyLogic => gameCore.sportAgency;
        public IPlayerProfileStorage storage => playerProfile.storage;

        public List<SportExercise> GetExercisesForEquip(int estateTypeId)
        {
            return DataTables.instance.sportExercises.Where(e => e.estateTypeId == estateTypeId).ToList();
        }

        /// <summary>
        /// An athlete of the starting rank is free and the storage holds the resource.
        /// </summary>
        public bool HasResourcesForExercise(SportExercise exercise)
        {
            return sportsmanManager.GetAvailableSportsmanCount(exercise.trainFrom) > 0 && storage.GetResourcesCount(exercise.needResource) > 0;
        }

        /// <summary>
        /// The selected athlete trains when it has the starting rank and is free, otherwise any free
        /// athlete of that rank. The resource is taken once the equipment is taken.
        /// </summary>
        public bool Train(SportExercise sportExercise, int equipmentId, int characterId)
        {
            Equipment equipment;
            if (!HasResourcesForExercise(sportExercise) || !gameCore.equipmentManager.equipment.TryGetValue(equipmentId, out equipment)) return false;

            var sportsman = gameCore.personManager.GetPerson(characterId) as PersonSportsman;
            if (sportsman == null || sportsman.sportsmanType != sportExercise.trainFrom || !sportsman.canSetTask)
                sportsman = GetComponent<LogicPersonManagerBase>().GetSportsman(sportExercise.trainFrom, null, PersonState.Idle, PersonState.ExerciseComplete);
            if (sportsman == null) return false;

            Exercise exercise;
            if (!DataTables.instance.exercises.TryGetValue(sportExercise.exerciseId, out exercise)) exercise = equipment.estateType.exercises.FirstOrDefault();
            if (exercise == null || !sportsman.TryToUseEquipment(equipment, exercise, sportExercise)) return false;

            var cost = new Cost { type = Cost.CostType.ResourcesOnly };
            cost.AddResource(sportExercise.needResource, 1);
            playerProfile.SpendMoney(cost, new global::Core.Analytics.Analytics.MoneyInfo("SportClub", "Training"));
            return true;
        }

        public void SelectEquip(int equipmentId)
        {
            GetComponent<ILogicEquipmentManager>().SelectEquipmentRequest(equipmentId);
        }
    }
}
