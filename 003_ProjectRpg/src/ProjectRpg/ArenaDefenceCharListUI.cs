/*
 * Scrollable list of playable characters, keyed by uid, used to build the arena defence deck. It
 * keeps a temporary CharacterDeckInfo that OpenUI loads from the saved ArenaDefence deck. Each tap
 * on a row toggles that uid in or out of the temporary deck and reports uid, slot index and
 * selected state through OnActionSelectCharSlot. ArenaDefenceUI reads ArenaTempDeckInfo to save
 * the deck, and OnWillBeClosed empties it for the next opening.
 */
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
    public class ArenaDefenceCharListUI : CustomScrollListBoxUI<long, ArenaDefCharSlotUI>
    {
        private CharacterDeckInfo m_arenaTempDeckInfo = null;
        public CharacterDeckInfo ArenaTempDeckInfo { get { return m_arenaTempDeckInfo; } }

        private IGameCharacterManager m_characterManager = null;

        private readonly List<long> m_chrUidList = new List<long>();
       
        public event Action<long, int, bool> OnActionSelectCharSlot;

        public void OpenUI(IGameCharacterManager characterManager)
        {
            SetActive(true);

            // Stored before ArenaTempDeckDataRefresh, which builds the temporary deck from this
            // manager.
            m_characterManager = characterManager;            
            m_chrUidList.Clear();

            foreach (GameCharacterInfo characterInfo in m_characterManager.GetInventorySortedCharacterInfos())
            {
                // Characters with no data, or that are not playable, never get a row.
                if (characterInfo.CharacterData == null || !characterInfo.CharacterData.IsPlayable)
                    continue;

                m_chrUidList.Add(characterInfo.UID);
            }

            // The first opening builds the temporary deck and fills the list at once; later
            // openings reuse that deck and refill the list asynchronously.
            if (m_isFirstLoad)
            {
                ArenaTempDeckDataRefresh();
                SetDataList(m_chrUidList);
                m_isFirstLoad = false;
            }
            else
            {
                SetDataListAsync(m_chrUidList);
            }

            CharacterDeckInfo deckInfo = m_characterManager.GetDeckInfo(DeckType.ArenaDefence);

            // Copies the saved deck into the temporary one and reports every slot index, so the
            // listener can set up the model for each slot. Rows bound later read their selection
            // through Contain in SetItemData.
            for (int i = 0; i < deckInfo.Count; i++)
            {
                long uid = deckInfo.GetSlot(i);
                ArenaTempDeckInfo.SetSlot(i, uid);
                Select(uid, true);

                if (OnActionSelectCharSlot != null)
                    OnActionSelectCharSlot(uid, i, true);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            ArenaTempDeckDataRefresh();
            RemoveAll();
            m_characterManager = null;
        }

        protected override void SetItemData(long uID, ArenaDefCharSlotUI item)
        {
            GameCharacterInfo characterInfo = m_characterManager.GetCharacterInfo(uID);
            item.SetUpArenaDefCharInfo(characterInfo, ArenaTempDeckInfo.Contain(uID));
            // Subscribed after SetUpArenaDefCharInfo, which clears the slot's old handlers.
            item.OnActionSelectSlot += OnEventCharacterSelect;
        }

        private void Select(long uid, bool isSelect)
        {
            // A uid with no row is ignored.
            ArenaDefCharSlotUI slotUI = GetListItem(uid);

            if (slotUI != null)
                slotUI.Select(isSelect);
        }

        /// <summary> 캐릭터 선택시 해당 slotIndex에 추가 OR 삭제 </summary>
        private void CharacterSelect(long uid, out int slotIndex, out bool isSelect)
        {
            // Works as a toggle: a uid already in the deck is removed from its slot, and that
            // index is reported with isSelect false.
            slotIndex = ArenaTempDeckInfo.GetSlotIndex(uid);
            isSelect = false;

            if (slotIndex >= 0)
            {
                ArenaTempDeckInfo.ClearSlot(slotIndex);
                isSelect = false;
                Select(uid, false);
            }
            else
            {
                GameCharacterInfo characterInfo = m_characterManager.GetCharacterInfo(uid);

                if (characterInfo == null)
                    return;

                // A full deck, or a second hero of the same kind when the deck forbids duplicates,
                // shows an alert and leaves slotIndex negative.
                if (ArenaTempDeckInfo.IsFullUserSlot())
                {
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupBattleSlotFull), null, UILayer.None);
                    return;
                }

                if (!ArenaTempDeckInfo.IsAllowSameHero)
                {
                    if (ArenaTempDeckInfo.IsExistHeroOfSameKind(characterInfo.CharacterData, -1))
                    {
                        UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertImpossibleSameHero), null, UILayer.None);
                        return;
                    }
                }

                // InsertCharacter returns the slot it used; a negative result leaves the row
                // unselected.
                slotIndex = ArenaTempDeckInfo.InsertCharacter(uid);

                if (slotIndex >= 0)
                {
                    isSelect = true;
                    Select(uid, true);
                }
            }
        }

        private void ArenaTempDeckDataRefresh()
        {
            if (m_arenaTempDeckInfo == null)
            {
                m_arenaTempDeckInfo = new CharacterDeckInfo(m_characterManager, DeckType.ArenaDefence);
            }

            // Empties every slot but keeps the same CharacterDeckInfo instance.
            for (int i = 0; i < m_arenaTempDeckInfo.Count; i++)
            {
                m_arenaTempDeckInfo.ClearSlot(i);
            }
        }

        public void OnEventCharacterSelect(long uid)
        {
            int slotIndex;
            bool isSelect;
            CharacterSelect(uid, out slotIndex, out isSelect);

            // Raised for every tap, including failed adds that carry a negative index.
            if (OnActionSelectCharSlot != null)
                OnActionSelectCharSlot(uid, slotIndex, isSelect);
        }
    }
}
