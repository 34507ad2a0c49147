/*
 * Tab showing the player's own guild summary and the top guild ranking. Setup shows the own-guild
 * panel only for a guild member. It fills the emblem, level, exp gauge and rank from MyGuildInfo,
 * and asks the server for the top list until a request is reported as sent. The answer arrives
 * through OnResTopGuildList, subscribed while chained, and a successful packet is passed to the
 * ranking list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildRankingTabUI : BaseUI
    {
        [SerializeField]
        private GuildRankingListUI m_guildRankingListUI = null;

        [SerializeField]
        private GameObject m_myGuildObject = null;
        [SerializeField]
        private RawImage m_emblemBg = null;
        [SerializeField]
        private RawImage m_emblemIcon = null;
        [SerializeField]
        private Text m_guildName = null;
        [SerializeField]
        private Text m_guildLv = null;        
        [SerializeField]
        private Text m_guildExp = null;       
        [SerializeField]
        private Slider m_guildExpGauge = null;
        [SerializeField]
        private Text m_rank = null;

        /// <summary>
        /// Holds the return value of GetTopGuildList, so a false result makes the next Setup ask
        /// again. Initialize resets it.
        /// </summary>
        private bool m_isloaded = false;

        public GuildRankingTabUI()
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            m_guildRankingListUI.Initialize();
            m_isloaded = false;
        }

        public void Setup()
        {
            SetActive(true);

            RefreshGuildState();
            // Emblem and info are filled from MyGuildInfo on every Setup, including when the panel
            // is hidden because the player has no guild.
            SetGuildEmblem(Singleton<GuildManager>.Instance.MyGuildInfo);
            SetGuildInfo(Singleton<GuildManager>.Instance.MyGuildInfo);

            if (m_isloaded == false)
            {
                // Once a request reports success, later Setup calls send no further request until
                // Initialize runs again.
                m_isloaded = Singleton<GameRequest>.Instance.GetTopGuildList();
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_guildRankingListUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<GameRequest>.Instance.OnResTopGuildList += OnResTopGuildList;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            
            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                Singleton<GameRequest>.Instance.OnResTopGuildList -= OnResTopGuildList;
            }
        }

        /// <summary>
        /// 길드 가입 여부 갱신
        /// </summary>
        private void RefreshGuildState()
        {
            m_myGuildObject.SetActive(Singleton<GuildManager>.Instance.IsJoinedGuild);
        }

        /// <summary>
        /// 길드 문장 테이블 설정
        /// </summary>
        private void SetGuildEmblem(GuildInfo guildInfo)
        {
            // 문장 Texture 설정
            m_emblemBg.texture = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon(guildInfo.EmblemBasicID);
            m_emblemIcon.texture = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon(guildInfo.EmblemPatternID);

            // 문장 색상 설정
            m_emblemBg.color = GameConstant.GetEmblemColor(guildInfo.EmblemBasicColorIdx);
            m_emblemIcon.color = GameConstant.GetEmblemColor(guildInfo.EmblemPatternColorIdx);
        }

        /// <summary>
        /// 길드 정보 설정
        /// </summary>
        private void SetGuildInfo(GuildInfo guildInfo)
        {
            m_guildName.text = guildInfo.Name;
            m_guildLv.text = string.Format("{0} {1:N0}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), guildInfo.GuildLv);

            // Exp needed for the current level. A value of 0 or less is treated as maximum level
            // and shows a full gauge.
            int growthExp = Singleton<GameData>.Instance.GetNeedExpOfGuildLevel(guildInfo.GuildLv);
            // 맥스 경험치일때 처리
            float expgaugeRatio = (growthExp > 0) ? Mathf.Clamp01((float)guildInfo.Exp / growthExp) : 1f;
            // Exp of 250 out of 1000 gives 0.25, and 1200 out of 1000 is clamped to 1.
            m_guildExpGauge.value = expgaugeRatio;
            m_guildExp.text = string.Format("{0:N0} / {1:N0}", guildInfo.Exp, growthExp);
            
            m_rank.text = string.Format("{0:N0}", guildInfo.Ranking);
        }

        private void OnResTopGuildList(Protocol.PkResTopGuildList pkres)
        {
            // A failed response leaves the previous ranking list in place.
            if (pkres.Result == Protocol.PacketResultCode.OK)
            {
                m_guildRankingListUI.Setup(pkres);                
            }
        }
    }
}
