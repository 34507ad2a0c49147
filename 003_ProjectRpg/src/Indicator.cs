/*
 * Shows a loading indicator while game requests are in flight, using a reference count.
 * GameRequest's OnRequest and OnResponse events call Activate and Deactivate. Calls with
 * isProcessWait false are ignored by both. The first outstanding activation either shows the UI at
 * once or schedules ShowIndicator by name after IndicatorSkipSec. When the count drops back to
 * zero, HideIndicator cancels any pending show and hides the UI, so a response that arrives within
 * two seconds never shows it.
 */
using UnityEngine;

public class Indicator : Singleton<Indicator>
{
    private const float IndicatorSkipSec = 2.0f;
    /// <summary>
    /// Invoke, IsInvoking and CancelInvoke find the method by this string, so it must match
    /// ShowIndicator's name exactly.
    /// </summary>
    private const string InvokeFuncName = "ShowIndicator";

    [SerializeField]
    private int m_referenceCount = 0;

    /// <summary>
    /// A show that is scheduled but has not fired yet also counts as shown. This lets Deactivate
    /// cancel it, and it stops Activate from scheduling a second one.
    /// </summary>
    public bool IsShowIndicator { get { return IsInvoking(InvokeFuncName) || ProjectRpg.UIManager.Instance.IsShowIndicatorUI(); } }

    public void Initialize()
    {
        // Resetting the count before hiding means stale activations from earlier requests cannot
        // keep the indicator up.
        m_referenceCount = 0;
        HideIndicator();
    }

    public void Activate(bool isProcessWait, bool isImmediatelyIndicator)
    {
        Activate(isProcessWait, isImmediatelyIndicator, string.Empty);
    }

    public void Activate(bool isProcessWait, bool isImmediatelyIndicator, string message)
    {
        if (!isProcessWait)
            return;

        // The message is updated on every activation, even when the indicator is already up. The
        // newest request's text replaces the old one.
        ProjectRpg.UIManager.Instance.SetIndicatorUIMessage(message);

        // Only the first outstanding activation decides how the UI appears; later ones only raise
        // the count.
        if (m_referenceCount == 0)
        {
            // Reached when nothing is counted but the UI is visible or a show is pending. The
            // mismatch is reported and the current state is left alone.
            if (IsShowIndicator)
            {
                string messageStr = "indicator refCount(0), but alreay Indicator be shown.";
                ErrorReportManager.Instance().SendSecureLog(messageStr, string.Empty);
                DalnoTix.LogError(messageStr);
            }
            else if(isImmediatelyIndicator)
            {
                ShowIndicator();
            }
            else
            {
                Invoke(InvokeFuncName, IndicatorSkipSec);
            }
        }

        // Incremented in every branch, including the error branch, so each Activate needs a
        // matching Deactivate.
        ++m_referenceCount;
    }

    public void Deactivate(bool isProcessWait)
    {
        if (!isProcessWait)
            return;

        // Clamped at zero so an extra Deactivate cannot go negative. For example, 1 goes to 0 and
        // hides the UI, while 0 stays 0.
        m_referenceCount = Mathf.Max(0, m_referenceCount - 1);

        if (m_referenceCount == 0 && IsShowIndicator)
        {
            HideIndicator();
        }
    }

    private void ShowIndicator()
    {
        if (!ProjectRpg.UIManager.Instance.IsShowIndicatorUI())
        {
            ProjectRpg.UIManager.Instance.ShowIndicatorUI();
        }
    }

    private void HideIndicator()
    {
        // Cancelling first stops a scheduled ShowIndicator from firing after the count has reached
        // zero.
        if (IsInvoking(InvokeFuncName))
        {
            CancelInvoke(InvokeFuncName);
        }

        if (ProjectRpg.UIManager.Instance.IsShowIndicatorUI())
        {
            ProjectRpg.UIManager.Instance.HideIndicatorUI();
        }
    }

    public void OnEnable()
    {
        // Activate's two-argument overload and Deactivate match the event signatures, so they are
        // attached directly.
        Singleton<GameRequest>.Instance.OnRequest += Activate;
        Singleton<GameRequest>.Instance.OnResponse += Deactivate;
    }

    public void OnDisable()
    {
        // Unsubscribing is skipped while the application quits, when the GameRequest singleton
        // reports it is shutting down.
        if (!Singleton<GameRequest>.IsApplicationIsQuitting)
        {
            Singleton<GameRequest>.Instance.OnRequest -= Activate;
            Singleton<GameRequest>.Instance.OnResponse -= Deactivate;
        }
    }
}
