using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for objects that are not MonoBehaviours. Each TaskState wraps one coroutine
/// that can be started, paused, resumed and stopped, and reports when it ends.
/// </summary>
public class TaskManager : MonoBehaviour
{
    public class TaskState
    {
        public delegate void FinishedHandler(bool manual);

        public event FinishedHandler Finished;

        private readonly IEnumerator m_coroutine;
        private bool m_running;
        private bool m_paused;
        private bool m_stopped;

        public TaskState(IEnumerator c)
        {
            m_coroutine = c;
        }

        public bool Running { get { return m_running; } }

        public bool Paused { get { return m_paused; } }

        public void Pause()
        {
            m_paused = true;
        }

        public void Unpause()
        {
            m_paused = false;
        }

        /// <summary>
        /// A task runs once; starting it again while it runs does nothing.
        /// </summary>
        public void Start()
        {
            if (m_running)
            {
                return;
            }

            m_running = true;
            s_taskManager.StartCoroutine(CallWrapper());
        }

        /// <summary>
        /// Takes effect at the task's next step; Finished then reports manual as true.
        /// </summary>
        public void Stop()
        {
            m_stopped = true;
            m_running = false;
        }

        private IEnumerator CallWrapper()
        {
            // Yields one frame first, so a task started and stopped in the same frame never
            // runs a step.
            yield return null;

            IEnumerator e = m_coroutine;
            while (m_running)
            {
                if (m_paused)
                {
                    yield return null;
                }
                else if (e != null && e.MoveNext())
                {
                    yield return e.Current;
                }
                else
                {
                    m_running = false;
                }
            }

            FinishedHandler handler = Finished;
            if (handler != null)
            {
                handler(m_stopped);
            }
        }
    }

    private static TaskManager s_taskManager;

    /// <summary>
    /// The first task creates the hidden object that runs every task.
    /// </summary>
    public static TaskState CreateTask(IEnumerator coroutine)
    {
        if (s_taskManager == null)
        {
            GameObject go = new GameObject("TaskManager");
            DontDestroyOnLoad(go);
            s_taskManager = go.AddComponent<TaskManager>();
        }
        return new TaskState(coroutine);
    }
}
