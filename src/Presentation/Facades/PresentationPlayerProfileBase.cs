using BridgeBinder;
using Data;
using Logic.PlayerProfile;
using Presentation.Base;
using Presentation.Providers;

namespace Presentation.Facades
{
    /// <summary>
    /// The player's profile for the views: money and storage from the bound profile logic, and the
    /// storage-full warning.
    /// </summary>
    [BindBridgeInterface(typeof(IPlayerProfileManager))]
    public abstract class PresentationPlayerProfileBase : BasePresentationFacade<IPlayerProfileManager>, IPlayerProfileInteractionProvider
    {
        public int coins
        {
            get { return logic.coins; }
        }

        public IPlayerProfileStorage storage
        {
            get { return logic.storage; }
        }

        [BindBridgeSubscribe]
        protected void Subscribe(IPlayerProfileManager playerProfileManager)
        {
            logic = playerProfileManager;
        }

        [BindBridgeUnsubscribe]
        protected void Unsubscribe(IPlayerProfileManager playerProfileManager)
        {
            logic = null;
        }

        /// <summary>
        /// Storage is enlarged with resources from the premium shop, so the shop is opened: at once,
        /// or once the player confirms the warning when it is to be shown first.
        /// </summary>
        public virtual void WarnStorageIsFull(bool showWarningFirst)
        {
            if (showWarningFirst)
                gui.confirmWnd.OnCustom(Loc.Get("storageIsFullHeader"), Loc.Get("storageIsFullMessage"), OpenStorageShop, true, null);
            else
                OpenStorageShop();
        }

        private void OpenStorageShop()
        {
            gui.shopUltimate.Show();
            gui.shopUltimate.ShowItems();
        }
    }
}
