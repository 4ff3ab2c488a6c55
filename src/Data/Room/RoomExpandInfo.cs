/*
 * Holds one expand level's data, and a Key of expand level and room name under which DataTables
 * indexes the levels.
 */
namespace Data.Room
{
    /// <summary>
    /// One expand level of a room: the style it adds and the player level that unlocks it.
    /// </summary>
    public class RoomExpandInfo
    {
        /// <summary>
        /// Dictionary lookups rely on the overridden Equals and GetHashCode. Room names match by
        /// ordinal string equality, and a null name hashes as 0, so Key(2, null) hashes to 794.
        /// </summary>
        public struct Key
        {
            public readonly int expandLevel;
            public readonly string roomName;

            public Key(int expandLevel, string roomName)
            {
                this.expandLevel = expandLevel;
                this.roomName = roomName;
            }

            public override bool Equals(object obj)
            {
                return obj is Key && ((Key)obj).expandLevel == expandLevel && ((Key)obj).roomName == roomName;
            }

            public override int GetHashCode()
            {
                return expandLevel * 397 ^ (roomName != null ? roomName.GetHashCode() : 0);
            }
        }

        public int expandLevel;
        public string roomName;
        public int addStyle;
        public int unlockLevel;

        public static Key CreateKey(int expandLevel, string roomName)
        {
            return new Key(expandLevel, roomName);
        }
    }
}
