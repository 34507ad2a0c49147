/*
 * Drives account start-up: register, log in, fetch player info, then signal that the village can
 * be entered. Requests go through GameRequest, and the matching OnRes* methods must be called with
 * the responses. A successful login or registration triggers ReqGetPlayerInfo. A successful
 * player-info response seeds every game manager and raises OnActionReadyToGoVillage. Paired flags
 * per flow stop duplicate requests while one is in flight and ignore responses after the first
 * success.
 */
using Protocol;
using System;
using UnityEngine;

namespace ProjectRpg
{
	public class AccountController
	{
		/// <summary>
		/// These are plain multicast events raised synchronously from the methods below.
		/// Subscribers added after a step has run do not see it replayed.
		/// </summary>
		public event Action OnActionReadyToGoVillage;
		public event Action OnActionEventNoExistPlayerInfo;
		public event Action OnActionReqLogin;
		public event Action<PkResRegisterPlayer> OnActionResRegisterPlayer;
		public event Action OnActionReqGetPlayerInfo;

		/// <summary>
		/// The AlreadyGet flags latch on the first successful response and are never reset in this
		/// class. The Wait flags block duplicate sends while a request is outstanding.
		/// </summary>
		private bool m_isAlreadyGetOnResRegisterPlayer = false;
		private bool m_isWaitResregisterPkt = false;

		private bool m_isAlreadyGetOnResLogin = false;
		private bool m_isWaitResLoginPkt = false;

		public bool ReqRegisterPlayer(string nickname)
		{
			if (false == m_isWaitResregisterPkt)
			{
				// The wait flag takes RegisterPlayer's return value. If the request was not sent,
				// the flag stays false and the caller may try again. The method returns false both
				// for that case and when a registration is already pending.
				m_isWaitResregisterPkt = Singleton<GameRequest>.Instance.RegisterPlayer(new PkReqRegisterPlayer
				{
					Nickname = nickname,
					PhoneModel = SystemInfo.deviceModel,
					Memory = SystemInfo.systemMemorySize,
					Graphic = Singleton<GameOptionInfo>.Instance.GraphicQuality
				}, true);
				return m_isWaitResregisterPkt;
			}
			return false;
		}

		public void ReqLogin()
		{
			// Both the account ID and the key must be non-empty. The log shows the ID but only
			// whether the key is set, never the key itself.
			if (string.IsNullOrEmpty(Singleton<PlayerInfo>.Instance.AccountID) || string.IsNullOrEmpty(Singleton<PlayerInfo>.Instance.AccountKey))
			{
				DalnoTix.LogError(string.Format("failed req login : id({0}), key({1})", Singleton<PlayerInfo>.Instance.AccountID, string.IsNullOrEmpty(Singleton<PlayerInfo>.Instance.AccountKey) ? "empty" : "set"), true);
				return;
			}

			// This skips the call while a login is pending or after a login already succeeded, so
			// repeated taps cannot send a second login.
			if (m_isWaitResLoginPkt || m_isAlreadyGetOnResLogin)
				return;

			Singleton<GameRequest>.Instance.Login(new PkReqLogin()
			{
				Id = Singleton<PlayerInfo>.Instance.AccountID,
				AccountKey = Singleton<PlayerInfo>.Instance.AccountKey,
				Market = Singleton<PlayerInfo>.Instance.MarketType,
				Type = AccountType.AccountType_Local
				
			});

			if (OnActionReqLogin != null)
			{
				OnActionReqLogin();
			}
			// The pending flag is set only after the request is issued and OnActionReqLogin has
			// been raised.
			m_isWaitResLoginPkt = true;
		}

