// Stands in for the Unity engine: UnityEngine.RectTransformUtility.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (cam == null)
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            else
            {
                var depth = Vector3.Dot(rect.position - cam.transform.position, cam.transform.forward);
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            }
            localPoint = rect.InverseTransformPoint(world);
            // Always true here, while Unity returns false when the screen ray misses the rect's
            // plane.
            return true;
        }
    }
}
