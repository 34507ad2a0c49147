/*
 * Dimension gate popup with four dungeon tabs: day-of-week, secret, devil and event. Each tab is a
 * toggle paired with a sub-UI that the toggle handler enables or disables. Initialize registers
 * the static instance and initializes the sub-UIs, and Open selects a tab. OnChainActions
 * subscribes to the world manager's refresh event and to each sub-UI's dungeon selection, which is
 * raised again as OnActionSelectDungeon. On a refresh the count badges update and only the active
 * tabs refresh. Closing clears the instance and the event, closes every sub-UI, and destroys the
 * drop info popup if one was opened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 차원의 문 UI
    /// </summary>
    public class DimensionGateUI : PopupBaseUI
    {
        #region SerializeField

        [SerializeField] Toggle m_dayOfWeekDungeonToggle;
        [SerializeField] Toggle m_secretDungeonToggle;
        [SerializeField] Toggle m_devilDungeonToggle;
        [SerializeField] Toggle m_eventDungeonToggle;
        [SerializeField] DayOfWeekDungeonUI m_dayOfWeekDungeonUI;
        [SerializeField] SecretDungeonUI m_secretDungeonUI;
        [SerializeField] DevilDungeonUI m_devilDungeonUI;
        [SerializeField] EventDungeonUI m_eventDungeonUI;
        [SerializeField] GameObject m_dungeonDropInfoUIPrefab;
        [SerializeField] Text m_secretDungeonCountText;
        [SerializeField] Text m_eventWorldCountText;

        [SerializeField] Button m_rankinOfHerosUsedButton;


        #endregion

        /// <summary>
        /// Raised with the dungeon chosen in any tab. All handlers are removed on close.
        /// </summary>
        public event System.Action<DungeonID> OnActionSelectDungeon;

        /// <summary>
        /// Set in Initialize and cleared in OnWillBeClosed.
        /// </summary>
        private static DimensionGateUI s_instance = null;
        private DayOfWeekDungeonDropInfoUI m_dropInfoUI;

        public static DimensionGateUI Instance
        {
            get
            {
                // Returns null while the popup is closing or closed, so callers never get one that
                // is going away.
                if (s_instance == null || s_instance.IsClosing || s_instance.IsClosedUI)
                    return null;

                return s_instance;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            s_instance = this;

            m_dayOfWeekDungeonUI.Initialize();
            m_secretDungeonUI.Initialize();
            m_devilDungeonUI.Initialize();
            m_eventDungeonUI.Initialize();

            // Sets the secret and event count badges from the manager's current data.
            RefreshDungeonCountText();
        }

        public void Open(WorldType worldType, WorldID worldID)
        {
            switch (worldType)
            {
                case WorldType.DayOfWeek:
                    // The passed world is saved as the recent day-of-week world, which the tab
                    // shows. Setting a toggle that is already on raises no change event, so the
                    // handler is called directly. Otherwise, turning the toggle on calls the
                    // handler through the toggle event.
                    if (worldID != WorldID.None)
                        Singleton<WorldInfoManager>.Instance.DimensionWorld.SetRecentPlayWorldID(worldType, worldID);
                    if (m_dayOfWeekDungeonToggle.isOn)
                    {
                        OnChangedDayOfWeekToggle(true);
                    }
                    else
                        m_dayOfWeekDungeonToggle.isOn = true;
                    break;

                case WorldType.Secret:
                    // Same pattern as the day-of-week case: a toggle that is already on has its
                    // handler called directly.
                    if (m_secretDungeonToggle.isOn)
                        OnChangedSecretToggle(true);
                    else
                        m_secretDungeonToggle.isOn = true;
                    break;

                case WorldType.Devil:
                    if (m_devilDungeonToggle.isOn)
                        OnChangedDevilToggle(true);
                    else
                        m_devilDungeonToggle.isOn = true;
                    break;

                case WorldType.Event:
                    if (m_eventDungeonToggle.isOn)
                        OnChangedEventToggle(true);
                    else
                        m_eventDungeonToggle.isOn = true;
                    break;

                default:
                    // Any other world type opens the day-of-week tab with no world id, so no
                    // recent world is stored.
                    Open(WorldType.DayOfWeek, WorldID.None);
                    break;
            }
        }

        public void OnClickDropInfoBtn()
        {
            // Each click loads a new popup on the runtime layer and keeps only the latest
            // reference for closing.
            m_dropInfoUI = UIManager.Instance.LoadUI<DayOfWeekDungeonDropInfoUI>(m_dungeonDropInfoUIPrefab, UILayer.RuntimeLayer);
        }

        public void OnClickRankingOfHerosUsedButton()
        {
            // Does nothing if the ranking popup is already open.
            if (RankingOfHerosUsedUI.IsOpen)
                return;

            WorldID worldID = WorldID.None;
            // The devil tab takes priority. With the secret or event tab active, the world id
            // stays None.
            if (m_devilDungeonUI.IsActive())
            {
                worldID = m_devilDungeonUI.SelectedWorldID;
            }
            else if (m_dayOfWeekDungeonUI.IsActive())
            {
                worldID = m_dayOfWeekDungeonUI.SelectedWorldID;
            }

            RankingOfHerosUsedUI rankingOfHerosUsedUI = UIManager.Instance.LoadUI<RankingOfHerosUsedUI>();
            rankingOfHerosUsedUI.SetupUI(worldID);
        }
        #region OnChangedToggle Event

        /// <summary>
        /// 요일던전 토글 이벤트
        /// </summary>
        public void OnChangedDayOfWeekToggle(bool isOn)
        {
            m_dayOfWeekDungeonUI.EnableUI(isOn);
        }

        /// <summary>
        /// 비밀던전 토글 이벤트
        /// </summary>
        public void OnChangedSecretToggle(bool isOn)
        {
            m_secretDungeonUI.EnableUI(isOn);
        }

        /// <summary>
        /// 악마던전 토글 이벤트
        /// </summary>
        public void OnChangedDevilToggle(bool isOn)
        {
            m_devilDungeonUI.EnableUI(isOn);
        }

        /// <summary>
        /// 이벤트던전 토글 이벤트 
        /// </summary>
        public void OnChangedEventToggle(bool isOn)
        {
            m_eventDungeonUI.EnableUI(isOn);
        }

        #endregion

        /// <summary>
        /// 종료 버튼 클릭
        /// </summary>
        public void OnClickClose()
        {
            OnEventBackButton();
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // Only a popup that was not preloaded requests special dungeon data from the world
            // manager.
            if (m_isPreloadUI == false)
                Singleton<WorldInfoManager>.Instance.ReqGetSpecialDungeon();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            s_instance = null;

            // Drops every outside subscriber so none is kept past close.
            OnActionSelectDungeon = null;

            m_dayOfWeekDungeonUI.CloseUI();
            m_secretDungeonUI.CloseUI();
            m_devilDungeonUI.CloseUI();
            m_eventDungeonUI.CloseUI();

            if (m_dropInfoUI != null)
                m_dropInfoUI.DestroyUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            // Paired with the removal in OnUnchainActions, together with the four sub-UI
            // subscriptions below.
            Singleton<WorldInfoManager>.Instance.OnRefreshEventDungeonInfo += OnEventRefreshDungeonInfo;

            // 던전에 대한 이벤트 구독
            m_dayOfWeekDungeonUI.OnActionSelectDungeonBattle += OnSelectDungeon;
            m_secretDungeonUI.OnActionSelectDungeonBattle += OnSelectDungeon;
            m_devilDungeonUI.OnActionSelectDungeonBattle += OnSelectDungeon;
            m_eventDungeonUI.OnActionSelectDungeonBattle += OnSelectDungeon;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // The manager singleton is not touched while the application is quitting.
            if (Singleton<WorldInfoManager>.IsApplicationIsQuitting == false)
            {
                Singleton<WorldInfoManager>.Instance.OnRefreshEventDungeonInfo -= OnEventRefreshDungeonInfo;
            }

            // 던전에 대한 이벤트 해제
            m_dayOfWeekDungeonUI.OnActionSelectDungeonBattle -= OnSelectDungeon;
            m_secretDungeonUI.OnActionSelectDungeonBattle -= OnSelectDungeon;
            m_devilDungeonUI.OnActionSelectDungeonBattle -= OnSelectDungeon;
            m_eventDungeonUI.OnActionSelectDungeonBattle -= OnSelectDungeon;
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        // 던전 선택시 처리되는 이벤트
        private void OnSelectDungeon(DungeonID dungeonID)
        {
            if (OnActionSelectDungeon != null)
                OnActionSelectDungeon.Invoke(dungeonID);
        }

        private void OnEventRefreshDungeonInfo()
        {
            RefreshDungeonCountText();
            // The day-of-week UI always receives the refresh, active or not. The RefreshUI calls
            // below run only for active tabs.
            m_dayOfWeekDungeonUI.OnEventRefreshDungeonInfo();

            if (m_dayOfWeekDungeonUI.IsActive())
                m_dayOfWeekDungeonUI.RefreshUI();
            if (m_secretDungeonUI.IsActive())
                m_secretDungeonUI.RefreshUI();
            if (m_devilDungeonUI.IsActive())
                m_devilDungeonUI.RefreshUI();
            if (m_eventDungeonUI.IsActive())
                m_eventDungeonUI.RefreshUI();
        }

        private void RefreshDungeonCountText()
        {
            int secretDungeonCount = Singleton<WorldInfoManager>.Instance.DimensionWorld.SecretDungeonCount;
            // The badge is the text's parent object. A count of 0 hides it and leaves the old
            // text, while a count of 2 shows it with "2".
            m_secretDungeonCountText.transform.parent.gameObject.SetActive(secretDungeonCount > 0);
            if (secretDungeonCount > 0)
            {
                m_secretDungeonCountText.text = secretDungeonCount.ToString();
            }

            int eventWorldCount = Singleton<WorldInfoManager>.Instance.DimensionWorld.EventWorldCount;
            // Same badge rule for the event world count.
            m_eventWorldCountText.transform.parent.gameObject.SetActive(eventWorldCount > 0);
            if (eventWorldCount > 0)
            {
                m_eventWorldCountText.text = eventWorldCount.ToString();
            }
        }
    }
}
