using UnityEngine;
using View.UI.Base;

namespace View.UI.Windows
{
    /// <summary>
    /// A window with a cost list, built from the cost item prefab on first use.
    /// </summary>
    public abstract class CostWindowView : UIBaseView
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
    }
}
