/*
 * One tab in the lane quest list, writing its name, a single state marker and its selected
 * highlight through named elements of its generic view.
 */
using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// One quest tab of the sport lane quest window.
    /// </summary>
    public class LaneQuestNameItem : UIBaseViewListItem
    {
        public enum QuestState
        {
            Available = 0,
            Locked,
            Claimed
        }

        public string questName { set { genericView.SetText("name", value); } }

        public QuestState state
        {
            set
            {
                // Exactly one of the three markers stays active for any defined state, while a
                // value outside the enum hides all three.
                genericView.SetActive("available", value == QuestState.Available);
                genericView.SetActive("locked", value == QuestState.Locked);
                genericView.SetActive("claimed", value == QuestState.Claimed);
            }
        }

        public override bool selected
        {
            get { return base.selected; }
            set
            {
                // The base value is stored before the highlight is toggled, so the highlight
                // matches what the getter reports.
                base.selected = value;
                genericView.SetActive("selected", value);
            }
        }
    }
}
