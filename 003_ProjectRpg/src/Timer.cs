/// <summary>
/// Manual timer advanced by Update, which uses Time.deltaTime unless a delta is passed. Each
/// started Update calls the update delegate, then stops the timer if finished, then adds the delta,
/// so finishing needs ElapseTime strictly above DurationTime: with Start(1) and deltas of 0.5,
/// elapsed goes 0, 0.5, 1.0, 1.5 and the fourth call runs Stop. Stop fires the finish delegates
/// while Cancel only clears IsStart; a never-finish timer ends only by Stop or Cancel. TimeRate is
/// clamped to 1, and Reset drops all delegates and restores a one-second duration.
/// </summary>
public class Timer
{
    #region

    public Timer()
    {
        ElapseTime = 0f;
        DurationTime = 1f;
    }

    public delegate void FinishDelegate();
    public delegate void UpdateDelegate();

    FinishDelegate m_finishDelegate = null;
    UpdateDelegate m_updateDelegate = null;

    #endregion

    #region Properties

    public bool IsStart { get; private set; }
    public bool IsNeverFinish { get; private set; }

    public float DurationTime { get; private set; }
	public float ElapseTime { get; private set; }
	public float TimeRate { get { return ElapseTime >= DurationTime ? 1f : (ElapseTime / DurationTime); } }
	
    public bool IsFinish
	{
		get{ return (IsNeverFinish) ? false : DurationTime < ElapseTime; }
	}
	#endregion
	
	#region
	
	public void AddFinishDelegate(FinishDelegate del)
	{
		m_finishDelegate += del;
	}
	
	public void SetFinishDelegate(FinishDelegate del)
	{
		m_finishDelegate = del;
	}
	
	public void AddUpdateDelegate(UpdateDelegate del)
	{
		m_updateDelegate += del;
	}
	
	public void SetUpdateDelegate(UpdateDelegate del)
	{
		m_updateDelegate = del;
	}

    public void Reset()
    {
        IsStart = false;
        IsNeverFinish = false;

        m_finishDelegate = null;
        m_updateDelegate = null;

        ElapseTime = 0.0f;
        DurationTime = 1.0f;
    }

    public void ResetElapseTime()
    {
        ElapseTime = 0.0f;
    }

    public void Start(float time, bool isNeverFinish)
    {
        ElapseTime = 0f;
        DurationTime = time;
        IsStart = true;

        IsNeverFinish = isNeverFinish;
    }

    public void Start(float time)
    {
        Start(time, false);
    }
	
	public void Resume()
	{
		IsStart = true;
	}
	
	public void Cancel()
	{
		IsStart = false;
	}
	
	public void Stop()
	{
		IsStart = false;
		
		if(null != m_finishDelegate)
			m_finishDelegate ();		// finish call
	}

    public void Update()
    {
        Update(UnityEngine.Time.deltaTime);
    }

    public void Update(float deltaTime)
    {
        if (IsStart == false)
            return;

        if (null != m_updateDelegate)
            m_updateDelegate();

        if (IsStart && IsFinish)
            Stop();

        ElapseTime += deltaTime;
    }
	
	public void RemoveAllFinishDelegate()
	{
		m_finishDelegate = null;
	}
	
	public void RemoveAllUpdateDelegate()
	{
		m_updateDelegate = null;
	}
	
	public void RemoveAllDelegate()
	{
		RemoveAllFinishDelegate();
		RemoveAllUpdateDelegate();
	}
	#endregion
}
