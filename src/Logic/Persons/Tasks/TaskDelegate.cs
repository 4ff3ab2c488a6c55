/*
 * Builds a task from callbacks, so simple tasks need no subclass. Each lifecycle hook forwards to
 * the matching optional delegate in an Actions value and passes the task itself. A missing
 * callback falls back to a fixed default: start, previous-sibling-canceled and child-canceled
 * return true, update returns Complete, interruptable returns false, and the others do nothing.
 */
using System;

namespace Logic.Persons.Tasks
{
	public class TaskDelegate : Task
	{
		public struct Actions
		{
			public Func<Task, bool> onStart;
			public Action<Task> onActivated;
			public Action<Task> onDeactivated;
			public Func<Task, UpdateResult> onUpdate;
			public Action<Task> onAborted;
			public Func<Task, bool> onPreviousSiblingCanceled;
			public Func<Task, bool> onChildCanceled;
			public Func<Task, bool> isInterruptable;
		}

		/// <summary>
		/// Copied by value at construction, so later changes to the caller's Actions struct do not
		/// reach this task.
		/// </summary>
		private Actions actions;

        public TaskDelegate(Person person, Actions actions)
            : base(person)
		{
            this.actions = actions;
		}

		protected override bool isInterruptable
		{
			get
			{
				// Without a callback, the task cannot be interrupted.
				return this.actions.isInterruptable != null && this.actions.isInterruptable(this);
			}
		}

		protected override bool OnStart()
		{
			// Without a callback, the start succeeds.
			return this.actions.onStart == null || this.actions.onStart(this);
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			// Without onUpdate, the task completes on its first update.
			return this.actions.onUpdate == null ? UpdateResult.Complete : this.actions.onUpdate(this);
		}

		protected override void OnAborted()
		{
			if (this.actions.onAborted != null)
			{
                this.actions.onAborted(this);
			}
		}

		protected override void OnActivated()
		{
			if (this.actions.onActivated != null)
			{
				this.actions.onActivated(this);
			}
		}

		protected override void OnDeactivated()
		{
			if (this.actions.onDeactivated != null)
			{
				this.actions.onDeactivated(this);
			}
		}

		protected override bool OnPreviousSiblingCanceled()
		{
			// Without a callback, the result is true.
			return this.actions.onPreviousSiblingCanceled == null || this.actions.onPreviousSiblingCanceled(this);
		}

		protected override bool OnChildCanceled()
		{
			return this.actions.onChildCanceled == null || this.actions.onChildCanceled(this);
		}
	}
}
