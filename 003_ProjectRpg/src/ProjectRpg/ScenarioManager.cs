/*
 * Runs two kinds of scripted sequences, main scenarios and content tutorials, on one shared
 * ScenarioActController. The start paths for both refuse to begin while another sequence is
 * active. Initialization, either synchronous or as a coroutine, creates the controller, clears the
 * state of both kinds and loads the XML act of each valid data row into a dictionary keyed by ID.
 * IsInitialized keeps Update and the UI events inert until that loading has finished. Content
 * tutorials are queued for the village when building, quest, dungeon or hero conditions hold, or
 * started directly by checks tied to a scene. Main scenarios advance on server responses, which
 * replace CurrentScenarioData and may reserve a continuous follow-up. OnEnable attaches the
 * response and condition handlers, and OnDisable detaches them.
 */
using System.Collections;
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    public class ScenarioManager : Singleton<ScenarioManager>
    {
        #region initialize

        /// <summary>
        /// Checks the quitting flag before touching Instance, so callers during shutdown get false
        /// instead of reading the singleton.
        /// </summary>
        public static bool IsInitialized
            => IsApplicationIsQuitting ? false : Instance.m_isInit;

        /// <summary>
        /// Also counts as active while a continuous scenario is reserved, so in the gap between an
        /// end-scenario response and TryStartContinuousScenario no tutorial or scenario start is
        /// accepted.
        /// </summary>
        public static bool IsScenarioActivated
            => IsApplicationIsQuitting ? false : Instance.m_actController != null && (Instance.m_actController.IsActivated || Instance.IsReserveContinuousScenario);

        public static bool IsDelayBattleResultUI
        {
            get
            {
                // Returning early here also guarantees that m_actController is non-null before the
                // next line dereferences it.
                if (IsScenarioActivated == false)
                    return false;

                return Instance.m_actController.IsDelayBattleResultUI;
            }
        }

        /// <summary>
        /// Set true only as the last step of Initialize or of InitializeAsyncCoroutine, so it stays
        /// false for the whole time assets are loading.
        /// </summary>
        private bool                m_isInit					= false;
        /// <summary>
        /// Created lazily by either initializer and reused if already present; most members below
        /// dereference it without a null check, so an initializer must have run first.
        /// </summary>
        private ScenarioActController m_actController			= null;

        public BasicTutorialSkipUI TutorialSkipUI
		    => m_actController.TutorialSkipUI;

		/// <summary>
		/// Synchronous path: the controller is initialized, then main scenario state is reset and
		/// its XML loaded, then content tutorial state is reset and its XML loaded, and only after
		/// that is m_isInit raised.
		/// </summary>
		public void Initialize()
        {
            if (m_actController == null)
                m_actController = new ScenarioActController();

            m_actController.Initialize();

            InitializeMainScenario();

            InitializeContentTutorial();

			m_isInit = true;
			DalnoTix.Log("ScenarioManager Init Completed.");
        }

        /// <summary>
        /// State is reset right away, but loading continues over later frames, so IsInitialized
        /// remains false until the coroutine finishes.
        /// </summary>
        public void InitializeAsync()
        {
            if (m_actController == null)
                m_actController = new ScenarioActController();

            ResetMainScenario();
            ResetContentTutorial();

            StartCoroutine(InitializeAsyncCoroutine());
        }

        private IEnumerator InitializeAsyncCoroutine()
        {
            // Each yield on a nested StartCoroutine waits for that coroutine to end, so the
            // controller, the scenario XML and the tutorial XML load strictly one after another.
            yield return StartCoroutine(m_actController.InitializeAsync(this));

            yield return StartCoroutine(LoadScenarioXmlDatasAsync());

            yield return StartCoroutine(LoadContentTutorialXmlDatasAsync());

            m_isInit = true;
			DalnoTix.Log("ScenarioManager Init Async Completed.");
		}

        /** 컨트롤 UI가 사용 중인지 확인
	    @param	controlUI	체크할 컨트롤 UI
	    @return 사용중일 경우 true 리턴, 그렇지 않으면 false
         */
        public bool ContainControlUI(ScenarioControlUI controlUI)
        {
            // This is the only UI query that works before an initializer has created the
            // controller; there it simply reports false.
            if (m_actController == null)
                return false;

            return m_actController.ContainControlUI(controlUI);
        }

        // 컨트롤 UI가 활성화되었을 때 이벤트
        public bool OnEnabledControlUI(ScenarioControlUI controlUI)
        {
            // The false return tells the caller that the event was not forwarded because
            // initialization has not finished.
            if (IsInitialized == false)
                return false;

            m_actController.OnEnabledControlUI(controlUI);
            return true;
        }

        // 컨트롤 UI가 비활성화되었을 때 이벤트
        public void OnDisabledControlUI(ScenarioControlUI controlUI)
        {
            if (IsInitialized == false)
                return;

            m_actController.OnDisabledControlUI(controlUI);
        }

        /** 마을 시나리오용 UI 객체 변경
	    @param	villageSceneUI	변경할 마을 UI 객체
         */
        public void SetVillageSceneUI(VillageSceneUI villageSceneUI = null)
        {
            // Like the other setters below, this has no guard and needs m_actController to exist
            // already.
            m_actController.SetVillageSceneUI(villageSceneUI);
        }

        public void SetVillageObjectManager(VillageObjectManager villageObjectManager)
        {
            m_actController.SetVillageObjectManager(villageObjectManager);
        }

        /* battle */
        public void SetBattleScene(IBattleScene battleScene)
        {
			m_actController.SetBattleScene(battleScene);
		}

        public void SetBattleObjectManager(IBattleObjectManager battleObjectManager)
        {
			m_actController.SetBattleObjectManager(battleObjectManager);
		}
        /* battle */

        /* Scenario Use API */
        public SummonedCreatureID GetScenarioSelectSummonedCreatureID()
        {
            // The chosen summoned creature is reported only while an act is playing; otherwise the
            // result is None.
            if (m_actController.IsActivated == false)
                return SummonedCreatureID.None;

            return m_actController.ScenarioSelectSummonedCreatureID;
        }

		/// <summary>
		/// Order matters here. A tutorial waiting on the battle end is completed first, and that
		/// can leave no scenario active, so the check is repeated before any defeat handling. A
		/// loss only fails the act when the controller reports IsFailureWhenDefeated. An active
		/// tutorial takes precedence over the current main scenario.
		/// </summary>
		public void EndBattleProcess(bool isBattleWin)
		{
            if (IsScenarioActivated == false)
                return;

            if (ActiveContentTutorialData != null)
            {
                // This can end the tutorial right away, either through a completion deferred
                // during battle or through the SummonedCreature case.
                EndBattleContentTutorialProcess();

                if (IsScenarioActivated == false)
                    return;
            }

            if (isBattleWin == false && m_actController.IsFailureWhenDefeated)
            {
                // Ending with false records no completion and sends no server request, so the
                // tutorial stays eligible to run again.
                if (ActiveContentTutorialData != null)
                    EndCurrentContentTutorial(false);
                else if (CurrentScenarioData != null)
                    EndCurrentScenario(false);
            }
        }

        public void OnNotifyBattleState(ScenarioConditionBattleState.BattleState state, int param = -1)
        {
            // Notifications are dropped both before initialization and whenever no act is playing,
            // so battle states outside an act have no effect.
            if (IsInitialized == false)
                return;

            if (m_actController.IsActivated == false)
                return;

            m_actController.OnNotifyBattleState(state, param);
        }
		/* Scenario Use API */

		/* Monobehaviour Events */
        private void OnEnable()
        {
            // Subscribes the end-scenario response handler and the tutorial handlers to the
            // GameRequest, VillageInfoManager and QuestController singletons.
            ChainMainScenarioActions();

            ChainContentTutorialActions();
        }

        private void OnDisable()
        {
            // Each unchain step skips a singleton whose quitting flag is set, so disabling during
            // shutdown does not reach into torn-down managers.
            UnchainMainScenarioActions();

            UnchainContentTutorialActions();
        }

        private void Update()
        {
            // Nothing advances until initialization completes, even if an act was started earlier.
            if (IsInitialized == false)
                return;

            if(m_actController.IsActivated)
            {
                bool isAutoComplete;

                // The act advances by the frame's delta time; when the controller reports
                // auto-completion, CompleteAct is called in the same frame.
                m_actController.UpdateAct(UnityEngine.Time.deltaTime, out isAutoComplete);

                if (isAutoComplete)
                    m_actController.CompleteAct();
            }
        }
        /* Monobehaviour Events */

        #endregion
        #region content tutorial

        public ContentTutorialData  ActiveContentTutorialData   { get; private set; }
        /// <summary>
        /// Derived from ActiveContentTutorialData and None when no tutorial is active;
        /// CheckContentTutorialUsing compares against it.
        /// </summary>
        public ContentTutorialID    ActiveContentTutorialID     => (ActiveContentTutorialData != null) ? ActiveContentTutorialData.ID : ContentTutorialID.None;

        /// <summary>
        /// Raised by EndCurrentContentTutorial with the tutorial's ID and whether it completed,
        /// after the active data has already been cleared.
        /// </summary>
        public event System.Action<ContentTutorialID, bool> OnActionEndContentTutorial = null;

        /// <summary>
        /// Set when a tutorial finishes during an active battle, which defers its completion until
        /// EndBattleContentTutorialProcess runs; TryStartContentTutorial and
        /// SetupCompletedContentTutorials clear it.
        /// </summary>
        private bool                m_isReserveEndBattleContentTutorial             = false;

        /// <summary>
        /// Holds the IDs from the server list passed to SetupCompletedContentTutorials plus those
        /// completed in this session.
        /// </summary>
        private HashSet<ContentTutorialID>                      m_completedContentTutorialSet       = new HashSet<ContentTutorialID>();
        /// <summary>
        /// Filled only by the XML loaders; cut-scene-only tutorials have no entry here.
        /// </summary>
        private Dictionary<ContentTutorialID, ScenarioAct>      m_contentTutorialDictionary         = new Dictionary<ContentTutorialID, ScenarioAct>();
        /// <summary>
        /// FIFO of village tutorials that wait for a caller to dequeue and start them;
        /// AddReservedContentTutorial keeps the IDs in it unique.
        /// </summary>
        private Queue<ContentTutorialID>                        m_reservedVillageContentTutorials   = new Queue<ContentTutorialID>();

        /* public */

        // 튜토리얼 id값이 기본 연출(시네마틱/컷씬 방식)인지 확인
        public static bool IsContentTutorialDefaultCutScene(ContentTutorialData contentTutorialData)
        {
            // True only when there is no XML name and the cut-scene ID is positive; for example,
            // an empty XmlName with ScenarioCutSceneID 3 plays a cut scene, while a row with an
            // XmlName uses its XML act even if it also has a cut-scene ID.
            if (contentTutorialData == null)
                return false;

            return string.IsNullOrEmpty(contentTutorialData.XmlName) && contentTutorialData.ScenarioCutSceneID > 0;
        }

        // 완료된 컨텐츠 튜토리얼 목록 세팅
        public void SetupCompletedContentTutorials(List<int> endContentTutorialIdList)
        {
            // The set is replaced, not merged, and a null list leaves it empty; any completion
            // still deferred from a battle is dropped as well.
            m_isReserveEndBattleContentTutorial = false;

            m_completedContentTutorialSet.Clear();

            if (endContentTutorialIdList != null)
            {
                foreach (var id in endContentTutorialIdList)
                    AddCompletedContentTutorialID((ContentTutorialID)id);
            }
        }

        // 완료된 컨텐츠 튜토리얼인지 확인
        public bool IsCompletedContentTutorial(ContentTutorialID contentTutorialID)
        {
            return m_completedContentTutorialSet.Contains(contentTutorialID);
        }

        // 예약된 마을 컨텐츠 튜토리얼인지 확인
        public bool IsReservedContentTutorial(ContentTutorialID contentTutorialID)
        {
            return m_reservedVillageContentTutorials.Contains(contentTutorialID);
        }

        // 튜토리얼 시작 시도
        public bool TryStartContentTutorial(ContentTutorialID contentTutorialID)
        {
            // A start is refused while anything is active, including a reserved continuous
            // scenario, and for the None ID; an ID with no data row is logged and also refused.
            if (IsScenarioActivated || contentTutorialID == ContentTutorialID.None)
                return false;

            ContentTutorialData contentTutorialData = Singleton<GameData>.Instance.GetContentTutorialData(contentTutorialID);
            if (contentTutorialData == null)
            {
                DalnoTix.LogError("failed try start content tutorial : " + contentTutorialID, true);
                return false;
            }

            // Set before playback so that the completion callback, and any end-of-battle
            // processing, see this tutorial as the active one.
            ActiveContentTutorialData = contentTutorialData;

            m_isReserveEndBattleContentTutorial = false;

            if (IsContentTutorialDefaultCutScene(contentTutorialData))
            {
                m_actController.PlayActCutScene(contentTutorialData.ScenarioCutSceneID, OnCompletedContentTutorial);
            }
            else
            {
                var scenarioAct = GetScenarioAct(contentTutorialData.ID);
                if (scenarioAct != null)
                {
                    m_actController.PlayAct(scenarioAct, OnCompletedContentTutorial);
                }
                else
                {
                    // With no loaded act, for example when the asset failed to load, the tutorial
                    // completes at once and the method still returns true.
                    OnCompletedContentTutorial();
                }
            }

            return true;
        }

        // 마을 진입시 컨텐츠 튜토리얼 체크
        public void CheckEnterVillageContentTutorial()
        {
            // Only queues tutorials and starts none of them; the order of the checks (building
            // open, village after battle clear, quest reward, hero evolve) sets the order in which
            // they later dequeue.
            List<ContentTutorialData> contentTutorialDatas = null;

            // 건물 오픈 체크            
            contentTutorialDatas = Singleton<GameData>.Instance.GetContentTutorialDatas(ContentTutorialConditionType.BuildingOpen);
            foreach (ContentTutorialData contentTutorialData in contentTutorialDatas)
            {
                CheckAndReserveBuildingOpenContentTutorial(contentTutorialData);
            }

            // 마을 진입시 체크
            contentTutorialDatas = Singleton<GameData>.Instance.GetContentTutorialDatas(ContentTutorialConditionType.VillageAfterBattleClear);
            foreach (ContentTutorialData contentTutorialData in contentTutorialDatas)
            {
                CheckAndReserveVillageAfterBattleClearContentTutorial(contentTutorialData);
            }

            // 퀘스트 보상 후 체크
            contentTutorialDatas = Singleton<GameData>.Instance.GetContentTutorialDatas(ContentTutorialConditionType.QuestReward);
            foreach (ContentTutorialData contentTutorialData in contentTutorialDatas)
            {
                CheckAndReserveQuestRewardContentTutorial(contentTutorialData);
            }

            // 영웅 진화 체크
            CheckAndReserveHeroEvolveContentTutorial();
        }

        /* 씬별 체크 */
        // 토탈 맵(사계의 세계)에서 체크
        public bool CheckAndTryStartContentTutorialForTotalWorldMap()
        {
            // This early exit repeats the check that TryStartContentTutorial makes, so the
            // conditions are not evaluated while a sequence runs.
            if (IsScenarioActivated)
                return false;

            if (CheckAndTryStartWorldClearRewardContentTutorial())
                return true;

            return false;
        }

        // 월드 맵(마을 바깥) 체크
        public bool CheckAndTryStartContentTutorialForWorldMap()
        {
            if (IsScenarioActivated)
                return false;

            if (CheckAndTryStartEquipmentSetDropStageContentTutorial())
                return true;

            return false;
        }

        // 전투 진입 직후 체크 (아직 결과는 받지 못한 상태)
        public bool CheckAndTryStartContentTutorialWhenBattleStart()
        {
            if (IsScenarioActivated)
                return false;

            // 바하무트 소환
            if (CheckAndTryStartSummonBahamutContentTutorial())
                return true;

            return false;
        }

        // 전투 스테이지 시작 시 CheckAndTryStartContentTutorialWhenBattleStart()와 역할이 비슷함
        public bool CheckAndTryStartContentTutorialForBattleStageStart()
        {
            if (IsScenarioActivated)
                return false;

            // Uses the dungeon currently recorded in BattleInfo; the first unused BattleStageStart
            // row that names that dungeon is the one started.
            ContentTutorialData contentTutorialData = CheckBattleStageStartContentTutorial(Singleton<BattleInfo>.Instance.DungeonID);
            if (contentTutorialData != null)
            {
                return TryStartContentTutorial(contentTutorialData.ID);
            }

            return false;
        }
        /* 씬별 체크 */

        // 예약된 마을 컨텐츠 튜토리얼을 하나씩 꺼내서 실행
        public ContentTutorialID DequeueReservedVillageContentTutorial()
        {
            // Returns None on an empty queue, so a caller can loop until it gets None.
            if (m_reservedVillageContentTutorials.Count <= 0)
                return ContentTutorialID.None;

            // The dequeued ID no longer counts as reserved, so unless the caller starts or
            // completes it, the next village check can queue it again.
            return m_reservedVillageContentTutorials.Dequeue();
        }
        /* public */

        /* private */

        // 튜토리얼 진행중 전투가 종료될 경우
        private void EndBattleContentTutorialProcess()
        {
            // Does nothing unless a tutorial is the active sequence.
            if (IsScenarioActivated && ActiveContentTutorialData != null)
            {
                // 전투 중 완료가 예약된 튜토리얼은 전투가 끝난 시점에 완료 처리한다.
                if (m_isReserveEndBattleContentTutorial)
                {
                    // The flag is cleared first, and OnCompletedContentTutorial checks
                    // BattleInfo.IsActiveBattle again, so the tutorial ends here only if the
                    // battle is already reported inactive; otherwise the completion is deferred
                    // again.
                    m_isReserveEndBattleContentTutorial = false;
                    OnCompletedContentTutorial();
                    return;
                }

                // 전투 전 소환수 선택 연출을 해야하는 튜토리얼에 대한 처리(전투 끝내기 UI와 같이 강제 차단되었을 때 선택 연출 없이 강제 완료 처리된 것이면 여기에서 강제 완료 처리)
                if (ActiveContentTutorialID == ContentTutorialID.SummonedCreature)
                {
                    OnCompletedContentTutorial();
                }
            }
        }

        // Process Content Tutorial ENDING
        private void OnHandleResEndContentTutorial(PkResEndContentTutorial pkResEndContentTutorial)
        {
            // A failed result is only logged; the ID has already been added to the completed set
            // locally and is not removed.
            if (NetEventErrorHandler.CheckPacketResult(pkResEndContentTutorial.Result, typeof(PkResEndContentTutorial).ToString()) == false)
            {
                DalnoTix.LogError("Failed " + typeof(PkResEndContentTutorial) + " : " + pkResEndContentTutorial.Result, true);
            }
        }
        // !Process Content Tutorial ENDING

        // Content Tutorial 조건 체크
        private void OnEventRefreshBuilding(BuildingID buildingID, int buildingLevel)
        {
            // The building level is ignored; every BuildingOpen tutorial tied to this building is
            // re-checked.
            CheckAndReserveBuildingOpenContentTutorial(buildingID);
        }

        private void OnEventResultCompleteQuest(PacketResultCode resultCode, QuestType questType, int questID)
        {
            // Only successful completions of main quests can reserve quest reward tutorials.
            if (resultCode != PacketResultCode.SUCCESS)
                return;

            if (questType == QuestType.MAIN)
            {
                CheckAndReserveQuestRewardContentTutorial((QuestID)questID);
            }
        }
        // !Content Tutorial 조건 체크

        private void ResetContentTutorial()
        {
            // Clears only the active tutorial; the completed set, the reserved queue and the
            // loaded acts are kept.
            ActiveContentTutorialData = null;
        }

        private void InitializeContentTutorial()
        {
            ResetContentTutorial();

            LoadContentTutorialXmlDatas();
        }

        private void ChainContentTutorialActions()
        {
            // Process Content Tutorial ENDING
            Singleton<GameRequest>.Instance.OnResEndContentTutorial += OnHandleResEndContentTutorial;
            // !Process Content Tutorial ENDING

            // Content Tutorial 조건 체크
            Singleton<VillageInfoManager>.Instance.OnActionRefreshBuilding += OnEventRefreshBuilding;
            Singleton<QuestController>.Instance.OnActionResultCompleteQuest += OnEventResultCompleteQuest;
            // !Content Tutorial 조건 체크
        }

        private void UnchainContentTutorialActions()
        {
            // Process Content Tutorial ENDING
            if (GameRequest.IsApplicationIsQuitting == false)
                Singleton<GameRequest>.Instance.OnResEndContentTutorial -= OnHandleResEndContentTutorial;
            // !Process Content Tutorial ENDING

            // Content Tutorial 조건 체크
            if (VillageInfoManager.IsApplicationIsQuitting == false)
            {
                Singleton<VillageInfoManager>.Instance.OnActionRefreshBuilding -= OnEventRefreshBuilding;
            }

            if (QuestController.IsApplicationIsQuitting == false)
            {
                Singleton<QuestController>.Instance.OnActionResultCompleteQuest -= OnEventResultCompleteQuest;
            }
            // !Content Tutorial 조건 체크
        }

        /// <summary>
        /// Loads each valid row synchronously; rows that fail IsValidData or yield no act get no
        /// dictionary entry, and Dictionary.Add throws if an ID is loaded twice.
        /// </summary>
        private void LoadContentTutorialXmlDatas()
        {
            // 튜토리얼 시나리오 데이터 불러오기
            ContentTutorialData[] contentTutorialDataList = Singleton<GameData>.Instance.ContentTutorialDataList;
            foreach (ContentTutorialData contentTutorialData in contentTutorialDataList)
            {
                if (IsValidData(contentTutorialData) == false)
                    continue;

                ScenarioAct scenarioAct = ScenarioActController.LoadScenarioAct(contentTutorialData.XmlName);
                if (scenarioAct != null)
                {
                    scenarioAct.Reset();

                    m_contentTutorialDictionary.Add(contentTutorialData.ID, scenarioAct);
                }
            }
        }

        /// <summary>
        /// True only for a non-None ID that has an XML name; cut-scene rows are rejected quietly
        /// because they need no XML, and rows with neither are logged as an error.
        /// </summary>
        private static bool IsValidData(ContentTutorialData contentTutorialData)
        {
            if (contentTutorialData.ID == ContentTutorialID.None)
                return false;

            if (string.IsNullOrEmpty(contentTutorialData.XmlName))
            {
                if (contentTutorialData.ScenarioCutSceneID > 0)
                    return false;

                DalnoTix.LogError("failed load scenario act asset : " + contentTutorialData.ID, true);
                return false;
            }

            return true;
        }

        private IEnumerator LoadContentTutorialXmlDatasAsync()
        {
            // 튜토리얼 시나리오 데이터 불러오기
            ContentTutorialData[] contentTutorialDataList = Singleton<GameData>.Instance.ContentTutorialDataList;
            foreach (ContentTutorialData contentTutorialData in contentTutorialDataList)
            {
                if (IsValidData(contentTutorialData) == false)
                    continue;

                // The callback sets this flag, and the loop below yields one frame at a time until
                // it does, so only one asset loads at a time.
                bool isDone = false;

                StartCoroutine(ResourceLoader.LoadAssetAsync<UnityEngine.TextAsset>(contentTutorialData.XmlName,
                (UnityEngine.TextAsset textAsset) =>
                {
                    ScenarioAct scenarioAct = ScenarioActController.MakeScenarioAct(textAsset, contentTutorialData.XmlName);
                    if (scenarioAct != null)
                    {
                        scenarioAct.Reset();

                        m_contentTutorialDictionary.Add(contentTutorialData.ID, scenarioAct);
                    }

                    isDone = true;
                }));


                while (isDone == false)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Returns null for any ID without a loaded act, which sends TryStartContentTutorial down
        /// its immediate-completion branch.
        /// </summary>
        private ScenarioAct GetScenarioAct(ContentTutorialID contentTutorialID)
        {
            ScenarioAct result;

            if (m_contentTutorialDictionary.TryGetValue(contentTutorialID, out result))
                return result;

            return null;
        }

        /// <summary>
        /// Repeated IDs are ignored, so adding the same ID twice has no effect.
        /// </summary>
        private void AddCompletedContentTutorialID(ContentTutorialID contentTutorialID)
        {
            if (m_completedContentTutorialSet.Contains(contentTutorialID))
                return;

            m_completedContentTutorialSet.Add(contentTutorialID);
        }

        private void OnCompletedContentTutorial()
        {
            // During a battle the ending is deferred to EndBattleContentTutorialProcess; outside a
            // battle the tutorial ends at once as completed.
            if (Singleton<BattleInfo>.Instance.IsActiveBattle)
            {
                m_isReserveEndBattleContentTutorial = true;

                // 전투 종료/퇴각 UI가 나타나지 않도록 방지
                m_actController.TouchGuideUI.SetDeactivate();
            }
            else
            {
                EndCurrentContentTutorial(true);
            }
        }

        private void EndCurrentContentTutorial(bool isComplete)
        {
            // The ID is captured before the data is cleared, because ActiveContentTutorialID is
            // derived from that data and would become None.
            ContentTutorialID completedContentTutorialID = ActiveContentTutorialID;

            ActiveContentTutorialData = null;

            if (isComplete)
                AddCompletedContentTutorialID(completedContentTutorialID);

            // The act is reset only if it is still playing; the immediate-completion path may
            // never have started one.
            if (m_actController.IsActivated)
                m_actController.ResetAct();

            // ArenaOpen is recorded only locally and never reported to the server, so after the
            // next SetupCompletedContentTutorials it can be reserved again whenever the arena
            // defence deck is empty.
            if (isComplete && completedContentTutorialID != ContentTutorialID.ArenaOpen)
            {
                // The request is queued rather than sent now; the lambda captures a local copy of
                // the ID, so it is unaffected by later tutorials.
                Singleton<GameRequest>.Instance.EnqueueRequest(() =>
                {
                    return Singleton<GameRequest>.Instance.EndContentTutorial(new PkReqEndContentTutorial()
                    {
                        ContentTutorialId = (int)completedContentTutorialID
                    });
                });
            }

            if (OnActionEndContentTutorial != null)
                OnActionEndContentTutorial(completedContentTutorialID, isComplete);
        }

        /* content tutorial check */
        private bool CheckContentTutorialUsing(ContentTutorialID id)
        {
            // True when the tutorial is active, queued or completed; every check below uses it so
            // that a tutorial is never reserved or started twice.
            return ActiveContentTutorialID == id || IsReservedContentTutorial(id) || IsCompletedContentTutorial(id);
        }

        private void AddReservedContentTutorial(ContentTutorialID id)
        {
            if (m_reservedVillageContentTutorials.Contains(id))
                return;

            m_reservedVillageContentTutorials.Enqueue(id);
        }

        private void CheckAndReserveQuestRewardContentTutorial(QuestID questID)
        {
            // The quest must already be closed; each QuestReward row for this quest then goes
            // through the row check, which verifies closure again.
            if (Singleton<QuestController>.Instance.IsCloseQuest((int)questID) == false)
                return;

            List<ContentTutorialData> contentTutorialDatas = Singleton<GameData>.Instance.GetContentTutorialDatas(ContentTutorialConditionType.QuestReward);
            foreach (ContentTutorialData contentTutorialData in contentTutorialDatas)
            {
                if(contentTutorialData.ConditionQuestID != questID)
                    continue;
                
                CheckAndReserveQuestRewardContentTutorial(contentTutorialData);
            }
        }

        private void CheckAndReserveQuestRewardContentTutorial(ContentTutorialData contentTutorialData)
        {
            // Rows of another condition type are ignored, so a caller may pass rows from any list.
            if (contentTutorialData.ConditionType != ContentTutorialConditionType.QuestReward)
                return;

            if (Singleton<QuestController>.Instance.IsCloseQuest((int)contentTutorialData.ConditionQuestID) == false)
                return;

            if (CheckContentTutorialUsing(contentTutorialData.ID))
                return;

            AddReservedContentTutorial(contentTutorialData.ID);
        }

        private void CheckAndReserveVillageAfterBattleClearContentTutorial(ContentTutorialData contentTutorialData)
        {
            if (contentTutorialData.ConditionType != ContentTutorialConditionType.VillageAfterBattleClear)
                return;

            if (CheckContentTutorialUsing(contentTutorialData.ID))
                return;

            // The dungeon's state comes from the scenario world; a missing state counts as not
            // cleared.
            DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(contentTutorialData.ConditionDungeonID);
            if (dungeonStateInfo == null || dungeonStateInfo.IsClear == false)
                return;

            AddReservedContentTutorial(contentTutorialData.ID);
        }

        private void CheckAndReserveBuildingOpenContentTutorial(BuildingID buildingID)
        {
            // The building must be open before its tutorials are checked; the row overload
            // verifies this again for each row's own building.
            if (Singleton<VillageInfoManager>.Instance.IsBuildingOpen(buildingID) == false)
                return;

            List<ContentTutorialData> contentTutorialDatas = Singleton<GameData>.Instance.GetContentTutorialDatas(ContentTutorialConditionType.BuildingOpen);
            foreach (ContentTutorialData contentTutorialData in contentTutorialDatas)
            {
                if(contentTutorialData.ConditionBuildingID != buildingID)
                    continue;

                CheckAndReserveBuildingOpenContentTutorial(contentTutorialData);
            }
        }

        private void CheckAndReserveBuildingOpenContentTutorial(ContentTutorialData contentTutorialData)
        {
            if (contentTutorialData.ConditionType != ContentTutorialConditionType.BuildingOpen)
                return;

            if (Singleton<VillageInfoManager>.Instance.IsBuildingOpen(contentTutorialData.ConditionBuildingID) == false)
                return;

            if (CheckContentTutorialUsing(contentTutorialData.ID))
                return;

            // ArenaOpen 튜토리얼은 아레나 방어덱이 없을때만 네비게이터 출력 (방어덱 없을때만 실행하는 용도)
            if (contentTutorialData.ID == ContentTutorialID.ArenaOpen)
            {
                // ArenaOpen is reserved only while the arena defence deck is missing or empty.
                CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(DeckType.ArenaDefence);
                if (deckInfo != null && deckInfo.IsEmpty() == false)
                    return;
            }

            AddReservedContentTutorial(contentTutorialData.ID);
        }

        private ContentTutorialData CheckBattleStageStartContentTutorial(DungeonID curDungeonID)
        {
            List<ContentTutorialData> contentTutorialDatas = Singleton<GameData>.Instance.GetContentTutorialDatas(ContentTutorialConditionType.BattleStageStart);
            // Returns the first row, in data order, that is not yet used and whose condition
            // dungeon matches.
            foreach (ContentTutorialData contentTutorialData in contentTutorialDatas)
            {
                if (CheckContentTutorialUsing(contentTutorialData.ID) == false)
                {
                    var resultContentTutorialData = CheckContentTutorialConditionDungeon(contentTutorialData, curDungeonID);
                    if (resultContentTutorialData != null)
                        return resultContentTutorialData;
                }
            }

            return null;
        }

        private ContentTutorialData CheckContentTutorialConditionDungeon(ContentTutorialData contentTutorialData, DungeonID dungeonID)
        {
            // A null row or a different dungeon both give null.
            return (contentTutorialData != null && contentTutorialData.ConditionDungeonID == dungeonID) ? contentTutorialData : null;
        }

        // 전송서(영웅 진화) 체크
        private void CheckAndReserveHeroEvolveContentTutorial()
        {
            // HeroEvolve uses a fixed ID and consults no data row; it is reserved while at least
            // one character can evolve.
            if(CheckContentTutorialUsing(ContentTutorialID.HeroEvolve))
                return;

            if(Singleton<GameCharacterManager>.Instance.IsExistCharacterCanEvolution())
                AddReservedContentTutorial(ContentTutorialID.HeroEvolve);
        }
        
        // 장비 세트 드롭 스테이지 체크 (월드 맵)
        private bool CheckAndTryStartEquipmentSetDropStageContentTutorial()
        {
            if(CheckContentTutorialUsing(ContentTutorialID.EquipmentSetDropStage))
                return false;

            var scenarioWorldInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetScenarioWorldInfo(WorldID.BattleWorld01);
            // Every dungeon on level 0 of BattleWorld01 must be cleared, and missing world info
            // counts as not cleared.
            if (scenarioWorldInfo == null || scenarioWorldInfo.IsClearAllDungeonsInLevel(0) == false)
                return false;

            return TryStartContentTutorial(ContentTutorialID.EquipmentSetDropStage);
        }

        // 조건 던전 입장 시 바하무트 소환 체크
        private bool CheckAndTryStartSummonBahamutContentTutorial()
        {
            if (CheckContentTutorialUsing(ContentTutorialID.SummonBahamut))
                return false;

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(Singleton<BattleInfo>.Instance.DungeonID);
            if (dungeonData == null)
                return false;

            var contentTutorialData = CheckContentTutorialConditionDungeon(Singleton<GameData>.Instance.GetContentTutorialData(ContentTutorialID.SummonBahamut), dungeonData.ID);
            if (contentTutorialData == null)
                return false;

            // The summoned creature and the auto-mode change apply only when the tutorial actually
            // started.
            if (TryStartContentTutorial(contentTutorialData.ID) == false)
                return false;

            m_actController.SetScenarioSummonedCreatureID(SummonedCreatureID.Bahamut);
            // Auto mode is switched off for the dungeon's world.
            Singleton<BattleInfo>.Instance.SetAutoModeState(dungeonData.WorldID, false);
            return true;
        }
        
        // 사계의 세계 보상 튜토리얼 소환 체크 (토탈 맵)
        private bool CheckAndTryStartWorldClearRewardContentTutorial()
        {
            if (CheckContentTutorialUsing(ContentTutorialID.WorldClearReward))
                return false;

            // Once reward set 1 has been received, this tutorial is never started.
            if (Singleton<PlayerInfo>.Instance.WorldClearRewardMgr.IsReceiveReward(WorldClearRewardID.WorldClearRewardSet1))
                return false;

            return TryStartContentTutorial(ContentTutorialID.WorldClearReward);
        }
        /* content tutorial check */

        #endregion
        #region main scenario

        public bool IsCurrentBasicTutorial
            => CurrentScenarioID <= ScenarioID.TutorialScenario09;
        /// <summary>
        /// None when there is no current scenario.
        /// </summary>
        public ScenarioID CurrentScenarioID => (CurrentScenarioData != null) ? CurrentScenarioData.ID : ScenarioID.None;

        /// <summary>
        /// Cleared when SetCurrentScenarioID receives an unknown or None ID; it is not cleared by
        /// EndCurrentScenario.
        /// </summary>
        public ScenarioData CurrentScenarioData { get; private set; }
        /// <summary>
        /// Updated only when a scenario ends as completed; it is the basis for the
        /// continuous-scenario check.
        /// </summary>
        public ScenarioData PrevScenarioData { get; private set; }
        /// <summary>
        /// Set by OnHandleResEndScenario when the next scenario continues the one that just ended;
        /// while true, IsScenarioActivated reports active.
        /// </summary>
        public bool IsReserveContinuousScenario { get; private set; }

        /// <summary>
        /// Carries the skip flag that SetCurrentScenarioID received.
        /// </summary>
        public event System.Action<bool> OnActionSetCurrentScenarioData = null;

        /// <summary>
        /// Raised with the ended scenario's ID and whether it completed.
        /// </summary>
        public event System.Action<ScenarioID, bool> OnActionEndScenario = null;

        /// <summary>
        /// Holds a next scenario ID from a server notification that arrived while an act was still
        /// running; OnCompletedCurrentScenario applies and clears it.
        /// </summary>
        private ScenarioID                  m_reservedNextScenarioID   = ScenarioID.None;
        private Dictionary<ScenarioID, ScenarioAct>     m_scenarioDictionary                        = new Dictionary<ScenarioID, ScenarioAct>();

        /* public */
        public static bool IsFirstScenario(ScenarioID scenarioID)
        {
            if (scenarioID == ScenarioID.TutorialScenario01)
                return true;

            return false;
        }

        // 시나리오 id값이 기본 연출(시네마틱/컷씬 방식)인지 확인
        public static bool IsScenarioDefaultCutScene(ScenarioData scenarioData)
        {
            if (scenarioData == null)
                return false;

            return string.IsNullOrEmpty(scenarioData.XmlName) && scenarioData.ScenarioCutSceneID > 0;
        }

        // 현재 시나리오 세팅
        public void SetCurrentScenarioID(ScenarioID scenarioID, bool isSkipTutorial = false)
        {
            ScenarioData scenarioData = Singleton<GameData>.Instance.GetScenarioData(scenarioID);
            // An unknown or None ID leaves no current scenario, and the event fires in both cases;
            // this only selects a scenario and never starts one.
            CurrentScenarioData = (scenarioData != null && scenarioID != ScenarioID.None) ? scenarioData : null;
            DalnoTix.Log("SetCurrentScenarioID : " + CurrentScenarioID);

            if (OnActionSetCurrentScenarioData != null)
                OnActionSetCurrentScenarioData(isSkipTutorial);
        }

        // 시나리오 시작 시도
        public bool TryStartCurrentScenario(ScenarioBeginConditionID conditionID, DungeonID dungeonID = DungeonID.None, int param = 0)
        {
            if (IsScenarioActivated)
                return false;

            // For example, if the current data has BeginConditionClearDungeon, a dungeon D and
            // param 0, a call with (ClearDungeon, D) using the default param starts the scenario,
            // while param 1 or another dungeon does not.
            if (CheckScenarioBeginCondition(CurrentScenarioData, conditionID, dungeonID, param))
            {
                return StartCurrentScenario();
            }

            return false;
        }

        // 이전 메인 시나리오 기준으로 연속된 시나리오를 활성화할지의 여부
        public bool CanStartContinuousScenario()
        {
            // The previous scenario's begin condition is replayed against the current scenario.
            return CheckContinuousScenario(PrevScenarioData, CurrentScenarioData);
        }

        // 이전 메인 시나리오 기준으로 연속된 시나리오를 활성화 시도
        public bool TryStartContinuousScenario()
        {
            if (CheckContinuousScenario(PrevScenarioData, CurrentScenarioData))
            {
                // The reservation is cleared before starting, so IsScenarioActivated afterwards
                // reflects the act itself; if the check fails, the reservation stays in place.
                IsReserveContinuousScenario = false;

                return StartCurrentScenario();
            }

            return false;
        }

        public void IgnoreReserveContinuousScenario()
        {
            IsReserveContinuousScenario = false;
        }

        // 던전 클리어 조건의 스테이지를 클리어했는지 확인
        public bool IsCurrentScenarioBeginConditionClearDungeon(DungeonID dungeonID)
        {
            // Requires an active scenario whose begin condition is clearing exactly this dungeon.
            if (IsScenarioActivated == false || CurrentScenarioData == null)
                return false;

            return CurrentScenarioData.BeginConditionID == ScenarioBeginConditionID.BeginConditionClearDungeon && CurrentScenarioData.BeginConditionDungeonID == dungeonID;
        }

        /// <summary>
        /// The scenario ID arrives as a raw int and is cast; an ID with no data row is logged and
        /// ignored.
        /// </summary>
        public void OnHandleResNotifyScenarioInfo(int scenarioId)
        {
            ScenarioID id = (ScenarioID)scenarioId;
            ScenarioData scenarioData = Singleton<GameData>.Instance.GetScenarioData(id);
            if (scenarioData == null)
            {
                DalnoTix.LogError("error handle notify scenario : not found data : " + scenarioId, true);
                return;
            }

            // When nothing is running, or the running act has already completed, the switch
            // happens now; otherwise it is deferred until the act completes.
            if (IsScenarioActivated == false || m_actController.IsComplete)
            {
                if (CurrentScenarioData != null)
                    EndCurrentScenario(true);
                SetCurrentScenarioID(scenarioData.ID);
            }
            else
            {
                m_reservedNextScenarioID = scenarioData.ID;
            }
        }
        /* public */

        /* private */

        private void OnHandleResEndScenario(PkResEndScenario pkResEndScenario)
        {
            // The steps run in a fixed order: the continuous flag is computed against the scenario
            // that is ending, a skipped act's battle state is restored, the deferred next ID is
            // dropped, the scenario ends, and only a successful result applies rewards and sets
            // the next scenario.
            bool isSkip = pkResEndScenario.IsTutorialSkip;

            ScenarioData nextScenarioData = Singleton<GameData>.Instance.GetScenarioData((ScenarioID)pkResEndScenario.NextScenarioId);
            if (nextScenarioData != null)
            {
                // Left unchanged when the next ID has no data row.
                IsReserveContinuousScenario = CheckContinuousScenario(CurrentScenarioData, nextScenarioData);
            }

            if (isSkip && m_actController.IsComplete == false)
            {
                // When a skip arrives mid-act, NPC no-death is turned off and the battle is
                // unpaused, because the act will not reach its own end.
                m_actController.SetNpcNoDeath(false);
                m_actController.PauseBattleProcess(false);
            }

            m_reservedNextScenarioID = ScenarioID.None;

            // EndCurrentScenario reads CurrentScenarioData.ID, so a current scenario must exist
            // when this response arrives; on a failed result the scenario is ended but
            // CurrentScenarioData is not replaced.
            EndCurrentScenario(true);

            if (NetEventErrorHandler.CheckPacketResult(pkResEndScenario.Result, typeof(PkResEndScenario).ToString()))
            {
                Singleton<PlayerInfo>.Instance.SetRewardResult(pkResEndScenario.RewardResultInfo);

                SetCurrentScenarioID((ScenarioID)pkResEndScenario.NextScenarioId, isSkip);

            }
        }

        private void ResetMainScenario()
        {
            // Clears scenario state but keeps the loaded act dictionary and
            // IsReserveContinuousScenario.
            m_reservedNextScenarioID = ScenarioID.None;
            CurrentScenarioData = null;
            PrevScenarioData = null;
        }

        private void InitializeMainScenario()
        {
            ResetMainScenario();

            LoadScenarioXmlDatas();
        }


        private void ChainMainScenarioActions()
        {
            // Paired with UnchainMainScenarioActions in OnDisable.
            Singleton<GameRequest>.Instance.OnResEndScenario += OnHandleResEndScenario;
        }

        private void UnchainMainScenarioActions()
        {
            // Skipped once GameRequest reports quitting, so it is not accessed during shutdown.
            if (GameRequest.IsApplicationIsQuitting == false)
                Singleton<GameRequest>.Instance.OnResEndScenario -= OnHandleResEndScenario;
        }

        // 튜토리얼 시나리오 데이터 불러오기
        private void LoadScenarioXmlDatas()
        {
            // Same loading rules as the content tutorial loader, keyed by ScenarioID.
            ScenarioData[] scenarioDataList = Singleton<GameData>.Instance.ScenarioDataList;
            foreach (ScenarioData scenarioData in scenarioDataList)
            {
                if (IsValidData(scenarioData) == false)
                    continue;

                ScenarioAct scenarioAct = ScenarioActController.LoadScenarioAct(scenarioData.XmlName);
                if (scenarioAct != null)
                {
                    scenarioAct.Reset();

                    m_scenarioDictionary.Add(scenarioData.ID, scenarioAct);
                }
            }
        }

        /// <summary>
        /// Like the tutorial overload, but a row with no XML and no begin condition is also skipped
        /// without logging.
        /// </summary>
        private static bool IsValidData(ScenarioData scenarioData)
        {
            if (scenarioData.ID == ScenarioID.None)
                return false;

            if (string.IsNullOrEmpty(scenarioData.XmlName))
            {
                if (scenarioData.ScenarioCutSceneID > 0)
                    return false;

                if (scenarioData.BeginConditionID == ScenarioBeginConditionID.None)
                    return false;

                DalnoTix.LogError("failed load scenario act asset : " + scenarioData.ID, true);
                return false;
            }

            return true;
        }

        // 튜토리얼 시나리오 데이터 불러오기
        private IEnumerator LoadScenarioXmlDatasAsync()
        {
            ScenarioData[] scenarioDataList = Singleton<GameData>.Instance.ScenarioDataList;
            foreach (ScenarioData scenarioData in scenarioDataList)
            {
                if (IsValidData(scenarioData) == false)
                    continue;

                // As in the tutorial loader, the loop waits frame by frame for the callback, so
                // scenario assets load one at a time.
                bool isDone = false;

                StartCoroutine(ResourceLoader.LoadAssetAsync<UnityEngine.TextAsset>(scenarioData.XmlName,
                (UnityEngine.TextAsset textAsset) =>
                {
                    ScenarioAct scenarioAct = ScenarioActController.MakeScenarioAct(textAsset, scenarioData.XmlName);
                    if (scenarioAct != null)
                    {
                        scenarioAct.Reset();

                        m_scenarioDictionary.Add(scenarioData.ID, scenarioAct);
                    }

                    isDone = true;
                }));


                while (isDone == false)
                {
                    yield return null;
                }
            }
        }

        private ScenarioAct GetScenarioAct(ScenarioID scenarioID)
        {
            ScenarioAct result;

            // Null here leads StartCurrentScenario to complete the scenario immediately.
            if (m_scenarioDictionary.TryGetValue(scenarioID, out result))
                return result;

            return null;
        }

        private bool CheckContinuousScenario(ScenarioData prevScenarioData, ScenarioData nextScenarioData)
        {
            // The next scenario must be marked continuous, and both scenarios must exist.
            if (prevScenarioData == null || nextScenarioData == null || nextScenarioData.IsContinuous == false)
                return false;

            // The next scenario must begin under exactly the previous one's condition, dungeon and
            // param; for example, a previous scenario with EnterDungeon D and param 2 is followed
            // only by a continuous scenario whose condition is EnterDungeon D with param 2.
            return CheckScenarioBeginCondition(nextScenarioData, prevScenarioData.BeginConditionID, prevScenarioData.BeginConditionDungeonID, prevScenarioData.BeginConditionParam);
        }

        // 시나리오 시작 조건 확인
        private bool CheckScenarioBeginCondition(ScenarioData scenarioData, ScenarioBeginConditionID conditionID, DungeonID dungeonID = DungeonID.None, int param = 0)
        {
            if (scenarioData == null)
                return false;

            // The condition IDs must match in every case.
            if (scenarioData.BeginConditionID != conditionID)
                return false;

            switch (conditionID)
            {
                case ScenarioBeginConditionID.BeginConditionEnterDungeon:
                case ScenarioBeginConditionID.BeginConditionEnterDungeonBossStage:
                case ScenarioBeginConditionID.BeginConditionClearDungeon:
                    {
                        // Dungeon and param are compared only for the three dungeon-based
                        // conditions; any other condition matches on its ID alone.
                        if (scenarioData.BeginConditionDungeonID != dungeonID)
                            return false;

                        if (scenarioData.BeginConditionParam != param)
                            return false;
                    }
                    break;
            }

            return true;
        }

        // 시나리오 시작
        private bool StartCurrentScenario()
        {
            if (CurrentScenarioData == null)
            {
                DalnoTix.LogError("failed start scenario : data is null.", true);
                return false;
            }

            bool isPlayed = false;

            if (IsScenarioDefaultCutScene(CurrentScenarioData))
            {
                // The result is whatever the controller reports about starting playback.
                isPlayed = m_actController.PlayActCutScene(CurrentScenarioData.ScenarioCutSceneID, OnCompletedCurrentScenario);
            }
            else
            {
                var scenarioAct = GetScenarioAct(CurrentScenarioData.ID);
                if (scenarioAct != null)
                {
                    isPlayed = m_actController.PlayAct(scenarioAct, OnCompletedCurrentScenario);
                }
                else
                {
                    // With no loaded act the scenario completes at once, and isPlayed stays false,
                    // so the caller gets false even though completion ran (TryStartContentTutorial
                    // returns true in the same case).
                    OnCompletedCurrentScenario();
                }
            }

            // The basic tutorial skip UI loads only when playback started and the scenario's enum
            // value is at most TutorialScenario09.
            if (isPlayed && IsCurrentBasicTutorial)
            {
                m_actController.LoadBasicTutorialSkipUI();
            }

            return isPlayed;
        }

        private void OnCompletedCurrentScenario()
        {
            if (CurrentScenarioData == null)
            {
                DalnoTix.LogError("error completed scenario act, but current scenario data is null.", true);
                return;
            }

            // The session name is empty for every ID except the two that GetTutorialSessionString
            // lists.
            string tutorialSessionName = GetTutorialSessionString(CurrentScenarioData.ID);

            // 진행 중 시나리오가 끝났을 때 다음 시나리오로 넘어가는 작업 처리
            if (m_reservedNextScenarioID != ScenarioID.None)
            {
                EndCurrentScenario(true);
                // The reserved ID is read before it is cleared on the next line.
                SetCurrentScenarioID(m_reservedNextScenarioID);
                m_reservedNextScenarioID = ScenarioID.None;
            }
            // 다음 시나리오 id값이 정의되지 않 았으면 시나리오 종료시 end 프로토콜 보냄
            else if (CurrentScenarioData.EndConditionID == ScenarioEndConditionID.None)
            {
                Singleton<GameRequest>.Instance.EnqueueRequest<PkReqEndscenario>(Singleton<GameRequest>.Instance.EndScenario, new PkReqEndscenario() { IsTutorialSkip = false });
            }


        }

        private void EndCurrentScenario(bool isComplete)
        {
            // Requires CurrentScenarioData to be non-null; the method leaves it set, and callers
            // replace it through SetCurrentScenarioID.
            ScenarioID completedScenarioID = CurrentScenarioData.ID;

            if (m_actController.IsActivated)
                m_actController.ResetAct();

            // Only a completed scenario becomes PrevScenarioData, which later drives the
            // continuous-scenario check.
            if (isComplete)
                PrevScenarioData = CurrentScenarioData;

            if (OnActionEndScenario != null)
                OnActionEndScenario(completedScenarioID, isComplete);
        }
        /* private */

        /* 특정 튜토리얼에 관련된 세션 이름 스트링을 반환 */
        private string GetTutorialSessionString(ScenarioID id)
        {
            // Maps the two listed tutorial scenarios to names; every other ID gives an empty
            // string.
            switch (id)
            {
                case ScenarioID.TutorialScenario05: return "Tutorial3BattleSpeed";
                case ScenarioID.TutorialScenario09: return "Tutorial7End";
            }

            return string.Empty;
        }
        #endregion
    }
}
