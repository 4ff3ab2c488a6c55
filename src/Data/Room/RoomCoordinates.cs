/*
 * Compares room cells by x and y and hashes them with a multiply and xor, so equal cells match as
 * keys and inside CharacterDestination equality.
 */
namespace Data.Room
{
    /// <summary>
    /// A cell position inside a room.
    /// </summary>
    public struct RoomCoordinates
    {
        public int x;
        public int y;

        public RoomCoordinates(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static bool operator ==(RoomCoordinates a, RoomCoordinates b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(RoomCoordinates a, RoomCoordinates b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Any boxed value that is not a RoomCoordinates, null included, is unequal.
            return obj is RoomCoordinates && this == (RoomCoordinates)obj;
        }

        public override int GetHashCode()
        {
            // For (1, 2): 1*397 = 397, and 397 ^ 2 = 399.
            return x * 397 ^ y;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", x, y);
        }
    }
}
