using System.Linq;
using Data;
using Data.Person;
using Data.Room;
using Logic.FacadesBase;
using Logic.Persons;
using Logic.Persons.Facade;
using UnityEngine;

namespace Logic.JuiceBar.Facade
{
    /// <summary>
    /// The juice bar: its clients take the seats in the juice-bar room, and its fruit trees open
    /// with the player's level.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicJuiceBar : BaseLogicFacade
    {
        [Tooltip("Player level from which each fruit tree is available, by tree index.")]
        public int[] treeUnlockLevels = { 1, 3, 5, 8 };

        private string juiceBarRoomName => gameCore.roomManager.GetRoomNameOfType(RoomType.JuiceBar);

        /// <summary>
        /// Juicers in the juice bar that are not queueing or leaving.
        /// </summary>
        public int GetCurrentClientsCount()
        {
            return GetComponent<LogicPersonManagerBase>().GetCharactersCount(typeof(PersonJuicer), juiceBarRoomName,
                PersonState.Entering, PersonState.Idle, PersonState.WorkoutPending, PersonState.Workout, PersonState.ExerciseComplete);
        }

        /// <summary>
        /// One client per seat of the juice-bar room.
        /// </summary>
        public int GetMaxClientsCount()
        {
            return gameCore.equipmentManager.equipment.Values.Count(e => e.roomName == juiceBarRoomName);
        }

        /// <summary>
        /// Serves a waiting juicer its ordered juice from the storage: it starts drinking and the
        /// juice is taken. False when there is no order to serve, no such juice or the juicer is
        /// not sitting.
        /// </summary>
        public bool ServeOrder(int juicerId)
        {
            var juicer = gameCore.personManager.GetPerson(juicerId) as PersonJuicer;
            var order = juicer != null ? juicer.juiceQuest : null;
            Exercise drink;
            if (order == null || order.served || playerProfile.storage.GetResourcesCount(order.juice) < 1 ||
                !DataTables.instance.exercises.TryGetValue(order.exerciseId, out drink) ||
                !juicer.Drink(drink, (float) drink.duration.TotalSeconds)) return false;

            var cost = new Cost { type = Cost.CostType.ResourcesOnly };
            cost.AddResource(order.juice, 1);
            playerProfile.SpendMoney(cost, new global::Core.Analytics.Analytics.MoneyInfo("JuiceBar", order.juice.ToString()));
            order.state.served = true;
            gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);
            return true;
        }

        public bool IsTreeAvailable(int idx)
        {
            return idx >= 0 && idx < treeUnlockLevels.Length && playerProfile.level >= treeUnlockLevels[idx];
        }
    }
}
