/*
 * Game-mode person manager: it owns the single selected character and routes selection, kick,
 * quest-claim and skip-exercise requests to persons looked up by id. Selection changes go through
 * SelectCharacterRequest and the private deselect helper, and both store the new
 * selectedCharacterId_ before notifying persons and broadcasting SetSelectionEvent. Static event
 * subscriptions made in Awake and removed in OnDestroy let equipment selection drive character
 * selection and movement, and let room deactivation clear the selection. On load it filters the
 * saved records and builds a runtime person for each record type. Assistants then run their
 * post-load step once all persons exist.
 */
using System;

using UnityEngine;

using Core;
using EventSystem = Core.EventSystem;
using Logic.Persons.Tasks;
using Logic.Estate;
using Data.Room;
using Data.Person;
using Logic.Estate.Events; // Equipment, EquipmentManager
using Logic.Persons.Events; // SetSelectionEvent
using Data.Quests.Visitor;
using Logic.Rooms.Events; // RoomDeactivatedEvent
using DataTables = Data.DataTables;

namespace Logic.Persons.Facade
{
	[AddComponentMenu("Kingdom/Logic/Persons/Facade/Logic Person Manager Game")]
	[DisallowMultipleComponent]  
    public class LogicPersonManagerGame : LogicPersonManagerBase
    {
        /// <summary>
        /// PersonData.InvalidId means nothing is selected; hasSelection and selectedCharacterId
        /// both read this field.
        /// </summary>
        private int   selectedCharacterId_ = PersonData.InvalidId;
        /// <summary>
        /// While false, SelectCharacterRequest refuses every request, including deselection.
        /// </summary>
        private bool characterSelectionEnabled = true;

        public LogicPersonManagerGame() : base()
        {
        }

		#region Properties

        public override bool hasSelection
        {
            get
            {
                return selectedCharacterId_ != PersonData.InvalidId;
            }
        }

        public override int selectedCharacterId
        {
            get
            {
                return selectedCharacterId_;
            }
        }
		#endregion

		#region Bridge Callbacks
		[BridgeBinder.BindBridgeEvent("onCharacterPositionUpdated")]
        private void OnCharacterPositionUpdated(int id, RoomCoordinates position, float heading)
        {
            Person person = GetPerson(id);
            if(person != null)
            {
                if(person.data.position != position ||
                   person.data.heading != heading)
                {
                    person.data.position = position;
                    person.data.heading = heading;
                }
            }
        }
		#endregion

		#region Logic Component Methods

		protected void Awake()
        {
			base.Awake();

            // Static events hold a delegate to this instance, so each subscription here is paired
            // with an unsubscription in OnDestroy.
            EventSystem.StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Event += OnEquipmentSelectionEvent;
			EventSystem.StaticEvent<RoomDeactivatedEvent.Delegate, string>.Event += OnRoomDeactivatedEvent;
		}

		protected void OnDestroy()
		{
			base.OnDestroy();

			EventSystem.StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Event -= OnEquipmentSelectionEvent;
			EventSystem.StaticEvent<RoomDeactivatedEvent.Delegate, string>.Event -= OnRoomDeactivatedEvent;
		}
		#endregion

		#region Methods

		#region Virtual

		public override PersonVisitor CreateVisitor(string roomName, Person.EntranceMode entranceMode, string spawnZoneName)
        {
            int id = persons.ProposeKey();
			// The quest is built with the visitor's own id, tying the quest record to the person.
			var quest = new VisitorQuestData(id);
			var data = new PersonVisitorData(id, 100, roomName, quest);
            persistentData.personsData.Add(data);

			RandomizeAppearance(ref data.appearance, PersonAppearance.ViewType.Gym);
			data.name = GenerateRandomName(data.appearance.gender, true);

			// Set after RandomizeAppearance, so it overrides the randomized body type for every
			// visitor.
			data.appearance.bodyType = PersonAppearance.BodyType.Fat;

			var person = new PersonVisitor(this, data);
            persons.Add(id, person);

			person.OnPostCreate(entranceMode, spawnZoneName);

			gameCore.ScheduleSave(Logic.Serialization.ScheduledSaveType.SaveOnThisFrame);

			return person;
        }

