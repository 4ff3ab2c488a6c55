/*
 * Declares the static event types of the person simulation. Each class closes StaticEvent over its
 * argument types and declares a Delegate with the same arguments as named parameters. Listeners
 * subscribe through StaticEvent<X.Delegate, …>.Event and remove the handler on destroy, as
 * LogicQuests and SportLaneQuestLogic do. The generic arguments after the delegate must match the
 * delegate's parameters in order; e.g. CharacterFinishingExerciseEvent pairs Person, Equipment,
 * Exercise, bool with person, equipment, exercise, skipped.
 */
using System;
using Core.EventSystem;
using Data;
using Data.Person;
using Data.Room;
using Logic.Estate;

namespace Logic.Persons.Events
{
    // The static events of the person simulation: persons and tasks send them, the person manager
    // relays them to the presentation, quests, assistants and statistics listen to them.

    public class SetSelectionEvent : StaticEvent<SetSelectionEvent.Delegate, Person, bool>
    {
        /// <summary>
        /// selected is true when the person becomes selected and false when the selection is
        /// cleared.
        /// </summary>
        public new delegate void Delegate(Person person, bool selected);
    }

    /// <summary>
    /// A person was created (restored = rebuilt from the save) and appears at the destination.
    /// </summary>
    public class CharacterBirthEvent : StaticEvent<CharacterBirthEvent.Delegate, Person, bool, CharacterDestination>
    {
        public new delegate void Delegate(Person person, bool restored, CharacterDestination spawnDestination);
    }

    public class CharacterDeathEvent : StaticEvent<CharacterDeathEvent.Delegate, int>
    {
        /// <summary>
        /// Carries only the id of the person.
        /// </summary>
        public new delegate void Delegate(int id);
    }

    public class CharacterEnteredRoomEvent : StaticEvent<CharacterEnteredRoomEvent.Delegate, Person>
    {
        public new delegate void Delegate(Person person);
    }

    public class CharacterLeavingRoomEvent : StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>
    {
        /// <summary>
        /// kicked tells a forced removal from a room apart from a normal leave.
        /// </summary>
        public new delegate void Delegate(Person person, bool kicked);
    }

    /// <summary>
    /// A person was converted to another type (visitor to sportsman or juicer).
    /// </summary>
    public class CharacterTypeChangedEvent : StaticEvent<CharacterTypeChangedEvent.Delegate, Person>
    {
        public new delegate void Delegate(Person person);
    }

    public class CharacterTransferEvent : StaticEvent<CharacterTransferEvent.Delegate, Person, string>
    {
        /// <summary>
        /// newRoomName names the room the person is moved to.
        /// </summary>
        public new delegate void Delegate(Person person, string newRoomName);
    }

    /// <summary>
    /// Asks the presentation to walk the person; onComplete(personId, success) reports the end.
    /// </summary>
    public class MoveCharacterEvent : StaticEvent<MoveCharacterEvent.Delegate, Person, CharacterDestination, bool, int, Action<int, bool>>
    {
        /// <summary>
        /// run picks running over walking; onComplete gets the person id back, so the handler can
        /// tell which walk ended.
        /// </summary>
        public new delegate void Delegate(Person person, CharacterDestination destination, bool run, int priorityDelta, Action<int, bool> onComplete);
    }

    public class StopCharacterEvent : StaticEvent<StopCharacterEvent.Delegate, Person>
    {
        public new delegate void Delegate(Person person);
    }

    public class ChangeCharacterMovementModeEvent : StaticEvent<ChangeCharacterMovementModeEvent.Delegate, Person, bool>
    {
        /// <summary>
        /// Switches a walk already under way between running and walking.
        /// </summary>
        public new delegate void Delegate(Person person, bool run);
    }

    /// <summary>
    /// The start, switch and cancel events of a pending exercise carry the equipment and the
    /// exercise involved.
    /// </summary>
    public class CharacterStartPendingExerciseEvent : StaticEvent<CharacterStartPendingExerciseEvent.Delegate, Person, Equipment, Exercise>
    {
        public new delegate void Delegate(Person person, Equipment equipment, Exercise exercise);
    }

