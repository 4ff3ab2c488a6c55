/*
 * Moves a person to a CharacterDestination by sending a MoveCharacterEvent. It learns the outcome
 * through the OnMoveComplete callback, which OnUpdate then acts on. A failed move is retried after
 * retryDelay seconds, up to numRetries times: a negative value means no limit and zero cancels on
 * the first failure. While active, the task can change destination or pace, and a temporary pace
 * change can revert after a timer.
 */
using Data.Room;
using Core.EventSystem;
using Logic.Persons.Events;

namespace Logic.Persons.Tasks
{
	public class TaskGoto : Task
	{
		private CharacterDestination destination;
		private bool run;
		/// <summary>
		/// Remaining retries; a negative value means retry forever.
		/// </summary>
		private int numRetries;
		private float retryDelay;
		private bool noInterrupt;
		private int priorityDelta;

		private bool complete;
		private bool success;
		private float retryLeft;
		/// <summary>
		/// Seconds until a temporary pace change flips back; 0 means none is pending.
		/// </summary>
		private float returnBackModeTimeLeft;

		public TaskGoto(Person person, CharacterDestination destination, bool run, int priorityDelta = 0, int numRetries = -1, float retryDelay = 1f, bool noInterrupt = false)
			: base(person)
		{
			this.destination = destination;
			this.run = run;
			this.numRetries = numRetries;
			this.retryDelay = retryDelay;
			this.noInterrupt = noInterrupt;
			this.priorityDelta = priorityDelta;
			this.returnBackModeTimeLeft = 0f;

			// Preparing here sets the flags to "not complete" before the first activation.
			this.Prepare();
		}

		protected override bool isInterruptable
		{
			get
			{
				if (this.noInterrupt)
				{
					return false;
				}

                switch (this.destination.mode)
                {
                    case CharacterDestination.Mode.Coordinates:
                        return true;
                    case CharacterDestination.Mode.Equipment:
                        // Toward equipment, interruption is allowed only with no children or when
                        // the first child can be interrupted.
                        return !this.hasChildren || this.children[0].interruptable;
                    case CharacterDestination.Mode.Zone:
                        return true;
                }

				// Any other destination mode cannot be interrupted.
				return false;
			}
		}

		protected override void OnAborted()
		{
			// Only a move still in flight needs an explicit stop.
			if (!this.complete)
			{
				StaticEvent<StopCharacterEvent.Delegate, Person>.Send(this.person);
			}
		}

		protected override void OnActivated()
		{
			this.Prepare();
			this.SendCharacter();
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			if (this.complete)
			{
				if (!this.success)
				{
					// Trace with numRetries 3 and retryDelay 0: failures 1 to 3 each decrement the
					// count and resend at once, and the fourth failure reaches 0 and cancels, for
					// four attempts in total.
					if (this.numRetries != 0)
					{
						if (this.retryLeft <= 0f)
						{
							if (this.numRetries > 0)
							{
								this.numRetries--;
							}

							this.Prepare();
							this.SendCharacter();
						}
						else
						{
							// With a nonzero delay, the wait counts down by frame time before the
							// resend.
							this.retryLeft -= dt;
						}
					}
					else
					{
						// Children are cleared before the cancel is reported.
						this.children.Clear();

						return UpdateResult.Canceled;
					}
				}
				else
				{
					return UpdateResult.Complete;
				}
			}
			else
			{
				if (this.returnBackModeTimeLeft > 0f)
				{
					this.returnBackModeTimeLeft -= dt;

					if (this.returnBackModeTimeLeft <= 0f)
					{
						// The call passes the default returnBackTime of 0, so flipping back does
						// not start another timer.
						this.ChangeMovementMode(!this.run);
					}
				}
			}

			return UpdateResult.Running;
		}

		public void UpdateDestination(CharacterDestination destination, bool run)
		{
			if (this.destination != destination || this.run != run)
			{
				this.destination = destination;
				this.run = run;

				// An inactive task only stores the new values; OnActivated sends them later.
				if (this.active)
				{
					this.Prepare();
					this.SendCharacter();
				}
			}
		}

		public void ChangeMovementMode(bool run, float returnBackTime = 0)
		{
			// Has no effect when the pace is unchanged or the move has already finished.
			if (this.run != run && !this.complete)
			{
				this.run = run;
				this.returnBackModeTimeLeft = returnBackTime;
				StaticEvent<ChangeCharacterMovementModeEvent.Delegate, Person, bool>.Send(this.person, run);
			}
		}

		/// <summary>
		/// Only records the outcome; retry or completion is decided in OnUpdate.
		/// </summary>
		private void OnMoveComplete(int personId, bool result)
		{
			this.complete = true;
			this.success = result;
		}

		private void Prepare()
		{
			this.complete = false;
			this.success = false;
			this.retryLeft = this.retryDelay;
		}

		private void SendCharacter()
        {
            StaticEvent<MoveCharacterEvent.Delegate, Person, CharacterDestination, bool, int, System.Action<int, bool>>.Send(this.person, this.destination, this.run, this.priorityDelta, this.OnMoveComplete);
		}
	}
}
