// Stand-in for the engine's UnityEngine.Object: name, identity, Instantiate, deferred Destroy,
// DontDestroyOnLoad, FindObjectOfType(s) and the "destroyed object equals null" semantics.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_InstanceID = Interlocked.Increment(ref s_NextId);
        string m_Name = "";
        internal bool m_Destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        // A copy of a plain asset (texture, material...) with its own identity.
        internal Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.m_InstanceID = Interlocked.Increment(ref s_NextId);
            return o;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if ((object)o == null && other != null) return false;
            return CompareBaseObjects(this, o);
        }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
        static bool CompareBaseObjects(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
        public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, false, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, null, false, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// In this stub, allowDestroyingAssets is ignored and any object is destroyed at once;
        /// Unity refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((target is Component) ? ((Component)target).gameObject : null);
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.FindLive(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>(EngineLoop.FindLive(type));
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