        /// <summary>
        /// Returns true when the selection ends in the requested state, including a no-op on the
        /// already selected id. Returns false when selection is disabled, equipment is in edit
        /// mode, the id is unknown or the person refuses SelectRequest. Example: with 5 selected, a
        /// call with InvalidId leaves currentPerson null, so the selection becomes InvalidId and
        /// person 5 gets OnDeselected and a false SetSelectionEvent.
        /// </summary>
        public override bool SelectCharacterRequest(int id)
        {
            if(characterSelectionEnabled)
            {
                Person lastPerson = null;
                Person currentPerson = null;

                // Get person we want to deselect
                if(selectedCharacterId_ != PersonData.InvalidId)
					persons.TryGetValue(selectedCharacterId_, out lastPerson);

				// Just deselect cureent selection
				if(id == PersonData.InvalidId)
				{
				}
				else
				{
					// Do nothing when trying to select already selected character.
					if(selectedCharacterId_ != PersonData.InvalidId && id == selectedCharacterId_)
					{
						return true;
					}

					//Get person we want to select
					if(gameCore.equipmentManager.isInEditMode || !persons.TryGetValue(id, out currentPerson))
                    {
                        // Returning here leaves the previous selection untouched.
                        return false;
                    }
                }

                // Try to select person
                if(currentPerson == null || currentPerson.SelectRequest())
                {
                    selectedCharacterId_ = id; // Assign selected to make sure OnDeselected will not process.
                    // The old person is notified after the new id is stored and before the new
                    // person is selected.
                    if(lastPerson != null)
                    {
                        // Deselect last (before current)
                        lastPerson.OnDeselected();
                        EventSystem.StaticEvent<SetSelectionEvent.Delegate, Person, bool>.Send(lastPerson, false);
                    }

                    if(currentPerson != null)
                    {
                        // Select current
                        currentPerson.OnSelected();
                        EventSystem.StaticEvent<SetSelectionEvent.Delegate, Person, bool>.Send(currentPerson, true);

						// Player select person
						PersistentCore.instance.analytics.DetailGameEvent("Client Select", null);

					}

                    return true;
                }
            }

            // Reached when selection is disabled or the chosen person rejects SelectRequest.
            return false;
        }

        /// <summary>
        /// Unknown ids are ignored; a known person is deselected only if it is the current
        /// selection.
        /// </summary>
        public override void DeselectCharacterIfSelectedRequest(int id)
        {
            Person person;
            if(persons.TryGetValue(id, out person))
            {
                DeselectCharacterIfSelectedRequest(person);
            }
        }
        
        public override bool KickRequest(int id)
        {
            Person person;
            if(persons.TryGetValue(id, out person))
            {
				// A save is scheduled only when the person accepts the kick.
				if(person.KickRequest())
				{
					gameCore.ScheduleSave(Serialization.ScheduledSaveType.SaveOnThisFrame);
					return true;
				}
            }

            return false;
        }

        public override bool ClaimQuestRequest(Person person)
        {
            return person.ClaimQuestRequest();
        }

        public override bool ClaimQuestRequest(int id)
        {
            Person person;
            if(persons.TryGetValue(id, out person))
            {
                // Unknown ids return false without touching any quest.
                return ClaimQuestRequest(person);
            }
            else
                return false;
        }
        
		public override void SkipExerciseRequest(int id)
		{
			Person person;
			if(persons.TryGetValue(id, out person))
			{
				person.SkipExercise();
			}
		}

		public override void SetCharactersSelectionMode(bool allowSelection)
		{
			// Deselection has to happen before the flag is cleared, because SelectCharacterRequest
			// does nothing while selection is disabled.
			if(!allowSelection && selectedCharacterId_ != PersonData.InvalidId)
                SelectCharacterRequest(PersonData.InvalidId);

            characterSelectionEnabled = allowSelection;
		}

		protected override void Reinit()
		{
			base.Reinit();
			// Clears the selection so it cannot point at a person from before the reset.
			selectedCharacterId_ = PersonData.InvalidId;
		}

		#endregion

		#region IPersistent

