/*
 * Drives the visible side of a staged battle. It turns battle events (stage start, turn phases,
 * skills, buffs, damage, status changes) into commands, UI state changes and stage moves. Each
 * event handler either queues its command into the BattleTurnProcess while that process is in its
 * receive state, or hands it to the command executer. Update ticks the turn process, the executer
 * and the object manager each frame. Initialize must run first, then OnBattleStart, then
 * OnStageStart for each stage. Moving to a boss final stage after the first stage fades the screen
 * out, parks player objects under this component, has the scene load boss resources, and resumes
 * in OnDoneLoadBossBattleResource.
 */
using System.Collections.Generic;
using UnityEngine;
using GameLogic;

namespace ProjectRpg
{
	public class BattleStage : MonoBehaviour
	{
        public int StageCount { get; private set; }
        public int StageID { get; private set; }
        public int ResourceStageIndex { get; private set; }

        /// <summary>
        /// Stage IDs are zero-based. With StageCount 3, StageID 2 gives 2 + 1 == 3, so only the
        /// third stage is final.
        /// </summary>
        public bool IsFinalStage { get { return StageID + 1 == StageCount; } }
        /// <summary>
        /// A boss stage is the final stage of a dungeon the scene marks as a boss dungeon; earlier
        /// stages of that dungeon are not boss stages.
        /// </summary>
        public bool IsBossStage { get { return m_iBattleScene.IsBossDungeon && IsFinalStage; } }
        public bool IsMovingToStage { get { return m_battleStageMover.IsMoving; } }
        public bool IsIntroCameraPlaying
        {
            get
            {
                // Without an intro camera this reports not playing, so callers never wait on it.
                if (m_introCamera == null)
                {
                    return false;
                }

                return m_introCamera.IsPlaying;
            }
        }

        /// <summary>
        /// Seconds between the start of a resource-swap stage move and the screen fade-out
        /// scheduled in OnStartMoveToStage.
        /// </summary>
        private const float StageFadeOutDelayTimeInMoving = 1f;

        /// <summary>
        /// Set in OnApplicationQuit so that OnDestroy skips removing battle objects during
        /// shutdown.
        /// </summary>
        private bool m_isApplicationIsQuitting;
        private readonly IBattleObjectManager m_battleObjectManager = new BattleObjectManager();
        private IBattleScene m_iBattleScene;
        private IBattleSceneUI m_battleSceneUI;
        /// <summary>
        /// Collects commands during turn phases and plays them back. Its IsReceiveState decides
        /// whether the event handlers below queue commands or execute them through the executer.
        /// </summary>
        private readonly BattleTurnProcess m_battleTurnProcess = new BattleTurnProcess();
        /// <summary>
        /// Assigned in the inspector. Initialize calls into it directly, so it must be set before
        /// Initialize runs.
        /// </summary>
        [SerializeField]
        private BattleStageMover m_battleStageMover = null;
        private BattleCamera m_battleCamera;
        private BattleGroundInfo m_battleGroundInfo;
        private CameraViewController m_cameraViewController;
        private DungeonIntroCamera m_introCamera;
        private IBattleCommandExecuter m_commandExecuter;
        /// <summary>
        /// Set by OnTurnStart and cleared by OnTurnEnd, so it is null between turns. While null,
        /// OnUseSkill picks no skill camera and OnDefeat records nothing.
        /// </summary>
        private BattleObjectComponent m_turnOwnerObject;
        /// <summary>
        /// True between OnTurnReadyStart and OnTurnReadyEnd; OnTurnStart also clears it. Skill and
        /// target selection are ignored while it is false.
        /// </summary>
        private bool m_isWaitPlayerInput;
        /// <summary>
        /// Holds the statuses from the last OnTurnReadyStart and starts empty. OnPlayerSelectSkill
        /// and OnPlayerSelectSkillTarget index into it by slot.
        /// </summary>
        private SkillStatus[] m_skillStatus = new SkillStatus[0];
        private int m_playerSelectSkillIndex;
        private SummonedCreatureID m_currentSummonedCreatureID;
        /// <summary>
        /// Characters for a boss stage, held from OnStageStart until the boss resources finish
        /// loading and SetupReservedStageObjects creates them.
        /// </summary>
        private IEnumerable<ChrData> m_reservedStageChrDatas;
        /// <summary>
        /// True for a boss stage that is not the first stage. It sends OnStageStart,
        /// OnStartMoveToStage and OnFinishMoveToStage down the resource-swap path.
        /// </summary>
        private bool m_willChangeBattleResource;

        /// <summary>
        /// Holder objects keyed by player position index. AddToTempStorage creates each one once
        /// and reuses it on later swaps.
        /// </summary>
        private readonly Dictionary<int, GameObject> m_tempStorageForPlayerObject = new Dictionary<int, GameObject>();

