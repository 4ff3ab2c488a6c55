/*
 * Runs an assistant's idle loop of visiting clients and playing social emotes with them. Each
 * update while the assistant's idleType is Idle, it picks a random client from the assistant's
 * work data and sends a walk toward it. When the walk reports back, a successful arrival at a
 * suitable client makes the assistant face the client and play an emote. A client who is not
 * working out also turns, emotes back and stays in IdleInteraction until its own emote callback
 * runs. The assistant's idleType is the state shared by the update loop and the callbacks: Idle
 * starts a cycle, IdleWalking covers the walk, and IdleInteraction covers the emote.
 */
using System;
using System.Linq;
using Core.EventSystem;
using Data.Person;
using Data.Room;
using JetBrains.Annotations;
using Logic.Persons.Events;

namespace Logic.Persons.Tasks
{
	public class TaskAssistantWork : Task
	{
		/// <summary>
		/// Emotes used when the client is not working out; GetRandomAmotion picks one uniformly.
		/// </summary>
		private static readonly AnimationSocial[] clientIdleEmotions =
		{
				AnimationSocial.Facepalm,
				AnimationSocial.Dialog_Random
		};

		/// <summary>
		/// This array has a single entry, so a client who is working out always gets Support.
		/// </summary>
		private static readonly AnimationSocial[] clientWorkEmotions =
		{
				AnimationSocial.Support
		};

		[NotNull]
		private PersonAssistant assistant = null;

		[CanBeNull]
		private PersonAssistantClient currentClient;

		/// <summary>
		/// Holds the client whose idleType was switched to IdleInteraction, so
		/// OnClientEmotionCompleted resets that client even after a later cycle has replaced
		/// currentClient.
		/// </summary>
		[CanBeNull]
		private PersonAssistantClient interactionWithClient;
        /// <summary>
        /// When true, OnMoveComplete returns without resetting idleType, so the assistant stays
        /// IdleWalking and OnUpdate starts no new cycle.
        /// </summary>
        public bool personIsSelected;

        public TaskAssistantWork([NotNull] PersonAssistant assistant)
            : base(assistant)
		{
			this.assistant = assistant;

			// Starting as Idle lets the first OnUpdate begin a client visit at once.
			this.person.idleType = Person.IdleType.Idle;
		}

		protected override bool isInterruptable
		{
			get
			{
				return true;
			}
		}

		protected override bool OnStart()
		{
			this.person.idleType = Person.IdleType.Idle;
			return true;
		}

		private void StartInteractionLifecycle()
		{
			if (!this.active)
			{
				return;
			}

			// Null when the assistant has no clients; in that case idleType stays Idle and the
			// next update tries again.
			this.currentClient = this.GetRandomClient();

			if (this.currentClient != null)
			{
				// IdleWalking stops OnUpdate from sending a second walk while this one is pending.
				this.person.idleType = Person.IdleType.IdleWalking;

				// A client who is working out gets a destination built with the extra 0.25f
				// argument; an idle client gets the plain destination. Both moves walk (run false)
				// with priority delta -1.
				if (this.currentClient.state == Data.Person.PersonState.Workout)
				{
					StaticEvent<MoveCharacterEvent.Delegate, Person, CharacterDestination, bool, int, Action<int, bool>>.Send(this.person, new CharacterDestination(this.currentClient, 0.25f), false, -1, this.OnMoveComplete);
				}
				else
				{
					StaticEvent<MoveCharacterEvent.Delegate, Person, CharacterDestination, bool, int, Action<int, bool>>.Send(this.person, new CharacterDestination(this.currentClient), false, -1, this.OnMoveComplete);
				}
			}
		}

