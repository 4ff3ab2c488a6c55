using Data.Room;
using Logic.Persons;
using Logic.Shop;

namespace Logic.Rooms
{
    /// <summary>
    /// The club's rooms as the logic parts see them: names by type, expand stages, style and
    /// visitor capacity, and the queues in front of the rooms.
    /// </summary>
    public interface IRoomManager
    {
        RoomCapacity roomCapacity { get; }

        IShopPurchaseProtocol purchaseProtocol { get; }

        /// <summary>
        /// The name of the room of that type, or null when the club has no such room.
        /// </summary>
        string GetRoomNameOfType(RoomType roomType);

        /// <summary>
        /// The saved expand level of the room; 0 for an unknown room.
        /// </summary>
        int GetRoomExpandStage(string roomName);

        int GetNumberOfPersonsInQueue(string roomName);

        int GetRoomCurrentQueueMaxPlaces(string roomName);

        /// <summary>
        /// The queue place the person should walk to in front of its room, and whether to run
        /// there. False when the room has no free queue place.
        /// </summary>
        bool GetPersonQueueCandidateZoneName(Person person, out string zoneName, out bool run);
    }
}
