using Data.Estate.Info;

namespace Logic.Estate.Facade
{
    /// <summary>
    /// The equipment manager as the presentation sees it: equipment by id and the player's
    /// equipment selection, which is announced with Logic.Estate.Events.EquipmentSelectionEvent.
    /// </summary>
    public interface ILogicEquipmentManager
    {
        int selectedEquipmentId { get; }

        /// <summary>
        /// Null when no equipment has the id.
        /// </summary>
        IEquipmentInfo GetEquipmentInfo(int id);

        /// <summary>
        /// Selects the equipment (the one selected before is deselected first); InvalidId only
        /// deselects. Returns false for an unknown id.
        /// </summary>
        bool SelectEquipmentRequest(int id);

        void DeselectEquipmentIfSelectedRequest(int id);
    }
}
