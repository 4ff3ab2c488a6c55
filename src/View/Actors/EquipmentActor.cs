/*
 * Tracks where a character stands around one piece of equipment. Init stores the equipment's info,
 * which click reports need for the id. A character is sent to GetClosestApproachingPoint, then
 * StartUsingEquipment records it and its tier and returns the working pose. StopUsingEquipment and
 * GetLeavingPoint end the use. GetLeavingPoint relies on the tier from the last
 * StartUsingEquipment, which StopUsingEquipment does not clear.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace View.Actors
{
    /// <summary>
    /// A piece of equipment in a room. Per exercise tier it has the points a character walks to
    /// and the working pose it takes; a character leaves through the approach point closest to it.
    /// </summary>
    [DisallowMultipleComponent]
    public class EquipmentActor : MonoBehaviour, IEquipmentActor, IPointerClickHandler
    {
        [Serializable]
        public class TierPoints
        {
            public Transform[] approachPoints;
            public Transform workingPoint;
        }

        /// <summary>Indexed by tier; a tier past the end uses the last entry.</summary>
        public TierPoints[] tiers;
        public float workingMovementTransitionTime = 0.3f;
        public float workingRotationTransitionTime = 0.3f;
        public float leavingTransitionTime = 0.3f;

        public Data.Estate.Info.IEquipmentInfo equipmentInfo { get; private set; }
        public Vector3 position { get { return transform.position; } }
        public Transform user { get; private set; }
        /// <summary>A click on placed equipment, with the equipment's id.</summary>
        public readonly UnityEngine.Events.UnityEvent<int, PointerEventData> pointerClickEvent = new Core.Actor<int>.PointerClickEvent();

        private int userTier;

        public void Init(Data.Estate.Info.IEquipmentInfo equipmentInfo)
        {
            this.equipmentInfo = equipmentInfo;
        }

        public NavigationPoint GetClosestApproachingPoint(Vector3 fromPosition, int tier)
        {
            Transform point = ClosestApproachPoint(fromPosition, tier);
            // Both transition times are zero, so by NavigationPoint's rule the character snaps to
            // this pose rather than tweening.
            return new NavigationPoint(point.position, point.rotation, 0.0f, 0.0f);
        }

        public NavigationPoint StartUsingEquipment(Transform user, int tier)
        {
            this.user = user;
            // Kept so the leaving point is picked from the same tier's approach points.
            userTier = tier;
            TierPoints points = GetTier(tier);
            // Falls back to the equipment's own pose when there are no tiers or the tier has no
            // working point.
            Transform working = (points != null && points.workingPoint != null) ? points.workingPoint : transform;
            return new NavigationPoint(working.position, working.rotation, workingMovementTransitionTime, workingRotationTransitionTime);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks that arrive before Init are dropped.
            if (equipmentInfo != null)
                pointerClickEvent.Invoke(equipmentInfo.id, eventData);
        }

        public void StopUsingEquipment()
        {
            // userTier is left as it was.
            user = null;
        }

        public NavigationPoint GetLeavingPoint(Vector3 fromPosition)
        {
            // Before any StartUsingEquipment call, userTier is 0, so the first tier's points are
            // used.
            Transform point = ClosestApproachPoint(fromPosition, userTier);
            return new NavigationPoint(point.position, point.rotation, leavingTransitionTime, leavingTransitionTime);
        }

        private TierPoints GetTier(int tier)
        {
            if (tiers == null || tiers.Length == 0)
                return null;
            // For example, with three tiers, tier 5 uses index 2 and tier -1 uses index 0.
            return tiers[Mathf.Clamp(tier, 0, tiers.Length - 1)];
        }

        /// <summary>
        /// The equipment's own position when the tier has no approach points.
        /// </summary>
        private Transform ClosestApproachPoint(Vector3 fromPosition, int tier)
        {
            TierPoints points = GetTier(tier);
            // Starting from the equipment itself covers an empty list and a list of only null
            // entries.
            Transform best = transform;
            float bestDistance = float.MaxValue;
            if (points != null && points.approachPoints != null)
            {
                foreach (var point in points.approachPoints)
                {
                    if (point == null)
                        continue;
                    // Squared distance orders points the same as distance without a square root.
                    // Because the test is strict, a tie keeps the earlier point.
                    float distance = (point.position - fromPosition).sqrMagnitude;
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = point;
                    }
                }
            }
            return best;
        }
    }
}
