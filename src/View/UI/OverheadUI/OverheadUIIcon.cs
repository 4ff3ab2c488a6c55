using UnityEngine;

namespace View.UI.OverheadUI
{
    /// <summary>
    /// Keeps an overhead icon (on the world-space overhead canvas) at its world position every
    /// frame. A front icon is drawn above its siblings; an auto-hide delay of zero or more hides
    /// the icon that long after it is shown.
    /// </summary>
    [DisallowMultipleComponent]
    public class OverheadUIIcon : MonoBehaviour
    {
        public float autoHideDelay = -1.0f;

        public IWorldPositionProvider worldPositionProvider;
        public object owner;

        private bool frontIconValue;
        private bool visibleValue = true;
        private float shownTime;

        public bool frontIcon
        {
            get { return frontIconValue; }
            set
            {
                frontIconValue = value;
                if (value)
                    transform.SetAsLastSibling();
            }
        }

        public bool visible
        {
            get { return visibleValue; }
            set
            {
                visibleValue = value;
                shownTime = Time.time;
                UpdatePlacement();
            }
        }

        private void LateUpdate()
        {
            if (visibleValue && autoHideDelay >= 0.0f && Time.time - shownTime >= autoHideDelay)
                visibleValue = false;
            UpdatePlacement();
        }

        private void UpdatePlacement()
        {
            bool show = visibleValue && (worldPositionProvider == null || worldPositionProvider.isValid);
            if (show && worldPositionProvider != null)
                transform.position = worldPositionProvider.worldPosition;

            // The icon object is switched off only through its content, so LateUpdate keeps
            // running on it.
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.activeSelf != show)
                    child.SetActive(show);
            }
        }
    }
}