    public class CharacterSwitchPendingExerciseEvent : StaticEvent<CharacterSwitchPendingExerciseEvent.Delegate, Person, Exercise>
    {
        public new delegate void Delegate(Person person, Exercise exercise);
    }

    public class CharacterCancelPendingExerciseEvent : StaticEvent<CharacterCancelPendingExerciseEvent.Delegate, Person, Equipment>
    {
        public new delegate void Delegate(Person person, Equipment equipment);
    }

    public class CharacterStartExerciseEvent : StaticEvent<CharacterStartExerciseEvent.Delegate, Person, bool, Equipment, Exercise, float>
    {
        /// <summary>
        /// restored marks an exercise rebuilt from the save; speed is passed with the start and
        /// again on each switch.
        /// </summary>
        public new delegate void Delegate(Person person, bool restored, Equipment equipment, Exercise exercise, float speed);
    }

    public class CharacterSwitchExerciseEvent : StaticEvent<CharacterSwitchExerciseEvent.Delegate, Person, Exercise, float>
    {
        /// <summary>
        /// LogicQuests relays this event to its juice quests.
        /// </summary>
        public new delegate void Delegate(Person person, Exercise exercise, float speed);
    }

    /// <summary>
    /// Sent when an exercise ends, before the person's state becomes ExerciseComplete.
    /// </summary>
    public class CharacterFinishingExerciseEvent : StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise, bool>
    {
        /// <summary>
        /// LogicQuests feeds this event to its visitor quests, so their progress is counted before
        /// the ExerciseComplete state.
        /// </summary>
        public new delegate void Delegate(Person person, Equipment equipment, Exercise exercise, bool skipped);
    }

    /// <summary>
    /// Sent when an exercise has ended and the person is in ExerciseComplete.
    /// </summary>
    public class CharacterEndedExerciseEvent : StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>
    {
        /// <summary>
        /// SportLaneQuestLogic raises OnExerciseFinish from this event, and only for sportsmen.
        /// </summary>
        public new delegate void Delegate(Person person, Equipment equipment, Exercise exercise, bool skipped);
    }

    public class PlayEmoteAnimationEvent : StaticEvent<PlayEmoteAnimationEvent.Delegate, Person, AnimationSocial, int, bool, Action>
    {
        /// <summary>
        /// loopCount sets how often the emote repeats; onComplete is called when it ends.
        /// </summary>
        public new delegate void Delegate(Person person, AnimationSocial animationId, int loopCount, bool rotateTowardsCamera, Action onComplete);
    }

    public class CharacterLookAtEvent : StaticEvent<CharacterLookAtEvent.Delegate, Person, CharacterDestination, Action>
    {
        /// <summary>
        /// onComplete is called once the person faces the destination.
        /// </summary>
        public new delegate void Delegate(Person person, CharacterDestination lookAtDestination, Action onComplete);
    }

    public class CharacterRefusedExerciseEvent : StaticEvent<CharacterRefusedExerciseEvent.Delegate, Person, Equipment, Exercise>
    {
        public new delegate void Delegate(Person person, Equipment equipment, Exercise exercise);
    }

    public class CharacterReadyToSkipExerciseEvent : StaticEvent<CharacterReadyToSkipExerciseEvent.Delegate, Person, Equipment, Exercise>
    {
        public new delegate void Delegate(Person person, Equipment equipment, Exercise exercise);
    }

    public class CharacterAppearanceChangedEvent : StaticEvent<CharacterAppearanceChangedEvent.Delegate, Person>
    {
        public new delegate void Delegate(Person person);
    }

    public class SportsmanTypeChangedEvent : StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>
    {
        /// <summary>
        /// Carries the sportsman and the type it changed to.
        /// </summary>
        public new delegate void Delegate(PersonSportsman sportsman, SportsmanType newSportsmanType);
    }

    public class AssistantClientSentencedEvent : StaticEvent<AssistantClientSentencedEvent.Delegate, PersonAssistantClient>
    {
        public new delegate void Delegate(PersonAssistantClient client);
    }

    public class AssistantChangeStateEvent : StaticEvent<AssistantChangeStateEvent.Delegate, PersonAssistantData>
    {
        public new delegate void Delegate(PersonAssistantData assistantData);
    }
}
