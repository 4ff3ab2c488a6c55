/*
 * Saved equipment state; in a default-initialized struct the list is null.
 */
using System.Collections.Generic;


namespace Data.Estate
{
    public struct EquipmentPersistentData
    {
        public List<EquipmentData> equipmentData;
    }
}
