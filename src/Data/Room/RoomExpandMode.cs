/*
 * Ways a room can expand; Fixed is zero and the others follow in order.
 */
namespace Data.Room
{
    public enum RoomExpandMode
    {
        Fixed = 0,
        Linear,
        BlockGrid,
        SideBySide
    }
}
