/*
 * Guild skill tab that owns the header, the skill shop list and the skill info list, passing
 * Initialize, Setup and CloseUI on to all three. While subscribed, it listens for the guild skill
 * level-up response. On success it updates the point count and redraws both lists so levels and
 * costs match the new state; on failure it shows an alert.
 */
using Protocol;
using UnityEngine;

namespace ProjectRpg
{
    public class GuildSkillTabUI : BaseUI
    {
        [SerializeField]
        GuildSkillTabInfoUI m_guildSkillTabInfoUI;
        [SerializeField]
        GuildSkillShopListUI m_guildSkillShopListUI;
        [SerializeField]
        GuildSkillInfoListUI m_guildSkillInfoListUI;
        [SerializeField]
        GameObject m_noticeLock;

        public override void Initialize()
        {
            base.Initialize();
            m_guildSkillShopListUI.Initialize();
            m_guildSkillTabInfoUI.Initialize();
            m_guildSkillInfoListUI.Initialize();
        }

        public void Setup()
        {
            SetActive(true);
            m_guildSkillShopListUI.Setup();
            m_guildSkillTabInfoUI.Setup();
            m_guildSkillInfoListUI.Setup();
            // The lock notice covers the tab whenever the player has not joined a guild.
            m_noticeLock.SetActive(!Singleton<GuildManager>.Instance.IsJoinedGuild);  
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_guildSkillShopListUI.CloseUI();
            m_guildSkillTabInfoUI.CloseUI();
            m_guildSkillInfoListUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<GuildManager>.Instance.OnActionResGuildSkillLevelUp += OnResGuildSkillLvelUp;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Unsubscribing is skipped while the application is quitting.
            if (!Singleton<GuildManager>.IsApplicationIsQuitting)
                Singleton<GuildManager>.Instance.OnActionResGuildSkillLevelUp -= OnResGuildSkillLvelUp;
        }

        void OnResGuildSkillLvelUp(int sp, PacketResultCode pkResultCode)
        {
            if(pkResultCode == PacketResultCode.R_OK)
            {
                // The int argument of the response is shown in the header as the new skill-point
                // count.
                m_guildSkillTabInfoUI.RefreshGuildSp(sp);
                m_guildSkillShopListUI.Setup();
                m_guildSkillInfoListUI.Setup();
            }
            else if(pkResultCode == PacketResultCode.R_FAIL_NOT_ENOUGH_GUILD_SKILL_POINT)
            {
                // A shortage of guild skill points gets its own alert string.
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupAlertGuildSkillPointRack), null);
            }
            else
            {
                // Any other failure code falls through to a second alert string.
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupAlertGuildSkillLevelRack), null);
            }
        } 
    }
}
