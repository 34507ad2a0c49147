/*
 * Drives one selectable world entry on a world map: it shows the world's name, a selected mark,
 * and a lit or dimmed look, and turns clicks into a world-selection event. Initialize takes the
 * single HellgateWorldInfo from WorldInfoManager and refreshes the name and mark. The lit or
 * dimmed state is set only later, by SetDungeonLevel. A click then goes through SelectWorld, which
 * checks the stored info and dungeon level before recording the selection in ScenarioWorld and
 * raising OnActionSelectWorld. OnWillBeClosed drops the info, and from then on clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class HellgateWorldUI : BaseUI
    {
        [SerializeField]
        private WorldID               m_worldID;

        [SerializeField]
        private Text                  m_worldName;
        [SerializeField]
        private Image                 m_wolrdImage;
        [SerializeField]
        private Color                 m_deActiveClr;

        [SerializeField]
        private GameObject            m_selectMark;

        [SerializeField]
        private GameObject            m_sfx;

        private HellgateWorldInfo     m_worldInfo;

        /// <summary>
        /// Set by SetDungeonLevel. It decides both the look of the entry and, on click, whether
        /// SelectWorld records a selection.
        /// </summary>
        private int                   m_dungeonLevel;        

        public WorldID WorldID
        {
            get { return m_worldID; }
        }

        /// <summary>
        /// Raised by SelectWorld with this world's ID, the stored dungeon level, DungeonID.None and
        /// false. It fires only for an open world and a level other than 0 and 1.
        /// </summary>
        public event System.Action<WorldID, int, DungeonID, bool> OnActionSelectWorld;

        #region override

        public override void Initialize()
        {
            base.Initialize();

            m_selectMark.SetActive(false);

            // NOTE 지하 감옥이 하나뿐이므로 그대로 사용
            {
                m_worldInfo = WorldInfoManager.Instance.HellGateWorld.HellgateWorldInfo;

                Refresh();
            }
        }
        #endregion

        public void SetDungeonLevel(int dungeonLevel)
        {
            m_dungeonLevel = dungeonLevel;

            var isOpen = false;
            // Only level 2 can show the world as open. Any other level, or missing world info,
            // dims the entry even when IsOpen is true.
            if (m_dungeonLevel == 2 &&
               m_worldInfo != null)
            {
                isOpen = m_worldInfo.IsOpen;
            }

            SetWorldState(isOpen);
        }

        public void RefreshSelectMark()
        {
            m_selectMark.SetActive(WorldInfoManager.Instance.ScenarioWorld.SelectWorldID == m_worldID);
        }

        public void SetSelectMark(bool bSelect)
        {
            m_selectMark.SetActive(bSelect);
        }

        public void OnClickWorld()
        {
            SelectWorld(m_dungeonLevel);
        }

        /*@ override */
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // With the info gone, SelectWorld returns early on every click until Initialize runs
            // again.
            m_worldInfo = null;
        }

        #region internal

        private void ResetUI()
        {
            SetWorldState(false);
        }

        private void Refresh()
        {
            // Null info dims the entry and turns off the effect object. The name and select mark
            // are left as they were.
            if (m_worldInfo == null)
            {
                ResetUI();
                return;
            }

            m_worldName.text = m_worldInfo.WorldData != null ? GameData.Instance.GetString(m_worldInfo.WorldData.Name) : string.Empty;

            RefreshSelectMark();
        }

        private void SetWorldState(bool isOpen)
        {
            m_sfx.SetActive(isOpen);

            var imageColor = isOpen ? Color.white : m_deActiveClr;
            m_wolrdImage.color = imageColor;            
        }

        private void SelectWorld(int dungeonLevel, DungeonID dungeonID = DungeonID.None, bool isQuest = false)
        {
            if (m_worldInfo == null)
            {
                return;
            }

            if (!m_worldInfo.IsOpen)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupTempleOfRedMoonCondition));
                return;
            }

            // Levels 0 and 1 fall through without selecting anything. Every other level, 2 or
            // higher and negatives alike, stores this world as the selection and notifies
            // subscribers.
            switch (dungeonLevel)
            {
                case 0:
                case 1:
                    break;
                default:
                    // 오브젝트에 선택되어있는 Dungeon ID전송
                    WorldInfoManager.Instance.ScenarioWorld.SelectWorldID = m_worldID;

                    if (OnActionSelectWorld != null)
                    {
                        OnActionSelectWorld(m_worldID, dungeonLevel, dungeonID, isQuest);
                    }
                    break;
            }
        }
        #endregion
    }
}
