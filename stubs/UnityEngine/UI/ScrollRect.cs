// Stands in for the Unity engine (UnityEngine.UI): a scroll view holding its content and normalized scroll positions (0..1).
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
        public bool vertical { get; set; } = true;
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1.0f;
    }
}
