/*
 * What the presenter drives on one character's scene object. Init supplies the id, person info,
 * room, display mode, setup data, settings and starting world pose. After that come movement, room
 * transfer, selection, exercise, emote, look-at, overhead icon and portrait calls, until Destroy.
 * Methods take world-space positions, while the position event reports room coordinates. Exercise
 * calls need an equipment interaction provider.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace View.Actors
{
    /// <summary>
    /// What the character presenter drives on a character's scene object.
    /// </summary>
    public interface ICharacterActor
    {
        /// <summary>
        /// Carries the id, room coordinates and Y rotation, matching CharacterActorPositionUpdated.
        /// </summary>
        event CharacterActorPositionUpdated onCharacterActorPositionUpdated;

        int id { get; }
        Data.Person.Info.IPersonInfo personInfo { get; }
        View.Rooms.RoomConductor roomConductor { get; }
        Vector3 position { get; }
        UnityEvent<int, PointerEventData> pointerClickEvent { get; }

        void Init(ICharacterActorSharedDataProvider sharedDataProvider, int id, Data.Person.Info.IPersonInfo personInfo, View.Rooms.RoomConductor roomConductor, DisplayMode displayMode, Setup.CharacterSetupData characterSetupData, Setup.RuntimeCharacterSetupData runtimeCharacterSetup, Settings.CharacterActorSettings actorSettings, Vector3 worldPosition, Quaternion rotation);
        void Destroy();

        /// <summary>
        /// onMovementComplete has the same Action&lt;int, bool&gt; shape as the manager's
        /// MoveCharacterRequest callback.
        /// </summary>
        void Move(Vector3 targetWorldPos, bool run, int priorityDelta, Action<int, bool> onMovementComplete);
        void StopMovement();
        void ChangeMovementMode(bool run);
        Vector3 GetNearestWorldPoint(Vector3 position);
        /// <summary>
        /// The same query with a radius passed in by the caller.
        /// </summary>
        Vector3 GetNearestWorldPoint(Vector3 position, float customRadius);
        void TransferToRoom(View.Rooms.RoomConductor roomConductor);
        void SetDisplayMode(DisplayMode displayMode);
        void SetSelection(bool selected);

        void QueueEquipmentExercise(int equipmentId, Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider, int exerciseTier, int exerciseAnimation, float speed);
        void QueueSwitchEquipmentExercise(Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider, int exerciseTier, int exerciseAnimation, float speed);
        void QueueEquipmentExerciseEnd(int equipmentId, Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider);

        /// <summary>
        /// By default it plays one loop, doesn't turn to the camera and gives no finish callback.
        /// </summary>
        void QueuePlayEmoteAnimation(Data.Person.AnimationSocial animationId, int loopCount = 1, bool rotateTowardsCamera = false, Action onFinish = null);
        void QueueLookAt(Vector3 worldLookAtPosition, Action onComplete);

        void SetOverheadUIIcon(View.UI.OverheadUI.OverheadIconInstanceHolder holder, bool visible = true);
        void RemoveOverheadUIIcon();

        /// <summary>
        /// Returns the portrait object and its head bounds through the out parameter.
        /// ReleasePortraitObject is its counterpart.
        /// </summary>
        GameObject GetPortraitObject(out Bounds headBounds);
        void ReleasePortraitObject();
        /// <summary>
        /// Receives new person info, unlike UpdateAppearance, which takes none.
        /// </summary>
        void UpdateCharacterType(Data.Person.Info.IPersonInfo personInfo);
        void UpdateAppearance();
    }
}
