/*
 * Header of the guild skill tab, showing the player's guild emblem, name, level and skill points
 * from GuildManager.MyGuildInfo. Setup fills everything at once; RefreshGuildSp later overwrites
 * only the point text with a value from a level-up response.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildSkillTabInfoUI : BaseUI
    {
        [SerializeField]
        RawImage m_emblemBg;
        [SerializeField]
        RawImage m_emblemIcon;
        [SerializeField]
        Text m_guildName;
        [SerializeField]
        Text m_guildLv;
        [SerializeField]
        Text m_guildSkillPoint;

        public void Setup()
        {
            SetGuildEmblem(Singleton<GuildManager>.Instance.MyGuildInfo);
            SetGuildInfo(Singleton<GuildManager>.Instance.MyGuildInfo);
        }

        public void RefreshGuildSp(int sp)
        {
            // N0 adds group separators, e.g. 1500 becomes "1,500" under an en-US culture.
            m_guildSkillPoint.text = string.Format("{0:N0}", sp);
        }

        void SetGuildEmblem(GuildInfo guildInfo)
        {
            m_emblemBg.texture = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon(guildInfo.EmblemBasicID);
            m_emblemIcon.texture = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon(guildInfo.EmblemPatternID);
            // Background and pattern are tinted separately, each by its own color index through
            // GameConstant.
            m_emblemBg.color = GameConstant.GetEmblemColor(guildInfo.EmblemBasicColorIdx);
            m_emblemIcon.color = GameConstant.GetEmblemColor(guildInfo.EmblemPatternColorIdx);
        }

        void SetGuildInfo(GuildInfo guildInfo)
        {
            m_guildName.text = guildInfo.Name;
            m_guildLv.text = string.Format("{0} {1:N0}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), guildInfo.GuildLv);
            m_guildSkillPoint.text = string.Format("{0:N0}", guildInfo.GuildSkillPoint);
        }
    }
}
