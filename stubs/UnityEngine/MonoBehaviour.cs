// Stand-in for the engine's UnityEngine.MonoBehaviour and its yield instructions (Coroutine,
// WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation): coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Live, m_Started;



        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator routine = Messages.Call(this, m, m.GetParameters().Length == 0 ? null : new object[] { value }) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine, methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => c.m_Routine == routine); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_MethodName == methodName); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }
        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;          // what the routine last yielded
        internal float m_ResumeAt;       // for WaitForSeconds
        internal int m_YieldFrame;
        internal bool m_YieldedAtEndOfFrame;
        internal Coroutine m_Parent;     // a routine waiting for this one
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// In this stub, isDone is fixed at true unless a subclass overrides it, so yielding an
        /// AsyncOperation never waits; Unity's AsyncOperation reports whether the real operation
        /// has finished.
        /// </summary>
        public virtual bool isDone { get { return true; } }
        /// <summary>
        /// Here progress can only be 0 or 1, derived from isDone, unlike Unity, which reports the
        /// fraction of the operation completed so far.
        /// </summary>
        public virtual float progress { get { return isDone ? 1f : 0f; } }
    }
}
