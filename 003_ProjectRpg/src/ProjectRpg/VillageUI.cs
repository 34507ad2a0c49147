using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Protocol;
using StoveSDK;

namespace ProjectRpg
{
	public class VillageUI : ManagedUI
	{
		public event System.Action OnActionClickBattleStartButton = null;
		public event System.Action OnActionClickCharacterBoxButton = null;
		public event System.Action OnActionClickChallengeMissionButton = null;
		public event System.Action OnActionClickFriendButton = null;
		public event System.Action OnActionClickGuildButton = null;
		public event System.Action OnActionClickShopButton = null;
		public event System.Action OnActionClickMailButton = null;
		public event System.Action OnActionClickQuestButton = null;
		public event System.Action OnActionClickVisitVillageMenuHero = null;
		public event System.Action OnActionClickVisitVillageMenuFriend = null;
		public event System.Action OnActionClickVisitVillageMenuHome = null;
		public event System.Action<WorldType, WorldID> OnActionClickEventDungeonAlarm = null;

		[SerializeField] Text m_userNameText = null;
		[SerializeField] Text m_userLvText = null;
		[SerializeField] Text m_userLvPercentText = null;
		[SerializeField] RawImage m_charIcon = null;
		[SerializeField] Image m_lvGaugeImage = null;
		[SerializeField] WealthInfoUI m_wealthInfoUI = null;
		[SerializeField] GameObject m_heroNewMark = null;

		[SerializeField] Text m_completedMissionCountText = null;
		[SerializeField] Text m_friendrequestCountText = null;
		[SerializeField] Text m_guildNoticeCountText = null;
        [SerializeField] Text m_mailCountText = null;
        [SerializeField] MiniChattingUI m_miniChattingUI = null;
		[SerializeField] QuestIconListUI m_questIconListUI = null;
		[SerializeField] EventIconListUI m_eventIconListUI = null;
		[SerializeField] ServerEventIconContainerUI m_serverEventIconContainerUI = null;
		[SerializeField] NetworkStateUI m_networkStateUI = null;

		[SerializeField] DG.Tweening.DOTweenAnimation[] m_startTweeners = null;

		[SerializeField] GameObject m_myVillageRoot = null;
		[SerializeField] FriendVillageMenuUI m_friendVillageMenu = null;

		private bool m_isVisitMode = false;

		[SerializeField] GameObject m_secretDungeonOpenNotice = null;
		[SerializeField] GameObject[] m_newStoveNoticeMarks = null;
		[SerializeField] VillageEventDungeonNoticeUI m_eventDungeonNoticeUI;

		[SerializeField] VillageNoticeMenuUI m_villageNoticeMenuUI;
		[SerializeField] GameObject m_stoveEventButtonObject;

		[SerializeField] VillageGooglePlayGameServiceMenuUI m_googlePlayGameServiceMenuUI;
        [SerializeField] VillageGameCenterUI m_gameCenterUI;

        [SerializeField] Image m_communityImage = null;

        public VillageUI() {}

		public override void Initialize ()
		{
			base.Initialize ();

			m_secretDungeonOpenNotice.SetActive(false);

			m_wealthInfoUI.Initialize ();
			m_miniChattingUI.Initialize ();
			m_questIconListUI.Initialize ();
			m_eventIconListUI.Initialize ();
			m_serverEventIconContainerUI.Initialize ();
			m_networkStateUI.Initialize ();
			m_villageNoticeMenuUI.Initialize ();
			m_googlePlayGameServiceMenuUI.Initialize ();
            m_gameCenterUI.Initialize();

            m_eventDungeonNoticeUI.Initialize();
			m_eventDungeonNoticeUI.SetupUI(m_isVisitMode);

			RefreshHeroNewMark ();
			RefreshCompletedMissionCount ();
			RefreshFriendRequstCount ();
			RefreshGuildNoticeCount ();
			RefreshMailCount ();
			RefreshNewStoveMark ();

			OnRefreshUserInfo ();

			m_friendVillageMenu.Initialize ();

			RefreshStoveEventButtonObject (); // 스토브 이벤트 버튼
			RefreshVillageNotiveMenuUI (); 
			RefreshGooglePlayGameServiceMenuUI ();

            SetCommunityImage();
        }

		public void NotifyCompletedSceneOpen() // CommonSceneUI.SetUp() 이후
		{
			foreach (var item in m_startTweeners) {
				item.DOPlay ();
			}
		}

