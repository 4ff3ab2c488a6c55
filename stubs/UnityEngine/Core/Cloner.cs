// Stands in for the Unity engine: the copy behind Object.Instantiate (serialized fields, references inside the copy remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, KeyValuePair<Vector3, Quaternion>? placement)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var component = original as Component;
            var go = component != null ? component.gameObject : original as GameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = Build(go, map);
            root.name = go.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            var t = root.transform;
            if (placement.HasValue)
            {
                t.SetParentQuiet(parent);
                t.position = placement.Value.Key;
                t.rotation = placement.Value.Value;
            }
            else if (parent == null)
            {
                t.position = go.transform.position;
                t.rotation = go.transform.rotation;
            }
            else
            {
                t.SetParentQuiet(parent);
                if (worldPositionStays)
                {
                    t.position = go.transform.position;
                    t.rotation = go.transform.rotation;
                }
            }
            Lifecycle.Refresh(root);
            return component != null ? map[component] : root;
        }

        static GameObject Build(GameObject source, Dictionary<Object, Object> map)
        {
            var st = source.transform;
            var t = (Transform)Activator.CreateInstance(st.GetType(), true);
            t.CopyFrom(st);
            var copy = new GameObject(source.name, t);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.selfActive = source.selfActive;
            map[source] = copy;
            map[st] = t;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                if (c is Behaviour b)
                    ((Behaviour)cc).SetEnabledQuiet(b.enabled);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var ch in st.children)
            {
                var cg = Build(ch.go, map);
                cg.transform.parentT = t;
                t.children.Add(cg.transform);
            }
            return copy;
        }

        static bool IsEngineType(Type t)
        {
            return t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine."));
        }

        static readonly object Skip = new object();

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject))
                    continue;
                var engine = IsEngineType(type);
                foreach (var f in type.GetFields(Fields))
                {
                    if (HoldsDelegates(f.FieldType) || !engine && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                        continue;
                    var value = CopyValue(f.GetValue(source), map, engine);
                    if (value != Skip)
                        f.SetValue(target, value);
                }
            }
        }

        static bool HoldsDelegates(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return HoldsDelegates(t.GetElementType());
            return t.IsGenericType && Array.Exists(t.GetGenericArguments(), HoldsDelegates);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool engine)
        {
            // A null field stays null in the copy, unlike Unity's serializer, which gives the copy
            // a new default instance when the null field's type is a custom [Serializable] class.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            var type = value.GetType();
            // Any struct value is copied as it stands here, including a custom struct not marked
            // [Serializable]; Unity's serializer does not copy such a struct, so in Unity the
            // field keeps the value the new instance starts with.
            if (type.IsValueType)
                return value;
            // Arrays and lists are copied element by element even when their elements are
            // themselves arrays or lists, unlike Unity's serializer, which does not support such
            // nested containers and leaves those fields uncopied.
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    var item = CopyValue(array.GetValue(i), map, engine);
                    copy.SetValue(item == Skip ? null : item, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                {
                    var item = CopyValue(element, map, engine);
                    list.Add(item == Skip ? null : item);
                }
                return list;
            }
            if (engine && value is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict)
                    copy[e.Key] = e.Value;
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return engine ? value : Skip;
        }
    }
}
