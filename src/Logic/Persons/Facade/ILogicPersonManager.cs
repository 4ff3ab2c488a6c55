using Data.Quests;
using Data.Room;

namespace Logic.Persons.Facade
{
    /// <summary>
    /// The person manager as the presentation sees it: the selection, quest stages for overhead
    /// icons, the player's requests on persons, and id-only events about them.
    /// </summary>
    public interface ILogicPersonManager
    {
        event CharacterSelectionEvent CharacterSelectionEvent;
        event CharacterEnteredRoomEvent CharacterEnteredRoomEvent;
        event CharacterLeavingRoomEvent CharacterLeavingRoomEvent;
        event CharacterTypeChangedEvent CharacterTypeChangedEvent;
        event CharacterRefusedExerciseEvent CharacterRefusedExerciseEvent;
        event CharacterReadySkipExerciseEvent CharacterReadyToSkipExerciseEvent;
        event CharacterStartPendingExerciseEvent CharacterStartPendingExerciseEvent;
        event CharacterSwitchPendingExerciseEvent CharacterSwitchPendingExerciseEvent;
        event CharacterCancelPendingExerciseEvent CharacterCancelPendingExerciseEvent;
        event CharacterAppearanceChangedEvent CharacterAppearanceChangedEvent;
        event SportsmanTypeChangedEvent SportsmanTypeChangedEvent;

        bool hasSelection { get; }
        int selectedCharacterId { get; }

        /// <summary>
        /// Null when no person has the id.
        /// </summary>
        QuestStage? GetQuestStage(int id);

        bool SelectCharacterRequest(int id);
        void DeselectCharacterIfSelectedRequest(int id);
        bool KickRequest(int id);
        bool ClaimQuestRequest(int id);
        void SkipExerciseRequest(int id);
        bool MoveCharacterRequest(int id, RoomCoordinates coords);
        void SetCharactersSelectionMode(bool allowSelection);
    }
}
