/*
 * Checks that a dungeon request can go ahead and then sends the matching start request to the
 * server. ReqBattleStart looks up the dungeon first. If auto-restart is active, it blocks decks
 * that hold a friend and blocks a full equipment inventory, then opens a settings popup whose
 * callback applies the choices and continues. Otherwise it goes straight to the deck checks in
 * TryReqBattleStart. RequestEnterDungeon then builds a normal, guild or arena request chosen by
 * BattleInfo.BattleMode. Deck type, battle mode and auto-restart state are all read from the
 * shared BattleInfo singleton at each step rather than passed along.
 */
using UnityEngine;
using Protocol;
using GameLogic;

namespace ProjectRpg
{
	/// <summary>
	/// Battle starter.
	/// </summary>
	public static class BattleStarter
	{
		/// <summary>
		/// 던전 입장 요청
		/// </summary>
		public static void ReqBattleStart (DungeonID dungeonID)
		{
			// The lookup runs before the None check, but a missing entry and DungeonID.None both
			// end the same way: an error is logged and nothing is sent.
			var dungeonData = Singleton<GameData>.Instance.GetDungeonData (dungeonID);
			if(dungeonData == null || dungeonID == DungeonID.None) 
			{
				DalnoTix.LogError("error event battle start : invalid dungeon : " + dungeonID, true);
				return;
			}

			// Auto-restart adds two blocking conditions before the settings popup is shown.
			if (Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive)
			{	//자동전투중일때
				var deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
				if (deckInfo == null)
				{
					DalnoTix.LogError("not found deck info : " + Singleton<BattleInfo>.Instance.DeckType, true);
					return;
				}

				// A deck that includes a friend cannot auto-restart, so the player only sees an
				// alert and no battle starts.
				if (deckInfo.IsExistFriend)
				{	//자동전투 탈수 없는 조건.
					UIManager.Instance.OpenSystemDialog (Singleton<GameData>.Instance.GetString (StringID.UiAutoBattleStopFriendAlertPopUpDesc));
					return;
				}
				else if (Singleton<EquipmentController>.Instance.IsFull)
				{	//장비창이 꽉차면 자동 전투를 이용할수 없습니다. 
					// In auto-restart mode a full inventory stops the start outright, whereas the
					// non-auto path in TryReqBattleStart asks for confirmation and lets the player
					// continue.
					UIManager.Instance.OpenSystemDialog (Singleton<GameData>.Instance.GetString (StringID.UiAutoBattleNotPlayFullEquipAlertPopUpDesc));
					return;
				}

				//자동전투 전투 시작
				var ui = UIManager.Instance.LoadUI<StartBattleAutoRestartPopupUI>();
				// If the popup fails to load, the method returns quietly and no request is made.
				if (ui != null)
				{
					// The popup later calls TryReqBattleStartWithAutoRestart with the dungeon and
					// the player's sell and stop settings.
					ui.SetupUI(dungeonID, TryReqBattleStartWithAutoRestart);
				}
			}
			else
			{	//자동전투중이 아닐때
				TryReqBattleStart(dungeonID);
			}
		}

		/// <summary>
		/// 자동전투중 전투시작. 
		/// </summary>
		public static void ReqBattleStartForAutoRestart()
		{
			// Restarts using the dungeon stored in BattleInfo and skips the friend and inventory
			// checks that ReqBattleStart makes.
			TryReqBattleStart(Singleton<BattleInfo>.Instance.DungeonID);
		}

		static void TryReqBattleStartWithAutoRestart(DungeonID dungeonID, bool isEquipmentAutoSell, bool isStopWhenMaxLevel, BattleAutoRestart.AutoSellEnum autoSellEnum)
		{
			// Stores the popup's choices on the shared auto-restart state before the deck checks
			// and the request are made.
			Singleton<BattleInfo>.Instance.BattleAutoRestart.SetupInfo(isEquipmentAutoSell, isStopWhenMaxLevel, autoSellEnum);	//자동전투 적용

			TryReqBattleStart(dungeonID);
		}

