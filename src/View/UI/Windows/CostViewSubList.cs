/*
 * Lists the items of a cost and forwards their press and release signals outward. Every item made
 * by CreateNewItem gets listeners on startHint and endHint. These become onShowHintRequest, with
 * the item's resource type and rect, and onHideTooltipRequest. The mediator is created on first
 * access, bound to this list, and reused afterwards.
 */
using System;
using UnityEngine;
using View.UI.Base;

namespace View.UI.Windows
{
    /// <summary>
    /// The resources of a cost. Pressing and holding an item asks for its tooltip; releasing asks
    /// to hide it.
    /// </summary>
    public class CostViewSubList : UIViewSubList<CostViewItem>
    {
        public event Action<Data.PlayerProfile.ResourceType, RectTransform> onShowHintRequest;
        public event Action onHideTooltipRequest;

        private CostViewMediator mediatorInstance;

        public CostViewMediator mediator
        {
            get
            {
                if (mediatorInstance == null)
                    mediatorInstance = new CostViewMediator(this);
                return mediatorInstance;
            }
        }

        protected override CostViewItem CreateNewItem()
        {
            CostViewItem item = base.CreateNewItem();
            item.startHint.AddListener(OnStartHint);
            item.endHint.AddListener(OnEndHint);
            return item;
        }

        private void OnStartHint(UIBaseViewListItem item)
        {
            // An item that is not a CostViewItem, or an event with no subscribers, produces no
            // request. The RectTransform cast gives null if the item has a plain Transform.
            var costItem = item as CostViewItem;
            if (costItem != null && onShowHintRequest != null)
                onShowHintRequest(costItem.resourceType, costItem.transform as RectTransform);
        }

        private void OnEndHint(UIBaseViewListItem item)
        {
            if (onHideTooltipRequest != null)
                onHideTooltipRequest();
        }
    }
}
