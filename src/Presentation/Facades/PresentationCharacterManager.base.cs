/*
 * Drives the on-map character actors for a logic-side person manager: logic calls the public
 * *Request methods with a person id, and each one looks up the actor in the id-keyed actors
 * dictionary and turns the request into actor commands (spawn, move, look, exercise, emote, room
 * transfer). Awake builds a runtime setup array that runs parallel to the serialized setup data,
 * and character creation reads that array by the same index. Bridge events and room activation
 * events refresh the overhead UI and display modes of existing actors. Derived managers override
 * the empty virtual hooks and raise this class's events through the protected Send* helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using BridgeBinder;
using Presentation.Base;
using Presentation.Facades.Interfaces.CharacterManager;
using Presentation.Providers;
using Logic.Persons.Facade;
using View.Actors;
using View.Actors.Setup;
using View.Actors.Settings;
using View.CameraHelpers;
using View.Rooms;
using View.UI.OverheadUI;
using View.UI.OverheadUI.Components;

using CharacterDestination = Data.Room.CharacterDestination;

namespace Presentation.Facades
{
	/// <summary>
	/// Represents part of presentation layer that renders game map
	/// with CharacterActors and provides high-level animated presentation
	/// behaviours for characters: entering and leaving HC room,
	/// walking to equipment and starting animation of exercise on it.
	/// </summary>
	/// <remarks>
	/// Does NOT handle UI for characters, Logic commands etc, that's the job
	/// of PresentationExercisingManager and PresentationQuestManager.
	/// </remarks>
	[BindBridgeInterface(typeof(ILogicPersonManager))]
	public abstract class PresentationCharacterManagerBase :
		BasePresentationFacade<ILogicPersonManager>,
		IPresentationCharacterManager,
		ICharacterInteractionProvider,
		ICharacterActorSharedDataProvider,
		IActorSharedDataProvider
	{
		/////////////////////////////////////////////////////////
		//	Private/protected/public fields
		/////////////////////////////////////////////////////////
		[SerializeField]
		[Header("Characters setup settings")]
		protected CharactersSetupDataSet charactersSetupDataSet;

		[Header("Actor customization")]
		[SerializeField]
		protected CharacterActorSettings actorSettings;

		/// <summary>
		/// Characters stripped from both ends of a person's name before it becomes the GameObject
		/// name; inner occurrences are kept.
		/// </summary>
		protected static readonly char[] nameTrimChars = new [] { '"', '\'', '{', '}', '(', ')' };
		/// <summary>
		/// Format for spawned GameObject names: id 7 with person name "(Visitor)" gives "C:7
		/// Visitor".
		/// </summary>
		protected static readonly string nameFormatString = "C:{0} {1}";

		[SerializeField]
		[Header("Overhead UI")]
		protected SingleActionIcon characterOverheadIconPrefab;
		[SerializeField]
		protected AnimatedActionIcon characterOverheadFadingIconPrefab;
		[SerializeField]
		protected HintTextIcon hintTextIconPrefab;

		/// <summary>
		/// Built once in Awake and index-aligned with charactersSetupDataSet.charactersSetupData,
		/// so entry i holds the prepared data for setup entry i; null when the setup set is empty.
		/// </summary>
		protected RuntimeCharacterSetupData[] runtimeCharacterSetupData = null;
		/// <summary>
		/// Every live actor keyed by person id; an id is added only by DoCreateCharacter and
		/// removed only by DestroyCharacterRequest.
		/// </summary>
		protected Dictionary<int, ICharacterActor> actors = new Dictionary<int, ICharacterActor>();
		protected CameraController cameraController;

		/// <summary>
		/// Raised for any actor's position change, relayed through OnCharacterActorPositionUpdated,
		/// which each created actor is subscribed to.
		/// </summary>
		public event CharacterPositionUpdated onCharacterPositionUpdated;

		/////////////////////////////////////////////////////////
		//	Monobehaviour overrides
		/////////////////////////////////////////////////////////
		protected PresentationCharacterManagerBase()
		{
			/* Do not initialize any members here! Even if no initialization is needed it may cause 
			 * a race condition due to this constructor running after Awake */
		}

		/// <summary>
		/// Invoked by the bridge when a logic person manager becomes available; members that read
		/// logic (selection, quest stages) need this to have run first.
		/// </summary>
		[BindBridgeSubscribe]
		protected void Subscribe(ILogicPersonManager logicCharacterManager)
		{
			logic = logicCharacterManager;
		}

		[BindBridgeUnsubscribe]
		protected void Unsubscribe(ILogicPersonManager logicCharacterManager)
		{
			logic = null;
		}

		public event OnCharacterSelected onCharacterSelected;
		public event OnCharacterDeselected onCharacterDeselected;
		public event OnCharacterCreated onCharacterCreated;
		public event OnCharacterRemoved onCharacterRemoved;
		public event OnStartExercise onStartExercise;
		public event OnSwitchExercise onSwitchExercise;
		public event OnEndExercise onEndExercise;

		/// <summary>
		/// Reads through to the logic layer, so it needs an active logic subscription.
		/// </summary>
		int ICharacterInteractionProvider.selectedCharacterId
		{
			get { return logic.selectedCharacterId; }
		}

		protected void Awake()
		{
			// Precomputes animator hashes, body-part sets and navigation masks once so character
			// creation only looks them up.
			this.runtimeCharacterSetupData = PrepareRuntimeCharactersSetupData(charactersSetupDataSet.charactersSetupData);

			// Taken from the main camera at startup; Camera.main must be set by Awake time.
			cameraController = Camera.main.GetComponent<CameraController>();

			// Room activation events keep the display mode of actors in that room in step;
			// unsubscribed again in OnDestroy.
			if (clubInteractionProvider != null)
			{
				clubInteractionProvider.onRoomDeactivatedEvent   += OnRoomDeactivatedEvent;
				clubInteractionProvider.onRoomActivatedEvent     += OnRoomActivatedEvent;
			}
		}

		protected void Start()
		{
		}

		protected void OnDestroy()
		{
			if (clubInteractionProvider != null)
			{
				clubInteractionProvider.onRoomDeactivatedEvent   -= OnRoomDeactivatedEvent;
				clubInteractionProvider.onRoomActivatedEvent     -= OnRoomActivatedEvent;
			}
		}

		/////////////////////////////////////////////////////////
		//	Interface to Logic layer requests
		/////////////////////////////////////////////////////////
		public virtual void CreateCharacterRequest(int id, Data.Person.Info.IPersonInfo personInfo, CharacterDestination spawnDestination)
		{
			// A duplicate id is ignored, so repeating a create request for an existing character
			// changes nothing.
			if (!actors.ContainsKey(id))
			{
				IRoomView room = clubInteractionProvider.GetRoom(personInfo.roomName);

				switch (spawnDestination.mode)
				{
					case CharacterDestination.Mode.Coordinates:
						{
							// Room coordinates are mapped to the room object's local space, then
							// TransformPoint turns them into world space.
							Vector3 worldPosition = room.roomConductor.roomObject.transform.TransformPoint(room.roomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(spawnDestination.coordinates));
							// Heading is an angle in degrees about the world up axis; a heading of
							// 90 turns the spawned actor a quarter turn about Y.
							Quaternion rotation = Quaternion.AngleAxis(spawnDestination.heading, Vector3.up);

							DoCreateCharacter(id, personInfo, room, worldPosition, rotation);
						}
						break;
					case CharacterDestination.Mode.Zone:
						// With a null or empty zone name, no character is created and nothing is
						// logged.
						if (spawnDestination.zoneName != null && spawnDestination.zoneName != string.Empty)
						{
							Vector3 worldPosition;
							Quaternion rotation;
							// The zone yields both a random position and a rotation for the new
							// actor.
							if (room.GenerateRandomPointInsideZone(spawnDestination.zoneName, out worldPosition, out rotation))
							{
								DoCreateCharacter(id, personInfo, room, worldPosition, rotation);
							}
							else
							{
								Debug.LogErrorFormat("Room Zone named '{0}' not found in room '{1}'.", spawnDestination.zoneName, room.roomConductor.roomObject.name);
							}
						}
						break;
					default:
						// Any other destination mode falls back to the centre of the whole-room
						// zone.
						Debug.LogWarning("CharacterDestination for spawning must be in modes \"Coordinates\" or \"Zone\", spawning at the center of room.");
						Vector3 worldCenterPostion = room.roomConductor.roomObject.transform.TransformPoint(room.roomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(spawnDestination.coordinates));
						// GetZoneCenter writes the final spawn position; the character is created
						// only when the whole-room zone exists.
						if (room.GetZoneCenter(CharacterDestination.wholeRoom, out worldCenterPostion))
						{
							Quaternion rot = Quaternion.AngleAxis(spawnDestination.heading, Vector3.up);
							DoCreateCharacter(id, personInfo, room, worldCenterPostion, rot);
						}
						break;
				}
			}
		}

		public virtual void DestroyCharacterRequest(int id)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				// The actor is destroyed first, then unsubscribed, and only then removed from the
				// dictionary, so the removal event fires after the id is gone and GetActor already
				// returns null for it.
				character.Destroy();
				character.onCharacterActorPositionUpdated -= OnCharacterActorPositionUpdated;
				actors.Remove(id);
				if (onCharacterRemoved != null) onCharacterRemoved(id);
			}
		}

		/// <summary>
		/// Converts a logical destination into a world point and forwards onComplete to the actor's
		/// Move; modes not listed below leave the character in place without calling onComplete.
		/// </summary>
		public virtual void MoveCharacterRequest(int id, CharacterDestination destination, bool run, int priorityDelta, Action<int, bool> onComplete)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				switch (destination.mode)
				{
					case CharacterDestination.Mode.Coordinates:
						{
							Vector3 modelPosition = character.roomConductor.roomObject.transform.TransformPoint(character.roomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(destination.coordinates));
							character.Move(modelPosition, run, priorityDelta, onComplete);
						}
						break;
					case CharacterDestination.Mode.Equipment:
						{
							IEquipmentActor equipment = equipmentInteractionProvider.GetEquipmentActor(destination.equipmentId);
							if (equipment != null)
							{
								// Picks the equipment's approach point nearest to the character's
								// current position for the requested exercise tier.
								NavigationPoint target = equipment.GetClosestApproachingPoint(character.position, destination.exerciseTier);
								character.Move(target.position, run, priorityDelta, onComplete);
							}
							else
							{
								Debug.LogErrorFormat("Equipment actor with id {0} not found! Cannot move to equipment.", destination.equipmentId);
							}
						}
						break;
					case CharacterDestination.Mode.Character:
						{
							ICharacterActor target;
							if (actors.TryGetValue(destination.characterId, out target))
							{
								// A distance of zero or less uses the plain nearest-point
								// overload; a positive distance asks for a point at that distance
								// from the target.
								if (destination.distance <= 0f)
									character.Move(target.GetNearestWorldPoint(character.position), run, priorityDelta, onComplete);
								else
									character.Move(target.GetNearestWorldPoint(character.position, destination.distance), run, priorityDelta, onComplete);
							}
							else
							{
								Debug.LogErrorFormat("Character actor with id {0} not found! Cannot move to actor.", destination.characterId);
							}
						}
						break;
					case CharacterDestination.Mode.Zone:
						// The room comes from the character's current room name, not from the
						// destination.
						IRoomView room = clubInteractionProvider.GetRoom(character.personInfo.roomName);
						if (room != null)
						{
							Vector3 modelPosition;
							// Each move to a zone targets a fresh random point, so two characters
							// sent to the same zone usually end up apart.
							if (room.GenerateRandomPointInsideZone(destination.zoneName, out modelPosition))
							{
								character.Move(modelPosition, run, priorityDelta, onComplete);
							}
							else
							{
								Debug.LogErrorFormat("Room Zone named '{0}' not found in room '{1}'.", destination.zoneName, character.roomConductor.roomSetupDataInfo.name);
							}
						}
						else
						{
							Debug.LogErrorFormat("Cannot find room '{0}'.", character.personInfo.roomName);
						}
						break;
				}
			}
			else
			{
				Debug.LogErrorFormat("Character actor with id {0} not found! Cannot move to destination.", id);
			}
		}

		public virtual void StopCharacterRequest(int id)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				character.StopMovement();
			}
		}

		public virtual void ChangeCharacterMovementModeRequest(int id, bool run)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				character.ChangeMovementMode(run);
			}
		}

		public virtual void TransferCharacterRequest(int id, string newRoomName)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				// An unknown room name leaves the character where it is.
				IRoomView room = clubInteractionProvider.GetRoom(newRoomName);
				if (room != null)
				{
					character.TransferToRoom(room.roomConductor);
					// After the transfer, the actor takes the new room's display mode and its
					// overhead UI is refreshed for the new context.
					character.SetDisplayMode(room.actorsDisplayMode);
					UpdateOverheadUI(character);
				}
			}
		}

		public virtual void StartExerciseRequest(int id, int equipmentId, int exerciseTier, int exerciseAnimation, float speed)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				// The exercise is queued on the actor, and the start event is raised at queue time
				// rather than when the animation actually begins.
				character.QueueEquipmentExercise(equipmentId, equipmentInteractionProvider, exerciseTier, exerciseAnimation, speed);
				UpdateOverheadUI(character);
				if (onStartExercise != null) onStartExercise(character.personInfo, equipmentId, exerciseAnimation, speed);
			}
		}

		public virtual void SwitchExerciseRequest(int id, int exerciseTier, int exerciseAnimation, float speed)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				character.QueueSwitchEquipmentExercise(equipmentInteractionProvider, exerciseTier, exerciseAnimation, speed);
				// The current icon is dropped at once, and the refresh is deferred through
				// DelayedInvoke; the lambda captures the id, so a character removed in the
				// meantime is simply skipped.
				character.RemoveOverheadUIIcon();
				DelayedInvoke(() => UpdateOverheadUI(id));
				if (onSwitchExercise != null) onSwitchExercise(character.personInfo, exerciseAnimation, speed);
			}
		}

		public virtual void EndExerciseRequest(int id, int equipmentId, Data.Exercise exercise, bool skipped)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{				
				character.QueueEquipmentExerciseEnd(equipmentId, equipmentInteractionProvider);
				// QUEST EMOTES handled here....
				Data.Quests.QuestStage? questStage = logic.GetQuestStage(id);
				if (questStage.HasValue)
				{
					if (questStage.Value == Data.Quests.QuestStage.InProgress)
					{
						// For an in-progress quest, a skipped exercise also selects the character
						// in the logic layer before the single victory emote.
						if (skipped)
							logic.SelectCharacterRequest(id);
						character.QueuePlayEmoteAnimation(Data.Person.AnimationSocial.Victory, 1, false, null);
					}
					else if (questStage.Value == Data.Quests.QuestStage.Completed)
					{
						// A completed quest plays the victory jump with loop count -1 and rotates
						// toward the camera, the same emote DoCreateCharacter queues when spawning
						// a character with a completed quest.
						character.QueuePlayEmoteAnimation(Data.Person.AnimationSocial.VictoryJump, -1, true, null);
					}
				}
				UpdateOverheadUI(character);
				if (onEndExercise != null) onEndExercise(character.personInfo, equipmentId, exercise, skipped);
			}
		}

		public virtual void PlayEmoteAnimationRequest(int id, Data.Person.AnimationSocial animationId, int loopCount, bool rotateTowardsCamera, Action onComplete)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				character.QueuePlayEmoteAnimation(animationId, loopCount, rotateTowardsCamera, onComplete);
			}
		}

		/// <summary>
		/// Same destination resolution as MoveCharacterRequest, but the character only turns toward
		/// the point, and onComplete is passed to QueueLookAt.
		/// </summary>
		public virtual void PersonLookAtRequest(int id, CharacterDestination lookAtDestination, System.Action onComplete)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				switch (lookAtDestination.mode)
				{
					case CharacterDestination.Mode.Coordinates:
						{
							Vector3 roomPosition = character.roomConductor.coordsMapper.ConvertPositionFromRoomCooordinates(lookAtDestination.coordinates);
							Vector3 worldPosition = character.roomConductor.roomObject.transform.TransformPoint(roomPosition);
							character.QueueLookAt(worldPosition, onComplete);
						}
						break;
					case CharacterDestination.Mode.Equipment:
						{
							IEquipmentActor equipment = equipmentInteractionProvider.GetEquipmentActor(lookAtDestination.equipmentId);
							if (equipment != null)
							{
								character.QueueLookAt(equipment.position, onComplete);
							}
							else
							{
								Debug.LogErrorFormat("Equipment actor with id {0} not found! Cannot look at equipment.", lookAtDestination.equipmentId);
							}
						}
						break;
					case CharacterDestination.Mode.Character:
						{
							ICharacterActor targetCharacter;
							if (actors.TryGetValue(lookAtDestination.characterId, out targetCharacter))
							{
								character.QueueLookAt(targetCharacter.position, onComplete);
							}
							else
							{
								Debug.LogErrorFormat("Character actor with id {0} not found! Cannot look at actor.", lookAtDestination.characterId);
							}
						}
						break;
					case CharacterDestination.Mode.Zone:
						IRoomView room = clubInteractionProvider.GetRoom(character.personInfo.roomName);
						if (room != null)
						{
							Vector3 zonePos;
							// For looking, a zone resolves to its centre rather than a random
							// point, so repeated requests face the same spot.
							if (room.GetZoneCenter(lookAtDestination.zoneName, out zonePos))
							{
								character.QueueLookAt(zonePos, onComplete);
							}
							else
							{
								Debug.LogErrorFormat("Room Zone named '{0}' not found in room '{1}'.", lookAtDestination.zoneName, character.roomConductor.roomObject.name);
							}
						}
						else
						{
							Debug.LogErrorFormat("Cannot find room '{0}'.", character.personInfo.roomName);
						}
						break;
				}
			}
			else
			{
				Debug.LogErrorFormat("Character actor with id {0} not found! Cannot look at destination.", id);
			}
		}

		public virtual GameObject GetCursorObject(CharacterCursorType type)
		{
			// Returns null here; being virtual, a derived manager can supply a cursor object.
			return null;
		}

		/// <summary>
		/// Returns null for an unknown id, because TryGetValue leaves the out value at its default.
		/// </summary>
		public ICharacterActor GetActor(int id)
		{
			ICharacterActor character;
			actors.TryGetValue(id, out character);
			return character;
		}

		public virtual void KickVisitor(int id)
		{
		}

		public virtual void ClaimQuest(int id)
		{
		}

		/////////////////////////////////////////////////////////
		//	ICharacterInteractionProvider interface implementation
		/////////////////////////////////////////////////////////
		ICharacterActor ICharacterInteractionProvider.GetCharacterActor(int id)
		{
			ICharacterActor character;
			// The invalid id is rejected before the dictionary is searched, so it always maps to
			// no actor.
			return (id == Data.Person.PersonData.InvalidId || !actors.TryGetValue(id, out character)) ? null : character;
		}

		/// <summary>
		/// Selection is refused in this class; derived managers override it to select a character.
		/// </summary>
		public virtual bool SelectCharacter(int id)
		{
			return false;
		}

		public virtual void DeselectCharacter(int id)
		{
		}

		public virtual GameObject GetPortraitForCharacter(int id, out Bounds portraitHeadBounds)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				return character.GetPortraitObject(out portraitHeadBounds);
			}
			else
			{
				// A missing character gives an empty default Bounds with the null portrait, so
				// callers must check the returned object first.
				portraitHeadBounds = new Bounds();
				return null;
			}
		}

		/////////////////////////////////////////////////////////
		//	Event callbacks
		/////////////////////////////////////////////////////////
		public void UpdateOverheadUI(int actorId)
		{
			ICharacterActor character;
			if (actors.TryGetValue(actorId, out character))
			{
				UpdateOverheadUI(character);
			}
		}

		/////////////////////////////////////////////////////////
		//	Implementation of PresentationController layer event bridging
		/////////////////////////////////////////////////////////
		[BindBridgeEvent("CharacterEnteredRoomEvent")]
		void OnCharacterEnteredRoomEvent(int id)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				// Plays the new-visitor sound, a single greeting emote turned toward the camera,
				// and then refreshes the icon.
				View.Sound.instance.NewVisitor();
				character.QueuePlayEmoteAnimation(Data.Person.AnimationSocial.Greeting, 1, true, null);
				UpdateOverheadUI(character);
			}
		}

		[BindBridgeEvent("CharacterLeavingRoomEvent")]
		void OnCharacterLeavingRoomEvent(int id, bool kicked)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				// Visitors get leaving-specific UI: a kicked visitor loses its icon, and any other
				// visitor shows a random phrase for 2.5 seconds. Other person types get the normal
				// refresh.
				if (character.personInfo is Data.Person.Info.IPersonVisitorInfo)
				{
					if (kicked)
					{
						character.RemoveOverheadUIIcon();
					}
					else
					{
						// Random.Range with int arguments excludes the upper bound, so any index
						// from 0 to Length - 1 can be picked.
						ShowHintOverheadUIIcon(character, Data.DataTables.instance.personsPhrases[UnityEngine.Random.Range(0, Data.DataTables.instance.personsPhrases.Length)].phrase_text, 2.5f);
					}
					
				}
				else
				{
					UpdateOverheadUI(character);
				}
			}
		}

		[BindBridgeEvent("CharacterTypeChangedEvent")]
		void OnCharacterTypeChangedEvent(int id, Data.Person.Info.IPersonInfo personInfo)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				// The actor is re-typed first, so the UI refresh that follows sees the new person
				// info.
				character.UpdateCharacterType(personInfo);
				UpdateOverheadUI(character);
			}
		}

		[BindBridgeEvent("CharacterAppearanceChangedEvent")]
		void OnCharacterAppearanceChangedEvent(int id)
		{
			ICharacterActor character;
			if (actors.TryGetValue(id, out character))
			{
				character.UpdateAppearance();
			}
		}

		/////////////////////////////////////////////////////////
		//	Event handlers for Event bridge
		/////////////////////////////////////////////////////////
		protected virtual void OnCharacterClick(int actorId, PointerEventData eventData)
		{
		}

		/////////////////////////////////////////////////////////
		//	Helper Methods
		/////////////////////////////////////////////////////////
		protected virtual void UpdateOverheadUI(ICharacterActor actor)
		{
		}

		/// <summary>
		/// C# events can only be invoked inside their declaring class, so these helpers let derived
		/// managers raise them; each one does nothing when no handler is attached.
		/// </summary>
		protected void SendCharacterSelectedEvent(Data.Person.Info.IPersonInfo personInfo)
		{
			if (onCharacterSelected != null) onCharacterSelected(personInfo); 
		}
		protected void SendCharacterDeselectedEvent(Data.Person.Info.IPersonInfo personInfo)
		{
			if (onCharacterDeselected != null) onCharacterDeselected(personInfo);
		}
		protected void SendCharacterCreatedEvent(Data.Person.Info.IPersonInfo personInfo)
		{
			if (onCharacterCreated != null) onCharacterCreated(personInfo);
		}
		protected void SendCharacterRemovedEvent(int id)
		{
			if (onCharacterRemoved != null) onCharacterRemoved(id);
		}
		protected void SendStartExerciseEvent(Data.Person.Info.IPersonInfo personInfo, int equipmentId, int exerciseAnimation, float speed)
		{
			if (onStartExercise != null) onStartExercise(personInfo, equipmentId, exerciseAnimation, speed);
		}
		protected void SendSwitchExerciseEvent(Data.Person.Info.IPersonInfo personInfo, int exerciseAnimation, float speed)
		{
			if (onSwitchExercise != null) onSwitchExercise(personInfo, exerciseAnimation, speed);
		}
		protected void SendEndExerciseEvent(Data.Person.Info.IPersonInfo personInfo, int equipmentId, Data.Exercise exercise, bool skipped)
		{
			if (onEndExercise != null) onEndExercise(personInfo, equipmentId, exercise, skipped);
		}

		/// <summary>
		/// Coroutine for a delayed refresh; it waits on the id rather than an actor reference, so a
		/// character destroyed during the delay is skipped.
		/// </summary>
		protected IEnumerator UpdateOverheadUIAfterDelayJob(int actorId, float delay)
		{
			yield return new WaitForSeconds(delay);
			UpdateOverheadUI(actorId);
		}

		/// <summary>
		/// A negative autoHideDelay (the default) leaves the prefab's own hide delay unchanged; 2.5
		/// overrides it.
		/// </summary>
		protected void ShowHintOverheadUIIcon(ICharacterActor actor, string text, float autoHideDelay = -1f)
		{
			var ico = new OverheadIconInstanceHolder<HintTextIcon>(hintTextIconPrefab, null, false);
			
			if (autoHideDelay >= 0f)
			{
				ico.icon.autoHideDelay = autoHideDelay;
			}
			ico.instance.txtHint.text = text;
			// A hint over the currently selected character is shown as a front icon.
			ico.icon.frontIcon = actor.id == logic.selectedCharacterId;
			actor.SetOverheadUIIcon(ico, true);
		}

		private void DoCreateCharacter(int id, Data.Person.Info.IPersonInfo personInfo, IRoomView room, Vector3 worldPosition, Quaternion rotation)
		{
			// Both lookups take the first setup entry whose type key matches the person, so setup
			// and runtime data always come from the same index.
			CharacterSetupData csd = FindCharacterSetupData(personInfo);
			RuntimeCharacterSetupData rcsd = FindRuntimeCharacterSetupData(personInfo);
			GameObject character = GameObject.Instantiate(csd.characterPrefab);
			if (character != null)
			{
				// Only the person's name is trimmed for the object name; personInfo itself keeps
				// the untrimmed name.
				character.name = string.Format(nameFormatString, id, personInfo.name.Trim(nameTrimChars));
				// A prefab without an ICharacterActor component is left instantiated but is not
				// registered.
				ICharacterActor actor = character.GetComponent<ICharacterActor>();
				if (actor != null)
				{
					// Handlers are attached before Init so that events raised during
					// initialisation are already relayed.
					actor.onCharacterActorPositionUpdated += OnCharacterActorPositionUpdated;
					actor.pointerClickEvent.AddListener(OnCharacterClick);
					actor.Init(this, id, personInfo, room.roomConductor, room.actorsDisplayMode, csd, rcsd, actorSettings, worldPosition, rotation);
					// The actor is registered before the UI refresh and the created event, so
					// handlers can already find it through GetActor.
					actors.Add(id, actor);
					// Restores the completion emote for a character that spawns after its exercise
					// is done and its quest is completed.
					if (personInfo.state == Data.Person.PersonState.ExerciseComplete)
					{
						Data.Quests.QuestStage? questStage = logic.GetQuestStage(id);
						if (questStage.HasValue && questStage.Value == Data.Quests.QuestStage.Completed)
						{
							actor.QueuePlayEmoteAnimation(Data.Person.AnimationSocial.VictoryJump, -1, true, null);
						}
					}
					UpdateOverheadUI(actor);
					if (onCharacterCreated != null) onCharacterCreated(personInfo);
				}
			}
		}

		private CharacterSetupData FindCharacterSetupData(Data.Person.Info.IPersonInfo personInfo)
		{
			for (int idx = 0; idx < charactersSetupDataSet.charactersSetupData.Length; idx++)
			{
				if (charactersSetupDataSet.charactersSetupData[idx].characterTypeKey.MatchPerson(personInfo))
				{
					return charactersSetupDataSet.charactersSetupData[idx];
				}
			}
			return null;
		}

		/// <summary>
		/// Uses the match index from the serialized array to read the parallel runtime array; when
		/// no setup entry matches, or the setup set is empty, it returns null.
		/// </summary>
		private RuntimeCharacterSetupData FindRuntimeCharacterSetupData(Data.Person.Info.IPersonInfo personInfo)
		{
			for (int idx = 0; idx < charactersSetupDataSet.charactersSetupData.Length; idx++)
			{
				if (charactersSetupDataSet.charactersSetupData[idx].characterTypeKey.MatchPerson(personInfo))
				{
					return runtimeCharacterSetupData[idx];
				}
			}
			return null;
		}

		/// <summary>
		/// Both activation and deactivation simply reapply the room's current actor display mode.
		/// </summary>
		private void OnRoomActivatedEvent(string roomName)
		{
			UpdateActorsDisplayMode(roomName);
		}
		private void OnRoomDeactivatedEvent(string roomName)
		{
			UpdateActorsDisplayMode(roomName);
		}

		private void OnCharacterActorPositionUpdated(int id, Data.Room.RoomCoordinates position, float heading)
		{
			if (onCharacterPositionUpdated != null) onCharacterPositionUpdated(id, position, heading);
		}

		private void UpdateActorsDisplayMode(string roomName)
		{
			// The display mode is read once and applied to each actor whose person is assigned to
			// that room.
			IRoomView room = clubInteractionProvider.GetRoom(roomName);
			DisplayMode dmode = room.actorsDisplayMode;

			foreach (var actor in actors.Values)
			{
				if (actor.personInfo.roomName == roomName)
				{
					actor.SetDisplayMode(dmode);
				}
			}
		}

		/// <summary>
		/// Builds one runtime entry per setup entry at the same index; a null entry is logged and
		/// left null, so later indices keep their alignment.
		/// </summary>
		private static RuntimeCharacterSetupData[] PrepareRuntimeCharactersSetupData(CharacterSetupData[] charactersSetupData)
		{
			// An empty setup array gives a null runtime array with only a warning.
			if (charactersSetupData.Length > 0)
			{
				RuntimeCharacterSetupData[] result = new RuntimeCharacterSetupData[charactersSetupData.Length];
				for (int idx = 0; idx < charactersSetupData.Length; idx++)
				{
					RuntimeCharacterSetupData rcsd = PrepareRuntimeCharacterSetupData(charactersSetupData[idx], idx);
					if (rcsd != null)
					{
						result[idx] = rcsd;
					}
					else
					{ 
						Debug.LogError(string.Format("Character Manager: Failed to initialize runtime character data for character at position {0}.", idx));
					}
				}
				return result;
			}
			else
			{
				Debug.LogWarning("Character Manager: No character setup data present.");
				return null;
			}
		}

		/// <summary>
		/// Animator parameter names are turned into hashes once with Animator.StringToHash; an
		/// empty name leaves that hash at its default value.
		/// </summary>
		private static RuntimeCharacterSetupData PrepareRuntimeCharacterSetupData(CharacterSetupData csd, int characterIdx)
		{
			RuntimeCharacterSetupData rcsd = new RuntimeCharacterSetupData();

			if (csd.animationCategoryParameter.Length > 0)
			{
				rcsd.animationCategoryParameterHash = Animator.StringToHash(csd.animationCategoryParameter);
			}
			if (csd.animationSelectorParameter.Length > 0)
			{
				rcsd.animationSelectorParameterHash = Animator.StringToHash(csd.animationSelectorParameter);
			}
			if (csd.bodyParts!= null && csd.bodyParts.Length > 0)
			{
				// Body parts are indexed by PartType, so slot i of bodyParts is treated as the
				// part type with numeric value i; three slots cover part types 0, 1 and 2.
				rcsd.bodyParts = new RuntimeCharacterSetupData.RuntimeBodyPartData[csd.bodyParts.Length];
				for (int idx = 0; idx < csd.bodyParts.Length; idx++)
				{
					rcsd.bodyParts[idx] = PrepareAllRuntimeBodyPartData(csd, characterIdx, (Data.Person.PersonAppearance.BodyPart.PartType)idx);
				}
			}
			if (csd.animationsSetup != null && csd.animationsSetup.Length > 0)
			{
				// One clip array per animation category, in the same order as animationsSetup.
				rcsd.animations = new AnimationClip[csd.animationsSetup.Length][];
				for (int idx = 0; idx < csd.animationsSetup.Length; idx++)
				{
					rcsd.animations[idx] = GetAnimationsForCategory(csd, idx, characterIdx);
				}
			}

			// Separate navigation area masks for normal walking and for room transfers.
			rcsd.normalWalkAreaMask = RuntimeCharacterSetupData.GetNavigationAreaMask(csd.normalWalkNavigationAreas);
			rcsd.transferAreaMask   = RuntimeCharacterSetupData.GetNavigationAreaMask(csd.transferNavigationAreas);

			return rcsd;
		}

		private static RuntimeCharacterSetupData.RuntimeBodyPartData PrepareAllRuntimeBodyPartData(CharacterSetupData csd, int characterIdx, Data.Person.PersonAppearance.BodyPart.PartType bodyPartType)
		{
			// A part type beyond the configured slots yields an empty runtime entry instead of
			// failing.
			if (csd.bodyParts != null && (int)bodyPartType < csd.bodyParts.Length)
			{
				CharacterSetupData.BodyPart bp = csd.bodyParts[(int)bodyPartType];

				RuntimeCharacterSetupData.RuntimeBodyPartData rbpd = new RuntimeCharacterSetupData.RuntimeBodyPartData();

				if (bp.appearanceSets != null && bp.appearanceSets.Length > 0)
				{
					rbpd.partSets = new GameObject[bp.appearanceSets.Length][];
					for (int idx = 0; idx < bp.appearanceSets.Length; idx++)
					{
						rbpd.partSets[idx] = PrepareRuntimeBodyPartData(bp, bodyPartType, characterIdx, idx);
					}
				}

				if (bp.texturesList != null)
				{
					// The texture array is referenced from the list asset, not copied.
					rbpd.partTextures = bp.texturesList.array;
				}

				return rbpd;
			}
			else
				return new RuntimeCharacterSetupData.RuntimeBodyPartData();
		}

		private static GameObject[] PrepareRuntimeBodyPartData(CharacterSetupData.BodyPart bp, Data.Person.PersonAppearance.BodyPart.PartType bodyPartType, int characterIdx, int idx)
		{
			// in fact - characterIdx currently unused, but (i.e. gender strings shared to all, so passed character name is useless)
			if (idx < bp.appearanceSets.Length)
			{
				CustomAssets.Lists.GameObjectsList partsList = bp.appearanceSets[idx];
				if (partsList != null)
				{
					return partsList.array;
				}
			}
			return null;
		}

		private static AnimationClip[] GetAnimationsForCategory(CharacterSetupData csd, int categoryIdx, int characterIdx)
		{
			// in fact - characterIdx currently unused, but (i.e. gender strings shared to all, so passed character name is useless)
			if (categoryIdx < csd.animationsSetup.Length)
			{
				CharacterSetupData.AnimationsSetupData animSetupData = csd.animationsSetup[categoryIdx];
				if (animSetupData.overrideAnimations != null)
				{
					return animSetupData.overrideAnimations.array;
				}
			}
			return null;
		}
	}
}
