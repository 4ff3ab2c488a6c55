// Stands in for the Unity engine: UnityEngine.GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        string goName;

        /// <summary>
        /// A plain field here, so any string is accepted; Unity's tag setter throws for a tag that
        /// is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is stored here; Unity's layer setter accepts only 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            goName = name;
            var rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            var t = rect ? new RectTransform() : new Transform();
            t.go = this;
            this.components.Add(t);
            EngineHost.AddObject(this);
            foreach (var type in components)
                if (type != typeof(Transform) && type != typeof(RectTransform))
                    AddComponent(type);
        }

        internal GameObject(string name, Transform t)
        {
            goName = name;
            t.go = this;
            components.Add(t);
            EngineHost.AddObject(this);
        }

        internal override string GetName()
        {
            return goName ?? string.Empty;
        }

        internal override void SetName(string value)
        {
            goName = value;
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT)
                    if (!t.go.selfActive || t.go.isAsset || t.go.destroyed)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value)
                return;
            selfActive = value;
            Lifecycle.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            if (componentType == typeof(RectTransform))
                return transform is RectTransform ? transform : ReplaceTransform();
            if (componentType == typeof(Transform))
                return transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            Lifecycle.Refresh(c);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform();
            rt.go = this;
            rt.CopyFrom(old);
            rt.parentT = old.parentT;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children)
                ch.parentT = rt;
            if (old.parentT != null)
                old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            old.destroyed = true;
            components[0] = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            Collect(this, typeof(T), false, true, false, result);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, typeof(T), true, includeInactive, true, result);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, typeof(T), true, includeInactive, false, result);
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy)
                    continue;
                var c = t.go.GetComponent(typeof(T));
                if (c != null)
                    return (T)(object)c;
            }
            return default(T);
        }

        static void Collect<T>(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var c in go.components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    result.Add((T)(object)c);
                    if (firstOnly)
                        return;
                }
            }
            if (!children)
                return;
            foreach (var ch in go.transform.children.ToArray())
            {
                Collect(ch.go, type, true, includeInactive, firstOnly, result);
                if (firstOnly && result.Count > 0)
                    return;
            }
        }

        public static GameObject Find(string name)
        {
            // Only whole-name matches are found here, whereas Unity's Find treats a name
            // containing '/' as a path through the hierarchy.
            foreach (var go in EngineHost.SceneObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineHost.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            // A tag that no object carries just gives an empty array in this stub; Unity throws a
            // UnityException when the tag is not defined in the project.
            foreach (var go in EngineHost.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy)
                    result.Add(go);
            return result.ToArray();
        }

        internal override void DestroyNow()
        {
            Lifecycle.DestroyGameObject(this);
        }
    }
}
