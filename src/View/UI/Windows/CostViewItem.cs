using UnityEngine;
using View.UI.Base;

namespace View.UI.Windows
{
    /// <summary>
    /// One resource of a cost: its icon and "needed/in storage". Holding it asks for a hint.
    /// </summary>
    public class CostViewItem : UIBaseHintableListItem
    {
        public Data.PlayerProfile.ResourceType resourceType { get; set; }

        public Sprite icon { set { genericView.SetSprite("icon", value); } }
        public string count { set { genericView.SetText("count", value); } }
    }
}
