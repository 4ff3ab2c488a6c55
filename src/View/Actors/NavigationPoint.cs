using UnityEngine;

namespace View.Actors
{
    /// <summary>
    /// A pose to reach. A transition time above zero tweens that axis, zero snaps it and below
    /// zero leaves it as it is.
    /// </summary>
    public struct NavigationPoint
    {
        public Vector3 position;
        public Quaternion rotation;
        public float movementTransitionTime;
        public float rotationTransitionTime;

        public NavigationPoint(Vector3 position, Quaternion rotation, float movementTransitionTime, float rotationTransitionTime)
        {
            this.position = position;
            this.rotation = rotation;
            this.movementTransitionTime = movementTransitionTime;
            this.rotationTransitionTime = rotationTransitionTime;
        }
    }
}
