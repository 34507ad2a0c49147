/*
 * Static logging facade that prefixes messages with [TTLog] and sends them to the Unity console.
 * Nearly every method first checks BuildFlag.IsShowTMLog and returns when it is off, unless the
 * caller passes a must-show or assert argument. The flag is read on each call, so
 * BuildFlag.OnSetFlagsFromStoveGameConfigs silences later calls at run time.
 */
using System.Diagnostics;
using System.IO;

public static class DalnoTix
{
    /// <summary>
    /// Deferred message builder; Log(Message) calls it only after the flag check passes, so no
    /// formatting cost is paid while logging is off.
    /// </summary>
    public delegate string Message();

    static readonly string m_ttLogfileName;
    static readonly FileStream m_ttLogTrace;
    static readonly TextWriterTraceListener m_ttTraceListener;

    static UnityEngine.Vector2 m_onGuiLogScrollPosWindow;

    static DalnoTix()
    {
        // Static constructor runs once, on first use of DalnoTix, and reads the flag at that
        // moment.
        if (BuildFlag.IsShowTMLog == false)
            return;
    }

    public static void Assert(bool condition, object message)
    {
        if (BuildFlag.IsShowTMLog == false)
            return;

        if (condition)
            return;

        AddLog(message);

        UnityEngine.Debug.LogError(string.Format("[TTLog](Error) : {0}", message));
        // Debug.Break pauses the editor so the failed assertion can be inspected; a player build
        // keeps running.
        UnityEngine.Debug.Break();
    }

    public static void Log(Message messageFun, bool isMustShow = false)
    {
        if (BuildFlag.IsShowTMLog == false && isMustShow == false)
            return;

        var message = messageFun();
        Log(message, isMustShow);
    }

    public static void Log(object message, bool isMustShow = false)
    {
    }

    public static void LogFormat(string format, params object[] args)
    {
        // Passes false for must-show, so this overload logs only while IsShowTMLog is on.
        LogFormat(false, format, args);
    }

    public static void LogFormat(bool isMustShow, string format, params object[] args)
    {
        if (BuildFlag.IsShowTMLog == false && isMustShow == false)
            return;

        var message = string.Format(format, args);
        UnityEngine.Debug.Log(string.Format("[TTLog] : {0}", message));
        AddLog(message);
    }

    /// <summary>
    /// isMustShow defaults to true here, unlike the other methods, so errors are logged even with
    /// the flag off unless the caller passes false.
    /// </summary>
    public static void LogError(object message, bool isMustShow = true, bool isPopUp = false)
    {
        if (BuildFlag.IsShowTMLog == false && isMustShow == false)
            return;

        UnityEngine.Debug.LogError(string.Format("[TTLog](Error) : {0}", message));

        AddLog(message);

        // isPopUp also shows the error in a system dialog once the UI is up.
        if (isPopUp && ProjectRpg.UIManager.Instance != null)
            ProjectRpg.UIManager.Instance.OpenSystemDialog(string.Format("{0}", message));
    }

    public static void LogErrorFormat(bool isAssert, string format, params object[] args)
    {
        // isAssert plays the same bypass role that isMustShow plays in the other methods.
        if (BuildFlag.IsShowTMLog == false && isAssert == false)
            return;

        var message = string.Format(format, args);
        UnityEngine.Debug.LogError(string.Format("[TTLog](Error) : {0}", message));
        AddLog(message);
    }

    public static void LogWarning(object message, bool isMustShow = false)
    {
        if (BuildFlag.IsShowTMLog == false && isMustShow == false)
            return;

        UnityEngine.Debug.LogWarning(string.Format("[TTLog](Warning) : {0}", message));

        AddLog(message);
    }

    public static void LogWarningFormat(bool isMustShow, string format, params object[] args)
    {
        if (BuildFlag.IsShowTMLog == false && isMustShow == false)
            return;

        var message = string.Format(format, args);
        UnityEngine.Debug.LogWarning(string.Format("[TTLog](Warning) : {0}", message));

        AddLog(message);
    }

    static void AddLog(object addLogMessage)
    {
        if (BuildFlag.IsShowTMLog == false)
            return;
    }
}
