/*
 * Combines weighted loading categories into one overall progress value and reports it every frame
 * from a coroutine on the owner MonoBehaviour. The expected order is: Add every category, Start
 * with a progress callback, Set rates as work advances, then Clear to stop. Each frame,
 * OnActionUpdate runs first so handlers can call Set. Then the weighted rates are summed, divided
 * by the total share, and passed to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LoadingProgressShareUpdater
{
    /// <summary>
    /// Sum of all shares, used as the divisor. Shares 1 and 3 at rates 1 and 0.5 give (1 + 1.5) / 4
    /// = 0.625.
    /// </summary>
    private float m_totalRateSum = 0.0f;
    private Coroutine m_coroutineUpdater = null;

    /// <summary>
    /// Hosts the coroutine, so the updater only runs while this MonoBehaviour can run coroutines.
    /// </summary>
    private readonly MonoBehaviour m_parentMonoBehaviour = null;
    private readonly Dictionary<string, LoadingProgressShareInfo> m_loadingCategory = new Dictionary<string, LoadingProgressShareInfo>();

    public event System.Action OnActionUpdate;
    private event System.Action<float> ActionUpdateProgress;

    public LoadingProgressShareUpdater(MonoBehaviour ownMonoBehaviour)
    {
        m_parentMonoBehaviour = ownMonoBehaviour;
        OnActionUpdate = null;
        m_coroutineUpdater = null;
    }

    /// <summary>
    /// Needs at least one Add before it. The callback field is assigned before the null check, so a
    /// null callback leaves it null and no coroutine starts.
    /// </summary>
    public void Start(Action<float> actionUpdateProgress)
    {
        if (m_loadingCategory.Count == 0)
        {
            DalnoTix.LogError("Add first.");
            return;
        }

        ActionUpdateProgress = actionUpdateProgress;

        if (actionUpdateProgress == null)
        {
            DalnoTix.LogError("UpdateProgress Action is null.");
            return;
        }

        m_coroutineUpdater = m_parentMonoBehaviour.StartCoroutine(Updater());
    }

    /// <summary>
    /// Stops the coroutine and resets categories, callbacks and the share total, so the instance
    /// can be reused with fresh Add calls.
    /// </summary>
    public void Clear()
    {
        if (m_coroutineUpdater != null)
        {
            m_parentMonoBehaviour.StopCoroutine(m_coroutineUpdater);
            m_coroutineUpdater = null;
        }

        OnActionUpdate = null;
        ActionUpdateProgress = null;
        m_loadingCategory.Clear();
        m_totalRateSum = 0f;
    }

    /// <summary>
    /// Rejected once the coroutine runs, because the total share would change mid-load. A duplicate
    /// key makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public void Add(string key, float share)
    {
        if (m_coroutineUpdater != null)
        {
            DalnoTix.LogError("Add Before Start.");
            return;
        }

        m_loadingCategory.Add(key, new LoadingProgressShareInfo(share));
        m_totalRateSum += share;
    }

    /// <summary>
    /// Unknown keys are logged and ignored. Known ones go through UpdateCurRate, so a rate can
    /// never move backward.
    /// </summary>
    public void Set(string key, float rate)
    {
        if (!m_loadingCategory.ContainsKey(key))
        {
            DalnoTix.LogError("Key is not found - " + key);
            return;
        }

        m_loadingCategory[key].UpdateCurRate(rate);
    }

    private IEnumerator Updater()
    {
        // Runs until Clear stops the coroutine. WaitForEndOfFrame makes it report once per frame,
        // after rendering.
        while (true)
        {
            // Runs before the sum, so rates set inside the handler count in the same frame.
            if (OnActionUpdate != null)
            {
                OnActionUpdate();
            }

            float rate = m_loadingCategory.Sum(pair => pair.Value.PrograssRate);
            rate /= m_totalRateSum;

            ActionUpdateProgress(rate);

            yield return new WaitForEndOfFrame();
        }
    }

    private void LogProgress(float loadRate)
    {
        // Builds a line such as "A(1.00) B(0.50) " from each category's raw rate, not its weighted
        // one.
        string tmp = m_loadingCategory.Aggregate(string.Empty, (current, pair) => current + string.Format("{0}({1:F2}) ", pair.Key, pair.Value.CurRate));
        Debug.LogFormat("Progress Total({0:F2}) {1}", loadRate, tmp);
    }
}
