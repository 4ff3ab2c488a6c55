namespace Core.EventSystem
{
    /// <summary>
    /// The subscriber list behind StaticEvent.Event: handlers are added with += and removed with -=.
    /// </summary>
    public sealed class StaticEventSubscribers<TDelegate> where TDelegate : System.Delegate
    {
        private System.Delegate handlers;
        private System.Delegate invoker;

        public static StaticEventSubscribers<TDelegate> operator +(StaticEventSubscribers<TDelegate> subscribers, TDelegate handler)
        {
            subscribers.handlers = System.Delegate.Combine(subscribers.handlers, handler);
            subscribers.invoker = null;
            return subscribers;
        }

        public static StaticEventSubscribers<TDelegate> operator -(StaticEventSubscribers<TDelegate> subscribers, TDelegate handler)
        {
            subscribers.handlers = System.Delegate.Remove(subscribers.handlers, handler);
            subscribers.invoker = null;
            return subscribers;
        }

        /// <summary>
        /// Every current handler as one TInvoker (an Action of the event's argument types), or
        /// null when nobody listens.
        /// </summary>
        internal TInvoker GetInvoker<TInvoker>() where TInvoker : System.Delegate
        {
            if (handlers == null)
                return null;
            if (invoker == null)
                invoker = System.Delegate.CreateDelegate(typeof(TInvoker), handlers, "Invoke");
            return (TInvoker)invoker;
        }
    }
}