		public void ChangeMode(bool isVisitMode)
		{
			m_isVisitMode = isVisitMode;

			m_myVillageRoot.SetActive (!m_isVisitMode);
			m_friendVillageMenu.SetActive (m_isVisitMode);

			m_eventDungeonNoticeUI.SetVisitMode(m_isVisitMode);

			RefreshStoveEventButtonObject ();
			RefreshVillageNotiveMenuUI ();
			RefreshGooglePlayGameServiceMenuUI ();

			OnRefreshUserInfo ();
		}

		public void RefreshHeroNewMark()
		{
			if (m_isVisitMode) {
				return;
			}

			m_heroNewMark.SetActive(Singleton<GameCharacterManager>.Instance.IsExistNewCharacter() || Singleton<EquipmentController>.Instance.IsExistNewEquipment());
		}

		#region 버튼 이벤트

		public void OnClickBattleStartButton()
		{
			if (m_isVisitMode) {
				return;
			}

			if (OnActionClickBattleStartButton != null) {
				OnActionClickBattleStartButton();
			}

			m_secretDungeonOpenNotice.SetActive(false);
		}

		public void OnClickCharacterBoxButton()
		{
			if (m_isVisitMode) {
				return;
			}

			if (OnActionClickCharacterBoxButton != null) {
				OnActionClickCharacterBoxButton();
			}
		}

		public void OnClickChallengeMissionButton()
		{
			if (m_isVisitMode) {
				return;
			}

			if (OnActionClickChallengeMissionButton != null) {
				OnActionClickChallengeMissionButton();
			}
		}

		public void OnClickFriendButton()
		{
			if(m_isVisitMode)
			{
				return;
			}

			if (OnActionClickFriendButton != null) {
				OnActionClickFriendButton();
			}

			RefreshFriendRequstCount(true);
		}

		public void OnClickGuildButton()
		{
			if (m_isVisitMode) {
				return;
			}

			if (OnActionClickGuildButton != null) {
				OnActionClickGuildButton();
			}
		}

		public void OnClickShopButton()
		{
            if (m_isVisitMode) {
				return;
			}

			if (OnActionClickShopButton != null) {
				OnActionClickShopButton();
			}
		}

		// 메일함 버튼
		public void OnClickMailButton()
		{
			if (m_isVisitMode) {
				return;
			}

			if (OnActionClickMailButton != null) {
				OnActionClickMailButton();
			}

			RefreshMailCount(true);
		}

		public void OnClickQuestButton()
		{
			if (m_isVisitMode) {
				return;
			}

			if (OnActionClickQuestButton != null) {
				OnActionClickQuestButton();
			}
		}

		#endregion

		#region FriendVillageMenu

		public void OnClickFriendVillageMenuHero()
		{
			if (!m_isVisitMode) {
				return;
			}

			if (OnActionClickVisitVillageMenuHero != null) {
				OnActionClickVisitVillageMenuHero();
			}
		}

		public void OnClickFriendVillageMenuArena()
		{
			if (!m_isVisitMode) {
				return;
			}

			OpenVisitPlayerCommonArenaDefenceInfoUI();
		}

		public void OnClickFriendVillageMenuFriend()
		{
			if (!m_isVisitMode) {
				return;
			}

			if (OnActionClickVisitVillageMenuFriend != null) {
				OnActionClickVisitVillageMenuFriend();
			}
		}

		public void OnClickFriendVillageMenuHome()
		{
			if (!m_isVisitMode) {
				return;
			}

			if (OnActionClickVisitVillageMenuHome != null) {
				OnActionClickVisitVillageMenuHome();
			}
		}
		#endregion

		#region 스토브 공지
		public void OnClickStoveEventMenu()
		{
			Singleton<PlatformManager>.Instance.InvokeRequestLaunchUi(StoveLaunchUI.EVENT);
		}

		public void OnClickStoveNotice()
		{
			Singleton<GameOptionInfo>.Instance.SetGameNoticeSeq(Singleton<PlayerInfo>.Instance.NoticeSeq);
			foreach (var item in m_newStoveNoticeMarks) {
				item.SetActive(false);
			}
			Singleton<PlatformManager>.Instance.InvokeRequestLaunchUi(StoveLaunchUI.GAMENEWS);
		}
        #endregion

