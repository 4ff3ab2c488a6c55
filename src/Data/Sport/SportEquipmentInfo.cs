namespace Data.Sport
{
    /// <summary>
    /// A sport equipment type: id is its estate type id.
    /// </summary>
    public class SportEquipmentInfo
    {
        public int id;
        public string sportEquipRoomLocId;
    }
}