		public override void OnLoaded(bool success)
        {
            if(success)
            {
                // Runs on the full saved list, before the Sentenced, temporary and expired records
                // below are removed.
                gameCore.assistants.CollectOfflineWorkReward(persistentData.personsData);
                persistentData.personsData.RemoveAll(x => x.state == PersonState.Sentenced);

				// Records carrying the temporary assistant name are discarded on every load.
				persistentData.personsData.RemoveAll(i => i.name == Data.Assistants.AssistantHireInfo.TMP_Assistant_Name);

				// Currently jogger clients only appear. Delete them when expire.
				persistentData.personsData.RemoveAll(i => i is PersonAssistantClientData
					&& i.exerciseEndTime <= DateTime.UtcNow);

				// Each remaining record gets the runtime person class matching its data type;
				// records of other types get none.
				foreach(var value in persistentData.personsData)
                {
					if(value is PersonVisitorData)
                    {
                        var data = value as PersonVisitorData;
                        var visitor = new PersonVisitor(this, data);
                        persons.Add(data.id, visitor);
                    }
                    else if(value is PersonSportsmanData)
                    {
                        var data = value as PersonSportsmanData;
                        var sportsman = new PersonSportsman(this, data);
                        persons.Add(data.id, sportsman);
                    }
                    else if(value is PersonJuicerData)
                    {
                        var data = value as PersonJuicerData;
                        var person = new PersonJuicer(this, data);
                        persons.Add(data.id, person);
                    }
                    else if(value is PersonAssistantData)
                    {
                        var data = value as PersonAssistantData;
						// fix for default assistant
						data.levelUpQuest = gameCore.quests.visitorQuests.GetVisitorQuest(data.id);
                        // levelUpQuest has just been replaced with the quest the quest system
                        // holds for this assistant's id.
                        var person = new PersonAssistant(this, data);
                        persons.Add(data.id, person);
                    }
                    else if(value is PersonAssistantClientData)
					{
						var data = value as PersonAssistantClientData;
						var person = new PersonAssistantClient(this, data);
						persons.Add(data.id, person);
					}
                }

                foreach(var person in persons.Values)
                {
                    person.OnLoaded();
                }

                // Called only after every runtime person has run OnLoaded.
                gameCore.assistants.OnPersonsPostLoad();
            }
            else
            {
                // On a failed load the manager resets, which also clears the selection.
                Reinit();
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// For occupied equipment, selecting it selects the occupant and deselecting it deselects
        /// the occupant if that occupant is selected. Selecting free, usable equipment sends the
        /// currently selected character to it, if that character can take a task.
        /// </summary>
        private void OnEquipmentSelectionEvent(Equipment equipment, bool selected)
        {
            if(equipment != null)
            {
                if(equipment.isOccupied)
                {
                    if(selected && equipment.data.occupantCharacterId != selectedCharacterId_)
                    {
                        // Reached only when the occupant is not already selected.
                        SelectCharacterRequest(equipment.data.occupantCharacterId);
                    }
                    else if(!selected && equipment.data.occupantCharacterId == selectedCharacterId_)
                    {
                        DeselectCharacterIfSelectedRequest(equipment.data.occupantCharacterId);
                    }
                }
                else
                {
                    if(selected && equipment.isUsable)
                    {
                        Person person;

						if(selectedCharacterId_ != PersonData.InvalidId
							&& persons.TryGetValue(selectedCharacterId_, out person)
                            && person.canSetTask)
                        {
                            // The character stays selected and gets a TaskGoto toward the
                            // equipment, with a priority delta taken from balance data.
                            person.SetTask(new TaskGoto(person, new CharacterDestination(equipment, -1), true, DataTables.instance.balanceData.Characters.Movement.moveToEquipmentPriorityDelta));
                        }
                    }
                }
            }
        }
        #endregion

        #region Private methods

        private void DeselectCharacterIfSelectedRequest(Person person)
        {
            // Nothing happens unless this person is the current selection; the id is cleared
            // before OnDeselected and the false SetSelectionEvent.
            if(person.id == selectedCharacterId_)
            {
                selectedCharacterId_ = PersonData.InvalidId;
                person.OnDeselected();
                EventSystem.StaticEvent<SetSelectionEvent.Delegate, Person, bool>.Send(person, false);
            }
        }

		#region Action Events

		/// <summary>
		/// The room name is not checked: any deactivated room clears the current selection, and the
		/// call goes through gameCore.personManager rather than this instance.
		/// </summary>
		private void OnRoomDeactivatedEvent(string roomName)
		{
			// We lost currently selected character in the room, so deselect it.
			gameCore.personManager.DeselectCharacterIfSelectedRequest(gameCore.personManager.selectedCharacterId);
		}
		#endregion

		#endregion
		#endregion
	}
}
