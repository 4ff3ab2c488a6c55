using System;
using System.Collections.Generic;
using System.Linq;

namespace View.UI.Windows
{
    /// <summary>
    /// Modal offer to pay premium currency for what is missing. The presenter sets OnConfirm (and
    /// OnOpenShop) after asking; each question clears the previous callbacks.
    /// </summary>
    public class ConfirmWithBucksView : CostWindowView
    {
        public Action OnConfirm;
        public Action OnOpenShop;

        public ConfirmWithBucksView()
        {
            isModal = true;
        }

        private void Awake()
        {
            genericView.SetButtonCallback("btnConfirm", OnConfirmClick);
            genericView.SetButtonCallback("btnShop", OnShopClick, true);
            BindCloseButton();
        }

        /// <summary>
        /// Asks to buy the missing resources of cost for bucksPrice.
        /// </summary>
        public void OnNeedResources2(Data.Cost cost, int bucksPrice, bool showNotEnoughBuy = false, bool showSnooze = false)
        {
            ResetCallbacks();
            costView.mediator.SetView(cost, null);
            genericView.SetText("price", bucksPrice.ToString());
            genericView.SetActive("notEnoughBuy", showNotEnoughBuy, true);
            genericView.SetActive("btnShop", showNotEnoughBuy, true);
            genericView.SetActive("btnSnooze", showSnooze, true);
            Show();
        }

        /// <summary>
        /// Asks to finish the remaining exercise repetitions for fitbucks.
        /// </summary>
        public void OnNeedExercises(Dictionary<Data.Exercise, int> exercisesLeft, int fitbucks)
        {
            ResetCallbacks();
            int repetitions = exercisesLeft != null ? exercisesLeft.Values.Sum() : 0;
            genericView.SetText("message", Data.Loc.Get("skipWorkoutMessage", repetitions));
            genericView.SetText("price", fitbucks.ToString());
            costView.UpdateItemsCount(0);
            genericView.SetActive("notEnoughBuy", false, true);
            genericView.SetActive("btnShop", false, true);
            genericView.SetActive("btnSnooze", false, true);
            Show();
        }

        private void ResetCallbacks()
        {
            OnConfirm = null;
            OnOpenShop = null;
        }

        private void OnConfirmClick()
        {
            Action callback = OnConfirm;
            Hide();
            if (callback != null)
                callback();
        }

        private void OnShopClick()
        {
            Action callback = OnOpenShop;
            Hide();
            if (callback != null)
                callback();
        }
    }
}
