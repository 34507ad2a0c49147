/*
 * A singleton that moves the game between scenes through the states None, FadeOut, Loading,
 * LoadingDone and FadeIn. Each public entry point sets how the progress total is split between
 * scene loading and extra work reported through UpdateLoadExtraPrograssRate. StartLoading then
 * fades out, optionally shows the loading UI, and starts two coroutines: LoadLevel loads the
 * queued scenes in order, and UpdateTotalPrograss combines the two rates. LoadingDone fires when
 * the total reaches 1, or when the animated bar does if the UI is shown. The state then stays
 * LoadingDone until a caller invokes CompleteLoading, which hides the UI, fades in and returns to
 * None.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ProjectRpg; 

public class LoadingManager : Singleton<LoadingManager>
{
    public enum State
    {
        None,
        // start
        FadeOut,
        // 로딩 시작
        Loading,
        // 로딩 완료
        LoadingDone,
        // 끝
        FadeIn, 
    }

    private const float FadeOutTime = 0.5f;
    private const float FadeToLoadingUiTime = 0.25f;
    private const float FadeOutLoadingUiTime = 0.25f;
    public const float FadeInTime = 0.5f;
    /// <summary>
    /// The bar stays still until 2 real seconds have passed or the total reaches 0.4.
    /// </summary>
    private const float DisplayPrograssStartDelayTime = 2.0f;
    private const float MinDisplayPrograssRate = 0.4f;
    private const float PrograssRateSpeedPerSec = 1.0f;
    /// <summary>
    /// Bar fill speeds, in rate per second: 1 while loading, and 10 once the total is 1.
    /// </summary>
    private const float PrograssRateSpeedPerSecOnLoadingComplete = 10.0f;

    [SerializeField]
    State m_state;

    bool m_isWorkFade = false;
    bool m_isShowLoadingUI = false;
    
    /// <summary>
    /// Scenes to load in order, each paired with whether it loads additively.
    /// </summary>
    readonly Queue<KeyValuePair<string, bool>> m_loadLevelQueue = new Queue<KeyValuePair<string, bool>>();
    int m_totalLoadLevelCount = 0;
    float m_totalPrograssRate = 0.0f;

    /// <summary>
    /// Weights of scene progress and extra progress in the total. The entry points set pairs that
    /// sum to 1, such as 0.2 and 0.8 for battle.
    /// </summary>
    float m_maxRateForLoadLevel = 0.0f;
    float m_loadLevelPrograssRate = 0.0f;
    float m_maxRateForLoadExtra = 0.0f;
    float m_loadExtraPrograssRate = 0.0f;
    float m_uiTotalPrograssRate = 0.0f;
    float m_startLoadingTime = 0.0f;
    float m_startLoadingRealtime = 0.0f;
    
    /// <summary>
    /// Callback for the current load only. LoadingDone clears it after invoking it.
    /// </summary>
    Action OnActionLoadingDone = null;
    public event Action OnActionStartLoading = null;
    public event Action<float> OnActionUpdateUiPrograssRate = null;

#region Get Set Func
    public bool IsWorking { get { return m_state != State.None; } }

    public bool IsStateLoadingDone { get { return m_state == State.LoadingDone; } }

    public bool IsFinishLoadLevel { get { return m_loadLevelPrograssRate >= 1.0f; } }
#endregion // Get Set Func

    /// <summary>
    /// Scene loading is weighted 0.2 and extra progress 0.8, so the total reaches 1 only after
    /// UpdateLoadExtraPrograssRate reports 1. Uses fade and loading UI with no completion callback.
    /// </summary>
    public void StartBattleSceneLoading(string dungeonName)
    {
        if (m_state != State.None)
            DalnoTix.LogError("Failed StartLoading : invalid state(" + m_state + ")");

        m_loadLevelQueue.Clear();
        m_loadLevelQueue.Enqueue( new KeyValuePair<string, bool>(SceneName.BattleScene.ToString(), false));
        m_loadLevelQueue.Enqueue( new KeyValuePair<string, bool>(dungeonName, false));

        m_maxRateForLoadLevel = 0.2f;
        m_maxRateForLoadExtra = 0.8f;

        StartLoading(null, true, true);
    }

    /// <summary>
    /// Queues a RefreshInfo village job unless coming from no scene or from the prologue, then any
    /// job passed in. Then loads VillageScene with fade and loading UI, weighting scene load 0.4
    /// and extra progress 0.6.
    /// </summary>
    public void StartVillageSceneLoadingFrom(SceneName curSceneName, ReserveSceneJob.VillageSceneJobInfo reserveSceneJobInfo = null)
    {
        // update 정보
        if (curSceneName != SceneName.None && curSceneName != SceneName.PrologueScene)
        {
            Singleton<ReserveSceneJob>.Instance.EnqueueVillageSceneJob(new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.RefreshInfo));
        }

        if (reserveSceneJobInfo != null)
        {
            Singleton<ReserveSceneJob>.Instance.EnqueueVillageSceneJob(reserveSceneJobInfo);
        }

        m_maxRateForLoadLevel = 0.4f;
        m_maxRateForLoadExtra = 0.6f;
        // load
        StartLoading(SceneName.VillageScene.ToString(), null, true, true);
    }

    /// <summary>
    /// No fade and no loading UI, and all progress comes from scene loading, so actionLoadingDone
    /// runs as soon as the dungeon scene finishes.
    /// </summary>
    public void StartBossMapLoading(string dungeonName, Action actionLoadingDone )
    {
        m_maxRateForLoadLevel = 1.0f;
        m_maxRateForLoadExtra = 0.0f;

        StartLoading(dungeonName, actionLoadingDone, false, false);
    }

    /// <summary>
    /// Fades but shows no loading UI, and extra progress has no weight.
    /// </summary>
    public void StartPrologeSceneLoading()
    {
        m_maxRateForLoadLevel = 1.0f;
        m_maxRateForLoadExtra = 0.0f;

        StartLoading(SceneName.PrologueScene.ToString(), null, true);
    }
    
    /// <summary>
    /// Ignores values lower than the current one, so progress never goes backwards. Larger values
    /// are clamped to 1.
    /// </summary>
    public void UpdateLoadExtraPrograssRate(float rate)
    {
        if( rate >= m_loadExtraPrograssRate )
            m_loadExtraPrograssRate = Mathf.Clamp01(rate);
    }

    /// <summary>
    /// Expected after LoadingDone. With the UI shown, it fades to black, hides the UI and then
    /// fades in; otherwise it fades in directly. Reset then returns the state to None.
    /// </summary>
    public void CompleteLoading()
    {
        if (m_state != State.LoadingDone)
            DalnoTix.LogError("complete loading error : invalid state : " + m_state);

        m_state = State.FadeIn;
        
        if (m_isShowLoadingUI)
        {
            if (m_isWorkFade)
                Singleton<ScreenFader>.Instance.FadeOut(FadeOutLoadingUiTime, HideLoadingUI);
            else
                HideLoadingUI();
        }
        else
        {
            FadeInAndReset();
        }
    }

    /// <summary>
    /// Rejects a new request unless idle, then replaces the queue with this single scene.
    /// </summary>
    void StartLoading(string sceneName, Action actionLoadingDone = null, bool isFade = true, bool isShowLoadingUI = false, bool isLoadAdditive = false)
    {
        if (m_state != State.None)
        {
            DalnoTix.LogError("Failed StartLoading : invalid state(" + m_state + ")");
            return;
        }

        m_loadLevelQueue.Clear();
        m_loadLevelQueue.Enqueue(new KeyValuePair<string, bool>(sceneName, isLoadAdditive));

        StartLoading(actionLoadingDone, isFade, isShowLoadingUI);
    }

    /// <summary>
    /// All rates are reset before the fade so progress from an earlier load is not carried over.
    /// The chained callbacks start the coroutines only after fading and showing the UI have
    /// finished.
    /// </summary>
    void StartLoading(Action actionLoadingDone, bool isFade, bool isShowLoadingUI)
    {
        m_isWorkFade = isFade;
        m_isShowLoadingUI = isShowLoadingUI;
        OnActionLoadingDone = actionLoadingDone;

        m_totalLoadLevelCount = m_loadLevelQueue.Count;
        m_totalPrograssRate = 0.0f;
        m_loadLevelPrograssRate = 0.0f;
        m_loadExtraPrograssRate = 0.0f;
        m_uiTotalPrograssRate = 0.0f;

        m_state = State.FadeOut;
        m_startLoadingRealtime = DAProfiler.GetCurrentTime();

        if (m_isShowLoadingUI)
        {
            if (m_isWorkFade)
                Singleton<ScreenFader>.Instance.FadeOut(FadeOutTime, ShowLoadingUI);
            else
                ShowLoadingUI();
        }
        else if (m_isWorkFade)
        {
            Singleton<ScreenFader>.Instance.FadeOut(FadeOutTime, StartLoading);
        }
        else
        {
            StartLoading();
        }
    }

    /// <summary>
    /// Both coroutines run on this object, which Awake keeps alive across scene loads.
    /// </summary>
    void StartLoading()
    {
        if (OnActionStartLoading != null)
            OnActionStartLoading();

        m_startLoadingTime = Time.realtimeSinceStartup;
        
        StartCoroutine(LoadLevel());
        StartCoroutine(UpdateTotalPrograss());
    }

    void ShowLoadingUI()
    {
        // Paired with the removal in HideLoadingUI, so the handler is attached once per load.
        OnActionUpdateUiPrograssRate += UIManager.Instance.LoadingUI.OnUpdateMainPrograss;
        UIManager.Instance.LoadingUI.EnableUI(LoadingUI.ImageSetType.Loading, true, false, false, false, true);

        if (m_isWorkFade)
            Singleton<ScreenFader>.Instance.FadeIn(FadeToLoadingUiTime, StartLoading);
        else
            StartLoading();
    }

    void HideLoadingUI()
    {
        UIManager.Instance.LoadingUI.DisableUI();
        OnActionUpdateUiPrograssRate -= UIManager.Instance.LoadingUI.OnUpdateMainPrograss;

        FadeInAndReset();
    }

    /// <summary>
    /// Example for battle: a scene rate of 1 and an extra rate of 0.5 give 0.2 + 0.4 = 0.6.
    /// </summary>
    void UpdateTotalPrograssRate()
    {
        float levelPrograssRate = m_maxRateForLoadLevel * m_loadLevelPrograssRate;
        float extraPrograssRate = m_maxRateForLoadExtra * m_loadExtraPrograssRate;
        m_totalPrograssRate = levelPrograssRate + extraPrograssRate;
    }
    
    void UpdateProgressBarUI()
    {
        if (Time.realtimeSinceStartup - m_startLoadingTime >= DisplayPrograssStartDelayTime || m_totalPrograssRate >= MinDisplayPrograssRate)
        {
            if (m_uiTotalPrograssRate < m_totalPrograssRate)
            {
                // Example: with a total of 1 and the bar at 0.5, at 60 fps the bar gains about
                // 0.17 per frame and reaches 1 in three frames. The clamp keeps the bar from
                // passing the total.
                float prograssRateSpeed = m_totalPrograssRate >= 1.0f ? PrograssRateSpeedPerSecOnLoadingComplete : PrograssRateSpeedPerSec;
                m_uiTotalPrograssRate = Mathf.Clamp(m_uiTotalPrograssRate + Time.deltaTime * prograssRateSpeed, 0, m_totalPrograssRate);
            }
            
            if (OnActionUpdateUiPrograssRate != null)
                OnActionUpdateUiPrograssRate(m_uiTotalPrograssRate);
            
            // With the UI shown, loading completes here when the animated bar reaches 1, not when
            // the raw total does.
            if( m_uiTotalPrograssRate >= 1.0f )
                LoadingDone();
        }
    }

    IEnumerator LoadLevel()
    {
        m_state = State.Loading;

        while (m_loadLevelQueue.Count > 0)
        {
            var loadingInfo = m_loadLevelQueue.Dequeue();
            string levelName = loadingInfo.Key;
            bool isLoadingAdditive = loadingInfo.Value;

            // Assetbundle Load
            if (AssetBundles.AssetBundleManager.IsInAssetBundles(levelName))
            {
                DalnoTix.Log("AssetBundle Load Level: " + levelName + ", " + isLoadingAdditive);

                AssetBundles.AssetBundleLoadOperation request = AssetBundles.AssetBundleManager.LoadLevelAsync(levelName, isLoadingAdditive);

                // A null request skips this scene without loading it.
                if (request == null)
                    continue;

                while (!request.IsDone())
                {
                    // The bundle download fills the first half of this scene's share and the scene
                    // load fills the second half.
                    UpdateLoadLevelProgressRate(request.Progress() * 0.5f, false);
                    yield return null;
                }

                AsyncOperation ao = SceneManager.LoadSceneAsync(levelName, isLoadingAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);

                while (!ao.isDone)
                {
                    UpdateLoadLevelProgressRate(0.5f + ao.progress * 0.5f, ao.isDone);
                    yield return null;
                }

                // The bundle is unloaded only after the scene has finished loading from it.
                AssetBundles.AssetBundleManager.UnloadAssetBundleByAssetName(levelName);
            }
            else
            {
                // normal Load
                DalnoTix.Log("Normal Load Level: " + levelName);

                AsyncOperation ao = SceneManager.LoadSceneAsync(levelName, isLoadingAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
                
                while (!ao.isDone)
                {
                    UpdateLoadLevelProgressRate(ao.progress, ao.isDone);
                    yield return null;
                }
            }
        }
        
        // Forces the scene rate to 1 once the queue is empty, including when every scene was
        // skipped.
        UpdateLoadLevelProgressRate(1.0f, true);
    }

    /// <summary>
    /// Each scene gets an equal share. The number finished is the total minus one minus the
    /// remaining queue, because the current scene is already dequeued, plus the current fraction.
    /// With two scenes, the first at 0.5 gives (0 + 0.5) / 2 = 0.25 and the second at 0.5 gives (1
    /// + 0.5) / 2 = 0.75.
    /// </summary>
    private void UpdateLoadLevelProgressRate(float progress, bool isDone)
    {
        // If the total count is zero, or nothing is queued and the current load is done, the rate
        // is simply 1.
        if (m_totalLoadLevelCount > 0 && (m_loadLevelQueue.Count > 0 || isDone == false))
        {
            float totalCount = m_totalLoadLevelCount;
            float remainCount = m_loadLevelQueue.Count;
            m_loadLevelPrograssRate = Mathf.Clamp01(1.0f / totalCount * (Mathf.Max(0f, totalCount - 1.0f - remainCount) + progress));
        }
        else
        {
            m_loadLevelPrograssRate = 1.0f;
        }
    }

    IEnumerator UpdateTotalPrograss()
    {
        // The loop runs until both scene loading and extra progress bring the total to 1.
        while (m_totalPrograssRate < 1.0f)
        {
            UpdateTotalPrograssRate();
            yield return null;
        }
        
        UpdateTotalPrograssRate();

        // Without the loading UI, this coroutine completes the load itself. With the UI shown,
        // Update and UpdateProgressBarUI do it instead.
        if( !m_isShowLoadingUI && m_state == State.Loading && m_totalPrograssRate >= 1.0f )
		{
			LoadingDone();
		}
    }

    void LoadingDone()
    {
        m_state = State.LoadingDone;
        // Pins the total at 1 so later checks see a finished load.
        m_totalPrograssRate = 1.0f;

        if (OnActionLoadingDone != null)
        {
            OnActionLoadingDone();
        }
        OnActionLoadingDone = null;
    }

    void FadeInAndReset()
    {
        if (m_isWorkFade)
            Singleton<ScreenFader>.Instance.FadeIn(FadeInTime, Reset);
        else
            Reset();
    }

    void Reset()
    {
        m_state = State.None;
        m_loadLevelQueue.Clear();
    }

    /// <summary>
    /// Unity message after a scene load. Logs the build index cast to SceneName and forces a
    /// garbage collection.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        DalnoTix.Log((SceneName)level + " loaded.");
        GC.Collect();
    }

    void Awake()
    {
        // Keeps this manager and its running coroutines alive through the Single-mode scene loads
        // it triggers.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The bar moves only while scenes are loading with the loading UI shown. In every other state
    /// it does not move.
    /// </summary>
    void Update()
    {
        if (m_isShowLoadingUI && m_state == State.Loading)
        {
            UpdateProgressBarUI();
        }
    }

    /// <summary>
    /// Adds a handler that runs the action on the next loading start and then unsubscribes itself.
    /// tempAction is declared before the lambda so the lambda can refer to itself.
    /// </summary>
    public void SetOneTimeActionStartLoading(Action oneTimeAction)
    {
        Action tempAction = null;
        tempAction = () =>
        {
            if (oneTimeAction != null)
                oneTimeAction();

            OnActionStartLoading -= tempAction;
        };
        OnActionStartLoading += tempAction;
    }
}
