using Data.Person;
using Data.Person.Info;

namespace Logic.Persons.Facade
{
    // Events of the person manager facade towards the presentation: ids only, no logic objects.
    // They share their names with the static events of Logic.Persons.Events that they relay.

    public delegate void CharacterSelectionEvent(int id, bool selected);
    public delegate void CharacterEnteredRoomEvent(int id);
    public delegate void CharacterLeavingRoomEvent(int id, bool kicked);
    public delegate void CharacterTypeChangedEvent(int id, IPersonInfo personInfo);
    public delegate void CharacterRefusedExerciseEvent(int id, int equipmentId, int exerciseId);
    public delegate void CharacterReadySkipExerciseEvent(int id, int equipmentId, int exerciseId);
    public delegate void CharacterStartPendingExerciseEvent(int id, int equipmentId, int exerciseId);
    public delegate void CharacterSwitchPendingExerciseEvent(int id, int exerciseId);
    public delegate void CharacterCancelPendingExerciseEvent(int id, int equipmentId);
    public delegate void CharacterAppearanceChangedEvent(int id);
    public delegate void SportsmanTypeChangedEvent(int id, SportsmanType sportsmanType);
}
