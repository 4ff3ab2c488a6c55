using Data.PlayerProfile;
using Presentation.Base;
using UnityEngine;
using View.UI.Base;

namespace Presentation.Facades
{
    /// <summary>
    /// Opens the premium shop at the goods other presenters send the player to.
    /// </summary>
    [DisallowMultipleComponent]
    public class PresentationUltimateShop : BasePresentationFacade
    {
        protected override UIBaseView GetView()
        {
            return gui.shopUltimate;
        }

        /// <summary>
        /// Shows the shop's list of items, where the sport resources are sold.
        /// </summary>
        public void ShowSportResources()
        {
            gui.shopUltimate.ShowItems();
        }

        /// <summary>
        /// Scrolls the list to the item of the resource, named after it; nothing moves when the
        /// list has no such item.
        /// </summary>
        public void ScrollToSportResource(ResourceType resource)
        {
            RectTransform item = gui.shopUltimate.genericView.GetTransform(resource.ToString(), true) as RectTransform;
            if (item != null)
                gui.shopUltimate.CenterScrollToItem(item);
        }
    }
}
