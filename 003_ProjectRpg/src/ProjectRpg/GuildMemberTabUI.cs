/*
 * Lists the player's own guild members, keyed by player uid, with buttons whose visibility depends
 * on the player's rank. Setup builds the list through a coroutine only when m_isLoadComplete is
 * false. It then resets the manage and banish modes, applies the matching row type to every row,
 * and refreshes the attendance mark and member count. While chained, guild-manager events add or
 * remove single rows, re-sort the list on a rank change, and mark it stale after a successful
 * own-guild response. Manage and banish modes exclude each other, and toggling either changes the
 * row type of all rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildMemberTabUI : ScrollListBoxUI<long, GuildMemberListItemUI>
    {
        [SerializeField]
        private Text m_guildNum = null;
        [SerializeField]
        private Button m_deleteBtn = null;
        [SerializeField]
        private Button m_leaveBtn = null;
        [SerializeField]
        private Button m_banishBtn = null;
        [SerializeField]
        private Button m_manageButton = null;
        [SerializeField]
        private Text m_banishBtnText = null;
        [SerializeField]
        private Text m_manageBtnText = null;

        /// <summary>
        /// At most one of these two flags is true, because turning one on turns the other off in
        /// SetManageMode and SetBanishMode.
        /// </summary>
        private bool m_isBanishMode = false;
        private bool m_isManageMode = false;

        /// <summary>
        /// False means the next Setup rebuilds the whole list. Only the end of InitGuildMemverList
        /// sets it true; ClearListAll and a successful own-guild response set it back to false.
        /// </summary>
        private bool m_isLoadComplete = false;

        public GuildMemberTabUI()
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            //List Sorting
            OnFuncCompareListItem = OnCompareSortMemberClass;

            m_isLoadComplete = false;
        }

        public void Setup()
        {
            SetActive(true);

            if (m_isLoadComplete == false)
            {
                MakeGuildMemberList();
            }

            SetBtnEnableState();
            // Both modes are reset on every Setup, so the tab always reopens in plain member view.
            // RefreshGuildMemberUIType then applies that view to the rows already present.
            SetBanishMode(false);
            SetManageMode(false);
            RefreshGuildMemberUIType();
            RefreshMyAttendanceMark();
            RefreshGuildNumText();

            // Scrolls the content back to the top each time the tab is shown.
            m_scrollRect.content.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Empties the rows and forces a full rebuild on the next Setup.
        /// </summary>
        public void ClearListAll()
        {
            ClearListItems();

            m_isLoadComplete = false;
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<GuildManager>.Instance.OnActionAddGuildMember += OnAddGuildMember;
            Singleton<GuildManager>.Instance.OnActionRemoveGuildMember += OnRemoveGuildMember;
            Singleton<GuildManager>.Instance.OnActionRefreshGuildMemberClass += OnRefreshGuildMemberClass;
            Singleton<GuildManager>.Instance.OnActionResMyGuildInfo += OnResMyGuildInfo;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            if (Singleton<GuildManager>.IsApplicationIsQuitting == false)
            {
                Singleton<GuildManager>.Instance.OnActionAddGuildMember -= OnAddGuildMember;
                Singleton<GuildManager>.Instance.OnActionRemoveGuildMember -= OnRemoveGuildMember;
                Singleton<GuildManager>.Instance.OnActionRefreshGuildMemberClass -= OnRefreshGuildMemberClass;
                Singleton<GuildManager>.Instance.OnActionResMyGuildInfo -= OnResMyGuildInfo;
            }
        }

        /// <summary>
        /// 길드원 추가
        /// </summary>
        private void OnAddGuildMember(GuildMemberInfo guildMemberInfo)
		{
			// A row added while manage or banish mode is on takes that mode's type at once,
			// matching the existing rows.
			GuildMemberListItemUI.GuildMemberUIType uiType = GetGuildMemberUIType();

			GuildMemberListItemUI ui = AddListItem(guildMemberInfo.PlayerUid, m_listRoot);
			ui.SetMemberInfo(guildMemberInfo, uiType);

            RefreshGuildNumText();
		}

        private void OnRemoveGuildMember(long playerUid)
        {
            // The count label is refreshed after every removal. Its numbers come from the guild
            // manager, not from the rows.
            RemoveListItem(playerUid);

            RefreshGuildNumText();
        }

		private void RefreshGuildNumText()
        {
            // Both numbers come from the guild manager rather than from the rows shown, giving
            // text such as "18/30".
            m_guildNum.text = string.Format("{0}/{1}", Singleton<GuildManager>.Instance.GuildMemberNum, Singleton<GuildManager>.Instance.MaxGuildMemberNum);
        }

        private void SetBtnEnableState()
        {
            var memberClass = Singleton<GuildManager>.Instance.GuildMemberClass;
            // Leader sees delete and manage; Leader or SubLeader sees banish; every class except
            // Leader sees leave, so the leave button is never shown to a leader.
            m_deleteBtn.gameObject.SetActive(memberClass == Protocol.GuildMemberClass.Leader);
            m_manageButton.gameObject.SetActive(memberClass == Protocol.GuildMemberClass.Leader);
            m_banishBtn.gameObject.SetActive(memberClass == Protocol.GuildMemberClass.Leader ||
                                           memberClass == Protocol.GuildMemberClass.SubLeader);
            m_leaveBtn.gameObject.SetActive(memberClass != Protocol.GuildMemberClass.Leader);
        }

        void SetManageMode(bool isManage)
        {
            if (isManage)
            {
                // Turning manage on first calls SetBanishMode(false). That call passes false, so
                // it does not call back here and the mutual recursion stops after one step.
                SetBanishMode(false);
            }

            m_isManageMode = isManage;
            // While a mode is on, its button reads Cancel; otherwise it shows the mode's own
            // label.
            m_manageBtnText.text = isManage == false ? Singleton<GameData>.Instance.GetString(StringID.UiGuildTapMemberButtonManagement) : Singleton<GameData>.Instance.GetString(StringID.UiCommonCancel);
        }

        void SetBanishMode(bool isBanish)
        {
            if (isBanish)
            {
                SetManageMode(false);
            }

            m_isBanishMode = isBanish;
            m_banishBtnText.text = isBanish == false ? Singleton<GameData>.Instance.GetString(StringID.UiGuildTapMemberButtonDeportation) : Singleton<GameData>.Instance.GetString(StringID.UiCommonCancel);
        }

        /// <summary>
        /// 길드원 타입 갱신
        /// </summary>
        void RefreshGuildMemberUIType()
        {
            // 관리중이면 관리 UI 타입
            foreach (var item in m_itemList)
            {
                // Every row gets the same type, recomputed for each row from the current mode
                // flags.
                item.SetMemberUIType(GetGuildMemberUIType());
            }
        }

        GuildMemberListItemUI.GuildMemberUIType GetGuildMemberUIType()
        {
            // Banish is checked before manage, though the two flags are never both true. With
            // neither set, rows use the plain MyGuild type.
            if (m_isBanishMode)
            {
                return GuildMemberListItemUI.GuildMemberUIType.Banish;
            }

            if (m_isManageMode)
            {
                return GuildMemberListItemUI.GuildMemberUIType.Managed;
            }

            return GuildMemberListItemUI.GuildMemberUIType.MyGuild;
        }

        /// <summary>
        /// 길드원 직위 갱신
        /// </summary>
        void OnRefreshGuildMemberClass(long playerUid, Protocol.GuildMemberClass memberClass)
        {
            // A rank change for a uid with no row is ignored. Otherwise the row is updated and the
            // whole list re-sorted so the member moves to the new rank's place.
            GuildMemberListItemUI item = GetListItem(playerUid);
            if (item != null)
            {
                item.RefreshMemberClass(memberClass);
                SortListBox();
            }
        }

        /// <summary>
        /// Higher member class sorts first and equal classes give 0; a null item sorts before any
        /// non-null one.
        /// </summary>
        int OnCompareSortMemberClass(GuildMemberListItemUI item1, GuildMemberListItemUI item2)
        {
            if (item1 == null || item2 == null)
            {
                return (item1 == item2) ? 0 : ((item2 == null) ? 1 : -1);
            }

            // A larger enum value sorts first: if item1's class is greater the result is -1, so
            // item1 goes above item2.
            int result = item1.GuildMemberClass > item2.GuildMemberClass ? -1 : (item1.GuildMemberClass < item2.GuildMemberClass ? 1 : 0);

            return result;
        }

        private void OnResMyGuildInfo(Protocol.PacketResultCode result)
        {
            if (result == Protocol.PacketResultCode.OK)
            {
                // The list is marked stale. An active tab rebuilds at once; a hidden one waits for
                // its next Setup.
                m_isLoadComplete = false;

                if (IsActive() == true)
                {
                    Setup();
                }
            }
        }

        /// <summary>
        /// 길드원 출석 마크 갱신
        /// </summary>
        private void RefreshMyAttendanceMark()
        {
            // Only the current player's own row shows attendance, read from MyGuildInfo. If that
            // row does not exist yet, nothing is marked.
            GuildMemberListItemUI item = GetListItem(Singleton<PlayerInfo>.Instance.PlayerUid);
            if (item != null)
            {
                item.SetAttendance(Singleton<GuildManager>.Instance.MyGuildInfo.IsAttendance);
            }
        }

        private void MakeGuildMemberList()
        {
			// StartCoroutine runs the coroutine up to its first yield before returning, so some
			// rows may already exist when the count label is refreshed here.
			StartCoroutine(InitGuildMemverList());
			
            RefreshGuildNumText();
        }

        private System.Collections.IEnumerator InitGuildMemverList()
        {
			m_isLoadComplete = false;
			// Scrolling is disabled while rows are added across frames. It is enabled again after
			// the last one.
			m_scrollRect.enabled = false;

			// 리스트를 밀어버리고 아이템을 추가하면 날라가버리므로 클리어와 추가를 따로해준다.
			ClearListItems();

			int iter = 3;
            int count = 0;
            foreach (GuildMemberInfo memberInfo in Singleton<GuildManager>.Instance.GetGuildMemberInfos())
            {
				GuildMemberListItemUI.GuildMemberUIType memberType = GetGuildMemberUIType();
				GuildMemberListItemUI ui = AddListItem(memberInfo.PlayerUid, m_listRoot);
				ui.SetMemberInfo(memberInfo, memberType);

				// 프레임 드랍을 방지하기 위해 3명씩 로딩하고 한프레임을 쉰다.
				count++;
				// count resets to 0 only after it exceeds iter. With iter 3, a frame is yielded
				// after the 4th, 8th and 12th row and so on, and a guild of up to 3 members loads
				// without yielding.
				if (count > iter)
				{
					count = 0;
					yield return null;
				}
            }

            RefreshGuildNumText();
            m_isLoadComplete = true;

			m_scrollRect.enabled = true;
		}
        #region Event

        // 해체 버튼
        public void OnClickDelete()
        {
            // Deleting is refused with a notice while IsEmptyGuild reports false; only then does
            // the confirmation open.
            if (Singleton<GuildManager>.Instance.IsEmptyGuild() == false)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildClosingMember));
                return;
            }
            
            // The rejoin time-limit constant is truncated to int and placed into the warning text.
            // The delete request is sent only from the dialog's confirm callback.
            var value = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GuildReJoinTimeLimit);
            var format = Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildClosing);
            var desc = string.Format(format, value);
            UIManager.Instance.OpenSystemDialog(desc, () =>
            {
                Singleton<GuildManager>.Instance.ReqDeleteGuild();
            }, null);
        }

		// 탈퇴 버튼
		public void OnClickLeave()
		{
            // Follows the same confirmation flow as deletion, but the rejoin constant goes into
            // the text without the int cast.
            var value = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GuildReJoinTimeLimit);
            var format = Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildLeave);
            var desc = string.Format(format, value);
            UIManager.Instance.OpenSystemDialog(desc, () =>
			{
				Singleton<GuildManager>.Instance.ReqLeaveGuild();
			}, null);
		}

		// 관리 버튼
		public void OnClickManage()
        {
            // Toggles manage mode, which also clears banish mode, then re-types every row.
            SetManageMode(m_isManageMode == false);
            RefreshGuildMemberUIType();
        }

        // 추방 버튼
        public void OnClickBanish()
        {
            SetBanishMode(m_isBanishMode == false);
            RefreshGuildMemberUIType();
        }
        #endregion
    }
}
