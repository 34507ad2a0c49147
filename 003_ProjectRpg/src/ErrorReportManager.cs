/*
 * Collects crash context and hands reports to coroutines. Awake keeps the component across scene
 * loads and registers CaptureLog as Unity's log callback. Other code fills two sets of ten
 * numbered text slots, plus dungeon, stage and UI name. GetDebugInfo folds these into one text
 * block together with build and device identifiers. CaptureLog builds a report only for the first
 * exception it sees, while the public Send and Warning methods build client, server or secure-log
 * texts on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ErrorReportManager : MonoBehaviour
{
    private const string postURL = "http://203.0.113.10:8895/log/index.php";
    private const string serverLogPostURL = "http://203.0.113.10:8895/server_log/index.php";
    private const string clientLogPostURL = "http://203.0.113.10:8895/client_log/index.php";
    private const string secureLogPostURL = "http://203.0.113.10:8895/secure_log/index.php";

    /// <summary>
    /// Cached by Instance and set on the first lookup or creation.
    /// </summary>
    private static ErrorReportManager s_instance = null;
    
    /// <summary>
    /// Size of both extra-log arrays. SetExtraLog ignores any index at or above it.
    /// </summary>
    private const int MAX_EXTRA_LOG = 10;
    
    /// <summary>
    /// Set after the first exception report, so later exceptions are dropped for the rest of this
    /// component's life.
    /// </summary>
    bool m_StopReport = false;
    List<string> m_LogFilterList = new List<string>();
    
    /// <summary>
    /// Slots start as null and print as empty lines in GetDebugInfo until they are set.
    /// </summary>
    private string[] m_GameClientLogs = new string[MAX_EXTRA_LOG];
    private string[] m_GameLogicLogs = new string[MAX_EXTRA_LOG];

    DungeonID m_dungeonID;
    int m_stageIndex;
    string m_uiName;
    /// <summary>
    /// Starts at 50 so that the second memory warning is reported. After each report it restarts at
    /// 0, so the next 51 warnings are skipped and the 52nd is sent.
    /// </summary>
    int m_memoryWarningCount = 50;

    void Awake()
    {
        // AddComponent in Instance runs Awake right away, so a newly created instance is already
        // kept across loads and capturing logs before Instance returns.
        DontDestroyOnLoad(this);
        Application.RegisterLogCallback(CaptureLog);
        CreateFilterList();
    }

    void CreateFilterList()
    {
        m_LogFilterList.Add("SignalAnimationListener is Already Setted");
        m_LogFilterList.Add("Can not play a disabled audio source");
        m_LogFilterList.Add("Serialization depth limit exceeded at 'SplineSegment'.");
        m_LogFilterList.Add("Failed opening GI file:");
        m_LogFilterList.Add("Failed loading system data for hash");
    }

    #region : Send Log
    string GetNickname()
    {
        // Falls back to an empty string when the player has no nickname yet.
        return Singleton<ProjectRpg.PlayerInfo>.Instance.Nickname ?? string.Empty;
    }

    IEnumerator SendDebugToServer(string debugText)
    {
        yield return null;
    }

    IEnumerator SendServerLogToServer(string log)
    {
        yield return null;
    }
    IEnumerator SendClientLogToServer(string log)
    {
        yield return null;
    }
    IEnumerator SendSecureLogToServer(string debugText, string logType = "")
    {
        yield return null;
    }

    /// <summary>
    /// The block is rebuilt from the current fields on every call. Each extra-log array adds
    /// exactly ten lines, one per slot, in index order.
    /// </summary>
    string GetDebugInfo()
    {
        string debugText = string.Empty;
        debugText += "AppVersion : " + BuildConfig.inst.BuildStamp + "\n";
        debugText += "BuildMode : " + "Live" + "\n";
        debugText += "SceneName : " + SceneManager.GetActiveScene().name + "\n";
        debugText += "UUID : " + UUID.Get();
        debugText += "BuildIdentifier : " + BuildFlag.BuildIdentifier + "\n";
        debugText += "============================\n";
        debugText += "Stage Info\n";
        debugText += "============================\n";
        // Shows whatever SetDungeonInfo and SetStageInfo last stored, or default values if neither
        // has been called.
        debugText += m_dungeonID.ToString() + ", stage : " + m_stageIndex + "\n";

        debugText += "============================\n";
        debugText += "GameLogic Log\n";
        debugText += "============================\n";
        foreach (string log in m_GameLogicLogs)
        {
            debugText += log;
            debugText += "\n";
        }

        debugText += "============================\n";
        debugText += "GameClient Log\n";
        debugText += "============================\n";
        foreach (string log in m_GameClientLogs)
        {
            debugText += log;
            debugText += "\n";
        }

        return debugText;
    }
    #endregion

    void CaptureLog(string condition, string stacktrace, LogType type)
    {
        // Only LogType.Exception is handled; errors, asserts, warnings and plain logs pass through
        // without a report.
        if (type == LogType.Exception)
        {
            if (m_StopReport)
            {
                return;
            }

            string debugText = condition + "\n";
            debugText += GetDebugInfo();
            debugText += "============================\n";
            debugText += stacktrace + "\n";
            // Set before StartCoroutine, which runs the coroutine up to its first yield at once.
            // An exception raised there therefore finds the flag already set and cannot start a
            // second report.
            m_StopReport = true;
            StartCoroutine(SendDebugToServer(debugText));
        }
    }

    #region : Util
    string[] GetExtraLog(ExtraLogType type)
    {
        // Any type other than GameClient selects the game-logic array.
        if (type == ExtraLogType.GameClient)
        {
            return m_GameClientLogs;
        }
        else
        {
            return m_GameLogicLogs;
        }
    }
    #endregion

    public void ClearExtraLog(ExtraLogType type)
    { 
        string[] extraLogs = GetExtraLog(type);

        // Empties every slot of the chosen array; its length of ten stays the same.
        for (int i = 0; i < extraLogs.Length; i++)
        {
            extraLogs[i] = string.Empty;
        }
    }

    public void ClearExtraLog(ExtraLogType type, int index)
    {
        string[] extraLogs = GetExtraLog(type);
        // Nothing checks the range here, so an index outside 0 to 9 throws
        // IndexOutOfRangeException.
        extraLogs[index] = string.Empty;
    }

    public void SetDungeonInfo(DungeonID dungeonID)
    {
        m_dungeonID = dungeonID;
    }

    public void SetStageInfo(int stageIndex)
    {
        m_stageIndex = stageIndex;
    }

    public void SetCurrentUIName(string uiName)
    {
        m_uiName = uiName;
    }

    public void SetExtraLog(ExtraLogType type, int index, string log)
    {
        // Indices of 10 or more are dropped without notice; negative indices are not checked and
        // throw.
        if (index >= MAX_EXTRA_LOG)
        {
            return;
        }

        string[] extraLogs;
        extraLogs = GetExtraLog(type);
        extraLogs[index] = log;
    }

    public void WatchVariable(ExtraLogType type, int index, string name, int value)
    {
        // For example, name "hp" and value 100 give "[hp] -> 100" in the chosen slot.
        string log = string.Format("[{0}] -> {1}", name, value);
        SetExtraLog(type, index, log);
    }

    public void WatchIsNull(ExtraLogType type, int index, string name, object obj)
    {
        string stringNull = "not null";
        if (obj == null)
        {
            stringNull = "null";
        }

        string log = string.Format("[{0}] -> {1}", name, stringNull);
        SetExtraLog(type, index, log);
    }

    public void SendServerLog(string log)
    {
        StartCoroutine(SendServerLogToServer(log));
    }

    public void SendClientLog(string log)
    {
        // System.Environment.StackTrace captures the call path into this method, so the report
        // shows where SendClientLog was called from.
        string debugText = "<font color = 'black'>" + log + "\n"
            + System.Environment.StackTrace + "\n</font>";
        StartCoroutine(SendClientLogToServer(debugText));
    }

    public void SendClientCriticalLog(string log)
    {
        // Same layout as SendClientLog but shown in red and prefixed as critical; both are sent
        // through the client-log coroutine.
        string debugText = "<font color = 'red'>[!!!!!!!!Critical!!!!!!!!]" + log + "\n"
            + System.Environment.StackTrace + "\n</font>";
        StartCoroutine(SendClientLogToServer(debugText));
    }

    public void SendSecureLog(string log, string logType = "")
    {
        string debugText = string.Empty;
        // Secure logs carry the full debug block, then a separator, then the message; logType is
        // passed along unchanged.
        debugText += GetDebugInfo();
        debugText += "============================\n";
        debugText += log + "\n";

        StartCoroutine(SendSecureLogToServer(debugText, logType));
    }

    public void AnimationCountWarning(string log)
    {
        // Tags the message with "ani_effect_count"; the two warnings below do the same with their
        // own tags.
        SendSecureLog(log, "ani_effect_count");
        return;
    }

    public void SkillNotExistWarning(string log)
    {
        SendSecureLog(log, "skill_not_exist");
        return;
    }

    public void MemoryHackDetectWarning(string log)
    {
        SendSecureLog(log, "memory_hack");
        return;
    }

    public void ReceivedMemoryWarning(string log)
    {
        // The test reads the value before the increment, so a call made with the count at 50 is
        // skipped and leaves the count at 51.
        if (m_memoryWarningCount++ <= 50)
        {
            return;
        }
        
        m_memoryWarningCount = 0;
        // Arguments are given in the order scene, UI name, memory, but index {2} places the memory
        // size first in the text.
        string debugText = string.Format("WARNING applicationDidReceiveMemoryWarning (System Memory : {2}MB) - Scene : {0} / UI : {1}", SceneManager.GetActiveScene().name, m_uiName, SystemInfo.systemMemorySize);
        SendSecureLog(debugText, "memory");
    }

    /// <summary>
    /// Calls to this method are compiled away unless DEV_MODE is defined where they are made. The
    /// method sends the message directly, without the GetDebugInfo block.
    /// </summary>
    [System.Diagnostics.Conditional("DEV_MODE")]
    public void LoadAssetWarning(string log)
    {
        // 게임 로직에 en_prefab_log_enable 체크가 넘어오지 않을밖에 없는 상황이 되어서 DEV_MODE 에서만 사용하도록 처리
        log += string.Format(" ({0}, Stage {1})", m_dungeonID.ToString(), m_stageIndex);
        StartCoroutine(SendSecureLogToServer(log, "load_asset"));
    }

    /// <summary>
    /// Reuses the cached instance if there is one, otherwise searches the loaded objects, otherwise
    /// builds a new GameObject.
    /// </summary>
    public static ErrorReportManager Instance()
    {
        if (s_instance == null)
        {
            s_instance = FindObjectOfType(typeof(ErrorReportManager)) as ErrorReportManager;
        }

        if (s_instance == null)
        {
            var obj = new GameObject("ErrorReportManager");
            // HideAndDontSave keeps the created object out of the hierarchy view and out of saved
            // scenes.
            obj.hideFlags = HideFlags.HideAndDontSave;
            s_instance = obj.AddComponent(typeof(ErrorReportManager)) as ErrorReportManager;
        }

        return s_instance;
    }

    void SomethingReallyBadHappened()
    {
        Application.Quit();
    }
}
