/*
 * Shows one world on the world map, identified by a serialized WorldID, and handles its selection.
 * Initialize looks up the world's scenario info. The parent map's SetDungeonLevel then decides
 * whether the world is open at that difficulty and greys it out if not. Selecting stores the world
 * as ScenarioWorld.SelectWorldID and raises OnActionSelectWorld to the parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TotalWorldMapWorldUI : BaseUI
    {
        #region Variables
        [SerializeField] WorldID m_worldID;
        [SerializeField] Text m_worldName;
        [SerializeField] Image m_wolrdImage;
        [SerializeField] Color m_deActiveClr;
        [SerializeField] GameObject m_selectMark;
        [SerializeField] GameObject m_sfx;

        /// <summary>
        /// Null before Initialize and after close. While null, SetDungeonLevel ignores calls and
        /// SelectWorld refuses with a notice.
        /// </summary>
        ScenarioWorldInfo m_worldInfo = null;

        public event System.Action<WorldID, int, DungeonID, bool> OnActionSelectWorld;

        /// <summary>
        /// Difficulty last passed to SetDungeonLevel; OnClickWorld selects with it.
        /// </summary>
        int m_dungeonLevel = 0;

        public WorldID WorldID
        {
            get { return m_worldID; }
        }
        #endregion // Variables

        #region Main
        public override void Initialize()
        {
            base.Initialize();

            m_worldInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetScenarioWorldInfo(m_worldID);
            m_selectMark.SetActive(false);

            Refresh();
        }

        public void SetDungeonLevel(int dungeonLevel)
        {
            if (m_worldInfo == null)
            {
                return;
            }

            m_dungeonLevel = dungeonLevel;
            SetWorldState(m_worldInfo.IsOpen(m_dungeonLevel));
        }

        public void SelectWorld(
            int dungeonLevel,
            DungeonID dungeonID = DungeonID.None,
            bool isQuest = false)
        {
            // A world that is not open at the requested level shows the not-cleared notice and
            // neither changes the selection nor raises the event.
            if (m_worldInfo == null ||
                !m_worldInfo.IsOpen(dungeonLevel))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupWorldMapNotClear), null);
                return;
            }

            // Stored before the event is raised, so the parent's RefreshSelectMark calls see the
            // new world.
            Singleton<WorldInfoManager>.Instance.ScenarioWorld.SelectWorldID = m_worldID;

            if (OnActionSelectWorld != null)
            {
                OnActionSelectWorld(m_worldID, dungeonLevel, dungeonID, isQuest);
            }
        }

        public void RefreshSelectMark()
        {
            m_selectMark.SetActive(Singleton<WorldInfoManager>.Instance.ScenarioWorld.SelectWorldID == m_worldID);
        }

        public void SetSelectMark(bool bSelect)
        {
            m_selectMark.SetActive(bSelect);
        }
        #endregion // Main

        #region Event
        public void OnClickWorld()
        {
            SelectWorld(m_dungeonLevel);
        }
        #endregion // Event

        #region Helpers
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_worldInfo = null;
        }

        void ResetUI()
        {
            SetWorldState(false);
        }

        /// <summary>
        /// Without world info, the panel is greyed out and its name left unchanged. Otherwise the
        /// name is set, or left blank when the world has no data.
        /// </summary>
        void Refresh()
        {
            if (m_worldInfo == null)
            {
                ResetUI();
                return;
            }

            m_worldName.text = m_worldInfo.WorldData != null ? Singleton<GameData>.Instance.GetString(m_worldInfo.WorldData.Name) : string.Empty;
            RefreshSelectMark();
        }

        /// <summary> 월드 맵의 활성화 상태를 설정 </summary>
        void SetWorldState(bool isOpen)
        {
            // Open worlds show the effect object and their image in full white; closed worlds hide
            // it and use m_deActiveClr.
            m_sfx.SetActive(isOpen);

            Color toColor = isOpen ? Color.white : m_deActiveClr;
            m_wolrdImage.color = toColor;
        }
        #endregion // Helpers
    }
}
