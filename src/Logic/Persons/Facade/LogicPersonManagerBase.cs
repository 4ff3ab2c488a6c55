/*
 * Keeps the registry of every character in the club and connects character logic to the
 * presentation layer. Factory methods build a data record, register a Person under an id proposed
 * by the persons dictionary, add the record to the persistent list when the character is to be
 * saved, then call OnPostCreate. Conversions replace a visitor's record and registry entry with a
 * sportsman or juicer. Each frame Update ticks every person's task and LateUpdate destroys and
 * drops characters marked Sentenced. Global Logic.Persons events subscribed in Awake are re-raised
 * as id-based events or forwarded as requests to the presentation character manager that the
 * bridge binder attaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridgeBinder;
using Core;
using Core.Collections;
using Data;
using Data.Person;
using Data.Room;
using Data.Quests;
using Data.Quests.Juicer;
using Data.Quests.Visitor;
using Logic.Estate;
using Logic.Persons.Tasks;
using Presentation.Facades.Interfaces.CharacterManager;
using Logic.FacadesBase;
using UnityEngine;
using Task = Logic.Persons.Tasks.Task;
using CharacterDestination = Data.Room.CharacterDestination;
using Logic.Core;

namespace Logic.Persons.Facade
{
    /// <summary>
    /// BridgeBinder links this facade to an IPresentationCharacterManager through the Subscribe and
    /// Unsubscribe methods below. Visitor creation is abstract, and selection, kick, quest-claim
    /// and skip requests are virtual stubs that refuse or ignore the request unless a subclass
    /// overrides them.
    /// </summary>
    [BindBridgeInterface(typeof(IPresentationCharacterManager))]
    public abstract class LogicPersonManagerBase : BaseLogicFacade, ILogicPersonManager, IPersonManager, Logic.Serialization.IPersistent
    {
        /// <summary>
        /// Starting capacity for both the persons dictionary and the persistent record list created
        /// in Awake. It only sizes the first allocation and does not limit how many characters can
        /// exist.
        /// </summary>
        protected static readonly int personsInitialCapacity = 64;

        #region Events

        /// <summary>
        /// These outward events carry ids, plus the Person for a type change, in place of the
        /// objects the logic side uses. Each one is raised only from a private handler at the end
        /// of the class that relays a global Logic.Persons event.
        /// </summary>
        public event CharacterSelectionEvent CharacterSelectionEvent;
        public event CharacterEnteredRoomEvent CharacterEnteredRoomEvent;
        public event CharacterLeavingRoomEvent CharacterLeavingRoomEvent;
        public event CharacterTypeChangedEvent CharacterTypeChangedEvent;
        public event CharacterRefusedExerciseEvent CharacterRefusedExerciseEvent;
        public event CharacterReadySkipExerciseEvent CharacterReadyToSkipExerciseEvent;
        public event CharacterStartPendingExerciseEvent CharacterStartPendingExerciseEvent;
        public event CharacterSwitchPendingExerciseEvent CharacterSwitchPendingExerciseEvent;
        public event CharacterCancelPendingExerciseEvent CharacterCancelPendingExerciseEvent;
        public event CharacterAppearanceChangedEvent CharacterAppearanceChangedEvent;
        public event SportsmanTypeChangedEvent SportsmanTypeChangedEvent;

        #endregion

        /// <summary>
        /// Exposed to persons through the explicit IPersonManager.idleSettings member.
        /// </summary>
        [Header("Idle settings")]
        public IdleSettings idleSettings = new IdleSettings();
        /// <summary>
        /// The base class never has a selection. hasSelection is false and selectedCharacterId is
        /// InvalidId, so the deselect step in CleanupSentenced only matches a real character when a
        /// subclass overrides these.
        /// </summary>
        public virtual bool hasSelection => false;
        public virtual int selectedCharacterId => Data.Person.PersonData.InvalidId;
        /// <summary>
        /// Explicit interface members let persons reach the game core, the registry, the assistants
        /// and the idle settings through IPersonManager without widening the class's public
        /// surface.
        /// </summary>
        IGameCore IPersonManager.gameCore => gameCore;
        IDictionary<int, Person> IPersonManager.persons => persons;
        Assistants.Facade.LogicAssistants IPersonManager.assistants => gameCore.assistants;
        IdleSettings IPersonManager.idleSettings => idleSettings;
        /// <summary>
        /// Reads and writes the persistent record directly, so the level is saved with the
        /// characters and is reset to 0 by Awake and Reinit.
        /// </summary>
        int IPersonManager.sportsmenCapacityLevel { get => persistentData.sportsmenStorageLevel; set => persistentData.sportsmenStorageLevel = value; }

        /// <summary>
        /// Stays null whenever no presentation is bound. Every forwarding handler checks it and
        /// silently drops the request while it is null.
        /// </summary>
        protected IPresentationCharacterManager presentationCharacterManager = null;


        /// <summary>
        /// Registry of live characters keyed by person id. Factories take the key from ProposeKey
        /// before building the data that needs the id. Passersby live here even though they have no
        /// persistent record.
        /// </summary>
        protected AutoKeyIntDictionary<Person> persons;

        /// <summary>
        /// personsData holds the records of saved characters (juicers, sportsmen, assistants,
        /// assistant clients and converted visitors). Serialize returns this object, and
        /// Deserialize replaces it.
        /// </summary>
        protected Data.Person.PersonsPersistentData persistentData;
        #region [BridgeBinder's overrides] Manage model event subscriptions 
        /// <summary>
        /// Called by the bridge binder to attach the presentation manager. From then on, birth,
        /// movement, exercise and emote events are forwarded to it.
        /// </summary>
        [BindBridgeSubscribe]
        protected void Subscribe(IPresentationCharacterManager presentationCharacterManager)
        {
            this.presentationCharacterManager = presentationCharacterManager;
        }

        /// <summary>
        /// Detaches the presentation manager. Later forwarded requests are dropped rather than
        /// queued.
        /// </summary>
        [BindBridgeUnsubscribe]
        protected void Unsubscribe(IPresentationCharacterManager presentationCharacterManager)
        {
            this.presentationCharacterManager = null;
        }
        #endregion

        #region [Unity callbacks overrides] Be in charge of components' life loop

        /// <summary>
        /// Set by SetCharacterState when a character becomes Sentenced and cleared by
        /// CleanupSentenced. It lets LateUpdate skip scanning the registry on frames where nobody
        /// was sentenced.
        /// </summary>
        protected bool cleanupSentenced = false;

        /// <summary>
        /// Creates empty storage and then subscribes to the global person events. The events are
        /// reached through their type names, so the subscriptions hold references to this instance;
        /// every handler added here needs its matching removal in OnDestroy.
        /// </summary>
        protected void Awake()
        {
            // Gives the persistent record an empty list and a zero storage level, so a run with
            // nothing loaded still serializes valid data.
            persistentData.personsData = new List<Data.Person.PersonData>(personsInitialCapacity);
            persistentData.sportsmenStorageLevel = 0;

            persons = new AutoKeyIntDictionary<Person>(personsInitialCapacity);

#pragma warning disable CSE0002 //event handler (Action) never subscribed
            Logic.Persons.Events.SetSelectionEvent.Event += OnSetSelectionEvent;
            Logic.Persons.Events.CharacterBirthEvent.Event += OnCharacterBirthEvent;
            Logic.Persons.Events.CharacterDeathEvent.Event += OnCharacterDeathEvent;
            Logic.Persons.Events.CharacterEnteredRoomEvent.Event += OnCharacterEnteredRoomEvent;
            Logic.Persons.Events.CharacterLeavingRoomEvent.Event += OnCharacterLeavingRoomEvent;
            Logic.Persons.Events.CharacterTypeChangedEvent.Event += OnCharacterTypeChangedEvent;
            Logic.Persons.Events.CharacterTransferEvent.Event += OnCharacterTransferEvent;
            Logic.Persons.Events.MoveCharacterEvent.Event += OnMoveCharacterEvent;
            Logic.Persons.Events.StopCharacterEvent.Event += OnStopCharacterEvent;
            Logic.Persons.Events.ChangeCharacterMovementModeEvent.Event += OnChangeCharacterMovementModeEvent;
            Logic.Persons.Events.CharacterStartPendingExerciseEvent.Event += OnCharacterStartPendingExerciseEvent;
            Logic.Persons.Events.CharacterSwitchPendingExerciseEvent.Event += OnCharacterSwitchPendingExerciseEvent;
            Logic.Persons.Events.CharacterCancelPendingExerciseEvent.Event += OnCharacterCancelPendingExerciseEvent;
            Logic.Persons.Events.CharacterStartExerciseEvent.Event += OnCharacterStartExerciseEvent;
            Logic.Persons.Events.CharacterSwitchExerciseEvent.Event += OnCharacterSwitchExerciseEvent;
            Logic.Persons.Events.CharacterEndedExerciseEvent.Event += OnCharacterEndedExerciseEvent;
            Logic.Persons.Events.PlayEmoteAnimationEvent.Event += OnPlayEmoteAnimationEvent;
            Logic.Persons.Events.CharacterLookAtEvent.Event += OnCharacterLookAtEvent;
            Logic.Persons.Events.CharacterRefusedExerciseEvent.Event += OnCharacterRefusedExerciseEvent;
            Logic.Persons.Events.CharacterReadyToSkipExerciseEvent.Event += OnCharacterReadyToSkipExerciseEvent;
            Logic.Persons.Events.CharacterAppearanceChangedEvent.Event += OnCharacterAppearanceChangedEvent;
            Logic.Persons.Events.SportsmanTypeChangedEvent.Event += OnSportsmanTypeChangedEvent;
#pragma warning restore CSE0002
        }

        protected void Start()
        {
        }

        /// <summary>
        /// Mirrors Awake one for one. A handler added in Awake without a removal here would keep
        /// receiving events after the component is destroyed.
        /// </summary>
        protected void OnDestroy()
        {
            Logic.Persons.Events.SetSelectionEvent.Event -= OnSetSelectionEvent;
            Logic.Persons.Events.CharacterBirthEvent.Event -= OnCharacterBirthEvent;
            Logic.Persons.Events.CharacterDeathEvent.Event -= OnCharacterDeathEvent;
            Logic.Persons.Events.CharacterEnteredRoomEvent.Event -= OnCharacterEnteredRoomEvent;
            Logic.Persons.Events.CharacterLeavingRoomEvent.Event -= OnCharacterLeavingRoomEvent;
            Logic.Persons.Events.CharacterTypeChangedEvent.Event -= OnCharacterTypeChangedEvent;
            Logic.Persons.Events.CharacterTransferEvent.Event -= OnCharacterTransferEvent;
            Logic.Persons.Events.MoveCharacterEvent.Event -= OnMoveCharacterEvent;
            Logic.Persons.Events.StopCharacterEvent.Event -= OnStopCharacterEvent;
            Logic.Persons.Events.ChangeCharacterMovementModeEvent.Event -= OnChangeCharacterMovementModeEvent;
            Logic.Persons.Events.CharacterStartPendingExerciseEvent.Event -= OnCharacterStartPendingExerciseEvent;
            Logic.Persons.Events.CharacterSwitchPendingExerciseEvent.Event -= OnCharacterSwitchPendingExerciseEvent;
            Logic.Persons.Events.CharacterCancelPendingExerciseEvent.Event -= OnCharacterCancelPendingExerciseEvent;
            Logic.Persons.Events.CharacterStartExerciseEvent.Event -= OnCharacterStartExerciseEvent;
            Logic.Persons.Events.CharacterSwitchExerciseEvent.Event -= OnCharacterSwitchExerciseEvent;
            Logic.Persons.Events.CharacterEndedExerciseEvent.Event -= OnCharacterEndedExerciseEvent;
            Logic.Persons.Events.PlayEmoteAnimationEvent.Event -= OnPlayEmoteAnimationEvent;
            Logic.Persons.Events.CharacterLookAtEvent.Event -= OnCharacterLookAtEvent;
            Logic.Persons.Events.CharacterRefusedExerciseEvent.Event -= OnCharacterRefusedExerciseEvent;
            Logic.Persons.Events.CharacterReadyToSkipExerciseEvent.Event -= OnCharacterReadyToSkipExerciseEvent;
            Logic.Persons.Events.CharacterAppearanceChangedEvent.Event -= OnCharacterAppearanceChangedEvent;
            Logic.Persons.Events.SportsmanTypeChangedEvent.Event -= OnSportsmanTypeChangedEvent;
        }

        protected void OnApplicationPause(bool pauseStatus)
        {
        }

        /// <summary>
        /// Person tasks advance only once the game core reports that the game has started. Each
        /// task receives the frame's deltaTime in seconds.
        /// </summary>
        protected void Update()
        {
            if (gameCore.isGameStarted)
            {
                float deltaTime = Time.deltaTime;
                // Characters sentenced during this loop stay in the registry until LateUpdate, so
                // the dictionary is not modified while this loop enumerates it.
                foreach(var kv in persons)
                {
                    kv.Value.UpdateTask(deltaTime);
                }
            }
        }

        /// <summary>
        /// Unity runs LateUpdate after every Update in a frame. Characters sentenced while tasks
        /// were ticking are therefore destroyed and removed in the same frame.
        /// </summary>
        protected void LateUpdate()
        {
            if (gameCore.isGameStarted)
            {
                CleanupSentenced();
            }
        }
        #endregion

        #region Facade containment
        #region Person Visitor
        /// <summary>
        /// Left to subclasses; the base class provides no visitor factory.
        /// </summary>
        public abstract PersonVisitor CreateVisitor(string roomName, Person.EntranceMode entranceMode,
                                                    string spawnZoneName = null);
        #endregion
        #region Person Juicer

        /// <summary>
        /// Instantiates juicer
        /// </summary>
        /// <param name="entranceMode"> Where the juicer should appear from </param>
        public virtual PersonJuicer CreateJuicer(string roomName, Person.EntranceMode entranceMode,
                                                 string spawnZoneName = null)
        {
            // check if we have any juice to sell, otherwise it's pointless to spend resources
            var resources = DataTables.instance.balanceData.Storage.Resources;
            // Juicers are only worth spawning if at least one enabled resource in the "Juice"
            // category exists. For example, if every Juice resource is disabled, Count() is 0,
            // nothing is created and the method returns null.
            var content = resources.Where(x => !x.Value.disabled && x.Value.category == "Juice");
            if (content != null && content.Count() > 0)
            {
                // The id is proposed first because both the juice quest and the person record are
                // built around it.
                int personId = persons.ProposeKey();
                var quest = new JuiceQuestData(personId);
                var personData = new PersonJuicerData(personId, 100, roomName, quest);
                // Unlike passersby, juicers are added to the persistent list, so they are saved
                // and a save is scheduled below.
                persistentData.personsData.Add(personData);

                // Gender is randomized first, so the name is drawn for that gender and forced
                // unique among current characters.
                RandomizeAppearance(ref personData.appearance, PersonAppearance.ViewType.Gym);
                personData.name = GenerateRandomName(personData.appearance.gender, true);

                var personJuicer = new PersonJuicer(this, personData);
                persons.Add(personId, personJuicer);
                // The person is added to the registry before OnPostCreate runs, so it can already
                // be found by id during its own setup.
                personJuicer.OnPostCreate(entranceMode, spawnZoneName);

                gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);
                return personJuicer;
            }

            return null;
        }
        #endregion
        #region Person Passerby
        /// <summary>
        /// Passersby get a Street look and a name that may repeat (unique is false). They are never
        /// added to the persistent list and no save is scheduled, so they exist only in memory.
        /// </summary>
        public virtual PersonPasserby CreatePasserby(string roomName, Person.EntranceMode entranceMode, 
                                                     string spawnZoneName = null)
        {
            int personId = persons.ProposeKey();
            var personData = new PersonData(personId, 1, roomName);

            RandomizeAppearance(ref personData.appearance, PersonAppearance.ViewType.Street);
            personData.name = GenerateRandomName(personData.appearance.gender, false);

            PersonPasserby personPasserby = new PersonPasserby(this, personData);
            persons.Add(personId, personPasserby);
            personPasserby.OnPostCreate(entranceMode, spawnZoneName);

            return personPasserby;
        }
        #endregion

        #region Sportsman

        /// <summary>
        /// Builds a sportsman of the given type and gender with a Gym-style costume replaced by the
        /// type's sport costume. The record joins the persistent list and a save is scheduled for
        /// this frame.
        /// </summary>
        public virtual PersonSportsman CreateSportsman(string roomName, Person.EntranceMode entranceMode, 
            SportsmanType sportsmanType, PersonAppearance.Gender gender, string name = null,
            string spawnZoneName = null)
        {
            int personId = persons.ProposeKey();
            var personData = new PersonSportsmanData(personId, 100, roomName, sportsmanType);

            persistentData.personsData.Add(personData);

            RandomizeAppearanceForSportsman(ref personData.appearance, gender, 
                PersonAppearance.ViewType.SportClub, sportsmanType);
            // An explicit name is kept as given. Otherwise a unique random name for the gender is
            // drawn.
            personData.name = name != null ? name : GenerateRandomName(gender);
            // Set after randomizing, so a sportsman always has the Strong body type whatever the
            // costume step left.
            personData.appearance.bodyType = PersonAppearance.BodyType.Strong;

            var personSportsman = new PersonSportsman(this, personData);
            persons.Add(personId, personSportsman);
            personSportsman.OnPostCreate(entranceMode, spawnZoneName);
            gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);

            return personSportsman;
        }

        /// <summary>
        /// Overload that takes a prepared appearance. The name follows the appearance's gender, and
        /// UpdateSportsmanAppearance replaces only the torso and legs clothes with the sport
        /// costume, leaving head and race as given. The appearance needs its three body-part slots,
        /// because slots 1 and 2 are written.
        /// </summary>
        public virtual PersonSportsman CreateSportsman(string roomName, Person.EntranceMode entranceMode,
            SportsmanType sportsmanType, PersonAppearance appearance, string name = null,
            string spawnZoneName = null)
        {
            int personId = persons.ProposeKey();
            var personData = new PersonSportsmanData(personId, 100, roomName, sportsmanType);
            personData.appearance = appearance;
            personData.name = name != null ? name : GenerateRandomName(personData.appearance.gender);
            UpdateSportsmanAppearance(ref personData.appearance, sportsmanType);

            persistentData.personsData.Add(personData);

            var personSportsman = new PersonSportsman(this, personData);
            persons.Add(personId, personSportsman);
            personSportsman.OnPostCreate(entranceMode, spawnZoneName);
            gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);

            return personSportsman;
        }

        /// <summary>
        /// Converts a visitor in place. A sportsman record is built from the visitor's record,
        /// swapped into both the persistent list and the registry, and announced as a type change
        /// before the sportsman continues in the given room.
        /// </summary>
        public virtual PersonSportsman BecameSportsman(PersonVisitor visitor, SportsmanType sportsmanType, 
                                                       string roomName, Person.EntranceMode entranceMode)
        {
            var data = new PersonSportsmanData(visitor.data, sportsmanType);
            data.appearance.bodyType = PersonAppearance.BodyType.Strong;

            // The visitor's record is removed so that only the converted record is saved for this
            // character.
            persistentData.personsData.Remove(visitor.data);
            persistentData.personsData.Add(data);

            // The visitor object is handed to the new sportsman's constructor so the sportsman can
            // take over from it.
            var sportsman = new PersonSportsman(this, data, visitor);
            // The old entry is removed by the visitor's id and the new one is added under
            // sportsman.id.
            persons.Remove(visitor.id);
            persons.Add(sportsman.id, sportsman);

            visitor = null;

            // Sent after the registry holds the sportsman, so handlers that look the id up find
            // the new object. OnCharacterTypeChangedEvent below re-raises it with the person
            // attached.
            Logic.Persons.Events.CharacterTypeChangedEvent.Send(sportsman);
            sportsman.OnConverted(roomName, entranceMode);
            gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);

            return sportsman;
        }

        /// <summary>
        /// Same swap as BecameSportsman, but guarded by the enabled-Juice check. With no juice to
        /// sell it returns null and leaves the visitor, its record and its registry entry
        /// untouched.
        /// </summary>
        public virtual PersonJuicer BecameJuicer(PersonVisitor visitor, string roomName, Person.EntranceMode entranceMode)
        {
            var resources = DataTables.instance.balanceData.Storage.Resources;
            var content = resources.Where(x => !x.Value.disabled && x.Value.category == "Juice");
            if (content != null && content.Count() > 0)
            {
                // adding new quest for visitor
                var quest = new JuiceQuestData(visitor.id);

                var data = new PersonJuicerData(visitor.data, quest);
                persistentData.personsData.Remove(visitor.data);
                persistentData.personsData.Add(data);

                var juicer = new PersonJuicer(this, data, visitor);
                persons.Remove(visitor.id);
                persons.Add(juicer.id, juicer);

                visitor = null;

                Logic.Persons.Events.CharacterTypeChangedEvent.Send(juicer);
                juicer.OnConverted(roomName, entranceMode);
                gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);

                return juicer;
            }

            return null;
        }

        #endregion

        #region Assistants

        /// <summary>
        /// Creates a saved assistant in the Club-type room that enters with ImmediateEntranceFast.
        /// It returns the new id rather than the object; a null name falls back to a unique random
        /// name for the appearance's gender.
        /// </summary>
        public int CreateAssistant(PersonAppearance apperance, string assistantName)
        {
            int personId = persons.ProposeKey();

            var personData = new PersonAssistantData(personId, 100,
                                                     gameCore.roomManager.GetRoomNameOfType(RoomType.Club))
            {
                appearance = apperance
            };

            persistentData.personsData.Add(personData);

            personData.name = assistantName ?? GenerateRandomName(apperance.gender);

            var assistant = new PersonAssistant(this, personData);
            persons.Add(personId, assistant);
            assistant.OnPostCreate(Person.EntranceMode.ImmediateEntranceFast, null);

            gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);

            return personId;
        }

        /// <summary>
        /// Creates a saved placeholder assistant that uses the hire-info temporary name and the
        /// given appearance, and returns its id. No save is scheduled here, unlike CreateAssistant.
        /// </summary>
        public int CreateTmpAssistant(PersonAppearance appearance)
        {
            int personId = persons.ProposeKey();

            var personData = new PersonAssistantData(personId, 100,
                                                     gameCore.roomManager.GetRoomNameOfType(RoomType.Club))
            {
                name = Data.Assistants.AssistantHireInfo.TMP_Assistant_Name
            };

            persistentData.personsData.Add(personData);

            personData.appearance = appearance;

            var assistant = new PersonAssistant(this, personData);
            persons.Add(personId, assistant);
            assistant.OnPostCreate(Person.EntranceMode.ImmediateEntranceFast, null);

            // The task delegate reports Running on every update, returns false for
            // isInterruptable, and has empty activation and abort callbacks. The task therefore
            // never finishes by itself and keeps the placeholder assistant occupied.
            assistant.SetTask(new TaskDelegate(assistant, new TaskDelegate.Actions
            {
                isInterruptable = t => false,
                onPreviousSiblingCanceled = t => false,
                onDeactivated = t => { },
                onStart = t => true,
                onAborted = t => { },
                onChildCanceled = t => false,
                onUpdate = t => Task.UpdateResult.Running,
                onActivated = t => { },
            }));

            return personId;
        }

        /// <summary>
        /// Creates a saved client tied to an assistant by assistantName, in the Club-type room,
        /// with a Gym look for the requested gender. A null clientName falls back to a unique
        /// random name.
        /// </summary>
        public int CreateAssistantClient(PersonAppearance.Gender gender, string clientName, string assistantName)
        {
            int personId = persons.ProposeKey();

            // init Person data
            var personData = new PersonAssistantClientData(personId, 100,
                                                           gameCore.roomManager.GetRoomNameOfType(RoomType.Club))
            {
                assistantName = assistantName
            };

            persistentData.personsData.Add(personData);

            // The randomized costume is then overridden with gender-specific torso and legs
            // clothes inside the helper, and the body type is forced to Normal afterwards.
            RandomizeAppearanceForAssistantClient(ref personData.appearance, gender, 
                PersonAppearance.ViewType.Gym);
            personData.name = clientName ?? GenerateRandomName(gender);
            personData.appearance.bodyType = PersonAppearance.BodyType.Normal;

            var assistantClient = new PersonAssistantClient(this, personData);
            persons.Add(personId, assistantClient);

            assistantClient.OnPostCreate(Person.EntranceMode.ImmediateEntranceFast, null);
            gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);

            return personId;
        }

        /// <summary>
        /// Returns false both for an unknown id and for a person of any other type.
        /// </summary>
        public bool IsAssistantClient(int id)
        {
            return persons.TryGetValue(id, out var person) && person is PersonAssistantClient;
        }
        #endregion

        /// <summary>
        /// Returns null instead of throwing when the id is not registered, for example after a
        /// sentenced character has been cleaned up.
        /// </summary>
        public Person GetPerson(int id)
        {
            return persons.TryGetValue(id, out var person) ? person : null;
        }

        /// <summary>
        /// Counts registered characters that match every given filter. A null type, null room, or
        /// null or empty states list means no filter on that attribute. Example:
        /// GetCharactersCount(null, "Gym") with no states counts everyone whose roomName is "Gym",
        /// whatever their state.
        /// </summary>
        public int GetCharactersCount(Type personType = null, string roomName = null, params PersonState[] states)
        {
            int count = 0;
            foreach (var person in persons.Values)
            {
                var data = person.data;

                // The type test compares the exact runtime type, so characters of a derived class
                // do not match their base type.
                if (( (personType == null) || (personType == person.GetType()) ) &&
                    ( (roomName == null) || (roomName == data.roomName) ) &&
                    ( (states == null) || (states.Length == 0) || (states.Contains(data.state)) ))
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// Base refuses selection. Reset relies on this method to clear the selection with
        /// InvalidId.
        /// </summary>
        public virtual bool SelectCharacterRequest(int id)
        {
            return false;
        }

        public virtual void DeselectCharacterIfSelectedRequest(int id)
        {
        }

        /// <summary>
        /// Nullable result: null means the id is not registered, not that the person has no quest.
        /// </summary>
        public QuestStage? GetQuestStage(int id)
        {
            if (persons.TryGetValue(id, out var person))
            {
                return person.GetQuestStage();
            }
            return null;
        }

        /// <summary>
        /// Looks the id up in the visitor quest system rather than the registry. Returns null when
        /// there is no quest or no current objective.
        /// </summary>
        public VisitorQuestObjectiveData GetVisitorQuestCurrentObjectiveData(int id)
        {
            var target = gameCore.quests.visitorQuests.GetVisitorQuest(id);
            if (target != null && target.currentObjective != null) return target.currentObjective.GetData();
            return null;
        }

        public virtual bool KickRequest(int id)
        {
            return false;
        }

        public virtual bool ClaimQuestRequest(Person person)
        {
            return false;
        }

        public virtual bool ClaimQuestRequest(int id)
        {
            return false;
        }

        /// <summary>
        /// Sends a registered character that accepts tasks to the given room coordinates. If a
        /// TaskGoto is already present it is redirected rather than stacked; otherwise a new
        /// running TaskGoto is set with the balance table's move priority delta. It returns false
        /// without side effects for an unknown id or a person that cannot take tasks.
        /// </summary>
        public virtual bool MoveCharacterRequest(int id, RoomCoordinates coords)
        {
            if (persons.TryGetValue(id, out var person) && person.canSetTask)
            {
                var destination = new CharacterDestination(coords);

                TaskGoto goTo = person.FindTask<TaskGoto>();
                if (goTo != null)
                {
                    goTo.UpdateDestination(destination, true);
                }
                else
                {
                    person.SetTask(new TaskGoto(person, destination, true,
                                                DataTables.instance.balanceData.Characters.Movement.movePriorityDelta));
                }

                // A movement change uses SaveSoon rather than SaveOnThisFrame, which creation and
                // conversion use.
                gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveSoon);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Does not remove anything immediately. It marks the person Sentenced, and LateUpdate
        /// destroys and unregisters it in CleanupSentenced.
        /// </summary>
        public virtual void KillCharacterRequest(int id)
        {
            if (persons.TryGetValue(id, out var person))
            {
                SetCharacterState(person, PersonState.Sentenced);
            }
        }

        /// <summary>
        /// Does nothing when the state is unchanged, so OnStateChanged never sees equal old and new
        /// states. The new state is stored before OnStateChanged runs, so the person's data already
        /// shows it during the callback.
        /// </summary>
        public virtual void SetCharacterState(Person person, PersonState state)
        {
            if (state != person.data.state)
            {
                var oldState = person.data.state;
                person.data.state = state;
                person.OnStateChanged(oldState, state);

                // Sentencing only raises the cleanup flag. Removal is deferred to LateUpdate so
                // callers in the middle of iterating the registry are not disturbed.
                if (state == PersonState.Sentenced) cleanupSentenced = true;
            }
        }

        public virtual void SkipExerciseRequest(int id)
        {
        }

        /// <summary>
        /// Passes the request straight to the person, which decides whether the equipment and
        /// exercise can be used.
        /// </summary>
        public virtual void UseEquipmentRequest(Person person, Equipment equipment, Data.Exercise exercise)
        {
            person.TryToUseEquipment(equipment, exercise);
        }

        public virtual void SetCharactersSelectionMode(bool allowSelection)
        {
        }

        /// <summary>
        /// The query is lazy. Each enumeration rereads the registry, so callers see characters
        /// added or removed since the call, and they must not add or remove characters while
        /// enumerating it.
        /// </summary>
        public IEnumerable<PersonSportsman> GetSportsmen()
        {
            var sportsmen = persons.Values.Where(person => person is PersonSportsman)
                                          .Select(person => person as PersonSportsman);

            return sportsmen;
        }

        /// <summary>
        /// Unlike GetSportsmen, this copies the assistants into an array, so the result is a
        /// snapshot that is unaffected by later registry changes.
        /// </summary>
        public PersonAssistant[] GetAssistants()
        {
            var assistants = persons.Values.Where(person => person is PersonAssistant)
                                          .Select(person => person as PersonAssistant)
                                          .ToArray();

            return assistants;
        }

        /// <summary>
        /// A null sportsmanType counts sportsmen of every type. The room and state filters behave
        /// as in GetCharactersCount.
        /// </summary>
        public int GetSportsmanCount(SportsmanType? sportsmanType, string roomName = null, params PersonState[] states)
        {
            var count = 0;

            foreach (var person in persons.Values)
            {
                var sportsman = person as PersonSportsman;
                if (sportsman != null)
                {
                    var data = person.data;

                    // Comparing a non-null nullable with the non-nullable type compares values, so
                    // only sportsmen of exactly that type pass.
                    if (sportsmanType != null && sportsmanType != sportsman.sportsmanType)
                    {
                        continue;
                    }

                    if (((roomName == null) || (roomName == data.roomName)) &&
                        ((states == null) || (states.Length == 0) || (states.Contains(data.state))))
                    {
                        ++count;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the first sportsman matching the filters in the registry's enumeration order, or
        /// null if none match.
        /// </summary>
        public PersonSportsman GetSportsman(SportsmanType? sportsmanType, string roomName = null, params PersonState[] states)
        {
            foreach (var person in persons.Values)
            {
                var sportsman = person as PersonSportsman;
                if (sportsman != null)
                {
                    var data = person.data;

                    if (sportsmanType != null && sportsmanType != sportsman.sportsmanType)
                    {
                        continue;
                    }

                    if (( (roomName == null) || (roomName == data.roomName) ) &&
                        ( (states == null) || (states.Length == 0) || (states.Contains(data.state)) ))
                    {
                        return sportsman;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Asks up to count sportsmen of the type to quit and returns how many were asked. The
        /// upper bound counts sportsmen in any state, but the selection skips those already
        /// Sentenced, Leaving, in Workout or WorkoutPending. For example, with count 3 and four
        /// sportsmen of whom two are working out, available is 3 but only 2 quit and 2 is returned.
        /// </summary>
        public int RemoveSportsmen(SportsmanType sportsmanType, int count)
        {
            int available = Mathf.Min(count, GetSportsmanCount(sportsmanType));
            if (available > 0)
            {
                IEnumerable<PersonSportsman> sportsmen = persons.Values.Where(p => p is PersonSportsman &&
                    p.data.state != PersonState.Sentenced &&
                    p.data.state != PersonState.Leaving &&
                    p.data.state != PersonState.Workout &&
                    p.data.state != PersonState.WorkoutPending)
                    .Select(p => p).Cast<PersonSportsman>().Where(s => s.sportsmanType == sportsmanType).Select(s => s).Take(available).ToList();

                foreach (var sportsman in sportsmen)
                {
                    sportsman.Quit();
                }

                return sportsmen.Count();
            }

            return 0;
        }

        /// <summary>
        /// Joins a random first name and last name from the gender's tables. Unity's integer
        /// Random.Range excludes its upper bound, so every index lies in 0..Count-1. When unique is
        /// true it keeps drawing until no registered character has that exact name. When unique is
        /// false it draws once.
        /// </summary>
        public string GenerateRandomName(PersonAppearance.Gender gender, bool unique = true)
        {
            string result = null;

            do
            {
                Dictionary<int, PersonName> first = (gender == PersonAppearance.Gender.Male) ? DataTables.instance.personFirstNamesMale : DataTables.instance.personFirstNamesFemale;
                Dictionary<int, PersonName> last = (gender == PersonAppearance.Gender.Male) ? DataTables.instance.personLastNamesMale : DataTables.instance.personLastNamesFemale;

                PersonName firstName = first.Values.ElementAt(UnityEngine.Random.Range(0, first.Count));
                PersonName lastName = last.Values.ElementAt(UnityEngine.Random.Range(0, last.Count));
                result = string.Format("{0} {1}", firstName.name, lastName.name);
            } while (unique && persons.Values.Any(person => person.name == result));

            return result;
        }

        /// <summary>
        /// Public wrapper over the sport-costume step. It overwrites only the torso and legs
        /// clothes indices of an existing appearance.
        /// </summary>
        public void UpdateSportsmanAppearance(ref PersonAppearance appearance, SportsmanType sportsmanType)
        {
            SelectCostumeForSportClub(ref appearance, sportsmanType);
        }
        
        /// <summary>
        /// Accepts only a PersonsPersistentData record and then takes it as the persistent state.
        /// Any other object is rejected with false and the current data is kept.
        /// </summary>
        public virtual bool Deserialize(object obj)
        {
            if (obj is Data.Person.PersonsPersistentData)
            {
                persistentData = (Data.Person.PersonsPersistentData)obj;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the live persistent record, so it reflects every record added or removed so far.
        /// </summary>
        public virtual object Serialize()
        {
            return persistentData;
        }

        public virtual void InitDefaultData()
        {
        }

        /// <summary>
        /// Clears all live characters and records before loaded data arrives, so nothing from the
        /// current session stays mixed into the loaded one.
        /// </summary>
        public virtual void OnPreLoad()
        {
            Reinit();
        }

        public virtual void OnLoaded(bool success)
        {
        }

        /// <summary>
        /// Gives every registered character the time elapsed since the save so it can catch up.
        /// </summary>
        public virtual void OnPostLoad(TimeSpan timePassedSinceSave)
        {
            foreach (var person in persons.Values)
            {
                person.OnPostLoad(timePassedSinceSave);
            }
        }

        public virtual void OnLoadSkipped()
        {
        }

        /// <summary>
        /// Name and type under which this manager's data is stored and restored; Deserialize checks
        /// for the same type.
        /// </summary>
        string Logic.Serialization.IPersistent.propertyName => "Characters";
        Type Logic.Serialization.IPersistent.propertyType => typeof(Data.Person.PersonsPersistentData);

        #region Protected methods

        /// <summary>
        /// Destroys every live person before clearing the registry, then empties the records and
        /// resets the storage level and the cleanup flag. Nothing sentenced before the reset is
        /// processed afterwards.
        /// </summary>
        protected virtual void Reinit()
        {
            foreach (var person in persons.Values)
            {
                person.Destroy();
            }
            persons.Clear();
            persistentData.personsData.Clear();
            persistentData.sportsmenStorageLevel = 0;
            cleanupSentenced = false;
        }

        /// <summary>
        /// Clears any selection by requesting InvalidId. This only has an effect when a subclass
        /// implements selection.
        /// </summary>
        protected void Reset()
        {
            SelectCharacterRequest(PersonData.InvalidId);
        }

        /// <summary>
        /// Runs in two passes. The first destroys every Sentenced person while leaving the registry
        /// intact; the second removes those entries and their records. A Sentenced person is
        /// destroyed only once, because it is unregistered in the same call.
        /// </summary>
        protected void CleanupSentenced()
        {
            if (cleanupSentenced)
            {
                var removedFromPresentation = false;
                foreach (var person in persons.Values)
                {
                    if (person.data.state == PersonState.Sentenced)
                    {
                        person.Destroy();
                        removedFromPresentation = true;
                    }
                }

                if (removedFromPresentation)
                {
                    bool unschedule = false;
                    // ToList takes the matching pairs first, so entries can be removed from the
                    // registry inside the loop.
                    foreach (var kv in persons.Where(kv => kv.Value.data.state == PersonState.Sentenced).ToList())
                    {
                        // Clears the selection before the selected character disappears, so the
                        // selection does not keep pointing at a removed id.
                        if (selectedCharacterId == kv.Value.id) DeselectCharacterIfSelectedRequest(selectedCharacterId);
                        persons.Remove(kv.Key);
                        // Remove returns false for characters without a record, such as passersby.
                        // For example, if only a passerby was sentenced, unschedule stays false
                        // and no save is requested.
                        unschedule |= persistentData.personsData.Remove(kv.Value.data);
                    }

                    if (unschedule) gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);
                }

                cleanupSentenced = false;
            }
        }
        #endregion

        #region Misc

        /// <summary>
        /// Fills an appearance with a good mood, random gender, race and body type, the given view
        /// type, and a fresh three-slot costume. Each enum is drawn as an index from 0 to its
        /// number of declared names minus one, so the cast maps onto real members only when the
        /// values are numbered consecutively from zero.
        /// </summary>
        protected void RandomizeAppearance(ref PersonAppearance appearance, PersonAppearance.ViewType viewType)
        {
            appearance.visibleMood = PersonAppearance.VisibleMood.Good;
            appearance.gender = (PersonAppearance.Gender)UnityEngine.Random.Range(0, Enum.GetNames(typeof(PersonAppearance.Gender)).Length);
            appearance.race = (PersonAppearance.Race)UnityEngine.Random.Range(0, Enum.GetNames(typeof(PersonAppearance.Race)).Length);
            appearance.bodyType = (PersonAppearance.BodyType)UnityEngine.Random.Range(0, Enum.GetNames(typeof(PersonAppearance.BodyType)).Length);
            appearance.viewType = viewType;
            // The slots are 0 head, 1 torso and 2 legs, matching the order RandomizeCostume writes
            // them.
            appearance.bodyParts = new PersonAppearance.BodyPart[3];  // always 3
            RandomizeCostume(ref appearance, viewType);
        }

        /// <summary>
        /// Like RandomizeAppearance, but with a sad mood and the given gender, and the body type is
        /// not touched. The Gym costume is randomized first and its torso and legs are then
        /// replaced by the sportsman type's costume; the head stays random.
        /// </summary>
        protected void RandomizeAppearanceForSportsman(ref PersonAppearance appearance, PersonAppearance.Gender gender, 
                                                       PersonAppearance.ViewType viewType, SportsmanType sportsmanType)
        {
            appearance.visibleMood = PersonAppearance.VisibleMood.Sad;
            appearance.gender = gender;
            appearance.race = (PersonAppearance.Race)UnityEngine.Random.Range(0, Enum.GetNames(typeof(PersonAppearance.Race)).Length);
            appearance.viewType = viewType;
            appearance.bodyParts = new PersonAppearance.BodyPart[3];  // always 3
            RandomizeCostume(ref appearance, PersonAppearance.ViewType.Gym);
            SelectCostumeForSportClub(ref appearance, sportsmanType);
        }

        /// <summary>
        /// Neutral mood and given gender, with a random Gym costume whose torso and legs clothes
        /// indices are then fixed per gender.
        /// </summary>
        protected void RandomizeAppearanceForAssistantClient(ref PersonAppearance appearance, 
            PersonAppearance.Gender gender, PersonAppearance.ViewType viewType)
        {
            appearance.visibleMood = PersonAppearance.VisibleMood.Neutral;
            appearance.gender = gender;
            appearance.race = (PersonAppearance.Race)UnityEngine.Random.Range(0, Enum.GetNames(typeof(PersonAppearance.Race)).Length);
            appearance.viewType = viewType;
            appearance.bodyParts = new PersonAppearance.BodyPart[3];  // always 3
            RandomizeCostume(ref appearance, PersonAppearance.ViewType.Gym);
            appearance.bodyParts[1].clothesIdx = gender == PersonAppearance.Gender.Female ? 25 : 26;
            appearance.bodyParts[2].clothesIdx = gender == PersonAppearance.Gender.Female ? 25 : 24;
        }

        /// <summary>
        /// Picks one random head mesh, torso texture and legs texture from the costume table
        /// entries that fit the appearance's gender and race. A body part with no candidate is left
        /// at its default values. With generateHead false the head slot is still overwritten with a
        /// default part, not kept.
        /// </summary>
        protected void RandomizeCostume(ref PersonAppearance appearance, PersonAppearance.ViewType viewType,
                                        bool generateHead = true, bool strictViewType = false)
        {
            var bodyPartHead = new PersonAppearance.BodyPart();
            var bodyPartTorso = new PersonAppearance.BodyPart();
            var bodyPartLegs = new PersonAppearance.BodyPart();

            // Search costume using params & rng'ize it
            var gender = appearance.gender;
            var race = appearance.race;
            // Because && binds tighter than ||, a costume whose viewType equals the requested one
            // always passes, while anyViewType costumes pass only when strictViewType is false.
            var suitableCostumes = DataTables.instance.costumes.Where(
                costume => (strictViewType == false && costume.anyViewType || costume.viewType == viewType)
                        && (costume.gender == gender)
                        && (costume.anyRace || costume.race == race)
            );
            if (generateHead)
            {
                var costumes = suitableCostumes.Where(costume => costume.partType == PersonAppearance.BodyPart.PartType.Head);
                if (costumes != null && costumes.Count() > 0)
                {
                    // Heads contribute a mesh index, whereas torso and legs below contribute
                    // clothes texture indices.
                    bodyPartHead.meshIdx = costumes.ElementAt(UnityEngine.Random.Range(0, costumes.Count())).meshId;
                }
            }
            {
                var costumes = suitableCostumes.Where(costume => costume.partType == PersonAppearance.BodyPart.PartType.Torso);
                if (costumes != null && costumes.Count() > 0)
                {
                    bodyPartTorso.clothesIdx = costumes.ElementAt(UnityEngine.Random.Range(0, costumes.Count())).textureId;
                }
            }
            {
                var costumes = suitableCostumes.Where(costume => costume.partType == PersonAppearance.BodyPart.PartType.Legs);
                if (costumes != null && costumes.Count() > 0)
                {
                    bodyPartLegs.clothesIdx = costumes.ElementAt(UnityEngine.Random.Range(0, costumes.Count())).textureId;
                }
            }

            // The array must already have three slots. The appearance helpers above allocate them
            // before calling this method.
            appearance.bodyParts[0] = bodyPartHead;
            appearance.bodyParts[1] = bodyPartTorso;
            appearance.bodyParts[2] = bodyPartLegs;
        }

        /// <summary>
        /// Uses the first sport costume matching type, gender and body part for torso and for legs.
        /// A missing entry is logged as an error and leaves that slot's clothes unchanged, so the
        /// character keeps its randomized costume for that part.
        /// </summary>
        protected void SelectCostumeForSportClub(ref PersonAppearance appearance, SportsmanType sportsmanType)
        {
            var gender = appearance.gender;
            SportCostume sportsmanTorsoCostume = DataTables.instance.sportCostumes.FirstOrDefault(i => i.sportsmanType == sportsmanType
                && i.gender == gender && i.bodyPart == PersonAppearance.BodyPart.PartType.Torso);
            SportCostume sportsmanLegsCostume = DataTables.instance.sportCostumes.FirstOrDefault(i => i.sportsmanType == sportsmanType
                && i.gender == gender && i.bodyPart == PersonAppearance.BodyPart.PartType.Legs);

            if (sportsmanTorsoCostume != null)
            {
                appearance.bodyParts[1].clothesIdx = sportsmanTorsoCostume.costumeId;
            }
            else
            {
                Debug.LogErrorFormat("Can't find sport costume for {{sportsmanType={0}; gender={1}; bodyPart=Torso}}, skip setting appearance for this", sportsmanType, appearance.gender);
            }

            if (sportsmanLegsCostume != null)
            {
                appearance.bodyParts[2].clothesIdx = sportsmanLegsCostume.costumeId;
            }
            else
            {
                Debug.LogErrorFormat("Can't find sport costume for {{sportsmanType={0}; gender={1}; bodyPart=Legs}}, skip setting appearance for this", sportsmanType, appearance.gender);
            }
        }
        #endregion
        #endregion

        #region Logic.Persons.Events handlers

        /// <summary>
        /// Translates the global selection event into the id-based CharacterSelectionEvent. Like
        /// every relay here, it is a no-op when nobody has subscribed.
        /// </summary>
        private void OnSetSelectionEvent(Person person, bool selected)
        {
            if(CharacterSelectionEvent != null) CharacterSelectionEvent(person.id, selected);
        }

        /// <summary>
        /// The restored flag is not used here. The presentation always receives the person and its
        /// spawn destination, and nothing is sent while presentation is unbound.
        /// </summary>
        private void OnCharacterBirthEvent(Person person, bool restored, CharacterDestination spawnDestination)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.CreateCharacterRequest(person.id, person, spawnDestination);
            }
        }

        /// <summary>
        /// The death event already carries an id, which is passed on unchanged.
        /// </summary>
        private void OnCharacterDeathEvent(int id)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.DestroyCharacterRequest(id);
            }
        }

        private void OnCharacterEnteredRoomEvent(Person person)
        {
            if(CharacterEnteredRoomEvent != null) CharacterEnteredRoomEvent(person.id);
        }

        private void OnCharacterLeavingRoomEvent(Person person, bool kicked)
        {
            if (CharacterLeavingRoomEvent != null) CharacterLeavingRoomEvent(person.id, kicked);
        }

        /// <summary>
        /// The only outward event that also passes the Person, so listeners can see the new
        /// concrete type after a conversion.
        /// </summary>
        private void OnCharacterTypeChangedEvent(Person person)
        {
            if (CharacterTypeChangedEvent != null)
                CharacterTypeChangedEvent(person.id, person);
        }

        private void OnCharacterTransferEvent(Person person, string newRoomName)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.TransferCharacterRequest(person.id, newRoomName);
            }
        }

        /// <summary>
        /// The onComplete callback is handed to the presentation untouched. If no presentation is
        /// bound, the request is dropped and the callback is never invoked by this class.
        /// </summary>
        private void OnMoveCharacterEvent(Person person, CharacterDestination destination, 
                                          bool run, int priorityDelta, Action<int, bool> onComplete)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.MoveCharacterRequest(person.id, destination, run, priorityDelta, onComplete);
            }
        }

        private void OnStopCharacterEvent(Person person)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.StopCharacterRequest(person.id);
            }
        }

        private void OnChangeCharacterMovementModeEvent(Person person, bool run)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.ChangeCharacterMovementModeRequest(person.id, run);
            }
        }

        /// <summary>
        /// Equipment and exercise are reduced to their ids for the outward event.
        /// </summary>
        private void OnCharacterStartPendingExerciseEvent(Person person, Equipment equipment, Data.Exercise exercise)
        {
            if (CharacterStartPendingExerciseEvent != null) CharacterStartPendingExerciseEvent(person.id, equipment.id, exercise.id);
        }

        private void OnCharacterSwitchPendingExerciseEvent(Person person, Data.Exercise exercise)
        {
            if (CharacterSwitchPendingExerciseEvent != null) CharacterSwitchPendingExerciseEvent(person.id, exercise.id);
        }

        private void OnCharacterCancelPendingExerciseEvent(Person person, Equipment equipment)
        {
            if (CharacterCancelPendingExerciseEvent != null) CharacterCancelPendingExerciseEvent(person.id, equipment.id);
        }

        /// <summary>
        /// Presentation receives the exercise's tier, animation and speed rather than its id. The
        /// analytics event is logged only when a presentation is bound, together with the forwarded
        /// request.
        /// </summary>
        private void OnCharacterStartExerciseEvent(Person person, bool restored, 
                                                   Equipment equipment, Data.Exercise exercise, float speed)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.StartExerciseRequest(person.id, 
                    equipment.id, exercise.tier, exercise.characterAnimation, speed);

                PersistentCore.instance.analytics.DetailGameEvent("Start Exercise",
                    new global::Core.Analytics.GameEventParam("Equipment Name", equipment.estateType.locNameId),
                    new global::Core.Analytics.GameEventParam("Exercise Name", exercise.locNameId)
                );
            }
        }

        /// <summary>
        /// The equipment is unchanged when switching, so only the new exercise's tier, animation
        /// and speed are sent. The analytics event is logged only with a bound presentation.
        /// </summary>
        private void OnCharacterSwitchExerciseEvent(Person person, Data.Exercise exercise, float speed)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.SwitchExerciseRequest(person.id, exercise.tier, 
                                                                   exercise.characterAnimation, speed);

                PersistentCore.instance.analytics.DetailGameEvent("Switch Exercise",
                    new global::Core.Analytics.GameEventParam("Exercise Name", exercise.locNameId)
                );
            }
        }

        /// <summary>
        /// Unlike the start and switch requests, the whole exercise object is passed along with the
        /// skipped flag.
        /// </summary>
        private void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, 
                                                   Data.Exercise exercise, bool skipped)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.EndExerciseRequest(person.id, equipment.id, exercise, skipped);
            }
        }

        /// <summary>
        /// Forwards the emote with its loop count, facing option and completion callback. The
        /// callback is dropped with the request when no presentation is bound.
        /// </summary>
        private void OnPlayEmoteAnimationEvent(Person person, AnimationSocial animationId, int loopCount,
                                               bool rotateTowardsCamera, Action onComplete)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.PlayEmoteAnimationRequest(person.id, animationId, 
                                                                       loopCount, rotateTowardsCamera, onComplete);
            }
        }

        private void OnCharacterLookAtEvent(Person person, CharacterDestination lookAtDestination, Action onComplete)
        {
            if (presentationCharacterManager != null)
            {
                presentationCharacterManager.PersonLookAtRequest(person.id, lookAtDestination, onComplete);
            }
        }

        /// <summary>
        /// Refusal and ready-to-skip both reduce person, equipment and exercise to ids for their
        /// listeners.
        /// </summary>
        private void OnCharacterRefusedExerciseEvent(Person person, Equipment equipment, Data.Exercise exercise)
        {
            if (CharacterRefusedExerciseEvent != null) CharacterRefusedExerciseEvent(person.id, equipment.id, exercise.id);
        }

        private void OnCharacterReadyToSkipExerciseEvent(Person person, Equipment equipment, Data.Exercise exercise)
        {
            if (CharacterReadyToSkipExerciseEvent != null) CharacterReadyToSkipExerciseEvent(person.id, equipment.id, exercise.id);
        }

        private void OnCharacterAppearanceChangedEvent(Person person)
        {
            if (CharacterAppearanceChangedEvent != null) CharacterAppearanceChangedEvent(person.id);
        }

        /// <summary>
        /// Sends the sportsman's id and its new type. The argument is already typed as a sportsman,
        /// so no type check is needed.
        /// </summary>
        private void OnSportsmanTypeChangedEvent(PersonSportsman sportsman, SportsmanType newSportsmanType)
        {
            if (SportsmanTypeChangedEvent != null) SportsmanTypeChangedEvent(sportsman.id, newSportsmanType);
        }
        #endregion
    }
}
