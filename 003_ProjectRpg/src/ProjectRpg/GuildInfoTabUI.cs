/*
 * Shows the player's own guild: emblem, name, level and exp gauge, master, up to two sub-masters,
 * notice and description, plus an attendance panel that receives attendance results. Content is
 * filled when GuildManager reports a successful my-guild-info response, through events hooked in
 * OnChainActions. Editing is polled: a notice or description button sets m_keyBoardType, and
 * Update then calls CheckTouchScreenKeyboard each frame. That method opens the on-screen keyboard
 * once, and when it is done writes the text into the matching field and sends both texts to
 * GuildManager. A successful update response then stores the texts shown on screen in
 * GuildManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Protocol;
using System.Collections.Generic;

namespace ProjectRpg
{
	public class GuildInfoTabUI : BaseUI
    {
        /// <summary>
        /// Which text the open keyboard edits; None also stops Update from polling the keyboard.
        /// </summary>
        private enum KeyBoardType
        {
            None,
            GuildNotice,
            GuildDesc,
        }
        [SerializeField]
        private GuildAttendanceInfoUI m_guildAttendanceInfoUI;

        [SerializeField]
        private RawImage m_emblemBg;

		[SerializeField]
        private RawImage m_emblemIcon;

        [SerializeField]
        private Text m_guildName;

        [SerializeField]
        private Text m_guildLv;

        [SerializeField]
        private Text m_guildExp;

        [SerializeField]
        private Image m_guildExpGauge;

        [SerializeField]
        private Text m_guildMasterLv;

        [SerializeField]
        private Text m_guildMasterName;

        [SerializeField]
        private Text m_guildOfficerLv1;

        [SerializeField]
        private Text m_guildOfficerName1;

        [SerializeField]
        private Text m_guildOfficerLv2;

        [SerializeField]
        private Text m_guildOfficerName2;
		
		[SerializeField]
        private GameObject m_guildOfficer1;

        [SerializeField]
        private GameObject m_guildOfficer2;
		
        
        [SerializeField]
        private Button m_guildNoticeBtn;

        [SerializeField]
        private Button m_guildDescBtn;

        [SerializeField]
        private Text m_guildNotice;

        [SerializeField]
        private Text m_guildDesc;

        
        private KeyBoardType m_keyBoardType;

        private TouchScreenKeyboard m_touchScreenKeyboard;
        /// <summary>
        /// True between opening the keyboard and handling its result, so the keyboard opens only
        /// once per edit.
        /// </summary>
        private Boolean m_isKeyBoardOpen;
		
		/// <summary>
		/// Fields are cleared and the edit buttons hidden only on the first load. The keyboard
		/// state is reset on every call, so a half-finished edit does not carry over.
		/// </summary>
		public override void Initialize()
		{
            base.Initialize();
            if (m_isFirstLoad)
            {
                m_guildName.text = String.Empty;
                m_guildLv.text = String.Empty;
                m_guildExp.text = String.Empty;
                m_guildMasterName.text = String.Empty;
                m_guildOfficerName1.text = String.Empty;
                m_guildOfficerName2.text = String.Empty;
                m_guildNotice.text = String.Empty;
                m_guildDesc.text = String.Empty;
                m_guildNoticeBtn.gameObject.SetActive(false);
                m_guildDescBtn.gameObject.SetActive(false);
                m_isFirstLoad = false;
            }
            m_keyBoardType = KeyBoardType.None;
            m_isKeyBoardOpen = false;
            m_guildAttendanceInfoUI.Initialize();
        }
        public void Setup()
        {
            SetActive(true);
            m_guildAttendanceInfoUI.Setup();
        }
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_guildAttendanceInfoUI.CloseUI();
        }
        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<GuildManager>.Instance.OnActionResMyGuildInfo += OnResMyGuildInfo;
            Singleton<GuildManager>.Instance.OnActionResUpdateNoticeAndDesc += OnResUpdateNoticeAndDesc;
            Singleton<GuildManager>.Instance.OnActionResGuildAttendance += OnResGuildAttendance;
            Singleton<GuildManager>.Instance.OnActionResGuildAttendanceReward += OnResGuildAttendanceReward;
        }
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            if(Singleton<GuildManager>.IsApplicationIsQuitting == false)
            {
                Singleton<GuildManager>.Instance.OnActionResMyGuildInfo -= OnResMyGuildInfo;
                Singleton<GuildManager>.Instance.OnActionResUpdateNoticeAndDesc -= OnResUpdateNoticeAndDesc;
                Singleton<GuildManager>.Instance.OnActionResGuildAttendance -= OnResGuildAttendance;
                Singleton<GuildManager>.Instance.OnActionResGuildAttendanceReward -= OnResGuildAttendanceReward;
            }
        }
        private void OnResMyGuildInfo(PacketResultCode result)
        {
	        if(result == PacketResultCode.Success)
            {
				SetGuildInfo(Singleton<GuildManager>.Instance.MyGuildInfo);
            }
        }
		/// <summary>
		/// Stores the texts currently on screen, not the ones in the response. These still match
		/// what was sent as long as no new edit finishes before the response arrives.
		/// </summary>
		private void OnResUpdateNoticeAndDesc(PacketResultCode result)
		{
	        if(result == PacketResultCode.Success)
            {
				Singleton<GuildManager>.Instance.SetGuilNoticeAndDesc(m_guildNotice.text, m_guildDesc.text);
            }
        }
        private void OnResGuildAttendance(PacketResultCode result)
        {
            m_guildAttendanceInfoUI.OnResGuildAttendance(result);
        }
        private void OnResGuildAttendanceReward(PacketResultCode result)
        {
            m_guildAttendanceInfoUI.OnResGuildAttendanceReward(result);
        }
        /// <summary>
        /// Emblem, name, level and master come from the passed info. Sub-masters, notice and
        /// description are read from GuildManager's own state.
        /// </summary>
        void SetGuildInfo(GuildInfo guildInfo)
		{
			SetGuildEmblem(guildInfo);
			SetGuildName(guildInfo);
			SetGuildLvAndExp(guildInfo);
			SetGuildMaster(guildInfo);
			SetGuildSubMasters();
			SetGuildNoticeAndDesc();
		}
        void SetGuildEmblem(GuildInfo guildInfo)
		{
			m_emblemBg.texture = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon(guildInfo.EmblemBasicID);
			m_emblemIcon.texture = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon(guildInfo.EmblemPatternID);
			
			m_emblemBg.color = GameConstant.GetEmblemColor(guildInfo.EmblemBasicColorIdx);
			m_emblemIcon.color = GameConstant.GetEmblemColor(guildInfo.EmblemPatternColorIdx);
		}
		void SetGuildName(GuildInfo guildInfo)
		{
            m_guildName.text = guildInfo.Name;
		}
		/// <summary>
		/// Example: with 450 exp and 1,000 needed, the gauge fills to 0.45 and the text reads 450 /
		/// 1,000. A needed exp of 0 or less shows a full gauge instead of dividing by zero, and exp
		/// above the need is capped at 1.
		/// </summary>
		void SetGuildLvAndExp(GuildInfo guildInfo)
		{
            m_guildLv.text = String.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), guildInfo.GuildLv);

            Int32 neededExp = Singleton<GameData>.Instance.GetNeedExpOfGuildLevel(guildInfo.GuildLv);
            Single gaugeValue = (neededExp > 0) ? UnityEngine.Mathf.Clamp01(guildInfo.Exp / (Single)neededExp) : 1f;
            m_guildExpGauge.fillAmount = gaugeValue;
            m_guildExp.text = String.Format("{0:N0} / {1:N0}", guildInfo.Exp, neededExp);
		}
        void SetGuildMaster(GuildInfo guildInfo)
        {
            m_guildMasterLv.text = String.Format("Lv.{0}", guildInfo.MasterLv);
            m_guildMasterName.text = guildInfo.MasterName;
        }
        /// <summary>
        /// Both officer slots are hidden first, so slots left from an earlier call disappear; an
        /// empty list leaves both hidden. The first two sub-masters fill the slots, and any further
        /// ones are not shown.
        /// </summary>
        void SetGuildSubMasters()
        {
            List<GuildMemberInfo> subMasterList = Singleton<GuildManager>.Instance.GetGuildSubMasterMembers();
            m_guildOfficer1.SetActive(false);
            m_guildOfficer2.SetActive(false);
            if (subMasterList.Count > 0)
            {
                GuildMemberInfo memberInfo = subMasterList[0];
                m_guildOfficer1.SetActive(true);
                m_guildOfficerLv1.text = String.Format("Lv.{0}", memberInfo.Lv);
                m_guildOfficerName1.text = memberInfo.Name;
            }
            if(subMasterList.Count > 1)
            {
                GuildMemberInfo memberInfo = subMasterList[1];
                m_guildOfficer2.SetActive(true);
                m_guildOfficerLv2.text = String.Format("Lv.{0}", memberInfo.Lv);
                m_guildOfficerName2.text = memberInfo.Name;
            }
        }
        /// <summary>
        /// Only the master class sees the edit buttons.
        /// </summary>
        void SetGuildNoticeAndDesc()
        {
			m_guildNotice.text = Singleton<GuildManager>.Instance.GuildNotice;
			m_guildDesc.text = Singleton<GuildManager>.Instance.GuildDesc;
			
			m_guildNoticeBtn.gameObject.SetActive(Singleton<GuildManager>.Instance.IsMasterMemberClass);
            m_guildDescBtn.gameObject.SetActive(Singleton<GuildManager>.Instance.IsMasterMemberClass);
        }
        public void OnClickGuildNotice()
        {
            m_keyBoardType = KeyBoardType.GuildNotice;
        }
        public void OnClickGuildDesc()
        {
            m_keyBoardType = KeyBoardType.GuildDesc;
        }
        /// <summary>
        /// Open is called with empty text, so the keyboard never starts with the current notice or
        /// description. If Open returns null, the edit is dropped. While the keyboard is neither
        /// null nor done, the method returns and is polled again next frame. Once it is done, both
        /// notice and description are sent together, even though only one was edited.
        /// </summary>
        void CheckTouchScreenKeyboard()
        {
            if (m_isKeyBoardOpen == false)
            {
                m_touchScreenKeyboard = TouchScreenKeyboard.Open(String.Empty);
                m_isKeyBoardOpen = true;
            }

            if (m_touchScreenKeyboard == null)
            {
                m_isKeyBoardOpen = false;
                m_keyBoardType = KeyBoardType.None;
                return;
            }
            
            if (m_touchScreenKeyboard.done)
            {
                switch (m_keyBoardType)
                {
                    case KeyBoardType.GuildNotice:
                        m_guildNotice.text = m_touchScreenKeyboard.text;
                        break;
                    case KeyBoardType.GuildDesc:
                        m_guildDesc.text = m_touchScreenKeyboard.text;
                        break;
                }
                m_isKeyBoardOpen = false;
                m_keyBoardType = KeyBoardType.None;
				
                
                // 길드소개, 길드공지 요청
                Singleton<GuildManager>.Instance.ReqGuildNoticeAndDesc(m_guildNotice.text, m_guildDesc.text);
            }
        }
        /// <summary>
        /// Polls each frame only while an edit is pending.
        /// </summary>
        void Update()
        {
            if (m_keyBoardType == KeyBoardType.None)
                return;

            CheckTouchScreenKeyboard();
        }
    }
}
