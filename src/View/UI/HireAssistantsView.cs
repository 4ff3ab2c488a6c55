/*
 * UI for hiring assistants. The view builds a list of items from a prefab under the child
 * hireAssistentsList on first use. Each item exposes write-only properties that push a name, cost,
 * skill icon and amount into named children, and holds one portrait object.
 */
namespace View.UI
{
    using UnityEngine;
    using View.UI.Base;

    public class HireAssistantsView : UIBaseView
    {
        public GameObject hireViewItemPrefab;
        private HireAssistantsViewList hireItemsInstance;

        /// <summary>
        /// Built on first access, then cached.
        /// </summary>
        public HireAssistantsViewList hireItems => (hireItemsInstance ?? (hireItemsInstance = UIViewSubListFactory<HireAssistantsViewList, HireAssistantsViewItem>.CreateUiList(genericView.GetTransform("hireAssistentsList", false), hireViewItemPrefab)));

        private void Awake()
        {
            BindCloseButton();
        }
    }

    public class HireAssistantsViewItem : UIBaseViewListItem
    {
        private Transform portraitHolder;
        private GameObject portraitObject;

        public string assistantName { set => genericView.SetText("nameText", value); }

        public Data.Cost hireCost
        {
            set
            {
                // Any cost type other than BucksOnly shows the coin sprite.
                genericView.SetSprite("currencyIcon", value.type != Data.Cost.CostType.BucksOnly
                    ? Data.Cost.GetSpriteCoins()
                    : Data.Cost.GetSpriteBucks());
                genericView.SetText("currencyCount", value.valueString);
            }
        }
        public Sprite skillIcon { set => genericView.SetSprite("skillIcon", value); }
        public string skillAmount { set => genericView.SetText("skillAmount", value); }

        protected override void Awake()
        {
            base.Awake();
            portraitHolder = genericView.GetTransform("portraitHolder", false);
        }

        /// <summary>
        /// The previous portrait is deactivated and dropped, and the new one is reparented keeping
        /// its local layout. Without a holder nothing happens, and passing null only clears the
        /// slot.
        /// </summary>
        public void SetPortrat(GameObject portraitObject)
        {
            if (portraitHolder != null)
            {
                if (this.portraitObject != null)
                {
                    this.portraitObject.SetActive(false);
                    this.portraitObject = null;
                }

                if (portraitObject != null)
                {
                    portraitObject.transform.SetParent(portraitHolder, false);
                    portraitObject.SetActive(true);
                    this.portraitObject = portraitObject;
                }
            }
        }
    }

    public class HireAssistantsViewList : UIViewSubList<HireAssistantsViewItem>
    {
    }
}
