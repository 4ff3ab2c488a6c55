/*
 * The requests the presentation side must carry out for each character, addressed by an integer
 * id. They cover spawning at a room destination, destroying, moving or stopping the character,
 * switching it between walking and running, moving it to a named room, running exercises on
 * equipment with tier, animation and speed, playing emotes, and turning it to look at a spot.
 * Moves, emotes and look-at requests take callbacks.
 */
using System;
using Data.Person.Info;
using CharacterDestination = Data.Room.CharacterDestination;

namespace Presentation.Facades.Interfaces.CharacterManager
{
    /// <summary>
    /// The requests the logic person manager sends to the presentation of its characters.
    /// </summary>
    public interface IPresentationCharacterManager
    {
        void CreateCharacterRequest(int id, IPersonInfo personInfo, CharacterDestination spawnDestination);
        void DestroyCharacterRequest(int id);
        /// <summary>
        /// onComplete has the same signature as the movement callback of ICharacterActor.Move.
        /// </summary>
        void MoveCharacterRequest(int id, CharacterDestination destination, bool run, int priorityDelta, Action<int, bool> onComplete);
        void StopCharacterRequest(int id);
        void ChangeCharacterMovementModeRequest(int id, bool run);
        void TransferCharacterRequest(int id, string newRoomName);
        void StartExerciseRequest(int id, int equipmentId, int exerciseTier, int exerciseAnimation, float speed);
        void SwitchExerciseRequest(int id, int exerciseTier, int exerciseAnimation, float speed);
        void EndExerciseRequest(int id, int equipmentId, Data.Exercise exercise, bool skipped);
        void PlayEmoteAnimationRequest(int id, Data.Person.AnimationSocial animationId, int loopCount, bool rotateTowardsCamera, Action onComplete);
        void PersonLookAtRequest(int id, CharacterDestination lookAtDestination, Action onComplete);
    }
}
