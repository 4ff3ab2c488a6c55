using System;
using UnityEngine;
using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// The training window of a piece of sport equipment: a header and one item per exercise;
    /// clicking an item reports its index.
    /// </summary>
    public class SportsmanTrainingView : UIBaseView
    {
        public GameObject exerciseItemPrefab;

        public event Action<int> onExerciseSelected;

        private SportsmanTrainingExerciseList exercisesInstance;

        public SportsmanTrainingExerciseList exercises
        {
            get
            {
                if (exercisesInstance == null)
                {
                    exercisesInstance = UIViewSubListFactory<SportsmanTrainingExerciseList, SportsmanTrainingExerciseItem>.CreateUiList(genericView.GetTransform("exercises"), exerciseItemPrefab);
                    exercisesInstance.OnItemSelected_Callback += OnExerciseItemSelected;
                }
                return exercisesInstance;
            }
        }

        private void Awake()
        {
            BindCloseButton();
        }

        /// <summary>
        /// One item per exercise: the sportsman trained from and to, its duration, and the free
        /// sportsmen and stored resources it needs.
        /// </summary>
        public void FillExercisesFields(Presentation.SportTrainingViewData viewData)
        {
            genericView.SetText("header", viewData.headerText);
            exercises.UpdateItemsCount(viewData.exercises.Count);
            var icons = Core.Assets.SingletonResource<GUICollections>.instance.storageIcons;
            for (int i = 0; i < viewData.exercises.Count; i++)
            {
                var data = viewData.exercises[i];
                SportsmanTrainingExerciseItem item = exercises[i];
                item.idx = i;
                item.exerciseName = string.Format("{0} > {1}", data.exercise.trainFrom, data.exercise.trainTo);
                item.duration = PrintHelper.GetTimeString(data.exercise.duration);
                item.sportsmenCount = data.availableSportsmen.ToString();
                item.resourceCount = data.resourcesInStorage.ToString();
                if (icons != null)
                    item.icon = icons.GetSprite(data.exercise.needResource);
                item.canTrain = data.canTrain;
            }
        }

        private void OnExerciseItemSelected(SportsmanTrainingExerciseItem item)
        {
            if (onExerciseSelected != null)
                onExerciseSelected(item.idx);
        }
    }
}