		/// <summary>
		/// Wires dependencies and event subscriptions. The mover is initialized before its events
		/// are subscribed because BattleStageMover.Initialize sets both events to null; subscribing
		/// first would lose these handlers. The command executer is created here, so Update skips
		/// it until this method has run.
		/// </summary>
		public void Initialize(IBattleScene battleScene, IBattleSceneUI battleSceneUI, BattleCamera battleCamera, BattleGroundInfo battleGroundInfo, CameraViewController cameraViewController, DungeonIntroCamera introCamera, WorldType worldType)
		{
			this.m_iBattleScene = battleScene;
			this.m_battleSceneUI = battleSceneUI;
            this.m_battleCamera = battleCamera;
            this.m_battleGroundInfo = battleGroundInfo;
            this.m_cameraViewController = cameraViewController;
            this.m_introCamera = introCamera;
            this.m_currentSummonedCreatureID = SummonedCreatureID.None;

            // Player taps on battle objects reach OnPlayerSelectSkillTarget and
            // OnPlayerSelectAutoTarget through these object manager events.
            this.m_battleObjectManager.OnEventSelectSkillTarget += OnPlayerSelectSkillTarget;
            this.m_battleObjectManager.OnEventSelectAutoTarget += OnPlayerSelectAutoTarget;

            this.m_battleObjectManager.OnLoadedBattleResource(battleScene, this.m_battleGroundInfo, this.m_battleCamera);

            this.m_commandExecuter = new BattleCommandExecuter(this.m_battleObjectManager, this.m_battleSceneUI);

            this.m_battleStageMover.Initialize(this.m_battleGroundInfo);
            this.m_battleStageMover.OnActionStartMoveToStage += OnStartMoveToStage;
            this.m_battleStageMover.OnActionFinishMoveToStage += OnFinishMoveToStage;
            // The start event now has two handlers, OnStartMoveToStage and the stage board UI, and
            // they run in that order.
            this.m_battleStageMover.OnActionStartMoveToStage += this.m_battleSceneUI.StageBoardUI.OnStartMoveToStage;

            this.m_cameraViewController.RefreshSetup();

            this.m_battleTurnProcess.Initialzie(this.m_battleObjectManager, this.m_battleSceneUI, worldType);
		}

        /// <summary>
        /// Builds a new list on each call, in the order the object manager returns player objects.
        /// </summary>
        public List<int> GetPlayerCharacterHandleList()
        {
            List<int> playerCharacterHandles = new List<int>();

            foreach (var playerObject in this.m_battleObjectManager.GetPlayerObjects())
            {
                playerCharacterHandles.Add(playerObject.Handle);
            }

            return playerCharacterHandles;
        }

        public int GetDeathPlayerCount()
        {
            return this.m_battleObjectManager.GetDeathPlayerCount();
        }

        /// <summary>
        /// Second half of the boss resource swap started in OnFinishMoveToStage. It swaps in the
        /// new camera, ground, view controller and intro camera. It resets ResourceStageIndex to 0,
        /// so the mover and the reserved characters use the new ground's first position set. If the
        /// intro camera plays, OnFinishIntroCamera later finishes the stage start; otherwise the
        /// fade-in completion callback does. Only one of the two paths calls
        /// TryFinishProcessStartStage.
        /// </summary>
        public void OnDoneLoadBossBattleResource(BattleCamera battleCamera, BattleGroundInfo battleGroundInfo, CameraViewController cameraViewController, DungeonIntroCamera introCamera)
        {
            this.m_battleCamera = battleCamera;
            this.m_battleGroundInfo = battleGroundInfo;
            this.m_cameraViewController = cameraViewController;
            this.m_introCamera = introCamera;
            this.ResourceStageIndex = 0;

            this.m_battleObjectManager.OnLoadedBattleResource(this.m_iBattleScene, this.m_battleGroundInfo, this.m_battleCamera);

            this.m_battleStageMover.SetBattleGroundInfo(this.m_battleGroundInfo, this.ResourceStageIndex);

            this.m_cameraViewController.RefreshSetup();
            // Cleared once the swap is done; OnStageStart recomputes it for every stage.
            this.m_willChangeBattleResource = false;

            SetupReservedStageObjects();

            if (PlayIntoCamera())
            {
                ScreenFader.Instance.FadeIn(0.5f);
            }
            else
            {
                ScreenFader.Instance.FadeIn(0.5f, this.m_iBattleScene.TryFinishProcessStartStage);
            }
        }

