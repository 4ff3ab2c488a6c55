using BridgeBinder;
using Data.Person;
using Data.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using View.Actors;
using View.UI.OverheadUI;
using View.UI.OverheadUI.Data;

namespace Presentation.Facades
{
    /// <summary>
    /// The main game's character presentation: clicks select through the logic, the logic's
    /// selection is shown on the actors and reported to the views, kick and claim reach the logic,
    /// and a visitor's overhead icon follows its quest.
    /// </summary>
    [DisallowMultipleComponent]
    public class PresentationCharacterManager : PresentationCharacterManagerBase
    {
        /// <summary>
        /// One selection cursor prefab per CharacterCursorType, in enum order.
        /// </summary>
        [SerializeField]
        protected GameObject[] cursorPrefabs;

        private GameObject[] cursors;

        /// <summary>
        /// The HUD's visitor panel follows the selection, and its kick and claim buttons act on the
        /// selected visitor.
        /// </summary>
        private void Start()
        {
            var visitorPanel = gui.hud.visitorPanel;
            visitorPanel.Init(this);
            visitorPanel.OnKickRequest  = () => KickVisitor(logic.selectedCharacterId);
            visitorPanel.OnClaimRequest = () => ClaimQuest(logic.selectedCharacterId);
        }

        protected override void OnCharacterClick(int actorId, PointerEventData eventData)
        {
            SelectCharacter(actorId);
        }

        public override bool SelectCharacter(int id)
        {
            return logic.SelectCharacterRequest(id);
        }

        public override void DeselectCharacter(int id)
        {
            logic.DeselectCharacterIfSelectedRequest(id);
        }

        public override void KickVisitor(int id)
        {
            logic.KickRequest(id);
        }

        public override void ClaimQuest(int id)
        {
            logic.ClaimQuestRequest(id);
        }

        /// <summary>
        /// One cursor object per type is made from its prefab and reused, since one character is
        /// selected at a time.
        /// </summary>
        public override GameObject GetCursorObject(CharacterCursorType type)
        {
            int idx = (int)type;
            if (cursorPrefabs == null || idx < 0 || idx >= cursorPrefabs.Length || cursorPrefabs[idx] == null)
                return null;
            if (cursors == null)
                cursors = new GameObject[cursorPrefabs.Length];
            if (cursors[idx] == null)
            {
                cursors[idx] = Instantiate(cursorPrefabs[idx], transform);
                cursors[idx].SetActive(false);
            }
            return cursors[idx];
        }

        [BindBridgeEvent("CharacterSelectionEvent")]
        void OnCharacterSelectionEvent(int id, bool selected)
        {
            ICharacterActor character = GetActor(id);
            if (character != null)
            {
                character.SetSelection(selected);
                UpdateOverheadUI(character);
                if (selected)
                    SendCharacterSelectedEvent(character.personInfo);
                else
                    SendCharacterDeselectedEvent(character.personInfo);
            }
        }

        /// <summary>
        /// Visitors with a quest in progress show the exercise they want next while they are free,
        /// a completed quest shows its claim icon, and anything else (an objective of any exercise
        /// of a kind included) shows no icon. Coaches' icons
        /// belong to PresentationAssistants and are left alone.
        /// </summary>
        protected override void UpdateOverheadUI(ICharacterActor actor)
        {
            if (actor.personInfo is Data.Person.Info.IPersonAssistantInfo)
                return;

            QuestStage? questStage = logic.GetQuestStage(actor.id);
            PersonState state = actor.personInfo.state;
            bool free = state == PersonState.Idle || state == PersonState.ExerciseComplete;

            if (questStage == QuestStage.InProgress && free)
            {
                var quest = questsInteractionProvider.GetVisitorQuest(actor.id);
                var objective = quest != null ? quest.currentObjective : null;
                if (objective != null && objective.exercise != null)
                {
                    SetOverheadIcon(actor, new OverheadUIDataCharacter
                    {
                        state      = OverheadUIDataCharacter.State.Desire,
                        actionIcon = objective.exercise.icon,
                        level      = objective.exercise.tier
                    });
                    return;
                }
            }
            else if (questStage == QuestStage.Completed && state != PersonState.Leaving)
            {
                SetOverheadIcon(actor, new OverheadUIDataCharacter { state = OverheadUIDataCharacter.State.QuestComplete });
                return;
            }

            actor.RemoveOverheadUIIcon();
        }

        private void SetOverheadIcon(ICharacterActor actor, OverheadUIDataCharacter data)
        {
            var overhead = new OverheadIconInstanceHolder<SingleActionIcon>(characterOverheadIconPrefab);
            data.ApplyData(overhead.instance);
            overhead.instance.onClick.RemoveAllListeners();
            int id = actor.id;
            // A completed quest's icon claims it; the others select the character.
            if (data.state == OverheadUIDataCharacter.State.QuestComplete)
                overhead.instance.onClick.AddListener(() => ClaimQuest(id));
            else
                overhead.instance.onClick.AddListener(() => SelectCharacter(id));
            // The selected character's icon is drawn in front of the others.
            overhead.icon.frontIcon = id == logic.selectedCharacterId;
            actor.SetOverheadUIIcon(overhead, true);
        }
    }
}
