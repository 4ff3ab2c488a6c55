/*
 * Popup view for a locked feature that writes its description into the generic view's
 * "descriptionText" field and calls BindCloseButton on Awake.
 */
using View.UI.Base;

namespace View.UI
{
    public class FeatureLockedView : UIBaseView
    {
        public string description { set { genericView.SetText("descriptionText", value); } }

        void Awake()
        {
            BindCloseButton();
        }
    }
}
