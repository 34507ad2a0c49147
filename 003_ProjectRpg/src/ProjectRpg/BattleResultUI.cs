/*
 * Shows the end-of-battle result screen for dungeon, guild dungeon, arena and arena-replay
 * battles, and moves the player through its stages before raising the events a controller uses to
 * leave, retry or continue. Each Open method first calls CommonSetupUI to clear per-result state,
 * then sets the dungeon and world type, and only then fills the title, the signboard and the
 * sub-panels that fit that kind of battle. Taps go through OnClickUI, which advances one stage per
 * tap and ends in SetDecideState; that shows the decision panel and raises OnActionFinishReward.
 * While battle auto-restart is active, Update walks the same stages on timers through the
 * AutoRestartState machine and finally requests the next battle. The button handlers only forward
 * to the public events, and all of those events are cleared when the UI closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using Protocol;
using DG.Tweening;

namespace ProjectRpg
{
    /// <summary>
    /// Owns the sub-panels of the result screen and the per-result state they share. The world type
    /// must be set before the title and signboard are filled, because both branch on it.
    /// </summary>
    public class BattleResultUI : ManagedUI
    {
		/// <summary>
		/// The argument is true for accept and false for decline. The back button raises it with
		/// false while the resurrection panel is open.
		/// </summary>
		public event Action<bool> OnActionClickResurrectionButton;
        public event Action OnActionClickGoToVillageButton;
        public event Action OnActionClickGoToWorldMapButton;
        public event Action OnActionClickItemButton;
        public event Action OnActionClickRetryButton;
        public event Action OnActionClickNextStageButton;
        public event Action OnActionClickStopButton;
        /// <summary>
        /// Raised at the end of SetDecideState, once every reward stage has been shown or skipped.
        /// </summary>
        public event Action OnActionFinishReward;
        public event Action OnActionClickGrowthHeroButton;
        public event Action OnActionClickSummonHeroButton;
        public event Action OnActionClickEquipButton;
        public event Action OnActionClickStrengthenEquipButton;
        /// <summary>
        /// Carries the replay panel's EnemyUid and then its DefenceUid. It is raised only when the
        /// replay panel is active and allows revenge.
        /// </summary>
        public event Action<long, long> OnActionClickArenaRevengeButton;
        /// <summary>
        /// Raised through OnInvokeFinishedArenaResult, which OpenArenaResultUI hands to the arena
        /// result panel as its completion callback.
        /// </summary>
        public event Action OnActionFinishedArenaResult;
        
        [Serializable]
        public class ResultSignboard
		{
			[SerializeField]
			private GameObject m_victoryMark;
			
            [SerializeField]
			private GameObject m_defeatMark;
			
            [SerializeField]
			private GameObject m_drawMark;

            [SerializeField]
            private GameObject m_resultMark;
			
			/// <summary>
			/// Music is chosen by the result alone: a Win plays the victory track, while Defeat and
			/// Draw both play the defeat track. Guild dungeons hide all three outcome marks and
			/// show only the neutral result mark, so the result value changes nothing visible there
			/// except the music.
			/// </summary>
			public void SetResultSignboard(WorldType worldType, BattleInfo.BattleResultType result)
			{
				SoundManager.PlayConnection(result == BattleInfo.BattleResultType.Win ? SoundNames.Bgm.Victory : SoundNames.Bgm.Defeat, false);
				if (worldType == WorldType.GuildDungeon)
				{
					m_victoryMark.SetActive(false);
					m_defeatMark.SetActive(false);
					m_drawMark.SetActive(false);
					m_resultMark.SetActive(true);
				}
				else
				{
					m_victoryMark.SetActive(result == BattleInfo.BattleResultType.Win);
					m_defeatMark.SetActive(result == BattleInfo.BattleResultType.Defeat);
					m_drawMark.SetActive(result == BattleInfo.BattleResultType.Draw);
					m_resultMark.SetActive(false);
				}
			}
		}

        [Serializable]
        public class ClearTimeUI
        {
            [SerializeField]
            private GameObject m_rootObject;

            [SerializeField]
            private GameObject m_newBestRecordMark;

            [SerializeField]
            private Text m_clearTimeText;

            [SerializeField]
            private GameObject m_bestRecordRootObject;

            [SerializeField]
            private Text m_bestRecordText;

            /// <summary>
            /// Reads the root's own active flag, so it reflects the last SetActive call even when a
            /// parent is hidden.
            /// </summary>
            public bool IsActive { get { return m_rootObject.activeSelf; } }

            /// <summary>
            /// Only the new-record mark is reset here. The texts are overwritten on every setup.
            /// </summary>
            public void Reset()
            {
                m_newBestRecordMark.SetActive(false);
            }

            public void SetActive(bool isActive)
            {
                m_rootObject.SetActive(isActive);
            }

            /// <summary>
            /// The best-record row is shown only for Scenario, DayOfWeek and Devil worlds. For
            /// example, an Arena call hides it, so only the clear time text is written.
            /// </summary>
            public void SetupUI(WorldType worldType, bool isNewBestRecord, TimeSpan clearTime, TimeSpan bestTime)
            {
                m_bestRecordRootObject.SetActive(worldType == WorldType.Scenario || worldType == WorldType.DayOfWeek || worldType == WorldType.Devil);
                SetupUI(isNewBestRecord, clearTime, bestTime);
            }

            /// <summary>
            /// The trial variant always shows the best-record row.
            /// </summary>
            public void TrialSetupUI(bool isNewBestRecord, TimeSpan clearTime, TimeSpan bestTime)
            {
                m_bestRecordRootObject.SetActive(true);
                SetupUI(isNewBestRecord, clearTime, bestTime);
            }

            /// <summary>
            /// The best-record row must already be shown or hidden before this runs, because its
            /// text is written only when the row is active.
            /// </summary>
            private void SetupUI(bool isNewBestRecord, TimeSpan clearTime, TimeSpan bestTime)
            {
                m_newBestRecordMark.SetActive(isNewBestRecord);
                m_clearTimeText.text = GameData.Instance.GetDungeonClearTimeString(clearTime);

                if (m_bestRecordRootObject.activeSelf)
                     m_bestRecordText.text = GameData.Instance.GetDungeonClearTimeString(bestTime);
            }
        }

        [SerializeField]
		private GameObject m_commonResult;

		[SerializeField]
		private ResultSignboard m_resultSignboard;

        [SerializeField]
        private BattleResultRankUI m_battleResultRankUI;

        [SerializeField]
        private Text m_battleNameText;

        [SerializeField]
        private BattleResultResurrectionUI m_resurrectionUI;

        [SerializeField]
        private BattleResultRewardUI m_battleResultRewardUI;

        [SerializeField]
        private ClearTimeUI m_clearTimeUI;

        [SerializeField]
        private ClearTimeUI m_trialClearTimeUI;

        [SerializeField]
        private DungeonResultUI m_dungeonResultUI;

        [SerializeField]
        private GuildDungeonResultUI m_guildDungeonResultUI;

        [SerializeField]
        private ArenaResultUI m_arenaResultUI;

        [SerializeField]
        private BattleResultArenaReplayUI m_arenaReplayResultUI;

        [SerializeField]
        private BattleResultRewardItemUI m_rewardItemUI;

        [SerializeField]
        private GameObject m_uiTouch;

        [SerializeField]
        private GameObject m_rewardItemBox;

        [SerializeField]
        private BattleFailGuideUI m_battleFailGuideUI;

        [SerializeField]
        private GameObject m_blockTouchForAutoRestart;

        [SerializeField]
        private Button m_stopAutoRestartButton;

        [SerializeField]
        private GameObject m_levelUpUiPrefab;

        [SerializeField]
        private GameObject m_summonNoticeUiPrefab;

        [SerializeField]
        private GameObject m_worldClearRewardNoticeUiPrefab;

        [SerializeField]
        private GameObject m_popupParentObject;

        /// <summary>
        /// Holds only the child tweens that play a single loop. It is filled in MakeOpenTweener and
        /// stays null when no tween was found, and CheckResultTweenFinish treats null as finished.
        /// </summary>
        private DOTweenAnimation[] m_resultTweens;

        /// <summary>
        /// The tween visual managers found under the common result root. SetActiveTweenManager
        /// toggles them together with the base managers.
        /// </summary>
        private DOTweenVisualManager[] m_resultDoTweenVisualManagers;

        /// <summary>
        /// Read back by TryOpenWorldClearRewardNoticeUI to find the world and level shown in the
        /// notice.
        /// </summary>
        private DungeonID m_dungeonID;
        /// <summary>
        /// Set by every Open method before SetDungeonName and SetBattleResult, which both switch on
        /// it. CommonSetupUI does not reset it.
        /// </summary>
        private WorldType m_worldType;
        /// <summary>
        /// Defaults to Defeat on reset. SetDecideState reads it to decide whether to offer the fail
        /// guide.
        /// </summary>
        private BattleInfo.BattleResultType m_battleResult;
        /// <summary>
        /// Set only by OpenCommonResultUI. While it is true, the auto-restart update waits for the
        /// level-up popup to close.
        /// </summary>
        private bool m_isLevelUp;
        /// <summary>
        /// Set by the dungeon and guild dungeon openers when there is a clear reward or a positive
        /// guild shop point amount. It gates the reward item panel stage.
        /// </summary>
        private bool m_hasReward;
        /// <summary>
        /// Non-zero means a summon notice is still pending. It is cleared as soon as the notice
        /// opens, so the notice shows only once.
        /// </summary>
        private int m_smonRewardId;
        /// <summary>
        /// Non-null means a world clear reward notice is still pending. It is cleared when the
        /// notice opens.
        /// </summary>
        private WorldClearRewardData m_worldClearRewardData;
        private bool m_isBestClearTime;
        /// <summary>
        /// A countdown in seconds, reduced by the frame time in the auto-restart update. No step
        /// runs until it reaches zero or below.
        /// </summary>
        private float m_autoRestartProcessDelayTime;
        /// <summary>
        /// True while the stop-auto-restart confirmation dialog is open, which freezes the
        /// auto-restart update.
        /// </summary>
        private bool m_autoRestartProcessPause;
        private AutoRestartState m_autoRestartState;
        
        /// <summary>
        /// Initializes each sub-panel once, then clears the per-result state so the first Open call
        /// starts from defaults.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

			m_battleResultRankUI.Initialize();
            m_resurrectionUI.Initialize();
            m_battleResultRewardUI.Initialize();
            m_dungeonResultUI.Initialize();
            m_guildDungeonResultUI.Initialize();
            m_arenaResultUI.Initialize();
            m_arenaReplayResultUI.Initialize();
            m_rewardItemUI.Initialize();
            m_battleFailGuideUI.Initialize();

            m_clearTimeUI.Reset();
            m_trialClearTimeUI.Reset();

            CommonSetupUI();
        }

        public override void OnHideModelAndSfxInUI()
        {
            m_rewardItemUI.OnHideModelAndSfxInUI();
        }

        public override void OnUnHideModelAndSfxInUI()
        {
            m_rewardItemUI.OnUnHideModelAndSfxInUI();
        }


        /// <summary>
        /// Shows a defeat screen with only the resurrection panel and no rewards or clear time. The
        /// full-screen tap catcher is hidden, so input goes to the resurrection buttons.
        /// </summary>
        public void OpenDefeatResurrectionUI(DungeonID dungeonID)
        {
            CommonSetupUI();

            m_dungeonID = dungeonID;
            // The world type is looked up directly from the dungeon here. The other dungeon
            // openers read it through the world data instead.
            m_worldType = GameData.Instance.GetWorldType(dungeonID);

            SetDungeonName(dungeonID);
            SetBattleResult(BattleInfo.BattleResultType.Defeat);

            m_battleResultRewardUI.SetActive(false);

            m_clearTimeUI.SetActive(false);
            m_trialClearTimeUI.SetActive(false);
            m_dungeonResultUI.SetActive(false);
            m_arenaResultUI.SetActive(false);
            m_arenaReplayResultUI.SetActive(false);
            m_uiTouch.SetActive(false);

            m_resurrectionUI.OpenUI();

            // Auto-restart carries on after this defeat only in Secret worlds, where it waits 6.5
            // seconds before the update starts acting. In any other world it is reset and the
            // player is told why.
            if (BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                if (m_worldType == WorldType.Secret)
                {
                    m_blockTouchForAutoRestart.SetActive(true);

                    m_autoRestartState = AutoRestartState.WaitProcess;
                    m_autoRestartProcessDelayTime = 6.5f;
                }
                else
                {
                    BattleInfo.Instance.BattleAutoRestart.Reset();
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAutoBattleStopDungeonFailAlertPopUpDesc));
                }
            }
        }

        /// <summary>
        /// Fills the normal dungeon result screen from the server's leave-dungeon response. This
        /// covers the rank, the gold/AP/cash/exp rewards, the clear time, the level-up popup, the
        /// pending notices and the reward item panel.
        /// </summary>
        public void OpenCommonResultUI(DungeonID dungeonID, BattleInfo.BattleResultType result, PkResLeaveDungeon pkResLeaveDungeon, TimeSpan clearTime)
        {
            CommonSetupUI();

            var dungeonData = GameData.Instance.GetDungeonData(dungeonID);
            var worldData = GameData.Instance.GetWorldData(dungeonData.WorldID);

            m_dungeonID = dungeonID;
            m_worldType = worldData.WorldType;

            SetDungeonName(dungeonID);
            SetBattleResult(result);

            var isWin = result == BattleInfo.BattleResultType.Win;

			m_battleResultRankUI.SetupUI(m_worldType, isWin, dungeonID);
            
            m_battleResultRewardUI.SetupUI(
                pkResLeaveDungeon.RewardGold,
                pkResLeaveDungeon.RewardAp,
                pkResLeaveDungeon.RewardCash,
                pkResLeaveDungeon.RewardCharacterExp,
                pkResLeaveDungeon.CharacterUpdateInfoList,
                pkResLeaveDungeon.RewardPlayerExp,
                pkResLeaveDungeon.RewardResultInfo);

            // Trial worlds use their own clear-time panel. Either panel is shown only on a win and
            // is filled only if it became active.
            m_clearTimeUI.SetActive(m_worldType != WorldType.Trial && isWin);
            if (m_clearTimeUI.IsActive)
                m_clearTimeUI.SetupUI(m_worldType, pkResLeaveDungeon.IsBestClearTime, clearTime, pkResLeaveDungeon.BestClearTime);

            m_trialClearTimeUI.SetActive(m_worldType == WorldType.Trial && isWin);
            if (m_trialClearTimeUI.IsActive)
            {
                m_trialClearTimeUI.TrialSetupUI(pkResLeaveDungeon.IsBestClearTime, clearTime, pkResLeaveDungeon.BestClearTime);

                // A new trial best also opens a system dialog on top of the result.
                if (pkResLeaveDungeon.IsBestClearTime)
                {
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupBestPlayerPopup));
                }
            }

            // Sets up the decision panel now, telling it whether the player will be sent to the
            // village, although that panel is shown only later by SetDecideState.
            m_dungeonResultUI.SetupUI(CheckForcedGotoVillage());

            m_resurrectionUI.SetActive(false);
            m_arenaResultUI.SetActive(false);
            m_arenaReplayResultUI.SetActive(false);

            // A level-up is detected by comparing the current player level with the level in the
            // reward info. For example, a current level of 10 and an updated level of 11 set the
            // flag and load the level-up popup for 11.
            m_isLevelUp = PlayerInfo.Instance.Level < pkResLeaveDungeon.RewardResultInfo.UpdatePlayerInfo.Lv;
            SetPlayerLevelUpMark(m_isLevelUp, pkResLeaveDungeon.RewardResultInfo.UpdatePlayerInfo.Lv);

            // The reward item stage exists only when the server sent clear reward info. The summon
            // id and world clear reward are recorded here and shown later, one per tap.
            m_hasReward = pkResLeaveDungeon.ClearRewardInfo != null;
            m_smonRewardId = pkResLeaveDungeon.RewardSummonedCreatureId;
            CheckWorldClearReward(dungeonID, isWin);

            if (m_hasReward)
            {
                m_rewardItemUI.SetupUI(
                    pkResLeaveDungeon.RewardResultInfo,
                    pkResLeaveDungeon.ClearRewardInfo,
                    pkResLeaveDungeon.SeasonEventReward);
            }

            m_uiTouch.SetActive(true);

            // Auto-restart continues after any win, and after a defeat only in Secret worlds. It
            // starts in WaitProcess with a 6.5 second delay and blocks touches while it runs.
            if (BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                if (isWin || m_worldType == WorldType.Secret)
                {
                    m_blockTouchForAutoRestart.SetActive(true);

                    m_autoRestartState = AutoRestartState.WaitProcess;
                    m_autoRestartProcessDelayTime = 6.5f;
                }
                else
                {
                    BattleInfo.Instance.BattleAutoRestart.Reset();
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAutoBattleStopDungeonFailAlertPopUpDesc));
                }
            }
        }

        /// <summary>
        /// Guild dungeon results have no win state on screen: the signboard is given Defeat, but
        /// for this world type it shows only the neutral mark. Defeat is still passed on to the
        /// music choice.
        /// </summary>
        public void OpenGuildDungeonResultUI(DungeonID dungeonID, int rewardGuildShopPoint)
        {
            CommonSetupUI();

            DungeonData dungeonData = GameData.Instance.GetDungeonData(dungeonID);
            WorldData worldData = GameData.Instance.GetWorldData(dungeonData.WorldID);

            m_dungeonID = dungeonID;
            m_worldType = worldData.WorldType;

            SetDungeonName(dungeonID);
            SetBattleResult(BattleInfo.BattleResultType.Defeat);

            m_battleResultRewardUI.SetActive(false);

            m_clearTimeUI.SetActive(false);
            m_trialClearTimeUI.SetActive(false);
            m_resurrectionUI.SetActive(false);
            m_arenaResultUI.SetActive(false);
            m_arenaReplayResultUI.SetActive(false);

            m_dungeonResultUI.SetupUI(CheckForcedGotoVillage());
            m_guildDungeonResultUI.SetupUI();

            // A point amount of zero or less shows no reward stage. Otherwise the points are
            // wrapped in a single item entry so the reward item panel can show them. The two
            // arguments passed as null are the ones the dungeon path fills from the response.
            m_hasReward = rewardGuildShopPoint > 0;
            if (m_hasReward)
            {
                var itemInfo = new PkItemInfo
                {
                    ItemType = 10,
                    ItemId = 0,
                    Amount = rewardGuildShopPoint
                };

                m_rewardItemUI.SetupUI(null, itemInfo, null);
            }

            m_uiTouch.SetActive(true);
        }

        /// <summary>
        /// Arena results use the arena match type for the title, and the arena result panel gets
        /// OnInvokeFinishedArenaResult as its finish callback. Player exp and reward result info
        /// are passed as 0 and null because this response feeds only the gold/AP/cash/character exp
        /// part.
        /// </summary>
        public void OpenArenaResultUI(BattleInfo.BattleResultType result, PkResEndArenaMatch pkResEndArenaMatch, TimeSpan clearTime)
        {
            CommonSetupUI();

            m_dungeonID = DungeonID.DungeonArena;
            m_worldType = WorldType.Arena;

            SetArenaName(pkResEndArenaMatch.ArenaMatchType);
            SetBattleResult(result);
            
            m_battleResultRewardUI.SetupUI(
                pkResEndArenaMatch.RewardGold,
                pkResEndArenaMatch.RewardAp,
                pkResEndArenaMatch.RewardCash,
                pkResEndArenaMatch.RewardCharacterExp,
                pkResEndArenaMatch.CharacterUpdateInfoList,
                0,
                null);

            // Only a won tournament match adds the rival display to the reward panel.
            if (pkResEndArenaMatch.ArenaMatchType ==  ArenaMatchType.Tournament 
                && result == BattleInfo.BattleResultType.Win)
            {
                m_battleResultRewardUI.SetupArenaTournamentUI(pkResEndArenaMatch.RivalDataId);
            }

            // The clear-time panel is filled even when it is hidden. Because the world type is
            // Arena, its best-record row is hidden, so only the clear time text is written.
            m_clearTimeUI.SetActive(result == BattleInfo.BattleResultType.Win);
            m_clearTimeUI.SetupUI(m_worldType, false, clearTime, TimeSpan.Zero);

            m_trialClearTimeUI.SetActive(false);
            m_dungeonResultUI.SetActive(false);
            m_resurrectionUI.SetActive(false);
            m_arenaReplayResultUI.SetActive(false);
            
            // The level-up popup is shown as in the dungeon path, but m_isLevelUp stays false from
            // the reset, so the auto-restart level-up wait does not apply to arena results.
            SetPlayerLevelUpMark(PlayerInfo.Instance.Level < pkResEndArenaMatch.RewardResultInfo.UpdatePlayerInfo.Lv, pkResEndArenaMatch.RewardResultInfo.UpdatePlayerInfo.Lv);

            m_arenaResultUI.SetupUI(pkResEndArenaMatch, OnInvokeFinishedArenaResult);

            m_uiTouch.SetActive(true);
        }

        /// <summary>
        /// Shows a replay's outcome with no rewards, no clear time and no tap catcher. Only the
        /// replay panel, with its revenge option, stays interactive.
        /// </summary>
        public void OpenArenaReplayResultUI(BattleInfo.BattleResultType result, ArenaMatchType arenaMatchType)
        {
            CommonSetupUI();

            m_dungeonID = DungeonID.DungeonArena;
            m_worldType = WorldType.Arena;

            SetArenaName(arenaMatchType);

            // The given result is flipped for the signboard: Win shows the defeat mark and Defeat
            // shows the victory mark, while Draw stays Draw.
            BattleInfo.BattleResultType bestResult = BattleInfo.BattleResultType.Draw;
            if (result != BattleInfo.BattleResultType.Draw)
            {
                bestResult = result == BattleInfo.BattleResultType.Win
                    ? BattleInfo.BattleResultType.Defeat 
                    : BattleInfo.BattleResultType.Win;
            }

            SetBattleResult(bestResult);

            m_battleResultRewardUI.SetActive(false);

            m_clearTimeUI.SetActive(false);
            m_trialClearTimeUI.SetActive(false);
            m_dungeonResultUI.SetActive(false);
            m_resurrectionUI.SetActive(false);
            m_arenaResultUI.SetActive(false);
            m_uiTouch.SetActive(false);

            m_arenaReplayResultUI.SetupUI();
        }

        

        /// <summary>
        /// Always stops auto-restart first. It then sets isProcessed to true only for GoldLack and
        /// BattleKeyLack, after showing the matching dialog, and leaves every other code for the
        /// caller to handle.
        /// </summary>
        public void FaildBattleAutoRestart(PacketResultCode resultCode, out bool isProcessed)
        {
            isProcessed = false;

            FaildBattleAutoRestart();

            switch (resultCode)
            {
                case PacketResultCode.GoldLack:
                    isProcessed = true;
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAutoBattleStopGoldLackAlertPopUpDesc));
                    break;

                case PacketResultCode.BattleKeyLack:
                    isProcessed = true;
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAutoBattleStopKeyLackAlertPopUpDesc));
                    break;
            }
        }

        /// <summary>
        /// Stops auto-restart, hides the touch blocker and the stop button, and returns the state
        /// to None so the per-frame update does nothing more.
        /// </summary>
        public void FaildBattleAutoRestart()
        {
            if (BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                BattleInfo.Instance.BattleAutoRestart.Reset();
            }

            m_blockTouchForAutoRestart.SetActive(false);
            m_stopAutoRestartButton.gameObject.SetActive(false);

            m_autoRestartState = AutoRestartState.None;
        }

        /// <summary>
        /// Each tap advances by exactly one stage and returns, so the stages run in this order
        /// across taps. When the summon and world clear notices close, they call this method again,
        /// so the chain continues without another tap.
        /// </summary>
        public void OnClickUI()
        {
            // 만렙퀘스트 티켓 구매 팝업창 오픈시 하단으로 인해 레벨업 기회를 잃는 유저 존재함을 확인
            // 해당 유저는 푸시알림을 눌러 게임진입시나 이후에 스테이지 클리어폴 모두 레벨업을 체크 했다는것이 로그상으로 확인됨
            // 따라서, 레벨업 연출이 끝났는지 먼저 확인 하는 로직을 넣어줌
            if (!IsFinishedLevelExpUp())
            {
                SetLevelExpUpFinish();
                return;
            }

            // The first tap while result tweens are still playing only fast-forwards them.
            if (!CheckResultTweenFinish())
            {
                return;
            }

            // Replays stop here and never reach the reward stages or the decision panel.
            if (BattleInfo.Instance.IsReplayMode)
            {
                return;
            }

            // 클리어한 시나리오 던전의 보물고 추가 체크
            if (WorldInfoManager.Instance.ScenarioWorld.CheckOpenNewTreasureDungeon())
            {
                return;
            }

            if (TryOpenSummonNoticeUI(OnClickUI, false))
            {
                return;
            }

            if (TryOpenWorldClearRewardNoticeUI(OnClickUI, false))
            {
                return;
            }

            if (TryActiveRewardItemUI())
            {
                return;
            }

            // Reached only when no stage is left. For arena results, the arena result panel also
            // gets its chance to show.
            SetDecideState();

            if (m_worldType == WorldType.Arena)
            {
                m_arenaResultUI.TryActiveArenaResult();
            }
        }

        public void OnClickResurrectionButton(bool isOk)
        {
            if (OnActionClickResurrectionButton != null)
            {
                OnActionClickResurrectionButton(isOk);
            }
        }

        public void OnClickGoToVillageButton()
        {
            if (OnActionClickGoToVillageButton != null)
            {
                OnActionClickGoToVillageButton();
            }
        }

        public void OnClickGoToWorldMapButton()
        {
            if (OnActionClickGoToWorldMapButton != null)
            {
                OnActionClickGoToWorldMapButton();
            }
        }

        public void OnClickItemButton()
        {
            if (OnActionClickItemButton != null)
            {
                OnActionClickItemButton();
            }
        }

        public void OnClickRetryButton()
        {
            if (OnActionClickRetryButton != null)
            {
                OnActionClickRetryButton();
            }
        }

        public void OnClickNextStageButton()
        {
            if (OnActionClickNextStageButton != null)
            {
                OnActionClickNextStageButton();
            }
        }

        public void OnClickStopButton()
        {
            if (OnActionClickStopButton != null)
            {
                OnActionClickStopButton();
            }
        }

        public void OnClicGrowthHeroButton()
        {
            if (OnActionClickGrowthHeroButton != null)
            {
                OnActionClickGrowthHeroButton();
            }
        }

        public void OnClickSummonHeroButton()
        {
            if (OnActionClickSummonHeroButton != null)
            {
                OnActionClickSummonHeroButton();
            }
        }

        public void OnClickEquipButton()
        {
            if (OnActionClickEquipButton != null)
            {
                OnActionClickEquipButton();
            }
        }

        public void OnClickStrengthenEquipButton()
        {
            if (OnActionClickStrengthenEquipButton != null)
            {
                OnActionClickStrengthenEquipButton();
            }
        }

        /// <summary>
        /// Ignores the tap unless the replay panel is active and allows revenge.
        /// </summary>
        public void OnClickArenaRevengeButton()
        {
            if (!m_arenaReplayResultUI.IsActive() || !m_arenaReplayResultUI.CanRevenge)
            {
                return;
            }

            if (OnActionClickArenaRevengeButton != null)
            {
                OnActionClickArenaRevengeButton(m_arenaReplayResultUI.EnemyUid, m_arenaReplayResultUI.DefenceUid);
            }
        }

        /// <summary>
        /// Only acts while auto-restart is active and in WaitProcess or CompletedProcess. The pause
        /// flag keeps the update frozen while the dialog is open. Confirming stops auto-restart,
        /// and cancelling clears the pause so the countdown resumes where it left off.
        /// </summary>
        public void OnClickStopBattleAutoRestartButton()
        {
            if (!BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                return;
            }

            if (m_autoRestartState != AutoRestartState.WaitProcess && m_autoRestartState != AutoRestartState.CompletedProcess)
            {
                return;
            }

            if (!m_autoRestartProcessPause)
            {
                m_autoRestartProcessPause = true;

                UIManager.Instance.OpenSystemDialog(
                    GameData.Instance.GetString(StringID.UiAutoBattleStopPopUpDesc),
                    FaildBattleAutoRestart,
                    () => { m_autoRestartProcessPause = false; });
            }
        }

        public void OnInvokeFinishedArenaResult()
        {
            if (OnActionFinishedArenaResult != null)
            {
                OnActionFinishedArenaResult();
            }
        }

        /// <summary>
        /// Collects every DOTweenAnimation under this UI, inactive ones included, and keeps those
        /// that play one loop as the result tweens. If none are found it returns early and leaves
        /// both arrays as they were.
        /// </summary>
        protected override void MakeOpenTweener()
        {
            base.MakeOpenTweener();
            
            var tweenAnimation = new List<DOTweenAnimation>();
            transform.GetComponentsInChildren<DOTweenAnimation>(true, tweenAnimation);
            if (tweenAnimation.Count == 0)
            {
                return;
            }

            m_resultTweens = tweenAnimation.Where(tween => tween.loops == 1).ToArray();
            m_resultDoTweenVisualManagers = m_commonResult.GetComponentsInChildren<DOTweenVisualManager>(true);
        }

        /// <summary>
        /// The result visual managers are toggled along with the base ones. Before MakeOpenTweener
        /// has found them, there is nothing to toggle.
        /// </summary>
        protected override void SetActiveTweenManager(bool isActive)
        {
            base.SetActiveTweenManager(isActive);
            
            if (m_resultDoTweenVisualManagers == null)
            {
                return;
            }

            foreach (var tween in m_resultDoTweenVisualManagers)
            {
                SetTweenManager(tween, isActive);
            }
        }

        /// <summary>
        /// Open methods set WaitProcess; the per-frame update moves to CompletedProcess when the
        /// decision panel shows, and to WaitRestart when it requests the next battle. CommonSetupUI
        /// and FaildBattleAutoRestart return it to None.
        /// </summary>
        public enum AutoRestartState
        {
            /// <summary>
            /// 해당되지 않음.
            /// </summary>
            None,
            /// <summary>
            /// 자동재도전 처리 대기.
            /// </summary>
            WaitProcess,
            /// <summary>
            /// 자동재도전 처리 완료.
            /// </summary>
            CompletedProcess,
            /// <summary>
            /// 자동재도전 재시작 대기.
            /// </summary>
            WaitRestart,
        }

        /// <summary>
        /// Clears the per-result state and the auto-restart state so that nothing from an earlier
        /// result carries over. Every Open method calls it first.
        /// </summary>
        private void CommonSetupUI()
        {
            m_rewardItemUI.SetActive(false);

            m_dungeonID = DungeonID.None;
            m_isLevelUp = false;
            m_hasReward = false;
            m_smonRewardId = 0;
            m_worldClearRewardData = null;
            m_isBestClearTime = false;

            m_battleResult = BattleInfo.BattleResultType.Defeat;

            m_blockTouchForAutoRestart.SetActive(false);
            m_stopAutoRestartButton.gameObject.SetActive(false);

            m_autoRestartState = AutoRestartState.None;
            m_autoRestartProcessPause = false;
        }

        /// <summary>
        /// The reward item panel reports when it shows and when it closes. Closing it moves the
        /// screen to the decision state.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_rewardItemUI.OnActionShowRewardItem += OnEventShowRewardItem;
            m_rewardItemUI.OnActionCloseRewardItem += OnEventCloseRewardItem;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // A destroyed Unity object compares equal to null, so the unsubscribe is skipped if
            // the panel is already gone during teardown.
            if (m_rewardItemUI != null)
            {
                m_rewardItemUI.OnActionShowRewardItem -= OnEventShowRewardItem;
                m_rewardItemUI.OnActionCloseRewardItem -= OnEventCloseRewardItem;
            }
        }

        /// <summary>
        /// Dropping every handler means subscribers from this showing are not called by a later
        /// one. The sub-panels are closed as well.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClickResurrectionButton = null;
            OnActionClickGoToVillageButton = null;
            OnActionClickGoToWorldMapButton = null;
            OnActionClickItemButton = null;
            OnActionClickRetryButton = null;
            OnActionClickNextStageButton = null;
            OnActionClickStopButton = null;
            OnActionFinishReward = null;
            OnActionClickGrowthHeroButton = null;
            OnActionClickSummonHeroButton = null;
            OnActionClickEquipButton = null;
            OnActionClickStrengthenEquipButton = null;
            OnActionClickArenaRevengeButton = null;
            OnActionFinishedArenaResult = null;

            m_resurrectionUI.CloseUI();
            m_battleResultRewardUI.CloseUI();
            m_dungeonResultUI.CloseUI();
            m_guildDungeonResultUI.CloseUI();
            m_arenaResultUI.CloseUI();
            m_rewardItemUI.CloseUI();
            m_battleFailGuideUI.CloseUI();
        }

        /// <summary>
        /// Requires m_worldType to be set already, since it picks the title format. Missing dungeon
        /// or world data gives an empty title.
        /// </summary>
        private void SetDungeonName(DungeonID dungeonID)
        {
            var dungeonData = GameData.Instance.GetDungeonData(dungeonID);
            if (dungeonData == null)
            {
                m_battleNameText.text = string.Empty;
                return;
            }

            var worldData = GameData.Instance.GetWorldData(dungeonData.WorldID);
            if (worldData == null)
            {
                m_battleNameText.text = string.Empty;
                return;
            }

            switch (m_worldType)
            {
                case WorldType.Scenario:
                    SetScenarioDungeonName(worldData, dungeonData);
                    break;

                case WorldType.Secret:
                    SetSecretDungeonName();
                    break;

                case WorldType.Event:
                    SetEventDungeonName(dungeonData);
                    break;

                case WorldType.Trial:
                    SetTrialDungeonName(dungeonData);
                    break;

                case WorldType.GuildDungeon:
                    SetGuildDungeonName(dungeonData);
                    break;

                default:
                    SetDefaultDungeonName(worldData, dungeonData);
                    break;
            }
        }

        private void SetDefaultDungeonName(WorldData worldData, DungeonData dungeonData)
        {
            m_battleNameText.text = string.Format("{0} {1}", GameData.Instance.GetString(worldData.Name), GameData.Instance.GetString(dungeonData.Name));
        }

        /// <summary>
        /// Produces text of the form "[world] dungeon( level )".
        /// </summary>
        private void SetScenarioDungeonName(WorldData worldData, DungeonData dungeonData)
        {
            var worldName = GameData.Instance.GetString(worldData.Name);
            var dungeonName = GameData.Instance.GetString(dungeonData.Name);
            var dungeonLevel = GameData.Instance.GetDungeonLevelString(dungeonData.Level);

            m_battleNameText.text = string.Format("[{0}] {1}( {2} )", worldName, dungeonName, dungeonLevel);
        }

        /// <summary>
        /// Uses the secret dungeon's character for the title and appends progress as stages done
        /// over stage count. A missing state info falls back to character id 0, and missing
        /// character data gives an empty title.
        /// </summary>
        private void SetSecretDungeonName()
        {
            var secretDungeonInfo = WorldInfoManager.Instance.DimensionWorld.GetSecretDungeonStateInfo(BattleInfo.Instance.DungeonOwnerUid, (SecretDungeonID)BattleInfo.Instance.SecretDungeonId);
            var checkChrID = (ChrID)(secretDungeonInfo == null ? 0 : (int)secretDungeonInfo.SecretDungeonChrID);

            var characterData = GameData.Instance.GetCharacterData(checkChrID);
            if (characterData == null)
            {
                m_battleNameText.text = string.Empty;
                return;
            }

            // checkStageID가 +1된 이유는 Challenge Dungeon 패킷 받을 때 처리하는 것을 게임UI쪽을 보지 않고 처리했었음. 다른 부분도 보지 않았지만 Serve쪽에서 처리하는 것으로 보임.
            // Serve쪽에서 보내주는 StageID를 기준으로 처리 보내줄 때 stage ID가 현재 스테이지 ID를 보내므로, +1 연산한 값으로 처리하고 있음.
            var checkStageID = BattleInfo.Instance.CurrentStageID + 1;
            // When the battle is cleared, progress equals the stage count. Otherwise it is
            // CurrentStageID with a floor of 1. For example, a CurrentStageID of 3 out of 5 stages
            // gives "3/5", and 0 gives "1/5".
            var checkStageProgress = BattleInfo.Instance.IsBattleClear ? BattleInfo.Instance.StageCount : Math.Max(1, checkStageID - 1);

            var dungeonName = string.Format(GameData.Instance.GetString(StringID.UiPopupDimensionGateSecretDungeonInfo), GameData.Instance.GetString(characterData.Name));
            m_battleNameText.text = string.Format("{0} {1}/{2}", 
                dungeonName, 
                checkStageProgress, 
                BattleInfo.Instance.StageCount);
        }

        /// <summary>
        /// Titles an event dungeon after the boss of its last stage, or after that stage's first
        /// spawned monster if there is no boss. On any missing data it returns without touching the
        /// title text.
        /// </summary>
        private void SetEventDungeonName(DungeonData dungeonData)
        {
            var levelData = GameData.Instance.GetDungeonLevelData(dungeonData.ID);
            if (levelData == null)
            {
                DalnoTix.LogError("not found dungeonLevelData : " + dungeonData.ID);
                return;
            }

            // 마지막 스테이지에 배치된 보스 데이터를 찾는다.
            var respawnData = GameData.Instance.GetLastStageBossRespawnData(levelData);
            if (respawnData == null) // 보스 없을 경우 처음 등장 몬스터 데이터를 찾는다.
            {
                DalnoTix.LogError("error not found boss respawn data : " + dungeonData.ID);
                respawnData = GameData.Instance.GetLastStageFirstRespawnData(levelData);
                if (respawnData == null) // 문제 발생시 그냥 리턴함.
                {
                    return;
                }
            }

            var monsterData = GameData.Instance.GetCharacterData(respawnData.ChrId);
            if (monsterData != null)
            {
                var eventName = string.Format(GameData.Instance.GetString(StringID.UiPopupDimensionGateSecretDungeonInfo), GameData.Instance.GetString(monsterData.Name));
                m_battleNameText.text = string.Format("{0} {1}", eventName, GameData.Instance.GetString(dungeonData.Name));
            }
        }        

        /// <summary>
        /// An unlisted match type leaves the title empty.
        /// </summary>
        private void SetArenaName(ArenaMatchType matchType)
        {
            var name = string.Empty;

            switch (matchType)
            {
                case ArenaMatchType.Normal:
                    name = GameData.Instance.GetString(StringID.UiPopupArenaTapBattle);
                    break;

                case ArenaMatchType.Tournament:
                    name = GameData.Instance.GetString(StringID.UiPopupArenaTapChallenger);
                    break;

                case ArenaMatchType.Friend:
                    name = GameData.Instance.GetString(StringID.UiPopupArenaTapFriendBattle);
                    break;

                case ArenaMatchType.Revenge:
                    name = GameData.Instance.GetString(StringID.UiPopupArenaButtonRevenge);

                    break;
            }

            m_battleNameText.text = name;
        }

        /// <summary>
        /// Prefixes the trial floor when trial world info exists. Otherwise the prefix is empty and
        /// the title starts with a space.
        /// </summary>
        private void SetTrialDungeonName(DungeonData dungeonData)
        {
            var floorString = string.Empty;

            var trialWorldInfo = WorldInfoManager.Instance.TrialWorld.GetTrialWorldInfo(dungeonData);
            if (trialWorldInfo != null)
            {
                floorString = string.Format(GameData.Instance.GetString(StringID.NameTrialWorld), trialWorldInfo.Floor);
            }

            m_battleNameText.text = string.Format("{0} {1}", floorString, GameData.Instance.GetString(dungeonData.Name));
        }

        private void SetGuildDungeonName(DungeonData dungeonData)
        {
            m_battleNameText.text = GameData.Instance.GetString(dungeonData.Name);
        }

        /// <summary>
        /// Stores the result for SetDecideState and updates the signboard and music using the
        /// current world type.
        /// </summary>
        private void SetBattleResult(
            BattleInfo.BattleResultType result)
        {
			m_battleResult = result;

			m_resultSignboard.SetResultSignboard(m_worldType, m_battleResult);
        }

        private bool IsFinishedLevelExpUp()
        {
            return m_battleResultRewardUI.IsFinishedLevelExpUp();
        }

        private void SetLevelExpUpFinish()
        {
            m_battleResultRewardUI.SetLevelExpUpFinish();
        }

        /// <summary>
        /// The level argument is used only when the popup is shown.
        /// </summary>
        private void SetPlayerLevelUpMark(bool isActive, int level = 0)
        {
            // ManagedUI는 허용크기이상 생성체크에서 ManagedUI 최상위 UI가 아닌 경우 count에 포함시키지 않고 있어,
            // load하여 UI 오픈하는 것으로 로직반영함.
            if (isActive)
            {
                var levelUpUI = UIManager.Instance.LoadUI<LevelUpUI>(m_levelUpUiPrefab, m_popupParentObject);
                levelUpUI.SetUp(level);
            }

        }

        /// <summary>
        /// Opens the reward item panel only when there is a reward and the panel is still in its
        /// Ready state, so it opens at most once per result. Returning true consumes the tap.
        /// </summary>
        private bool TryActiveRewardItemUI()
        {
            if (m_hasReward)
            {
                if (m_rewardItemUI.State == BattleResultRewardItemUI.UiState.Ready)
                {
                    m_rewardItemUI.OpenUi();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps the world clear reward only for a win, when reward data exists for the dungeon and
        /// the player has not received it yet. In every other case the pending value stays null.
        /// </summary>
        private void CheckWorldClearReward(DungeonID dungeonID, bool isWin)
        {
            m_worldClearRewardData = null;

            // 패배했다면 보너스 없음.
            if (!isWin)
            {
                return;
            }

            var worldClearRewardData = GameData.Instance.GetWorldClearRewardData(dungeonID);
            if (worldClearRewardData == null)
            {
                return;
            }

            // 완수 보상을 이미 받았다면 보너스 없음.
            if (PlayerInfo.Instance.WorldClearRewardMgr.IsReceiveReward(worldClearRewardData.ID))
            {
                return;
            }

            m_worldClearRewardData = worldClearRewardData;
        }

        /// <summary>
        /// Returns false when no summon reward is pending. Otherwise it loads the notice popup
        /// under the popup parent, hooks the close callback, clears the pending id and returns
        /// true.
        /// </summary>
        private bool TryOpenSummonNoticeUI(Action onActionClose, bool isAutoClose)
        {
            if (m_smonRewardId == 0)
            {
                return false;
            }

            var summonUi = UIManager.Instance.LoadUI<SummonNoticeUI>(m_summonNoticeUiPrefab, m_popupParentObject);
            summonUi.SetupUI((SummonedCreatureID)m_smonRewardId, isAutoClose);

            if (onActionClose != null)
            {
                summonUi.OnActionCloseUI += onActionClose;
            }

            m_smonRewardId = 0;

            return true;
        }

        /// <summary>
        /// Shows the pending world clear reward using the world and level of the current dungeon.
        /// The pending data is cleared only after the popup has loaded and been set up.
        /// </summary>
        private bool TryOpenWorldClearRewardNoticeUI(Action onActionClose, bool isAutoClose)
        {
            if (m_worldClearRewardData == null)
            {
                return false;
            }

            var dungeonData = GameData.Instance.GetDungeonData(m_dungeonID);
            if (dungeonData == null)
            {
                return false;
            }

            var worldClearRewardNoticeUI = UIManager.Instance.LoadUI<WorldClearRewardNoticeUI>(m_worldClearRewardNoticeUiPrefab, m_popupParentObject);
            if (worldClearRewardNoticeUI == null)
            {
                return false;
            }

            worldClearRewardNoticeUI.SetupUI(dungeonData.WorldID, dungeonData.Level, m_worldClearRewardData, isAutoClose);

            if (onActionClose != null)
            {
                worldClearRewardNoticeUI.OnActionCloseUI += onActionClose;
            }

            m_worldClearRewardData = null;

            return true;
        }

        /// <summary>
        /// A forced village move skips the decision panel and leaves at once. Otherwise the reward
        /// layers are hidden and the decision panel is shown (except in arena). The auto-restart
        /// stop rules run before the stop button check, so a stop they trigger hides the button and
        /// lets the fail guide logic run instead.
        /// </summary>
        private void SetDecideState()
        {
            if (CheckForcedGotoVillage())
            {
                OnClickGoToVillageButton();
                return;
            }

            m_rewardItemUI.SetActive(false);
            m_battleResultRewardUI.AllRewardEffectEnd();
            m_clearTimeUI.SetActive(false);
            m_trialClearTimeUI.SetActive(false);

            m_uiTouch.SetActive(false);

            if (m_worldType != WorldType.Arena)
            {
                m_dungeonResultUI.SetActive(true);
            }

            // Guild dungeon results hide their own panel once the decision panel takes over.
            if (m_guildDungeonResultUI.IsActive())
            {
                m_guildDungeonResultUI.SetActive(false);
            }

            CheckBattleAutoRestartStop();

            if (BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                m_stopAutoRestartButton.gameObject.SetActive(true);
            }
            else if (m_battleResult != BattleInfo.BattleResultType.Win)
            {
                if (m_worldType == WorldType.Scenario || m_worldType == WorldType.DayOfWeek)
                {
                    var optionInfo = GameOptionInfo.Instance;
                    if (optionInfo.IsBattleFailGuideOn())
                    {
                        m_battleFailGuideUI.OpenUI();
                    }
                }
            }

            if (OnActionFinishReward != null)
            {
                OnActionFinishReward();
            }
        }

        private void OnEventShowRewardItem()
        {
            m_battleResultRewardUI.StopCharLevelupEffect();
        }

        private void OnEventCloseRewardItem()
        {
            SetDecideState();
        }

        /// <summary>
        /// Handles the back key in priority order: ignore it while a request is pending, pass it to
        /// the open chat, stop auto-restart, decline resurrection, close the reward items, or
        /// advance one stage. Only when none of these apply does it ask whether to go to the
        /// village.
        /// </summary>
        private void OnEventBackButton()
        {
            if (GameRequest.Instance.IsWait)
            {
                return;
            }

            if (ChattingUI.Instance != null)
            {
                ChattingUI.Instance.gameObject.SendMessage("OnEventBackButton");
                return;
            }

            if (BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                OnClickStopBattleAutoRestartButton();
                return;
            }

            if (m_resurrectionUI.IsActive())
            {
                OnClickResurrectionButton(false);
                return;
            }

            if (m_rewardItemUI.IsActive())
            {
                m_rewardItemUI.OnTouchUI();
                return;
            }

            if (m_uiTouch.activeSelf)
            {
                OnClickUI();
                return;
            }

            UIManager.Instance.OpenSystemDialog(
                GameData.Instance.GetString(StringID.UiAlertPopupVillageMove), 
                OnClickGoToVillageButton);
        }

        /// <summary>
        /// Scenario worlds force a village move during the basic tutorial, when a new world has
        /// opened, or on the first clear of a dungeon flagged to go to the village. Other worlds
        /// force it only during the basic tutorial.
        /// </summary>
        private bool CheckForcedGotoVillage()
        {
            var checkForcedGotoVillage = false;
            var isCurrentBasicTutorial = ScenarioManager.Instance.IsCurrentBasicTutorial;

            if (m_worldType == WorldType.Scenario)
            {
                // This looks up the dungeon from BattleInfo's current dungeon rather than from the
                // stored m_dungeonID.
                var dungeonData = GameData.Instance.GetDungeonData(BattleInfo.Instance.DungeonID);
                var isGoVillage = m_worldType == WorldType.Scenario && dungeonData.IsGoVillage && BattleInfo.Instance.IsBattleClear && BattleInfo.Instance.IsFirstChallengeScenario;
                var isNewWorldOpen = WorldInfoManager.Instance.ScenarioWorld.IsNewWorldOpen;
                
                checkForcedGotoVillage = isCurrentBasicTutorial || isGoVillage ||isNewWorldOpen;
                DalnoTix.Log(string.Format("CheckForcedGotoVillage[{0}] : WorldType({1}), ScenarioID({2}), IsGoVillage({3}), DungeonID({4}), IsFirstChallengeScenario({5}), IsNewWorldOpen({6})", 
                    checkForcedGotoVillage, m_worldType, ScenarioManager.Instance.CurrentScenarioID, dungeonData.IsGoVillage, dungeonData.ID, BattleInfo.Instance.IsFirstChallengeScenario, isNewWorldOpen));
            }
            else
            {
                checkForcedGotoVillage = isCurrentBasicTutorial;
                DalnoTix.Log(string.Format("CheckForcedGotoVillage[{0}] : WorldType({1}), ScenarioID({2})", 
                    checkForcedGotoVillage, m_worldType, ScenarioManager.Instance.CurrentScenarioID));
            }

            return checkForcedGotoVillage;
        }

        /// <summary>
        /// Completes every active, still-playing result tween and returns false if any had to be
        /// completed, so the caller stops for this tap. Inactive tweens and tweens not yet created
        /// are skipped.
        /// </summary>
        private bool CheckResultTweenFinish()
        {
            if (m_resultTweens == null)
            {
                return true;
            }

            var isFinished = true;

            foreach (var tween in m_resultTweens)
            {
                if (!tween.gameObject.activeSelf)
                {
                    continue;
                }

                if (tween.tween == null)
                {
                    continue;
                }

                if (tween.tween.IsPlaying())
                {
                    tween.DOComplete();
                    isFinished = false;
                }
            }
            
			// The rank panel is told on every check, whether or not any tweens were completed.
			if (m_battleResultRankUI.IsActive())
			{
				m_battleResultRankUI.OnCompletedTweeners();
			}

            return isFinished;
        }

        /// <summary>
        /// Runs every frame during auto-restart and performs at most one step per frame: wait for
        /// the countdown, finish the level/exp animation, close the level-up popup, request the
        /// next battle, or advance one reward stage with auto-closing notices. Each step sets a
        /// short delay so the player can see it.
        /// </summary>
        private void UpdateBattleAutoRestartProcess()
        {
            if (!BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                return;
            }

            if (m_autoRestartState == AutoRestartState.None || m_autoRestartState == AutoRestartState.WaitRestart)
            {
                return;
            }

            if (m_autoRestartProcessPause)
            {
                return;
            }

            if (m_autoRestartProcessDelayTime > 0.0f)
            {
                m_autoRestartProcessDelayTime -= Time.deltaTime;
                return;
            }

            
            // 자동 재도전 처리도 체크
            if (!IsFinishedLevelExpUp())
            {
                return;
            }

            // Waits while the level-up popup is open, and clicks it closed once its animation has
            // stopped playing.
            if (m_isLevelUp && LevelUpUI.Instance != null && LevelUpUI.Instance.IsActive())
            {
                if (!LevelUpUI.Instance.IsPlaying)
                {
                    LevelUpUI.Instance.OnClickUI();
                }

                return;
            }

            // The 3.5 second wait after the decision panel has elapsed, so the next battle is
            // requested. WaitRestart then stops this update from acting again.
            if (m_autoRestartState == AutoRestartState.CompletedProcess)
            {
                m_autoRestartState = AutoRestartState.WaitRestart;
                BattleStarter.ReqBattleStartForAutoRestart();
                return;
            }
    
            // Once the decision panel is showing, the update waits 3.5 seconds and then moves on
            // to the restart request.
            if (m_dungeonResultUI.IsActive())
            {
                m_autoRestartProcessDelayTime = 3.5f;
                m_autoRestartState = AutoRestartState.CompletedProcess;
                return;
            }

            // While a notice popup from an earlier frame is still open, nothing advances until it
            // closes itself.
            if (SummonNoticeUI.Instance != null)
            {
                return;
            }

            if (TryOpenSummonNoticeUI(null, true))
            {
                return;
            }

            if (WorldClearRewardNoticeUI.Instance != null)
            {
                return;
            }

            if (TryOpenWorldClearRewardNoticeUI(null, true))
            {
                return;
            }

            if (m_hasReward)
            {
                // The open reward items are always force-closed here. A season reward first adds a
                // 2 second delay, and otherwise equipment is auto-sold when that option is on.
                if (m_rewardItemUI.IsActive() && m_rewardItemUI.IsOpenRewardItem)
                {
                    if (m_rewardItemUI.IsOpenSeasonRewardItem)
                        // 보상연출 동안에 레벨업이 될 경우, 해당 레벨업속성 정보가 보상연출에 포함되어지기 때문에 잠시 딜레이를 주어야함.
                        m_autoRestartProcessDelayTime = 2f;
                    else if (BattleInfo.Instance.BattleAutoRestart.IsEquipmentAutoSell)
                        m_rewardItemUI.TryEquipmentAutoSell();
                    
                    m_rewardItemUI.ForcedCloseRewardItemUI();
                }
                else if (m_rewardItemUI.IsActive() && !m_rewardItemUI.IsOpenRewardItem)
                {
                    // 보상창을 닫지 않고 있는 경우가 가끔씩 체크
                    m_rewardItemUI.OnTouchUI();
                    m_autoRestartProcessDelayTime = 3.5f;
                }
                else if (TryActiveRewardItemUI())
                {
                    m_autoRestartProcessDelayTime = 2f;
                }
            }
            else
            {
                // With no reward stage, the update goes straight to the decision state.
                SetDecideState();
            }
        }

        /// <summary>
        /// Stops auto-restart, with a dialog, when equipment storage is full and auto-sell is off,
        /// or when the stop-at-max-level option is on and a character has newly reached max level.
        /// Both checks run, so both dialogs can open.
        /// </summary>
        private void CheckBattleAutoRestartStop()
        {
            if (!BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                return;
            }

            if (!BattleInfo.Instance.BattleAutoRestart.IsEquipmentAutoSell && EquipmentController.Instance.IsFull)
            {
                FaildBattleAutoRestart();

                UIManager.Instance.OpenSystemDialog(
                    GameData.Instance.GetString(StringID.UiAutoBattleStopFullEquipAlertPopUpDesc));
            }

            if (BattleInfo.Instance.BattleAutoRestart.IsStopWhenMaxLevel && BattleInfo.Instance.BattleAutoRestart.CheckNewMaxLevelCharacter())
            {
                FaildBattleAutoRestart();

                UIManager.Instance.OpenSystemDialog(
                    GameData.Instance.GetString(StringID.UiAutoBattleStopHerpMaxLevelAlertPopUpDesc));
            }
        }

        /// <summary>
        /// The back key handler is registered only while this UI is enabled and is removed again on
        /// disable.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            UIManager.BackButtonEvent += OnEventBackButton;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            UIManager.BackButtonEvent -= OnEventBackButton;
        }

        /// <summary>
        /// Unity calls this every frame, and the auto-restart update runs only while auto-restart
        /// is active.
        /// </summary>
        private void Update()
        {
            if (BattleInfo.Instance.BattleAutoRestart.IsActive)
            {
                UpdateBattleAutoRestartProcess();
            }
        }
    }
}
