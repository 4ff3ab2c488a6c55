// Stands in for the Unity engine: UnityEngine.Camera (no rendering; screen/world mapping as plain math).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        /// <summary>
        /// Both sizes are always the whole screen here, because this stub has no viewport rect;
        /// Unity's pixelWidth and pixelHeight follow the camera's rect.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float HalfHeightAt(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var halfH = HalfHeightAt(position.z);
            var halfW = halfH * pixelWidth / pixelHeight;
            var local = new Vector3((position.x / pixelWidth * 2f - 1f) * halfW, (position.y / pixelHeight * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

    }
}
