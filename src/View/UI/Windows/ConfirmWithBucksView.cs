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
        public Action OnSnooze;

        public ConfirmWithBucksView()
        {
            isModal = true;
        }

        private void Awake()
        {
            genericView.SetButtonCallback("btnConfirm", OnConfirmClick);
            if (genericView.itemsDic.ContainsKey("btnShop"))
                genericView.SetButtonCallback("btnShop", OnShopClick);
            if (genericView.itemsDic.ContainsKey("btnSnooze"))
                genericView.SetButtonCallback("btnSnooze", OnSnoozeClick);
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
            SetActiveIfPresent("notEnoughBuy", showNotEnoughBuy);
            SetActiveIfPresent("btnShop", showNotEnoughBuy);
            SetActiveIfPresent("btnSnooze", showSnooze);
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
            SetActiveIfPresent("notEnoughBuy", false);
            SetActiveIfPresent("btnShop", false);
            SetActiveIfPresent("btnSnooze", false);
            Show();
        }

        private void SetActiveIfPresent(string alias, bool active)
        {
            if (genericView.itemsDic.ContainsKey(alias))
                genericView.SetActive(alias, active);
        }

        private void ResetCallbacks()
        {
            OnConfirm = null;
            OnOpenShop = null;
            OnSnooze = null;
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

        private void OnSnoozeClick()
        {
            Action callback = OnSnooze;
            Hide();
            if (callback != null)
                callback();
        }
    }
}
