
namespace View.UI.Windows
{
    /// <summary>
    /// Modal purchase of something that costs resources: the cost list shows what is needed and
    /// what is in storage, and the extra price covers what is missing.
    /// </summary>
    public class BuyWithResourcesView : CostWindowView
    {
        public int priceTotal { set { genericView.SetText("priceTotal", value.ToString()); } }
        public bool extraPriceOn { set { genericView.SetActive("extraPrice", value); } }

        public BuyWithResourcesView()
        {
            isModal = true;
        }

        private void Awake()
        {
            BindCloseButton();
        }
    }
}