		static void TryReqBattleStart(DungeonID dungeonID)
		{
			// The deck is checked again here because ReqBattleStartForAutoRestart arrives without
			// going through ReqBattleStart.
			var deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
			if (deckInfo == null)
			{
				DalnoTix.LogError("not found deck info : " + Singleton<BattleInfo>.Instance.DeckType, true);
				return;
			}

			//내 영웅 체크
			if (deckInfo.IsEmpty())
			{
				UIManager.Instance.OpenSystemDialog (Singleton<GameData>.Instance.GetString (StringID.UiAlertPopupBattleSlotEmpty) );
				return;
			}

			// A deck that has slots filled but no hero of the player's own is still rejected.
			if (!deckInfo.IsExistUserHero())
			{
				UIManager.Instance.OpenSystemDialog (Singleton<GameData>.Instance.GetString (StringID.UiAlertMyHeroEmpty) );
				return;
			}

			//전투 시작
			if (Singleton<EquipmentController>.Instance.IsFull && !Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive)
			{	//자동전투가 아닌 경우만
				UIManager.Instance.OpenSystemDialog (Singleton<GameData>.Instance.GetString (StringID.UiAlertPopupEquipmentMaxKeepCanProgress),
				                                     () =>
				                                     {
														// DeckType is read when the dialog is confirmed, not
														// when it was opened.
														RequestEnterDungeon(dungeonID, Singleton<BattleInfo>.Instance.DeckType);
				                                     });
			}
			else
			{
				RequestEnterDungeon(dungeonID, Singleton<BattleInfo>.Instance.DeckType);
			}
		}

		/// <summary>
		/// 던전 입장요청.
		/// </summary>
		static void RequestEnterDungeon (DungeonID dungeonID, DeckType deckType)
		{
			// These guards are repeated because this method is also reached from the deferred
			// dialog callback, after state may have changed.
			if (dungeonID == DungeonID.None)
			{
				return;
			}
			var deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(deckType);
			if (deckInfo == null || deckInfo.IsEmpty())
			{
				return;
			}
			// The start sound plays before the mode switch, so it also plays when BattleMode
			// matches none of the three cases and no request is sent.
			SoundManager.PlaySFX("SE_Common_Battle_Start");
			switch(Singleton<BattleInfo>.Instance.BattleMode)
			{
			case BattleMode.Normal:
			{
				// Owner and secret dungeon id stay 0 unless the current deck type is Secret.
				long dungeonOwnerUid = 0;
				int secretDungeonId = 0;
				if(Singleton<BattleInfo>.Instance.DeckType == DeckType.Secret)
				{
					dungeonOwnerUid = Singleton<BattleInfo>.Instance.DungeonOwnerUid;
					secretDungeonId = Singleton<BattleInfo>.Instance.SecretDungeonId;
				}

				bool isAutoRestart = Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive;
                // IsAutoRepeat reflects the auto-restart flag at this moment, and BattleSpeed
                // sends the option's time-scale index as an int.
                Singleton<GameRequest>.Instance.EnterDungeon(new Protocol.PkReqEnterDungeon()
				                                             {
					DungeonId = (int)dungeonID
					,	DeckInfo = deckInfo.ExportPkDeckInfo()
					,	FriendUid = deckInfo.FriendId
					,	DungeonOwnerUid = dungeonOwnerUid	//비밀던전에서만 사용
					,	IsAutoBattle = Singleton<BattleInfo>.Instance.GetAutoModeState(dungeonID)
					,	IsAutoRepeat = isAutoRestart
					,	BattleSpeed = (int)Singleton<GameOptionInfo>.Instance.BattleTimeScaleIndex
					,	SecretDungeonId = secretDungeonId
                                             });
			}
				break;
			case BattleMode.GuildDungeon: // 소환사 길드 진행 중
			{
				// For guild dungeons the deck's FriendId is sent as the member taken along.
				Singleton<GameRequest>.Instance.StartGuildDungeon(new Protocol.PkReqStartGuildDungeon()
				                                                  {
					DungeonId = (int)dungeonID
					,	DeckInfo = deckInfo.ExportPkDeckInfo()
					,	TakeMemberUId = deckInfo.FriendId
				                                                  });
			}
				break;
			case BattleMode.Arena:
			{
				// The arena match type and the defender and enemy ids come from the arena info
				// stored on BattleInfo.
				var arenaMatchInfo = Singleton<BattleInfo>.Instance.GetArenaBattleInfo();
				Singleton<GameRequest>.Instance.StartArenaMatch(new Protocol.PkReqStartArenaMatch()
				                                                {
					ArenaMatchType = arenaMatchInfo.ArenaMatchType,
					DefenceUid = arenaMatchInfo.DefenceUid,
					EnemyUid = arenaMatchInfo.EnemyUid,
					DeckInfo = deckInfo.ExportPkDeckInfo()
				                                                });
			}
				break;
			}
		}

	}
}
