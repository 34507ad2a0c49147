/*
 * Shows one guild member row in one of five list modes and turns its two buttons and class
 * dropdown into GuildManager or visit requests. Both SetMemberInfo overloads pass into
 * SetPlayerInfo, which fills icon, texts, class marks and button interactability, and then into
 * SetBtnState, which records the mode and decides which buttons, labels and columns show. The
 * class dropdown is offered in Managed mode, and its picks reach ReqChangeGuildMemberClass through
 * the event hooked in OnChainActions. m_playerUid, m_guildMemberClass and m_guildMemberUIType are
 * the state every click handler reads, so a row must be set up before its buttons are used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildMemberListItemUI : BaseUI
    {
        public enum GuildMemberUIType
        {
            MyGuild,
            OtherGuild,
            Managed,
            Banish,
            Applicant,
        }


        [SerializeField] private RawImage   m_userIcon;

        [SerializeField] private GameObject     m_masterMark;
        [SerializeField] private GameObject     m_submasterMark;
        [SerializeField] private GameObject     m_attendanceMark;

        [SerializeField] private Text           m_okBtnText;
        [SerializeField] private Text           m_cancelText;

        [SerializeField] private Button     m_okBtn;
        [SerializeField] private Button     m_cancelBtn;

        [SerializeField] private Text           m_level;
        [SerializeField] private Text           m_nickName;
        [SerializeField] private Text           m_lastLoginTime;
        [SerializeField] private Text           m_gainGuildExp;
        [SerializeField] private Text           m_arenaPoint;

        [SerializeField] private SimpleDropDownUI m_guildMemberClassManageUI;

        /// <summary>
        /// Mode set by the last SetBtnState call; OnClickOk, OnClickCancel and the dropdown handler
        /// all branch on it.
        /// </summary>
        private GuildMemberUIType   m_guildMemberUIType;
        /// <summary>
        /// Class of the member shown on this row; it picks the dropdown's entry 1 label and the
        /// action that entry performs.
        /// </summary>
        private Protocol.GuildMemberClass m_guildMemberClass;
        private long m_playerUid;

        public Protocol.GuildMemberClass GuildMemberClass { get { return m_guildMemberClass; } }

        public override void Initialize()
        {
            base.Initialize();

            // The dropdown is prepared once here; its entry labels are set later, per member, by
            // RefreshGuildMemberClassManageUI.
            m_guildMemberClassManageUI.Initialize(0);
        }

        public void SetMemberInfo(GuildMemberInfo info, GuildMemberUIType type)
        {
            // SetPlayerInfo must run before SetBtnState: SetPlayerInfo can show the class dropdown
            // through RefreshMemberClass, and SetBtnState hides it again for every mode but
            // Managed.
            SetPlayerInfo(info.RepresentativeChrId, info.PlayerUid , info.Lv, info.Name, info.LastLoginTime, info.ArenaPoint, info.GainGuildExp, info.MemberClass, info.IsAttendance);

            SetBtnState(type);
        }

        public void SetMemberInfo(Protocol.PkGuildMemberInfo info, GuildMemberUIType type)
        {
            // A missing representative character leaves the id at 0, which SetPlayerInfo turns
            // into the empty-user icon.
            int representChrId = 0;

            if (info.RepresentativeCharacterInfo != null)
                representChrId = info.RepresentativeCharacterInfo.CharacterId;

            // The protocol record passes 0 for gained guild experience, so these rows show "0" in
            // that column whenever it is visible.
            SetPlayerInfo(representChrId, info.PlayerUid, info.Lv, info.Name, info.LastLoginTime, info.ArenaPoint, 0, info.MemberClass, info.IsAttendance);

            SetBtnState(type);
        }

        public void SetMemberUIType(GuildMemberUIType type)
        {
            SetBtnState(type);
        }

        /// <summary>
        /// Updates the stored class, the master and sub-master marks and the dropdown; a Master row
        /// gets no dropdown.
        /// </summary>
        public void RefreshMemberClass(Protocol.GuildMemberClass memberClass)
        {
            m_guildMemberClass = memberClass;

            m_masterMark.SetActive(memberClass == Protocol.GuildMemberClass.Master);
            m_submasterMark.SetActive(memberClass == Protocol.GuildMemberClass.SubMaster);

            RefreshGuildMemberClassManageUI();
        }

        public void SetAttendance(bool bAttendance)
        {
            m_attendanceMark.SetActive(bAttendance);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Closes the dropdown menu so it does not stay open after the row closes.
            m_guildMemberClassManageUI.CloseDropDownMenu();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            // Added here and removed in OnUnchainActions, so a row handles dropdown picks only
            // while its actions are chained.
            m_guildMemberClassManageUI.OnActionChanged += ReqChangeGuildMemberClass;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_guildMemberClassManageUI.OnActionChanged -= ReqChangeGuildMemberClass;
        }

        private void SetPlayerInfo(int representativeChrId, long playerUid, int level, string nickName, DateTime lastLoginTime, int arenaPoint, int gainGuildExp,  Protocol.GuildMemberClass memberClass, bool isAttendance)
        {
            // Id 0 means no representative character and loads a pooled placeholder texture
            // instead of a character icon.
            if (representativeChrId == 0)
            {
                m_userIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
            }
            else
            {
                m_userIcon.texture = GameData.Instance.GetCharacterIcon((ChrID)representativeChrId);
            }

            m_playerUid = playerUid;
            // Uses a fixed "Lv." prefix, unlike the localized level prefix in the guild rows.
            m_level.text = string.Format("Lv.{0}",level);
            m_nickName.text = nickName;
            m_attendanceMark.SetActive(isAttendance);
            // N0 adds thousands grouping and no decimals, e.g. 12345 shows as "12,345" under a
            // culture that groups with commas.
            m_gainGuildExp.text = string.Format("{0:N0}",gainGuildExp);
            m_arenaPoint.text = string.Format("{0:N0}",arenaPoint);

            RefreshMemberClass(memberClass);

            // Both buttons are disabled on the local player's own row, matched by nickname.
            m_okBtn.interactable = nickName != PlayerInfo.Instance.Nickname;
            m_cancelBtn.interactable = nickName != PlayerInfo.Instance.Nickname;

            // Cancel is also disabled when the member's class value is equal to or above the local
            // player's class in GuildManager, compared as enum values.
            if (memberClass >= GuildManager.Instance.GuildMemberClass)
            {
                m_cancelBtn.interactable = false;
            }

            // Elapsed time since last login by server clock. Example: 2 days 5 hours gives Days 2
            // and shows the day string with 2; 3 hours shows the hour string with 3; 40 minutes,
            // or a login time later than server time, falls through to the moment string.
            TimeSpan diff = ServerTime.Instance.CurServerTime - lastLoginTime;

            // 100 days or more share one fixed string instead of a count.
            if (diff.Days >= 100)
            {
                m_lastLoginTime.text = GameData.Instance.GetString(StringID.UiCommonBefore100);
            }
            else if (diff.Days > 0)
            {
                m_lastLoginTime.text = string.Format(GameData.Instance.GetString(StringID.UiCommonBeforeDay), diff.Days);
            }
            else if (diff.Hours > 0)
            {
                m_lastLoginTime.text = string.Format(GameData.Instance.GetString(StringID.UiCommonBeforeTime), diff.Hours);
            }
            else
            {
                m_lastLoginTime.text = GameData.Instance.GetString(StringID.UiCommonBeforeMoment);
            }
        }

        private void SetBtnState(GuildMemberUIType type)
        {
            //OkBtn은 타 길드원일 때는 Visit버튼이 없어서 숨김.
            m_okBtn.gameObject.SetActive(!(type == GuildMemberUIType.OtherGuild));

            //CancelBtn은 배출리스트랑 신청자 리스트에서만 보임.
            m_cancelBtn.gameObject.SetActive(type == GuildMemberUIType.Managed || type == GuildMemberUIType.Applicant);

            // Recorded before the switch so the click handlers use the mode set by this call.
            m_guildMemberUIType = type;

            // Hidden for every mode first; only the Managed case can show it again, through
            // RefreshGuildMemberClassManageUI.
            m_guildMemberClassManageUI.gameObject.SetActive(false);

            // Each of the five cases sets both buttons' visibility again, along with button labels
            // and whether the experience column shows.
            switch (type)
            {
                case GuildMemberUIType.Managed:
                    m_okBtnText.text = GameData.Instance.GetString(StringID.UiCommonVisit);

                    m_okBtn.gameObject.SetActive(true);
                    m_cancelBtn.gameObject.SetActive(false);

                    m_gainGuildExp.gameObject.SetActive(true);

                    RefreshGuildMemberClassManageUI();
                    break;

                case GuildMemberUIType.MyGuild:
                    m_okBtnText.text = GameData.Instance.GetString(StringID.UiCommonVisit);

                    m_okBtn.gameObject.SetActive(true);
                    m_cancelBtn.gameObject.SetActive(false);

                    m_gainGuildExp.gameObject.SetActive(true);
                    break;

                case GuildMemberUIType.OtherGuild:
                    m_okBtn.gameObject.SetActive(false);
                    m_cancelBtn.gameObject.SetActive(false);

                    // Other-guild and applicant rows hide the attendance mark even when
                    // SetPlayerInfo showed it.
                    m_attendanceMark.SetActive(false);

                    m_gainGuildExp.gameObject.SetActive(false);
                    break;

                case GuildMemberUIType.Banish:
                    m_okBtnText.text = GameData.Instance.GetString(StringID.UiCommonVisit);
                    // Banish mode relabels cancel as deportation; OnClickCancel then asks for
                    // confirmation before banishing.
                    m_cancelText.text = GameData.Instance.GetString(StringID.UiGuildTapMemberButtonDeportation);

                    m_okBtn.gameObject.SetActive(true);
                    m_cancelBtn.gameObject.SetActive(true);

                    m_gainGuildExp.gameObject.SetActive(true);

                    break;

                case GuildMemberUIType.Applicant:
                    m_okBtnText.text = GameData.Instance.GetString(StringID.UiCommonApproval);

                    m_cancelText.text = GameData.Instance.GetString(StringID.UiCommonRefusal);

                    m_okBtn.gameObject.SetActive(true);
                    m_cancelBtn.gameObject.SetActive(true);

                    m_attendanceMark.SetActive(false);

                    m_gainGuildExp.gameObject.SetActive(false);
                    break;
            }
        }

        private void RefreshGuildMemberClassManageUI()
        {
            // Shown for every class but Master; only SubMaster and Common get a new entry 1 label,
            // other classes keep whatever label it had.
            m_guildMemberClassManageUI.gameObject.SetActive(m_guildMemberClass != Protocol.GuildMemberClass.Master);

            switch (m_guildMemberClass)
            {
                case Protocol.GuildMemberClass.SubMaster:
                    // Entry 1 demotes a sub-master and promotes a common member, matching the
                    // branch in ReqChangeGuildMemberClass(int).
                    m_guildMemberClassManageUI.RefreshItem(1, GameData.Instance.GetString(StringID.UiGuildTapMemberChangeMember));
                    break;

                case Protocol.GuildMemberClass.Common:
                    m_guildMemberClassManageUI.RefreshItem(1, GameData.Instance.GetString(StringID.UiGuildTapMemberChangeSubMaster));
                    break;
            }
        }

        //Drop버튼에서 호출됨.
        private void ReqChangeGuildMemberClass(int index)
        {
            // Dropdown picks are ignored outside Managed mode.
            if (m_guildMemberUIType != GuildMemberUIType.Managed)
                return;

            // Entry 0 always hands over mastership; entry 1 depends on the member's current class;
            // any other index does nothing.
            if (index == 0)
            {
                ReqChangeMaster();
            }
            else if (index == 1)
            {
                switch (m_guildMemberClass)
                {
                    case Protocol.GuildMemberClass.SubMaster:
                        ReqChangeCommon();
                        break;

                    case Protocol.GuildMemberClass.Common:
                        ReqChangeSubMaster();
                        break;
                }
            }
        }

        private void ReqChangeMaster()
        {
            string description = string.Format(GameData.Instance.GetString(StringID.UiAlertPopupGuildMasterEntrust), m_nickName.text);

            // The request goes out only when the dialog is confirmed; the nickname in the message
            // is read from the displayed text.
            UIManager.Instance.OpenSystemDialog(description, () => ReqChangeGuildMemberClass(Protocol.GuildMemberClass.Master));
        }

        private void ReqChangeSubMaster()
        {
            // With the sub-master quota full, a notice is shown and nothing is sent.
            if (GuildManager.Instance.IsSubMasterFull)
            {
                UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupGuildSubMasterFull));
                return;
            }

            string description = string.Format(GameData.Instance.GetString(StringID.UiAlertPopupGuildSubMasterDesignation), m_nickName.text);

            UIManager.Instance.OpenSystemDialog(description, () => ReqChangeGuildMemberClass(Protocol.GuildMemberClass.SubMaster));
        }

        private void ReqChangeCommon()
        {
            // Demotion to common is sent at once, with no confirmation dialog.
            GuildManager.Instance.ReqChangeGuildMemberClass(Protocol.GuildMemberClass.Common, m_playerUid);

        }

        private void ReqChangeGuildMemberClass(Protocol.GuildMemberClass memberClass)
        {
            // Every class change targets m_playerUid, the uid from the last SetPlayerInfo.
            GuildManager.Instance.ReqChangeGuildMemberClass(memberClass, m_playerUid);
        }

        public void OnClickOk()
        {
            // OtherGuild has no case, so ok does nothing in that mode.
            switch (m_guildMemberUIType)
            {
                case GuildMemberUIType.MyGuild:
                case GuildMemberUIType.Managed:
                case GuildMemberUIType.Banish:
                    // Members of any listed mode are visited; applicants are accepted instead.
                    VisitPlayerInfo.Instance.ReqVisit(m_playerUid);
                    break;

                case GuildMemberUIType.Applicant:
                    GuildManager.Instance.ReqAcceptJoinGuild(m_playerUid);
                    break;
            }
        }

        public void OnClickCancel()
        {
            switch (m_guildMemberUIType)
            {
                // Banishing needs confirmation, while rejecting an applicant is sent at once.
                case GuildMemberUIType.Banish:

                    string description = string.Format(GameData.Instance.GetString(StringID.UiAlertPopupGuildDeportation), m_nickName.text);

                    UIManager.Instance.OpenSystemDialog(description, () =>
                    {
                        GuildManager.Instance.ReqBanishGuildMember(m_playerUid);
                    });
                    break;

                case GuildMemberUIType.Applicant:
                    GuildManager.Instance.ReqRejectJoinGuild(m_playerUid);
                    break;
            }
        }
    }
}