        #region 커뮤니티
        public void OnClickCommunityButton()
        {
            // 사이트 버튼
            if(Singleton<PlayerInfo>.Instance.CommunityType == 0)
            {
                OnClickMobirumButton();
            }
            else if(Singleton<PlayerInfo>.Instance.CommunityType == 1)
            {
                OnClickNaverButton();
            }
        }
        #endregion

        public void OnClickLoginReward()
		{
			Singleton<GameRequest>.Instance.GetAttendanceReward();
		}

		public void OnClickGameOption()
		{
			UIManager.Instance.LoadUI<GameOptionUI>();
		}

		public void OnClickFavoriteRangking()
		{
			UIManager.Instance.LoadUI<FavoriteRankUI>();
		}

		protected override void OnWillBeClosed ()
		{
			base.OnWillBeClosed ();

			m_wealthInfoUI.CloseUI ();
			m_miniChattingUI.CloseUI ();
			m_questIconListUI.CloseUI ();
			m_eventIconListUI.CloseUI ();
			m_serverEventIconContainerUI.CloseUI ();
			m_networkStateUI.CloseUI ();
			m_eventDungeonNoticeUI.CloseUI();

			CancelInvoke ();

			OnActionClickBattleStartButton = null;
			OnActionClickCharacterBoxButton = null;
			OnActionClickChallengeMissionButton = null;
			OnActionClickFriendButton = null;
			OnActionClickGuildButton = null;
			OnActionClickShopButton = null;
			OnActionClickMailButton = null;
			OnActionClickQuestButton = null;
			OnActionClickVisitVillageMenuHero = null;
			OnActionClickVisitVillageMenuFriend = null;
			OnActionClickVisitVillageMenuHome = null;
			OnActionClickEventDungeonAlarm = null;
		}

        // 이벤트 연결
        protected override void OnChainActions ()
		{
			base.OnChainActions ();

			m_eventDungeonNoticeUI.OnActionClickEventDungeonAlarm += OnActionEventDungeonAlarm;

			Singleton<QuestController>.Instance.OnActionResultCompleteQuest += OnResultCompleteMission;
			Singleton<QuestController>.Instance.OnActionRefreshedQuest += OnRefreshedQuest;
			Singleton<QuestController>.Instance.OnActionRefreshMissions += OnRefreshMissions;
			Singleton<QuestController>.Instance.OnActionNoticeOpenSecretDungeon += OnActionNoticeOpenSecretDungeon;
			Singleton<FriendManager>.Instance.OnActionNewRequestNotice += OnActionNewRequestNotice;
			Singleton<MailController>.Instance.OnActionNewMailNotice += OnActionNewMailNotice;
			Singleton<GameCharacterManager>.Instance.OnActionAddCharacterToInventory += OnEventAddedCharacterToInventory;
			Singleton<GameCharacterManager>.Instance.OnActionChangeRepresentativeCharacter += OnChangeRepresentativeCharacter;
			Singleton<EquipmentController>.Instance.OnActionAddEquipment += OnEventAddedEquipment;
			Singleton<PlayerInfo>.Instance.OnActionSetLevel += OnActionSetLevel;
			Singleton<PlayerInfo>.Instance.OnActionSetExp += OnActionSetExp;
			Singleton<PlayerInfo>.Instance.OnActionSetNickname += OnActionSetNickName;

			Singleton<PlayerInfo>.Instance.OnActionNoticeOpenSecretDungeon += OnActionNoticeOpenSecretDungeon;
			Singleton<GameRequest>.Instance.OnResAttendanceReward += OnResAttendanceReward;
			Singleton<GuildManager>.Instance.OnActionNewNotice += OnActionNewGuildNotice;
		}

