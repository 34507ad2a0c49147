/*
 * Builds the creature list of the temple screen. On the first Initialize it adds one slot per
 * listed creature from game data, and on every Initialize it refreshes all slots against the
 * player's current creatures.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SummonedCreatureListUI : ScrollListBoxUI<SummonedCreatureID, SummonedCreatureTempleItemSlotUI>
    {
        public override void Initialize()
        {
            base.Initialize();
            // m_isFirstLoad keeps the slots from being created twice when the popup is initialized
            // again.
            if (m_isFirstLoad)
            {
                CreateCreatureSlots();
                m_isFirstLoad = false;
            }
            RefreshCreatureSlots();
        }

        private void CreateCreatureSlots()
        {
            foreach (SummonedCreatureData smonData in Singleton<GameData>.Instance.SummonedCreatureDataList)
            {
                if (null == smonData)
                    continue;
                if (smonData.ID == SummonedCreatureID.None)
                    continue;

                // Only Bahamut, Kerberos and MountainSpirits get slots; every other ID is skipped,
                // like None and the null entries above.
                switch (smonData.ID)
                {
                    case SummonedCreatureID.Bahamut:
                    case SummonedCreatureID.Kerberos:
                    case SummonedCreatureID.MountainSpirits:
                            var item = AddListItem(smonData.ID, m_listRoot);
                            // A null item from AddListItem gets no Setup.
                            if(item != null)
                            {
                                item.Setup(smonData);
                            }
                        break;
                }
            }
        }
        private void RefreshCreatureSlots()
        {
            foreach (SummonedCreatureTempleItemSlotUI slotUI in this.m_itemList)
            {
                slotUI.RefreshInfo();
            }
        }
    }
}
