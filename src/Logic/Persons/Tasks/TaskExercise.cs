/*
 * Runs one exercise for a person on a piece of equipment. On activation, a person in Idle state is
 * set to pending on both sides and a child TaskGoto walks them to the equipment; a person already
 * in WorkoutPending starts the exercise. OnUpdate derives the remaining time from
 * person.exerciseEndTime, where DateTime.MaxValue means no end is set. It sends a single
 * ready-to-skip event for skippable exercises near the end and finishes once the time runs out.
 * Calls to person and equipment come in pairs so that both stay in the same phase.
 */
using System;
using Core.EventSystem;
using Data;
using Data.Person;
using Data.Room;
using Logic.Estate;
using Logic.Persons.Events;

namespace Logic.Persons.Tasks
{
	public class TaskExercise : Task
	{
		private Equipment equipment;
		private TimeSpan initialDuration;
		private Data.Exercise exercise;

		/// <summary>
		/// Ensures the ready-to-skip event is sent at most once for each task instance.
		/// </summary>
		private bool isReadyToSkipInvoked = false;

		public TaskExercise(Person person, Equipment equipment, Data.Exercise exercise, TimeSpan? customDuration) : base(person)
		{
			this.equipment = equipment;
			this.exercise = exercise;
			this.SetupInitialDuration(exercise, customDuration);
		}

		public TaskExercise(Person person, Equipment equipment)
			: base(person)
		{
			this.equipment = equipment;
			// This resume constructor takes the time left before the stored end, or zero when no
			// end is set.
			this.initialDuration = person.exerciseEndTime != DateTime.MaxValue.ToUniversalTime() ? person.exerciseEndTime - DateTime.UtcNow : TimeSpan.Zero;
			this.exercise = person.workoutExercise;
		}

		protected override bool isInterruptable
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Updates the person's running duration and the value used by later switches.
		/// </summary>
		public void UpdateDuration(TimeSpan newDuration)
		{
			this.person.ChangeExerciseDuration(newDuration);
			this.initialDuration = newDuration;
		}

		public void SwitchExercise(Data.Exercise newExercise, TimeSpan? customDuration)
		{
			this.exercise = newExercise;
			this.SetupInitialDuration(newExercise, customDuration);

			if (this.person.state == PersonState.WorkoutPending)
			{
				// An existing walk is replaced by one that targets the new exercise's tier. With
				// no walk in the tree, none is added.
				if (this.person.FindTask<TaskGoto>(true) != null)
				{
					this.SetTask(new TaskGoto(this.person, new CharacterDestination(this.equipment, newExercise.tier),
							true, DataTables.instance.balanceData.Characters.Movement.moveToEquipmentToWorkPriorityDelta, 3, 0f, true));
				}
				this.person.SwitchPendingExercise(this.exercise, this.initialDuration);
				this.equipment.SwitchPendingExercise(this.exercise);
			}
			else if (this.person.state == PersonState.Workout)
			{
				this.equipment.SwitchExercise(newExercise);
				this.person.SwitchExercise(newExercise, this.initialDuration);
			}
		}

		protected override void OnActivated()
		{
			if (this.person.state == PersonState.Idle)
			{
				this.person.StartPendingExercise(this.equipment, this.exercise, this.initialDuration);
				this.equipment.StartPendingExercise(this.person, this.exercise);

				this.AddTask(new TaskGoto(this.person, new CharacterDestination(this.equipment, this.exercise.tier),
						true, DataTables.instance.balanceData.Characters.Movement.moveToEquipmentToWorkPriorityDelta, 3, 0f, true));
			}
			else if (this.person.state == PersonState.WorkoutPending)
			{
				this.equipment.StartExercise(this.person, false);
				this.person.StartExercise(false, this.initialDuration);
			}
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			// TimeSpan.MaxValue for "no end" keeps both checks below from firing.
			TimeSpan timeLeft = this.person.exerciseEndTime != DateTime.MaxValue.ToUniversalTime() ? this.person.exerciseEndTime - DateTime.UtcNow : TimeSpan.MaxValue;

			// This unbraced if controls the following if, so the interrupt-type check runs only
			// until the event has been sent.
			if(!this.isReadyToSkipInvoked)
			if (this.exercise.interruptType == Data.Exercise.InterruptType.ForBucks || this.exercise.interruptType == Data.Exercise.InterruptType.ForFree)
			{
				if (timeLeft.TotalSeconds < DataTables.instance.balanceData.Equipment.exerciseFreeSkipTime)
				{
					StaticEvent<CharacterReadyToSkipExerciseEvent.Delegate, Person, Equipment, Data.Exercise>.Send(this.person, this.equipment, this.exercise);
					this.isReadyToSkipInvoked = true;
				}
			}

			if (timeLeft.TotalSeconds <= 0)
			{
				// After EndComplete, the end time is read again. The task completes only if it is
				// still not in the future; otherwise it keeps running.
				this.EndComplete(false);
				timeLeft = this.person.exerciseEndTime != DateTime.MaxValue.ToUniversalTime() ? this.person.exerciseEndTime - DateTime.UtcNow : TimeSpan.MaxValue;

				if (timeLeft.TotalSeconds <= 0)
				{
					return UpdateResult.Complete;
				}
			}

			return UpdateResult.Running;
		}

		protected override void OnAborted()
		{
			if (this.person.state == PersonState.Workout)
			{
				this.EndComplete(true);
			}
			else
			{
				this.person.CancelPendingExercise(false);
				this.equipment.CancelPendingExercise(this.exercise, false);
			}
		}

		private void EndComplete(bool skip)
		{
			// The equipment is released only when the person's EndExercise reports success.
			if(this.person.EndExercise(false, skip))
			{
				this.equipment.EndExercise(this.exercise, false);
			}
		}

		private void SetupInitialDuration(Data.Exercise exercise, TimeSpan? customDuration)
		{
            // At player level 1, the duration is capped at 30 seconds and any custom duration is
            // ignored. For example, 45 s becomes 30 s and 20 s stays 20 s. At other levels, a
            // custom duration overrides exercise.duration.
            this.initialDuration = this.person.personManager.gameCore.playerProfile.level != 1 ?
                (customDuration == null ? exercise.duration : customDuration.Value)
                : ((exercise.duration > TimeSpan.FromSeconds(30)) ? TimeSpan.FromSeconds(30) : exercise.duration);
		}
	}
}
