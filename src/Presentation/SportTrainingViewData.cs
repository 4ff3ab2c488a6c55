using System.Collections.Generic;
using System.Linq;
using Data.Sport;
using Logic.Facades;
using Logic.PlayerProfile;
using Logic.SportAgency.Facade;

namespace Presentation
{
    /// <summary>
    /// What the training window lists for the selected sport equipment: each exercise with the
    /// free athletes of its starting rank and the units of its resource in the storage.
    /// </summary>
    public class SportTrainingViewData
    {
        public class ExerciseItem
        {
            public SportExercise exercise;
            public int availableSportsmen;
            public int resourcesInStorage;

            public bool canTrain
            {
                get { return availableSportsmen > 0 && resourcesInStorage > 0; }
            }
        }

        public readonly List<ExerciseItem> exercises;
        public string headerText;

        public SportTrainingViewData(List<SportExercise> sportExercises, IPlayerProfileStorage storage, LogicSportsmen sportsmanManager, LogicSportAgency sportAgencyLogic)
        {
            exercises = sportExercises.Select(e => new ExerciseItem
            {
                exercise           = e,
                availableSportsmen = sportsmanManager.GetAvailableSportsmanCount(e.trainFrom),
                resourcesInStorage = storage.GetResourcesCount(e.needResource)
            }).ToList();
        }
    }
}
