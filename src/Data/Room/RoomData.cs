namespace Data.Room
{
    /// <summary>
    /// The saved state of one room.
    /// </summary>
    public class RoomData
    {
        public int expandLevel;
    }
}
