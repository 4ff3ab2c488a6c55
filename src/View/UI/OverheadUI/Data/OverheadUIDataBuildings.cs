using UnityEngine;

namespace View.UI.OverheadUI.Data
{
    /// <summary>
    /// What a building's overhead icon shows.
    /// </summary>
    public struct OverheadUIDataBuildings
    {
        /// <summary>Each state is drawn with the GUI common icon of the same index.</summary>
        public enum State
        {
            LaneQuestAgentInProgress = 0,
            LaneQuestAgentComplete,
            TimeQuestAgent
        }

        public State state;

        public void ApplyData(SingleActionIcon target)
        {
            Sprite[] icons = global::Core.Assets.SingletonResource<GUICollections>.instance.commonIcons.array;
            target.icon = ((int)state < icons.Length) ? icons[(int)state] : null;
            target.level = -1;
        }
    }
}
