/*
 * Shows one guild ranking row with emblem, name, level, experience gauge and rank from a
 * PkGuildRankingInfo. Setup fills the row, or blanks it for a null record, and keeps the guild uid
 * for the detail button, which asks GuildManager for that guild's info.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildRankingListItemUI : BaseUI
    {
        [SerializeField] private RawImage   m_emblemBg;
        [SerializeField] private RawImage   m_emblemIcon;
        [SerializeField] private Text       m_guildName;
        [SerializeField] private Text       m_guildLv;
        [SerializeField] private Text       m_guildExp;
        [SerializeField] private Slider     m_guildExpGauge;
        [SerializeField] private Text       m_rank;

        /// <summary>
        /// Set only by a non-null Setup; the detail button sends whatever it holds, 0 before any
        /// guild was shown.
        /// </summary>
        private long m_guildUid = 0;

        public void Setup(Protocol.PkGuildRankingInfo pkGuildRankingInfo)
        {
            if (pkGuildRankingInfo == null)
            {
                ClearUI();
                return;
            }

            SetGuildInfo(pkGuildRankingInfo);

            SetGuildEmblem(pkGuildRankingInfo);

            m_guildUid = pkGuildRankingInfo.Uid;
        }

        // 자세히보기 버튼 클릭
        public void OnClickGuildInfo()
        {
            GuildManager.Instance.ReqGuildInfo(m_guildUid);
        }

        private void SetGuildEmblem(Protocol.PkGuildRankingInfo guildInfo)
        {
            // Raw protocol ids are cast to the emblem enums; Color1 and Color2 tint background and
            // pattern.
            m_emblemBg.texture = GameData.Instance.GetGuildEmblemBasicIcon((GuildEmblemBasicID)guildInfo.EmblemId1);
            m_emblemIcon.texture = GameData.Instance.GetGuildEmblemPatternIcon((GuildEmblemPatternID)guildInfo.EmblemId2);

            m_emblemBg.color = GameConstant.GetEmblemColor(guildInfo.Color1);
            m_emblemIcon.color = GameConstant.GetEmblemColor(guildInfo.Color2);
        }

        private void SetGuildInfo(Protocol.PkGuildRankingInfo guildInfo)
        {
            m_guildName.text = guildInfo.Name;
            m_guildLv.text = string.Format("{0} {1}", GameData.Instance.GetString(StringID.UiCommonLv), guildInfo.Lv);

            // The gauge divides current experience by the amount GetNeedExpOfGuildLevel returns
            // for this level: 500 of 2000 gives 0.25, anything past the need clamps to 1, and a
            // need of 0 or less shows a full gauge.
            int maxExp = GameData.Instance.GetNeedExpOfGuildLevel(guildInfo.Lv);
            float progress = maxExp > 0 ? Mathf.Clamp01((float)guildInfo.Exp / (float)maxExp) : 1;

            m_guildExp.text = string.Format("{0:N0} / {1:N0}", guildInfo.Exp, maxExp);
            m_guildExpGauge.value = progress;

            // Rank is shown with thousands grouping.
            m_rank.text = string.Format("{0:N0}", guildInfo.Ranking);
        }

        private void ClearUI()
        {
            m_emblemBg.texture   = null;
            m_emblemIcon.texture = null;

            m_guildName.text = string.Empty;
            m_guildLv.text = string.Empty;
            m_guildExp.text = string.Empty;
            m_rank.text = string.Empty;
            m_guildExpGauge.value = 0.0f;
        }
    }
}
