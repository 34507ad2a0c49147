/*
 * One entry in the guild skill shop. For the skill ID set in the inspector it shows the icon,
 * name, level, current effect and the gain at the next level, and it opens GuildSkillPopupUI to
 * learn the skill. RefreshInfo drives the slot: it sets the button's visibility, then
 * SetGuildSkillDesc builds both effect lines and in turn calls SetGuildSkillLearnable for the lock
 * overlay and CheckMaxLvState for the button's label and interactivity. Level data comes from
 * GameData by skill and level; the learned level, guild level, membership and member class come
 * from GuildManager.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildSkillSlotUI : BaseUI
    {
        [SerializeField]
        GuildSkillID m_guildSkillID;
        [SerializeField]
        RawImage m_skillIcon;
        [SerializeField]
        Text m_skillName;
        [SerializeField]
        Text m_guildSkillLv;
        [SerializeField]
        Text m_curGuildSkillDesc;
        [SerializeField]
        Text m_nextGuildSkillDesc;
        [SerializeField]
        GameObject m_lockObject;
        [SerializeField]
        Text m_reqText;

        [SerializeField]
        Button m_btnGameObject;
        [SerializeField]
        Text m_btnText;

        public override void Initialize()
        {
            base.Initialize();
        }

        public void RefreshInfo()
        {
            // Runs before the data checks, so the learn button's visibility follows the member
            // class even when the rest of the slot is cleared.
            RefreshBtnState();
            GuildSkillData guildSkillData = Singleton<GameData>.Instance.GetGuildSkillData(m_guildSkillID);

            if (guildSkillData == null || m_guildSkillID == GuildSkillID.None)
            {
                ClearUI();
                return;
            }

            m_skillIcon.texture = Singleton<GameData>.Instance.GetGuildSkillIcon(m_guildSkillID);
            m_skillName.text = Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillTiltle);
            int guildSkillLv = Singleton<GuildManager>.Instance.GetGuildSkillLv(m_guildSkillID);
            m_guildSkillLv.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), guildSkillLv);
            SetGuildSkillDesc(guildSkillLv, guildSkillData);
        }

        public void OnClickLearnGuildSkill()
        {
            // The popup gets whatever next-level data GuildManager returns; if LoadUI returns
            // null, nothing happens.
            GuildSkillPopupUI guildSkillPopupUI = UIManager.Instance.LoadUI<GuildSkillPopupUI>();
            if (guildSkillPopupUI != null)
            {
                guildSkillPopupUI.Setup(Singleton<GuildManager>.Instance.GetNextGuildSkillLevelData(m_guildSkillID));
            }
        }

        void RefreshBtnState()
        {
            // Only a member whose class is master sees the learn button; other members see the
            // slot without it.
            m_btnGameObject.gameObject.SetActive(Singleton<GuildManager>.Instance.IsMasterMemberClass);     
        }

        void ClearUI()
        {
            m_skillName.text = string.Empty;
            m_guildSkillLv.text = string.Empty;
            m_curGuildSkillDesc.text = string.Empty;
            m_nextGuildSkillDesc.text = string.Empty;
        }

        void SetGuildSkillDesc(int level, GuildSkillData guildSkillData)
        {
            // The current and next levels are looked up separately; either may be null, and each
            // null case is handled below.
            GuildSkillLevelData guildSkillLevelData = Singleton<GameData>.Instance.GetGuildSkillLevelData(guildSkillData.ID, level);
            GuildSkillLevelData guildNextSkillLevelData = Singleton<GameData>.Instance.GetGuildSkillLevelData(guildSkillData.ID, level + 1);

            // Stays 0 when there is no current-level data, so the next-level line then shows the
            // full next-level value as the gain.
            int guildSkillValue = 0;
            if (guildSkillLevelData == null)
            {
                m_curGuildSkillDesc.text = Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillDesc);
            }
            else
            {
                guildSkillValue = guildSkillLevelData.GuildSkillValue;

                if (guildSkillData.ID == GuildSkillID.GuildMemberMaxUp)
                {
                    m_curGuildSkillDesc.text = string.Format("{0} <color=#00ff00>{1}</color>", Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillDesc), guildSkillLevelData.GuildSkillValue);
                }
                else
                {
                    m_curGuildSkillDesc.text = string.Format("{0} <color=#00ff00>{1}%</color>", Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillDesc), guildSkillLevelData.GuildSkillValue);
                }
            }

            if (guildNextSkillLevelData == null)
            {
                // With no next-level data the next line is empty, and the same null goes on to the
                // lock check below.
                m_nextGuildSkillDesc.text = string.Empty;
            }
            else
            {
                int guildNextSkillValue = guildNextSkillLevelData.GuildSkillValue;
                // Only the increase is shown, e.g. current value 5 and next value 8 gives "+3%",
                // or "+3" for GuildMemberMaxUp.
                int applyGuildNextSkillValue = guildNextSkillValue - guildSkillValue;

                if (guildSkillData.ID == GuildSkillID.GuildMemberMaxUp)
                {
                    m_nextGuildSkillDesc.text = string.Format("{0} +{1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonNextLv), applyGuildNextSkillValue);
                }
                else
                {
                    m_nextGuildSkillDesc.text = string.Format("{0} +{1}%", Singleton<GameData>.Instance.GetString(StringID.UiCommonNextLv), applyGuildNextSkillValue);
                }
            }

            SetGuildSkillLearnable(guildNextSkillLevelData);

            CheckMaxLvState(level); 
        }

        /// <summary>
        /// Lock overlay rules: not in a guild hides it; no next level shows it with empty
        /// requirement text; a required guild level above the current one shows it with that level;
        /// otherwise it is hidden.
        /// </summary>
        void SetGuildSkillLearnable(GuildSkillLevelData guildSkillLevelData)
        {
            if(Singleton<GuildManager>.Instance.IsJoinedGuild == false)
            {
                m_lockObject.SetActive(false);
                return;
            }

            if(guildSkillLevelData == null)
            {
                m_lockObject.SetActive(true);
                m_reqText.text = string.Empty;
                return;
            }

            // E.g. the next level requires guild level 5 while the guild is at 3: the lock shows
            // and the text is filled with 5.
            if (guildSkillLevelData.GuildSkillLevelUpActive > Singleton<GuildManager>.Instance.GetGuildLevel())
            {
                m_lockObject.SetActive(true);
                m_reqText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupVillageOpenConditionDesc2), guildSkillLevelData.GuildSkillLevelUpActive);
            }
            else
            {
                m_lockObject.SetActive(false);
            }
        }

        private void CheckMaxLvState(int Lv)
        {
           // At level 10 or more the button is disabled and labelled with the complete string; at
           // level 9 it stays enabled with the learn label.
           var maxState = (Lv >= 10) ? true : false ;

            m_btnGameObject.interactable = !maxState;
            if(maxState)
            {
                m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupQuestButtonComplete);
                return;
            }

            m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildSkillGetButton);
        }
    }
}
