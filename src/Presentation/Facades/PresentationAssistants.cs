/*
 * Connects assistant logic to what the player sees on assistant characters. Whenever an assistant
 * changes state or finishes loading, UpdateAssistantOverhead picks an overhead icon from that
 * state, or removes the icon. Clicking an icon selects the assistant in the logic. Deselecting a
 * character who is an assistant in the Work state restarts its work. The methods in the PitstopAPI
 * region pass straight through to the logic for the HUD assistant panels, which receive this
 * object in Awake.
 */
using System;
using BridgeBinder;
using EventSystem = Core.EventSystem;
using Data.Person;
using Data.Person.Info;
using Logic.Assistants.Facade;
using Logic.Persons;
using Logic.Persons.Events;
using Logic.Quests.Visitor;
using Presentation.Base;
using Presentation.Providers;
using UnityEngine;
using View.Actors;
using View.UI.OverheadUI;
using View.UI.OverheadUI.Data;

namespace Presentation.Facades
{
  [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Assistants")]
  [BindBridgeInterface(typeof (LogicAssistants))]
  [DisallowMultipleComponent]
  public class PresentationAssistants : BasePresentationFacade, IAssistantsInteractionProvider
  {
    /// <summary>
    /// Prefab from which every assistant overhead icon is built.
    /// </summary>
    public SingleActionIcon characterOverheadSingleActionIconPrefab;

    /// <summary>
    /// Resolves actor ids to scene actors, both for placing and removing icons and for client
    /// emotes.
    /// </summary>
    private ICharacterActorSharedDataProvider characterActorProvider;
    private LogicAssistants                   logic       = null;

    [BindBridgeSubscribe]
    private void Subscribe(LogicAssistants logic)
    {
      this.logic = logic;

      // Assistants restored from a save get the same overhead as those reaching a state through a
      // change event.
      logic.onAssistantPostLoad += a => UpdateAssistantOverhead(a.data as PersonAssistantData);
    }

    private void Awake()
    {
      characterActorProvider                                                = GetComponent<ICharacterActorSharedDataProvider>();
      // Subscribes to a static event, so OnDestroy must remove this handler or it would keep
      // firing on a destroyed component.
      EventSystem.StaticEvent<AssistantChangeStateEvent.Delegate, PersonAssistantData>.Event += UpdateAssistantOverhead;
      characterInteractionProvider.onCharacterSelected   += OnCharacterSelected;
      characterInteractionProvider.onCharacterDeselected += OnCharacterDeselected;
      gui.hud.assistantPanel.Init(characterInteractionProvider, this);
      gui.hud.assistantClientPanel.Init(characterInteractionProvider, this);
    }

    public void OnDestroy()
    {
      EventSystem.StaticEvent<AssistantChangeStateEvent.Delegate, PersonAssistantData>.Event -= UpdateAssistantOverhead;
      characterInteractionProvider.onCharacterSelected                                         -= OnCharacterSelected;
      characterInteractionProvider.onCharacterDeselected                                       -= OnCharacterDeselected;
    }

    private void OnCharacterDeselected(IPersonInfo personInfo)
    {
      var data = logic.GetAssistantData(personInfo.id);
      // Only an assistant whose data says Work is restarted, and only if the logic still has an
      // assistant object for that id.
      if (data != null && data.assistantState == AssistantState.Work)
      {
        var assistantLogic = logic.GetAssistant(personInfo.id);
        if (assistantLogic != null)
        {
          assistantLogic.StartWork();
        }
      }
    }

    private void OnCharacterSelected(IPersonInfo personInfo)
    {
    }

    /// <summary>
    /// Idle, WorkMax and WorkoutSentenced each map to a fixed icon state, and WorkoutIdle shows the
    /// current quest objective. Any other state removes the overhead.
    /// </summary>
    private void UpdateAssistantOverhead(PersonAssistantData personAssistantData)
    {
      switch (personAssistantData.assistantState)
      {
        case AssistantState.Idle:
          SetPersonOverhead(personAssistantData.id, OverheadUIDataCharacter.State.Idle);
          break;
        case AssistantState.WorkoutIdle:
          SetPersonOverhead(personAssistantData.id, logic.GetAssistantQuest(personAssistantData.id));
          break;
        case AssistantState.WorkoutSentenced:
          SetPersonOverhead(personAssistantData.id, OverheadUIDataCharacter.State.TrainerLevelup);
          break;
        case AssistantState.WorkMax:
          SetPersonOverhead(personAssistantData.id, OverheadUIDataCharacter.State.TrainerWorkMax);
          break;
        default:
          RemovePersonOverhead(personAssistantData.id);
          break;
      }
    }

    #region PitstopAPI

    public PersonAssistantData GetAssistantData(Int32 assistantId)
    {
      return logic.GetAssistantData(assistantId);
    }

    public int[] GetAssistentClients(int assistantId)
    {
      return logic.GetAssistentClients(assistantId);
    }

    public Int32 GetColletcedCoinsReward(Int32 assistantId)
    {
      return logic.GetColletcedCoinsReward(assistantId);
    }

    public PersonAssistantClient GetAssistantClient(int clientId)
    {
      return logic.GetAssistantClient(clientId);
    }

    public PersonAssistant GetAssistentForClient(int id)
    {
      return logic.GetAssistentForClient(id);
    }

    #endregion

    #region Private methods

    private void SetPersonOverhead(Int32 actorId, OverheadUIDataCharacter.State iconState)
    {
      SetPersonOverhead(actorId, new OverheadUIDataCharacter {state = iconState});
    }

    /// <summary>
    /// Builds a Desire icon showing the exercise of the quest's current objective and its tier. If
    /// the quest has no current objective, nothing changes and the previous icon stays.
    /// </summary>
    private void SetPersonOverhead(Int32 actorId, VisitorQuestLogic quest)
    {
      var exerciseLogic = quest.currentObjective;
      if (exerciseLogic == null) return;
      var icon = new OverheadUIDataCharacter
                 {
                   state      = OverheadUIDataCharacter.State.Desire,
                   actionIcon = exerciseLogic.exercise.icon,
                   level      = exerciseLogic.exercise.tier
                 };
      SetPersonOverhead(actorId, icon);
    }

    private void SetPersonOverhead(Int32 actorId, OverheadUIDataCharacter overheadUiData)
    {
      // Only CharacterAssistantActor can carry these icons; an id that resolves to another actor
      // type, or to none, is skipped.
      var actor = characterActorProvider.GetActor(actorId) as CharacterAssistantActor;
      if (actor == null)
        return;
      var overhead = new OverheadIconInstanceHolder<SingleActionIcon>(characterOverheadSingleActionIconPrefab);
      overheadUiData.ApplyData(overhead.instance);
      // Clears any listeners the instance already has, so a click runs only the handler added
      // below.
      overhead.instance.onClick.RemoveAllListeners();
      overhead.icon.frontIcon = true;
      actor.SetOverheadUIIcon(overhead);
      // The lambda captures actorId, so each icon selects its own assistant.
      overhead.instance.onClick.AddListener(() => OnAssistantOverheadClick(actorId));
    }

    private void OnAssistantOverheadClick(Int32 actorId)
    {
      logic.SelectAssistant(actorId);
    }

    private void RemovePersonOverhead(Int32 actorId)
    {
      var actor = characterActorProvider.GetActor(actorId);
      if (actor != null)
      {
         actor.RemoveOverheadUIIcon();
      }
    }

    /// <summary>
    /// Queues one non-looping Victory emote on the client's actor and calls onFinish when it ends.
    /// If there is no actor for the id, onFinish is not called.
    /// </summary>
    public void PlayClientVictoryEmotion(Int32 id, Action onFinish)
    {
      var clientActor = characterActorProvider.GetActor(id);
      if (clientActor != null)
        clientActor.QueuePlayEmoteAnimation(Data.Person.AnimationSocial.Victory, 1, false, onFinish);
    }

    #endregion
  }
}
