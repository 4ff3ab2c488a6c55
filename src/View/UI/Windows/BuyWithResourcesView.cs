using UnityEngine;
using View.UI.Base;

namespace View.UI.Windows
{
    /// <summary>
    /// Modal purchase of something that costs resources: the cost list shows what is needed and
    /// what is in storage, and the extra price covers what is missing.
    /// </summary>
    public class BuyWithResourcesView : UIBaseView
    {
        public GameObject costItemPrefab;

        private CostViewSubList costViewInstance;

        public CostViewSubList costView
        {
            get
            {
                if (costViewInstance == null)
                    costViewInstance = UIViewSubListFactory<CostViewSubList, CostViewItem>.CreateUiList(genericView.GetTransform("costList"), costItemPrefab);
                return costViewInstance;
            }
        }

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
