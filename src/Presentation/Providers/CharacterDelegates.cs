/*
 * Callback signatures for presentation character events. Most pass the person's info. Removal and
 * position updates pass only the id, and a position update adds room coordinates and a heading.
 * Exercise callbacks add the equipment id, animation and speed.
 */
using Data.Person.Info;

namespace Presentation.Providers
{
    public delegate void OnCharacterSelected(IPersonInfo personInfo);
    public delegate void OnCharacterDeselected(IPersonInfo personInfo);
    public delegate void OnCharacterCreated(IPersonInfo personInfo);
    public delegate void OnCharacterRemoved(int id);
    public delegate void OnStartExercise(IPersonInfo personInfo, int equipmentId, int exerciseAnimation, float speed);
    public delegate void OnSwitchExercise(IPersonInfo personInfo, int exerciseAnimation, float speed);
    public delegate void OnEndExercise(IPersonInfo personInfo, int equipmentId, Data.Exercise exercise, bool skipped);
    public delegate void CharacterPositionUpdated(int id, Data.Room.RoomCoordinates position, float heading);
}
