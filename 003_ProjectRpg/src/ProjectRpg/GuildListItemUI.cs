/*
 * Shows one guild row in a recommendation or join-request list and turns that row's buttons into
 * GuildManager requests. Setup picks which of the join and cancel-join buttons is visible from the
 * row type, then SetGuildInfo fills the emblem and texts, or blanks them for a null guild. The
 * guild on screen is kept in m_weakGuildInfo, which the click handlers read back to build their
 * requests; it is emptied when the row is reset or closed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildListItemUI : BaseUI
    {
        public enum GuildItemUIType
        {
            RecommendType,  //추천
            ReqJoinType,    //신청
        }

        [SerializeField] private Button m_joinBtn;
        [SerializeField] private Button m_infoBtn;
        [SerializeField] private Button m_cancelJoinBtn;

        [SerializeField] private RawImage m_emblemBg;
        [SerializeField] private RawImage m_emblemIcon;

        [SerializeField] private Text m_guildNameAndCount;
        [SerializeField] private Text m_guildLv;
        [SerializeField] private Text m_masterLv;
        [SerializeField] private Text m_masterName;

        /// <summary>
        /// Holds the guild last passed to SetGuildInfo; every click handler reads it, so a row that
        /// was never set up, was reset or was closed sends a null guild or uid 0.
        /// </summary>
        private WeakReference<GuildInfo> m_weakGuildInfo = new WeakReference<GuildInfo>(null);

        public void Setup(GuildInfo guildInfo, GuildItemUIType type)
        {
            // Exactly one of join and cancel-join is shown for each of the two types; Setup never
            // changes the info button.
            m_joinBtn.gameObject.SetActive(type == GuildItemUIType.RecommendType);
            m_cancelJoinBtn.gameObject.SetActive(type == GuildItemUIType.ReqJoinType);

            SetGuildInfo(guildInfo);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_weakGuildInfo.Target = null;
        }

        private void SetGuildInfo(GuildInfo guildInfo)
        {
            if (guildInfo == null)
            {
                ResetUI();
                return;
            }

            // Emblem background and pattern each take a texture from their own ID and a tint from
            // their own color index.
            m_emblemBg.texture      = GameData.Instance.GetGuildEmblemBasicIcon(guildInfo.EmblemBasicID);
            m_emblemIcon.texture    = GameData.Instance.GetGuildEmblemPatternIcon(guildInfo.EmblemPatternID);

            m_emblemBg.color    = GameConstant.GetEmblemColor(guildInfo.EmblemBasicColorIdx);
            m_emblemIcon.color  = GameConstant.GetEmblemColor(guildInfo.EmblemPatternColorIdx);

            // Example: name "Alpha" with 12 of 30 members shows "Alpha(12/30)".
            m_guildNameAndCount.text    = string.Format("{0}({1}/{2})", guildInfo.Name, guildInfo.GuildMemberNum, guildInfo.MaxGuildMember);
            m_guildLv.text              = string.Format("{0} {1}",GameData.Instance.GetString(StringID.UiCommonLv), guildInfo.GuildLv);
            m_masterLv.text             = string.Format("{0} {1}", GameData.Instance.GetString(StringID.UiCommonLv), guildInfo.MasterLv);
            m_masterName.text           = guildInfo.MasterName;

            // Stored only after every field is filled, so the click handlers act on the guild that
            // is on screen.
            m_weakGuildInfo.Target = guildInfo;
        }

        private void ResetUI()
        {
            m_emblemBg.texture   = null;
            m_emblemIcon.texture = null;

            m_guildNameAndCount.text = string.Empty;
            m_masterLv.text          = string.Empty;
            m_masterName.text        = string.Empty;

            m_weakGuildInfo.Target = null;
            m_guildLv.text = string.Empty;
        }

        //길드에 가입 신청하기 버튼
        public void OnClickJoin()
        {
            GuildManager.Instance.ReqJoinGuild(m_weakGuildInfo.Target);
        }

        //길드 정보 가져오기
        public void OnClickGuildInfo()
        {
            // Uid 0 is sent when no guild is held.
            long guildUid = m_weakGuildInfo.Target == null ? 0 : m_weakGuildInfo.Target.Uid;

            GuildManager.Instance.ReqGuildInfo(guildUid);
        }

        //길드 가입 신청 취소
        public void OnClickCancelJoin()
        {
            long guildUid = m_weakGuildInfo.Target == null ? 0 : m_weakGuildInfo.Target.Uid;

            GuildManager.Instance.ReqCancelJoinGuild(guildUid);
        }
    }
}
