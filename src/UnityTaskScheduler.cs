/*
 * Holds queued tasks until Activate is called, then runs them on the calling thread with this
 * scheduler's UnitySynchronizationContext installed there. Activate installs the context, fires
 * its one-shot handlers, runs queued tasks in FIFO order, and then runs posted continuations.
 * Inlining is allowed only on a thread whose current context is this one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

public class UnityTaskScheduler : TaskScheduler
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly UnitySynchronizationContext _context;

    private readonly LinkedList<Task> queue = new LinkedList<Task>();

    public UnityTaskScheduler(string name)
    {
        _name = name;
        _context = new UnitySynchronizationContext(name);
    }

    public string Name { get { return _name; } }

    public UnitySynchronizationContext Context { get { return _context; } }

    public void Activate()
    {
        SynchronizationContext.SetSynchronizationContext(Context);
        Context.Activate();
        ExecutePendingTasks();
        // Continuations run after every queued task. Tasks that those continuations queue wait for
        // the next Activate.
        Context.ExecutePendingContinuations();
    }

    protected override IEnumerable<Task> GetScheduledTasks()
    {
        lock (queue)
        {
            // The queue is copied under the lock, so callers enumerate a snapshot rather than the
            // live list.
            return queue.ToArray();
        }
    }

    protected override void QueueTask(Task task)
    {
        lock (queue)
        {
            queue.AddLast(task);
        }
    }

    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
    {
        if (Context != SynchronizationContext.Current)
        {
            return false;
        }
        if (taskWasPreviouslyQueued)
        {
            lock (queue)
            {
                // Removing the task here stops ExecutePendingTasks from dequeuing it again.
                // Otherwise TryExecuteTask would return false on the second attempt, and that
                // would throw.
                queue.Remove(task);
            }
        }

        return TryExecuteTask(task);
    }

    private void ExecutePendingTasks()
    {
        Task task;
        while (true)
        {
            // Only the dequeue is locked, so a running task can queue more tasks, and those run in
            // the same drain.
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    break;
                }
                task = queue.First.Value;
                queue.RemoveFirst();
            }
            if (task != null)
            {
                // False means the task was already executed elsewhere. The drain treats that as a
                // broken rule.
                if (!TryExecuteTask(task))
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
