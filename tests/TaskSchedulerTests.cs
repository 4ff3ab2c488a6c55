/*
 * Checks that a UnityTaskScheduler holds queued tasks and posted callbacks until Activate runs
 * them in queue order, raises Activated only on the first pass, and makes its context the thread's
 * current SynchronizationContext.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
    public class TaskSchedulerTests
    {
        [Fact]
        public void QueuedTasksAndPostedContinuationsRunOnActivate()
        {
            // Activate replaces the thread's current context, so the old one is saved here and
            // restored in finally; otherwise later tests on this thread would inherit the
            // scheduler's context.
            var previous = SynchronizationContext.Current;
            try
            {
                var scheduler = new UnityTaskScheduler("game");
                var log = new List<string>();
                bool activated = false;
                scheduler.Context.Activated += (s, e) => activated = true;

                var factory = new TaskFactory(scheduler);
                var first = factory.StartNew(() => log.Add("task"));
                scheduler.Context.Post(_ => log.Add("posted"), null);
                Assert.Empty(log);

                scheduler.Activate();

                Assert.True(activated);
                Assert.True(first.IsCompleted);
                Assert.Equal(new[] { "task", "posted" }, log);
                Assert.Same(scheduler.Context, SynchronizationContext.Current);

                // Activated handlers fire once; a task queued later waits for the next pass.
                activated = false;
                factory.StartNew(() => log.Add("second"));
                scheduler.Activate();
                Assert.False(activated);
                Assert.Equal("second", log[2]);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
