using UnityEngine;

namespace View.UI
{
    /// <summary>
    /// The camera that draws the overhead and drag-and-drop UI; the scene holds one.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    [DisallowMultipleComponent]
    public class OverheadUICam : MonoBehaviour
    {
        public static Camera cam { get; private set; }

        private void Awake()
        {
            cam = GetComponent<Camera>();
        }

        private void OnDestroy()
        {
            if (cam == GetComponent<Camera>())
                cam = null;
        }
    }
}