		/// <summary>
		/// Must run before the first OnStageStart. StageID and ResourceStageIndex start at -1, so
		/// the first OnStageStart increments ResourceStageIndex to 0.
		/// </summary>
		public void OnBattleStart(int stageCount)
		{
			this.StageCount = stageCount;
            this.m_battleSceneUI.StageBoardUI.SetupUI(this.StageCount);
            this.m_battleSceneUI.SummonUI.SetSummonedActionSkipFunc(OnSkipSummonedObjectAction);

            ScenarioManager.Instance.SetBattleObjectManager(this.m_battleObjectManager);

            this.StageID = -1;
            this.ResourceStageIndex = -1;
		}

        /// <summary>
        /// Removes the previous stage's enemies first. Example with a three-stage boss dungeon:
        /// stages 0 and 1 load into resource indices 0 and 1, and stage 1 moves with the camera
        /// attached. Stage 2 is a boss stage after the first, so its characters are reserved and
        /// the mover runs without followers, which leads into the resource swap. A one-stage boss
        /// dungeon has StageID 0, so it loads directly.
        /// </summary>
        public void OnStageStart(int stageID, IEnumerable<ChrData> chrDatas, SummonedCreatureID summonedCreatureID)
		{
            this.m_battleObjectManager.RemoveEnemyBattleObject();

			this.StageID = stageID;
            this.ResourceStageIndex++;
            this.m_currentSummonedCreatureID = summonedCreatureID;
            bool hasBoss = IsExistBoss(chrDatas);
            // The 0 < StageID guard makes a boss stage that is also the first stage use the
            // resources already loaded.
            this.m_willChangeBattleResource = 0 < this.StageID && IsBossStage;

            this.m_battleSceneUI.StageBoardUI.SetCurrentStage(this.StageID + 1);
            this.m_battleSceneUI.StageBoardUI.SetChangeBattleResource(this.m_willChangeBattleResource);
            this.m_battleSceneUI.OptionMenuUI.SetChangeBattleResource(this.m_willChangeBattleResource);
            this.m_battleSceneUI.MiniChattingUI.SetBossStage(hasBoss);
            this.m_battleSceneUI.SummonUI.SetSummonedCreature(this.m_currentSummonedCreatureID);
            this.m_battleSceneUI.SetBattleUIActiveState(BattleUIState.StartStageProcess, true);

            if (this.m_willChangeBattleResource)
            {
                this.m_reservedStageChrDatas = chrDatas;
                this.m_battleStageMover.MoveToStage(stageID);
            }
            else
            {
                this.m_battleObjectManager.LoadBattleObjects(this.ResourceStageIndex, chrDatas);

                // The first stage has no move. The intro camera plays if it can; otherwise the
                // stage start finishes right away.
                if (this.StageID == 0)
                {
                    if (PlayIntoCamera() == false)
                    {
                        this.m_iBattleScene.TryFinishProcessStartStage();
                    }
                }
                else
                {
                    // The camera and view controller are reparented under the mover for the move
                    // and get their old parents back when it ends.
                    this.m_battleStageMover.MoveToStage(stageID, new[] { this.m_battleCamera.transform, this.m_cameraViewController.transform });
                }
            }

            // Applies only on boss stages where the world allows a boss battle AI option. If local
            // auto mode is on, battle auto-restart is off, and the stored AI is manual, auto play
            // is stopped.
            if (IsBossStage && Singleton<GameOptionInfo>.Instance.IsCanSetBossBattleAi(Singleton<BattleInfo>.Instance.WorldType))
            {
                bool isLocalAuto = Singleton<BattleInfo>.Instance.GetAutoModeState(Singleton<BattleInfo>.Instance.WorldID);
                bool isActiveBattleAutoRestart = Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive;

                if (isLocalAuto && isActiveBattleAutoRestart == false)
                {
                    BossBattleOptionInfo.BossBattleAI ai = Singleton<GameOptionInfo>.Instance.GetBossBattleAi(Singleton<BattleInfo>.Instance.WorldID);

                    if (ai != null && ai.IsManualBattle)
                    {
                        m_battleSceneUI.OptionMenuUI.StopAutoPlayForManualBossBattle();
                    }
                }
            }
		}

        /// <summary>
        /// Clears drop objects and restores the default time scale before switching the UI to its
        /// end-of-stage state.
        /// </summary>
        public void OnStageEnd()
        {
            DropObject.ClearAllDropObjects(); 
            TimeScaleManager.Instance.SetDefaultOriginalTimeScale();
            this.m_battleSceneUI.SetBattleUIActiveState(BattleUIState.EndStage, true);
        }

