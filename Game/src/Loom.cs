using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from socket threads on the main thread, in the order they were queued,
/// during the next Update of the one Loom object.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom s_current;
    private static readonly List<Action> s_queue = new List<Action>();
    private readonly List<Action> m_running = new List<Action>();

    public static Loom Current
    {
        get
        {
            if (s_current == null)
            {
                GameObject obj = new GameObject("Loom");
                s_current = obj.AddComponent<Loom>();
                DontDestroyOnLoad(obj);
            }
            return s_current;
        }
    }

    /// <summary>
    /// Creates the object on the main thread, so later calls from other threads find it.
    /// </summary>
    public void Init()
    {
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (s_queue)
        {
            s_queue.Add(action);
        }
    }

    void Update()
    {
        lock (s_queue)
        {
            m_running.AddRange(s_queue);
            s_queue.Clear();
        }
        for (int i = 0; i < m_running.Count; i++)
        {
            m_running[i]();
        }
        m_running.Clear();
    }
}
