/*
 * Plays scenario acts one at a time and owns the scenario-layer UI they use. Acts are built from
 * XML text assets by LoadScenarioAct or MakeScenarioAct, which return null instead of throwing,
 * and Initialize or InitializeAsync loads the shared default cut-scene act. A caller starts an act
 * with PlayAct or PlayActCutScene and calls UpdateAct every frame. When UpdateAct reports
 * completion, the caller calls CompleteAct to run the stored callback, then ResetAct before the
 * next act, since playing is refused while an act is held. Meanwhile the controller relays battle
 * state, control-UI registrations, touch-guide clicks and skip requests to the act, and exposes
 * battle and village objects.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>[Project.RPG] 시나리오를 진행하는 객체 (Process)</summary>
    public class ScenarioActController
    {
        /// <summary>시나리오에서 컷씬을 재생할 때 쓰는 기본 컷씬(검은색 바)</summary>
        private const string DefaultCutSceneXmlAsset = "ScenarioDefaultCutScene";

        /// <summary>
        /// Set by PlayActCutScene. Cleared by Initialize, InitializeAsync and ResetAct.
        /// </summary>
        public ScenarioCutSceneData CutSceneData { get; private set; }

        /// <summary>
        /// Set only while an act is held, through OnNotifyBattleState. It starts at None, with the
        /// parameter at -1, each time an act starts.
        /// </summary>
        public ScenarioConditionBattleState.BattleState CurrentBattleState { get; private set; }
        public int CurrentBattleStateParam { get; private set; }
        public SummonedCreatureID ScenarioSelectSummonedCreatureID { get; private set; }
        public bool IsActivated { get { return m_currentAct != null; } }
        /// <summary>
        /// Also false when no act is held, so use IsActivated to tell "nothing playing" from "still
        /// playing".
        /// </summary>
        public bool IsComplete { get { return (m_currentAct == null) ? false : m_currentAct.IsComplete; } }

        public BasicTutorialSkipUI TutorialSkipUI
        {
            get { return m_basicTutorialSkipUI; }
        }

        public ScenarioTouchGuideUI TouchGuideUI
        {
            get { return m_touchGuideUI; }
        }

        public ScenarioLineBoxGroupUI LineBoxGroupUI
        {
            get { return m_lineBoxGroupUI; }
        }

        public bool IsDelayBattleResultUI { get { return (m_currentAct == null) ? false : m_currentAct.IsDelayBattleResultUI; } }

        public bool IsFailureWhenDefeated { get { return (m_currentAct == null) ? false : m_currentAct.IsFailureWhenDefeated; } }

        /// <summary>
        /// An empty or null name gives null without loading anything. Other failures come back as
        /// null from MakeScenarioAct.
        /// </summary>
        public static ScenarioAct LoadScenarioAct(string xmlName)
        {
            if (string.IsNullOrEmpty(xmlName))
            {
                return null;
            }

            TextAsset textAsset = ResourceLoader.LoadAsset<TextAsset>(xmlName);

            return MakeScenarioAct(textAsset, xmlName);
        }

        public static ScenarioAct MakeScenarioAct(TextAsset xmlTextAsset, string xmlName)
        {
            // The do/while(false) is used as a block that can be left with break, so the
            // missing-asset case falls through to the single null return.
            do
            {
                if (xmlTextAsset == null || xmlTextAsset.text == null)
                {
                    // The missing asset is reported under its name, then the method returns null.
                    ErrorReportManager.Instance().SendSecureLog(
                        string.Format("Failed Load Scenario Asset : {0}", xmlName), string.Empty);
                    break;
                }

                try
                {
                    return new ScenarioAct(xmlTextAsset);
                }
                catch (Exception e)
                {
                    DalnoTix.LogError("Loaded scenario AssetName(" + xmlName + ") : " + e);
                }
            }
            while (false);

            return null;
        }

        /// <summary>
        /// Loads the default cut-scene act synchronously. Reset leaves it in None until
        /// PlayScenarioAct initializes it. If the asset fails to load, m_defaultCutSceneAct is
        /// null.
        /// </summary>
        public void Initialize()
        {
            m_defaultCutSceneAct = LoadScenarioAct(DefaultCutSceneXmlAsset);
            if (m_defaultCutSceneAct != null)
            {
                m_defaultCutSceneAct.Reset();
            }

            CutSceneData = null;
        }

        public System.Collections.IEnumerator InitializeAsync(MonoBehaviour ownMonoBehaviour)
        {
            CutSceneData = null;
            bool isDone = false;
            // The loader coroutine runs on the given MonoBehaviour, and its callback builds the
            // act the same way Initialize does.
            ownMonoBehaviour.StartCoroutine(ResourceLoader.LoadAssetAsync<TextAsset>(DefaultCutSceneXmlAsset, (TextAsset o) =>
            {
                m_defaultCutSceneAct = MakeScenarioAct(o, DefaultCutSceneXmlAsset);
                if (m_defaultCutSceneAct != null)
                {
                    m_defaultCutSceneAct.Reset();
                }

                isDone = true;
            }));
            // Yields one frame at a time until the callback has run. A caller that yields on this
            // enumerator resumes only after m_defaultCutSceneAct has been assigned, possibly with
            // null.
            while (isDone == false)
                yield return null;
        }

        /// <summary>
        /// Returns false for a null act, or, with an error logged, while another act is still held.
        /// ResetAct must release the previous act first, even a completed one.
        /// </summary>
        public bool PlayAct(ScenarioAct scenarioAct, Action onActionCompleted)
        {
            if (scenarioAct == null)
            {
                return false;
            }

            if (m_currentAct != null)
            {
                DalnoTix.LogError("failed play act : error already exist scenario act.");
                return false;
            }

            PlayScenarioAct(scenarioAct, onActionCompleted);
            return true;
        }

        /// <summary>
        /// Plays the shared default act for the cut scene found by ID, after the same "no act held"
        /// check as PlayAct. CutSceneData is stored before the act starts, so it is already set
        /// while the act's Initialize and Activate run.
        /// </summary>
        public bool PlayActCutScene(int cutSceneID, Action onActionCompleted)
        {
            if (m_currentAct != null)
            {
                DalnoTix.LogError(string.Format("ailed play act cut scene({0}) : error already exist scenario act.", cutSceneID));
                return false;
            }

            ScenarioCutSceneData cutSceneData = Singleton<GameData>.Instance.GetScenarioCutSceneData(cutSceneID);
            if (cutSceneData == null)
            {
                DalnoTix.LogError("failed play act : not found scenario cut scene data : " + cutSceneID);
                return false;
            }

            CutSceneData = cutSceneData;
            PlayScenarioAct(m_defaultCutSceneAct, onActionCompleted);
            return true;
        }

        /// <summary>
        /// Destroys the skip button, any open TutorialElementalGuideUI and every UI built by the
        /// lazy getters, then resets and releases the act so PlayAct accepts a new one. The
        /// completion callback and battle state stay until the next act starts.
        /// </summary>
        public void ResetAct()
        {
            CutSceneData = null;
            ScenarioSelectSummonedCreatureID = SummonedCreatureID.None;

            if (TutorialElementalGuideUI.Instance != null)
            {
                TutorialElementalGuideUI.Instance.DestroyUI();
            }

            if (m_basicTutorialSkipUI != null)
            {
                m_basicTutorialSkipUI.DestroyUI();
                m_basicTutorialSkipUI = null;
            }

            if (m_cutSceneUI != null)
            {
                m_cutSceneUI.DestroyUI();
                m_cutSceneUI = null;
            }

            if (m_titleUI != null)
            {
                m_titleUI.DestroyUI();
                m_titleUI = null;
            }

            if (m_subTitleUI != null)
            {
                m_subTitleUI.DestroyUI();
                m_subTitleUI = null;
            }

            if (m_touchGuideUI != null)
            {
                m_touchGuideUI.DestroyUI();
                m_touchGuideUI = null;
            }

            if (m_messageBoxUI != null)
            {
                m_messageBoxUI.DestroyUI();
                m_messageBoxUI = null;
            }

            if (m_lineBoxGroupUI != null)
            {
                m_lineBoxGroupUI.DestroyUI();
                m_lineBoxGroupUI = null;
            }

            if (m_currentAct != null)
            {
                m_currentAct.Reset();
                m_currentAct = null;
            }
        }

        /// <summary>
        /// isReqCompleteJob is true only on the call where the act turns complete. Every later call
        /// returns early with false. For example, if the last phase ends on frame 40, frame 40
        /// reports true and frame 41 reports false.
        /// </summary>
        public void UpdateAct(float deltaT, out bool isReqCompleteJob)
        {
            isReqCompleteJob = false;

            if (m_currentAct == null || m_currentAct.IsComplete)
            {
                return;
            }

            m_currentAct.Update(deltaT);
            if (m_currentAct.IsComplete)
            {
                isReqCompleteJob = true;
            }
        }

        /// <summary>
        /// Runs the callback stored by the latest PlayAct or PlayActCutScene. It does not release
        /// the act; ResetAct does that.
        /// </summary>
        public void CompleteAct()
        {
            if (OnActionCompletedAct != null)
            {
                OnActionCompletedAct();
            }
        }

        /// <summary>
        /// While an act is running, switches NPC no-death off and resumes battle processing on the
        /// registered battle scene, if one is set.
        /// </summary>
        public void BasicTutorialSkip()
        {
            if (m_currentAct == null || m_currentAct.IsComplete)
            {
                return;
            }

            SetNpcNoDeath(false);
            PauseBattleProcess(false);
        }

        public bool ReqBasicTutorialSkip()
        {
            if (m_currentAct == null || m_currentAct.IsComplete == true)
            {
                DalnoTix.LogError("failed scenario skip : no active state.");
                return false;
            }

            // A time-scale index of 0 is raised to 1 before the act checks its own state, so the
            // change stays even when the act refuses the skip.
            if (Singleton<GameOptionInfo>.Instance.BattleTimeScaleIndex == 0)
            {
                Singleton<GameOptionInfo>.Instance.SetBattleTimeScaleIndex(1);
            }

            // Battle Scene 이 활성화되어 있으면 BattleOptionMenuUI UI 갱신 필요
            if (Singleton<BattleInfo>.Instance.IsActiveBattle)
            {
                var battleOptionMenu = UIManager.Instance.GetOpenedUI<BattleOptionMenuUI>(UILayer.FixedLayer);
                if (battleOptionMenu != null)
                {
                    battleOptionMenu.RefreshCurrentGameSpeed();
                }
            }

            return m_currentAct.ReqBasicTutorialSkip();
        }


        public void SetVillageSceneUI(VillageSceneUI villageSceneUI)
        {
            m_villageSceneUI = villageSceneUI;
        }

        public void SetVillageObjectManager(VillageObjectManager villageObjectManager)
        {
            m_villageObjectManager = villageObjectManager;
        }

        public VillageObjectComponent GetVillageObject(BuildingID buildingID)
        {
            return (m_villageObjectManager != null) ? m_villageObjectManager.GetVillageObject(buildingID) : null;
        }

        public void SetBattleScene(IBattleScene battleScene)
        {
            m_battleScene = battleScene;
        }

        public void SetBattleObjectManager(IBattleObjectManager battleObjectManager)
        {
            m_battleObjectManager = battleObjectManager;
        }

        /// <summary>
        /// Searches the enemy or player list in order and returns the first object at posIndex. It
        /// returns null when no manager is set, when the list is null, or when nothing matches.
        /// </summary>
        public BattleObjectComponent GetBattleObject(bool isEnemy, int posIndex)
        {
            if (m_battleObjectManager != null)
            {
                var list = (isEnemy) ? m_battleObjectManager.GetEnemyObjects() : m_battleObjectManager.GetPlayerObjects();
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        if (item.PositionIndex == posIndex)
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        public void SetNpcNoDeath(bool isNpcNoDeath)
        {
            if (m_battleScene != null)
            {
                m_battleScene.SetNpcNoDeath(isNpcNoDeath);
            }
        }

        public void PauseBattleProcess(bool isPause)
        {
            if (m_battleScene != null)
            {
                m_battleScene.PauseBattleProcess(isPause);
            }
        }

        /// <summary>
        /// The UI is registered before the act is told, so GetControlUI already finds it while the
        /// act handles the event.
        /// </summary>
        public void OnEnabledControlUI(ScenarioControlUI controlUI)
        {
            AddControlUI(controlUI);

            if (m_currentAct != null && m_currentAct.IsComplete == false)
            {
                m_currentAct.OnEnabledControlUI(controlUI);
            }
        }

        /// <summary>
        /// The act is told before the UI is unregistered, so restrictions are restored while it is
        /// still findable.
        /// </summary>
        public void OnDisabledControlUI(ScenarioControlUI controlUI)
        {
            if (m_currentAct != null && m_currentAct.IsComplete == false)
            {
                m_currentAct.OnDisabledControlUI(controlUI);
            }

            DelControlUI(controlUI);
        }

        /// <summary>
        /// Matches by the UI's ID first, then by reference within that ID's list.
        /// </summary>
        public bool ContainControlUI(ScenarioControlUI controlUI)
        {
            List<ScenarioControlUI> list;
            if (m_controlUiDictionary.TryGetValue(controlUI.ID, out list) == false)
            {
                return false;
            }

            return list.Contains(controlUI);
        }

        /// <summary>
        /// A negative index returns the first entry in whatever order the list holds, without
        /// sorting. Otherwise the list is sorted and index is a position in that order, and an
        /// index past the end gives null, as does a missing or empty list. Example: three active
        /// UIs with sibling indices 5, 2 and 8 sort to 2, 5, 8, so index 1 returns the one at 5.
        /// </summary>
        public ScenarioControlUI GetControlUI(ScenarioControlUiID id, int index)
        {
            List<ScenarioControlUI> list;
            if (m_controlUiDictionary.TryGetValue(id, out list))
            {
                if (list.Count <= 0)
                {
                    return null;
                }

                if (index < 0)
                {
                    return list[0];
                }

                // Sorting is done in place, so the stored order changes for later calls, including
                // later negative-index lookups.
                list.Sort(OnCompareSortControlUI);
                if (index < list.Count)
                {
                    return list[index];
                }
            }

            return null;
        }

        /// <summary>
        /// When item1's owner object is inactive it compares as smaller, whatever item2 is.
        /// Otherwise the result is ascending by OwnerSiblingIndex.
        /// </summary>
        private int OnCompareSortControlUI(ScenarioControlUI item1, ScenarioControlUI item2)
        {
            if (item1.OwnerObject.activeSelf == false)
            {
                return -1;
            }

            if (item1.OwnerSiblingIndex == item2.OwnerSiblingIndex)
            {
                return 0;
            }

            return (item1.OwnerSiblingIndex < item2.OwnerSiblingIndex) ? -1 : 1;
        }

        /// <summary>
        /// Any existing skip button is destroyed first, so only one exists. The new one is wired to
        /// the skip click handler and moved to the front of the scenario layer.
        /// </summary>
        public void LoadBasicTutorialSkipUI()
        {
            if (m_basicTutorialSkipUI != null)
            {
                m_basicTutorialSkipUI.DestroyUI();
                m_basicTutorialSkipUI = null;
            }

            m_basicTutorialSkipUI = UIManager.Instance.LoadUI<BasicTutorialSkipUI>(UILayer.ScenarioLayer);
            m_basicTutorialSkipUI.SetupUI(OnEventClickBasicTutorialSkip);

            RefreshScenarioLayerUIs();
        }

        /// <summary>
        /// Each scenario UI getter creates its UI once on the scenario layer and keeps it until
        /// ResetAct. The refresh after creation keeps the skip button as the last sibling so it
        /// stays in front of the new UI.
        /// </summary>
        public ScenarioCutSceneUI GetScenarioCutSceneUI()
        {
            if (m_cutSceneUI == null)
            {
                m_cutSceneUI = UIManager.Instance.LoadUI<ScenarioCutSceneUI>(UILayer.ScenarioLayer);

                RefreshScenarioLayerUIs();
            }

            return m_cutSceneUI;
        }

        public ScenarioTitleUI GetScenarioTitleUI()
        {
            if (m_titleUI == null)
            {
                m_titleUI = UIManager.Instance.LoadUI<ScenarioTitleUI>(UILayer.ScenarioLayer);

                RefreshScenarioLayerUIs();
            }

            return m_titleUI;
        }

        public ScenarioSubTitleUI GetScenarioSubTitleUI()
        {
            if (m_subTitleUI == null)
            {
                m_subTitleUI = UIManager.Instance.LoadUI<ScenarioSubTitleUI>(UILayer.ScenarioLayer);

                RefreshScenarioLayerUIs();
            }

            return m_subTitleUI;
        }

        public ScenarioTouchGuideUI GetScenarioTouchGuideUI()
        {
            if (m_touchGuideUI == null)
            {
                m_touchGuideUI = UIManager.Instance.LoadUI<ScenarioTouchGuideUI>(UILayer.ScenarioLayer);
                // The click handler is wired only when the UI is created, and clicks go through
                // the controller to the current act.
                m_touchGuideUI.SetupUI(OnEventClickTouchGuide);

                RefreshScenarioLayerUIs();
            }

            return m_touchGuideUI;
        }

        public ScenarioMessageBoxUI GetScenarioMessageBoxUI()
        {
            if (m_messageBoxUI == null)
            {
                m_messageBoxUI = UIManager.Instance.LoadUI<ScenarioMessageBoxUI>(UILayer.ScenarioLayer);

                RefreshScenarioLayerUIs();
            }

            return m_messageBoxUI;
        }

        public ScenarioLineBoxGroupUI GetScenarioLineBoxGroupUI()
        {
            if (m_lineBoxGroupUI == null)
            {
                m_lineBoxGroupUI = UIManager.Instance.LoadUI<ScenarioLineBoxGroupUI>(UILayer.ScenarioLayer);

                RefreshScenarioLayerUIs();
            }

            return m_lineBoxGroupUI;
        }

        /// <summary>
        /// "TutorialElementalGuideUI" replaces any open instance with a new one on the scenario
        /// layer. "SummonHeroUI" opens through the village scene UI, only when one is set. Any
        /// other name returns null.
        /// </summary>
        public ManagedUI OpenUI(string uiName)
        {
            switch (uiName)
            {
                case "TutorialElementalGuideUI":
                    if (TutorialElementalGuideUI.Instance != null)
                    {
                        TutorialElementalGuideUI.Instance.DestroyUI();
                    }

                    var ui = UIManager.Instance.LoadUI<TutorialElementalGuideUI>(UILayer.ScenarioLayer);
                    RefreshScenarioLayerUIs();

                    return ui;

                case "SummonHeroUI":
                    if (m_villageSceneUI != null)
                    {
                        return m_villageSceneUI.OpenSummonHeroUI();
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Maps a name to the matching open UI, on the runtime layer except for the tutorial guide
        /// on the scenario layer, and destroys it. Unknown names or UIs that are not open do
        /// nothing.
        /// </summary>
        public void CloseUI(string uiName)
        {
            ManagedUI ui = null;
            switch (uiName)
            {
                case "CharacterBoxUI":
                    ui = UIManager.Instance.GetOpenedUI<CharacterBoxUI.CharacterBoxUI>(UILayer.RuntimeLayer);
                    break;

                case "EquipmentStrengthenUI":
                    ui = UIManager.Instance.GetOpenedUI<EquipmentStrengthenUI>(UILayer.RuntimeLayer);
                    break;

                case "SummonHeroUI":
                    ui = UIManager.Instance.GetOpenedUI<SummonHeroUI>(UILayer.RuntimeLayer);
                    break;

                case "ArenaUI":
                    ui = UIManager.Instance.GetOpenedUI<ArenaUI>(UILayer.RuntimeLayer);
                    break;

                case "ArenaDefenceUI":
                    ui = UIManager.Instance.GetOpenedUI<ArenaDefenceUI>(UILayer.RuntimeLayer);
                    break;

                case "SummonedCreatureTempleUI":
                    ui = UIManager.Instance.GetOpenedUI<SummonedCreatureTempleUI>(UILayer.RuntimeLayer);
                    break;

                case "TotalWorldMapUI":
                    ui = UIManager.Instance.GetOpenedUI<TotalWorldMapUI>(UILayer.RuntimeLayer);
                    break;

                case "GoldenCartUI":
                    ui = UIManager.Instance.GetOpenedUI<GoldenCartUI>(UILayer.RuntimeLayer);
                    break;

                case "AcademyUI":
                    ui = UIManager.Instance.GetOpenedUI<AcademyUI>(UILayer.RuntimeLayer);
                    break;

                case "WishSpringUI":
                    ui = UIManager.Instance.GetOpenedUI<WishSpringUI>(UILayer.RuntimeLayer);
                    break;

                case "TutorialElementalGuideUI":
                    ui = UIManager.Instance.GetOpenedUI<TutorialElementalGuideUI>(UILayer.ScenarioLayer);
                    break;
            }

            if (ui != null)
            {
                ui.DestroyUI();
            }
        }

        public void SetScenarioSummonedCreatureID(SummonedCreatureID smonID)
        {
            ScenarioSelectSummonedCreatureID = smonID;
        }

        /// <summary>
        /// Reports made while no act is held are dropped, so state from before an act never leaks
        /// into it.
        /// </summary>
        public void OnNotifyBattleState(ScenarioConditionBattleState.BattleState state, int param)
        {
            if (m_currentAct == null)
            {
                return;
            }

            CurrentBattleState = state;
            CurrentBattleStateParam = param;
        }

        private void OnEventClickTouchGuide()
        {
            if (m_currentAct == null)
            {
                DalnoTix.LogError("click touch guide : current act is null");
                return;
            }

            m_currentAct.OnEventClickTouchGuide();
        }

        /// <summary>
        /// Presses made while no act is held are ignored. Otherwise they follow the same path as a
        /// direct skip request.
        /// </summary>
        private void OnEventClickBasicTutorialSkip()
        {
            if (IsActivated == false)
            {
                return;
            }

            ReqBasicTutorialSkip();
        }

        /// <summary>
        /// The act is stored before anything else so that handlers called during Initialize and
        /// Activate see it as current.
        /// </summary>
        private void PlayScenarioAct(ScenarioAct scenarioAct, Action onActionCompleted)
        {
            m_currentAct = scenarioAct;

            // The touch guide is created if needed, and its transparent mode is set back to 0 at
            // the start of every act.
            var touchGuideUI = GetScenarioTouchGuideUI();
            if (touchGuideUI != null)
            {
                touchGuideUI.SetTransparentMode(0);
            }

            OnActionCompletedAct = onActionCompleted;
            CurrentBattleState = ScenarioConditionBattleState.BattleState.None;
            CurrentBattleStateParam = -1;

            // Initialize must come before Activate, because Activate applies restrictions with the
            // controller that Initialize hands over.
            m_currentAct.Initialize(this);
            m_currentAct.Activate();
        }

        /// <summary>
        /// A list per ID is created on demand. There is no duplicate check, so a UI registered
        /// twice is stored twice, and each DelControlUI removes one occurrence. Emptied lists stay
        /// in the dictionary.
        /// </summary>
        private void AddControlUI(ScenarioControlUI controlUI)
        {
            List<ScenarioControlUI> list;
            if (m_controlUiDictionary.TryGetValue(controlUI.ID, out list) == false)
            {
                list = new List<ScenarioControlUI>();
                m_controlUiDictionary.Add(controlUI.ID, list);
            }

            list.Add(controlUI);
        }

        private void DelControlUI(ScenarioControlUI controlUI)
        {
            List<ScenarioControlUI> list;
            if (m_controlUiDictionary.TryGetValue(controlUI.ID, out list))
            {
                list.Remove(controlUI);
            }
        }

        /// <summary>
        /// Moving the skip button to the last sibling draws it above the other UI under the same
        /// parent.
        /// </summary>
        private void RefreshScenarioLayerUIs()
        {
            if (m_basicTutorialSkipUI != null)
            {
                m_basicTutorialSkipUI.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Shared by every PlayActCutScene call and reset again each time it is initialized.
        /// </summary>
        private ScenarioAct m_defaultCutSceneAct;
        private ScenarioAct m_currentAct;
        private ScenarioCutSceneUI m_cutSceneUI;
        private ScenarioTitleUI m_titleUI;
        private ScenarioSubTitleUI m_subTitleUI;
        private ScenarioTouchGuideUI m_touchGuideUI;
        private ScenarioMessageBoxUI m_messageBoxUI;
        private ScenarioLineBoxGroupUI m_lineBoxGroupUI;
        private BasicTutorialSkipUI m_basicTutorialSkipUI;

        private VillageObjectManager m_villageObjectManager;

        private IBattleScene m_battleScene;
        private IBattleObjectManager m_battleObjectManager;

        private VillageSceneUI m_villageSceneUI;

        /// <summary>
        /// Enabled control UIs grouped by their ID. One ID can map to several live UIs, which
        /// GetControlUI picks between by sibling order.
        /// </summary>
        private readonly Dictionary<ScenarioControlUiID, List<ScenarioControlUI>> m_controlUiDictionary = new Dictionary<ScenarioControlUiID, List<ScenarioControlUI>>();

        /// <summary>
        /// The completion callback from the latest act start, run by CompleteAct.
        /// </summary>
        private Action OnActionCompletedAct;
    }
}
