/*
 * Shows the guild search tab: a list of recommended guilds, or of guilds the player has asked to
 * join, plus a name search box. The list follows GuildManager events that are subscribed in
 * OnChainActions and removed in OnUnchainActions. Events that add or remove items touch the list
 * only when m_listType matches the list they concern. m_listType is set only after a refresh fills
 * the list, so a refresh that gets null data returns early, keeping the old type over an empty
 * list. Search results and other-guild info open a GuildInfoUI, or a system dialog when nothing is
 * found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
	public class GuildFindTabUI : ScrollListBoxUI<Int64, GuildListItemUI>
	{
        private enum GuildListType
        {
            RecommendListType = 0,
            JoinReqListType,
        }

        /// <summary>
        /// Tracks which list is on screen; items in either list are keyed by Int64 guild uid. It
        /// starts as the recommended list.
        /// </summary>
        private GuildListType m_listType = GuildListType.RecommendListType;

        [SerializeField]
        private CustomInputFieldUI m_findGuildInputFieldUI;

        [SerializeField]
        private Toggle m_recommendToggle;
	
		public override void Initialize()
		{
			base.Initialize();

            m_findGuildInputFieldUI.Initialize();
            m_findGuildInputFieldUI.SetupUI(TouchInputType.GuildName);
        }
        /// <summary>
        /// Forces the recommend toggle on and empties the search text each time the tab is shown.
        /// </summary>
        public void Setup()
        {
            SetActive(true);
            m_recommendToggle.isOn = true;
            m_findGuildInputFieldUI.ClearText();
        }
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_findGuildInputFieldUI.CloseUI();
        }
        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<GuildManager>.Instance.OnActionResRecommendGuildList += OnResRecommendList;
            Singleton<GuildManager>.Instance.OnActionResFindGuildbyName += OnResFindGuildbyName;
            Singleton<GuildManager>.Instance.OnActionResOtherGuildInfo += OnResOtherGuildInfo;
            Singleton<GuildManager>.Instance.OnActionAddReqJoinGuildList += OnAddReqJoinGuildList;
            Singleton<GuildManager>.Instance.OnActionRemoveRecommendGuildList += OnRemoveRecommendGuildList;
            Singleton<GuildManager>.Instance.OnActionRemoveJoinRequestGuild += OnRemoveJoinRequestGuild;
        }
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Skips unsubscribing while the application quits, so teardown does not reach for
            // GuildManager's Instance then.
            if(Singleton<GuildManager>.IsApplicationIsQuitting == false)
            {
                Singleton<GuildManager>.Instance.OnActionResRecommendGuildList -= OnResRecommendList;
                Singleton<GuildManager>.Instance.OnActionResFindGuildbyName -= OnResFindGuildbyName;
                Singleton<GuildManager>.Instance.OnActionResOtherGuildInfo -= OnResOtherGuildInfo;
                Singleton<GuildManager>.Instance.OnActionAddReqJoinGuildList -= OnAddReqJoinGuildList;
                Singleton<GuildManager>.Instance.OnActionRemoveRecommendGuildList -= OnRemoveRecommendGuildList;
                Singleton<GuildManager>.Instance.OnActionRemoveJoinRequestGuild -= OnRemoveJoinRequestGuild;
            }
        }
        /// <summary>
        /// A failed recommend response leaves the list as it was. On success, the list is rebuilt
        /// from GuildManager's recommend list, whichever tab was showing.
        /// </summary>
        private void OnResRecommendList(PacketResultCode result)
        {
            if (result != PacketResultCode.Success)
                return;
            RefreshRecommendList();
        }
        /// <summary>
        /// A failed result and a null info both show the same not-found dialog. GuildInfoUI.Setup
        /// runs only if LoadUI returned a window.
        /// </summary>
        private void OnResFindGuildbyName(PacketResultCode result, PkResGuildInfo guildInfo)
        {
            if (result != PacketResultCode.Success || guildInfo == null)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildFindingNone));
                return;
            }
            GuildInfoUI guildInfoUI = UIManager.Instance.LoadUI<GuildInfoUI>();
            if (guildInfoUI != null)
                guildInfoUI.Setup(guildInfo);
        }
        /// <summary>
        /// Checks for null before reading Result, since this response carries its result inside the
        /// packet.
        /// </summary>
        private void OnResOtherGuildInfo(PkResGuildInfo guildInfo)
        {
            if (guildInfo == null || guildInfo.Result != PacketResultCode.Success)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildFindingNone));
                return;
            }
            GuildInfoUI guildInfoUI = UIManager.Instance.LoadUI<GuildInfoUI>();
            if (guildInfoUI != null)
                guildInfoUI.Setup(guildInfo);
        }
        /// <summary>
        /// Adds the new request to the screen only while the join-request list is shown.
        /// </summary>
        private void OnAddReqJoinGuildList(GuildInfo guildInfo)
        {
            if (m_listType == GuildListType.JoinReqListType)
            {
                GuildListItemUI item = AddListItem(guildInfo.Uid, m_listRoot);
                item.Setup(guildInfo, GuildListItemUI.GuildItemUIType.ReqJoinType);
            }
        }
        private void OnRemoveRecommendGuildList(Int64 guildUid)
        {
            if (m_listType == GuildListType.RecommendListType)
                RemoveListItem(guildUid);
        }
        private void OnRemoveJoinRequestGuild(Int64 guildUid)
        {
            if (m_listType == GuildListType.JoinReqListType)
                RemoveListItem(guildUid);
        }
        /// <summary>
        /// Clears first, so a null list from GuildManager leaves the tab empty. m_listType is
        /// updated only after a non-null list was added.
        /// </summary>
        private void RefreshRecommendList()
        {
            ClearListItems();
            IEnumerable<GuildInfo> guildInfos = Singleton<GuildManager>.Instance.GetRecommendGuildList();
            if(guildInfos == null)
            {
                return;
            }
            foreach (GuildInfo guildInfo in guildInfos)
            {
                GuildListItemUI item = AddListItem(guildInfo.Uid, m_listRoot);
                item.Setup(guildInfo, GuildListItemUI.GuildItemUIType.RecommendType);
            }
            m_listType = GuildListType.RecommendListType;
        }
        private void RefreshReqJoinList()
        {
            ClearListItems();
            IEnumerable<GuildInfo> guildInfos = Singleton<GuildManager>.Instance.GetReqJoinGuildList();
            if (guildInfos == null)
            {
                return;
            }
            foreach (GuildInfo guildInfo in guildInfos)
            {
                GuildListItemUI item = AddListItem(guildInfo.Uid, m_listRoot);
                item.Setup(guildInfo, GuildListItemUI.GuildItemUIType.ReqJoinType);
            }
            m_listType = GuildListType.JoinReqListType;
        }
        /// <summary>
        /// An empty or null search text shows the input guide dialog and sends nothing; otherwise
        /// the raw text goes to ReqFindGuild.
        /// </summary>
        public void OnClickSearchGuild()
        {
            if (String.IsNullOrEmpty(m_findGuildInputFieldUI.InputText))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiGuildFindGuildSearchingInputGuide));
                return;
            }
            Singleton<GuildManager>.Instance.ReqFindGuild(m_findGuildInputFieldUI.InputText);
        }
        /// <summary>
        /// Ignores the off half of a toggle switch, so the list is rebuilt once, for the tab being
        /// turned on.
        /// </summary>
        public void OnClickRecommendTab(Boolean isOn)
        {
            if (isOn == false)
                return;
            RefreshRecommendList();
        }
        public void OnClickRequestTab(Boolean isOn)
        {
            if (isOn == false)
                return;
            RefreshReqJoinList();
        }
        /// <summary>
        /// Only sends the request; the list itself is rebuilt in OnResRecommendList on a successful
        /// response.
        /// </summary>
        public void OnClickRefreshRecommendGuildList()
        {
            Singleton<GameRequest>.Instance.GetRecommendGuildList();
        }
    }
}
