namespace Data.Estate
{
    /// <summary>
    /// The saved state of one placed piece of equipment.
    /// </summary>
    public class EquipmentData
    {
        public const int InvalidId = -1;

        public int id = InvalidId;
        public EstateType estateType;
        public string roomName;
        public EquipmentState state;
        public bool affectsStyle = true;
        public int occupantCharacterId = Person.PersonData.InvalidId;
    }
}
