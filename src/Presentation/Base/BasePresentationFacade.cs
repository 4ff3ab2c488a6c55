using System;
using System.Collections;
using System.Linq;
using Data;
using Data.Person;
using Data.Sport;
using Presentation.Providers;
using UnityEngine;
using View.UI;
using View.UI.Base;

namespace Presentation.Base
{
    /// <summary>
    /// Base of every presentation facade: a component on the presentation object that the bridge
    /// binds to its logic partner, with the GUI root and the interaction providers that sit on the
    /// same object.
    /// </summary>
    public abstract class BasePresentationFacade : MonoBehaviour
    {
        protected BasePresentationCommon common;

        private ICharacterInteractionProvider     characterInteractionProvider_;
        private IEquipmentInteractionProvider     equipmentInteractionProvider_;
        private IClubInteractionProvider          clubInteractionProvider_;
        private IPlayerProfileInteractionProvider playerProfileInteractionProvider_;
        private IQuestsInteractionProvider        questsInteractionProvider_;
        private ISportsmenInteractionProvider     sportsmenInteractionProvider_;

        public GUIRoot gui
        {
            get { return common.gui; }
        }

        public ICharacterInteractionProvider characterInteractionProvider
        {
            get { return GetProvider(ref characterInteractionProvider_); }
        }

        public IEquipmentInteractionProvider equipmentInteractionProvider
        {
            get { return GetProvider(ref equipmentInteractionProvider_); }
        }

        /// <summary>
        /// Null when no club presentation sits on this object.
        /// </summary>
        public IClubInteractionProvider clubInteractionProvider
        {
            get { return GetProvider(ref clubInteractionProvider_); }
        }

        public IPlayerProfileInteractionProvider playerProfileInteractionProvider
        {
            get { return GetProvider(ref playerProfileInteractionProvider_); }
        }

        public IQuestsInteractionProvider questsInteractionProvider
        {
            get { return GetProvider(ref questsInteractionProvider_); }
        }

        public ISportsmenInteractionProvider sportsmenInteractionProvider
        {
            get { return GetProvider(ref sportsmenInteractionProvider_); }
        }

        /// <summary>
        /// Subclasses declare their own Awake and OnDestroy, which hide the base's, so the facade
        /// joins the bridge when it is enabled (right after Awake) and leaves it when disabled (right
        /// before OnDestroy).
        /// </summary>
        protected void OnEnable()
        {
            BridgeBinder.Bridge.Register(this);
        }

        protected void OnDisable()
        {
            BridgeBinder.Bridge.Unregister(this);
        }

        /// <summary>
        /// The window this facade presents; null for facades without one.
        /// </summary>
        protected virtual UIBaseView GetView()
        {
            return null;
        }

        /// <summary>
        /// Reopens this facade's window, e.g. after a confirmation dialog shown over it.
        /// </summary>
        protected virtual void GoBackToMyView()
        {
            UIBaseView view = GetView();
            if (view != null)
                view.Show();
        }

        /// <summary>
        /// Runs the action on the next frame.
        /// </summary>
        protected void DelayedInvoke(Action action)
        {
            StartCoroutine(DelayedInvokeJob(action));
        }

        /// <summary>
        /// Quotes the bucks price of the missing athletes and asks the player; onPurchase gets the
        /// quoted cost when the player agrees, onCancel runs when the player declines. Nothing is
        /// paid here.
        /// </summary>
        protected void EvaluateSportsmenPurchase(SportsmanCostUnit[] shortage, Action<Cost> onPurchase, Action onCancel = null)
        {
            Cost cost = sportsmenInteractionProvider.GetSportsmenCost(shortage);
            gui.confirmWnd.OnCustom(Loc.Get("sportsmenPurchaseHeader"),
                                    Loc.Get("sportsmenPurchaseMessage", shortage.Sum(u => u.count), cost.value),
                                    () => onPurchase(cost), true, onCancel);
        }

        /// <summary>
        /// The same offer for one missing athlete of the given rank.
        /// </summary>
        protected void EvaluateSportsmenPurchase(SportsmanType sportsmanType, Action<Cost> onPurchase, Action onCancel)
        {
            EvaluateSportsmenPurchase(new[] { new SportsmanCostUnit { sportsmanType = sportsmanType, count = 1 } }, onPurchase, onCancel);
        }

        private static IEnumerator DelayedInvokeJob(Action action)
        {
            yield return null;
            action();
        }

        private T GetProvider<T>(ref T cached) where T : class
        {
            if (cached == null)
                cached = GetComponent<T>();
            return cached;
        }
    }
}
