using Core.EventSystem;

namespace Logic.Estate.Events
{
    /// <summary>
    /// A piece of equipment was selected or deselected by the player.
    /// </summary>
    public class EquipmentSelectionEvent : StaticEvent<EquipmentSelectionEvent.Delegate, Equipment, bool>
    {
        public new delegate void Delegate(Equipment equipment, bool selected);
    }
}
