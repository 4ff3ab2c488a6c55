/*
 * Runs a dialog between two idle persons in the same room. The constructor marks the initiator
 * IdleInteraction. OnStart checks that the dialog is still possible and walks toward the partner.
 * OnMoveComplete, if the two are close enough, marks the partner, turns both to face each other
 * and loops Dialog_Random on each. OnUpdate then counts down the emote time while checking the
 * conditions, and any exit goes through Cleanup. Setting otherPersonId to PersonData.InvalidId
 * marks that there is no partner.
 */
using System;
using Core.EventSystem;
using Data.Person;
using Data.Room;
using Logic.Persons.Events;

namespace Logic.Persons.Tasks
{
	public class TaskInteraction : Task
	{
		private int otherPersonId;
		private TimeSpan emoteTime;
		/// <summary>
		/// True while walking to the partner; OnUpdate skips all checks until the move callback
		/// clears it.
		/// </summary>
		private bool walking = false;

		public TaskInteraction(Person person, Person otherPerson, AnimationSocial emote, float emoteTime) : base(person)
		{
			this.otherPersonId = otherPerson.id;
			this.emoteTime = TimeSpan.FromSeconds(emoteTime);
			// OnStart requires this IdleInteraction mark, so the initiator must not be reset
			// between construction and start.
			person.idleType = Person.IdleType.IdleInteraction;
		}

		protected override bool isInterruptable
		{
			get
			{
				return true;
			}
		}

		public static bool IsInteractionPossible(Person person, Person otherPerson)
		{
			int selectedPersonId = person.personManager.selectedCharacterId;

            // Both persons must be in Idle state, in the same room, and not the selected
            // character.
            return person.data.state == PersonState.Idle && person.id != selectedPersonId &&
                    otherPerson.data.state == PersonState.Idle && otherPerson.id != selectedPersonId &&
                    person.data.roomName == otherPerson.data.roomName;
        }

		protected override bool OnStart()
		{
			if (this.otherPersonId != PersonData.InvalidId)
			{
				Person otherPerson;

                if ((otherPerson = this.person.personManager.GetPerson(this.otherPersonId)) != null)
                {
                    if (IsInteractionPossible(this.person, otherPerson) &&
                        this.person.idleType == Person.IdleType.IdleInteraction && otherPerson.idleType == Person.IdleType.Idle)
                    {
						this.walking = true;

						StaticEvent<MoveCharacterEvent.Delegate, Person, CharacterDestination, bool, int, Action<int, bool>>.Send(this.person,
								new CharacterDestination(otherPerson), false, -1, this.OnMoveComplete);

						return true;
					}
				}
			}

            // On any failed check, the partner is dropped and the initiator returns to Idle.
            this.otherPersonId = PersonData.InvalidId;
			this.person.idleType = Person.IdleType.Idle;
			return false;
		}

		protected override void OnDeactivated()
		{
			this.Cleanup(this.otherPersonId == PersonData.InvalidId ? null : this.person.personManager.GetPerson(this.otherPersonId));
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			if (!this.walking)
			{
				if (this.otherPersonId != PersonData.InvalidId)
				{
					Person otherPerson;
					if ((otherPerson = this.person.personManager.GetPerson(this.otherPersonId)) != null)
					{
                        // Any broken condition, including drifting apart, cancels the dialog and
                        // resets both persons.
                        if (!IsInteractionPossible(this.person, otherPerson) ||
                            this.person.idleType != Person.IdleType.IdleInteraction || otherPerson.idleType != Person.IdleType.IdleInteraction ||
							!this.IsCloseEnough(otherPerson))
						{
							this.Cleanup(otherPerson);

							return UpdateResult.Canceled;
						}

						// Example: an emote time of 3.5 s at dt 0.02 completes after about 175
						// updates.
						this.emoteTime -= TimeSpan.FromSeconds(dt);
						if (this.emoteTime <= TimeSpan.Zero)
						{
							this.Cleanup(otherPerson);
							return UpdateResult.Complete;
						}
					}
					else
					{
						this.Cleanup(null);

						return UpdateResult.Canceled;
					}
				}
				else
				{
					this.Cleanup(null);

					return UpdateResult.Canceled;
				}
			}
			return UpdateResult.Running;
		}

		protected override bool OnChildCanceled()
		{
			return false;
		}

		private void OnMoveComplete(int personId, bool result)
		{
			this.walking = false;

			if (result)
			{
				if (this.otherPersonId != PersonData.InvalidId)
				{
					Person otherPerson;
					if ((otherPerson = this.person.personManager.GetPerson(this.otherPersonId)) != null)
					{
                        if (IsInteractionPossible(this.person, otherPerson) &&
							otherPerson.idleType == Person.IdleType.Idle && this.IsCloseEnough(otherPerson))
						{
							otherPerson.idleType = Person.IdleType.IdleInteraction;

							StaticEvent<CharacterLookAtEvent.Delegate, Person, CharacterDestination, Action>.Send(this.person, new CharacterDestination(otherPerson), null);
							StaticEvent<CharacterLookAtEvent.Delegate, Person, CharacterDestination, Action>.Send(otherPerson, new CharacterDestination(this.person), null);
							// An emote count of -1 is paired with StopCharacterEvent in Cleanup,
							// which ends the emote.
							StaticEvent<PlayEmoteAnimationEvent.Delegate, Person, AnimationSocial, int, bool, Action>.Send(this.person, AnimationSocial.Dialog_Random, -1, false, null);
							StaticEvent<PlayEmoteAnimationEvent.Delegate, Person, AnimationSocial, int, bool, Action>.Send(otherPerson, AnimationSocial.Dialog_Random, -1, false, null);

							return;
						}
                    }
				}
			}

			// A failed walk or a partner who no longer fits aborts the task.
			this.Abort();
		}

		private bool IsCloseEnough(Person otherPerson)
		{
            // Uses a square window of 2 units on each axis: dx 2 and dy 2 pass, dx 2.1 fails.
            return Math.Abs(otherPerson.data.position.x - this.person.data.position.x) <= 2 &&
				   Math.Abs(otherPerson.data.position.y - this.person.data.position.y) <= 2;
		}

		private void Cleanup(Person otherPerson)
		{
			if (otherPerson != null)
			{
				// Only persons still idle and in IdleInteraction are stopped, so someone who has
				// moved on to other work is left alone.
				if (otherPerson.data.state == PersonState.Idle && otherPerson.idleType == Person.IdleType.IdleInteraction)
				{
					StaticEvent<StopCharacterEvent.Delegate, Person>.Send(otherPerson);
					otherPerson.idleType = Person.IdleType.Idle;
				}
			}

			if (this.person.data.state == PersonState.Idle && this.person.idleType == Person.IdleType.IdleInteraction)
			{
				StaticEvent<StopCharacterEvent.Delegate, Person>.Send(this.person);
				this.person.idleType = Person.IdleType.Idle;
			}

			this.otherPersonId = PersonData.InvalidId;
		}
	}
}
