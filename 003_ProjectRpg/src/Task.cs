/*
 * Wraps a TaskManager.TaskState created from a coroutine, forwarding start, stop and pause calls
 * to it and re-raising its finished notification through the Finished event.
 */
using System.Collections;

public class Task
{
	public delegate void FinishedHandler(bool manual);

    #region
    public Task(IEnumerator c, bool autoStart = true)
    {

        task = TaskManager.CreateTask(c);
        task.Finished += new TaskManager.TaskState.FinishedHandler(TaskFinished);

        if (autoStart)
        {
            Start();
        }
    }

    /// <summary>
    /// The chained constructor may already start the task before handler is attached to Finished.
    /// </summary>
    public Task(IEnumerator c, Task.FinishedHandler handler, bool autoStart = true)
        : this(c, autoStart)
    {
        Finished += handler;
    }

    public bool Running
    {
        get { return task.Running; }
    }

    public bool Paused
    {
        get { return task.Paused; }
    }

    public void Start()
    {
        task.Start();
    }

    public void Stop()
    {
        task.Stop();
    }

    public void Pause()
    {
        task.Pause();
    }

    public void Unpause()
    {
        task.Unpause();
    }

    private void TaskFinished(bool manual)
    {
        // The local copy keeps the null check and the call on the same delegate.
        FinishedHandler handler = Finished;

        if (handler != null) 
            handler(manual);
    }
    
    public event FinishedHandler Finished;

    private TaskManager.TaskState task;

    #endregion
}
