using UnityEngine;
using View.UI.Base;

namespace View.UI.Windows
{
    /// <summary>
    /// The window that unlocks a gym room for its resource cost.
    /// </summary>
    public class GymUnlockView : UIBaseView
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

        private void Awake()
        {
            BindCloseButton();
        }
    }
}
