/*
 * Shows friends' representative characters as a scrolling list for borrowing one into a battle
 * deck. SetFriendList sorts the given list and keeps usable, unique entries in a dictionary keyed
 * by UID. It passes the keys to the base list, which builds rows through SetItemData. At most one
 * friend is tracked in SelectFriendID, where 0 means none. Row clicks are forwarded with the row's
 * character through OnActionClickItem.
 */
using System.Collections.Generic;
using System.Linq;

namespace ProjectRpg
{
    /// <summary>
    /// 전투(원정.이벤트.주간.도전. 퀘스트) 친구 캐릭터 선택 커스텀 리스트 UI
    /// </summary>
    public class SelectBattleFriendCutomListUI : CustomScrollListBoxUI<long, SelectBattleFriendCharacterListItemUI>
    {
        public event System.Action<long, GameCharacterInfo> OnActionClickItem;
        private DungeonID m_dungeonID = DungeonID.None;
        public long SelectFriendID { get; private set; }

        /// <summary>
        /// Holds row data by friend UID: its keys become the list data, and SetItemData reads the
        /// values back by key.
        /// </summary>
        private readonly Dictionary<long, RepresentativeCharacterInfo> m_friendChrInfoDictionary =
            new Dictionary<long, RepresentativeCharacterInfo>();

        /// <summary>
        /// The deck is used only for the friend-slot fullness check; while Target is null, the
        /// friend slot counts as not full.
        /// </summary>
        private readonly WeakReference<CharacterDeckInfo> m_deckInfo =
            new WeakReference<CharacterDeckInfo>(null);

        public void SetDeckInfo(CharacterDeckInfo deckInfo)
        {
            m_deckInfo.Target = deckInfo;
        }

        public void SetFriendList(List<RepresentativeCharacterInfo> representativeChrInfoList, DungeonID dungeonId)
        {
            m_friendChrInfoDictionary.Clear();
            // A new list drops any previous selection.
            SelectFriendID = 0;
            m_dungeonID = dungeonId;

            // 친구 캐릭터 정렬 (1. 랭크 순 2. 스테이터스 강화 순 3. 레벨 순)
            representativeChrInfoList.Sort((info1, info2) =>
            {
                var cdi1 = info1.CharacterInfo;
                var cdi2 = info2.CharacterInfo;
                var rankComparison = cdi2.Rank.CompareTo(cdi1.Rank);
                if (rankComparison != 0) return rankComparison;
                var statusComparison = cdi2.StrengthenLevel.CompareTo(cdi1.StrengthenLevel);
                if (statusComparison != 0) return statusComparison;
                var levelComparison = cdi2.Level.CompareTo(cdi1.Level);
                return levelComparison;
            });
            foreach (var info in representativeChrInfoList)
            {
                // Characters with remaining wait time are left out of the list.
                if (info.RemainTime > System.TimeSpan.Zero)
                {
                    // 아직 대표캐릭터를 못 사용하면 리스트에 추가하지 않는다.
                    continue;
                }

                // On duplicate UIDs the first one after sorting, which sorts higher, is kept.
                if (m_friendChrInfoDictionary.ContainsKey(info.Uid))
                {
                    // 이미 있는 캐릭터라면 빼자.
                    continue;
                }
                m_friendChrInfoDictionary.Add(info.Uid, info);
            }

            // 배틀캐릭터 리스트 셋팅
            SetDataListAsync(m_friendChrInfoDictionary.Keys.ToList());
        }

        public void SelectFriend(long friendUid, bool isSelect)
        {
            var chkUid = friendUid;
            // Deselecting ignores the passed UID, targets the currently selected friend and sets
            // the selection back to 0.
            if (!isSelect)
            {
                friendUid = SelectFriendID;
                chkUid = 0;
            }
            SelectBattleFriendCharacterListItemUI targetListItem = GetListItem(friendUid);
            // SelectFriendID changes only when the target row exists. Example: with 42 selected
            // and its row not built, SelectFriend(7, false) leaves SelectFriendID at 42.
            if (targetListItem)
            {
                targetListItem.Select(isSelect);
                SelectFriendID = chkUid;
            }
        }

        public void RefreshDisableSlotImage()
        {
            // A full friend slot dims every unselected row.
            bool isFriendFull = m_deckInfo.Target == null ? false: m_deckInfo.Target.IsFullFriendSlot();
            // 이미 선택 되어있지 않으면 Disable OverRay
            foreach (var slotUI in m_itemList)
            {
                slotUI.RefreshDisableImage(isFriendFull);
            }
        }

        /// <summary>
        /// 실제 item 에 데이터 셋팅
        /// </summary>
        protected override void SetItemData(long friendUid, SelectBattleFriendCharacterListItemUI item)
        {
            RepresentativeCharacterInfo info;
            // An unknown UID leaves info null, and that null is passed on to the row as it is.
            m_friendChrInfoDictionary.TryGetValue(friendUid, out info);
            // 해당 캐릭터가 선택 되어 있는지
            bool isSelect = friendUid == SelectFriendID;
            bool isFriendFull = m_deckInfo.Target == null ? false : m_deckInfo.Target.IsFullFriendSlot();
            // The row receives OnClickItem directly as its click callback, so no subscription is
            // kept on this list.
            item.SetupUI(info, m_dungeonID, OnClickItem, isSelect, isFriendFull);
        }
        private void OnClickItem(long friendUid, GameCharacterInfo characterInfo)
        {
            OnActionClickItem?.Invoke(friendUid, characterInfo);
        }
    } // SelectBattleFriendCutomListUI
} // namespace ProjectRpg