		// 이벤트 해제
		protected override void OnUnchainActions ()
		{
			base.OnUnchainActions ();

			m_eventDungeonNoticeUI.OnActionClickEventDungeonAlarm -= OnActionEventDungeonAlarm;

			if (!Singleton<QuestController>.IsApplicationIsQuitting) {
				Singleton<QuestController>.Instance.OnActionResultCompleteQuest -= OnResultCompleteMission;
				Singleton<QuestController>.Instance.OnActionRefreshedQuest -= OnRefreshedQuest;
				Singleton<QuestController>.Instance.OnActionRefreshMissions -= OnRefreshMissions;
				Singleton<QuestController>.Instance.OnActionNoticeOpenSecretDungeon -= OnActionNoticeOpenSecretDungeon;
			}
			if (!Singleton<FriendManager>.IsApplicationIsQuitting) {
				Singleton<FriendManager>.Instance.OnActionNewRequestNotice -= OnActionNewRequestNotice;
			}
			if (!Singleton<MailController>.IsApplicationIsQuitting) {
				Singleton<MailController>.Instance.OnActionNewMailNotice -= OnActionNewMailNotice;
			}
			if (!Singleton<GameCharacterManager>.IsApplicationIsQuitting) {
				Singleton<GameCharacterManager>.Instance.OnActionAddCharacterToInventory -= OnEventAddedCharacterToInventory;
				Singleton<GameCharacterManager>.Instance.OnActionChangeRepresentativeCharacter -= OnChangeRepresentativeCharacter;
			}
			if (!Singleton<EquipmentController>.IsApplicationIsQuitting) {
				Singleton<EquipmentController>.Instance.OnActionAddEquipment -= OnEventAddedEquipment;
			}
			if (!Singleton<PlayerInfo>.IsApplicationIsQuitting) {
				Singleton<PlayerInfo>.Instance.OnActionSetLevel -= OnActionSetLevel;
				Singleton<PlayerInfo>.Instance.OnActionSetExp -= OnActionSetExp;
				Singleton<PlayerInfo>.Instance.OnActionSetNickname -= OnActionSetNickName;

				Singleton<PlayerInfo>.Instance.OnActionNoticeOpenSecretDungeon -= OnActionNoticeOpenSecretDungeon;
			}
			if (!Singleton<GameRequest>.IsApplicationIsQuitting) {
				Singleton<GameRequest>.Instance.OnResAttendanceReward -= OnResAttendanceReward;
			}
			if (!Singleton<GuildManager>.IsApplicationIsQuitting) {
				Singleton<GuildManager>.Instance.OnActionNewNotice -= OnActionNewGuildNotice;
			}
		}

		private void OnResultCompleteMission(PacketResultCode resultCode, QuestType missionType, int missionID)
		{
			if (resultCode != PacketResultCode.Success) {
				return;
			}

			RefreshCompletedMissionCount ();
		}

		private void OnRefreshedQuest(bool isResetDailyMission, bool isResetWeeklyMission)
		{
			RefreshCompletedMissionCount ();
		}

		private void OnRefreshMissions()
		{
			RefreshCompletedMissionCount ();
		}

		private void RefreshCompletedMissionCount()
		{
			int completeMissionCount = Singleton<QuestController>.Instance.GetTotalCompletedMissionCount ();

			m_completedMissionCountText.transform.parent.gameObject.SetActive (false);
			if (completeMissionCount > 0) {
				m_completedMissionCountText.transform.parent.gameObject.SetActive (true);
				m_completedMissionCountText.text = completeMissionCount.ToString ();
			} else if (Singleton<QuestController>.Instance.IsNewAchievementNotice == true) {
				m_completedMissionCountText.transform.parent.gameObject.SetActive (true);
				m_completedMissionCountText.text = "N";
			}
		}

		private void RefreshFriendRequstCount(bool isClear=false)
		{
			if (isClear) {
				m_friendrequestCountText.transform.parent.gameObject.SetActive (false);

				Singleton<FriendManager>.Instance.RemoveNewNotice ();
			} else {
				int repuestCount = Singleton<FriendManager>.Instance.FriendNewRequestNum;

				m_friendrequestCountText.transform.parent.gameObject.SetActive (repuestCount > 0);
				if (repuestCount > 0) {
					m_friendrequestCountText.text = repuestCount.ToString ();
				}
			}
		}

		private void RefreshGuildNoticeCount(bool isClear=false)
		{
			if (isClear) {
				m_guildNoticeCountText.transform.parent.gameObject.SetActive (false);
			} else {
				int applicantCount = Singleton<GuildManager>.Instance.NewApplicantNum;

				m_guildNoticeCountText.transform.parent.gameObject.SetActive (applicantCount > 0);
				if (applicantCount > 0) {
					m_guildNoticeCountText.text = applicantCount.ToString ();
				}
			}
		}

		private void RefreshMailCount(bool isClear=false)
		{
			if (isClear) {
				m_mailCountText.transform.parent.gameObject.SetActive (false);

				Singleton<MailController>.Instance.RemoveNewNotice ();
			} else {
				int mailCount = Singleton<MailController>.Instance.NewAllMailCount;
				m_mailCountText.transform.parent.gameObject.SetActive (mailCount > 0);
			}
		}

