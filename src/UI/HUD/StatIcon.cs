using UnityEngine;
using View.UI.Base;

namespace UI.HUD
{
    /// <summary>
    /// One stat of an exercise: its icon and amount.
    /// </summary>
    public class StatIcon : UIGenericMonoBehaviour
    {
        public Sprite spriteStatIcon { set { genericView.SetSprite("StatIcon", value); } }
        public string txtStatAmount { set { genericView.SetText("StatAmount", value); } }
    }
}
