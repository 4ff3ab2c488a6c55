using UnityEngine;

namespace View.Actors
{
    /// <summary>
    /// A piece of equipment in the scene that characters approach, use and leave.
    /// </summary>
    public interface IEquipmentActor
    {
        GameObject gameObject { get; }
        Vector3 position { get; }
        Data.Estate.Info.IEquipmentInfo equipmentInfo { get; }

        NavigationPoint GetClosestApproachingPoint(Vector3 fromPosition, int tier);
        NavigationPoint StartUsingEquipment(Transform user, int tier);
        void StopUsingEquipment();
        NavigationPoint GetLeavingPoint(Vector3 fromPosition);
    }
}
