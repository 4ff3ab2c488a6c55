namespace Data.Estate
{
    /// <summary>
    /// A kind of equipment, decor or door, as the data tables define it.
    /// </summary>
    public class EstateType
    {
        public enum Subtype
        {
            Training,
            Decor,
            Door,
            Sport,
            // Seats of the juice bar.
            Chair
        }

        public int id;
        public string locNameId;
        public Subtype itemType;
        // Style points a decor or door adds to its room.
        public int style;
        // The player level from which the equipment can be used.
        public int levelRequirement;
        public Exercise[] exercises = new Exercise[0];
    }
}
