/*
 * Drives the on-screen figure of a person. It builds the body from per-part mesh variations chosen
 * by mood and body type, and keeps a hidden portrait copy of the same body. Requests for walking,
 * stopping, emotes, look-ats and equipment exercises become coroutine jobs that run one at a time
 * in the order queued: QueueJob starts the head of jobsQueue, JobWrapper steps it to the end, and
 * EndCurrentJob starts the next. Movement goes through a NavigationController, whose completion
 * queues a follow-up job and answers the caller, and position changes are published in room
 * coordinates. ICharacterActor.Init must run before any other member, since it fills the fields
 * and components the rest rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using View.AnimatorHelpers;
using View.NavigationHelpers;
using APIExtensions;

namespace View.Actors
{
    using UnityEngine.AI;
    using UnityEngine.Events;
    using View.Actions;
    using View.Actors.Core;

    /// <summary>
    /// Abstract base for person actors keyed by an int id. personInfo supplies the state that picks
    /// nav area masks, idle poses, selection feedback and the visibility layer, while the job queue
    /// and appearance building are shared by every subclass.
    /// </summary>
    public abstract class CharacterActor : Actor<int>, ICharacterActor
    {
        /// <summary>
        /// Starting capacity of jobsQueue; the list still grows past it when more jobs are pending.
        /// </summary>
        private static readonly int initialJobsCount = 8;
        private static readonly int maxJobsWarningCount = 20;

        /// <summary>
        /// Raised with the actor id, the local position rounded to room coordinates and the local
        /// yaw in degrees whenever NotifyPositionUpdate runs. That happens on navigation updates,
        /// on room transfers and at the end of stop and movement-complete jobs.
        /// </summary>
        public event CharacterActorPositionUpdated onCharacterActorPositionUpdated;

        /// <summary>
        /// Set by Init and UpdateCharacterType and cleared by Destroy. Its state and appearance are
        /// read each time the actor picks animations, area masks, layers or body part variations.
        /// </summary>
        public Data.Person.Info.IPersonInfo personInfo { get; private set; }

        /// <summary>
        /// Optional; when set, CustomizeCharacter instantiates it once as an inactive child and
        /// dresses it with the same body parts as the actor.
        /// </summary>
        public GameObject portraitPrefab;

        // cursor
        public CharacterCursorType cursorType;

        /// <summary>
        /// Authored setup, read for animation categories, base materials, cloth texture parameter
        /// names and the exercise approach time.
        /// </summary>
        protected Actors.Setup.CharacterSetupData characterSetupData;
        /// <summary>
        /// Runtime counterpart holding mesh sets, cloth textures, clips per category, animator
        /// parameter hashes and the nav area masks.
        /// </summary>
        protected Actors.Setup.RuntimeCharacterSetupData runtimeCharacterSetupData;
        /// <summary>
        /// Indexed first by PartType and then by variation: mood index for the head, body type
        /// index for torso and legs. Only the entry matching the current appearance is active.
        /// </summary>
        protected GameObject[][] bodyParts;
        protected Animator animator;
        protected UnityEngine.AI.NavMeshAgent navMeshAgent;
        protected NavMeshObstacle navMeshObstacle;
        /// <summary>
        /// FIFO of pending coroutine jobs. The element at index 0 is the one currently running, and
        /// it stays in the list until JobWrapper has stepped it to the end.
        /// </summary>
        protected List<IEnumerator> jobsQueue;
        protected NavigationController navigationController;
        protected Actors.Settings.CharacterActorSettings actorSettings;
        protected GameObject assignedCursor;

        protected GameObject portraitInstance;
        /// <summary>
        /// Same layout as bodyParts but for the portrait copy; stays null when no portraitPrefab is
        /// set.
        /// </summary>
        protected GameObject[][] portraitBodyParts;
        /// <summary>
        /// Scratch block shared by every body part setup; it is cleared and refilled for each part
        /// before being applied to a renderer.
        /// </summary>
        protected MaterialPropertyBlock commonMaterialPropertyBlock;

        protected AnimationCompleteRouter animationCompleteRouter;

        /// <summary>
        /// Callback of the movement in progress, taken and cleared in OnNavigationComplete so it
        /// fires once with the id and the navigation result.
        /// </summary>
        protected Action<int, bool> onMovementComplete;
        /// <summary>
        /// Layer the actor had in Awake; UpdateVisibility switches between it and the Hidden layer.
        /// </summary>
        protected int originalLayer;

        protected CharacterActor() : base()
        {
        }

        private void Awake()
        {
            base.Awake();

            // Captured before any visibility change so UpdateVisibility can always return to the
            // authored layer.
            originalLayer = gameObject.layer;
        }

        private void Start()
        {
        }

        /// <summary>
        /// Releases what this actor holds before the base class destroys it. The selection cursor
        /// is released, the portrait copy is destroyed, and the navigation handlers are detached so
        /// the controller stops calling into this actor.
        /// </summary>
        public override void Destroy()
        {
            HideSelectionCursor();

            if (portraitInstance != null)
            {
                GameObject.Destroy(portraitInstance);
                portraitInstance = null;
            }

            personInfo = null;

            if (navigationController != null)
            {
                navigationController.onNavigationUpdate -= OnNavigationUpdate;
                navigationController.onNavigationComplete -= OnNavigationComplete;
            }

            base.Destroy();
        }

        /// <summary>
        /// Order matters here. The base Init and the data fields come before the component lookups.
        /// The animator and the property block must exist before CustomizeCharacter, which rebinds
        /// the animator and paints the parts. Visibility is computed last, once personInfo and the
        /// created parts are in place.
        /// </summary>
        void ICharacterActor.Init(ICharacterActorSharedDataProvider sharedDataProvider, int id, Data.Person.Info.IPersonInfo personInfo, View.Rooms.RoomConductor roomConductor, DisplayMode displayMode, Actors.Setup.CharacterSetupData characterSetupData, Actors.Setup.RuntimeCharacterSetupData runtimeCharacterSetup, Actors.Settings.CharacterActorSettings actorSettings, Vector3 worldPosition, Quaternion rotation)
        {
            transform.position = worldPosition;
            transform.rotation = rotation;

            Init(sharedDataProvider, id, roomConductor, displayMode);

            this.personInfo = personInfo;
            this.characterSetupData = characterSetupData;
            this.runtimeCharacterSetupData = runtimeCharacterSetup;
            this.actorSettings = actorSettings;

            assignedCursor = null;
            // A fresh list, so no job from an earlier setup carries over.
            jobsQueue = new List<IEnumerator>(initialJobsCount);

            commonMaterialPropertyBlock = new MaterialPropertyBlock();

            animator = GetComponent<Animator>();
            navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
            navMeshObstacle = gameObject.GetComponent<NavMeshObstacle>();
            navigationController = gameObject.GetComponent<NavigationController>();
            animationCompleteRouter = gameObject.GetComponent<AnimationCompleteRouter>();

            // Subscribed here and removed in Destroy. OnNavigationUpdate republishes the position
            // and OnNavigationComplete finishes the movement.
            if (navigationController != null)
            {
                navigationController.onNavigationUpdate += OnNavigationUpdate;
                navigationController.onNavigationComplete += OnNavigationComplete;
            }

            CustomizeCharacter();

            if (animator != null)
            {
                if (animator.runtimeAnimatorController != null)
                {
                    // Each actor gets its own controller copy, so clip overrides written by
                    // SetAnimation into an AnimatorOverrideController do not change other
                    // characters that use the same asset.
                    animator.runtimeAnimatorController = Instantiate(animator.runtimeAnimatorController);
                }
            }

            // Only these states turn the agent on at setup; for any other state the agent keeps
            // the enabled flag it already had.
            if (personInfo.state == Data.Person.PersonState.Idle
                || personInfo.state == Data.Person.PersonState.InQueue
                || personInfo.state == Data.Person.PersonState.WaitingForCheckIn
                || personInfo.state == Data.Person.PersonState.ExerciseComplete
                || personInfo.state == Data.Person.PersonState.Leaving)
            {
                navMeshAgent.enabled = true;
            }

            // Queued, checking-in and leaving people walk the transfer areas; every other state
            // uses the normal walking areas.
            navMeshAgent.areaMask = SelectNavMeshAgentAreaMask();

            // Index -1 goes in as the selector; in override mode it matches no clip, so no
            // override is written and only the parameters change.
            if (personInfo.state == Data.Person.PersonState.Idle)
            {
                SetAnimation("IdleComplete", -1);
            }
            else if (personInfo.state == Data.Person.PersonState.InQueue)
            {
                SetAnimation("IdlePassive", -1);
            }

            UpdateVisibility();
        }

        /// <summary>
        /// Cursor, scale ping and the turn to the camera are given only in Idle or
        /// ExerciseComplete, but the select sound plays for any selected state. Deselection always
        /// releases the cursor.
        /// </summary>
        public override void SetSelection(bool selected)
        {
            if (selected)
            {
                if (personInfo.state == Data.Person.PersonState.Idle
                    || personInfo.state == Data.Person.PersonState.ExerciseComplete)
                {
                    ShowSelectionCursor();
                    SelectionPingScale();
                    RotateTowardsCamera();
                }

                Sound.instance.VisitorSelect();
            }
            else
            {
                HideSelectionCursor();
            }

            // The overhead icon, if there is one, is brought to the front only while selected.
            if (currentOverheadUIIcon != null) currentOverheadUIIcon.frontIcon = selected;
        }

        /// <summary>
        /// Visibility is recomputed after the base stores the new mode, since UpdateVisibility
        /// reads displayMode.
        /// </summary>
        public override void SetDisplayMode(DisplayMode displayMode)
        {
            base.SetDisplayMode(displayMode);

            UpdateVisibility();
        }

        /// <summary>
        /// Each interface request only queues a job, so a Move issued while an exercise or an emote
        /// is pending starts after those jobs finish.
        /// </summary>
        void ICharacterActor.Move(Vector3 targetWorldPos, bool run, int priorityDelta, Action<int, bool> onMovementComplete)
        {
            QueueJob(StartMovementJob(targetWorldPos, run, priorityDelta, onMovementComplete));
        }

        void ICharacterActor.StopMovement()
        {
            QueueJob(StopMovementJob());
        }

        void ICharacterActor.ChangeMovementMode(bool run)
        {
            QueueJob(ChangeMovementModeJob(run));
        }

        /// <summary>
        /// Turns at once or through a queued LookAtJob, depending on rotateToCameraSpeed; see
        /// DoLookAt.
        /// </summary>
        public void RotateTowardsCamera()
        {
            DoLookAt(UnityEngine.Camera.main.transform.position, actorSettings.rotateToCameraSpeed);
        }

        /// <summary>
        /// Needs both a non-zero target scale and a positive time. setLoopPingPong(1) makes the
        /// tween go out to the scale and back once.
        /// </summary>
        public void SelectionPingScale()
        {
            if (actorSettings.selectionPingScale.magnitude > 0.0f && actorSettings.selectionPingTime > 0.0f)
            {
                LeanTween.scale(this.gameObject, actorSettings.selectionPingScale, actorSettings.selectionPingTime).setLoopPingPong(1);
            }
        }

        /// <summary>
        /// The turn toward the camera goes into the queue through DoLookAt before the emote job.
        /// When the rotation is animated, the emote starts only after the turn completes.
        /// </summary>
        public void QueuePlayEmoteAnimation(Data.Person.AnimationSocial animationId, int loopCount, bool rotateTowardsCamera, Action onComplete)
        {
            if (rotateTowardsCamera)
            {
                DoLookAt(UnityEngine.Camera.main.transform.position, actorSettings.rotateToCameraSpeed);
            }

            QueueJob(PlayEmoteAnimationJob(animationId, loopCount, onComplete));
        }

        /// <summary>
        /// The look-at becomes a job only when the speed is positive and the actor is not already
        /// facing the point; otherwise it turns or completes at once.
        /// </summary>
        public void QueueLookAt(Vector3 worldLookAtPosition, Action onComplete)
        {
            DoLookAt(worldLookAtPosition, actorSettings.interactionRotationSpeed, onComplete);
        }

        /// <summary>
        /// Exercise start, switch and end are queued like any other job, so they run after pending
        /// movement jobs have been handled.
        /// </summary>
        void ICharacterActor.QueueEquipmentExercise(int equipmentId, Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider, int exerciseTier, int exerciseAnimation, float speed)
        {
            QueueJob(StartEquipmentExerciseJob(equipmentInteractionProvider, equipmentId, exerciseTier, exerciseAnimation, speed));
        }

        void ICharacterActor.QueueSwitchEquipmentExercise(Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider, int exerciseTier, int exerciseAnimation, float speed)
        {
            QueueJob(SwitchEquipmentExerciseJob(equipmentInteractionProvider, exerciseTier, exerciseAnimation, speed));
        }

        void ICharacterActor.QueueEquipmentExerciseEnd(int equipmentId, Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider)
        {
            QueueJob(EndEquipmentExerciseJob(equipmentInteractionProvider, equipmentId));
        }

        /// <summary>
        /// Returns the portrait copy, or null, and fills headBounds from the active head
        /// variation's renderer. The bounds' center is replaced by the head's local position minus
        /// the actor's local position. The bounds stay empty when there is no portrait, head part
        /// or renderer.
        /// </summary>
        virtual public GameObject GetPortraitObject(out Bounds headBounds)
        {
            headBounds = new Bounds();

            if (portraitInstance != null)
            {
                int moodIdx = (int)personInfo.appearance.visibleMood;
                
                GameObject[] headParts = portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Head];
                // The head list is indexed by visible mood, matching the variation
                // CustomizeCharacter activated.
                GameObject headPart = headParts[moodIdx];
                if (headPart != null)
                {
                    Renderer meshRenderer = headPart.GetComponent<Renderer>();
                    if (meshRenderer != null)
                    {
                        headBounds = meshRenderer.bounds;
                        headBounds.center = meshRenderer.transform.localPosition - this.gameObject.transform.localPosition;
                    }
                }

                // AlwaysAnimate keeps the portrait animator updating even when no camera sees its
                // renderers; ReleasePortraitObject sets the culling mode back.
                var animator = portraitInstance.GetComponent<Animator>();
                if (animator != null)
                    animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            }

            return portraitInstance;
        }

        /// <summary>
        /// Undoes GetPortraitObject. The copy is hidden and put back under this actor with its
        /// local pose kept, ready for the next request.
        /// </summary>
        void ICharacterActor.ReleasePortraitObject()
        {
            if (portraitInstance != null)
            {
                portraitInstance.SetActive(false);
                portraitInstance.transform.SetParent(transform, false);
                var animator = portraitInstance.GetComponent<Animator>();
                if (animator != null)
                    animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            }
        }

        /// <summary>
        /// Uses the agent radius as the offset length; see the two-argument overload.
        /// </summary>
        Vector3 ICharacterActor.GetNearestWorldPoint(Vector3 position)
        {
            return GetNearestWorldPoint(position, navMeshAgent.radius);
        }

        /// <summary>
        /// Returns the point at customRadius from the actor toward position. It returns the actor's
        /// own position when position lies inside the agent radius or there is no agent. Example:
        /// actor at the origin, position (3,0,4), radius 0.5 and customRadius 1 give distance 5, so
        /// the result is (0.6,0,0.8).
        /// </summary>
        public Vector3 GetNearestWorldPoint(Vector3 position, float customRadius)
        {
            Vector3 offset = position - transform.position;
            float distance = offset.magnitude;
            if (navMeshAgent != null && distance >= navMeshAgent.radius)
            {
                return transform.position + offset.normalized * customRadius;
            }
            else
                return transform.position;
        }

        /// <summary>
        /// Swaps the person data and reapplies appearance. Because bodyParts already exists, this
        /// only reselects and repaints variations and never creates new meshes.
        /// </summary>
        void ICharacterActor.UpdateCharacterType(Data.Person.Info.IPersonInfo personInfo)
        {
            this.personInfo = personInfo;
            CustomizeCharacter();
        }

        void ICharacterActor.UpdateAppearance()
        {
            CustomizeCharacter();
        }

        /// <summary>
        /// Reparents while keeping the world pose, then publishes the position, because room
        /// coordinates come from the local position, which changes with the new parent.
        /// Transferring to the current room does nothing.
        /// </summary>
        void ICharacterActor.TransferToRoom(View.Rooms.RoomConductor roomConductor)
        {
            if (this.roomConductor != roomConductor)
            {
                this.roomConductor = roomConductor;
                transform.SetParent(roomConductor.roomObject.transform, true);
                NotifyPositionUpdate();
            }
        }

        // ---------------------------------- internal utility functions
        private static Actors.Setup.CharacterSetupData.AnimationsSetupData GetAnimationSetupData(Actors.Setup.CharacterSetupData characterSetupData, string category, out int runtimeCategoryIdx)
        {
            // Linear search by category name, where the first match wins. Its index also indexes
            // runtimeCharacterSetupData.animations. With no match it returns null and an index of
            // -1.
            for (int categoryIdx = 0; categoryIdx < characterSetupData.animationsSetup.Length; ++categoryIdx)
            {
                if (characterSetupData.animationsSetup[categoryIdx].name == category)
                {
                    runtimeCategoryIdx = categoryIdx;
                    return characterSetupData.animationsSetup[categoryIdx];
                }
            }

            runtimeCategoryIdx = -1;
            return null;
        }

        /// <summary>
        /// Returns null instead of throwing when the category has no clip array or animationIdx is
        /// out of range, including -1. Callers pass an index already found by
        /// GetAnimationSetupData, so it is never negative here.
        /// </summary>
        private AnimationClip SelectAnimationClip(int runtimeCategoryIdx, int animationIdx)
        {
            if (runtimeCategoryIdx < runtimeCharacterSetupData.animations.Length
                && runtimeCharacterSetupData.animations[runtimeCategoryIdx] != null)
            {
                AnimationClip[] animationClips = runtimeCharacterSetupData.animations[runtimeCategoryIdx];
                if (animationIdx >= 0 && animationIdx < animationClips.Length
                    && animationClips[animationIdx] != null)
                {
                    return animationClips[animationIdx];
                }
            }
            return null;
        }

        /// <summary>
        /// The first call builds the body: one object per variation for head, torso and legs, on
        /// the actor and on the portrait copy. Later calls only activate the variation matching the
        /// current mood or body type and repaint it. Example: with visibleMood at index 2, head
        /// variation 2 is repainted and shown, and every other head variation is hidden.
        /// </summary>
        private void CustomizeCharacter()
        {
            if (bodyParts == null)
            {
                // The outer array has one slot per PartType value, while only Head, Torso and Legs
                // are filled below.
                bodyParts = new GameObject[System.Enum.GetValues(typeof(Data.Person.PersonAppearance.BodyPart.PartType)).Length][];

                if (portraitPrefab != null)
                {
                    // Created once and kept inactive under the actor; it is shown only through
                    // GetPortraitObject.
                    portraitInstance = Instantiate(portraitPrefab, Vector3.zero, Quaternion.identity);
                    portraitInstance.SetActive(false);
                    portraitInstance.transform.SetParent(transform, false);

                    portraitBodyParts = new GameObject[System.Enum.GetValues(typeof(Data.Person.PersonAppearance.BodyPart.PartType)).Length][];
                }

                // Indexed by variation inside SetupCharacterBodyPartVariationsList, so the enum
                // must have at least as many names as the part has variations.
                string[] activeMoodVariationName = System.Enum.GetNames(typeof(Data.Person.PersonAppearance.VisibleMood));
                bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Head] =
                    SetupCharacterBodyPartVariationsList(this.gameObject, characterSetupData, ref runtimeCharacterSetupData, personInfo.appearance,
                        Data.Person.PersonAppearance.BodyPart.PartType.Head, commonMaterialPropertyBlock, activeMoodVariationName, (int)personInfo.appearance.visibleMood);
                if (portraitInstance != null)
                {
                    portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Head] =
                        SetupCharacterBodyPartVariationsList(portraitInstance, characterSetupData, ref runtimeCharacterSetupData, personInfo.appearance,
                            Data.Person.PersonAppearance.BodyPart.PartType.Head, commonMaterialPropertyBlock, activeMoodVariationName, (int)personInfo.appearance.visibleMood);
                }

                string[] activeBodyTypeVariationName = System.Enum.GetNames(typeof(Data.Person.PersonAppearance.BodyType));
                bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Torso] =
                    SetupCharacterBodyPartVariationsList(this.gameObject, characterSetupData, ref runtimeCharacterSetupData, personInfo.appearance,
                        Data.Person.PersonAppearance.BodyPart.PartType.Torso, commonMaterialPropertyBlock, activeBodyTypeVariationName, (int)personInfo.appearance.bodyType);
                if (portraitInstance != null)
                {
                    portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Torso] =
                        SetupCharacterBodyPartVariationsList(portraitInstance, characterSetupData, ref runtimeCharacterSetupData, personInfo.appearance,
                            Data.Person.PersonAppearance.BodyPart.PartType.Torso, commonMaterialPropertyBlock, activeBodyTypeVariationName, (int)personInfo.appearance.bodyType);
                }

                bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Legs] =
                    SetupCharacterBodyPartVariationsList(this.gameObject, characterSetupData, ref runtimeCharacterSetupData, personInfo.appearance,
                        Data.Person.PersonAppearance.BodyPart.PartType.Legs, commonMaterialPropertyBlock, activeBodyTypeVariationName, (int)personInfo.appearance.bodyType);
                if (portraitInstance != null)
                {
                    portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Legs] =
                        SetupCharacterBodyPartVariationsList(portraitInstance, characterSetupData, ref runtimeCharacterSetupData, personInfo.appearance,
                            Data.Person.PersonAppearance.BodyPart.PartType.Legs, commonMaterialPropertyBlock, activeBodyTypeVariationName, (int)personInfo.appearance.bodyType);
                }
            }
            else
            {
                // Reselects rather than rebuilds. Only the matching variation is repainted, so
                // hidden variations keep their older materials until they become active.
                int moodIdx = (int)personInfo.appearance.visibleMood;

                int headLength = bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Head].Length;

                for (int variationIdx = 0; variationIdx < headLength; ++variationIdx)
                {
                    GameObject variation = bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Head][variationIdx];
                    if (variation != null)
                    {
                        if (variationIdx == moodIdx)
                        {
                            UpdateBodyPartVariation(variation, Data.Person.PersonAppearance.BodyPart.PartType.Head);
                        }

                        variation.SetActive(variationIdx == moodIdx);
                    }
                }
                if (portraitInstance != null)
                {
                    for (int variationIdx = 0; variationIdx < portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Head].Length; ++variationIdx)
                    {
                        GameObject variation = portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Head][variationIdx];
                        if (variation != null)
                        {
                            if (variationIdx == moodIdx)
                            {
                                UpdateBodyPartVariation(variation, Data.Person.PersonAppearance.BodyPart.PartType.Head);
                            }

                            variation.SetActive(variationIdx == moodIdx);
                        }
                    }
                }

                // Torso and legs share the body type index.
                int bodyTypeIdx = (int)personInfo.appearance.bodyType;

                int bodyLength = bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Torso].Length;
                for (int variationIdx = 0; variationIdx < bodyLength; ++variationIdx)
                {
                    GameObject variation = bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Torso][variationIdx];
                    if (variation != null)
                    {
                        if (variationIdx == bodyTypeIdx)
                        {
                            UpdateBodyPartVariation(variation, Data.Person.PersonAppearance.BodyPart.PartType.Torso);
                        }

                        variation.SetActive(variationIdx == bodyTypeIdx);
                    }
                }
                if (portraitInstance != null)
                {
                    for (int variationIdx = 0; variationIdx < portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Torso].Length; ++variationIdx)
                    {
                        GameObject variation = portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Torso][variationIdx];
                        if (variation != null)
                        {
                            if (variationIdx == bodyTypeIdx)
                            {
                                UpdateBodyPartVariation(variation, Data.Person.PersonAppearance.BodyPart.PartType.Torso);
                            }

                            variation.SetActive(variationIdx == bodyTypeIdx);
                        }
                    }
                }

                int legsLength = bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Legs].Length;
                for (int variationIdx = 0; variationIdx < legsLength; ++variationIdx)
                {
                    GameObject variation = bodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Legs][variationIdx];
                    if (variation != null)
                    {
                        if (variationIdx == bodyTypeIdx)
                        {
                            UpdateBodyPartVariation(variation, Data.Person.PersonAppearance.BodyPart.PartType.Legs);
                        }

                        variation.SetActive(variationIdx == bodyTypeIdx);
                    }
                }
                if (portraitInstance != null)
                {
                    for (int variationIdx = 0; variationIdx < portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Legs].Length; ++variationIdx)
                    {
                        GameObject variation = portraitBodyParts[(int)Data.Person.PersonAppearance.BodyPart.PartType.Legs][variationIdx];
                        if (variation != null)
                        {
                            if (variationIdx == bodyTypeIdx)
                            {
                                UpdateBodyPartVariation(variation, Data.Person.PersonAppearance.BodyPart.PartType.Legs);
                            }

                            variation.SetActive(variationIdx == bodyTypeIdx);
                        }
                    }
                }
            }

            // Rebind is called after the part set changes so the animator binds again against the
            // current hierarchy.
            if (animator != null)
            {
                animator.Rebind();
            }

            if (portraitInstance != null)
            {
                // Parts are created on the default layer, so the portrait root's layer is pushed
                // down to them.
                portraitInstance.transform.SetLayerRecursive(portraitInstance.layer);

                var animator = portraitInstance.GetComponent<Animator>();
                if (animator != null)
                    animator.Rebind();

                // A non-empty policy name swaps the portrait's materials through
                // MaterialsReplacement. This happens after the parts are painted, so it acts on
                // the final renderers.
                if (actorSettings.portraitMaterialPolicyName != string.Empty)
                {
                    MaterialsReplacement materialsReplacement = portraitInstance.GetComponent<MaterialsReplacement>();
                    if (materialsReplacement != null)
                    {
                        materialsReplacement.ReplaceMaterials(actorSettings.portraitMaterialPolicyName, null);
                    }
                }
            }
        }

        /// <summary>
        /// Queued, checking-in and leaving characters stay on their own layer in every display
        /// mode. All others move to the Hidden layer when displayMode is not visible. The portrait
        /// child is skipped so it keeps its own layer.
        /// </summary>
        private void UpdateVisibility()
        {
            var layer = 
                (personInfo != null
                && (personInfo.state == Data.Person.PersonState.InQueue || personInfo.state == Data.Person.PersonState.WaitingForCheckIn || personInfo.state == Data.Person.PersonState.Leaving)) 
                ? originalLayer 
                : (displayMode == DisplayMode.visible ? originalLayer : LayerMask.NameToLayer("Hidden"));

            gameObject.layer = layer;

            foreach (Transform child in transform)
            {
                if (portraitInstance == null || !ReferenceEquals(child, portraitInstance.transform))
                {
                    child.SetLayerRecursive(layer);
                }
            }
        }

        /// <summary>
        /// Returns the category index, or -1 when there is no animator or no category by that name,
        /// and in that case nothing changes. speed applies to the whole animator for any category
        /// that is found, even one in IgnoreCategory mode.
        /// </summary>
        private int SetAnimation(string categoryName, int animationIdx, float speed = 1.0f)
        {
            // Warns when a non-walking pose is set while the agent still follows a path.
            if(navMeshAgent != null && navMeshAgent.enabled && navMeshAgent.hasPath && categoryName != "Walking")
                Debug.LogWarningFormat("CharacterActor.SetAnimation: NavMeshAgent is active when you're trying to set animation! {0}", gameObject.name);

            if (animator == null)
            {
                return -1;
            }

            int categoryIdx;
            Actors.Setup.CharacterSetupData.AnimationsSetupData animCat = GetAnimationSetupData(characterSetupData, categoryName, out categoryIdx);

            if (animCat == null)
            {
                return categoryIdx;
            }

            animator.speed = speed;
            switch (animCat.mode)
            {
                case Actors.Setup.CharacterSetupData.AnimationsSetupData.Mode.IgnoreCategory:
                    break;
                case Actors.Setup.CharacterSetupData.AnimationsSetupData.Mode.OverrideAnimationClip:
                    // In override mode an empty overrideClipName changes nothing beyond speed.
                    if (animCat.overrideClipName.Length > 0)
                    {
                        // Only an override controller can have a clip swapped. If the clip is
                        // missing or the controller is not an override, the parameters are still
                        // set below.
                        AnimatorOverrideController animatorOC = animator.runtimeAnimatorController as AnimatorOverrideController;
                        if (animatorOC != null)
                        {
                            AnimationClip animationClip = SelectAnimationClip(categoryIdx, animationIdx);
                            if (animationClip != null)
                            {
                                // The chosen clip replaces the one named overrideClipName, and
                                // Rebind makes the animator take it.
                                animatorOC[animCat.overrideClipName] = animationClip;
                                animator.Rebind();
                            }
                        }
                        animator.SetInteger(runtimeCharacterSetupData.animationCategoryParameterHash, animCat.categoryParameterValue);
                        animator.SetInteger(runtimeCharacterSetupData.animationSelectorParameterHash, animationIdx);
                    }
                    break;
                // The controller picks the state from the category and selector integer parameters
                // alone.
                case Actors.Setup.CharacterSetupData.AnimationsSetupData.Mode.SetSelectorParameterIndex:
                    animator.SetInteger(runtimeCharacterSetupData.animationCategoryParameterHash, animCat.categoryParameterValue);
                    animator.SetInteger(runtimeCharacterSetupData.animationSelectorParameterHash, animationIdx);
                    break;
            }
            return categoryIdx;
        }

        /// <summary>
        /// Matches on the category parameter only and ignores which clip in the category is
        /// selected.
        /// </summary>
        private bool IsAnimation(string categoryName)
        {
            if (animator != null)
            {
                int categoryIdx;
                Actors.Setup.CharacterSetupData.AnimationsSetupData animCat = GetAnimationSetupData(characterSetupData, categoryName, out categoryIdx);

                if (animCat == null)
                {
                    return false;
                }

                return animator.GetInteger(runtimeCharacterSetupData.animationCategoryParameterHash) == animCat.categoryParameterValue;
            }

            return false;
        }

        /// <summary>
        /// True only when both the category and the selector parameters match, for example Walking
        /// with index 1 for running.
        /// </summary>
        private bool IsAnimation(string categoryName, int animationIdx)
        {
            if (animator != null)
            {
                int categoryIdx;
                Actors.Setup.CharacterSetupData.AnimationsSetupData animCat = GetAnimationSetupData(characterSetupData, categoryName, out categoryIdx);

                if (animCat == null)
                {
                    return false;
                }

                return (animator.GetInteger(runtimeCharacterSetupData.animationCategoryParameterHash) == animCat.categoryParameterValue)
                    && (animator.GetInteger(runtimeCharacterSetupData.animationSelectorParameterHash) == animationIdx);
            }

            return false;
        }

        /// <summary>
        /// Same test by category index; an out-of-range index answers false.
        /// </summary>
        private bool IsAnimation(int categoryIdx, int animationIdx)
        {
            if (animator != null)
            {
                if (categoryIdx >= 0 && categoryIdx < characterSetupData.animationsSetup.Length)
                {
                    Actors.Setup.CharacterSetupData.AnimationsSetupData animCat = characterSetupData.animationsSetup[categoryIdx];

                    return (animator.GetInteger(runtimeCharacterSetupData.animationCategoryParameterHash) == animCat.categoryParameterValue)
                        && (animator.GetInteger(runtimeCharacterSetupData.animationSelectorParameterHash) == animationIdx);
                }
            }

            return false;
        }

        /// <summary>
        /// Appends a job and starts it only when the queue was empty. Otherwise the running job's
        /// JobWrapper starts it in turn through EndCurrentJob.
        /// </summary>
        private void QueueJob(IEnumerator jobCoroutine)
        {
            jobsQueue.Add(jobCoroutine);

            if (jobsQueue.Count == 1)
            {
                StartCoroutine(JobWrapper(jobsQueue[0]));
            }
        }

        /// <summary>
        /// Drops the finished head and starts the next one, so at most one job runs at a time.
        /// </summary>
        private void EndCurrentJob()
        {
            if (jobsQueue.Count > 0)
            {
                jobsQueue.RemoveAt(0);
                if (jobsQueue.Count > 0) StartCoroutine(JobWrapper(jobsQueue[0]));
            }
        }

        /// <summary>
        /// Steps the job by hand instead of starting it directly, so the end of every job is
        /// detected and the queue advances. Each yielded instruction is passed to Unity unchanged.
        /// </summary>
        private IEnumerator JobWrapper(IEnumerator jobCoroutine)
        {
            while (jobCoroutine.MoveNext())
            {
                yield return jobCoroutine.Current;
            }

            EndCurrentJob();
        }

        /// <summary>
        /// Waits a frame, then rotates over the given time and calls onComplete only after the
        /// tween has ended.
        /// </summary>
        private IEnumerator LookAtJob(float time, Vector3 eulerAngles, Action onComplete)
        {
            yield return null;
            int tweenId = LeanTween.rotate(gameObject, eulerAngles, time).id;
            yield return new WaitUntil(() => !LeanTween.isTweening(tweenId));
            if (onComplete != null) onComplete();
        }

        /// <summary>
        /// Runs in two phases. First the character glides to the equipment's closest approach
        /// point. Then the equipment returns the working point, and the character is aligned to it
        /// while the exercise animation starts. The agent is switched off and the obstacle on
        /// beforehand, so the tweens move the transform directly.
        /// </summary>
        private IEnumerator StartEquipmentExerciseJob(Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider, int equipmentId, int exerciseTier, int exerciseAnimation, float speed)
        {
            yield return null;

            if (navMeshAgent != null)
            {
                navMeshAgent.enabled = false;
            }

            if (navMeshObstacle != null)
            {
                navMeshObstacle.enabled = true;
            }

            // If the actor is missing, the approach is skipped, and the second lookup below logs
            // again and abandons the start.
            IEquipmentActor equipmentActor = equipmentInteractionProvider.GetEquipmentActor(equipmentId);

            if (equipmentActor == null)
                Debug.LogErrorFormat("CharacterActor.StartEquipmentExerciseJob: Equipment actor with id {0} not found! Cannot start exercise.", equipmentId);
            else
            {
                NavigationPoint workingPoint = equipmentActor.GetClosestApproachingPoint(transform.position, exerciseTier);
                // Nothing moves when the character already sits within Mathf.Epsilon of the point
                // in both position and angle.
                if ((workingPoint.position - transform.position).sqrMagnitude > Mathf.Epsilon || Quaternion.Angle(workingPoint.rotation, transform.rotation) > Mathf.Epsilon)
                {
                    // A zero or negative approach time snaps to the point instead of tweening.
                    if (characterSetupData.exerciseApproachTransitionTime > 0.0f)
                    {
                        int movementTweenId = LeanTween.move(gameObject, workingPoint.position, characterSetupData.exerciseApproachTransitionTime).id;
                        int rotationTweenId = LeanTween.rotate(gameObject, workingPoint.rotation.eulerAngles, characterSetupData.exerciseApproachTransitionTime).id;
                        yield return new WaitUntil(() => !LeanTween.isTweening(movementTweenId) && !LeanTween.isTweening(rotationTweenId));
                    }
                    else
                    {
                        transform.position = workingPoint.position;
                        transform.rotation = workingPoint.rotation;
                    }
                }
            }

            // Looked up again because the approach tween may have spanned several frames.
            equipmentActor = equipmentInteractionProvider.GetEquipmentActor(equipmentId);

            if (equipmentActor == null)
                Debug.LogErrorFormat("Equipment actor with id {0} not found! Cannot start exercise.", equipmentId);
            else
            {
                // The shadow is hidden during the exercise; EndEquipmentExerciseJob turns it back
                // on.
                if (shadowRenderer != null)
                {
                    shadowRenderer.gameObject.SetActive(false);
                }

                NavigationPoint workingPoint = equipmentActor.StartUsingEquipment(transform, exerciseTier);

                SetAnimation("Equipment", exerciseAnimation, speed);

                // Events go to the equipment's object until EndEquipmentExerciseJob clears this.
                eventRedirectionTarget = equipmentActor.gameObject;
                equipmentActor = null;

                if ((workingPoint.position - transform.position).sqrMagnitude > Mathf.Epsilon || Quaternion.Angle(workingPoint.rotation, transform.rotation) > Mathf.Epsilon)
                {
                    int movementTweenId = 0;
                    // A transition time above zero tweens, exactly zero snaps, and a negative time
                    // leaves that channel untouched. A tween id of 0 marks that no tween was
                    // started.
                    if (workingPoint.movementTransitionTime > 0.0f)
                    {
                        movementTweenId = LeanTween.move(gameObject, workingPoint.position, workingPoint.movementTransitionTime).id;
                    }
                    else if (workingPoint.movementTransitionTime == 0.0f)
                    {
                        transform.position = workingPoint.position;
                    }

                    int rotationTweenId = 0;
                    if (workingPoint.rotationTransitionTime > 0.0f)
                    {
                        Quaternion originalRotation = transform.rotation;
                        // A 0-to-1 value tween drives LerpUnclamped from the captured start
                        // rotation, so the character ends on the exact working rotation.
                        rotationTweenId = LeanTween.value(gameObject, 0.0f, 1.0f, workingPoint.rotationTransitionTime)
                            .setOnUpdate((x) => { transform.rotation = Quaternion.LerpUnclamped(originalRotation, workingPoint.rotation, x); }).id;
                    }
                    else if (workingPoint.rotationTransitionTime == 0.0f)
                    {
                        transform.rotation = workingPoint.rotation;
                    }

                    // Waits only on the tweens actually started.
                    if (movementTweenId != 0 || rotationTweenId != 0)
                        yield return new WaitUntil(() =>
                            (movementTweenId == 0 || !LeanTween.isTweening(movementTweenId))
                            && (rotationTweenId == 0 || !LeanTween.isTweening(rotationTweenId)));
                }
            }
        }

        /// <summary>
        /// Like the second phase of the start job, but with no approach and no agent changes. The
        /// equipment comes from personInfo.workoutEquipmentId rather than from a passed id.
        /// </summary>
        private IEnumerator SwitchEquipmentExerciseJob(Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider, int exerciseTier, int exerciseAnimation, float speed)
        {
            yield return null;

            IEquipmentActor equipmentActor = equipmentInteractionProvider.GetEquipmentActor(personInfo.workoutEquipmentId);

            if (equipmentActor == null)
                Debug.LogErrorFormat("Equipment actor with id {0} not found! Cannot switch exercise.", personInfo.workoutEquipmentId);
            else
            {
                NavigationPoint workingPoint = equipmentActor.StartUsingEquipment(transform, exerciseTier);

                SetAnimation("Equipment", exerciseAnimation, speed);
                equipmentActor = null;

                if ((workingPoint.position - transform.position).sqrMagnitude > Mathf.Epsilon || Quaternion.Angle(workingPoint.rotation, transform.rotation) > Mathf.Epsilon)
                {
                    int movementTweenId = 0;
                    if (workingPoint.movementTransitionTime > 0.0f)
                    {
                        movementTweenId = LeanTween.move(gameObject, workingPoint.position, workingPoint.movementTransitionTime).id;
                    }
                    else if (workingPoint.movementTransitionTime == 0.0f)
                    {
                        transform.position = workingPoint.position;
                    }

                    int rotationTweenId = 0;
                    if (workingPoint.rotationTransitionTime > 0.0f)
                    {
                        Quaternion originalRotation = transform.rotation;
                        rotationTweenId = LeanTween.value(gameObject, 0.0f, 1.0f, workingPoint.rotationTransitionTime)
                            .setOnUpdate((x) => { transform.rotation = Quaternion.LerpUnclamped(originalRotation, workingPoint.rotation, x); }).id;
                    }
                    else if (workingPoint.rotationTransitionTime == 0.0f)
                    {
                        transform.rotation = workingPoint.rotation;
                    }

                    if (movementTweenId != 0 || rotationTweenId != 0)
                        yield return new WaitUntil(() =>
                            (movementTweenId == 0 || !LeanTween.isTweening(movementTweenId))
                            && (rotationTweenId == 0 || !LeanTween.isTweening(rotationTweenId)));
                }
            }
        }

        /// <summary>
        /// Undoes the start job step by step: shadow back on, equipment released, redirection
        /// cleared, obstacle off, idle pose, move to the leaving point, and only then the agent
        /// back on.
        /// </summary>
        private IEnumerator EndEquipmentExerciseJob(Presentation.Providers.IEquipmentInteractionProvider equipmentInteractionProvider, int equipmentId)
        {
            yield return null;

            IEquipmentActor equipmentActor = equipmentInteractionProvider.GetEquipmentActor(equipmentId);

            if (equipmentActor == null)
                Debug.LogErrorFormat("CharacterActor.EndEquipmentExerciseJob: Equipment actor with id {0} not found! Cannot end exercise.", equipmentId);
            else
            {
                if (shadowRenderer != null)
                {
                    shadowRenderer.gameObject.SetActive(true);
                }

                equipmentActor.StopUsingEquipment();
                eventRedirectionTarget = null;

                if (navMeshObstacle != null)
                {
                    navMeshObstacle.enabled = false;
                }
                SetAnimation("IdleComplete", -1);

                // The equipment chooses the leaving point from the current position. Its
                // transition times follow the same positive, zero and negative rules as the
                // working point.
                NavigationPoint navPoint = equipmentActor.GetLeavingPoint(transform.position);

                if ((navPoint.position - transform.position).sqrMagnitude > Mathf.Epsilon || Quaternion.Angle(navPoint.rotation, transform.rotation) > Mathf.Epsilon)
                {
                    int movementTweenId = 0;
                    if (navPoint.movementTransitionTime > 0.0f)
                    {
                        movementTweenId = LeanTween.move(gameObject, navPoint.position, navPoint.movementTransitionTime).id;
                    }
                    else if (navPoint.movementTransitionTime == 0.0f)
                    {
                        transform.position = navPoint.position;
                    }

                    int rotationTweenId = 0;
                    if (navPoint.rotationTransitionTime > 0.0f)
                    {
                        Quaternion originalRotation = transform.rotation;
                        rotationTweenId = LeanTween.value(gameObject, 0.0f, 1.0f, navPoint.rotationTransitionTime)
                            .setOnUpdate((x) => { transform.rotation = Quaternion.LerpUnclamped(originalRotation, navPoint.rotation, x); }).id;
                    }
                    else if (navPoint.rotationTransitionTime == 0.0f)
                    {
                        transform.rotation = navPoint.rotation;
                    }

                    equipmentActor = null;

                    if (movementTweenId != 0 || rotationTweenId != 0)
                        yield return new WaitUntil(() =>
                            (movementTweenId == 0 || !LeanTween.isTweening(movementTweenId))
                            && (rotationTweenId == 0 || !LeanTween.isTweening(rotationTweenId)));
                }

                // The agent is enabled only after both the leaving tweens and the idle transition
                // have finished.
                yield return new WaitUntil(() => (!animator.IsInTransition(0)));

                if (navMeshAgent != null)
                {
                    navMeshAgent.enabled = true;
                }
            }
        }

        /// <summary>
        /// Starts walking when the target is farther than the agent's stopping distance and a path
        /// exists. Otherwise, if navigation is still running, the callback is kept for
        /// OnNavigationComplete; if not, it is called at once with success. When the agent or the
        /// controller is missing, nothing happens and the callback is never called.
        /// </summary>
        private IEnumerator StartMovementJob(Vector3 targetWorldPos, bool run, int priorityDelta, Action<int, bool> onMovementComplete)//walk
        {
            yield return null;

            if (navMeshAgent != null && navigationController != null)
            {
                Vector3 offset = targetWorldPos - transform.position;
                int areaMask = SelectNavMeshAgentAreaMask();

                NavMeshPath path = null;
                // Taking the max with Mathf.Epsilon keeps a zero stopping distance from treating
                // the current spot as a target.
                if (offset.magnitude > System.Math.Max(navMeshAgent.stoppingDistance, Mathf.Epsilon)
                    && navigationController.CalculatePath(targetWorldPos, areaMask, out path))
                {
                    this.onMovementComplete = onMovementComplete;

                    if (animator != null)
                    {
                        // Walking index 0 is walk and 1 is run; the pose is set only when not
                        // already playing, so the clip does not restart.
                        int idx = run ? 1 : 0;
                        if (!IsAnimation("Walking", idx))
                        {
                            SetAnimation("Walking", idx);
                        }
                    }

                    float navSpeed = run ? actorSettings.movementRunSpeed : actorSettings.movementWalkSpeed;
                    navigationController.NavigateTo(path, navSpeed, priorityDelta, areaMask);

                    // Optional turn on the spot toward the first steering target, with agent
                    // rotation suspended during the tween. Example: a speed of 360 and an offset
                    // of 90 degrees give 0.25 seconds.
                    if (actorSettings.moveStartRotationSpeed > 0.0f)
                    {
                        Vector3 targetDir = (navMeshAgent.steeringTarget - transform.position).normalized;
                        // Flattened so the turn is yaw only.
                        targetDir.y = 0.0f;
                        if (targetDir != Vector3.zero)
                        {
                            Quaternion targetRotation = Quaternion.LookRotation(targetDir);
                            float angleOffset = Quaternion.Angle(targetRotation, transform.rotation);
                            if (angleOffset > 0.0f)
                            {
                                navMeshAgent.updateRotation = false;
                                float rotationTime = (1.0f / actorSettings.moveStartRotationSpeed) * angleOffset;

                                int tweenId = LeanTween.rotate(gameObject, targetRotation.eulerAngles, rotationTime).id;
                                yield return new WaitWhile(() => LeanTween.isTweening(tweenId));
                                navMeshAgent.updateRotation = true;
                            }
                        }
                    }
                }
                else if (navigationController.enabled)
                {
                    // No new path was started but a movement is still running, so this caller is
                    // answered when that movement ends.
                    this.onMovementComplete = onMovementComplete;
                }
                else
                {
                    // No navigation is active, so the caller is told at once that it arrived.
                    this.onMovementComplete = null;
                    if (onMovementComplete != null) onMovementComplete(id, true);
                }
            }
        }

        /// <summary>
        /// Halts navigation if it is running. It then sets IdlePassive for queued characters or
        /// when asked, IdleComplete otherwise, and waits out the animator transition before
        /// publishing the position.
        /// </summary>
        private IEnumerator StopMovementJob(bool idlePassive = false)
        {
            yield return null;

            if (navMeshAgent != null && navigationController != null && navigationController.enabled)
            {
                navigationController.StopMovement();
            }

            if (animator != null)
            {
                SetAnimation((idlePassive || personInfo.state == Data.Person.PersonState.InQueue) ? "IdlePassive" : "IdleComplete", -1);
                yield return new WaitUntil(() => !animator.IsInTransition(0));
            }

            NotifyPositionUpdate();
        }

        /// <summary>
        /// Queued from OnNavigationComplete. If the controller is enabled again when this runs, the
        /// job ends without touching animation or publishing position.
        /// </summary>
        private IEnumerator MovementCompleteJob(bool idlePassive = false)
        {
            yield return null;

            if (navigationController != null)
            {
                if (navigationController.enabled)
                {
                    yield break;
                }

                if (animator != null)
                {
                    SetAnimation((idlePassive || personInfo.state == Data.Person.PersonState.InQueue) ? "IdlePassive" : "IdleComplete", -1);
                    yield return new WaitUntil(() => !animator.IsInTransition(0));
                }

                NotifyPositionUpdate();
            }
        }

        /// <summary>
        /// Applies only while navigation is running. The walk clip is switched only in the Walking
        /// category, so a walking pose never replaces another pose.
        /// </summary>
        private IEnumerator ChangeMovementModeJob(bool run)
        {
            yield return null;

            if (navMeshAgent != null && navigationController != null && navigationController.enabled)
            {
                if (animator != null && IsAnimation("Walking"))
                {
                    int idx = run ? 1 : 0;
                    SetAnimation("Walking", idx);
                }

                float navSpeed = run ? actorSettings.movementRunSpeed : actorSettings.movementWalkSpeed;
                navigationController.SetSpeed(navSpeed);
            }
        }

        /// <summary>
        /// Plays the Social clip whose selector equals the animation id. loopCount 0 ends on the
        /// first completion event, and a positive count ends when the reported loop reaches it; the
        /// actor then returns to IdleComplete and calls onComplete. With a negative count or no
        /// router, the emote keeps playing and onComplete is not called.
        /// </summary>
        private IEnumerator PlayEmoteAnimationJob(Data.Person.AnimationSocial animationId, int loopCount, Action onComplete)
        {
            yield return null;

            if (animator != null)
            {
                int animationCategoryIdx = SetAnimation("Social", (int)animationId);
                yield return new WaitUntil(() => !animator.IsInTransition(0)); // the animator has to properly transition to the animation otherwise we might wait for the current animation completion instead

                if (animationCompleteRouter != null && loopCount >= 0)
                {
                    bool finished = false;
                    UnityAction<int> onAnimationComplete = null;
                    // The listener only sets a flag; the job waits on it and then removes the
                    // listener, so the handler is gone once the emote ends.
                    animationCompleteRouter.animationCompleteEvent.AddListener(onAnimationComplete = (currentLoop) =>
                    {
                        if (loopCount == 0 || currentLoop >= loopCount)
                            finished = true;
                    });
                    yield return new WaitUntil(() => finished);

                    animationCompleteRouter.animationCompleteEvent.RemoveListener(onAnimationComplete);
                    SetAnimation("IdleComplete", -1);
                    yield return new WaitUntil(() => !animator.IsInTransition(0)); // the animator has to properly transition to the animation otherwise we might wait for the current animation completion instead

                    if (onComplete != null)
                        onComplete();
                }
            }
            else
            {
                // Without an animator there is nothing to play, so completion is reported at once.
                if (onComplete != null)
                    onComplete();
            }
        }

        private void OnNavigationUpdate()
        {
            NotifyPositionUpdate();
        }

        /// <summary>
        /// The callback is taken and cleared first so it fires once per movement.
        /// MovementCompleteJob is queued before the callback runs, so any job the callback queues
        /// comes after the idle change.
        /// </summary>
        private void OnNavigationComplete(bool result)
        {
            Action<int, bool> memberOnMovementComplete = this.onMovementComplete;
            this.onMovementComplete = null;
            QueueJob(MovementCompleteJob());
            if (memberOnMovementComplete != null) memberOnMovementComplete(id, result);
        }

        /// <summary>
        /// Takes a cursor from the shared provider only when none is held, parents it with its
        /// local offset kept, and shows it. A null cursor leaves the actor without one.
        /// </summary>
        private void ShowSelectionCursor()
        {
            if (assignedCursor == null)
            {
                GameObject cursor = ((ICharacterActorSharedDataProvider)sharedDataProvider).GetCursorObject(cursorType);

                if (cursor != null)
                {
                    cursor.transform.SetParent(transform, false);

                    cursor.SetActive(true);

                    assignedCursor = cursor;
                }
            }
        }

        /// <summary>
        /// Skipped when there are no subscribers. Position is converted from the local position in
        /// the room with rounding, and rotation is the local yaw in degrees.
        /// </summary>
        private void NotifyPositionUpdate()
        {
            if (onCharacterActorPositionUpdated != null)
            {
                Data.Room.RoomCoordinates roomCoords = roomConductor.coordsMapper.ConvertPositionToRoomCoordinatesRounded(transform.localPosition);
                float roomRotation = transform.localRotation.eulerAngles.y;
                onCharacterActorPositionUpdated(id, roomCoords, roomRotation);
            }
        }

        /// <summary>
        /// Transfer areas for queued, checking-in and leaving people; normal walking areas for
        /// every other state.
        /// </summary>
        private int SelectNavMeshAgentAreaMask()
        {
            return (personInfo.state == Data.Person.PersonState.InQueue
                || personInfo.state == Data.Person.PersonState.WaitingForCheckIn
                || personInfo.state == Data.Person.PersonState.Leaving)
                ? runtimeCharacterSetupData.transferAreaMask
                : runtimeCharacterSetupData.normalWalkAreaMask;
        }

        /// <summary>
        /// Returns the cursor to the parent RememberParent recorded and hides it. Clearing the
        /// reference makes the next ShowSelectionCursor fetch a cursor again.
        /// </summary>
        private void HideSelectionCursor()
        {
            if (assignedCursor != null)
            {
                RememberParent rememberParent = assignedCursor.GetComponent<RememberParent>();
                if (rememberParent != null)
                    rememberParent.ResetParent(false);
                assignedCursor.SetActive(false);
                assignedCursor = null;
            }
        }

        /// <summary>
        /// Turns to face a point on the horizontal plane. With a positive speed the turn is queued
        /// as a LookAtJob lasting the angle divided by the speed; for example, 90 degrees at 180
        /// takes 0.5 seconds. A non-positive speed snaps at once. onComplete runs immediately when
        /// the point is straight above or below, and is not called on a snap or when already facing
        /// the point.
        /// </summary>
        private void DoLookAt(Vector3 worldLookAtPosition, float rotationSpeed, Action onComplete = null)
        {
            Vector3 direction = worldLookAtPosition - transform.position;
            direction.y = 0.0f;
            if(direction != Vector3.zero)
            {
                direction.Normalize();
                Quaternion targetRotation = Quaternion.LookRotation(direction);

                if (rotationSpeed > 0.0f)
                {
                    float angleOffset = Quaternion.Angle(targetRotation, transform.rotation);
                    if (angleOffset > 0.0f)
                    {
                        float rotationTime = (1.0f / rotationSpeed) * angleOffset;

                        QueueJob(LookAtJob(rotationTime, targetRotation.eulerAngles, onComplete));
                    }
                }
                else
                {
                    transform.rotation = targetRotation;
                }
            }
            else
            {
                if (onComplete != null) onComplete();
            }
        }

        /// <summary>
        /// Creates one renderer object per variation of a part under characterActorObject, with
        /// only activeVariationIdx active. The mesh comes from partSets[variation][meshIdx], the
        /// material from baseMaterials by race and the cloth texture from partTextures by
        /// clothesIdx. An out-of-range meshIdx logs and returns null for the whole part, and a part
        /// with no variations returns null.
        /// </summary>
        private static GameObject[] SetupCharacterBodyPartVariationsList(
            GameObject characterActorObject,
            Actors.Setup.CharacterSetupData csd, ref Actors.Setup.RuntimeCharacterSetupData rcsd,
            Data.Person.PersonAppearance appearance,
            Data.Person.PersonAppearance.BodyPart.PartType partType,
            MaterialPropertyBlock commonMaterialPropertyBlock,
            string[] variationNames, int activeVariationIdx)
        {
            Actors.Setup.RuntimeCharacterSetupData.RuntimeBodyPartData bp = rcsd.bodyParts[(int)partType];
            Actors.Setup.CharacterSetupData.BodyPart bpd = csd.bodyParts[(int)partType];

            Data.Person.PersonAppearance.BodyPart bodyPart = appearance.bodyParts[(int)partType];

            // the number of mood variation is the most important factor because it determines if we want to show mood variations at all
            int variationCount = bp.partSets.Length;
            if (variationCount > 0)
            {
                GameObject[] partVariations = new GameObject[variationCount];
                for (int variationIdx = 0; variationIdx < variationCount; ++variationIdx)
                {
                    // Checked per variation because each variation's mesh set can have its own
                    // length.
                    if (bodyPart.meshIdx < 0 || bodyPart.meshIdx >= bp.partSets[variationIdx].Length)
                    {
                        Debug.LogError(string.Format("Mesh idx {0} is out of range (size: {1}).", bodyPart.meshIdx, bp.partSets[variationIdx].Length));
                        return null;
                    }

                    GameObject meshPrefabVariation = bp.partSets[variationIdx][bodyPart.meshIdx];
                    // A null prefab slot leaves that variation null, and the reselect loops skip
                    // it.
                    if (meshPrefabVariation != null)
                    {
                        Material material = null;

                        // Materials are replaced only when both textures and base materials exist;
                        // otherwise the prefab's material is kept. The block is cleared before it
                        // is refilled so a texture from the previous part does not carry over.
                        if (bp.partTextures != null && bp.partTextures.Length > 0 && bpd.baseMaterials != null && bpd.baseMaterials.Length > 0)
                        {
                            commonMaterialPropertyBlock.Clear();
                            material = bpd.baseMaterials[(int)appearance.race];
                            // A clothesIdx at or past the texture count keeps the base material
                            // without a cloth texture.
                            if (bp.partTextures != null && bodyPart.clothesIdx < bp.partTextures.Length)
                            {
                                Texture2D fabricTexture = bp.partTextures[bodyPart.clothesIdx];
                                if (fabricTexture != null)
                                {
                                    commonMaterialPropertyBlock.SetTexture(bpd.clothMaterialParameterName, fabricTexture);
                                }

                            }
                        }

                        GameObject partVariation = SetupCharacterBodyPart(characterActorObject, meshPrefabVariation, material, commonMaterialPropertyBlock, partType.ToString() + variationNames[variationIdx], variationIdx == activeVariationIdx);
                        partVariations[variationIdx] = partVariation;
                    }   
                }
                return partVariations;
            }

            return null;
        }

        /// <summary>
        /// Repaints an existing part with the current race material and cloth texture. When no
        /// material is chosen, the renderer is left unchanged.
        /// </summary>
        private void UpdateBodyPartVariation(GameObject variation, Data.Person.PersonAppearance.BodyPart.PartType bodyPartType)
        {
            Actors.Setup.RuntimeCharacterSetupData.RuntimeBodyPartData bp = runtimeCharacterSetupData.bodyParts[(int)bodyPartType];
            Actors.Setup.CharacterSetupData.BodyPart bpd = characterSetupData.bodyParts[(int)bodyPartType];

            Data.Person.PersonAppearance.BodyPart bodyPart = personInfo.appearance.bodyParts[(int)bodyPartType];

            {
                Material material = null;

                if (bp.partTextures != null && bp.partTextures.Length > 0 && bpd.baseMaterials != null && bpd.baseMaterials.Length > 0)
                {
                    commonMaterialPropertyBlock.Clear();
                    material = bpd.baseMaterials[(int)personInfo.appearance.race];
                    if (bp.partTextures != null && bodyPart.clothesIdx < bp.partTextures.Length)
                    {
                        Texture2D fabricTexture = bp.partTextures[bodyPart.clothesIdx];
                        if (fabricTexture != null)
                        {
                            commonMaterialPropertyBlock.SetTexture(bpd.clothMaterialParameterName, fabricTexture);
                        }

                    }
                }

                if (material != null)
                {
                    SkinnedMeshRenderer renderer = variation.GetComponent<SkinnedMeshRenderer>();
                    if (renderer != null)
                    {
                        renderer.sharedMaterial = material;
                        renderer.SetPropertyBlock(commonMaterialPropertyBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new object with its own SkinnedMeshRenderer sharing the prefab's mesh and
        /// bounds, rather than instantiating the prefab. A non-null material overrides the prefab's
        /// shared material. If the prefab has no SkinnedMeshRenderer, the object is destroyed and
        /// null is returned.
        /// </summary>
        private static GameObject SetupCharacterBodyPart(
            GameObject characterActorObject,
            GameObject partPrefab,
            Material material,
            MaterialPropertyBlock customMaterialPropertyBlock,
            string partName,
            bool active)
        {
            if (characterActorObject != null && partPrefab != null)
            {
                GameObject newPartObject = new GameObject();
                if (newPartObject != null)
                {
                    newPartObject.name = partPrefab.name;
                    newPartObject.transform.localPosition = Vector3.zero;

                    SkinnedMeshRenderer partSmr = partPrefab.GetComponent<SkinnedMeshRenderer>();
                    if (partSmr != null)
                    {
                        Mesh mesh = partSmr.sharedMesh;

                        var customSmr = newPartObject.AddComponent<SkinnedMeshRenderer>();

                        customSmr.sharedMesh = mesh;
                        customSmr.sharedMaterial = (material != null) ? material : partSmr.sharedMaterial;
                        customSmr.localBounds = partSmr.localBounds;

                        if (customMaterialPropertyBlock != null)
                            customSmr.SetPropertyBlock(customMaterialPropertyBlock);

                        // Activation is set before parenting, and the local pose is kept, so the
                        // part sits at the actor's origin.
                        newPartObject.SetActive(active);
                        newPartObject.transform.SetParent(characterActorObject.transform, false);
                        return newPartObject;
                    }
                    else
                    {
                        GameObject.Destroy(newPartObject);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The compiler drops calls to these overloads unless UNITY_EDITOR is defined.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void DebugLogIfSelectedInEditor(string label)
        {
        }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void DebugLogIfSelectedInEditor(string label, string format, params object[] args)
        {
        }
    }
}
