/*
 * Shows the player's playable characters as a scrolling list for picking battle members, and
 * reports a clicked character's UID through OnActionCharacterSelect. SetupUI filters the given
 * characters into a UID list and hands it to the base list, which calls SetItemData for each row
 * it builds. Each row reads the shared deck to decide whether it is marked selected or dimmed.
 * Select and RefreshDisableSlotImage update rows already built after the deck changes, and closing
 * empties the list and forgets the dungeon.
 */
namespace ProjectRpg
{
    /// <summary>
    /// 전투(원정.이벤트.주간.도전. 퀘스트) 캐릭터 선택 커스텀 리스트 UI
    /// </summary>
    public class SelectBattleCharacterCutomListUI : CustomScrollListBoxUI<long, SelectBattleCharacterListItemUI>
    {
        public event System.Action<long> OnActionCharacterSelect;

        private DungeonID m_dungeonID = DungeonID.None;


        /// <summary>
        /// This deck is used for the selected and full-deck checks. While Target is null, every row
        /// counts as unselected and the deck counts as not full.
        /// </summary>
        private readonly WeakReference<CharacterDeckInfo> m_deckInfo = new WeakReference<CharacterDeckInfo>(null);

        private readonly System.Collections.Generic.List<long> m_chrUidList = new System.Collections.Generic.List<long>();

        /// <summary>
        /// 캐릭터 리스트 셋팅
        /// </summary>
        public void SetupUI(System.Collections.Generic.IEnumerable<GameCharacterInfo> characterInfos,
            CharacterDeckInfo deckInfo,
            DungeonID dungeonId)
        {
            SetActive(true);

            this.m_dungeonID = dungeonId;
            this.m_deckInfo.Target = deckInfo;

            m_chrUidList.Clear();
            foreach (var info in characterInfos)
            {
                // Characters with no data or that are not playable are left out, so they never get
                // a row.
                if (info.CharacterData == null || info.CharacterData.IsPlayable == false)
                    continue;
                m_chrUidList.Add(info.UID);
            }

            // The first setup fills the rows at once and clears the flag, and every later setup
            // goes through SetDataListAsync.
            if (m_isFirstLoad)
            {
                // 바로 셋팅
                SetDataList(m_chrUidList);
                m_isFirstLoad = false;
            }
            else
            {
                SetDataListAsync(m_chrUidList);
            }
        }

        public void Select(long uid, bool isSelect)
        {
            SelectBattleCharacterListItemUI slotUI = GetListItem(uid);
            // A UID with no built row gives no item, so the call does nothing for it.
            if (slotUI != null)
            {
                slotUI.Select(isSelect);
            }
        }

        public void RefreshDisableSlotImage()
        {
            // Fullness is computed once and applied to every built row, and a selected row keeps
            // its overlay off.
            bool isDeckFull = m_deckInfo.Target == null ? false : m_deckInfo.Target.IsFullUserSlot();
            // 이미 선택 되어있지 않으면 Disable OverRay
            foreach (var slotUI in m_itemList)
            {
                slotUI.RefreshDisableImage(isDeckFull);
            }
        }

        /// <summary>
        /// UI 사라질 때
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            RemoveAll();
            this.m_dungeonID = DungeonID.None;
        }

        /// <summary>
        /// 실제 item 에 데이터 셋팅
        /// </summary>
        protected override void SetItemData(long uid, SelectBattleCharacterListItemUI item)
        {
            GameCharacterInfo info = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uid);
            if (item == null)
                return;
            // 해당 캐릭터가 선택 되어 있는지
            bool isSelect = m_deckInfo.Target == null ? false : m_deckInfo.Target.Contain(uid);
            bool isFullDeck = m_deckInfo.Target == null ? false : m_deckInfo.Target.IsFullUserSlot();
            item.SetupUI(info, m_dungeonID, isSelect, isFullDeck);
            // Subscribing after item.SetupUI matters, because that call resets the item's click
            // event. Each row therefore ends up with this one handler even when rows are reused.
            item.OnActionClickItem += OnEventCharacterSelect;
        }

        private void OnEventCharacterSelect(long uid)
        {
            if (OnActionCharacterSelect != null)
                OnActionCharacterSelect(uid);
        }
    } // SelectBattleCharacterCutomListUI
} // namespace ProjectRpg
