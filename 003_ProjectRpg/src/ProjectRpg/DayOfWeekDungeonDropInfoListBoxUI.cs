/*
 * Fills one row of the day-of-week dungeon drop popup for a single world. Setup stores the world,
 * works out whether it is open today and its sort key, then fills the name, icon and up to three
 * drop slots from game data. IsOpen and CompareIndex are read by the popup to order its rows, so
 * Setup must run before the popup sorts. Clicking the row opens a floor-by-floor drop list popup,
 * and only one such popup is kept per row at a time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 요일던전 드랍아이템 정보 리스트 박스
    /// </summary>
    public class DayOfWeekDungeonDropInfoListBoxUI : BaseUI
    {
        /// <summary>
        /// One drop slot. Info is the object switched on or off to show or hide the whole slot.
        /// </summary>
        [System.Serializable]
        public class ItemInfo
        {
            public GameObject Info;
            public RawImage Icon;
            public Text ItemName;
        }

        #region SerializeField

        [SerializeField] RawImage m_icon;
        [SerializeField] Text m_name;

        // 드랍아이템 슬롯
        [SerializeField] ItemInfo m_itemInfo1;
        [SerializeField] ItemInfo m_itemInfo2;
        [SerializeField] ItemInfo m_itemInfo3;
        /// <summary>
        /// Shown only when the reward data's DropItemListUse flag is set.
        /// </summary>
        [SerializeField] GameObject m_InfoNotice;   // 드랍 아이템 알림 문구

        #endregion

        #region Property

        public WorldID WorldID { get; private set; }
        public bool IsOpen { get; private set; }
        /// <summary>
        /// Sort key the popup uses together with IsOpen, where lower sorts first. It is reset to -1
        /// on close.
        /// </summary>
        public int CompareIndex { get; private set; }

        #endregion

        /// <summary>
        /// The open floor drop popup, or null. That popup's close callback clears it, so the row
        /// can open a new one.
        /// </summary>
        private DimentionGateDropListInfoUI m_infoUI = null;

        public void Setup(WorldID worldID)
        {
            WorldID = worldID;
            // CheckOpen runs first, so IsOpen and CompareIndex are set even when the later data
            // lookups find nothing.
            CheckOpen();
            SetDungeonState();
            SetSlotIcon();
            SetDropItem();
        }

        public void OnClickDropItemInfo()
        {
            // A second click while the popup is up does nothing.
            if (m_infoUI != null)
                return;


            m_infoUI = UIManager.Instance.LoadUI<DimentionGateDropListInfoUI>();
            m_infoUI.Setup(WorldID);
            m_infoUI.OnActionCloseUI += () =>
            {
                m_infoUI = null;
            };
        }


        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Clears the world and sort key so the row holds no state from its last world.
            WorldID = WorldID.None;
            CompareIndex = -1;

            StopAllCoroutines();

            if (m_infoUI != null)
                m_infoUI = null;
        }

        #region Set Function
        // 던전 상태에 따른 텍스트 설정
        private void SetDungeonState()
        {
            var worldData = Singleton<GameData>.Instance.GetWorldData(WorldID);
            // With no world data the name text keeps its previous value.
            if(worldData == null)
            {
                return;
            }

            m_name.text = Singleton<GameData>.Instance.GetString(worldData.Name);
        }

        private void CheckOpen()
        {
            IsOpen = Singleton<WorldInfoManager>.Instance.DimensionWorld.IsActivatedDayOfWeekWorld(WorldID);
            SetCompareIndex();
        }

        private void SetCompareIndex()
        {
            // All open worlds share key 0, so the sort orders them only by open state.
            if (IsOpen)
                CompareIndex = 0;
            else
            {
                // A closed world is keyed by its distance from today's world in enum order. If
                // today's world converts to 3, a world converting to 5 gets 2, and one converting
                // to 1 falls back to its own value, 1. With no world today, every closed world
                // gets 0.
                var todayWorldID = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetActivatedDayOfWeekWorldID(0);
                if (todayWorldID == WorldID.None)
                    CompareIndex = 0;
                else if (WorldID >= todayWorldID)
                    CompareIndex = (int)WorldID - (int)todayWorldID;
                else
                    CompareIndex = (int)WorldID;
            }
        }

        private void SetSlotIcon()
        {
            var worldData = Singleton<GameData>.Instance.GetWorldData(WorldID);
            // A missing world clears the icon texture rather than leaving the old one.
            m_icon.texture = worldData == null ? null : Singleton<GameData>.Instance.GetImage(worldData.WorldIcon);
        }

        // 드랍아이템 설정
        private void SetDropItem()
        {
            var worldReward = Singleton<GameData>.Instance.GetWorldRewardUIData(WorldID);
            if(worldReward == null)
            {
                // Without reward data, all three slots and the notice are hidden.
                SetDisableDropItem(m_itemInfo1);
                SetDisableDropItem(m_itemInfo2);
                SetDisableDropItem(m_itemInfo3);
                m_InfoNotice.SetActive(false);
                return;
            }

            SetDropItemInfo(m_itemInfo1, worldReward.DropItemName01, worldReward.DropItemIcon01);
            SetDropItemInfo(m_itemInfo2, worldReward.DropItemName02, worldReward.DropItemIcon02);
            SetDropItemInfo(m_itemInfo3, worldReward.DropItemName03, worldReward.DropItemIcon03);
            m_InfoNotice.SetActive(worldReward.DropItemListUse);
        }

        private void SetDropItemInfo(ItemInfo itemInfo, ItemType itemType, int itemID, StringID stringID)
        {
            itemInfo.Info.SetActive(true);
            itemInfo.Icon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemID);
            itemInfo.ItemName.text = Singleton<GameData>.Instance.GetString(stringID);
        }

        /// <summary>
        /// A slot whose name is StringID.None is hidden, so a reward with fewer than three drops
        /// shows fewer slots.
        /// </summary>
        private void SetDropItemInfo(ItemInfo itemInfo, StringID stringID, string iconName)
        {
            if (stringID == StringID.None)
            {
                itemInfo.Info.SetActive(false);
                return;
            }

            itemInfo.Info.SetActive(true);
            itemInfo.Icon.texture = Singleton<GameData>.Instance.GetImage(iconName);
            itemInfo.ItemName.text = Singleton<GameData>.Instance.GetString(stringID);
        }

        private void SetDisableDropItem(ItemInfo itemInfo)
        {
            itemInfo.Info.SetActive(false);
        }

        #endregion
    }
}
