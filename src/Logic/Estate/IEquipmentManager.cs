using System.Collections.Generic;
using Data.Estate;
using Logic.Shop;

namespace Logic.Estate
{
    /// <summary>
    /// All placed equipment of the club by id, as the logic parts see it.
    /// </summary>
    public interface IEquipmentManager
    {
        IDictionary<int, Equipment> equipment { get; }

        /// <summary>
        /// True while the player arranges equipment; persons cannot be selected then.
        /// </summary>
        bool isInEditMode { get; }

        IShopPurchaseProtocol purchaseProtocol { get; }

        /// <summary>
        /// The placed equipment of the estate type id and subtype; id -1 counts every estate type
        /// of the subtype.
        /// </summary>
        int GetEquipmentsCount(int id, EstateType.Subtype type);

        /// <summary>
        /// Selects the equipment (the one selected before is deselected first); InvalidId only
        /// deselects. Returns false for an unknown id.
        /// </summary>
        bool SelectEquipmentRequest(int id);
    }
}
