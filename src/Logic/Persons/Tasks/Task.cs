/*
 * Base for a tree of person tasks. Each node either acts as a leaf running its own OnStart and
 * OnUpdate, or forwards to the first entry of its child list, which works as a queue. A completed
 * child is dropped and the next one started; when the queue empties, the parent starts itself
 * again as a leaf. A canceled child lets later siblings decline through OnPreviousSiblingCanceled
 * and the parent choose through OnChildCanceled. Only the front child is started or activated;
 * queued siblings wait their turn.
 */
namespace Logic.Persons.Tasks
{
    using System.Collections.Generic;

    public abstract class Task
    {
        #region Fields

        private Person _person;

        /// <summary>
        /// Queue of subtasks; only children[0] runs, and the rest wait.
        /// </summary>
        protected List<Task> children;

        /// <summary>
        /// Set only on leaves by Activate; Start uses it so an already running leaf is not started
        /// twice.
        /// </summary>
        private bool _active;

        /// <summary>
        /// Set by Abort on a leaf so its next Update reports Canceled; Activate clears it.
        /// </summary>
        private bool _aborted;

        #endregion

        #region Constructors

        /// <summary>
        /// Initial list capacity only; the list grows past it when needed.
        /// </summary>
        private readonly int childsCapacity = 8;

        public Task(Person person)
        {
            this._person = person;
            this.children = new List<Task>(childsCapacity);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Follows the first child down to the running leaf, so the node being executed decides.
        /// </summary>
        public bool interruptable => !this.hasChildren ? this.isInterruptable : this.children[0].interruptable;

        public Person person => this._person;

        public bool hasChildren => this.children.Count > 0;

        public bool active => this._active;

        protected virtual bool isInterruptable => false;

        #endregion

        #region Methods

        public bool SetTask(Task newTask)
        {
            // Only the running front child is aborted before the whole queue is dropped; a
            // childless node deactivates itself first.
            if (this.hasChildren)
            {
                this.children[0].Abort();
                this.children.Clear();
            }
            else
            {
                this.Deactivate();
            }

            // The new task is kept only if its Start succeeds.
            if (newTask != null && newTask.Start())
            {
                if (this.hasChildren)
                {
                    this.children[this.children.Count - 1] = newTask;
                }
                else
                {
                    this.children.Add(newTask);
                }
            }

            // False when newTask was null or failed to start, leaving this node as a bare leaf.
            return this.hasChildren;
        }

        public void AddTask(Task newTask)
        {
            if (newTask == null)
                return;

            // A childless node was running itself, so it is deactivated and the new task started
            // at once. With existing children, the task is only queued and starts when it reaches
            // the front.
            if (!this.hasChildren)
            {
                this.Deactivate();
                if (newTask.Start())
                    this.children.Add(newTask);
            }
            else
                this.children.Add(newTask);
        }

        /// <summary>
        /// Hands this node and its children over to another person (a converted one).
        /// </summary>
        public void SetPerson(Person person)
        {
            this._person = person;
            foreach (Task child in this.children)
                child.SetPerson(person);
        }

        /// <summary>
        /// Checks this node first, then searches the children depth-first in queue order when
        /// recursive; without recursion only this node is tested.
        /// </summary>
        public T FindTask<T>(bool recursive) where T : Task
        {
            if (this is T)
                return this as T;

            if (recursive)
            {
                foreach (Task child in this.children)
                {
                    var task = child.FindTask<T>(recursive);
                    if (task != null)
                        return task;
                }
            }

            return null;
        }

        public enum UpdateResult
        {
            Running,
            Complete,
            Canceled
        }

        public UpdateResult Update(float dt)
        {
            if (!this.hasChildren)
            {
                // A leaf reports Canceled after Abort and otherwise runs its own OnUpdate.
                return this._aborted ? UpdateResult.Canceled : this.OnUpdate(dt);
            }
            else
            {
                var result = this.children[0].Update(dt);
                if (result == UpdateResult.Complete)
                {
                    // Remove completed child and start next task if it exists.
                    this.children.RemoveAt(0);
                    // After a completion the next queued child is started. With none left, this
                    // node restarts as a leaf, and a failed Start turns into Canceled.
                    return this.hasChildren ? (this.children[0].Start() ? UpdateResult.Running : UpdateResult.Canceled) : (this.Start() ? UpdateResult.Running : UpdateResult.Canceled);
                }
                else if (result == UpdateResult.Canceled)
                {
                    this.children.RemoveAt(0);

                    // Each following sibling may refuse to run after a cancellation by returning
                    // false, and refusing siblings are dropped in turn.
                    while (this.hasChildren && !this.children[0].OnPreviousSiblingCanceled())
                    {
                        this.children.RemoveAt(0);
                    }

                    if (this.hasChildren)
                    {
                        return this.children[0].Start() ? UpdateResult.Running : UpdateResult.Canceled;
                    }
                    else
                    {
                        // With no siblings left, OnChildCanceled decides whether the cancellation
                        // spreads upward or this node restarts itself.
                        if (!this.OnChildCanceled())
                        {
                            return UpdateResult.Canceled;
                        }

                        return this.Start() ? UpdateResult.Running : UpdateResult.Canceled;
                    }
                }
                else
                {
                    return result;
                }
            }
        }

        public bool Start()
        {
            if (!this.hasChildren)
            {
                // A leaf already running (started when it was added) is not started again.
                if (this._active)
                    return true;
                if (this.OnStart())
                {
                    this.Activate();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A node with children starts only its front child.
                return this.children[0].Start();
            }
        }

        public void Abort()
        {
            if (!this.hasChildren)
            {
                this.Deactivate();
                // The leaf is marked aborted after deactivation, so OnDeactivated still sees it as
                // an active task being stopped.
                this._aborted = true;
            }
            else
            {
                this.children[0].Abort();
                this.children.Clear();
            }

            // OnAborted runs for leaves and parents alike, after the subtree has been stopped.
            this.OnAborted();
        }

        protected void Activate()
        {
            if (!this.hasChildren)
            {
                this._active = true;
                this._aborted = false;
                this.OnActivated();
            }
            else
                this.children[0].Activate();
        }

        protected void Deactivate()
        {
            if (!this.hasChildren)
            {
                // OnDeactivated fires only on a real active-to-inactive change, so repeated calls
                // are harmless.
                if (this._active)
                {
                    this._active = false;
                    this.OnDeactivated();
                }
            }
            else
                this.children[0].Deactivate();
        }

        protected virtual bool OnStart()
        {
            return true;
        }

        protected virtual UpdateResult OnUpdate(float dt)
        {
            return UpdateResult.Running;
        }

        protected virtual void OnAborted()
        {
        }

        protected virtual void OnActivated()
        {
        }

        protected virtual void OnDeactivated()
        {
        }

        /// <summary>
        /// Returning false here drops this task from the queue when the task before it was
        /// canceled.
        /// </summary>
        protected virtual bool OnPreviousSiblingCanceled()
        {
            return true;
        }

        /// <summary>
        /// Returning false makes a parent whose queue emptied through cancellation report Canceled
        /// instead of restarting.
        /// </summary>
        protected virtual bool OnChildCanceled()
        {
            return true;
        }

        #endregion
    }
}
