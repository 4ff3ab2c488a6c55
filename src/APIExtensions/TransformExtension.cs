using UnityEngine;

namespace APIExtensions
{
    public static class TransformExtension
    {
        /// <summary>
        /// Puts the transform's game object and all of its descendants on the given layer.
        /// </summary>
        public static void SetLayerRecursive(this Transform transform, int layer)
        {
            transform.gameObject.layer = layer;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).SetLayerRecursive(layer);
            }
        }
    }
}
