// Stand-in for the engine's Object.Instantiate: clones a GameObject tree with its components, copying
// the serialized fields (public or [SerializeField]) and pointing references inside the tree at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies a GameObject tree in two passes. CloneTree first builds every object and
    /// an empty component of each type, and fills a map from each original to its clone. CopyFields
    /// then fills each component's fields through that map, so references into the tree point at
    /// the clones while references outside it stay as they were. The clones are registered and
    /// woken only after that, so Awake and OnEnable already see the copied fields.
    /// </summary>
    internal static class Cloner
    {
        static readonly object NotCopied = new object();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> p in map)
            {
                Component from = p.Key as Component;
                if (from != null && !(from is Transform)) CopyFields(from, (Component)p.Value, map);
            }
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldSpace);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (GameObject go in EngineLoop.Subtree(root)) EngineLoop.Register(go);
            EngineLoop.RefreshActive(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.m_LocalPosition = src.transform.m_LocalPosition;
            dst.transform.m_LocalRotation = src.transform.m_LocalRotation;
            dst.transform.m_LocalScale = src.transform.m_LocalScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject c = CloneTree(child.m_GameObject, map);
                c.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(c.transform);
            }
            return dst;
        }

        // Engine components: every field they hold; scripts: their serialized fields only.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == typeof(Component).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (engine) v = v is Object ? Remap((Object)v, map) : v;
                    else if (IsSerialized(f)) v = Convert(v, f.FieldType, map, 0);
                    else continue;
                    if (v != NotCopied) f.SetValue(to, v);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral && !f.IsStatic;
        }

        static object Remap(Object o, Dictionary<Object, Object> map)
        {
            Object c;
            return (object)o != null && map.TryGetValue(o, out c) ? c : o;
        }

        internal static bool IsCustomSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // The engine's serialization: Object references (remapped), plain values, arrays and Lists of those,
        // [Serializable] classes and structs; anything else keeps what the new object's constructor gave it.
        static object Convert(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type)) return Remap((Object)v, map);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return v;
            if (typeof(Delegate).IsAssignableFrom(type) || depth > 7) return NotCopied;
            if (type.IsArray)
            {
                // A null array or List leaves the clone's field as its constructor set it. Unity's
                // serializer has no null arrays or Lists, so in Unity the clone gets an empty one.
                if (v == null) return NotCopied;
                Array a = (Array)v;
                Type et = type.GetElementType();
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = Convert(a.GetValue(i), et, map, depth + 1);
                    if (e == NotCopied) return NotCopied;
                    copy.SetValue(e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (v == null) return NotCopied;
                Type et = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e = Convert(item, et, map, depth + 1);
                    if (e == NotCopied) return NotCopied;
                    copy.Add(e);
                }
                return copy;
            }
            if (type.Assembly == typeof(Object).Assembly && type.IsValueType) return v;   // Vector3, Color, Rect...
            if (type.Assembly == typeof(Object).Assembly && type == typeof(AnimationCurve))
                return v == null ? null : new AnimationCurve((Keyframe[])((AnimationCurve)v).keys.Clone());
            // A null [Serializable] class leaves the clone's field as its constructor set it. In
            // Unity the serializer gives the clone a new instance with default values instead.
            if (!IsCustomSerializable(type) || v == null) return NotCopied;
            object dst = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    object e = Convert(f.GetValue(v), f.FieldType, map, depth + 1);
                    if (e != NotCopied) f.SetValue(dst, e);
                }
            return dst;
        }
    }
}
