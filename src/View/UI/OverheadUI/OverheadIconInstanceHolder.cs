using System;
using UnityEngine;

namespace View.UI.OverheadUI
{
    /// <summary>
    /// An overhead icon created from a prefab: its OverheadUIIcon and the object.
    /// </summary>
    public abstract class OverheadIconInstanceHolder
    {
        public OverheadUIIcon icon { get; protected set; }
        public GameObject gameObject { get; protected set; }

        public void Destroy()
        {
            if (gameObject != null)
                UnityEngine.Object.Destroy(gameObject);
            gameObject = null;
            icon = null;
        }

        /// <summary>
        /// Without a parent the icon goes under the GUI root's overhead layer.
        /// </summary>
        protected static Transform DefaultParent(Transform parent)
        {
            if (parent != null)
                return parent;
            GUIRoot root = GUIRoot.instance;
            if (root != null)
                return root.overheadUIRoot != null ? root.overheadUIRoot.transform : root.transform;
            return null;
        }
    }

    /// <summary>
    /// Typed holder: instance is the prefab's component of type T on the created icon.
    /// </summary>
    [Serializable]
    public class OverheadIconInstanceHolder<T> : OverheadIconInstanceHolder where T : Component
    {
        public T prefab;

        public T instance { get; private set; }

        public OverheadIconInstanceHolder()
        {
        }

        public OverheadIconInstanceHolder(T prefab, Transform parent = null, bool visible = true)
        {
            this.prefab = prefab;
            Instantiate(parent, visible);
        }

        public void Instantiate(Transform parent, bool visible)
        {
            Destroy();
            if (prefab == null)
                return;

            instance = UnityEngine.Object.Instantiate(prefab);
            gameObject = instance.gameObject;
            Transform p = DefaultParent(parent);
            if (p != null)
                gameObject.transform.SetParent(p, false);
            icon = gameObject.GetComponent<OverheadUIIcon>();
            if (icon == null)
                icon = gameObject.AddComponent<OverheadUIIcon>();
            icon.visible = visible;
        }
    }
}
