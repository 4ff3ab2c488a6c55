/*
 * Collects posted callbacks in a thread-safe queue and runs them only when
 * ExecutePendingContinuations is called, on that caller's thread. It also offers an Activated
 * event whose handlers run at most once per Activate call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

public class UnitySynchronizationContext : SynchronizationContext
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _name;

    private readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> queue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();

    private EventHandler _activated;

    public UnitySynchronizationContext(string name)
    {
        _name = name;
    }

    public string Name { get { return _name; } }

    public event EventHandler Activated
    {
        add
        {
            var activated = _activated;

            EventHandler newActivated;
            do
            {
                newActivated = activated;
                // This is a compare-and-swap retry loop: it repeats until no other thread changed
                // _activated between the read and the write, so concurrent subscriptions are not
                // lost.
                activated = Interlocked.CompareExchange(ref _activated, (EventHandler)Delegate.Combine(newActivated, value), activated);
            }
            while (activated != newActivated);
        }
        remove
        {
            var activated = _activated;

            EventHandler newActivated;
            do
            {
                newActivated = activated;
                // The same retry loop, so concurrent unsubscriptions are not lost.
                activated = Interlocked.CompareExchange(ref _activated, (EventHandler)Delegate.Remove(newActivated, value), activated);
            }
            while (activated != newActivated);
        }
    }

    /// <summary>
    /// Handlers fire once; the subscription list is taken and cleared before calling them.
    /// </summary>
    public void Activate()
    {
        // Any handler added during or after this call waits for the next Activate.
        var activated = Interlocked.Exchange(ref _activated, null);
        if (activated != null)
        {
            activated(this, EventArgs.Empty);
        }
    }

    public override void Post(SendOrPostCallback d, object state)
    {
        queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
    }

    public void ExecutePendingContinuations()
    {
        KeyValuePair<SendOrPostCallback, object> item;
        // TryTake does not block, so the loop ends as soon as the queue is empty. Callbacks posted
        // while draining run in the same pass, and an exception from a callback leaves the later
        // items queued.
        while (queue.TryTake(out item))
        {
            item.Key(item.Value);
        }
    }
}