        /// <summary>
        /// Sends the same skill info to every boss HUD found; bosses without a HUD are skipped. The
        /// mini chat is told whether any of those HUDs has a right-side skill slot.
        /// </summary>
        public void OnEnemySkillStatus(EnemySkillInfo[] EnemySkillInfos)
        {
            bool isExistRightSideSkill = false;
            foreach (var bossHandle in this.m_battleObjectManager.EnemyBossHandleList)
            {
                BossScreenHudUI bossScreenHudUI = this.m_battleSceneUI.GetBossScreenHudUI(bossHandle);
                if (bossScreenHudUI != null)
                {
                    bossScreenHudUI.SetSkillStatus(EnemySkillInfos);
                    if (isExistRightSideSkill == false && bossScreenHudUI.IsExistRightSideSkillSlot())
                    {
                        isExistRightSideSkill = true;
                    }
                }
            }

            this.m_battleSceneUI.MiniChattingUI.SetExistBossSkill(isExistRightSideSkill);
        }

        /// <summary>
        /// An unknown handle is logged and ignored, which leaves the previous turn owner and the
        /// input flag unchanged.
        /// </summary>
        public void OnTurnStart(int turnOwnerHandle)
        {
            var turnOwnerObject = this.m_battleObjectManager.GetBattleObjectComponent(turnOwnerHandle);
            if (turnOwnerObject == null)
            {
                DalnoTix.LogError("failed turn start : character(" + turnOwnerHandle + ")");
                return;
            }

            this.m_isWaitPlayerInput = false;
            this.m_turnOwnerObject = turnOwnerObject;
			this.m_turnOwnerObject.SetMyTurn(true);
            UIManager.Instance.SortHud();
        }

        /// <summary>
        /// A handle mismatch is logged, but the stored owner's turn is still ended and the
        /// reference cleared.
        /// </summary>
        public void OnTurnEnd(int turnOwnerHandle)
        {
            if (this.m_turnOwnerObject == null)
                return;

            if (this.m_turnOwnerObject.Handle != turnOwnerHandle)
                DalnoTix.LogError(string.Format("error OnTurnEnd : turnOwnerObject({0}) != turnEnd({1})", this.m_turnOwnerObject.Handle, turnOwnerHandle));

			this.m_turnOwnerObject.SetMyTurn(false);
            this.m_turnOwnerObject = null;
        }

        /// <summary>
        /// Pre-turn jobs are queued here and played in OnPreTurnEnd, whose completion callback
        /// notifies the scene.
        /// </summary>
        public void OnPreTurnStart()
        {
            this.m_battleTurnProcess.Activate();
            this.m_battleTurnProcess.AddBattleTurnJob(BattleTurnProcess.JobType.Normal);
        }

        public void OnPreTurnEnd()
        {
            this.m_battleTurnProcess.Play(this.m_iBattleScene.NotifyProcessPreTurnFinished);
        }

