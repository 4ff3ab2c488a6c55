using UnityEngine;

namespace View.UI.OverheadUI
{
    /// <summary>
    /// A position that does not move (an attachment point on a building).
    /// </summary>
    public class FixedWorldPositionProvider : IWorldPositionProvider
    {
        public Vector3 worldPosition { get; private set; }
        public bool isValid { get; set; }

        public FixedWorldPositionProvider(Vector3 worldPosition, bool isValid)
        {
            this.worldPosition = worldPosition;
            this.isValid = isValid;
        }
    }
}
