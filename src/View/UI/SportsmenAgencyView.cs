using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// The sportsmen agency window.
    /// </summary>
    public class SportsmenAgencyView : UIBaseView
    {
        private void Awake()
        {
            BindCloseButton();
        }
    }
}
