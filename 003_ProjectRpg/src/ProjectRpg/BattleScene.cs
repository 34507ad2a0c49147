/*
 * Runs one battle from scene load to result screen. Start waits for the map scene and
 * ScenarioManager, then builds the BattleResource, scene UI, BattleStage and BattleProcessor from
 * the BattleInfo singleton, starts the processor under the closing loading screen, and ticks it
 * from Update. The processor reports through the IBattleProcessorEventReceiver methods, which
 * mostly pass on to BattleStage; the stage and UI call back through the IBattleScene and UI
 * methods when a presentation phase is over, and the processor waits for that before it moves on.
 * A clear, fail, give-up or draw goes through EndBattle, which records the result once and queues
 * the end request for the battle mode, and the server replies open the result screens. Result
 * buttons and replies to a new battle request lead to GotoVillage or LoadBattleScene; both destroy
 * this object when the next loading begins, and m_isBattleEnd and m_isLeavingScene keep the ending
 * and the scene change to a single pass each.
 */
using System.Collections;
using Firebase.Analytics;
using GameLogic;
using Protocol;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ProjectRpg
{
    /// <summary>
    /// Root of the battle scene. It runs the battle that BattleInfo prepared (dungeon, guild
    /// dungeon, arena or arena replay) on a BattleProcessor, receives the processor's events and
    /// hands them to BattleStage and the scene UI, and reports the result to the server before the
    /// result screen opens. The object outlives the dungeon map scene that is loaded after it (and
    /// the boss map that may replace it), so it destroys itself when the next battle or the
    /// village starts loading.
    /// </summary>
    public class BattleScene : MonoBehaviour, IBattleScene, IBattleProcessorEventReceiver
    {
        // 전투 종료 후 결과 처리까지 마지막 연출(사망, 드랍)을 기다리는 시간.
        private const float BattleEndResultDelayTime = 2.0f;
        // 드랍 아이템 프리팹.
        private const string DropObjectPrefabName = "DropObject";
        // 드랍 아이템 사이의 등장 간격과 흩어지는 반경.
        private const float DropObjectIntervalTime = 0.1f;
        private const float DropObjectScatterRadius = 0.7f;

        #region Inspector Field
        /// <summary>
        /// Taken from a child in Awake when the inspector leaves it empty.
        /// </summary>
        [SerializeField]
        private BattleStage m_battleStage = null;
        #endregion

        #region Field
        /// <summary>
        /// Created with the component but not ticked until StartBattleProcess;
        /// InitializeBattleProcessor chooses between a replay and a battle setup.
        /// </summary>
        private readonly BattleProcessor m_battleProcessor = new BattleProcessor();
        /// <summary>
        /// Found in Start after the map scene has loaded, so callbacks that use it expect Start to
        /// have got that far.
        /// </summary>
        private BattleSceneUI m_sceneUI = null;
        /// <summary>
        /// The map's BattleResource in use. SetupBattleResource skips it when it searches, so after
        /// the boss map loads the new map's resource takes its place.
        /// </summary>
        private BattleResource m_battleResource = null;

        // 전투 프로세서가 StartBattle(또는 StartReplay) 된 후부터 Update 한다.
        private bool m_isStartedBattleProcess = false;
        // BattleInfo가 준비한 전투가 아레나 리플레이인지.
        private bool m_isReplay = false;
        /// <summary>
        /// Set in Start: true only for a non-arena battle whose dungeon names a boss resource.
        /// </summary>
        private bool m_isBossDungeon = false;
        /// <summary>
        /// Stage ID from the last OnStageStart, passed with every scenario battle state notice; -1
        /// until the first stage.
        /// </summary>
        private int m_currentStageID = -1;
        /// <summary>
        /// Handle of the player's chosen target; -1 means none. SetAutoTarget keeps the processor's
        /// copy the same, and InitializeBattleProcessor sends it again.
        /// </summary>
        private int m_autoTargetHandle = -1;

        // 스테이지 시작 연출이 끝나길 기다리는 중.
        private bool m_isWaitFinishStartStage = false;
        /// <summary>
        /// True while a WaitLoadingAndFinishProcessStartStage coroutine is running, so repeated
        /// calls during one loading start only one coroutine.
        /// </summary>
        private bool m_isReservedFinishStartStage = false;

        // 결과가 정해진 후에는 전투 입력과 종료 처리를 다시 받지 않는다.
        private bool m_isBattleEnd = false;
        // 씬을 떠나는 로딩이 예약됨.
        private bool m_isLeavingScene = false;
        /// <summary>
        /// Remembers that OnEventSkillCamera hid the HUD, so OnDestroy can show it again if the
        /// scene goes away while a skill camera plays.
        /// </summary>
        private bool m_isHiddenHudForSkillCamera = false;
        #endregion

        #region IBattleScene
        /// <summary>
        /// A dungeon with a boss map; arena battles and replays never are.
        /// </summary>
        public bool IsBossDungeon
        {
            get { return m_isBossDungeon; }
        }

        public bool IsAIAuto
        {
            // Reads the processor's live AI mode, set at initialization and again by
            // SetBattleAutoPlay.
            get { return m_battleProcessor.IsAIAuto; }
        }

        /// <summary>
        /// Called by the stage when the party has walked off to a boss stage whose map replaces the
        /// current one. Without a boss map the current map is handed back, so the stage start still
        /// finishes.
        /// </summary>
        public void StartLoadBossBattleResource()
        {
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(Singleton<BattleInfo>.Instance.DungeonID);
            // A null dungeon or an empty boss resource name does not stop the stage: the current
            // map's pieces are handed on, as the summary says.
            if (dungeonData == null || string.IsNullOrEmpty(dungeonData.BossResourceName))
            {
                DalnoTix.LogError("failed load boss battle resource : no boss resource : " + Singleton<BattleInfo>.Instance.DungeonID);
                OnDoneLoadBattleResourceForStage();
                return;
            }

            // The loading manager calls OnDoneLoadBossBattleResource when the boss map is in, and
            // that method closes the loading and sets up the new map's BattleResource.
            Singleton<LoadingManager>.Instance.StartBossMapLoading(dungeonData.BossResourceName, OnDoneLoadBossBattleResource);
        }

        /// <summary>
        /// The stage calls this when its start process (move, intro camera, fade) is over. It may
        /// come while a scene load is still fading, in which case the finish waits for the load.
        /// </summary>
        public void TryFinishProcessStartStage()
        {
            // Only a stage start announced by OnStageStart can be finished. Once it is finished
            // the flag is false, so extra calls return here.
            if (m_isWaitFinishStartStage == false)
            {
                return;
            }

            // If a loading is still at work, the finish is put off to a coroutine that checks
            // every frame.
            if (Singleton<LoadingManager>.Instance.IsWorking)
            {
                if (m_isReservedFinishStartStage == false)
                {
                    m_isReservedFinishStartStage = true;
                    // The flag is cleared again inside the coroutine once the loading is over.
                    StartCoroutine(WaitLoadingAndFinishProcessStartStage());
                }
                return;
            }

            FinishProcessStartStage();
        }

        public void NotifyProcessPreTurnFinished()
        {
            m_battleProcessor.NotifyProcessPreTurnFinished();
        }

        public void NotifyProcessPostTurnFinished()
        {
            // The turn-process UI state is switched off before the processor is released to its
            // next phase.
            m_sceneUI.SetBattleUIActiveState(BattleUIState.TurnProcess, false);
            m_battleProcessor.NotifyProcessPostTurnFinished();
        }

        public void NotifyProcessTurnFinished()
        {
            m_battleProcessor.NotifyProcessTurnFinished();
        }

        public void SetProcessSummonFinish()
        {
            // The summon UI state is switched off before the processor hears that the summon
            // presentation is over.
            m_sceneUI.SetBattleUIActiveState(BattleUIState.SummonProcess, false);
            m_battleProcessor.NotifyProcessSummonFinished();
        }

        public void UsePlayerSkill(SkillID skillID, int targetHandle)
        {
            // A replay plays its actions from the replay data, and an ended battle takes no more
            // input, so skill requests are dropped in both cases.
            if (m_isReplay || m_isBattleEnd)
            {
                return;
            }

            m_battleProcessor.UseSkill(skillID, targetHandle);
        }

        public int GetAutoTarget()
        {
            return m_autoTargetHandle;
        }

        /// <summary>
        /// -1 clears the auto target.
        /// </summary>
        public void SetAutoTarget(int targetHandle)
        {
            // The local copy serves GetAutoTarget and the check in OnDefeat without asking the
            // processor.
            m_autoTargetHandle = targetHandle;
            m_battleProcessor.SetAutoTargetHandle(targetHandle);
        }

        public void SetNpcNoDeath(bool isNpcNoDeath)
        {
            m_battleProcessor.IsNPCNoDeath = isNpcNoDeath;
        }

        /// <summary>
        /// The character HUDs are hidden while a skill camera plays.
        /// </summary>
        public void OnEventSkillCamera(bool isActive)
        {
            // Without a UIManager or a HUD nothing is hidden and the flag is left as it was, so
            // OnDestroy has nothing to restore.
            if (UIManager.Instance == null || UIManager.Instance.HudRectTransform == null)
            {
                return;
            }

            m_isHiddenHudForSkillCamera = isActive;
            // The HUD object is the opposite of the camera state: hidden while the camera plays,
            // shown when it stops.
            UIManager.Instance.HudRectTransform.gameObject.SetActive(!isActive);
        }

        public void PauseBattleProcess(bool isPause)
        {
            m_battleProcessor.IsPause = isPause;
        }

        /// <summary>
        /// Each item of the drop appears after startDelay, one after another, scattered around
        /// dropPos. Items that would appear later than limitTime are dropped, and all drop objects
        /// are cleared when the stage ends.
        /// </summary>
        public void DropItemProcess(float startDelay, float limitTime, Vector3 dropPos, DropInfo dropInfo)
        {
            // A missing DropInfo or an empty item list starts no coroutine.
            if (dropInfo == null || dropInfo.ItemInfos.Length == 0)
            {
                return;
            }

            StartCoroutine(DropItemCoroutine(startDelay, limitTime, dropPos, dropInfo.ItemInfos));
        }
        #endregion

        #region Call From BattleSceneUI
        public void OnPlayerSelectSkill(int slotIndex)
        {
            m_battleStage.OnPlayerSelectSkill(slotIndex);
        }

        /// <summary>
        /// Outside the player's turn the summon is only reserved (or the reservation cancelled).
        /// </summary>
        public void OnClickSummonButton()
        {
            // Replays and ended battles ignore the summon button.
            if (m_isReplay || m_isBattleEnd)
            {
                return;
            }

            // A true return means the reservation changed, either set or cancelled; the button
            // then shows the processor's current IsReservedSummonCreature.
            if (m_battleProcessor.SummonCreature())
            {
                m_sceneUI.SetReservedSummonCreature(m_battleProcessor.IsReservedSummonCreature);
            }
        }

        public void SetBattleAutoPlay(bool isAuto)
        {
            // The auto toggle does nothing in a replay, where IsStartAutoMode always gives false.
            if (m_isReplay)
            {
                return;
            }

            // The choice is stored in BattleInfo under the current world type, then the UI state,
            // the processor's AI mode and the stage follow it.
            Singleton<BattleInfo>.Instance.SetAutoModeState(Singleton<BattleInfo>.Instance.WorldType, isAuto);
            m_sceneUI.SetBattleUIActiveState(BattleUIState.AutoBattleMode, isAuto);
            m_battleProcessor.SetAIMode(isAuto);
            // The stage receives the current auto target handle, -1 if none, along with the
            // switch.
            m_battleStage.OnEnableAutoBattleMode(m_autoTargetHandle);
        }

        /// <summary>
        /// True means the popup waits for the reply that ends the battle.
        /// </summary>
        public bool OnTryReqGiveUpBattle()
        {
            // Before the processor starts, or once a result exists, there is nothing to give up;
            // false tells the popup not to wait.
            if (m_isBattleEnd || m_isStartedBattleProcess == false)
            {
                return false;
            }

            if (m_isReplay)
            {
                // 리플레이 나가기는 결과 없이 아레나로 돌아간다.
                m_isBattleEnd = true;
                // Leaving a replay sets m_isBattleEnd directly, without EndBattle, so no result is
                // recorded or sent; the village is given the replay's arena match type to open.
                ArenaMatchType arenaMatchType = Singleton<BattleInfo>.Instance.GetArenaBattleInfo().ArenaMatchType;
                GotoVillage(new ReserveSceneJob.VillageSceneJobInfo(arenaMatchType));
                return true;
            }

            // The battle itself is not ended here; the processor is asked to give up, and the
            // ending comes back as a processor event.
            m_battleProcessor.GiveUpBattle();
            return true;
        }

        public bool OnTryReqDrawBattle()
        {
            // IsBattleCanReqDraw gates this request and also the draw button in OnArenaCanDraw.
            if (m_isBattleEnd || Singleton<BattleInfo>.Instance.IsBattleCanReqDraw == false)
            {
                return false;
            }

            m_battleProcessor.DrawBattle();
            return true;
        }

        /// <summary>
        /// The boss battle AI option of this world gives the order in which the party attacks.
        /// </summary>
        public void OnEventRefreshBossBattleAi()
        {
            // The option is read per world ID from GameOptionInfo.
            BossBattleOptionInfo.BossBattleAI bossBattleAi = Singleton<GameOptionInfo>.Instance.GetBossBattleAi(Singleton<BattleInfo>.Instance.WorldID);
            if (bossBattleAi != null && bossBattleAi.Mode == BossBattleOptionInfo.BossBattleAiMode.Order)
            {
                // Only Order mode passes an order array to the processor.
                m_battleProcessor.SetAIOrderInBoss(bossBattleAi.GetOrderArray());
            }
            else
            {
                // No option, or any mode other than Order, clears the boss order with null.
                m_battleProcessor.SetAIOrderInBoss(null);
            }
        }

        public void OnResultEventResurrectionButton(bool isOk)
        {
            // The popup opened by OnBattleFail can still answer after the battle has ended another
            // way; such an answer is ignored.
            if (m_isBattleEnd)
            {
                return;
            }

            if (isOk)
            {
                // Accepting only sends the revive request; the revive itself is applied when the
                // reply reaches OnResDungeonRevive.
                Singleton<GameRequest>.Instance.Revive();
            }
            else
            {
                // A decline ends as a defeat with no delay, because OnBattleFail already waited
                // BattleEndResultDelayTime before it opened this popup.
                EndBattle(BattleInfo.BattleResultType.Defeat, 0f);
            }
        }

        public void OnResultEventGoToVillageButton()
        {
            // A null job goes to the village with no job waiting.
            GotoVillage(null);
        }

        public void OnResultEventSummonHeroButton()
        {
            GotoVillage(new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.OpenSummonHero));
        }

        public void OnResultEventGotoFriend()
        {
            GotoVillage(new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.OpenFriend));
        }

        /// <summary>
        /// Shortcuts to village buildings go to the village, which opens them on arrival. Returns
        /// false for the shortcuts the battle scene opens itself.
        /// </summary>
        public bool GotoVillageForQuestShortCut(MissionMoveID missionMoveID)
        {
            ReserveSceneJob.VillageSceneJobInfo jobInfo = null;
            // For example, Arena opens the village with the Arena_Match arena job, Refinery goes
            // to the village with a null job, and an ID not listed returns false without leaving.
            switch (missionMoveID)
            {
                case MissionMoveID.HeroSummon:
                    jobInfo = new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.OpenSummonHero);
                    break;
                case MissionMoveID.Arena:
                    jobInfo = new ReserveSceneJob.VillageSceneJobInfo(ArenaMatchType.Arena_Match);
                    break;
                case MissionMoveID.Challenger:
                    jobInfo = new ReserveSceneJob.VillageSceneJobInfo(ArenaMatchType.Challenger);
                    break;
                case MissionMoveID.WishSpring:
                    jobInfo = new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.WishSpring);
                    break;
                case MissionMoveID.FriendList:
                    jobInfo = new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.OpenFriend);
                    break;
                case MissionMoveID.GoldenCart:
                    jobInfo = new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.GoldenCart);
                    break;
                case MissionMoveID.TownHall:
                    jobInfo = new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.TownHall);
                    break;
                case MissionMoveID.Academy:
                    jobInfo = new ReserveSceneJob.VillageSceneJobInfo(ReserveSceneJob.VillageSceneJob.Academy);
                    break;
                case MissionMoveID.Refinery:
                case MissionMoveID.TrainingSchool:
                    // 작업 없이 마을로 이동만 한다.
                    break;
                default:
                    // The caller keeps these shortcuts and handles them inside the battle scene.
                    return false;
            }

            // Refinery and TrainingSchool reach this point with jobInfo still null.
            GotoVillage(jobInfo);
            return true;
        }
        #endregion

        #region IBattleProcessorEventReceiver
        public void OnBattleStart()
        {
            // A replay counts as a single stage whatever StageCount says; a three-stage dungeon
            // passes 3 to both BattleInfo and the stage.
            int stageCount = m_isReplay ? 1 : m_battleProcessor.StageCount;

            Singleton<BattleInfo>.Instance.StartBattle(stageCount);
            m_battleStage.OnBattleStart(stageCount);
        }

        public void OnBattleClear()
        {
            // The scenario hears of the clear before EndBattle, which then also calls
            // ScenarioManager.EndBattleProcess.
            Singleton<ScenarioManager>.Instance.OnNotifyBattleState(ScenarioConditionBattleState.BattleState.BattleClear, m_currentStageID);
            // A win waits BattleEndResultDelayTime, 2 seconds, before the result request, so the
            // last death and drop effects can play.
            EndBattle(BattleInfo.BattleResultType.Win, BattleEndResultDelayTime);
        }

        /// <summary>
        /// A dungeon that allows a revive asks first; the battle ends only when the player
        /// declines.
        /// </summary>
        public void OnBattleFail()
        {
            // Only a normal dungeon, outside a replay and with revive allowed, asks first; guild
            // dungeons and arena fall through to a plain defeat.
            if (m_isReplay == false
                && Singleton<BattleInfo>.Instance.BattleMode == BattleMode.Normal
                && Singleton<BattleInfo>.Instance.CanBattleRevive)
            {
                // The dungeon ID is read now, before the 2 second delay. m_isBattleEnd stays false
                // while the popup is open, so its answer still counts.
                DungeonID dungeonID = Singleton<BattleInfo>.Instance.DungeonID;
                StartCoroutine(CoroutineUtil.DelayStart(BattleEndResultDelayTime, () =>
                {
                    m_sceneUI.OpenBattleResultDefeatResurrectionUI(dungeonID);
                }));
                return;
            }

            // Without a revive the defeat waits the same 2 seconds as a win.
            EndBattle(BattleInfo.BattleResultType.Defeat, BattleEndResultDelayTime);
        }

        // 포기와 무승부는 일시정지된 옵션 팝업에서 요청되므로 기다리지 않고 바로 결과를 보낸다.
        public void OnBattleGiveUp()
        {
            EndBattle(BattleInfo.BattleResultType.Defeat, 0f);
        }

        public void OnBattleDraw()
        {
            EndBattle(BattleInfo.BattleResultType.Draw, 0f);
        }

        public void OnStageStart(int stageID, ChrData[] characterList, SummonedCreatureID summonedCreatureID)
        {
            // Kept for the scenario notices sent while this stage runs.
            m_currentStageID = stageID;
            // Set before the stage is told, because the stage may finish its start at once.
            m_isWaitFinishStartStage = true;

            Singleton<BattleInfo>.Instance.OnStageStart(stageID);
            m_battleStage.OnStageStart(stageID, characterList, summonedCreatureID);
        }

        public void OnStageEnd()
        {
            m_battleStage.OnStageEnd();
        }

        public void OnEnemySkillStatus(EnemySkillInfo[] enemySkillInfos)
        {
            m_battleStage.OnEnemySkillStatus(enemySkillInfos);
        }

        public void OnTurnStart(int turnOwnerHandle)
        {
            m_battleStage.OnTurnStart(turnOwnerHandle);
        }

        public void OnTurnEnd(int turnOwnerHandle)
        {
            m_battleStage.OnTurnEnd(turnOwnerHandle);
        }

        public void OnTurnReadyStart(int turnOwnerHandle, SkillStatus[] skillStatusList, SkillID[] passiveSkillIds)
        {
            m_battleStage.OnTurnReadyStart(turnOwnerHandle, skillStatusList, passiveSkillIds);
            // The scenario hears of the player's turn after the stage has been told.
            Singleton<ScenarioManager>.Instance.OnNotifyBattleState(ScenarioConditionBattleState.BattleState.PlayerTurnReady, m_currentStageID);
        }

        public void OnTurnReadyEnd()
        {
            m_battleStage.OnTurnReadyEnd();
        }

        public void OnPreTurnStart()
        {
            m_battleStage.OnPreTurnStart();
        }

        public void OnPreTurnEnd()
        {
            m_battleStage.OnPreTurnEnd();
        }

        public void OnPostTurnStart()
        {
            m_battleStage.OnPostTurnStart();
        }

        public void OnPostTurnEnd()
        {
            m_battleStage.OnPostTurnEnd();
        }

        public void OnProcessTurnStart()
        {
            m_battleStage.OnProcessTurnStart();
        }

        public void OnProcessTurnEnd()
        {
            m_battleStage.OnProcessTurnEnd();
        }

        // 이니셔티브 단계는 공격 포인트 게이지로만 표시된다.
        public void OnInitiativePhaseStart()
        {
        }

        public void OnInitiativePhaseEnd()
        {
        }

        public void OnProcessTurnStep(int actorHandle, int index)
        {
            m_battleStage.OnProcessTurnStep(actorHandle, index);
        }

        public void OnAddBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffLevel, int duration, int buffHandle)
        {
            m_battleStage.OnAddBuff(creatorHandle, targetHandle, buffID, buffLevel, duration, buffHandle);
        }

        // 영구 버프는 아이콘이 없으므로 화면에 표시하지 않는다.
        public void OnAddPermanentBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffHandle)
        {
        }

        public void OnRemoveBuff(int ownerHandle, int buffHandle)
        {
            m_battleStage.OnRemoveBuff(ownerHandle, buffHandle);
        }

        public void OnRemoveAllBuff(int ownerHandle)
        {
            m_battleStage.OnRemoveAllBuff(ownerHandle);
        }

        /// <summary>
        /// Nothing to take off the screen, since permanent buffs are never shown (see
        /// OnAddPermanentBuff).
        /// </summary>
        public void OnRemovePermanentBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffHandle)
        {
        }

        public void OnUpdateBuffInfo(int ownerHandle, int buffHandle, int remainDuration)
        {
            m_battleStage.OnUpdateBuffInfo(ownerHandle, buffHandle, remainDuration);
        }

        public void OnUseSkill(int attackerHandle, int targetHandle, int slotIndex, SkillCameraType skillCameraType, int skillStep)
        {
            m_battleStage.OnUseSkill(attackerHandle, slotIndex, targetHandle, skillCameraType, skillStep);
        }

        public void OnDamage(int attackerHandle, int targetHandle, int damage, bool isCritical, bool isIgnoreAnimation)
        {
            // Each hit also carries the processor's running total of damage to boss enemies, the
            // same total ReqBattleResult sends for a guild dungeon.
            m_battleStage.OnDamage(attackerHandle, targetHandle, damage, m_battleProcessor.GetTotalBossEnemyDamage(), isCritical, isIgnoreAnimation);
        }

        public void OnRecovery(int targetHandle, int amount, bool isVamp)
        {
            m_battleStage.OnRecovery(targetHandle, amount, isVamp);
        }

        public void OnRevive(int targetHandle, int recoveryAmount)
        {
            m_battleStage.OnRevive(targetHandle, recoveryAmount);
        }

        public void OnEvent(int targetHandle, BattleProcessorEvent ev, int param = 0)
        {
            m_battleStage.OnEvent(targetHandle, ev, param);
        }

        public void OnDefeat(int defeatedCharacterHandle)
        {
            // A dead auto target no longer counts.
            if (defeatedCharacterHandle == m_autoTargetHandle)
            {
                SetAutoTarget(-1);
            }

            // The stage still receives the defeat after the auto target has been cleared.
            m_battleStage.OnDefeat(defeatedCharacterHandle);
        }

        public void OnStun(int handle, bool IsStun)
        {
            m_battleStage.OnStun(handle, IsStun);
        }

        public void OnSleep(int handle, bool IsSleep)
        {
            m_battleStage.OnSleep(handle, IsSleep);
        }

        public void OnFreeze(int handle, bool IsFreeze)
        {
            m_battleStage.OnFreeze(handle, IsFreeze);
        }

        public void OnModifiedIntStat(int characterHandle, CharacterStatType type, int value)
        {
            m_battleStage.OnModifiedIntStat(characterHandle, type, value);
        }

        /// <summary>
        /// The growing gauge of the initiative phase is shown as a plain attack point change.
        /// </summary>
        public void OnUpdateInitiativeAttackPoint(int characterHandle, int value)
        {
            m_battleStage.OnModifiedIntStat(characterHandle, CharacterStatType.AttackPoint, value);
        }

        public void OnModifiedIntGameInfo(GameInfoType type, int value)
        {
            m_battleStage.OnModifiedIntGameInfo(type, value);
        }

        public void OnReadySummon(bool isReadySummon)
        {
            m_battleStage.OnReadySummon(isReadySummon);
        }

        public void OnRequestSummon(bool isRequestSummon)
        {
            // The processor's request flag drives the same reserved marker that
            // OnClickSummonButton sets.
            m_sceneUI.SetReservedSummonCreature(isRequestSummon);
        }

        public void OnProcessSummonStart()
        {
            m_battleStage.OnProcessSummonStart();
        }

        public void OnProcessSummonEnd()
        {
            m_battleStage.OnProcessSummonEnd();
        }

        public void OnBattleRevive()
        {
            m_battleStage.OnBattleRevive();
        }

        /// <summary>
        /// With the auto draw option on, the draw is asked for at once.
        /// </summary>
        public void OnArenaCanDraw()
        {
            // A battle that cannot ask for a draw shows no draw button and never asks
            // automatically.
            if (Singleton<BattleInfo>.Instance.IsBattleCanReqDraw == false)
            {
                return;
            }

            // The draw button in the option menu is enabled only after the check above passes.
            m_sceneUI.OptionMenuUI.SetActiveArenaDrawButton(true);

            if (Singleton<GameOptionInfo>.Instance.IsAutoArenaDraw)
            {
                // The automatic draw takes the same path as the button, so an ended battle still
                // refuses it.
                OnTryReqDrawBattle();
            }
        }

        public void OnBuffExecute(int handle, BuffID buffID)
        {
            m_battleStage.OnBuffExecute(handle, buffID);
        }
        #endregion

        #region Battle Flow
        private IEnumerator WaitLoadingAndFinishProcessStartStage()
        {
            // Checks once per frame until the loading manager is idle.
            while (Singleton<LoadingManager>.Instance.IsWorking)
            {
                yield return null;
            }

            // Cleared before finishing, so the next stage start can reserve a wait of its own.
            m_isReservedFinishStartStage = false;

            // Checked again because another TryFinishProcessStartStage call may have finished this
            // start while the coroutine waited; without the check the stage start would be
            // finished twice.
            if (m_isWaitFinishStartStage)
            {
                FinishProcessStartStage();
            }
        }

        private void FinishProcessStartStage()
        {
            // Cleared first, so any later TryFinishProcessStartStage call for this stage returns
            // at once.
            m_isWaitFinishStartStage = false;

            m_sceneUI.SetBattleUIActiveState(BattleUIState.StartStageProcess, false);
            // The processor is held at the stage start until this call, and only then goes on to
            // the turns.
            m_battleProcessor.NotifyProcessStartStageFinished();

            // 시나리오 조건이 전투를 멈출 수 있으므로 프로세서에 알린 뒤에 전달한다.
            Singleton<ScenarioManager>.Instance.OnNotifyBattleState(ScenarioConditionBattleState.BattleState.StartStage, m_currentStageID);
        }

        /// <summary>
        /// Builds the battle from BattleInfo. A replay only prepares the processor; its battle comes
        /// from the replay data at start.
        /// </summary>
        private bool InitializeBattleProcessor()
        {
            BattleInfo battleInfo = Singleton<BattleInfo>.Instance;

            // A replay counts as ready only when BattleInfo holds replay data; the AI and target
            // settings below are never applied to it.
            if (battleInfo.IsReplayMode)
            {
                m_battleProcessor.InitializeReplay(this);
                return battleInfo.ReplayData != null;
            }

            m_battleProcessor.Initialize(this);

            // Deck and academy data are read once and shared by all three battle modes.
            GameCharacterData[] characterDatas = battleInfo.GetDeckGameCharacterDatas();
            AcademyTechnicData[] academyTechnicDatas = battleInfo.GetAcademyTechnicDatas();

            bool isInitialized = false;
            // A BattleMode without a case here leaves isInitialized false, and Start then returns
            // to the village.
            switch (battleInfo.BattleMode)
            {
                case BattleMode.Normal:
                    {
                        SummonedCreatureID summonedCreatureID;
                        int summonedCreatureLevel;
                        GetBattleSummonedCreature(out summonedCreatureID, out summonedCreatureLevel);

                        // Outside the secret and trial worlds, the two helper calls give
                        // ChrID.None and TrialFloorLevelID.None.
                        isInitialized = m_battleProcessor.InitializeBattle(battleInfo.DungeonID, characterDatas, academyTechnicDatas,
                            summonedCreatureID, summonedCreatureLevel, GetSecretDungeonChrID(), GetTrialFloorLevelID());
                    }
                    break;
                case BattleMode.GuildDungeon:
                    {
                        SummonedCreatureID summonedCreatureID;
                        int summonedCreatureLevel;
                        GetBattleSummonedCreature(out summonedCreatureID, out summonedCreatureLevel);

                        isInitialized = m_battleProcessor.InitializeGuildDungeon(battleInfo.DungeonID, characterDatas, academyTechnicDatas,
                            summonedCreatureID, summonedCreatureLevel);
                    }
                    break;
                case BattleMode.Arena:
                    {
                        ArenaBattleInfo arenaBattleInfo = battleInfo.GetArenaBattleInfo();
                        // The arena builds both sides from full character data, the enemy side
                        // taken from ArenaBattleInfo, and adds the rival match flag.
                        isInitialized = m_battleProcessor.InitializeArenaBattle(characterDatas, arenaBattleInfo.GetEnemyGameCharacterDatas(),
                            academyTechnicDatas, arenaBattleInfo.GetEnemyAcademyTechnicDatas(), battleInfo.IsRivalMatch());
                    }
                    break;
            }

            if (isInitialized == false)
            {
                return false;
            }

            // AI mode, auto target and boss order are set only after a battle has been built
            // without errors.
            m_battleProcessor.SetAIMode(IsStartAutoMode());
            m_battleProcessor.SetAutoTargetHandle(m_autoTargetHandle);
            OnEventRefreshBossBattleAi();
            return true;
        }

        /// <summary>
        /// Auto restart always plays automatically, an arena battle as its start button chose,
        /// and any other battle as last set for its world.
        /// </summary>
        private bool IsStartAutoMode()
        {
            BattleInfo battleInfo = Singleton<BattleInfo>.Instance;

            // A replay never starts in auto mode.
            if (battleInfo.IsReplayMode)
            {
                return false;
            }

            // An active auto restart overrides both the arena choice and the stored state.
            if (battleInfo.BattleAutoRestart.IsActive)
            {
                return true;
            }

            if (battleInfo.BattleMode == BattleMode.Arena)
            {
                return battleInfo.GetArenaBattleInfo().IsStartAutoMode;
            }

            return battleInfo.GetAutoModeState(battleInfo.DungeonID);
        }

        /// <summary>
        /// The scenario may pick the summoned creature; otherwise it is the deck's, at its
        /// evolution level.
        /// </summary>
        private void GetBattleSummonedCreature(out SummonedCreatureID summonedCreatureID, out int summonedCreatureLevel)
        {
            // A scenario may force a summoned creature; None means it did not pick one.
            summonedCreatureID = Singleton<ScenarioManager>.Instance.GetScenarioSelectSummonedCreatureID();
            if (summonedCreatureID == SummonedCreatureID.None)
            {
                CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
                // Without a deck for BattleInfo's deck type, the battle has no summoned creature.
                summonedCreatureID = deckInfo == null ? SummonedCreatureID.None : (SummonedCreatureID)deckInfo.SmonId;
            }

            // The level stays 0 when there is no creature, or when the manager has no info for it;
            // for example, a deck creature with no SummonedCreatureInfo still joins, at level 0.
            summonedCreatureLevel = 0;
            if (summonedCreatureID != SummonedCreatureID.None)
            {
                SummonedCreatureInfo summonedCreatureInfo = Singleton<SummonedCreatureManager>.Instance.GetSummonedCreatureInfo(summonedCreatureID);
                if (summonedCreatureInfo != null)
                {
                    summonedCreatureLevel = summonedCreatureInfo.EvolutionLevel;
                }
            }
        }

        private ChrID GetSecretDungeonChrID()
        {
            // Only the secret world has a dungeon character.
            if (Singleton<BattleInfo>.Instance.WorldType != WorldType.Secret)
            {
                return ChrID.None;
            }

            // The state is looked up by the dungeon owner and the secret dungeon ID stored in
            // BattleInfo; an unknown state gives ChrID.None.
            SecretDungeonStateInfo stateInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetSecretDungeonStateInfo(
                Singleton<BattleInfo>.Instance.DungeonOwnerUid, (SecretDungeonID)Singleton<BattleInfo>.Instance.SecretDungeonId);

            return stateInfo == null ? ChrID.None : stateInfo.SecretDungeonChrID;
        }

        private TrialFloorLevelID GetTrialFloorLevelID()
        {
            // Only the trial world has floor levels.
            if (Singleton<BattleInfo>.Instance.WorldType != WorldType.Trial)
            {
                return TrialFloorLevelID.None;
            }

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(Singleton<BattleInfo>.Instance.DungeonID);
            TrialWorldInfo trialWorldInfo = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialWorldInfo(dungeonData);
            // A missing world info or floor level data gives None instead of failing the start.
            if (trialWorldInfo == null || trialWorldInfo.FloorLevelData == null)
            {
                return TrialFloorLevelID.None;
            }

            return trialWorldInfo.FloorLevelData.ID;
        }

        private void StartBattleProcess()
        {
            if (m_isReplay)
            {
                // A replay plays the replay data that InitializeBattleProcessor checked was
                // present.
                m_battleProcessor.StartReplay(Singleton<BattleInfo>.Instance.ReplayData, true);
            }
            else
            {
                m_battleProcessor.StartBattle(false);
            }

            // Update ticks the processor only from here on; EndBattle and DestroyBattleScene set
            // the flag back to false.
            m_isStartedBattleProcess = true;
        }

        /// <summary>
        /// Ends the battle once: the result is kept in BattleInfo at once, and after delayTime (the
        /// last effects) it is sent to the server; a replay only shows it.
        /// </summary>
        private void EndBattle(BattleInfo.BattleResultType resultType, float delayTime)
        {
            // The first ending wins. For example, a draw that arrives after a clear has been
            // recorded is ignored.
            if (m_isBattleEnd)
            {
                return;
            }

            m_isBattleEnd = true;
            // A give-up or a draw comes in the middle of a turn; the processor is not run on.
            m_isStartedBattleProcess = false;

            // The result is kept in BattleInfo at once, so Result and IsBattleClear are already
            // set when the server reply reaches the result handlers.
            Singleton<BattleInfo>.Instance.EndBattle(resultType);
            if (m_isReplay == false)
            {
                // Replays do not report the ending to the scenario manager.
                Singleton<ScenarioManager>.Instance.EndBattleProcess(resultType == BattleInfo.BattleResultType.Win);
            }

            // A win or a plain defeat passes 2 seconds and is sent later from a coroutine; a
            // give-up, a draw or a declined revive passes 0 and is sent here at once.
            if (delayTime > 0f)
            {
                StartCoroutine(CoroutineUtil.DelayStart(delayTime, () =>
                {
                    // DestroyBattleScene stops all coroutines, so a result still waiting here is
                    // never sent if the scene is destroyed first.
                    ReqBattleResult(resultType);
                }));
            }
            else
            {
                ReqBattleResult(resultType);
            }
        }

        private void ReqBattleResult(BattleInfo.BattleResultType resultType)
        {
            BattleInfo battleInfo = Singleton<BattleInfo>.Instance;

            // A replay goes to no server: the option popup closes, the stage ends and the replay
            // result opens at once.
            if (m_isReplay)
            {
                m_sceneUI.OptionMenuUI.CloseBattleOptionPopupUI();
                m_battleStage.OnStageEnd();
                m_sceneUI.OpenArenaReplayResultUI(resultType, battleInfo.GetArenaBattleInfo().ArenaMatchType);
                return;
            }

            // The result is queued: sent at once, it would be lost while another request (a scenario's end) awaits its answer.
            switch (battleInfo.BattleMode)
            {
                case BattleMode.Normal:
                    // The dungeon key, the clear flag and BattleInfo's kill count make up the
                    // leave request; the reply comes back to OnResLeaveDungeon.
                    Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.LeaveDungeon, new PkReqLeaveDungeon()
                    {
                        DungeonId = (int)battleInfo.DungeonID,
                        DungeonKey = battleInfo.DungeonKey,
                        IsClear = resultType == BattleInfo.BattleResultType.Win,
                        KillCount = battleInfo.KillCount,
                    });
                    break;
                case BattleMode.GuildDungeon:
                    // The processor's total boss damage is stored in the guild dungeon info first,
                    // and the request then reads it back from there.
                    battleInfo.GuildDungeonBattleInfo.SetDamage(m_battleProcessor.GetTotalBossEnemyDamage());
                    Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.EndGuildDungeon, new PkReqEndGuildDungeon()
                    {
                        DungeonKey = battleInfo.DungeonKey,
                        Damage = battleInfo.GuildDungeonBattleInfo.Damage,
                    });
                    break;
                case BattleMode.Arena:
                    // The arena sends the result type as an int, a copy of the kill order, and the
                    // processor's recorded replay data.
                    Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.EndArenaMatch, new PkReqEndArenaMatch()
                    {
                        MatchKey = battleInfo.DungeonKey,
                        BattleResult = (int)resultType,
                        KillOrderList = new System.Collections.Generic.List<int>(battleInfo.GetArenaBattleInfo().KillOrderList),
                        ReplayData = m_battleProcessor.GetReplayArray(),
                    });
                    break;
            }
        }

        /// <summary>
        /// A result screen is opened first and the rewards are applied after it, because the
        /// screen compares the old levels with the new ones.
        /// </summary>
        private void OnResLeaveDungeon(PkResLeaveDungeon pkResLeaveDungeon)
        {
            // Replies that come before this scene has ended a battle are ignored.
            if (m_isBattleEnd == false)
            {
                return;
            }

            // If the packet result is not a success, the handler returns without opening a result
            // screen.
            if (NetEventErrorHandler.CheckPacketResult(pkResLeaveDungeon.Result, typeof(PkResLeaveDungeon).ToString()) == false)
            {
                return;
            }

            BattleInfo battleInfo = Singleton<BattleInfo>.Instance;

            // The option popup and the stage are closed before the result screen opens over them.
            m_sceneUI.OptionMenuUI.CloseBattleOptionPopupUI();
            m_battleStage.OnStageEnd();
            m_sceneUI.OpenBattleResultUI(battleInfo.DungeonID, battleInfo.Result, pkResLeaveDungeon, battleInfo.BattleClearTime);

            // Clear marks and rewards are applied only after the result screen is open, as the
            // summary explains.
            if (battleInfo.IsBattleClear)
            {
                SetDungeonClear();
                Singleton<PlayerInfo>.Instance.CheckAndRefreshWorldClearReward(battleInfo.DungeonID, null);
            }

            if (pkResLeaveDungeon.CharacterUpdateInfoList != null)
            {
                Singleton<GameCharacterManager>.Instance.UpdateGameCharacterInfos(pkResLeaveDungeon.CharacterUpdateInfoList);
            }

            Singleton<PlayerInfo>.Instance.SetRewardResult(pkResLeaveDungeon.RewardResultInfo);
        }

        private void OnResEndGuildDungeon(PkResEndGuildDungeon pkResEndGuildDungeon)
        {
            if (m_isBattleEnd == false)
            {
                return;
            }

            // A failed guild dungeon reply opens no result screen.
            if (NetEventErrorHandler.CheckPacketResult(pkResEndGuildDungeon.Result, typeof(PkResEndGuildDungeon).ToString()) == false)
            {
                return;
            }

            m_sceneUI.OptionMenuUI.CloseBattleOptionPopupUI();
            m_battleStage.OnStageEnd();
            // The guild dungeon result shows the dungeon and the guild shop points from the reply.
            m_sceneUI.OpenGuildDungeonBattleResultUI(Singleton<BattleInfo>.Instance.DungeonID, pkResEndGuildDungeon.RewardGuildShopPoint);
        }

        private void OnResEndArenaMatch(PkResEndArenaMatch pkResEndArenaMatch)
        {
            if (m_isBattleEnd == false)
            {
                return;
            }

            BattleInfo battleInfo = Singleton<BattleInfo>.Instance;

            m_sceneUI.OptionMenuUI.CloseBattleOptionPopupUI();
            m_battleStage.OnStageEnd();
            // The arena result uses the result BattleInfo stored in EndBattle and its clear time.
            m_sceneUI.OpenArenaBattleResultUI(battleInfo.Result, pkResEndArenaMatch, battleInfo.BattleClearTime);

            if (pkResEndArenaMatch.CharacterUpdateInfoList != null)
            {
                Singleton<GameCharacterManager>.Instance.UpdateGameCharacterInfos(pkResEndArenaMatch.CharacterUpdateInfoList);
            }

            Singleton<PlayerInfo>.Instance.SetRewardResult(pkResEndArenaMatch.RewardResultInfo);
        }

        private void OnResDungeonRevive(PkResDungeonRevive pkResDungeonRevive)
        {
            // A revive reply that comes after the battle ended another way is ignored.
            if (m_isBattleEnd)
            {
                return;
            }

            // BattleInfo counts the revive only when the processor accepts it.
            if (m_battleProcessor.BattleRevive())
            {
                Singleton<BattleInfo>.Instance.ReviveBattle();
            }
        }

        /// <summary>
        /// The cleared dungeon is marked in its world right away; the village refreshes the rest
        /// from the server.
        /// </summary>
        private void SetDungeonClear()
        {
            BattleInfo battleInfo = Singleton<BattleInfo>.Instance;

            // The scenario world stores the clear time and death count; the day-of-week, secret,
            // event and devil worlds are marked by world ID; other world types are not marked
            // here.
            switch (battleInfo.WorldType)
            {
                case WorldType.Scenario:
                    Singleton<WorldInfoManager>.Instance.ScenarioWorld.SetDungeonClear(battleInfo.DungeonID, battleInfo.BattleClearTime, battleInfo.DeadCount);
                    break;
                case WorldType.DayOfWeek:
                case WorldType.Secret:
                case WorldType.Event:
                case WorldType.Devil:
                    Singleton<WorldInfoManager>.Instance.DimensionWorld.SetDungeonClear(battleInfo.WorldID, battleInfo.DungeonID);
                    break;
            }
        }
        #endregion

        #region Battle Resource
        /// <summary>
        /// The dungeon map scene holds a BattleResource; its ground comes from the dungeon's
        /// battle info prefab when one is named.
        /// </summary>
        private bool SetupBattleResource(string battleGroundPrefabName)
        {
            BattleResource battleResource = null;
            // Takes the first BattleResource found that is not the one in use. The new map's
            // resource is picked even while the old one still exists, and after the boss map loads
            // the old one is skipped.
            foreach (BattleResource each in FindObjectsOfType<BattleResource>())
            {
                if (each != m_battleResource)
                {
                    battleResource = each;
                    break;
                }
            }

            // Without a resource in the loaded map there is no camera or ground, so the caller
            // gives up.
            if (battleResource == null)
            {
                DalnoTix.LogError("failed setup battle resource : not found BattleResource in " + SceneManager.GetActiveScene().name, true);
                return false;
            }

            // The ground is loaded only when a prefab name is given; a null or empty name keeps
            // the map's own ground.
            if (string.IsNullOrEmpty(battleGroundPrefabName) == false)
            {
                battleResource.LoadBattleGroundInfo(battleGroundPrefabName, false);
            }

            battleResource.Initialize(true);
            // Stored only after Initialize, so a failed search keeps the previous resource in use.
            m_battleResource = battleResource;

            // The world canvas is bound to this map's battle camera; OnDestroy disables it again.
            UIManager.Instance.EnableWorldCanvas(m_battleResource.BattleCamera.TargetCamera);
            return true;
        }

        /// <summary>
        /// The boss map has replaced the dungeon map. The loading is closed first, so the stage's
        /// start finish is not held back by it.
        /// </summary>
        private void OnDoneLoadBossBattleResource()
        {
            // The loading is closed before anything else, so a stage start that is waiting on it
            // can finish.
            Singleton<LoadingManager>.Instance.CompleteLoading();

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(Singleton<BattleInfo>.Instance.DungeonID);
            // The boss ground comes from BossBattleInfoPrefabName; a missing dungeon passes null
            // and the map's own ground is kept.
            if (SetupBattleResource(dungeonData == null ? null : dungeonData.BossBattleInfoPrefabName) == false)
            {
                return;
            }

            // The new map's camera is switched on, as Start does for the first map.
            m_battleResource.BattleCamera.TargetCamera.enabled = true;
            OnDoneLoadBattleResourceForStage();
        }

        private void OnDoneLoadBattleResourceForStage()
        {
            // The stage receives the camera, ground, view controller and intro camera of
            // m_battleResource: the boss map's after a boss load, or the current map's when there
            // is no boss map.
            m_battleStage.OnDoneLoadBossBattleResource(m_battleResource.BattleCamera, m_battleResource.BattleGroundInfo,
                m_battleResource.CameraViewController, m_battleResource.IntroCamera);
        }

        private IEnumerator DropItemCoroutine(float startDelay, float limitTime, Vector3 dropPos, ItemInfo[] itemInfos)
        {
            yield return new WaitForSeconds(startDelay);

            // Time is counted from the drop event, start delay included. For example, with
            // startDelay 0.5 and limitTime 0.75, items appear at 0.5, 0.6 and 0.7, and the fourth
            // is not shown because 0.8 > 0.75.
            float elapsedTime = startDelay;
            foreach (ItemInfo itemInfo in itemInfos)
            {
                // A null item is skipped without using up an interval.
                if (itemInfo == null)
                {
                    continue;
                }

                // A scene change that has already begun also stops the drop.
                if (elapsedTime > limitTime || m_isLeavingScene)
                {
                    yield break;
                }

                GameObject dropGameObject = Singleton<ResourceManager>.Instance.LoadEtc(DropObjectPrefabName, true);
                DropObject dropObject = dropGameObject == null ? null : dropGameObject.GetComponent<DropObject>();
                // If the prefab fails to load, the log is written once and the rest of the drop is
                // not shown.
                if (dropObject == null)
                {
                    DalnoTix.LogError("failed load drop object : " + DropObjectPrefabName);
                    yield break;
                }

                // The scatter is a random point within 0.7 units, placed on x and z only;
                // GroundPosition then adjusts the point.
                Vector2 scatter = Random.insideUnitCircle * DropObjectScatterRadius;
                dropGameObject.transform.position = (dropPos + new Vector3(scatter.x, 0f, scatter.y)).GroundPosition();
                dropObject.Initialize(itemInfo.ItemType, itemInfo.Amount);

                // Each item waits DropObjectIntervalTime, 0.1 seconds, before the next; the
                // counter tracks these waits for the limit check.
                yield return new WaitForSeconds(DropObjectIntervalTime);
                elapsedTime += DropObjectIntervalTime;
            }
        }
        #endregion

        #region Scene Move
        private void GotoVillage(ReserveSceneJob.VillageSceneJobInfo jobInfo)
        {
            // Only the first scene change goes through; any later request while leaving is
            // ignored.
            if (m_isLeavingScene)
            {
                return;
            }

            m_isLeavingScene = true;

            // The scene stays until the screen has faded to the loading image.
            Singleton<LoadingManager>.Instance.SetOneTimeActionStartLoading(DestroyBattleScene);
            // The loading starts from the battle scene and carries the job, if any, for the
            // village to run when it arrives.
            Singleton<LoadingManager>.Instance.StartVillageSceneLoadingFrom(SceneName.BattleScene, jobInfo);
        }

        /// <summary>
        /// A retry or the next stage from the result screen loads a new battle scene; this one goes
        /// away when the loading starts.
        /// </summary>
        private void LoadBattleScene()
        {
            // Shares m_isLeavingScene with GotoVillage, so a retry and a village move cannot both
            // start.
            if (m_isLeavingScene)
            {
                return;
            }

            m_isLeavingScene = true;

            Singleton<LoadingManager>.Instance.SetOneTimeActionStartLoading(DestroyBattleScene);
            // The resource name comes from BattleInfo, which the reply handlers have already
            // updated for the new battle.
            Singleton<LoadingManager>.Instance.StartBattleSceneLoading(Singleton<BattleInfo>.Instance.GetDungeonResourceName());
        }

        private void DestroyBattleScene()
        {
            // Processor ticks and every coroutine, including drops and delayed result requests,
            // stop before the object is destroyed.
            m_isStartedBattleProcess = false;
            StopAllCoroutines();
            // OnDestroy then restores the HUD, the UI, the time scale and the scenario links.
            Destroy(gameObject);
        }

        private void OnResEnterDungeon(PkResEnterDungeon pkResEnterDungeon)
        {
            // 자동 재시작 중 실패는 결과창이 먼저 처리한다.
            if (Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive && pkResEnterDungeon.Result != PacketResultCode.PACKET_RESULT_SUCCESS)
            {
                // The result screen gets the first chance to handle an auto restart failure; the
                // common error check below runs only if it did not.
                bool isProcessed = false;
                m_sceneUI.FaildBattleAutoRestart(pkResEnterDungeon.Result, out isProcessed);
                if (isProcessed)
                {
                    return;
                }
            }

            // On success the gold, AP charge time and dungeon info are stored before a new battle
            // scene is loaded for them.
            if (NetEventErrorHandler.CheckPacketResult(pkResEnterDungeon.Result, typeof(PkResEnterDungeon).ToString()))
            {
                DalnoTix.Log("success dungeon key: " + pkResEnterDungeon.DungeonKey);

                Singleton<PlayerInfo>.Instance.SetGold(pkResEnterDungeon.Gold);
                Singleton<PlayerInfo>.Instance.SetupApFreeChargeTime(pkResEnterDungeon.Ap, pkResEnterDungeon.ApRemainTime);

                Singleton<BattleInfo>.Instance.SetDungeonInfo(pkResEnterDungeon);

                LoadBattleScene();
            }
        }

        private void OnResStartGuildDungeon(PkResStartGuildDungeon pkResStartGuildDungeon)
        {
            // A guild dungeon start stores its info in BattleInfo and loads a new battle scene.
            if (NetEventErrorHandler.CheckPacketResult(pkResStartGuildDungeon.Result, typeof(PkResStartGuildDungeon).ToString()))
            {
                Singleton<BattleInfo>.Instance.SetGuildDungeonInfo(pkResStartGuildDungeon);

                LoadBattleScene();
            }
        }

        private void OnResStartArenaMatch(PkResStartArenaMatch pkResStartArenaMatch)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResStartArenaMatch.Result, typeof(PkResStartArenaMatch).ToString()))
            {
                // An arena start updates the ticket charge time and the match info before the new
                // scene loads.
                Singleton<PlayerInfo>.Instance.SetupArenaTicketFreeChargeTime(pkResStartArenaMatch.ArenaTicket, pkResStartArenaMatch.ArenaTicketRemainTime);

                Singleton<BattleInfo>.Instance.SetArenaInfo(pkResStartArenaMatch);

                LoadBattleScene();
            }
        }

        private void OnPlayArenaReplay()
        {
            // The new battle scene's Start reads replay mode and data from BattleInfo.
            LoadBattleScene();
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// The dungeon map is loaded as a single scene after this one, so the battle scene is kept
        /// across that load.
        /// </summary>
        private void Awake()
        {
            // Kept across scene loads; only DestroyBattleScene removes it.
            DontDestroyOnLoad(gameObject);

            if (m_battleStage == null)
            {
                m_battleStage = GetComponentInChildren<BattleStage>();
            }
        }

        private void OnEnable()
        {
            GameRequest request = Singleton<GameRequest>.Instance;

            // Reply handlers are connected only while enabled. They also take the replies to retry
            // or next-stage requests sent from this scene's result screen.
            request.OnResLeaveDungeon += OnResLeaveDungeon;
            request.OnResEndGuildDungeon += OnResEndGuildDungeon;
            request.OnResEndArenaMatch += OnResEndArenaMatch;
            request.OnResDungeonRevive += OnResDungeonRevive;
            request.OnResEnterDungeon += OnResEnterDungeon;
            request.OnResStartGuildDungeon += OnResStartGuildDungeon;
            request.OnResStartArenaMatch += OnResStartArenaMatch;

            Singleton<ArenaInfoManager>.Instance.OnActionPlayArenaReplay += OnPlayArenaReplay;
        }

        private void OnDisable()
        {
            // Singletons are not used once the application is quitting.
            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                GameRequest request = Singleton<GameRequest>.Instance;

                request.OnResLeaveDungeon -= OnResLeaveDungeon;
                request.OnResEndGuildDungeon -= OnResEndGuildDungeon;
                request.OnResEndArenaMatch -= OnResEndArenaMatch;
                request.OnResDungeonRevive -= OnResDungeonRevive;
                request.OnResEnterDungeon -= OnResEnterDungeon;
                request.OnResStartGuildDungeon -= OnResStartGuildDungeon;
                request.OnResStartArenaMatch -= OnResStartArenaMatch;
            }

            if (Singleton<ArenaInfoManager>.IsApplicationIsQuitting == false)
            {
                Singleton<ArenaInfoManager>.Instance.OnActionPlayArenaReplay -= OnPlayArenaReplay;
            }
        }

        /// <summary>
        /// Waits for the map scene, sets up the map, the scene UI, the stage and the processor
        /// under the loading screen, and starts the battle when the loading is done. A battle that
        /// cannot be built goes back to the village.
        /// </summary>
        private IEnumerator Start()
        {
            BattleInfo battleInfo = Singleton<BattleInfo>.Instance;
            // Replay mode is decided once, here, for the whole life of this scene.
            m_isReplay = battleInfo.IsReplayMode;

            // Waits for the dungeon map scene to finish loading before looking for its
            // BattleResource.
            while (Singleton<LoadingManager>.Instance.IsFinishLoadLevel == false)
            {
                yield return null;
            }

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(battleInfo.DungeonID);
            // A missing dungeon, or a map without a BattleResource, closes the loading and returns
            // to the village.
            if (dungeonData == null || SetupBattleResource(dungeonData.BattleInfoPrefabName) == false)
            {
                DalnoTix.LogError("failed start battle scene : dungeon(" + battleInfo.DungeonID + ")", true);
                yield return StartCoroutine(CancelBattleSceneStart());
                yield break;
            }

            // Arena battles are never boss dungeons, even if the dungeon names a boss resource.
            m_isBossDungeon = battleInfo.BattleMode != BattleMode.Arena && string.IsNullOrEmpty(dungeonData.BossResourceName) == false;
            // Setup moves the extra loading progress to 0.2, 0.6 and then 1.
            Singleton<LoadingManager>.Instance.UpdateLoadExtraPrograssRate(0.2f);
            yield return null;

            while (ScenarioManager.IsInitialized == false)
            {
                yield return null;
            }

            // The option menu reads the auto state of the world when it is set up.
            bool isAuto = IsStartAutoMode();
            // A replay does not change the stored auto state.
            if (m_isReplay == false)
            {
                battleInfo.SetAutoModeState(battleInfo.WorldType, isAuto);
            }

            m_sceneUI = UIManager.Instance.GetSceneUI(SceneName.BattleScene) as BattleSceneUI;
            if (m_sceneUI == null)
            {
                DalnoTix.LogError("failed start battle scene : not found scene ui", true);
                yield return StartCoroutine(CancelBattleSceneStart());
                yield break;
            }

            // The scene UI is fully set up first, because the stage and the processor use
            // m_sceneUI.
            yield return StartCoroutine(m_sceneUI.SetupScene(this));
            Singleton<LoadingManager>.Instance.UpdateLoadExtraPrograssRate(0.6f);

            // The scenario manager gets this scene before the stage and processor start, and
            // OnDestroy clears it again.
            Singleton<ScenarioManager>.Instance.SetBattleScene(this);

            // The stage receives the map's camera, ground, view controller and intro camera, along
            // with the world type.
            m_battleStage.Initialize(this, m_sceneUI, m_battleResource.BattleCamera, m_battleResource.BattleGroundInfo,
                m_battleResource.CameraViewController, m_battleResource.IntroCamera, battleInfo.WorldType);

            // A processor that cannot be built also sends the player back to the village.
            if (InitializeBattleProcessor() == false)
            {
                DalnoTix.LogError("failed initialize battle processor : mode(" + battleInfo.BattleMode + "), dungeon(" + battleInfo.DungeonID + ")", true);
                yield return StartCoroutine(CancelBattleSceneStart());
                yield break;
            }

            // The auto button follows the processor's actual mode after initialization.
            m_sceneUI.SetBattleUIActiveState(BattleUIState.AutoBattleMode, IsAIAuto);
            m_sceneUI.OptionMenuUI.RefreshCurrentGameSpeed();

            Singleton<LoadingManager>.Instance.UpdateLoadExtraPrograssRate(1f);

            // The battle does not start until the loading reports that it is done.
            while (Singleton<LoadingManager>.Instance.IsStateLoadingDone == false)
            {
                yield return null;
            }

            m_battleResource.BattleCamera.TargetCamera.enabled = true;

            // The first stage starts under the closing loading screen; its start finishes once the
            // loading is over.
            StartBattleProcess();

            // Closing the loading after the start lets a waiting stage start finish once the
            // loading is no longer at work.
            Singleton<LoadingManager>.Instance.CompleteLoading();

            // A scenario that begins on entering this dungeon starts with the battle, as the village starts its own on entering it.
            Singleton<ScenarioManager>.Instance.TryStartCurrentScenario(ScenarioBeginConditionID.BeginConditionEnterDungeon, battleInfo.DungeonID);

            // Screen tracking uses the active scene name and this class's type name.
            FirebaseAnalytics.SetCurrentScreen(SceneManager.GetActiveScene().name, GetType().ToString());
        }

        /// <summary>
        /// Closes the battle loading and goes back to the village.
        /// </summary>
        private IEnumerator CancelBattleSceneStart()
        {
            // The loading is completed and allowed to finish fully, because GotoVillage then
            // starts a new loading of its own.
            Singleton<LoadingManager>.Instance.UpdateLoadExtraPrograssRate(1f);

            while (Singleton<LoadingManager>.Instance.IsStateLoadingDone == false)
            {
                yield return null;
            }

            Singleton<LoadingManager>.Instance.CompleteLoading();

            while (Singleton<LoadingManager>.Instance.IsWorking)
            {
                yield return null;
            }

            // As on every way out, the scene is destroyed when the village loading begins.
            GotoVillage(null);
        }

        private void Update()
        {
            // The processor runs only between StartBattleProcess and the end or destruction of the
            // battle.
            if (m_isStartedBattleProcess)
            {
                m_battleProcessor.Update();
            }
        }

        private void OnDestroy()
        {
            m_isStartedBattleProcess = false;

            // Shows the HUD again if a skill camera was still hiding it.
            if (m_isHiddenHudForSkillCamera && UIManager.Instance != null && UIManager.Instance.HudRectTransform != null)
            {
                UIManager.Instance.HudRectTransform.gameObject.SetActive(true);
            }

            if (m_sceneUI != null)
            {
                // The scene UI and the world canvas are released together with this object.
                m_sceneUI.CloseScene();
            }

            if (UIManager.Instance != null)
            {
                UIManager.Instance.DisableWorldCanvas();
            }

            // Drop objects still on the ground, or left by a stopped coroutine, are removed.
            DropObject.ClearAllDropObjects();

            if (Singleton<TimeScaleManager>.IsApplicationIsQuitting == false)
            {
                // The game speed set during battle does not carry into the next scene.
                Singleton<TimeScaleManager>.Instance.SetDefaultOriginalTimeScale();
            }

            if (Singleton<ResourceManager>.IsApplicationIsQuitting == false)
            {
                // Resources loaded for this scene are released unless the application is quitting.
                Singleton<ResourceManager>.Instance.ClearSceneResources();
            }

            if (Singleton<ScenarioManager>.IsApplicationIsQuitting == false)
            {
                // The scenario manager drops its links to this scene and its battle objects, so it
                // holds no reference to the destroyed object.
                Singleton<ScenarioManager>.Instance.SetBattleScene(null);
                Singleton<ScenarioManager>.Instance.SetBattleObjectManager(null);
            }
        }
        #endregion
    }
}
