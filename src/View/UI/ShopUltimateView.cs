using View.UI.Base;

namespace View.UI
{
    /// <summary>
    /// The premium shop window; ShowItems switches it to the list of items for sale.
    /// </summary>
    public class ShopUltimateView : UIBaseView
    {
        private void Awake()
        {
            BindCloseButton();
        }

        public void ShowItems()
        {
            genericView.SetActive("items", true);
        }
    }
}
