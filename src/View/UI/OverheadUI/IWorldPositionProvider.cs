using UnityEngine;

namespace View.UI.OverheadUI
{
    /// <summary>
    /// Where an overhead icon hangs in the world; an invalid provider hides the icon.
    /// </summary>
    public interface IWorldPositionProvider
    {
        Vector3 worldPosition { get; }
        bool isValid { get; }
    }
}
