/*
 * Tracks one loading category: its weight (share) and its completion rate. The rate only moves
 * forward and is clamped to 0..1.
 */
using UnityEngine;

public class LoadingProgressShareInfo
{
    private float PrograssShare { get; set; }
    public float CurRate { get; private set; }
    /// <summary>
    /// Weighted progress. For example, share 2 at rate 0.5 gives 1.
    /// </summary>
    public float PrograssRate { get { return PrograssShare * CurRate; } }

    public LoadingProgressShareInfo(float prograssShare)
    {
        PrograssShare = prograssShare;

        CurRate = 0;
    }

    public void UpdateCurRate(float rate)
    {
        // An equal rate is ignored silently. A lower rate is logged and ignored, so 0.5 followed
        // by 0.3 keeps 0.5.
        if (rate <= CurRate)
        {
            if (rate != CurRate)
                Debug.LogWarning("UpdateCurRate [rate < CurRate]");

            return;
        }

        CurRate = Mathf.Clamp01(rate);
    }
}
