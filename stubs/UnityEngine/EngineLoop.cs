// Stand-in for the engine's player loop and scene: the live objects, the lifecycle calls (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, end-of-frame Destroy.
// The host (stubs/Player) calls Step once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// All scene state lives in static lists shared by every caller. Instantiate and activation
    /// changes go through RefreshActive and RefreshScript, which call Awake and OnEnable and record
    /// each script in s_Behaviours. Step then drives a fixed per-frame order over a snapshot of
    /// those scripts: Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines and
    /// scheduled destroys. Lifecycle methods are looked up by name with no arguments and cached per
    /// type. No FixedUpdate, OnGUI or physics message is ever sent, unlike Unity.
    /// </summary>
    public static class EngineLoop
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static bool s_AtEndOfFrame;

        class InvokeEntry { public MonoBehaviour Target; public string Method; public float At; public float Repeat; }

        /// <summary>Live root objects, in scene order.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in s_Objects.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null) yield return go;
            }
        }

        /// <summary>Set by Application.Quit; the host ends the program when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>HTTP requests (WWW) still waiting for their answer.</summary>
        public static int PendingRequests { get { return WWW.s_InFlight; } }

        /// <summary>One frame: pending Start, Update, Invokes, coroutines, LateUpdate, end-of-frame
        /// coroutines, end-of-frame destroys; time advances by deltaSeconds first.</summary>
        public static void Step(float deltaSeconds)
        {
            // Time moves only by the deltaSeconds the host passes in, not by wall-clock time as in
            // Unity. Time.time, WaitForSeconds and Invoke therefore follow the host's chosen step.
            Time.Advance(deltaSeconds);
            Input.BeginFrame();

            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Started || !mb.m_Live || mb.m_Destroyed) continue;
                mb.m_Started = true;
                object ret = CallBack(mb, "Start");
                IEnumerator routine = ret as IEnumerator;
                if (routine != null && mb.m_Live) mb.StartCoroutine(routine);
            }
            // Behaviours awoken during this frame are missing from the snapshot. They get their
            // Start and first Update in the next Step.
            foreach (MonoBehaviour mb in behaviours) if (mb.m_Started && mb.m_Live && !mb.m_Destroyed) CallBack(mb, "Update");

            RunInvokes();
            s_AtEndOfFrame = false;
            RunCoroutines();

            foreach (MonoBehaviour mb in behaviours) if (mb.m_Started && mb.m_Live && !mb.m_Destroyed) CallBack(mb, "LateUpdate");

            s_AtEndOfFrame = true;
            RunCoroutines();
            s_AtEndOfFrame = false;

            RunDestroys();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            Input.EndFrame();
        }

        // ---------------- scene ----------------
        internal static void Register(GameObject go) { go.m_InScene = true; s_Objects.Add(go); }

        internal static IEnumerable<GameObject> AllInHierarchyOrder()
        {
            foreach (GameObject root in Roots)
                foreach (GameObject go in Subtree(root)) yield return go;
        }
        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform t in go.transform.m_Children.ToArray())
                foreach (GameObject g in Subtree(t.m_GameObject)) yield return g;
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in AllInHierarchyOrder())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // Runs Awake/OnEnable or OnDisable for the scripts of a subtree whose active state may have changed.
        internal static void RefreshActive(GameObject go)
        {
            if (!go.m_InScene || go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.m_Destroyed || go.activeInHierarchy != active) return;   // changed by a callback, which handled it
                RefreshScript(c as MonoBehaviour, active);
            }
            foreach (Transform t in go.transform.m_Children.ToArray())
                if (t.m_GameObject.m_ActiveSelf && go.activeInHierarchy == active && t.m_Parent == go.transform) RefreshActive(t.m_GameObject);
        }

        internal static void RefreshScript(MonoBehaviour mb, bool active)
        {
            if (mb == null || mb.m_Destroyed) return;
            if (active)
            {
                if (!mb.m_Awoken)
                {
                    mb.m_Awoken = true;
                    s_Behaviours.Add(mb);
                    CallBack(mb, "Awake");
                }
                if (mb.m_Enabled && !mb.m_Live && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                {
                    mb.m_Live = true;
                    CallBack(mb, "OnEnable");
                }
            }
            else if (mb.m_Awoken)
            {
                if (mb.m_Live) { mb.m_Live = false; CallBack(mb, "OnDisable"); }
                StopCoroutines(mb, r => true);
            }
        }

        internal static void Reparented(GameObject go) { if (go.m_InScene) RefreshActive(go); }

        internal static void RefreshBehaviour(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_Live) { mb.m_Live = true; CallBack(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.m_Live) { mb.m_Live = false; CallBack(mb, "OnDisable"); }
        }

        // ---------------- destroy ----------------
        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            List<Object> due = new List<Object>();
            s_PendingDestroy.RemoveAll(p => { if (p.Value <= Time.time) { due.Add(p.Key); return true; } return false; });
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            Component c = obj as Component;
            if (c != null)
            {
                DestroyComponent(c);
                if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
            foreach (Transform t in go.transform.m_Children.ToArray()) DestroyGameObject(t.m_GameObject);
            go.m_Destroyed = true;
            go.transform.m_Destroyed = true;
            Transform parent = go.transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_Live) { mb.m_Live = false; CallBack(mb, "OnDisable"); }
                StopCoroutines(mb, r => true);
                CancelInvokes(mb, null);
                if (mb.m_Awoken) CallBack(mb, "OnDestroy");
            }
            if (!(c is Transform)) c.m_Destroyed = true;
        }

        /// <summary>Application.LoadLevel: every root not kept by DontDestroyOnLoad goes at the end of the frame.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject root in Roots) if (!root.m_DontDestroyOnLoad) ScheduleDestroy(root, 0f);
        }

        internal static void QuitApplication()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed && mb.m_Awoken) CallBack(mb, "OnApplicationQuit");
            QuitRequested = true;
        }

        // ---------------- callbacks ----------------
        static readonly Dictionary<(Type, string), MethodInfo> s_Callbacks = new Dictionary<(Type, string), MethodInfo>();

        static object CallBack(MonoBehaviour mb, string name)
        {
            (Type, string) key = (mb.GetType(), name);
            MethodInfo m;
            if (!s_Callbacks.TryGetValue(key, out m)) s_Callbacks[key] = m = Messages.FindNoArgs(mb.GetType(), name);
            return m == null ? null : Messages.Call(mb, m, null);
        }

        // ---------------- invokes ----------------
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Target = mb, Method = method, At = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(e => e.Target == (object)mb && (method == null || e.Method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_Invokes.Exists(e => e.Target == (object)mb && (method == null || e.Method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e) || e.At > Time.time) continue;
                if (e.Target.m_Destroyed) { s_Invokes.Remove(e); continue; }
                if (e.Repeat > 0f) e.At += e.Repeat; else s_Invokes.Remove(e);
                MethodInfo m = Messages.FindNoArgs(e.Target.GetType(), e.Method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
                else Messages.Call(e.Target, m, null);
            }
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.m_Owner == (object)owner && which(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
        }

        // Runs the routine up to its next yield and notes what it waits for.
        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.m_Routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (c.m_Done) return;   // stopped from inside
                if (!more) { Finish(c); return; }
                object y = c.m_Routine.Current;
                c.m_Wait = y;
                c.m_YieldFrame = Time.frameCount;
                c.m_YieldedAtEndOfFrame = s_AtEndOfFrame;
                if (y is WaitForSeconds) c.m_ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
                else if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    if (!c.m_Owner.m_GameObject.activeInHierarchy || c.m_Owner.m_Destroyed) return;
                    Coroutine child = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
                    if (child.m_Done) continue;
                    child.m_Parent = c;
                    c.m_Wait = child;
                }
                else if (y is Coroutine)
                {
                    Coroutine other = (Coroutine)y;
                    if (other.m_Done) continue;
                    other.m_Parent = c;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
            if (c.m_Parent != null && !c.m_Parent.m_Done) Advance(c.m_Parent);
        }

        static bool Ready(Coroutine c)
        {
            object w = c.m_Wait;
            if (w is WaitForEndOfFrame) return s_AtEndOfFrame && (c.m_YieldFrame < Time.frameCount || !c.m_YieldedAtEndOfFrame);
            if (s_AtEndOfFrame || c.m_YieldFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.m_ResumeAt;
            if (w is Coroutine) return false;                           // resumed when it finishes
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || !Ready(c)) continue;
                if (c.m_Owner.m_Destroyed) { c.m_Done = true; s_Coroutines.Remove(c); continue; }
                Advance(c);
            }
        }
    }
}
