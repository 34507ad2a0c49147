/*
 * Popup for leveling one guild skill: Setup fills it from the level data of the level to be
 * learned, OnClickReqLearnSkill sends the request through GuildManager, and OnResGuildSkillLevelUp
 * plays the level-up effect when the response is R_OK. m_isWait links request and response,
 * blocking both closing and a repeat request until the response arrives. The response handler is
 * subscribed in OnChainActions and removed in OnUnchainActions, and the effects are reset both in
 * Initialize and when the popup is closing.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildSkillPopupUI : PopupBaseUI
    {
        [SerializeField]
        Text m_guildSkillName;
        [SerializeField]
        Text m_noticeText;
        [SerializeField]
        RawImage m_guildSkillImage;
        [SerializeField]
        Text m_descText;
        [SerializeField]
        Text m_applyPointText;
        [SerializeField]
        Text m_reqGuildSkillPoint;
        [SerializeField] 
        GameObject m_levelUpEffect1;
        [SerializeField]
        GameObject m_levelUpEffect2;

        [SerializeField] 
        GameObject m_learnBtn;
        [SerializeField] 
        Text m_reqSp;
        [SerializeField] 
        GameObject m_okBtn;

        /// <summary>
        /// Skill the popup is showing, used for the level-up request; ClearUI sets it back to None.
        /// </summary>
        GuildSkillID m_guildSkillID = GuildSkillID.None;
        /// <summary>
        /// True while a level-up request awaits its response; set from the return value of
        /// ReqGuildSkillLevelUp and cleared by OnResGuildSkillLevelUp whatever the result.
        /// </summary>
        bool m_isWait = false;

        public override void Initialize()
        {
            base.Initialize();
            SetActiveLevelUpEffect(false);
        }

        /// <summary>
        /// A null argument, or a skill with no definition, clears every text and resets the skill
        /// ID to None.
        /// </summary>
        public void Setup(GuildSkillLevelData guildSkillLevelData)
        {
            if(guildSkillLevelData == null)
            {
                ClearUI();
                return;
            }

            GuildSkillData guildSkillData = Singleton<GameData>.Instance.GetGuildSkillData(guildSkillLevelData.GuildSkill);
            m_guildSkillID = guildSkillLevelData.GuildSkill; 
            m_guildSkillImage.texture = Singleton<GameData>.Instance.GetGuildSkillIcon(guildSkillData);

            if (guildSkillData == null)
            {
                ClearUI();
                return;
            }

            m_guildSkillName.text = Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillTiltle);
            // The notice is a localized format string filled with the level number from the level
            // data.
            m_noticeText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildSkillGetPopUpDesc), guildSkillLevelData.GuildSkillLevel);
            m_descText.text = Singleton<GameData>.Instance.GetString(guildSkillData.GuildSkillDesc);

            // GuildMemberMaxUp shows a raw count and other skills a percent, e.g. 10 becomes "10"
            // or "10%".
            if (m_guildSkillID == GuildSkillID.GuildMemberMaxUp)
            {
                m_applyPointText.text = string.Format("{0}", guildSkillLevelData.GuildSkillValue);
            }
            else
            {
                m_applyPointText.text = string.Format("{0}%", guildSkillLevelData.GuildSkillValue);
            }

            // N0 formats the cost with group separators and no decimals, e.g. 12000 becomes
            // "12,000" under an en-US culture.
            m_reqSp.text = string.Format("{0:N0}", guildSkillLevelData.GuildSkillLevelUpNeedPoint);
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            SetActiveLevelUpEffect(false);
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<GuildManager>.Instance.OnActionResGuildSkillLevelUp += OnResGuildSkillLevelUp;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            if (!Singleton<GuildManager>.IsApplicationIsQuitting)
                Singleton<GuildManager>.Instance.OnActionResGuildSkillLevelUp -= OnResGuildSkillLevelUp;
        }

        /// <summary>
        /// True shows both effects and the OK button and hides the learn button; false does the
        /// reverse, so exactly one of the two buttons is visible.
        /// </summary>
        void SetActiveLevelUpEffect(bool bActive)
        {
            m_levelUpEffect1.SetActive(bActive);
            m_levelUpEffect2.SetActive(bActive);
            m_okBtn.SetActive(bActive);
            m_learnBtn.SetActive(!bActive);
        }

        void ClearUI()
        {
            m_guildSkillName.text = string.Empty;
            m_noticeText.text = string.Empty;
            m_descText.text = string.Empty;
            m_applyPointText.text = string.Empty;
            m_reqSp.text = string.Empty;

            m_guildSkillImage.texture = null;
            m_guildSkillID = GuildSkillID.None;
        }

        void OnResGuildSkillLevelUp(int lv, PacketResultCode pkResultCode)
        {
            // Cleared before the result check, so a failed request still lets the player retry or
            // close.
            m_isWait = false;
            if (pkResultCode != PacketResultCode.R_OK)
                return;

            m_noticeText.text = string.Empty;
            SetActiveLevelUpEffect(true);
            // After 1.5 seconds only the first effect is hidden; the second effect and the OK
            // button stay until the popup closes.
            StartCoroutine(CoroutineUtil.DelayStart(1.5f, () =>
            {
                m_levelUpEffect1.SetActive(false);
            }));
        }

        public void OnClickClose()
        {
            if(m_isWait)
            {
                return;
            }

            DestroyUI();
        }

        public void OnClickReqLearnSkill()
        {
            if (m_isWait)
            {
                return;
            }

            // When the request is not sent and false is returned, m_isWait stays false and both
            // buttons keep working.
            m_isWait = Singleton<GuildManager>.Instance.ReqGuildSkillLevelUp(m_guildSkillID);
        }
    }
}
