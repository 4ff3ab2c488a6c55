using System;
using View.UI.Base;

namespace View.UI.Windows
{
    /// <summary>
    /// Modal message box with a confirm button and an optional cancel button. Each button runs
    /// the callback given with the message, then closes the box.
    /// </summary>
    public class ConfirmWindow : UIBaseView
    {
        private Action onConfirm;
        private Action onCancel;

        public ConfirmWindow()
        {
            isModal = true;
        }

        private void Awake()
        {
            genericView.SetButtonCallback("btnConfirm", OnConfirmClick);
            genericView.SetButtonCallback("btnCancel", OnCancelClick, true);
            BindCloseButton();
        }

        public void OnCustom(string title, string message, Action onConfirm, bool showCancel, Action onCancel)
        {
            this.onConfirm = onConfirm;
            this.onCancel = onCancel;
            genericView.SetText("title", title);
            genericView.SetText("message", message);
            genericView.SetActive("btnCancel", showCancel, true);
            Show();
        }

        /// <summary>
        /// Tells the player that the price is more than they have.
        /// </summary>
        public void OnNeedMoney(Data.Cost cost)
        {
            OnCustom(Data.Loc.Get("notEnoughMoneyHeader"), Data.Loc.Get("notEnoughMoneyMessage", cost != null ? cost.valueString : string.Empty), null, false, null);
        }

        private void OnConfirmClick()
        {
            Action callback = onConfirm;
            onConfirm = null;
            onCancel = null;
            Hide();
            if (callback != null)
                callback();
        }

        private void OnCancelClick()
        {
            Action callback = onCancel;
            onConfirm = null;
            onCancel = null;
            Hide();
            if (callback != null)
                callback();
        }
    }
}