		private void OnMoveComplete(int personId, bool result)
		{
			if (!this.active)
			{
				return;
			}
			if (this.assistant == null)
			{
				return;
			}
            if (this.personIsSelected)
                return;

            // Resetting to Idle first means a failed walk or an unsuitable client simply leads to
            // a new cycle on the next update.
            this.person.idleType = Person.IdleType.Idle;

            // The client may have been removed while the assistant walked; a null lookup skips the
            // interaction.
            if (this.person.personManager.GetPerson(this.currentClient.id) != null)
            {
                // The walk must have succeeded, and the client must be Idle or in a workout with
                // its own idleType still Idle, so it is not already busy in another interaction.
                if (result && (this.currentClient.state == Data.Person.PersonState.Idle || this.currentClient.state == Data.Person.PersonState.Workout) && this.currentClient.idleType == Person.IdleType.Idle)
                {
                    // IdleInteraction blocks new cycles until OnEmotionCompleted sets the
                    // assistant back to Idle.
                    this.person.idleType = Person.IdleType.IdleInteraction;

                    bool isClientWorking = this.currentClient.state == Data.Person.PersonState.Workout;

                    AnimationSocial assistantEmoteType = this.GetRandomAmotion(isClientWorking);

                    StaticEvent<CharacterLookAtEvent.Delegate, Person, CharacterDestination, Action>.Send(this.person, new CharacterDestination(this.currentClient), null);
                    StaticEvent<PlayEmoteAnimationEvent.Delegate, Person, AnimationSocial, int, bool, Action>.Send(this.person, assistantEmoteType, 1, false, this.OnEmotionCompleted);

                    // A client who is working out is not turned or made to emote, so its workout
                    // is left alone.
                    if (!isClientWorking)
                    {
                        this.currentClient.idleType = Person.IdleType.IdleInteraction;
                        this.interactionWithClient = this.currentClient;
                        StaticEvent<CharacterLookAtEvent.Delegate, Person, CharacterDestination, Action>.Send(this.currentClient, new CharacterDestination(this.person), null);
                        StaticEvent<PlayEmoteAnimationEvent.Delegate, Person, AnimationSocial, int, bool, Action>.Send(this.currentClient, assistantEmoteType, 1, false, this.OnClientEmotionCompleted);
                    }
                }
            }
        }

		private void OnClientEmotionCompleted()
		{
			this.interactionWithClient.idleType = Person.IdleType.Idle;
		}

		private AnimationSocial GetRandomAmotion(bool isClientWorking)
		{
			// UnityEngine.Random.Range with int bounds excludes the maximum, so the index runs
			// from 0 to Length - 1.
			return isClientWorking ? clientWorkEmotions[UnityEngine.Random.Range(0, clientWorkEmotions.Length)] : clientIdleEmotions[UnityEngine.Random.Range(0, clientIdleEmotions.Length)];
		}

		private void OnEmotionCompleted()
		{
			this.person.idleType = Person.IdleType.Idle;
		}

		private PersonAssistantClient GetRandomClient()
		{
			// Client ids from the work data are resolved to live persons through the person
			// manager.
			var clients = ((PersonAssistantData)this.assistant.data).workData.clients.Select(c => this.person.personManager.GetPerson(c)).ToList();
			if (!clients.Any())
			{
				return null;
			}

			// The cast with as yields null when the chosen person is not a PersonAssistantClient.
			return clients[UnityEngine.Random.Range(0, clients.Count)] as PersonAssistantClient;
		}

		protected override void OnDeactivated()
		{
			// Only an assistant still in Idle state and in the middle of an interaction is stopped
			// and reset.
			if (this.person.data.state == Data.Person.PersonState.Idle && this.person.idleType == Person.IdleType.IdleInteraction)
			{
				StaticEvent<StopCharacterEvent.Delegate, Person>.Send(this.person);
				this.person.idleType = Person.IdleType.Idle;
			}

			// Clearing the reference makes OnMoveComplete callbacks that arrive later return
			// early.
			this.assistant = null;
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			if (!this.active)
			{
				return UpdateResult.Canceled;
			}

			if (this.person.idleType == Person.IdleType.Idle)
			{
				this.StartInteractionLifecycle();
			}

			return UpdateResult.Running;
		}

		protected override bool OnChildCanceled()
		{
			return false;
		}
	}
}
