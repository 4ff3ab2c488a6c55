using View.Actors;

namespace Presentation.Providers
{
    /// <summary>
    /// Equipment selection and the equipment actors that characters approach and work on.
    /// </summary>
    public interface IEquipmentInteractionProvider
    {
        event OnEquipmentSelected onEquipmentSelected;
        event OnEquipmentDeselected onEquipmentDeselected;

        int selectedEquipmentId { get; }

        IEquipmentActor GetEquipmentActor(int id);
        void DeselectEquipmentIfSelectedRequest(int id);
    }
}
