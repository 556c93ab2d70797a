// Stand-in for the engine's UnityEngine.GameObject: active state, components, Find, tag, layer and
// SendMessage/BroadcastMessage/SendMessageUpwards by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;            // false for prefab assets (Resources.Load) and clones under construction
        internal bool m_DontDestroyOnLoad;
        Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (inScene) EngineLoop.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any int is stored here, with no range check; Unity accepts only layers 0 to 31 and
        /// reports an error for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted and stored here; Unity throws a UnityException when the tag is
        /// not defined in the project's tag settings.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
        }
        [Obsolete("use SetActive/activeSelf/activeInHierarchy")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshActive(this);
        }

        // --- components ---
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (m_InScene && activeInHierarchy) EngineLoop.RefreshScript(c as MonoBehaviour, true);
            return c;
        }
        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return ToArray<T>(Collect(typeof(T), false, true, false)); }
        public Component[] GetComponents(Type type) { return (Component[])ToArray(type, Collect(type, false, true, false)); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in Collect(type, true, includeInactive, false)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return ToArray<T>(Collect(typeof(T), true, includeInactive, false)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return (Component[])ToArray(type, Collect(type, true, includeInactive, false)); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            foreach (Component c in Collect(type, false, false, true)) return c;
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return ToArray<T>(Collect(typeof(T), false, includeInactive, true)); }

        // Self first, then children depth first (or parents upward); inactive objects skipped unless asked.
        internal IEnumerable<Component> Collect(Type type, bool children, bool includeInactive, bool parents)
        {
            if (includeInactive || activeInHierarchy)
                foreach (Component c in m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            if (children)
                foreach (Transform t in m_Transform.m_Children.ToArray())
                    foreach (Component c in t.m_GameObject.Collect(type, true, includeInactive, false)) yield return c;
            if (parents && m_Transform.m_Parent != null)
                foreach (Component c in m_Transform.m_Parent.m_GameObject.Collect(type, false, includeInactive, true)) yield return c;
        }
        static T[] ToArray<T>(IEnumerable<Component> items)
        {
            List<T> list = new List<T>();
            foreach (Component c in items) list.Add((T)(object)c);
            return list.ToArray();
        }
        static Array ToArray(Type type, IEnumerable<Component> items)
        {
            List<Component> list = new List<Component>(items);
            Array a = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return a;
        }

        // --- find ---
        /// <summary>An active object by name; a name with '/' is a path ("/" first: from a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            string last = parts[parts.Length - 1];
            foreach (GameObject go in EngineLoop.AllInHierarchyOrder())
            {
                if (go.name != last || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i] != ""; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i >= 0 && parts[i] != "") continue;
                if (rooted && t.m_Parent != null) continue;
                return go;
            }
            return null;
        }

        // --- messages ---
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = activeInHierarchy && Deliver(methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool got = Broadcast(methodName, parameter);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy) return false;
            bool got = Deliver(methodName, parameter);
            foreach (Transform t in m_Transform.m_Children.ToArray()) got |= t.m_GameObject.Broadcast(methodName, parameter);
            return got;
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (t.m_GameObject.activeInHierarchy) got |= t.m_GameObject.Deliver(methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Calls the method on every script of this object (disabled ones too, as the engine does).
        bool Deliver(string methodName, object value)
        {
            bool got = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = Messages.Find(mb.GetType(), methodName, value);
                if (m == null) continue;
                got = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                object ret = Messages.Call(mb, m, args);
                IEnumerator routine = ret as IEnumerator;
                if (routine != null) mb.StartCoroutine(routine);
            }
            return got;
        }
    }

    // Method lookup by name over the script's class chain (private methods of base classes included).
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Candidates(Type type, string name)
        {
            (Type, string) key = (type, name);
            lock (s_Cache)
            {
                MethodInfo[] found;
                if (s_Cache.TryGetValue(key, out found)) return found;
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) list.Add(m);
                found = list.ToArray();
                s_Cache[key] = found;
                return found;
            }
        }

        /// <summary>A method taking the value (or nothing), the most derived first.</summary>
        internal static MethodInfo Find(Type type, string name, object value)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in Candidates(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; continue; }
                Type pt = ps[0].ParameterType;
                bool fits = value == null || pt.IsInstanceOfType(value);
                if (fits && one == null) one = m;
            }
            if (value != null) return one ?? none;
            return none ?? one;
        }

        internal static MethodInfo FindNoArgs(Type type, string name)
        {
            foreach (MethodInfo m in Candidates(type, name)) if (m.GetParameters().Length == 0) return m;
            return null;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }
    }
}
