/*
 * Scroll list of the hero pieces the player owns. RefreshPieceList rebuilds the rows from the
 * inventory, skipping pieces with an amount of zero and rows the list could not add. It shows the
 * empty message when no row remains.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class SummonMoonstoneUI : ScrollListBoxUI<HeroPieceID, SummonMoonstoneListBoxUI>
    {
        [SerializeField]
        private GameObject m_emptyText;

        public void RefreshPieceList()
        {
            ClearListItems();

            foreach(HeroPieceInfo heroPieceInfo in Singleton<ItemInventory>.Instance.HeroPieceInventory.GetHeroPieces())
            {
                if(heroPieceInfo.Amount == 0)
                {
                    continue;
                }

                SummonMoonstoneListBoxUI listBoxUI = AddListItem(heroPieceInfo.ID, m_listRoot);
                if (listBoxUI == null)
                {
                    continue;
                }

                listBoxUI.SetUp(heroPieceInfo);
            }

            m_emptyText.SetActive(m_itemList.Count == 0);
        }

        /// <summary>
        /// Only deactivates the panel; the rows stay until the next refresh.
        /// </summary>
        public void OnClickClose()
        {
            this.gameObject.SetActive(false);
        }
    }
}
