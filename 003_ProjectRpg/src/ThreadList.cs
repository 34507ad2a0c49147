using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Runs each added method on a thread of its own; WaitEnd is a coroutine that ends once every one
/// of them has returned. An exception in a method is logged and ends only that thread.
/// </summary>
public class ThreadList
{
    private readonly List<Thread> m_threadList = new List<Thread>();

    public void AddAndStart(Action method)
    {
        Thread thread = new Thread(() =>
        {
            try
            {
                method();
            }
            catch (Exception e)
            {
                DalnoTix.LogError(e, true);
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
    }
}
