/*
 * Write-only properties for one exercise row, each pushing its value into a named text, image or
 * object of the row's generic view. The counts and duration arrive already formatted as strings.
 */
using UnityEngine;
using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// One exercise of the sportsman training window.
    /// </summary>
    public class SportsmanTrainingExerciseItem : UIBaseViewListItem
    {
        public string exerciseName { set { genericView.SetText("name", value); } }
        public Sprite icon { set { genericView.SetSprite("icon", value); } }
        public string duration { set { genericView.SetText("duration", value); } }
        public string sportsmenCount { set { genericView.SetText("sportsmenCount", value); } }
        public string resourceCount { set { genericView.SetText("resourceCount", value); } }
        /// <summary>
        /// Only toggles the canTrain element and does not block clicks on the row.
        /// </summary>
        public bool canTrain { set { genericView.SetActive("canTrain", value); } }
    }
}