		private void RefreshNewStoveMark()
		{
			foreach (var item in m_newStoveNoticeMarks) {
				item.SetActive (Singleton<PlayerInfo>.Instance.NoticeSeq != Singleton<GameOptionInfo>.Instance.NoticeSeq);
			}
		}

		private void OnRefreshUserInfo()
		{
			int userLevel = 0;
			float needExp = 0f;
			float ratio = 0f;
			if (m_isVisitMode) {
				m_userNameText.text = Singleton<VisitPlayerInfo>.Instance.Nickname;
				userLevel = Singleton<VisitPlayerInfo>.Instance.Level;
				needExp = Singleton<GameData>.Instance.GetNeedExpOfUserLevel(userLevel);
				ratio = Singleton<VisitPlayerInfo>.Instance.Exp / needExp;
				SetRepresentativeCharacterIcon(Singleton<VisitPlayerInfo>.Instance.GetCharacterInfo(Singleton<VisitPlayerInfo>.Instance.RepresentativeCharacterUID));
			} else {
				m_userNameText.text = Singleton<PlayerInfo>.Instance.Nickname;
				userLevel = Singleton<PlayerInfo>.Instance.Level;
				needExp = Singleton<GameData>.Instance.GetNeedExpOfUserLevel(userLevel);
				ratio = Singleton<PlayerInfo>.Instance.Exp / needExp;
				SetRepresentativeCharacterIcon(Singleton<GameCharacterManager>.Instance.GetCharacterInfo(Singleton<GameCharacterManager>.Instance.RepresentativeCharacterUID));
			}

			m_userLvText.text = string.Format("{0}{1:N0}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), userLevel);
			m_lvGaugeImage.fillAmount = ratio;
			m_userLvPercentText.text = string.Format("{0:N2}%", ratio * 100f);
		}

		private void SetRepresentativeCharacterIcon(GameCharacterInfo characterInfo)
		{
			if (characterInfo == null || characterInfo.CharacterData == null) {
				m_charIcon.gameObject.SetActive(false);
				return;
			}

			m_charIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon(characterInfo.CharacterData.ID);
			m_charIcon.gameObject.SetActive(true);
		}

		private void OnActionNewRequestNotice()
		{
			RefreshFriendRequstCount ();
		}

		private void OnActionNewMailNotice()
		{
			RefreshMailCount ();
		}

		private void OnActionNewGuildNotice()
		{
			RefreshGuildNoticeCount ();
		}

		private void OnEventAddedCharacterToInventory()
		{
			RefreshHeroNewMark ();
		}

		private void OnChangeRepresentativeCharacter(long prevUid, long curUid)
		{
			SetRepresentativeCharacterIcon(Singleton<GameCharacterManager>.Instance.GetCharacterInfo(curUid));
		}

		private void OnEventAddedEquipment()
		{
			RefreshHeroNewMark ();
		}

		private void OpenVisitPlayerCommonArenaDefenceInfoUI()
		{
			CommonArenaDefenceInfoUI commonArenaDefenceInfoUI = UIManager.Instance.LoadUI<CommonArenaDefenceInfoUI>();
			if(commonArenaDefenceInfoUI != null)
			{
				commonArenaDefenceInfoUI.SetupUI(Singleton<VisitPlayerInfo>.Instance.GetDefenceDeckChrIdList(), Singleton<VisitPlayerInfo>.Instance.ArenaRank, Singleton<VisitPlayerInfo>.Instance.ArenaPoint, Singleton<VisitPlayerInfo>.Instance.ArenaWin, Singleton<VisitPlayerInfo>.Instance.ArenaLose, Singleton<VisitPlayerInfo>.Instance.ArenaDraw, Singleton<VisitPlayerInfo>.Instance.ArenaDefenceWin, Singleton<VisitPlayerInfo>.Instance.ArenaDefenceLose, Singleton<VisitPlayerInfo>.Instance.ArenaDefenceDraw);
			}
		}

		private void OnActionSetLevel(int level)
		{
			OnRefreshUserInfo();

			LevelUpUI levelUpUI = UIManager.Instance.LoadUI<LevelUpUI>(UILayer.SystemErrorLayer);
			if( levelUpUI != null )
			{
				levelUpUI.SetUp( level );
			}
		}

		private void OnActionSetExp(int exp)
		{
			OnRefreshUserInfo();
		}

		private void OnActionSetNickName(string nickName)
		{
			m_userNameText.text = nickName;
		}

		private void OnActionNoticeOpenSecretDungeon()
		{
			DungeonID dungeonID = (DungeonID)(int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GateOfDimensionUnlockTime);

			DungeonStateInfo state = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(dungeonID);
			if(state == null)
			{
				return;
			}

			if(!state.IsClear)
			{
				return;
			}

			m_secretDungeonOpenNotice.SetActive(true);
		}

		private void OnActionEventDungeonAlarm(WorldType worldType, WorldID worldID)
		{
			if(OnActionClickEventDungeonAlarm != null)
			{
				OnActionClickEventDungeonAlarm(worldType, worldID);
			}
		}


		private void OnResAttendanceReward(PkResAttendanceReward pkResAttendance)
		{
			bool isSuccess = false;
			if( NetEventErrorHandler.CheckPacketResult(pkResAttendance.Result, pkResAttendance.GetType().Name) )
			{
				if( pkResAttendance.IsRecvAttendanceReward )
				{
					Singleton<PlayerInfo>.Instance.SetAttendanceDay( pkResAttendance.AttendanceDay );
					Singleton<PlayerInfo>.Instance.ConfirmLoginReward();
					isSuccess = true;
				}
				
			}

			LoginRewardUI loginRewardUI = UIManager.Instance.LoadUI<LoginRewardUI>();
			if( loginRewardUI != null )
			{
				loginRewardUI.SetUp(isSuccess);


				// 뉴비 출석 체크보상
				if ( pkResAttendance.IsUseNewUserAttendance && pkResAttendance.IsRecvNewUserAttendanceReward ) // 신규 접속 보상 UI 사용여부
				{
					Singleton<PlayerInfo>.Instance.SetNewUserAttendanceDay( pkResAttendance.NewUserAttendanceDay );
					Singleton<PlayerInfo>.Instance.ConfirmNewLoginReward();

					LoginRewardNewUI loginRewardNewUI = UIManager.Instance.LoadUI<LoginRewardNewUI>();
					if (loginRewardNewUI != null)
					{
						loginRewardNewUI.SetUp(pkResAttendance.IsRecvNewUserAttendanceReward);
					}
				}
			}
		}
        #region 커뮤니티

		private void OnClickNaverButton()
		{
			if (Application.isEditor)
				return;

			#if UNITY_IOS
			Singleton<PlatformManager>.Instance.InvokeRequestLaunchUiPopUpNoticeManual(DaStoveManager.NoticeType.IOS_ARTICLE);
			#endif

			#if UNITY_ANDROID
			Singleton<PlatformManager>.Instance.InvokeRequestLaunchUiPopUpNoticeManual(DaStoveManager.NoticeType.AOS_ARTICLE);
			#endif
		}

		private void OnClickMobirumButton()
		{
			if (Application.isEditor)
				return;

			if (Application.platform == RuntimePlatform.Android)
			{
				string mobirumUrl = Singleton<PlatformManager>.Instance.GetConfigInfo("MobirumUrl");
				if (!string.IsNullOrEmpty(mobirumUrl))
				{
				}
			}

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Singleton<PlatformManager>.Instance.InvokeRequestLaunchUiPopUpNoticeManual(DaStoveManager.NoticeType.Live1);
			}
		}

        private void SetCommunityImage()
        {
            if (m_isFirstLoad == true)
            {
                if (Singleton<PlayerInfo>.Instance.CommunityType == 0)
                {
                    m_communityImage.sprite = ResourceLoader.LoadAsset<Sprite>("MobirumIcon");
                }
                else if (Singleton<PlayerInfo>.Instance.CommunityType == 1)
                {
                    m_communityImage.sprite = ResourceLoader.LoadAsset<Sprite>("NaverCafeIcon");
                }
                
                else
                {
                    m_communityImage.sprite = null;
                }
                m_isFirstLoad = false;
            }
        }

		#endregion

		private void RefreshStoveEventButtonObject()
		{
			m_stoveEventButtonObject.SetActive(false);
		}

		private void RefreshVillageNotiveMenuUI()
		{
			m_villageNoticeMenuUI.SetActive (!m_isVisitMode);
		}

		private void RefreshGooglePlayGameServiceMenuUI()
		{
			m_gameCenterUI.SetActive(false);
            m_googlePlayGameServiceMenuUI.SetActive(false);
		}
	}
}
