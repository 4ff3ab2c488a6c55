// Stands in for the Unity engine: sends the script messages (Awake, OnEnable, Start, Update, ...) found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<string, Dictionary<Type, MethodInfo>> cache = new Dictionary<string, Dictionary<Type, MethodInfo>>();

        static MethodInfo Find(Type type, string message)
        {
            Dictionary<Type, MethodInfo> byType;
            if (!cache.TryGetValue(message, out byType))
                cache[message] = byType = new Dictionary<Type, MethodInfo>();
            MethodInfo m;
            if (byType.TryGetValue(type, out m))
                return m;
            // The search walks base classes only while they are in the target's own assembly, so a
            // message method declared only in a base class from another assembly is never sent,
            // while Unity also calls such inherited methods.
            for (var t = type; m == null && t != null && t.Assembly == type.Assembly && t != typeof(Object); t = t.BaseType)
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == message && candidate.GetParameters().Length == 0)
                    {
                        m = candidate;
                        break;
                    }
            byType[type] = m;
            return m;
        }

        internal static void Send(object target, string message)
        {
            var m = Find(target.GetType(), message);
            if (m == null)
                return;
            object result;
            try
            {
                result = m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            // Any message that returns an IEnumerator is started as a coroutine here, Awake and
            // OnEnable included, while Unity allows this for Start but not for Awake or OnEnable.
            var routine = result as IEnumerator;
            if (routine != null && target is MonoBehaviour mb)
                mb.StartCoroutine(routine);
        }

        internal static void Refresh(GameObject go)
        {
            if (go == null || go.destroyed)
                return;
            var active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
                Refresh(c, active);
            foreach (var ch in go.transform.children.ToArray())
                Refresh(ch.go);
        }

        internal static void Refresh(Component c)
        {
            Refresh(c, c.go.activeInHierarchy);
        }

        static void Refresh(Component c, bool active)
        {
            if (c.destroyed || c.go != null && c.go.components.IndexOf(c) < 0)
                return;
            if (active)
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    EngineHost.AddComponent(c);
                    Send(c, "Awake");
                }
                if (c.IsEnabled && !c.enabledNotified && c.go.activeInHierarchy && !c.destroyed)
                {
                    c.enabledNotified = true;
                    Send(c, "OnEnable");
                }
            }
            else if (c.enabledNotified)
            {
                c.enabledNotified = false;
                (c as MonoBehaviour)?.StopAllCoroutines();
                Send(c, "OnDisable");
            }
            if (active && !c.IsEnabled && c.enabledNotified)
            {
                c.enabledNotified = false;
                Send(c, "OnDisable");
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c.enabledNotified)
            {
                c.enabledNotified = false;
                Send(c, "OnDisable");
            }
            (c as MonoBehaviour)?.StopAllCoroutines();
            if (c.awoken)
                Send(c, "OnDestroy");
            c.destroyed = true;
            c.go.components.Remove(c);
            EngineHost.RemoveComponent(c);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
                return;
            var t = go.transform;
            if (t.parentT != null)
                t.parentT.children.Remove(t);
            Destroy(go, t);
        }

        static void Destroy(GameObject go, Transform t)
        {
            foreach (var c in go.components.ToArray())
                if (!(c is Transform))
                    DestroyComponent(c);
            foreach (var ch in t.children.ToArray())
                Destroy(ch.go, ch);
            t.destroyed = true;
            go.destroyed = true;
            EngineHost.RemoveObject(go);
        }
    }
}
