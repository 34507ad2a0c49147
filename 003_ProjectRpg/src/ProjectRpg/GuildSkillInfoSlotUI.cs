/*
 * Shows one guild skill's icon, current level and effect for the skill ID set in the inspector.
 * Static definitions come from GameData and the guild's learned level from GuildManager.
 * RefreshInfo is the entry point: it clears the texts when the ID is None or has no definition,
 * and otherwise passes the level to SetGuildSkillDesc to build the effect line.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildSkillInfoSlotUI : BaseUI
    {
        [SerializeField]
        GuildSkillID m_guildSkillID;
        [SerializeField]
        RawImage m_skillIcon;
        [SerializeField]
        Text m_guildSkillLv; 
        [SerializeField]
        Text m_guildSkillDesc;

        public void RefreshInfo()
        {
            // The definition lookup runs before the None check, so both a None ID and an ID with
            // no definition end in ClearUI.
            GuildSkillData guildSkillData = Singleton<GameData>.Instance.GetGuildSkillData(m_guildSkillID);

            if (guildSkillData == null || m_guildSkillID == GuildSkillID.None)
            {
                ClearUI();
                return;
            }

            int guildSkillLv = Singleton<GuildManager>.Instance.GetGuildSkillLv(m_guildSkillID);

            m_skillIcon.texture = Singleton<GameData>.Instance.GetGuildSkillIcon(m_guildSkillID);
            m_guildSkillLv.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), guildSkillLv);
            SetGuildSkillDesc(guildSkillLv, guildSkillData);
        }

        void SetGuildSkillDesc(int level, GuildSkillData guildSkillData)
        {
            if (guildSkillData == null)
            {
                m_guildSkillDesc.text = string.Empty;
                return;
            }

            // Level data is looked up by skill and current level; when that lookup returns null,
            // only the plain description is shown, with no value.
            GuildSkillLevelData guildSkillLevelData = Singleton<GameData>.Instance.GetGuildSkillLevelData(guildSkillData.ID, level);

            if (guildSkillLevelData == null)
            {
                m_guildSkillDesc.text = Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillDesc);
                return;
            }

            // GuildMemberMaxUp shows its value as a plain count and every other skill as a
            // percent, e.g. a value of 5 becomes a green "5" or "5%".
            if (guildSkillData.ID == GuildSkillID.GuildMemberMaxUp)
            {
                m_guildSkillDesc.text = string.Format("{0} <color=#00ff00>{1}</color>", Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillDesc), guildSkillLevelData.GuildSkillValue);
            }
            else
            {
                m_guildSkillDesc.text = string.Format("{0} <color=#00ff00>{1}%</color>", Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillDesc), guildSkillLevelData.GuildSkillValue);
            }
        }

        void ClearUI()
        {
            m_guildSkillLv.text = string.Empty;
            m_guildSkillDesc.text = string.Empty;
        }
    }
}
