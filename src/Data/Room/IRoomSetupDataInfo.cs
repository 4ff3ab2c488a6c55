namespace Data.Room
{
    /// <summary>
    /// The setup of a room as the scene defines it.
    /// </summary>
    public interface IRoomSetupDataInfo
    {
        string name { get; }
        RoomType roomType { get; }
    }
}
