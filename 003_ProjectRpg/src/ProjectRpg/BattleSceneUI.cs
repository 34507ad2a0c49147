/*
 * Builds and drives the battle scene's UI layer on top of the shared game scene UI. SetupScene
 * first records the battle scene and registers a setup callback for each battle panel type, so
 * whenever the UI manager loads one of those panels the callback caches it in a property or list
 * and connects its events to BattleScene handlers or to this class. Battle state changes are
 * broadcast to every loaded panel that implements IBattleUIStateHandler. The result panel is
 * loaded lazily and cached until it closes, and its button events either return to content screens
 * or start another battle. The routing helpers choose a screen from the dungeon's world type, the
 * arena match type or a mission shortcut.
 */
using DG.Tweening;
using GameLogic;
using Protocol;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class BattleSceneUI : GameSceneUI, IBattleSceneUI
    {
        public BattleOptionMenuUI OptionMenuUI { get; private set; }
        public BattleStageBoardUI StageBoardUI { get; private set; }
        public BattleSkillSelectUI SkillSelectUI { get; private set; }
        public BattleSummonUI SummonUI { get; private set; }
        public BattleMiniChattingUI MiniChattingUI { get; private set; }

        public override void CloseScene()
        {
            base.CloseScene();
            // The boss HUD list only gains entries through the setup callback, so it is emptied
            // here to avoid keeping references from a closed scene into the next one.
            m_bossScreenHudUIs.Clear();
        }

        // ***** rule : state가 on이 될때 true, off 될 때 false ***** // 
        public IEnumerator SetupScene(BattleScene battleScene)
        {
            // Must be assigned before any panel loads, because every setup callback below
            // subscribes handlers on m_battleScene.
            m_battleScene = battleScene;
            // Forgets any result panel cached by an earlier battle, so GetBattleResultUI loads a
            // new one for this battle.
            m_battleResultUI = null;

            // Callbacks are keyed by panel type and are registered before the first LoadUI call,
            // so a panel loaded afterwards, such as the chat panel on the next line, is wired at
            // load time.
            m_uiManager.SetUISetupAction(typeof(BattleStageBoardUI), OnSetupBattleStageBoardUI);
            m_uiManager.SetUISetupAction(typeof(BattleSkillSelectUI), OnSetupBattleSkillSelectUI);
            m_uiManager.SetUISetupAction(typeof(BattleSummonUI), OnSetupBattleSummonUI);
            m_uiManager.SetUISetupAction(typeof(BossScreenHudUI), OnSetupBossScreenHudUI);
            m_uiManager.SetUISetupAction(typeof(BattleMiniChattingUI), OnSetupBattleMiniChattingUI);
            m_uiManager.SetUISetupAction(typeof(BattleResultUI), OnSetupBattleResultUI);
            m_uiManager.SetUISetupAction(typeof(BattleOptionMenuUI), OnSetupBattleOptionMenuUI);
            m_uiManager.SetUISetupAction(typeof(BattleOptionPopupUI), OnSetupBattleOptionPopupUI);
            m_uiManager.LoadUI<BattleMiniChattingUI>();

            // Returns the OpenScene enumerator without running it; the caller has to iterate or
            // start it as a coroutine for the scene to actually open.
            return OpenScene();
        }

        /// <summary>
        /// Fans one state change out to the UI hierarchy. Every layer except the system error layer
        /// is scanned, and only the direct children of each layer root are checked, so a handler
        /// nested deeper under another panel is not reached.
        /// </summary>
        public void SetBattleUIActiveState(BattleUIState state, bool isActive)
        {
            foreach (var uiLayerInfo in m_uiManager.UILayerInfos)
            {
                if (uiLayerInfo.Layer == UILayer.SystemErrorLayer)
                    continue;

                foreach (Transform childTransform in uiLayerInfo.RootObject.transform)
                {
                    BaseUI ui = childTransform.GetComponent<BaseUI>();
                    if (ui == null)
                        continue;

                    IBattleUIStateHandler handler = ui as IBattleUIStateHandler;
                    if (handler == null)
                        continue;

                    // The switch in InvokeBattleUIActiveStateHandler selects the handler method;
                    // for EndStage and BattleResurrection the isActive flag is dropped.
                    InvokeBattleUIActiveStateHandler(handler, state, isActive);
                }
            }
        }

        /// <summary>
        /// Tells every panel that the battle resumes through resurrection, then removes the result
        /// panel that offered it.
        /// </summary>
        public void OnNotifyBattleResurrection()
        {
            SetBattleUIActiveState(BattleUIState.BattleResurrection, true);
            if (m_battleResultUI != null)
            {
                m_battleResultUI.DestroyUI();
            }
        }

        /// <summary>
        /// This method and the four after it share one pattern: fetch the cached or newly loaded
        /// result panel and open the variant for that battle type, so the panel's events are
        /// already wired before any of its buttons can be used.
        /// </summary>
        public void OpenBattleResultDefeatResurrectionUI(DungeonID dungeonID)
        {
            var battleResultUI = GetBattleResultUI();
            battleResultUI.OpenDefeatResurrectionUI(dungeonID);
        }

        public void OpenBattleResultUI(DungeonID dungeonID, BattleInfo.BattleResultType result, PkResLeaveDungeon pkResLeaveDungeon, System.TimeSpan clearTime)
        {
            var battleResultUI = GetBattleResultUI();
            battleResultUI.OpenCommonResultUI(dungeonID, result, pkResLeaveDungeon, clearTime);
        }

        public void OpenGuildDungeonBattleResultUI(DungeonID dungeonID, int rewardGuildShopPoint)
        {
            var battleResultUI = GetBattleResultUI();
            battleResultUI.OpenGuildDungeonResultUI(dungeonID, rewardGuildShopPoint);
        }

        public void OpenArenaBattleResultUI(BattleInfo.BattleResultType result, PkResEndArenaMatch pkResEndArenaMatch, System.TimeSpan clearTime)
        {
            var battleResultUI = GetBattleResultUI();
            battleResultUI.OpenArenaResultUI(result, pkResEndArenaMatch, clearTime);
        }

        public void OpenArenaReplayResultUI(BattleInfo.BattleResultType result, ArenaMatchType arenaMatchType)
        {
            var battleResultUI = GetBattleResultUI();
            battleResultUI.OpenArenaReplayResultUI(result, arenaMatchType);
        }

        /// <summary>
        /// Sends a failed auto-restart result to whichever panel is open, checking the character
        /// selection panel before the result panel. When neither is open in the runtime layer,
        /// isProcessed stays false, which tells the caller that nobody consumed the code.
        /// </summary>
        public void FaildBattleAutoRestart(PacketResultCode resultCode, out bool isProcessed)
        {
            isProcessed = false;

            var selectBattleCharacterUI = UIManager.Instance.GetOpenedUI<SelectBattleCharacterUI>(UILayer.RuntimeLayer);
            if (selectBattleCharacterUI != null)
            {
                selectBattleCharacterUI.FaildBattleAutoRestart(resultCode, out isProcessed);
                return;
            }

            // 결과상태에서 해제할 때는 자동전투만 해제 합니다.
            var battleResultUI = UIManager.Instance.GetOpenedUI<BattleResultUI>(UILayer.RuntimeLayer);
            if (battleResultUI != null)
            {
                battleResultUI.FaildBattleAutoRestart(resultCode, out isProcessed);
                return;
            }
        }

        // unity editor에서 응급조치로 선행되어야 할 것(자동전투 상태 강제설정)을 진행하기 위함.
        public void ImmediatelyStopBattleAutoRestart()
        {
            // OptionMenuUI is only assigned in OnSetupBattleOptionMenuUI, so the option menu must
            // already have been loaded before this runs.
            this.OptionMenuUI.StopBattleAutoRestart();
            var battleResultUI = UIManager.Instance.GetOpenedUI<BattleResultUI>(UILayer.RuntimeLayer);
            if(battleResultUI != null)
            {
                battleResultUI.FaildBattleAutoRestart();
            }
        }

        public void SetReservedSummonCreature(bool isReserve)
        {
            // SummonUI is set only by OnSetupBattleSummonUI, so the summon panel must be loaded
            // first.
            SummonUI.SetReservedSummonCreature(isReserve);
        }

        /// <summary>
        /// Looks up a boss HUD by handle among the HUDs still open; List.Find gives null when
        /// nothing matches and the first match when two HUDs share a handle.
        /// </summary>
        public BossScreenHudUI GetBossScreenHudUI(int handle)
        {
            return m_bossScreenHudUIs.Find(hudUi => hudUi.Handle == handle);
        }

        /// <summary>
        /// Maps each BattleUIState value to its handler method. A state value with no case here is
        /// ignored without error.
        /// </summary>
        void InvokeBattleUIActiveStateHandler(IBattleUIStateHandler handler, BattleUIState state, bool isActive)
        {
            switch (state)
            {
                case BattleUIState.StartStageProcess:
                    handler.OnHandleStateStartStageProcess(isActive);
                    break;
                case BattleUIState.PlayerTurnReady:
                    handler.OnHandleStatePlayerTurnReady(isActive);
                    break;
                case BattleUIState.AutoBattleMode:
                    handler.OnHandleStateAutoBattleMode(isActive);
                    break;
                case BattleUIState.TurnProcess:
                    handler.OnHandleStateTurnProcess(isActive);
                    break;
                case BattleUIState.SummonProcess:
                    handler.OnHandleStateSummonProcess(isActive);
                    break;
                case BattleUIState.EndStage:
                    handler.OnHandleStateEndStage();
                    break;
                case BattleUIState.BattleResurrection:
                    handler.OnHandleBattleResurrection();
                    break;
            }
        }

        void OnSetupBattleStageBoardUI(BaseUI targetUI)
        {
            StageBoardUI = targetUI as BattleStageBoardUI;
        }
        void OnSetupBattleSkillSelectUI(BaseUI targetUI)
        {
            SkillSelectUI = targetUI as BattleSkillSelectUI;
            // Skill slot selections go straight to the battle scene; this panel keeps no selection
            // state of its own.
            SkillSelectUI.OnActionSelectSlot += m_battleScene.OnPlayerSelectSkill;
        }
        void OnSetupBattleSummonUI(BaseUI targetUI)
        {
            SummonUI = targetUI as BattleSummonUI;
            SummonUI.OnActionClickSummonButton += m_battleScene.OnClickSummonButton;
        }
        /// <summary>
        /// Each boss HUD is added when it loads and removed by its own close event, so the list
        /// holds only HUDs that are open, and several can be open at once.
        /// </summary>
        void OnSetupBossScreenHudUI(BaseUI targetUI)
        {
            var bossScreenHudUI = targetUI as BossScreenHudUI;
            m_bossScreenHudUIs.Add(bossScreenHudUI);
            targetUI.OnActionCloseUI += () => { m_bossScreenHudUIs.Remove(bossScreenHudUI); };
        }
        void OnSetupBattleMiniChattingUI(BaseUI targetUI)
        {
            this.MiniChattingUI = targetUI as BattleMiniChattingUI;
        }
        /// <summary>
        /// Wires every result button. Actions that change the battle session go to BattleScene,
        /// such as resurrection, returning to the village and summoning; screen navigation and
        /// follow-up battles are handled in this class.
        /// </summary>
        void OnSetupBattleResultUI(BaseUI targetUI)
        {
            var battleResultUI = targetUI as BattleResultUI;
            battleResultUI.OnActionClickResurrectionButton += m_battleScene.OnResultEventResurrectionButton;
            battleResultUI.OnActionClickGoToVillageButton += m_battleScene.OnResultEventGoToVillageButton;
            battleResultUI.OnActionClickGoToWorldMapButton += OnResultEventGoToWorldMap;
            battleResultUI.OnActionClickItemButton += OnResultEventItemButton;
            battleResultUI.OnActionClickRetryButton += OnResultEventRetryButton;
            battleResultUI.OnActionClickNextStageButton += OnResultEventNextStageButton;
            battleResultUI.OnActionClickStopButton += OnResultEventStopButton;
            battleResultUI.OnActionFinishReward += OnFinishBattleResultReward;
            battleResultUI.OnActionClickGrowthHeroButton += OnResultEventGrowthHeroButton;
            battleResultUI.OnActionClickSummonHeroButton += m_battleScene.OnResultEventSummonHeroButton;
            battleResultUI.OnActionClickEquipButton += OnResultEventEquipButton;
            battleResultUI.OnActionClickStrengthenEquipButton += OnResultEventStrengthenEquipButton;
            battleResultUI.OnActionClickArenaRevengeButton += OnResultEventArenaRevengeButton;
            battleResultUI.OnActionFinishedArenaResult += OnResultEventFinishedArenaResult;
        }
        void OnSetupBattleOptionMenuUI(BaseUI targetUI)
        {
            OptionMenuUI = targetUI as BattleOptionMenuUI;
            // The menu is initialised from BattleInfo with replay mode and the stored auto mode
            // state for the current dungeon, before the auto play and draw request events are
            // hooked to the battle scene.
            OptionMenuUI.SetupUI(Singleton<BattleInfo>.Instance.IsReplayMode, Singleton<BattleInfo>.Instance.GetAutoModeState(Singleton<BattleInfo>.Instance.DungeonID));
            OptionMenuUI.OnActionClickAutoPlayButton += m_battleScene.SetBattleAutoPlay;
            OptionMenuUI.OnFuncReqDrawBattle += m_battleScene.OnTryReqDrawBattle;
        }

        void OnSetupBattleOptionPopupUI(BaseUI targetUI)
        {
            var battleOptionPopupUI = targetUI as BattleOptionPopupUI;
            battleOptionPopupUI.OnFuncReqGiveUpBattle += m_battleScene.OnTryReqGiveUpBattle;
            battleOptionPopupUI.OnActionRefreshBossBattleAi += m_battleScene.OnEventRefreshBossBattleAi;
        }

        /// <summary>
        /// Runs after the result panel finishes its reward presentation. The quest check has to
        /// come first, because the QuestUI.Instance test below only becomes true when that check
        /// has opened the quest list.
        /// </summary>
        void OnFinishBattleResultReward()
        {
            // 결과창 보상 연출후 수행해야하는 것들
            CheckQuestAndOpenQuestUI();

            // 새로 획득한 퀘스트가 있으면 결과창을 닫는다.
            if (QuestUI.Instance != null)
            {
                // Called on the cached result panel, which this event came from, so the field is
                // expected to be set at this point.
                m_battleResultUI.FaildBattleAutoRestart();
            }

            CheckAndOpenReviewSuggestionPopup();
        }

        /// <summary>
        /// Opens the quest list for the quest waiting for notification, but not during the basic
        /// tutorial or while a newly opened world is being announced, so those flows are not
        /// interrupted by the list.
        /// </summary>
        void CheckQuestAndOpenQuestUI()
        {
            bool isBasicTutorial = Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial;
            bool isNewOpenWorld = Singleton<WorldInfoManager>.Instance.ScenarioWorld.IsNewWorldOpen;
            if (Singleton<QuestController>.Instance.IsRemainNotifyQuest
                && !isBasicTutorial && !isNewOpenWorld)
                OpenQuestListUI(Singleton<QuestController>.Instance.NotifyCompleteQuestID);
        }

        /// <summary>
        /// Offers the review dialog once. Each guard returns early: a review state already
        /// recorded, a battle not cleared, auto restart still running, or a player level under the
        /// configured minimum.
        /// </summary>
        void CheckAndOpenReviewSuggestionPopup()
        {
            if (Singleton<PlayerInfo>.Instance.ReviewState != ReviewState.None)
                return;

            if (!Singleton<BattleInfo>.Instance.IsBattleClear)
                return;

            if (Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive)
                return;

            // The constant is stored as a float and truncated by the cast; for example 15.0
            // becomes 15, so a level 14 player returns here while a level 15 player reaches the
            // dialog.
            int reviewMinBattleEndLevel = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.ReviewSuggestionLevel);
            if (Singleton<PlayerInfo>.Instance.Level < reviewMinBattleEndLevel)
                return;

            // The first callback (accept) reports true to the server and then shows a platform
            // notice, and the second (decline) reports false, so either choice moves ReviewState
            // off None and stops the dialog from appearing again.
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupReviewPageGo), () =>
            {
                Singleton<PlayerInfo>.Instance.ReqUpdateReviewState(true);

                if (Application.platform == RuntimePlatform.Android)
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        string oneStoreUrl = Singleton<PlatformManager>.Instance.GetConfigInfo("OneStoreUrl");
                        if (string.IsNullOrEmpty(oneStoreUrl))
                        {
                            Singleton<PlatformManager>.Instance.InvokeRequestLaunchUiPopUpNoticeManual(DaStoveManager.NoticeType.Live3);
                        }
                    }
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Singleton<PlatformManager>.Instance.InvokeRequestLaunchUiPopUpNoticeManual(DaStoveManager.NoticeType.Live2);
                }
            }, () =>
            {
                Singleton<PlayerInfo>.Instance.ReqUpdateReviewState(false);
            }, UILayer.None);
        }

        /// <summary>
        /// Loads the result panel on first use and caches it. The close handler clears the cache,
        /// so the next call after a close loads a new panel, which is wired again by
        /// OnSetupBattleResultUI.
        /// </summary>
        BattleResultUI GetBattleResultUI()
        {
            if (m_battleResultUI == null)
            {
                m_battleResultUI = m_uiManager.LoadUI<BattleResultUI>();
                m_battleResultUI.OnActionCloseUI += () => 
                {
                    m_battleResultUI = null;
                };
            }
            return m_battleResultUI;
        }

        public void OnResultEventGoToWorldMap()
        {
            OpenTotalWorldMapUI();
        }

        public void OnResultEventItemButton()
        {
            // 아이템 조건 등은 OpenCharacterBoxUI에서 처리함
            UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
        }

        /// <summary>
        /// Chooses where to go when the result flow is stopped. Arena battles return to the arena
        /// screen; other battles go to the screen that owns the dungeon's world type, or to the
        /// world map when the dungeon data is missing.
        /// </summary>
        void OnResultEventStopButton()
        {
            if (Singleton<BattleInfo>.Instance.BattleMode == BattleMode.Arena)
            {
                // With no arena battle info the match type falls back to the enum's zero value.
                ArenaMatchType arenaType = Singleton<BattleInfo>.Instance.GetArenaBattleInfo() == null ? 0 : Singleton<BattleInfo>.Instance.GetArenaBattleInfo().ArenaMatchType;
                // Replays are always sent back to the regular arena match screen, whatever match
                // type the arena info holds.
                if (Singleton<BattleInfo>.Instance.IsReplayMode)
                    arenaType = ArenaMatchType.Arena_Match;
                UIManager.Instance.OpenArenaUI(arenaType, OnSelectArenaBattle, m_battleScene.OnResultEventGoToVillageButton);
                return;
            }

            var dungeonData = Singleton<GameData>.Instance.GetDungeonData(Singleton<BattleInfo>.Instance.DungeonID);
            if (dungeonData != null)
            {
                var worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
                var worldType = worldData != null ? worldData.WorldType : WorldType.None;
                // For example, a dungeon in a Trial world opens the trial cave at that dungeon's
                // level, and a world of an unlisted type opens the world map focused on that world
                // and level.
                if (worldType == WorldType.DayOfWeek
                    || worldType == WorldType.Secret
                    || worldType == WorldType.Event
                    || worldType == WorldType.Devil)
                {
                    OpenDimentionGateUI(worldType, dungeonData.WorldID);
                }
                else if (worldType == WorldType.Trial)
                {
                    OpenCaveOfTrialUI(dungeonData.WorldID, dungeonData.Level);
                }
                else if ((worldType == WorldType.GuildDungeon))
                {
                    OpenGuildDungeonUiOnTotalWorldMap();
                }
                else
                {
                    OpenTotalWorldMapUI(dungeonData.WorldID, dungeonData.Level);
                }
            }
            else
            {
                OpenTotalWorldMapUI();
            }
        }

        /// <summary>
        /// Restarts the same dungeon through the battle selection flow. Only Normal and
        /// GuildDungeon battles are handled; any other battle mode does nothing.
        /// </summary>
        void OnResultEventRetryButton()
        {
            switch (Singleton<BattleInfo>.Instance.BattleMode)
            {
                case BattleMode.Normal:
                    {
                        OnSelectNormalBattle(Singleton<BattleInfo>.Instance.DungeonID);
                        break;
                    }
                case BattleMode.GuildDungeon:
                    {
                        OnSelectGuildDungeonBattle(Singleton<BattleInfo>.Instance.DungeonID);
                        break;
                    }
            }
        }

        /// <summary>
        /// Both checks must pass: the world info has to allow moving on from the current dungeon,
        /// and a next dungeon ID other than None has to exist.
        /// </summary>
        void OnResultEventNextStageButton()
        {
            bool isNext = Singleton<WorldInfoManager>.Instance.IsNextDungeonBattleState(Singleton<BattleInfo>.Instance.DungeonID);
            if (isNext == false)
                return;
            DungeonID nextDungeonID = Singleton<WorldInfoManager>.Instance.GetNextPlayDungeonID(Singleton<BattleInfo>.Instance.DungeonID);
            if (nextDungeonID != DungeonID.None)
            {
                OnSelectNormalBattle(nextDungeonID);
            }
        }

        public void OnResultEventGrowthHeroButton()
        {
            UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Growth);
        }

        public void OnResultEventEquipButton()
        {
            UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
        }

        public void OnResultEventStrengthenEquipButton()
        {
            UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
        }

        /// <summary>
        /// Starts a revenge match only when enough arena tickets are held. For example, if the
        /// constant is 1 and the player has 0 tickets, a dialog whose confirm opens the cash shop
        /// is shown instead and no match is requested.
        /// </summary>
        void OnResultEventArenaRevengeButton(long enemyUid, long defenceUid)
        {
            var neededArenaTicket = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.NeedArenaTicketForArenaBattle);

            if (Singleton<PlayerInfo>.Instance.ArenaTicket < neededArenaTicket)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupArenaTicketLack),
                    () => { UIManager.Instance.OpenShopUI(ShopType.CashShop); },
                    null, UILayer.None);
                return;
            }

            // The revenge opponent is passed as enemyUid with defenceUid, and the value between
            // them is fixed at 0.
            OnSelectArenaBattle(ArenaMatchType.Arena_Match, enemyUid, 0, defenceUid);
        }

        void OnResultEventFinishedArenaResult()
        {
            // Reads the match type straight from the arena battle info, so this expects that info
            // to exist once an arena result has finished.
            ArenaMatchType arenaType = Singleton<BattleInfo>.Instance.GetArenaBattleInfo().ArenaMatchType;
            UIManager.Instance.OpenArenaUI(arenaType, OnSelectArenaBattle, m_battleScene.OnResultEventGoToVillageButton);
        }

        /// <summary>
        /// After the base class opens the world map, its close button is redirected to the battle
        /// scene's go-to-village handler, because closing the map from a battle needs to leave the
        /// battle scene.
        /// </summary>
        protected override void OpenTotalWorldMapUI(bool isCheckStartContentTutorial, out bool isAllowSelectWorld)
        {
            base.OpenTotalWorldMapUI(isCheckStartContentTutorial, out isAllowSelectWorld);
            // 총공 스테이지보드에서 전진기지지도를 여는 경우에는 전진기지지도에도 액션을 달아준다.
            if (TotalWorldMapUI.Instance != null)
            {
                TotalWorldMapUI.Instance.SetActionClickCloseButtonHandler(m_battleScene.OnResultEventGoToVillageButton);
            }
        }

        /// <summary>
        /// Uses BattleStarter.ReqBattleStart as the start callback. The second callback sends the
        /// player back to the content screen for the dungeon's world, checking guild dungeon first,
        /// then dimension worlds, trial worlds and finally the world map; it does nothing for arena
        /// battles or when the dungeon or world data is missing. The third callback leads to the
        /// friend flow only for dungeon battles.
        /// </summary>
        protected override void OpenSelectBattleCharacterUI(DungeonID dungeonID, SelectBattleCharacterUI.BattleType battleType, ArenaMatchType arenaMatchType = ArenaMatchType.None)
        {
            UIManager.Instance.OpenSelectBattleCharacterUI(dungeonID, battleType, arenaMatchType, BattleStarter.ReqBattleStart,
                () =>
                {
                    if (battleType == SelectBattleCharacterUI.BattleType.Battle_Arena)
                    {
                        return;
                    }

                    DungeonData dungeon = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
                    if (dungeon == null)
                    {
                        return;
                    }
                    WorldData world = Singleton<GameData>.Instance.GetWorldData(dungeon.WorldID);
                    if (world == null)
                    {
                        return;
                    }

                    if (world.WorldType == WorldType.GuildDungeon)
                    {
                        OpenGuildDungeonUI();
                    }
                    else if (Singleton<WorldInfoManager>.Instance.DimensionWorld.IsManaged(world.WorldType))
                    {
                        OpenDimentionGateUI(world.WorldType, dungeon.WorldID);
                    }
                    else if (Singleton<WorldInfoManager>.Instance.TrialWorld.IsManaged(world.WorldType))
                    {
                        OpenCaveOfTrialUI(dungeon.WorldID, dungeon.Level);
                    }
                    else
                    {
                        OpenTotalWorldMapUI(dungeon.WorldID, dungeon.Level);
                    }
                },
                () =>
                {
                    if (battleType == SelectBattleCharacterUI.BattleType.Battle_Dungeon)
                    {
                        m_battleScene.OnResultEventGotoFriend();
                    }
                });
        }

        /// <summary>
        /// Mission shortcuts first give the battle scene a chance to handle the move by going to
        /// the village; only when it returns false is the target screen opened from here.
        /// </summary>
        protected override void OnEventMissionShortCut(MissionMoveID missionMoveID)
        {
            if (m_battleScene.GotoVillageForQuestShortCut(missionMoveID))
            {
                return;
            }            

            switch (missionMoveID)
            {
                case MissionMoveID.DailyDungeon:
                    OpenDimentionGatebyShortCut(WorldType.DayOfWeek);
                    break;
                case MissionMoveID.SecretDungeon:
                    OpenDimentionGatebyShortCut(WorldType.Secret);
                    break;
                case MissionMoveID.DevilDungeon:
                    OpenDimentionGatebyShortCut(WorldType.Devil);
                    break;
                case MissionMoveID.EventDungeon:
                    OpenDimentionGatebyShortCut(WorldType.Event);
                    break;
                case MissionMoveID.Adventure:
                    OpenTotalWorldMapUI();
                    break;
                case MissionMoveID.HeroGrowth:
                    m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Growth);
                    break;
                case MissionMoveID.HeroAwaken:
                    m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Awakening);
                    break;
                case MissionMoveID.HeroEquipment:
                    m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
                    break;
                case MissionMoveID.CaveOfTrial:
                    OpenCaveOfTrialUI();
                    break;
                // Shares the daily dungeon gate with DailyDungeon, in the same way that
                // HeroPassDown below shares the growth tab with HeroGrowth.
                case MissionMoveID.AccumulateDimension:
                    OpenDimentionGatebyShortCut(WorldType.DayOfWeek);
                    break;
                case MissionMoveID.HeroPassDown:
                    m_uiManager.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Growth);
                    break;
                case MissionMoveID.AwakenDungeon:
                    // Same gate type as the daily dungeon, but opened on a fixed world ID.
                    OpenDimentionGatebyShortCut(WorldType.DayOfWeek, WorldID.AlldayWorld);
                    break;
                case MissionMoveID.GuildDungeon:
                    OpenGuildDungeonUIbyShortCut();
                    break;
            }
        }

        /// <summary>
        /// Set in SetupScene and used by every setup callback and by the result routing.
        /// </summary>
        BattleScene m_battleScene;
        /// <summary>
        /// Cache filled by GetBattleResultUI and cleared by the panel's close event or by
        /// SetupScene.
        /// </summary>
        BattleResultUI m_battleResultUI;
        List<BossScreenHudUI> m_bossScreenHudUIs = new List<BossScreenHudUI>(); // GC, List clear
    }
}
