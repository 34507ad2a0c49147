/*
 * Refreshes every guild skill slot in the inspector-assigned array on each Setup. The slots read
 * their own data, since nothing is passed to them.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class GuildSkillInfoListUI : BaseUI
    {
        // 슬롯 리스트
        [SerializeField]
        private GuildSkillInfoSlotUI[] m_guildSkillInfoSlotUIs = null;

        //--- Method ---
        public void Setup()
        {
            foreach (var ui in m_guildSkillInfoSlotUIs)
            {
                ui.RefreshInfo();
            }
        }      
    }
}
