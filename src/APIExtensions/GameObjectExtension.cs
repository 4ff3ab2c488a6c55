using UnityEngine;

namespace APIExtensions
{
    /// <summary>
    /// Lookups of components by game object name.
    /// </summary>
    public static class GameObjectExtension
    {
        /// <summary>
        /// Finds the active game object with the given name and returns its component of type T, or
        /// null when there is no such object or it has no such component.
        /// </summary>
        public static T FindComponent<T>(string gameObjectName)
        {
            GameObject go = GameObject.Find(gameObjectName);
            return go != null ? go.GetComponent<T>() : default(T);
        }

        /// <summary>
        /// Returns the component of type T on the object itself, or else on its descendant with the
        /// given name (null when neither has one).
        /// </summary>
        public static T GetComponentInSelfOrChild<T>(this GameObject gameObject, string childName)
        {
            T component = gameObject.GetComponent<T>();
            if (component != null)
                return component;
            Transform child = FindDescendant(gameObject.transform, childName);
            return child != null ? child.GetComponent<T>() : default(T);
        }

        private static Transform FindDescendant(Transform parent, string name)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                    return child;
                Transform found = FindDescendant(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
