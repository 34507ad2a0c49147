/*
 * Holds an inspector-assigned array of GuildSkillSlotUI and passes lifecycle calls on to each
 * slot: Initialize on creation, RefreshInfo through Setup, and CloseUI when this list is closing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildSkillShopListUI : BaseUI
    {
        [SerializeField]
        GuildSkillSlotUI[] m_guildSkillSlotUIs;

        public override void Initialize()
        {
            base.Initialize();

            foreach (GuildSkillSlotUI guildSkillSlotUI in m_guildSkillSlotUIs)
            {
                guildSkillSlotUI.Initialize(); 
            }
        }

        public void Setup()
        {
            // Setup may be called again after a level-up to redraw every slot with new levels.
            foreach (GuildSkillSlotUI guildSkillSlotUI in m_guildSkillSlotUIs)
            {
                guildSkillSlotUI.RefreshInfo();
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            base.Initialize();

            foreach (GuildSkillSlotUI guildSkillSlotUI in m_guildSkillSlotUIs)
            {
                guildSkillSlotUI.CloseUI();
            }
        }
    }
}
