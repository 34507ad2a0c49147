/*
 * Shows another guild's details in a popup and lets a player who is not in a guild ask to join it.
 * Setup takes the server's guild-info packet, copies it into m_guildInfo, fills the emblem, texts
 * and member list, and sets the join button's state; a null packet blanks the popup instead.
 * OnClickJoinGuild sends m_guildInfo to the guild manager. While the popup is chained,
 * OnResJoinGuild listens for the answer, shows a confirmation naming the guild, and closes the
 * popup when that dialog is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 길드정보팝업
    /// </summary>
    public class GuildInfoUI : PopupBaseUI
    {
        [SerializeField]
        private RawImage m_emblemBg = null;
        [SerializeField]
        private RawImage m_emblemIcon = null;
        [SerializeField]
        private Text m_guildName = null;
        [SerializeField]
        private Text m_guildLv = null;
        [SerializeField]
        private Text m_guildDesc = null;
        [SerializeField]
        private Text m_memberCount = null;
        [SerializeField]
        private Button m_reqJoinBtn = null;

        [SerializeField]
        private GuildInfoMemberListUI m_guildInfoMemberListUI = null;

        /// <summary>
        /// Uid of the guild shown. It is 0 after Initialize or ResetUI and is set from the packet
        /// in SetGuildInfo.
        /// </summary>
        private long m_guildUID = 0;
        /// <summary>
        /// Readonly and refreshed in place by SetGuildInfo, so the join request and the success
        /// message both read the guild last passed to Setup.
        /// </summary>
        private readonly GuildInfo m_guildInfo = new GuildInfo();

        //--- Override Method ---
        public override void Initialize()
        {
            base.Initialize();
            // The child member list is initialised here so that a later Setup can fill it.
            m_guildInfoMemberListUI.Initialize();

            m_guildUID = 0;
        }

        public void Setup(Protocol.PkResGuildInfo guildInfo)
        {
            if (guildInfo == null)
            {
                ResetUI();
                return;
            }

            // The join button is hidden for a player already in a guild. It is shown but disabled
            // when a join request to this same guild uid is already pending.
            m_reqJoinBtn.gameObject.SetActive(!Singleton<GuildManager>.Instance.IsJoinedGuild);
            m_reqJoinBtn.interactable = !Singleton<GuildManager>.Instance.IsContainReqJoinGuild(guildInfo.GuildUid);

            // 길드 데이터 저장.
            SetGuildInfo(guildInfo);

            // 길드 멤버
            m_guildInfoMemberListUI.SetGuildMembers(guildInfo);
        }

        //--- Event Method ---
        public void OnClickJoinGuild()
        {
            Singleton<GuildManager>.Instance.ReqJoinGuild(m_guildInfo);
        }

        //--- Override Method ---
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_guildInfoMemberListUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // The handler is attached only while the popup is chained. OnUnchainActions removes
            // it, and skips the removal when the application is quitting.
            Singleton<GuildManager>.Instance.OnActionResJoinGuild += OnResJoinGuild;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                Singleton<GuildManager>.Instance.OnActionResJoinGuild -= OnResJoinGuild;
            }
        }

        private void OnResJoinGuild(Protocol.PacketResultCode resultCode)
        {
            // Only a successful result shows anything; any other code leaves the popup open with
            // no message.
            if (resultCode == Protocol.PacketResultCode.OK)
            {
                var descFormat = Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildJoin);
                var desc = string.Format(descFormat, m_guildInfo.Name);
                // OnEventBackButton is the dialog callback, so dismissing the success message also
                // destroys this popup.
                UIManager.Instance.OpenSystemDialog(desc, OnEventBackButton);
            }
        }

        /// <summary>
        /// 길드 정보 설정
        /// </summary>
        private void SetGuildInfo(Protocol.PkResGuildInfo guildInfo)
        {
            m_guildInfo.RefreshInfo(guildInfo);
            m_guildUID = guildInfo.GuildUid;

            // The packet's emblem ids arrive as numbers and are cast to the emblem enums. The two
            // colour indices tint the background and the pattern separately.
            m_emblemBg.texture = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon((GuildEmblemBasicID)guildInfo.EmblemId1);
            m_emblemIcon.texture = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon((GuildEmblemPatternID)guildInfo.EmblemId2);

            m_emblemBg.color = GameConstant.GetEmblemColor(guildInfo.Color1);
            m_emblemIcon.color = GameConstant.GetEmblemColor(guildInfo.Color2);

            m_guildName.text = guildInfo.Name;
            m_guildDesc.text = guildInfo.Desc;
            m_guildLv.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), guildInfo.Lv);

            // A missing member list counts as 0. With 12 members and a cap of 30, the label reads
            // "12 / 30".
            int curMemberCount = guildInfo.MemberList == null ? 0 : guildInfo.MemberList.Count;
            m_memberCount.text = string.Format("{0} / {1}", curMemberCount, guildInfo.MaxGuildMember);
        }

        /// <summary>
        /// UI 초기화
        /// </summary>
        private void ResetUI()
        {
            // Textures and texts are blanked and the stored guild is cleared, so a later join
            // click passes an emptied GuildInfo.
            m_emblemBg.texture = null;
            m_emblemIcon.texture = null;

            m_guildName.text = string.Empty;
            m_guildDesc.text = string.Empty;
            m_memberCount.text = string.Empty;
            m_guildLv.text = string.Empty;

            m_guildUID = 0;
            m_guildInfo.Clear();
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }
    }
}
