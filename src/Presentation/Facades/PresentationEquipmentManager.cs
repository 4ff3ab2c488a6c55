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
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Equipment Manager")]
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
