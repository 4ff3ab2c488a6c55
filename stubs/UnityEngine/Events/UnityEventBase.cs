// Stands in for the Unity engine (UnityEngine.Events): the listener list shared by every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate listener)
        {
            listeners.Add(listener);
        }

        protected void Remove(Delegate listener)
        {
            listeners.Remove(listener);
        }

        protected List<Delegate> Snapshot()
        {
            return new List<Delegate>(listeners);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }
}
