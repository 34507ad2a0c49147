/*
 * Sets Time.timeScale from a base scale, a list of keyed modifiers and a pause flag, recomputing
 * it through RefreshTimeScale after every change. Pause forces 0; otherwise only the most recently
 * added modifier scales the base. Callers keep the key AddModifier returns to update or remove
 * their modifier later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TimeScaleManager : Singleton<TimeScaleManager>
{
    #region TimeScaleModifier class

    private class TimeScaleModifier
    {
        public TimeScaleModifier(int key, float modifier)
        {
            Key = key;
            Modifier = modifier;
        }

        public int Key;
        public float Modifier;
    }

    #endregion

    #region Constants

    public const float DefaultOriginalTimeScale = 1.0f;

    #endregion

    #region Fields

    private int m_latestSequenceKey;

    private float m_originalTimeScale = DefaultOriginalTimeScale;

    private readonly List<TimeScaleModifier> m_modifierTimeScaleList = new List<TimeScaleModifier>();

    #endregion

    public event Action<bool> OnActionPause;

    #region Properties

    public bool IsPause { get; private set; }

    #endregion

    #region Functions

    public void Initialize()
    {
        m_latestSequenceKey = 0;
        m_modifierTimeScaleList.Clear();
        SetDefaultOriginalTimeScale();
    }

    public void SetDefaultOriginalTimeScale()
    {
        m_originalTimeScale = DefaultOriginalTimeScale;
        RefreshTimeScale();
    }

    public void ChangeOriginalTimeScale(float timeScale)
    {
        m_originalTimeScale = Mathf.Max(0.0f, timeScale);
        RefreshTimeScale();
    }

    /// <summary>
    /// Keys rise by one per add and negative rates clamp to 0. Example: with base 1.0, adding 0.5
    /// then 2 gives a scale of 2; removing the second key gives 0.5.
    /// </summary>
    public int AddModifier(float scaleRate)
    {
        ++m_latestSequenceKey;

        m_modifierTimeScaleList.Add(new TimeScaleModifier(m_latestSequenceKey, Mathf.Max(0, scaleRate)));
        RefreshTimeScale();

        return m_latestSequenceKey;
    }

    public void RemoveModifier(int key)
    {
        int index = m_modifierTimeScaleList.FindIndex(pair => pair.Key == key);
        if (index < 0)
        {
            DalnoTix.LogError("not found time scale modifier key : " + key);
            return;
        }

        m_modifierTimeScaleList.RemoveAt(index);

        // The key counter restarts once the list is empty, so keys can repeat after that point.
        if (m_modifierTimeScaleList.Count == 0)
            m_latestSequenceKey = 0;

        RefreshTimeScale();
    }

    /// <summary>
    /// Changing an entry that is not last has no visible effect until every entry added after it is
    /// removed.
    /// </summary>
    public void RefreshModifier(int key, float scaleRate)
    {
        int index = m_modifierTimeScaleList.FindIndex(pair => pair.Key == key);
        if (index < 0)
        {
            DalnoTix.LogError("not found time scale modifier key : " + key);
            return;
        }

        m_modifierTimeScaleList[index].Modifier = Mathf.Max(0, scaleRate);
        RefreshTimeScale();
    }

    public void Pause(bool isPause)
    {
        IsPause = isPause;
        RefreshTimeScale();

        // Listeners are told after Time.timeScale already reflects the new pause state.
        if (OnActionPause != null)
            OnActionPause(isPause);
    }

    private void RefreshTimeScale()
    {
        if (IsPause)
        {
            Time.timeScale = 0.0f;
            DalnoTix.Log("Refresh TimeScale : Pause");
            return;
        }

        if (m_modifierTimeScaleList.Count == 0)
            Time.timeScale = m_originalTimeScale;
        else
        {
            TimeScaleModifier targetData = m_modifierTimeScaleList.Last();
            Time.timeScale = m_originalTimeScale * targetData.Modifier;
        }
        DalnoTix.Log("Refresh TimeScale : " + Time.timeScale);
    }

    /// <summary>
    /// Reapplies the stored scale state whenever the component is enabled.
    /// </summary>
    public void OnEnable()
    {
        RefreshTimeScale();
    }

    #endregion
}