        /// <summary>
        /// Requires OnTurnStart to have set the turn owner first. The two WatchIsNull calls
        /// register the UI and the turn owner in extra log slots 0 and 1 around the calls that use
        /// them. Both slots are cleared afterwards. The skill list is stored so that later slot
        /// choices can look up target lists and skill IDs.
        /// </summary>
        public void OnTurnReadyStart(int turnOwnerHandle, SkillStatus[] skillStatusList, SkillID[] passiveSkillIds)
        {
            this.m_isWaitPlayerInput = true;
            this.m_skillStatus = skillStatusList;

            ErrorReportManager.Instance().WatchIsNull(ExtraLogType.GameClient, 0, "m_battleSceneUI", m_battleSceneUI);
            ErrorReportManager.Instance().WatchIsNull(ExtraLogType.GameClient, 1, "m_turnOwnerObject", m_turnOwnerObject);

            this.m_battleSceneUI.SetBattleUIActiveState(BattleUIState.PlayerTurnReady, true);
            this.m_battleSceneUI.SkillSelectUI.SetSkillStatusList(this.m_turnOwnerObject.Elemental, skillStatusList, passiveSkillIds, 0);
            this.m_turnOwnerObject.OnTurnReadyStart();

            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 0);
            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 1);
        }

        /// <summary>
        /// Resets the chosen slot to 0 and passes null to clear the skill-target selectable state
        /// of every object.
        /// </summary>
        public void OnTurnReadyEnd()
		{
			this.m_isWaitPlayerInput = false;
            this.m_battleSceneUI.SetBattleUIActiveState(BattleUIState.PlayerTurnReady, false);
            this.m_playerSelectSkillIndex = 0;
            this.SetBattleObjectSelectableState(null);
		}

        /// <summary>
        /// Marks as selectable exactly the objects whose handles appear in the chosen slot's
        /// EnableTargetList.
        /// </summary>
        public void OnPlayerSelectSkill(int slotIndex)
        {
            if (this.m_isWaitPlayerInput == false)
                return;

            this.m_playerSelectSkillIndex = slotIndex;
            this.SetBattleObjectSelectableState(this.m_skillStatus[slotIndex].EnableTargetList);
        }

        /// <summary>
        /// With AI auto on, every enemy becomes selectable for auto target, and only the living
        /// enemy whose handle is targetHandle is marked. With AI auto off, that selection is
        /// disabled and every mark is cleared.
        /// </summary>
        public void OnEnableAutoBattleMode(int targetHandle)
        {
            foreach (var enemyObject in this.m_battleObjectManager.GetEnemyObjects())
            {
                enemyObject.SetSelectableStateForAutoTarget(this.m_iBattleScene.IsAIAuto);

                if (this.m_iBattleScene.IsAIAuto)
                {
                    enemyObject.SetBeAutoTargeted(enemyObject.IsDead == false && enemyObject.Handle == targetHandle);
                }
                else
                {
                    enemyObject.SetBeAutoTargeted(false);
                }
            }
        }

        /// <summary>
        /// Unlike the pre-turn and post-turn phases, this skill job is not played here, and
        /// OnProcessTurnEnd only notifies the scene.
        /// </summary>
        public void OnProcessTurnStart()
		{
            DalnoTix.Log("OnProcessTurnStart");
            this.m_battleSceneUI.SetBattleUIActiveState(BattleUIState.TurnProcess, true);
            this.m_battleTurnProcess.Activate();
            this.m_battleTurnProcess.AddBattleTurnJob(BattleTurnProcess.JobType.Skill);
		}

        public void OnProcessTurnEnd()
        {
            DalnoTix.Log("OnProcessTurnEnd");
            this.m_iBattleScene.NotifyProcessTurnFinished();
        }

		/// <summary>
		/// Activates only from the None state, so a post-turn job can join a process that is still
		/// active. OnPostTurnEnd plays it.
		/// </summary>
		public void OnPostTurnStart()
		{
            DalnoTix.Log("OnPostTurnStart");
            if (this.m_battleTurnProcess.State == BattleTurnProcess.ProcessState.None)
                this.m_battleTurnProcess.Activate();

            this.m_battleTurnProcess.AddBattleTurnJob(BattleTurnProcess.JobType.Normal);
		}

		public void OnPostTurnEnd()
        {
            DalnoTix.Log("OnPostTurnEnd");
            this.m_battleTurnProcess.Play(this.m_iBattleScene.NotifyProcessPostTurnFinished);
		}

        /// <summary>
        /// Turn steps are accepted only while the turn process is receiving; otherwise they are
        /// logged and dropped.
        /// </summary>
        public void OnProcessTurnStep(int actorHandle, int index)
		{
            if (this.m_battleTurnProcess.IsReceiveState)
            {
                this.m_battleTurnProcess.ProcessTurnStep(actorHandle, index);
            }
            else
            {
                DalnoTix.LogError("error OnProcessTurnStep : turn process is not ReceiveCommands State.");
            }
		}

        /// <summary>
        /// The skill camera play type is chosen only when the attacker is the current turn owner;
        /// skills from any other actor carry PlayType.None. The command is queued while the turn
        /// process is receiving and executed through the executer otherwise.
        /// </summary>
        public void OnUseSkill(int attackerHandle, int skillSlot, int targetHandle, SkillCameraType skillCameraType, int skillStep)
        {
            DalnoTix.Log("OnUseSkill");

            var playType = SkillCameraPlayRule.PlayType.None;
            if (this.m_turnOwnerObject != null && this.m_turnOwnerObject.Handle == attackerHandle)
            {
                playType = SkillCameraPlayRule.GetPlayType(skillSlot, Singleton<BattleInfo>.Instance.WorldType, this.IsBossStage, this.m_turnOwnerObject);
            }

            if (this.m_battleTurnProcess.IsReceiveState)
            {
                this.m_battleTurnProcess.AddTurnCommand(new CommandUseSkill(attackerHandle, skillSlot, targetHandle, playType, skillStep));
            }
            else
            {
                this.m_commandExecuter.ExecuteCommand(new CommandUseSkill(attackerHandle, skillSlot, targetHandle, playType, skillStep));
            }
        }

		/// <summary>
		/// Follows the same queue-or-execute rule as OnUseSkill. The handlers through OnReadySummon
		/// differ only in the command they build.
		/// </summary>
		public void OnAddBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffLevel, int duration, int buffHandle)
		{
            if (this.m_battleTurnProcess.IsReceiveState)
            {
                this.m_battleTurnProcess.AddTurnCommand(new CommandAddBuff(creatorHandle, targetHandle, buffID, buffLevel, duration, buffHandle));
            }
            else
            {
                this.m_commandExecuter.ExecuteCommand(new CommandAddBuff(creatorHandle, targetHandle, buffID, buffLevel, duration, buffHandle));
            }
		}

		public void OnRemoveBuff(int ownerHandle, int buffHandle)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandRemoveBuff(ownerHandle, buffHandle));
			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandRemoveBuff(ownerHandle, buffHandle));
			}
		}

		public void OnRemoveAllBuff(int ownerHandle)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandRemoveAllBuff(ownerHandle));
			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandRemoveAllBuff(ownerHandle));
			}
		}

		public void OnUpdateBuffInfo(int ownerHandle, int buffHandle, int remainDuration)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandUpdateBuff(ownerHandle, buffHandle, remainDuration));
			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandUpdateBuff(ownerHandle, buffHandle, remainDuration));
			}
		}

		public void OnBuffExecute(int handle, BuffID buffID)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandEventBuffExecute(handle, buffID));
			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandEventBuffExecute(handle, buffID));
			}
		}

        public void OnDamage(int attackerHandle, int targetHandle, int damage, int totalBossEnemyDamage, bool isCritical, bool isIgnoreAnimation)
		{
            if(this.m_battleTurnProcess.IsReceiveState)
            {
                this.m_battleTurnProcess.AddTurnCommand(new CommandDamage(attackerHandle, targetHandle, damage, totalBossEnemyDamage, isCritical, isIgnoreAnimation));
            }
            else
            {
                this.m_commandExecuter.ExecuteCommand(new CommandDamage(attackerHandle, targetHandle, damage, totalBossEnemyDamage, isCritical, isIgnoreAnimation));
            }
		}

        public void OnRecovery(int targetHandle, int amount, bool isVamp)
        {
            if (this.m_battleTurnProcess.IsReceiveState)
            {
                this.m_battleTurnProcess.AddTurnCommand(new CommandRecovery(targetHandle, amount, isVamp));
            }
            else
            {
                this.m_commandExecuter.ExecuteCommand(new CommandRecovery(targetHandle, amount, isVamp));
            }
        }

		public void OnRevive(int targetHandle, int recoveryAmount)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandRevive(targetHandle, recoveryAmount));
			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandRevive(targetHandle, recoveryAmount));
			}
		}

		public void OnEvent(int targetHandle, BattleProcessorEvent ev, int param)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandEvent(targetHandle, ev, param));

			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandEvent(targetHandle, ev, param));
			}
		}

		/// <summary>
		/// The defeat is recorded on the turn owner before the command is queued or executed, so
		/// the record exists even when the command plays later.
		/// </summary>
		public void OnDefeat(int defeatedCharacterHandle)
		{
            if (this.m_turnOwnerObject != null)
            {
                this.m_turnOwnerObject.AddDefeatObjectHandleInMyTurn(defeatedCharacterHandle);
            }

            if (this.m_battleTurnProcess.IsReceiveState)
            {
                this.m_battleTurnProcess.AddTurnCommand(new CommandDefeat(defeatedCharacterHandle));
            }
            else
            {
                this.m_commandExecuter.ExecuteCommand(new CommandDefeat(defeatedCharacterHandle));
            }
		}

		public void OnStun(int handle, bool isStun)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandStun(handle, isStun));
			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandStun(handle, isStun));
			}
		}

		public void OnSleep(int handle, bool isSleep)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandSleep(handle, isSleep));
			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandSleep(handle, isSleep));
			}
		}

		public void OnFreeze(int handle, bool isFreeze)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
				this.m_battleTurnProcess.AddTurnCommand(new CommandFreeze(handle, isFreeze));
			}
			else
			{
				this.m_commandExecuter.ExecuteCommand(new CommandFreeze(handle, isFreeze));
			}
		}

		public void OnModifiedIntStat(int characterHandle, CharacterStatType type, int value)
		{
			if (this.m_battleTurnProcess.IsReceiveState)
			{
                this.m_battleTurnProcess.AddTurnCommand(new CommandModifyIntStat(characterHandle, type, value));
			}
			else
			{
                this.m_commandExecuter.ExecuteCommand(new CommandModifyIntStat(characterHandle, type, value));
			}
		}

        public void OnModifiedIntGameInfo(GameInfoType type, int value)
        {
            if (this.m_battleTurnProcess.IsReceiveState)
            {
                this.m_battleTurnProcess.AddTurnCommand(new CommandModifyIntGameInfo(type, value));
            }
            else
            {
                this.m_commandExecuter.ExecuteCommand(new CommandModifyIntGameInfo(type, value));
            }
        }

        public void OnReadySummon(bool isReadySummon)
        {
            if (this.m_battleTurnProcess.IsReceiveState)
            {
                this.m_battleTurnProcess.AddTurnCommand(new CommandReadySummon(isReadySummon));
            }
            else
            {
                this.m_commandExecuter.ExecuteCommand(new CommandReadySummon(isReadySummon));
            }
        }

        /// <summary>
        /// Queues the summon job together with an action command for the creature set at stage
        /// start. Playback waits for OnProcessSummonEnd.
        /// </summary>
        public void OnProcessSummonStart()
        {
            this.m_battleSceneUI.SetBattleUIActiveState(BattleUIState.SummonProcess, true);
            this.m_battleTurnProcess.Activate();
            this.m_battleTurnProcess.AddBattleTurnJob(BattleTurnProcess.JobType.Summon);
            this.m_battleTurnProcess.AddTurnCommand(new CommandSummonedObjectAction(this.m_currentSummonedCreatureID));
        }

        /// <summary>
        /// The object manager sees the summon process as active for the whole playback. It is reset
        /// in the completion callback just before the scene is told the summon finished.
        /// </summary>
        public void OnProcessSummonEnd()
        {
            this.m_battleObjectManager.NotifySummonProcessEvent(true);
            this.m_battleTurnProcess.Play(() => 
                {
                    this.m_battleObjectManager.NotifySummonProcessEvent(false);
                    this.m_iBattleScene.SetProcessSummonFinish();
                });
        }

        /// <summary>
        /// Restores the configured time scale, using the replay value in replay mode, before the UI
        /// shows the resurrection notice.
        /// </summary>
        public void OnBattleRevive()
        {
            float originTimeScale = Singleton<BattleInfo>.Instance.IsReplayMode ? 
                Singleton<GameOptionInfo>.Instance.GetReplayTimeScale() : Singleton<GameOptionInfo>.Instance.GetBattleTimeScale();
            TimeScaleManager.Instance.ChangeOriginalTimeScale(originTimeScale);

            this.m_battleSceneUI.OnNotifyBattleResurrection();
        }

        /// <summary>
        /// Uses the skill in the slot last chosen by OnPlayerSelectSkill, which is 0 if none was
        /// chosen since OnTurnReadyEnd. Handles with no battle object are ignored.
        /// </summary>
        private void OnPlayerSelectSkillTarget(int targetHandle)
        {
            if (this.m_isWaitPlayerInput == false)
                return;

            var targetObject = this.m_battleObjectManager.GetBattleObjectComponent(targetHandle);
            if (targetObject != null)
            {
			    this.m_iBattleScene.UsePlayerSkill(this.m_skillStatus[this.m_playerSelectSkillIndex].Id, targetHandle);
            }
        }

        /// <summary>
        /// Choosing the current auto target again toggles it off: the handle becomes -1 before
        /// enemies are marked and before the scene stores it.
        /// </summary>
        private void OnPlayerSelectAutoTarget(int targetHandle)
        {
            if (this.m_iBattleScene.GetAutoTarget() == targetHandle)
            {
                targetHandle = -1;
            }

            foreach (var enemyObject in this.m_battleObjectManager.GetEnemyObjects())
            {
                enemyObject.SetBeAutoTargeted(enemyObject.IsDead == false && enemyObject.Handle == targetHandle);
            }

            this.m_iBattleScene.SetAutoTarget(targetHandle);
        }

        /// <summary>
        /// Moves each living player by the squared move distance. On the swap path a 0.5 second
        /// fade-out is scheduled 1 second into the move, so a 2 second move ends after the fade
        /// completes.
        /// </summary>
        private void OnStartMoveToStage(float sqrDistance)
        {
            foreach (var playerObject in this.m_battleObjectManager.GetPlayerObjects())
            {
                if (playerObject.IsDead == false)
                {
                    playerObject.MoveForStage(sqrDistance);
                }
            }

            if (this.m_willChangeBattleResource)
            {
                this.StartCoroutine(CoroutineUtil.DelayStart(StageFadeOutDelayTimeInMoving, () =>
                    {
                        ScreenFader.Instance.FadeOut(0.5f);
                    })
                );
            }
        }

        /// <summary>
        /// Stops each living player. On the swap path, the children of every player position
        /// transform, dead players included, move into holders under this component before the
        /// scene starts loading boss resources. Otherwise the stage start finishes.
        /// </summary>
        private void OnFinishMoveToStage()
        {
            foreach (var playerObject in this.m_battleObjectManager.GetPlayerObjects())
            {
                if (playerObject.IsDead == false)
                {
                    playerObject.StopForStage();
                }
            }

            if (this.m_willChangeBattleResource)
            {
                foreach (var playerObject in this.m_battleObjectManager.GetPlayerObjects())
                {
                    Transform tempParent = this.m_battleGroundInfo.GetPlayerPositionTransform(playerObject.PositionIndex);
                    AddToTempStorage(playerObject.PositionIndex, tempParent);
                }

                this.m_iBattleScene.StartLoadBossBattleResource();
            }
            else
            {
                this.m_iBattleScene.TryFinishProcessStartStage();
            }
        }

        /// <summary>
        /// Always takes child 0 because SetParent removes it from playerParent and shifts the rest
        /// down; stepping by index would skip children. Passing false keeps the local position,
        /// rotation and scale relative to the new holder.
        /// </summary>
        private void AddToTempStorage(int posIndex, Transform playerParent)
        {
            GameObject tempGroup;
            if (this.m_tempStorageForPlayerObject.TryGetValue(posIndex, out tempGroup) == false)
            {
                tempGroup = new GameObject(string.Format("Player{0}", posIndex));
                tempGroup.transform.SetParent(this.transform);
                this.m_tempStorageForPlayerObject.Add(posIndex, tempGroup);
            }

            while (playerParent.childCount > 0)
            {
                var t = playerParent.GetChild(0);
                t.SetParent(tempGroup.transform, false);
            }
        }

        /// <summary>
        /// Returns false without touching the UI when there is no intro camera, no dungeon data, or
        /// Play declines; callers then finish the stage start themselves. On true,
        /// OnFinishIntroCamera finishes it later.
        /// </summary>
        private bool PlayIntoCamera()
        {
            if (this.m_introCamera == null)
            {
                return false;
            }

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(BattleInfo.Instance.DungeonID);
            if (dungeonData == null)
            {
                return false;
            }

            if (this.m_introCamera.Play(dungeonData, this.IsBossStage, OnFinishIntroCamera) == false)
            {
                return false;
            }

            this.m_battleSceneUI.StageBoardUI.OnPlayIntoCamera();
            this.m_battleSceneUI.OptionMenuUI.OnPlayIntoCamera();
            return true;
        }

        private void OnFinishIntroCamera()
        {
            this.m_iBattleScene.TryFinishProcessStartStage();
            this.m_battleSceneUI.OptionMenuUI.OnFinishIntroCamera();
        }

        private void SetupReservedStageObjects()
        {
            this.m_battleObjectManager.LoadBattleObjects(this.ResourceStageIndex, this.m_reservedStageChrDatas);
        }

        /// <summary>
        /// A null array clears every object. Otherwise each object's handle is searched for
        /// linearly in targetHandles. Example: targets {5, 7} with objects 5, 6 and 7 make 5 and 7
        /// selectable but not 6.
        /// </summary>
        private void SetBattleObjectSelectableState(int[] targetHandles)
        {
            foreach (var battleObject in this.m_battleObjectManager.GetBattleObjects())
            {
                bool isSelectable = false;
                if (targetHandles != null)
                {
                    foreach (var e in targetHandles)
                    {
                        if (e == battleObject.Handle)
                        {
                            isSelectable = true;
                            break;
                        }
                    }
                }

                battleObject.SetSelectableStateForSkillTarget(this.m_turnOwnerObject, isSelectable);
            }
        }

        /// <summary>
        /// Null character data counts as no boss.
        /// </summary>
        private bool IsExistBoss(IEnumerable<ChrData> chrDatas)
        {
            if (chrDatas == null)
            {
                return false;
            }

            foreach (var chrData in chrDatas)
            {
                if (chrData.IsBoss)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false when there is no summoned object, otherwise whatever SkipAction reports.
        /// </summary>
        private bool OnSkipSummonedObjectAction()
        {
            var summonedObject = this.m_battleObjectManager.GetSummonedObject();
            if (summonedObject != null)
            {
                return summonedObject.SkipAction();
            }

            return false;
        }

        /// <summary>
        /// Unity calls OnApplicationQuit before it destroys objects on quit, so this flag is set by
        /// the time OnDestroy runs.
        /// </summary>
        private void OnApplicationQuit()
        {
            this.m_isApplicationIsQuitting = true;
        }

        private void OnDestroy()
        {
            if (this.m_isApplicationIsQuitting)
                return;

			this.m_battleObjectManager.RemoveAllBattleObjects();
        }

        /// <summary>
        /// Per-frame order: the turn process first, then the executer (null until Initialize), then
        /// per-object command updates.
        /// </summary>
        private void Update()
        {
            this.m_battleTurnProcess.Update();

            if (this.m_commandExecuter != null)
                this.m_commandExecuter.Update();

            this.m_battleObjectManager.UpdateBattleObjectCommands();
        }
	}
}
