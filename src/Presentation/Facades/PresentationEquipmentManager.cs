using Core.EventSystem;
using Logic.Estate;
using Logic.Estate.Events;
using UnityEngine;

namespace Presentation.Facades
{
    /// <summary>
    /// The main game's equipment presentation: the selection is the logic's, and its selection
    /// events are passed on to the presenters and views.
    /// </summary>
    [DisallowMultipleComponent]
    [BridgeBinder.BindBridgeInterface(typeof(Logic.Estate.Facade.ILogicEquipmentManager))]
    public class PresentationEquipmentManager : PresentationEquipmentManagerBase
    {
        public override int selectedEquipmentId
        {
            get { return logic.selectedEquipmentId; }
        }

        private void Awake()
        {
            StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Event += OnEquipmentSelectionEvent;
        }

        /// <summary>
        /// The HUD's exercise selector shows the selected equipment's exercises, usable while a
        /// character is selected; this game has no equipment upgrades.
        /// </summary>
        private void Start()
        {
            var selector = gui.hud.exerciseSelector;
            onEquipmentSelected += (id, info) =>
            {
                selector.UpdateIcons(info.estateType);
                selector.SetActiveMode(characterInteractionProvider.selectedCharacterId != Data.Person.PersonData.InvalidId);
                selector.SetUpgradeStates(Data.Estate.Upgrades.UpgradeAvailabilityState.FeatureUnavailable, 0, 0);
                selector.Show();
            };
            onEquipmentDeselected += id => selector.Hide();
            // An exercise chosen in the selector is the selected character's exercise at the
            // selected equipment.
            selector.exercise1SelectHandler += () => UseExerciseRequest(0);
            selector.exercise2SelectHandler += () => UseExerciseRequest(1);
            selector.exercise3SelectHandler += () => UseExerciseRequest(2);

            // The club's equipment takes its places in the rooms, and a click on one selects it.
            foreach (int id in ((IEquipmentManager)logic).equipment.Keys)
            {
                var actor = GetEquipmentActor(id) as View.Actors.EquipmentActor;
                if (actor != null)
                    actor.pointerClickEvent.AddListener((equipmentId, eventData) => logic.SelectEquipmentRequest(equipmentId));
            }
        }

        private void UseExerciseRequest(int index)
        {
            var gameCore = ((Logic.FacadesBase.BaseLogicFacade)logic).gameCore;
            Equipment equipment;
            Logic.Persons.Person person;
            if (gameCore.equipmentManager.equipment.TryGetValue(selectedEquipmentId, out equipment)
                && gameCore.personManager.persons.TryGetValue(characterInteractionProvider.selectedCharacterId, out person))
                gameCore.personManager.UseEquipmentRequest(person, equipment, equipment.estateType.exercises[index]);
        }

        private void OnDestroy()
        {
            StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>.Event -= OnEquipmentSelectionEvent;
        }

        public override void DeselectEquipmentIfSelectedRequest(int id)
        {
            logic.DeselectEquipmentIfSelectedRequest(id);
        }

        private void OnEquipmentSelectionEvent(Equipment equipment, bool selected)
        {
            if (equipment == null)
                return;

            if (selected)
                SendEquipmentSelectedEvent(equipment.id, equipment);
            else
                SendEquipmentDeselectedEvent(equipment.id);
        }
    }
}
