/*
 * Controls what a person does while idle. It tracks how long the person has stayed in Idle state
 * while unselected or selected. Once the unselected time reaches a threshold and idleType is Idle,
 * each update makes a weighted random choice: a greeting emote, a walk within the idle zone, or a
 * dialog with another idle person. Each action winds the unselected timer back, so the next roll
 * waits a set delay.
 */
using System;
using Core.EventSystem;
using Data;
using Data.Person;
using Data.Room;
using Logic.Persons.Events;
using MathHelpers;
using UnityEngine;

namespace Logic.Persons.Tasks
{
	public class TaskIdle : Task
	{
		private string idleZoneName { get; set; }
        public object IdleSelector { get; private set; }
        private float timeIdleNoSelect;
		private float timeIdleSelected;

		public TaskIdle(Person person, string idleZoneName) : base(person)
		{
			this.idleZoneName = idleZoneName;
            
        }

		protected override bool isInterruptable
		{
			get
			{
				return true;
			}
		}

		protected override void OnActivated()
		{
			this.timeIdleNoSelect = 0f;
			this.timeIdleSelected = 0f;

			this.person.idleType = Person.IdleType.Idle;
		}

		protected override void OnDeactivated()
		{
			this.timeIdleNoSelect = 0f;
			this.timeIdleSelected = 0f;
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			if (this.person.data.state == PersonState.Idle)
			{
				// Selection resets the unselected timer, and being unselected resets the selected
				// timer.
				if (this.person.personManager.selectedCharacterId == this.person.id)
				{
					this.timeIdleNoSelect = 0f;
					this.timeIdleSelected += dt;
				}
				else
				{
					this.timeIdleNoSelect += dt;
					this.timeIdleSelected = 0f;
				}
			}
			else
			{
				this.timeIdleNoSelect = 0f;
				this.timeIdleSelected = 0f;
			}

			if (this.person.idleType == Person.IdleType.Idle)
			{
                var settings = this.person.personManager.idleSettings;
                
                if (this.timeIdleNoSelect >= settings.timeIdleUnselectedToDoSomething)
				{
					var random = UnityEngine.Random.value;

					// The weights are per-second chances scaled by the frame time dt. The returned
					// index picks one of the actions below; any other value does nothing.
					switch (RandomSelector.SelectFrom(new float[]
						{
                            settings.idleGreetingEmoteChancePerSecond*dt, 
                            settings.idleWalkChancePerSecond*dt, 
                            settings.idleInteractionChancePerSecond*dt
						}))
                    {
						case 0:
							StaticEvent<PlayEmoteAnimationEvent.Delegate, Person, AnimationSocial, int, bool, Action>.Send(this.person, AnimationSocial.Greeting, 1, true, null);
							// Example: a threshold of 10 s and a next-action delay of 3 s set the
							// timer to 7 s, so the next roll comes after 3 more unselected
							// seconds.
							this.timeIdleNoSelect = settings.timeIdleUnselectedToDoSomething - settings.timeIdleUnselectedToDoNextAction;
							break;
						case 1:
							this.person.idleType = Person.IdleType.IdleWalking;
							// An empty zone name falls back to the whole room. With numRetries 0,
							// a failed walk cancels instead of retrying.
							this.AddTask(new TaskGoto(this.person, new CharacterDestination(this.idleZoneName != string.Empty ? this.idleZoneName : CharacterDestination.wholeRoom), 
                                    false, DataTables.instance.balanceData.Characters.Movement.idleMovePriorityDelta, 0));
							this.timeIdleNoSelect = settings.timeIdleUnselectedToDoSomething - settings.timeIdleUnselectedToDoNextAction;
							break;
						case 2:
							// The first suitable partner is taken. If no one qualifies, the timer
							// is not wound back and the roll runs again on the next update.
							var persons = this.person.personManager.persons;
							foreach (var person in persons.Values)
							{
								if (!ReferenceEquals(person, this.person) && person.canSetTask &&
										TaskInteraction.IsInteractionPossible(this.person, person) && person.idleType == Person.IdleType.Idle)
								{
                                    // The lower bound is raised to at least Mathf.Epsilon, so the
                                    // emote time is positive.
                                    this.AddTask(new TaskInteraction(this.person, person, Data.Person.AnimationSocial.Dialog_Random, UnityEngine.Random.Range(Math.Max(Mathf.Epsilon, settings.idleInteractionMinEmoteTime), settings.idleInteractionMaxEmoteTime)));
									this.timeIdleNoSelect = settings.timeIdleUnselectedToDoSomething - settings.timeIdleUnselectedToDoNextAction;
									// This break only leaves the foreach loop; the switch ends at
									// the break that follows.
									break;
								}
							}
							break;
					}
				}
				else if (this.timeIdleSelected >= settings.timeIdleSelectedToDoSomething)
				{
				}
			}

			return UpdateResult.Running;
		}
	}
}
