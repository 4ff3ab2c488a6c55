/*
 * Gives the world position of a followed transform plus a fixed offset, which is two units up by
 * default.
 */
using UnityEngine;

namespace View.UI.OverheadUI
{
    /// <summary>
    /// Follows an object, offset upward; invalid once the object is destroyed.
    /// </summary>
    public class TransformWorldPositionProvider : IWorldPositionProvider
    {
        private readonly Transform target;
        private readonly Vector3 offset;

        public TransformWorldPositionProvider(Transform target) : this(target, new Vector3(0.0f, 2.0f, 0.0f))
        {
        }

        public TransformWorldPositionProvider(Transform target, Vector3 offset)
        {
            this.target = target;
            this.offset = offset;
        }

        /// <summary>
        /// With a destroyed target this yields the offset alone, e.g. (0, 2, 0) measured from the
        /// world origin.
        /// </summary>
        public Vector3 worldPosition { get { return target != null ? target.position + offset : offset; } }
        public bool isValid { get { return target != null; } }
    }
}
