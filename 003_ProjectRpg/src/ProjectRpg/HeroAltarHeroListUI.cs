/*
 * Lists one slot per altar hero from GameData, keyed by character id, and tracks which one is
 * selected. A slot click raises OnActionClickHeroSlot, deselects the previous slot and records the
 * new id; clicking the current one does nothing.
 */
using System;

namespace ProjectRpg
{
    public class HeroAltarHeroListUI : ScrollListBoxUI<ChrID, HeroAltarSlotItemUI>
    {
        private ChrID m_selectedChrID;

        public event Action<ChrID> OnActionClickHeroSlot;

        public override void Initialize()
        {
            base.Initialize();

            // Starts with no selection, so the first click has nothing to deselect.
            m_selectedChrID = ChrID.None;

            SetUp();
        }

        public void SetUp()
        {
            foreach (AltarData altarData in GameData.Instance.AltarDataList)
            {
                // None entries are skipped.
                if (altarData.ID == ChrID.None)
                    continue;

                var item = AddListItem( altarData.ID, m_listRoot );
                item.OnActionClicSlot += OnClickSlot;
                 
                CharacterData characterData = GameData.Instance.GetCharacterData( altarData.ID );
                item.SetUp( characterData ); 
            }
        }

        private void OnClickSlot(ChrID chrID)
        {
            // A repeat click on the selected hero is ignored, so the listener is not called again.
            if( m_selectedChrID == chrID)
                return;

            // The listener runs before the previous slot is deselected and before m_selectedChrID
            // changes.
            if (OnActionClickHeroSlot != null)
            {
                OnActionClickHeroSlot(chrID);
            }

            //이전 것 선택 풀기
            if (m_selectedChrID != ChrID.None)
            {
                var slotItem = GetListItem(m_selectedChrID);
                if (slotItem != null)
                {
                    slotItem.SetSelect(false);
                }
            }

            m_selectedChrID = chrID;
        }
    }
}
