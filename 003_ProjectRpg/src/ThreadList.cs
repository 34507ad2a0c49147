using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Runs work on background threads and lets a coroutine wait, frame by frame, until all of them
/// have ended. An exception on a thread is logged instead of ending the process.
/// </summary>
public class ThreadList
{
    private readonly List<Thread> m_threadList = new List<Thread>();

    public void AddAndStart(Action work)
    {
        Thread thread = new Thread(() =>
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                DalnoTix.LogError(e.ToString());
            }
        });
        thread.IsBackground = true;
        m_threadList.Add(thread);
        thread.Start();
    }

    public IEnumerator WaitEnd()
    {
        while (m_threadList.Exists(thread => thread.IsAlive))
        {
            yield return null;
        }
        m_threadList.Clear();
    }
}