		/// <summary>
		/// Shared by the login and registration success paths. The response is handled by
		/// OnResPlayerInfo.
		/// </summary>
		private void ReqGetPlayerInfo()
		{
			Singleton<GameRequest>.Instance.GetPlayerInfo(new PkReqPlayerInfo()
			{
				UUID = UUID.Get(),
				PhoneModel = SystemInfo.deviceModel,
				Memory = SystemInfo.systemMemorySize,
				Graphic = Singleton<GameOptionInfo>.Instance.GraphicQuality
			});
			if (OnActionReqGetPlayerInfo != null)
			{
				OnActionReqGetPlayerInfo();
			}
		}
		public void OnResLogin(PkResLogin pkResLogin)
		{
			// The pending flag is cleared before the latch check, so even an ignored duplicate
			// response leaves the controller able to accept input.
			m_isWaitResLoginPkt = false;

			// After one successful login, any later login response is dropped without side
			// effects.
			if (m_isAlreadyGetOnResLogin)
				return;

			if (pkResLogin.Result == PacketResultCode.Success)
			{
				DalnoTix.Log(string.Format("success uid: {0}", pkResLogin.Uid));
				ReqGetPlayerInfo();
				m_isAlreadyGetOnResLogin = true;
			}
			else
			{
				DalnoTix.LogError("failed login : " + pkResLogin.Result, true);

				switch (pkResLogin.Result)
				{
					// A withdrawn account gets only a quit callback, because restarting would lead
					// back to the same rejected login.
					case PacketResultCode.WithdrawalAccount:
						{
							string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertLoginError);
							string restartText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertLoginErrorGameRestart);
							string errorText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertErrorCode);

							// The text reads alert, restart notice and "[label:Result]", with the
							// enum name of the result code filling the last slot.
							UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}\n{1}\n[{2}:{3}]", alertText, restartText, errorText, pkResLogin.Result),
								() =>
								{									
									SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.Quit);
								});
						}
						break;
					default:
						{
							string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertLoginError);
							string restartText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageRestartGame);
							string errorText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertErrorCode);

							UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}\n{1}\n[{2}:{3}]", alertText, restartText, errorText, pkResLogin.Result),
							() =>
							{
								SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
							},
							() =>
							{
								SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.Quit);
							});
						}
						break;
				}
			}
		}
		public void OnResRegisterPlayer(PkResRegisterPlayer pkResRegisterPlayer)
		{
			m_isWaitResregisterPkt = false;

			if (pkResRegisterPlayer.Result == PacketResultCode.Success)
			{
				#region Publish 
				//첫 가입자 정보 머지테이블 으로 취합
				Firebase.Analytics.FirebaseAnalytics.LogEvent("NEW_USER_SIGN_UP", new Firebase.Analytics.Parameter[] {
						new Firebase.Analytics.Parameter("UID", pkResRegisterPlayer.PlayerUid)
					});
				#endregion

				// On success, option defaults are reset for the new player before player info is
				// requested.
				Singleton<GameOptionInfo>.Instance.SetDefaultOptionInfo();
				ReqGetPlayerInfo();
			}
			// Subscribers hear about failed registrations too, so the UI can react, for example to
			// a rejected nickname. Once a registration has succeeded, the event is no longer
			// raised.
			if (OnActionResRegisterPlayer != null && m_isAlreadyGetOnResRegisterPlayer == false)
			{
				OnActionResRegisterPlayer(pkResRegisterPlayer);
			}
			// The latch is set after raising the event, so the first successful response still
			// reaches subscribers.
			if (pkResRegisterPlayer.Result == PacketResultCode.Success)
			{
				m_isAlreadyGetOnResRegisterPlayer = true;
			}
		}

		public void OnResPlayerInfo(PkResPlayerInfo pkResPlayerInfo)
		{
			// Success pushes the response into each manager in sequence before raising the ready
			// event.
			if (pkResPlayerInfo.Result == PacketResultCode.Success)
			{
				Singleton<PlayerInfo>.Instance.SetPlayerInfo(pkResPlayerInfo.Nickname, pkResPlayerInfo.PlayerInfo, pkResPlayerInfo.UserClass, pkResPlayerInfo.CreateTime, pkResPlayerInfo.ServerTime, pkResPlayerInfo.BaseUtcOffset, pkResPlayerInfo.ReviewState, pkResPlayerInfo.NoticeSeq, pkResPlayerInfo.CommunityType, pkResPlayerInfo.PlayerUid);
				Singleton<PlayerInfo>.Instance.SetPlayerAttendanceInfo(pkResPlayerInfo.AttendanceDay, pkResPlayerInfo.IsRecvAttendanceReward, pkResPlayerInfo.NewUserAttendanceDay, pkResPlayerInfo.IsRecvNewUserAttendanceReward, pkResPlayerInfo.IsUseNewUserAttendance);
				Singleton<PlayerInfo>.Instance.WorldClearRewardMgr.SetupReceivedRewardIds(pkResPlayerInfo.WorldClearRewardIdList);

				Singleton<ItemInventory>.Instance.Initialize(pkResPlayerInfo.ItemList);
				Singleton<EquipmentController>.Instance.Initialize(pkResPlayerInfo.EquipItemList);
				Singleton<GameCharacterManager>.Instance.Initialize(
					pkResPlayerInfo.CharacterList, 
					pkResPlayerInfo.DeckList,
					pkResPlayerInfo.CharacterSlotNum, 
					pkResPlayerInfo.RepresentativeCharacterUid, 
					pkResPlayerInfo.GuildRepresentativeCharacterUid,
					pkResPlayerInfo.StorageCharacterList,
					pkResPlayerInfo.CharacterStorageSlotNum);
				Singleton<SummonedCreatureManager>.Instance.Initialize(pkResPlayerInfo.SummonedCreatureInfoList);                
                // The raw int IDs from the packet are cast to ScenarioID and DungeonID, both for
                // game state and for the Firebase Analytics user properties.
                Singleton<ScenarioManager>.Instance.SetCurrentScenarioID((ScenarioID)pkResPlayerInfo.ScenarioId, false);
                Firebase.Analytics.FirebaseAnalytics.SetUserProperty("SCENARIO_ID", Singleton<PlatformManager>.Instance.eglsManager.GetScenarioIdDesc((ScenarioID)pkResPlayerInfo.ScenarioId));
                Singleton<ScenarioManager>.Instance.SetupCompletedContentTutorials(pkResPlayerInfo.EndContentTutorialIdList);

                Singleton<WorldInfoManager>.Instance.ScenarioWorld.SetLastClearDungeon(pkResPlayerInfo.LastClearDungeon);
                Firebase.Analytics.FirebaseAnalytics.SetUserProperty("LAST_CLEAR_DUNGEON", ((DungeonID)pkResPlayerInfo.LastClearDungeon).ToString());
                Singleton<WorldInfoManager>.Instance.ScenarioWorld.SetDungeonClearRankList(pkResPlayerInfo.DungeonClearRankIdList, pkResPlayerInfo.DungeonClearRankList);
                Singleton<WorldInfoManager>.Instance.DimensionWorld.SetLastClearDayOfWeekDungeons(pkResPlayerInfo.LastClearDayOfWeekDungeonIdList);
                Singleton<WorldInfoManager>.Instance.DimensionWorld.SetLastClearDevilWorlds(pkResPlayerInfo.DevilDungeonList);
				Singleton<WorldInfoManager>.Instance.HellGateWorld.SetLastClearHellgateDungeon(pkResPlayerInfo.LastHellGateDungeonId);
                Firebase.Analytics.FirebaseAnalytics.SetUserProperty("LAST_CLEAR_HELLDUNGEON", ((DungeonID)pkResPlayerInfo.LastHellGateDungeonId).ToString());
                Singleton<WorldInfoManager>.Instance.SetOpenEventDungeonInfoList(pkResPlayerInfo.EventDungeonList);
				// Runs after the hell-gate dungeon and the event dungeon list from this response
				// have been stored.
				Singleton<WorldInfoManager>.Instance.CheckHellGateWorldState();
                
                Singleton<VillageInfoManager>.Instance.SetupBuildingInfos(pkResPlayerInfo.BuildingInfoList);
				Singleton<VillageInfoManager>.Instance.SetupTechniqueInfos(pkResPlayerInfo.TechniqueInfoList);

				Singleton<TrainingCenterManager>.Instance.Initialize(pkResPlayerInfo.TrainingSlotInfoList);
				Singleton<QuestController>.Instance.Initialize(pkResPlayerInfo.QuestList, pkResPlayerInfo.EventMissionList, pkResPlayerInfo.ActivationDay, pkResPlayerInfo.ActivationWeekIndex);
				
				Singleton<MailController>.Instance.Initialize(pkResPlayerInfo.MailNum);
				Singleton<FriendManager>.Instance.Initialize(pkResPlayerInfo.FriendRequestNum);
				Singleton<GoldenCartManager>.Instance.Initialize(pkResPlayerInfo.IsGoldenCartRefresh);
				Singleton<GuildManager>.Instance.Initialize(pkResPlayerInfo.GuildKey, pkResPlayerInfo.GuildNotice,
					pkResPlayerInfo.GuildUid, pkResPlayerInfo.GuildRejoinRemainTime, pkResPlayerInfo.GuildCreateRemainTime,
					pkResPlayerInfo.GuildJoinRequestNum, pkResPlayerInfo.CompleteGuildMissionNum, pkResPlayerInfo.GuildDungeonWeeklyResultInfo);
				
				Singleton<WishSpringManager>.Instance.Initialize();
				
				Singleton<GameEventManager>.Instance.Initialize(pkResPlayerInfo.BuffItemList, pkResPlayerInfo.EventInfoList, pkResPlayerInfo.ServerEventInfoList);

				Singleton<ArenaInfoManager>.Instance.Initialize(pkResPlayerInfo.ArenaRewardInfo, pkResPlayerInfo.LastArenaDefenceUid, pkResPlayerInfo.ArenaDataIndex);
                Singleton<PlatformManager>.Instance.InvokeRequestGetMarketItemList();

                // Fires OnActionReadyToGoVillage once every manager above has been initialized
                // from this response.
                OnSuccessStoveSetCharacter();
                // Requested after the ready event has already been raised, so its reply arrives
                // once village entry is under way.
                Singleton<GameRequest>.Instance.GetPurchaseNumber();
            }
			else if (pkResPlayerInfo.Result == PacketResultCode.NoData)
			{
				// NoData is passed to subscribers rather than shown as an error, which leaves it
				// to them to handle a player with no stored data.
				if (OnActionEventNoExistPlayerInfo != null)
				{
					OnActionEventNoExistPlayerInfo();
				}
			}
			else
			{
				// Any other result is fatal for start-up and offers restart or quit, with the same
				// message layout as a failed login.
				DalnoTix.LogError("failed get player info : " + pkResPlayerInfo.Result, true);

				string alertText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertLoginError);
				string restartText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageRestartGame);
				string errorText = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertErrorCode);

				UIManager.Instance.OpenSystemErrorDialog(string.Format("{0}\n{1}\n[{2}:{3}]", alertText, restartText, errorText, pkResPlayerInfo.Result),
							() =>
							{
								SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.OnlyRestart);
							},
							() =>
							{
								SystemErrorHandler.RestartGame(SystemErrorHandler.RestartMode.Quit);
							});
			}

		}


		/// <summary>
		/// 스토브에서 로그인 성공한 후 캐릭터 ID 설정까지 완료되면 호출된다.
		/// </summary>
		public void OnSuccessStoveSetCharacter()
		{
			DalnoTix.Log("OnSuccessStoveSetCharacter");
			// Has no guard, so each call raises the event again. This method is public and can
			// also be called from outside the player-info flow.
			if (OnActionReadyToGoVillage != null)
			{
				OnActionReadyToGoVillage();
			}
		}
	}
}
