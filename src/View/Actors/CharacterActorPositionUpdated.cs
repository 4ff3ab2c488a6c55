/*
 * Callback with an actor's id, room coordinates and Y rotation.
 */
namespace View.Actors
{
    public delegate void CharacterActorPositionUpdated(int id, Data.Room.RoomCoordinates coords, float rotationY);
}
