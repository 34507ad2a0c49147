/*
 * Turns the battle logic's command stream into what one character shows on screen. A caller queues
 * commands with EnqueueCommand and pumps UpdateCommandExecute. Instant commands (damage, recovery,
 * buffs, stats, stun, sleep, freeze) apply and report finished within that call. Skill, defeat,
 * revive and event commands set m_isPlayingAction and hold the queue until FinishPlayingAction
 * runs. That release comes from an animator state hook, the end of the death fade, or a timer when
 * the animator lacks the matching behaviours. Initialize depends on Awake having created
 * Attribute, Status and the render state, and OnRemoveObject drops every listener except
 * OnEventEnabled and OnEventDisabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using TouchScript.Gestures;
using UnityEngine;

namespace ProjectRpg
{
    /// <summary>
    /// One fighter on the field, or a hero model shown in a screen. It plays the battle commands
    /// addressed to it one after another: damage, buffs and stats change its attribute and status
    /// at once, while a skill, a death, a revive or an event action runs until its animation ends.
    /// Animation states report back through the CharacterBehaviour state hooks; a model whose
    /// animator has no such states plays the same steps on a timer.
    /// </summary>
    [RequireComponent(typeof(SkillCamera))]
    public class BattleObjectComponent : MecanimObjectComponent
    {
        //==========================================================================================
        // 상수
        //==========================================================================================
        // 애니메이션 없이 재생할 때의 스킬 타이밍
        private const float DefaultSkillLength = 1.5f;
        /// <summary>
        /// Gap before each effect and before the exit in the timed skill; with 3 effects it lasts 4
        /// × 0.2 = 0.8 s.
        /// </summary>
        private const float SkillEffectIntervalWithoutAnimation = 0.2f;
        /// <summary>
        /// How long an event action lasts when the animator has no CharacterBehaviourEventAction
        /// state.
        /// </summary>
        private const float EventActionLengthWithoutAnimation = 0.5f;

        // 사망 연출
        private const float DeathDisappearDuration = 0.5f;
        /// <summary>
        /// Passed with the duration to m_renderState.Disappear; its callback hides, removes and
        /// finishes the object.
        /// </summary>
        private const float DeathDisappearEndDelay = 0.5f;
        /// <summary>
        /// Delay and time limit forwarded unchanged to the drop callback given at Initialize.
        /// </summary>
        private const float DropItemStartDelay = 0.3f;
        private const float DropItemLimitTime = 3.0f;

        /// <summary>
        /// Revive ends on this timer, not on an animation state, whichever animator the model has.
        /// </summary>
        private const float ReviveFinishDelay = 0.5f;

        /// <summary>
        /// Tint handed to HitEffect on each damage that plays a reaction.
        /// </summary>
        private static readonly Color HitColor = new Color(1.0f, 0.3f, 0.3f, 1.0f);

        //==========================================================================================
        // 이벤트 선언!
        //==========================================================================================
        public event Action OnEventEnabled;
        public event Action OnEventDisabled;
        public event Action<bool> OnEventInsideViewport;
        public event Action<Camera> OnEventChangedCamera;
        public event Action OnEventStartDeath;
        public event Action OnEventRevive;
        public event Action OnEventRemoveObject;

        /// <summary>
        /// Raised for every damage command, even on a dead object or one that ignores animation.
        /// </summary>
        public event Action<int> OnEventDamage;
        /// <summary>
        /// Raised only for bosses, with this handle and the command's running boss total.
        /// </summary>
        public event Action<int, int> OnEventBossTotalDamage;
        /// <summary>
        /// Carries the amount and the IsVampire flag; recovery changes no HP in this class.
        /// </summary>
        public event Action<int, bool> OnEventRecovery;
        /// <summary>
        /// Event kind and parameter of a CommandEvent, raised before its animation or timer starts.
        /// </summary>
        public event Action<BattleProcessorEvent, int> OnEventBattleProcess;
        public event Action<SkillID, ElementalType> OnEventSkillCasting;

        /// <summary>
        /// Raised on every SetSelectableStateForSkillTarget call with the final flag and the
        /// element relation.
        /// </summary>
        public event Action<bool, CorrelationType> OnEventSetSelectableStateForSkillTarget;
        public event Action<int> OnEventSelectForSkillTarget;
        public event Action<int> OnEventSelectForAutoTarget;

        /// <summary>
        /// True when the skill camera takes over, false when it lets go.
        /// </summary>
        public event Action<bool> OnEventActiveSkillCamera;
        public event Action OnEventEnterSkill;
        public event Action OnEventEffect;
        public event Action OnEventExitSkill;
        /// <summary>
        /// Raised after the skill camera is released and before the skill command finishes.
        /// </summary>
        public event Action OnEventExitSkillState;

        //==========================================================================================
        // 변수 선언!
        //==========================================================================================
        /// <summary>
        /// One command waiting to be played with the callbacks its sender gave.
        /// </summary>
        private class CommandEntry
        {
            /// <summary>
            /// A taking-time command keeps OnFinish in m_actionFinishPlaying until it ends.
            /// </summary>
            public CommandInfo Command;
            public Action OnActive;
            public Action OnFinish;
        }

        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// How far the skill camera follows the character when it moves during a skill; 1 keeps the
        /// camera still.
        /// </summary>
        [SerializeField]
        private float m_moveRatio = 1.0f;

        /// <summary>
        /// Commands in arrival order; only UpdateCommandExecute takes them out, while ResetState
        /// and OnRemoveObject empty it.
        /// </summary>
        private readonly Queue<CommandEntry> m_commandQueue = new Queue<CommandEntry>();
        /// <summary>
        /// Handles this object defeated during its current turn, each kept once; SetMyTurn empties
        /// it.
        /// </summary>
        private readonly List<int> m_defeatObjectHandlesInMyTurn = new List<int>();

        private SkillCamera m_skillCamera;
        private ObjectRenderState m_renderState;
        private Camera m_battleCamera;

        /// <summary>
        /// Null for UI models, which skip Initialize, so every call site checks it.
        /// </summary>
        private Action m_actionRemoveObject;
        private Action<float, float, Vector3, DropInfo> m_actionDropItem;

        // 재생 중인 동작(스킬, 사망, 부활, 이벤트)의 종료 콜백
        private Action m_actionFinishPlaying;
        /// <summary>
        /// While true, the queue stops at the first taking-time command; instant commands in front
        /// of it still run.
        /// </summary>
        private bool m_isPlayingAction;
        /// <summary>
        /// Set from PlaySkill until the skill state exits; OnSkillStateEnter reads its camera
        /// settings from it.
        /// </summary>
        private CommandUseSkill m_playingSkillCommand;
        /// <summary>
        /// Kept from PlayDefeat until StartDeathProcess takes its drop info.
        /// </summary>
        private CommandDefeat m_playingDefeatCommand;
        /// <summary>
        /// True only when SkillCamera.OnEnter accepted the skill; gates the per-frame update and
        /// the release.
        /// </summary>
        private bool m_isPlayingSkillCamera;

        private bool m_isSelectableForSkillTarget;
        private bool m_isSelectableForAutoTarget;
        /// <summary>
        /// Read only to warn when a defeat is recorded outside the turn.
        /// </summary>
        private bool m_isMyTurn;

        /// <summary>
        /// The three dummies are found by name in Awake and are null when the model lacks them.
        /// </summary>
        private Transform m_headDummy;
        private Transform m_hudDummy;
        private Transform m_bottomDummy;

        //==========================================================================================
        // 프로퍼티 정의!
        //==========================================================================================
        public int Handle { get; private set; }

        public ChrID CharacterID { get; private set; }

        public ElementalType Elemental { get; private set; }

        public bool IsEnemy { get; private set; }

        public bool IsBoss { get; private set; }

        public int PositionIndex { get; private set; }

        /// <summary>
        /// Set by PlayDefeat, cleared by PlayRevive and ResetState.
        /// </summary>
        public bool IsDead { get; private set; }

        /// <summary>
        /// Makes StartDeathProcess run once per death; PlayRevive clears it.
        /// </summary>
        public bool IsStartDeathProcess { get; private set; }

        public bool IsMirrored { get; private set; }

        /// <summary>
        /// Starts true in Awake and changes only through UpdateInsideViewport once a camera is set.
        /// </summary>
        public bool IsInsideViewport { get; private set; }

        public bool IsBeAutoTargeted { get; private set; }

        public BattleObjectAttribute Attribute { get; private set; }

        public BattleObjectStatus Status { get; private set; }

        /// <summary>
        /// Slot of the skill being played, or of the last one.
        /// </summary>
        public int SkillIndex { get; private set; }

        /// <summary>
        /// Where the object stands on its stage slot; skills that move it are measured from here.
        /// </summary>
        public Vector3 OriginPos { get; private set; }

        public float MoveRatio
        {
            // A zero or negative serialized value reads as 1.
            get { return m_moveRatio > 0.0f ? m_moveRatio : 1.0f; }
        }

        public Transform HeadDummy
        {
            // Falls back to the root transform when the model has no head dummy.
            get { return m_headDummy != null ? m_headDummy : transform; }
        }

        public static bool IsAlly(BattleObjectComponent battleObject, BattleObjectComponent otherBattleObject)
        {
            if (battleObject == null || otherBattleObject == null)
            {
                return false;
            }

            // Same side when both or neither are enemies; null on either side gives false.
            return battleObject.IsEnemy == otherBattleObject.IsEnemy;
        }

        //==========================================================================================
        // 초기화
        //==========================================================================================
        /// <summary>
        /// Sets the object up as a fighter from its battle data. A pooled object is reset first, so
        /// nothing of its earlier battle remains.
        /// </summary>
        public void Initialize(BattleObjectManager battleObjectManager, ChrData chrData, Camera battleCamera, Action actionRemoveObject, Action<float, float, Vector3, DropInfo> actionDropItem)
        {
            // Needs Awake to have run, since Attribute, Status and m_renderState are created
            // there.
            ResetState();

            Handle = chrData.Handle;
            CharacterID = chrData.ChrID;
            Elemental = Singleton<GameData>.Instance.GetCharacterElementalType(chrData.ChrID);
            IsEnemy = chrData.IsEnemy;
            IsBoss = chrData.IsBoss;
            PositionIndex = chrData.Position;

            m_actionRemoveObject = actionRemoveObject;
            m_actionDropItem = actionDropItem;

            Attribute.Initialize(chrData.MaxHp);
            Attribute.SetHp(chrData.Hp);
            Attribute.SetAttackPoint(chrData.AttackPoint);

            // Status gets this object as its owner before any buff command arrives.
            Status.Initialize(this);

            m_renderState.SetCharacterInfo(IsEnemy);
            m_skillCamera.LoadCommonSkillCamera();

            // Also hands the camera to the skill camera and raises OnEventChangedCamera.
            SetCamera(battleCamera);
            // Points every CharacterBehaviour in the animator at this object, so the state hooks
            // below are called.
            ChainCharacterBehaviours();
        }

        /// <summary>
        /// A hero model for a screen: no battle data, no commands, no camera.
        /// </summary>
        public void InitializeForUI(CharacterData characterData)
        {
            ResetState();

            // -1 marks a model with no battle handle, as does PositionIndex below.
            Handle = -1;
            CharacterID = characterData != null ? characterData.ID : ChrID.None;
            Elemental = Singleton<GameData>.Instance.GetCharacterElementalType(characterData);
            IsEnemy = false;
            IsBoss = false;
            PositionIndex = -1;

            // UI models are always drawn as allies.
            m_renderState.SetCharacterInfo(false);
            ChainCharacterBehaviours();
        }

        public void SetCamera(Camera battleCamera)
        {
            m_battleCamera = battleCamera;
            m_skillCamera.SetCamera(battleCamera);

            if (OnEventChangedCamera != null)
            {
                OnEventChangedCamera(battleCamera);
            }
        }

        /// <summary>
        /// Puts the object on its slot's origin and remembers that spot.
        /// </summary>
        public void SetStagePosition()
        {
            transform.localPosition = Vector3.zero;
            // Zeroing the local position puts the object on its parent slot; OriginPos keeps the
            // resulting world position.
            OriginPos = transform.position;
        }

        // 좌우 방향 반전 설정
        public void SetObjectMirror(bool isMirror)
        {
            IsMirrored = isMirror;

            // Flips only when the scale's sign disagrees with the wanted side, so repeated calls
            // never flip back; a scale x of 0 is never flipped.
            if ((IsMirrored == true && 0.0f < transform.localScale.x) ||
                (IsMirrored == false && transform.localScale.x < 0.0f))
            {
                Vector3 newScale = transform.localScale;
                newScale.x = newScale.x * -1.0f;
                transform.localScale = newScale;
            }
        }

        /// <summary>
        /// Screens draw their models on the UI layer.
        /// </summary>
        public void SetUiLayerRecursively(float modelScale)
        {
            gameObject.SetLayerRecursively(GameLayer.UI);
            // modelScale is only logged here; no scale is applied.
            DalnoTix.Log("BattleObject for UI : " + gameObject.name + ", scale(" + modelScale + ")", false);
        }

        /// <summary>
        /// Village heroes get a blob shadow at their feet, made once and kept.
        /// </summary>
        public void SetBlobShadow()
        {
            // A shadow anywhere below counts, so repeated calls make no second one.
            Transform shadow = FindChildRecursively(transform, GameConstant.BlobShadowName);
            if (shadow == null)
            {
                // The bottom dummy, or the root when it is missing, is given to the loader.
                GameObject shadowObject = Singleton<ResourceManager>.Instance.LoadEtc(GameConstant.BlobShadowName, false, m_bottomDummy != null ? m_bottomDummy : transform);
                if (shadowObject == null)
                {
                    return;
                }

                shadowObject.name = GameConstant.BlobShadowName;
                shadow = shadowObject.transform;
                // Zero local position puts it at its parent's origin.
                shadow.localPosition = Vector3.zero;
            }

            shadow.gameObject.SetActive(true);
        }

        //==========================================================================================
        // 표시
        //==========================================================================================
        public void ShowObject(bool isShow)
        {
            // Covers every renderer below, inactive ones included, and then passes the flag to
            // Status.
            SetRenderersEnabled(isShow);
            if (Status != null)
            {
                Status.ShowObject(isShow);
            }
        }

        public void ShowObjectInUI(bool isShow)
        {
            // Unlike ShowObject, Status is not told.
            SetRenderersEnabled(isShow);
        }

        /// <summary>
        /// Effects fixed to a village hero (children on the effect layer) show only with the high
        /// graphics option.
        /// </summary>
        public void RefreshSfxInVillage()
        {
            bool isShowSfx = GlobalShaderParameter.IsHighGraphicOption;
            foreach (Transform child in GetComponentsInChildren<Transform>(true))
            {
                // The root is skipped; a child is chosen by its layer alone.
                if (child != transform && child.gameObject.layer == (int)GameLayer.Sfx)
                {
                    child.gameObject.SetActive(isShowSfx);
                }
            }
        }

        public Transform GetHudDummy()
        {
            // Prefers the boss dummy, then the head dummy, then the root.
            return m_hudDummy != null ? m_hudDummy : HeadDummy;
        }

        /// <summary>
        /// The buff's effect at the dummy its data names, following the object when the data says
        /// so.
        /// </summary>
        public GameObject CreateBuffSfx(BuffResourceData buffResourceData)
        {
            if (buffResourceData == null || string.IsNullOrEmpty(buffResourceData.Sfx))
            {
                return null;
            }

            // An empty or unknown dummy name falls back to the root transform.
            Transform dummy = GetDummy(buffResourceData.SfxTargetDummy);
            return SfxFactory.LoadSfx(buffResourceData.Sfx, transform, dummy, buffResourceData.IsSfxFollow, buffResourceData.IsSfxOnGround, buffResourceData.IsSfxUseTurn);
        }

        //==========================================================================================
        // 턴 / 타겟 선택
        //==========================================================================================
        public void SetMyTurn(bool isMyTurn)
        {
            m_isMyTurn = isMyTurn;

            // Defeats are counted per turn, so a new turn starts with none.
            m_defeatObjectHandlesInMyTurn.Clear();
        }

        public void OnTurnReadyStart()
        {
            // Dead objects keep their pose; only living ones are forced back to idle.
            if (IsDead || m_animator == null)
            {
                return;
            }

            m_animator.SetTrigger(GameConstant.Parameter.ForceIdleHashID);
        }

        public void AddDefeatObjectHandleInMyTurn(int defeatedHandle)
        {
            if (m_isMyTurn == false)
            {
                // Logs only; the handle is still recorded below.
                DalnoTix.LogWarning("AddDefeatObjectHandleInMyTurn : not my turn : " + Handle);
            }

            if (m_defeatObjectHandlesInMyTurn.Contains(defeatedHandle) == false)
            {
                m_defeatObjectHandlesInMyTurn.Add(defeatedHandle);
            }
        }

        /// <summary>
        /// The HUD shows whether this object can be hit and how the turn owner's element fares
        /// against it.
        /// </summary>
        public void SetSelectableStateForSkillTarget(BattleObjectComponent turnOwner, bool isSelectable)
        {
            // A dead object is never selectable, whatever the caller asks.
            m_isSelectableForSkillTarget = isSelectable && IsDead == false;

            if (OnEventSetSelectableStateForSkillTarget != null)
            {
                // Without a turn owner, the relation is computed against ElementalType.None.
                ElementalType ownerElemental = turnOwner != null ? turnOwner.Elemental : ElementalType.None;
                OnEventSetSelectableStateForSkillTarget(m_isSelectableForSkillTarget, BattleFormula.CalcElementalCorrelation(ownerElemental, Elemental));
            }
        }

        public void SetSelectableStateForAutoTarget(bool isSelectable)
        {
            m_isSelectableForAutoTarget = isSelectable;
        }

        public void SetBeAutoTargeted(bool isTargeted)
        {
            IsBeAutoTargeted = isTargeted;
        }

        /// <summary>
        /// A tap picks this object as the skill target while it can be hit, otherwise as the auto
        /// battle target while that is allowed.
        /// </summary>
        public void OnTapped(object sender, EventArgs e)
        {
            if (IsDead)
            {
                return;
            }

            // Skill targeting wins; the auto target is offered only when skill selection is off.
            if (m_isSelectableForSkillTarget)
            {
                if (OnEventSelectForSkillTarget != null)
                {
                    OnEventSelectForSkillTarget(Handle);
                }
            }
            else if (m_isSelectableForAutoTarget)
            {
                if (OnEventSelectForAutoTarget != null)
                {
                    OnEventSelectForAutoTarget(Handle);
                }
            }
        }

        //==========================================================================================
        // 이동
        //==========================================================================================
        public void MoveForStage(float sqrDistance)
        {
            if (m_animator != null)
            {
                // sqrDistance is only tested against zero, to start or stop the walk.
                m_animator.SetBool(GameConstant.Parameter.MoveHashID, sqrDistance > 0.0f);
            }
        }

        public void StopForStage()
        {
            if (m_animator != null)
            {
                m_animator.SetBool(GameConstant.Parameter.MoveHashID, false);
            }

            // The stopping point becomes the origin that later skills measure from.
            OriginPos = transform.position;
        }

        /// <summary>
        /// The field stands still while a summoned creature acts.
        /// </summary>
        public void OnSummonProcessState(bool isActive)
        {
            if (m_animator != null)
            {
                // CommandFreeze writes the same speed, so whichever runs last decides.
                m_animator.speed = isActive ? 0.0f : 1.0f;
            }
        }

        //==========================================================================================
        // 커맨드
        //==========================================================================================
        /// <summary>
        /// onActive runs when the command starts playing and onFinish when it has played; either
        /// may be null.
        /// </summary>
        public void EnqueueCommand(CommandInfo command, Action onActive, Action onFinish)
        {
            if (command == null)
            {
                // A null command is dropped and neither callback runs.
                return;
            }

            m_commandQueue.Enqueue(new CommandEntry { Command = command, OnActive = onActive, OnFinish = onFinish });
        }

        /// <summary>
        /// Plays queued commands in order. A command that takes time holds back the ones behind
        /// it until it ends.
        /// </summary>
        public void UpdateCommandExecute()
        {
            // Loops so that all instant commands at the front run in one call.
            while (m_commandQueue.Count > 0)
            {
                CommandEntry entry = m_commandQueue.Peek();
                bool isTakingTime = IsTakingTimeCommand(entry.Command);
                if (isTakingTime && m_isPlayingAction)
                {
                    // The entry stays queued and is tried again on a later call.
                    return;
                }

                m_commandQueue.Dequeue();

                if (entry.OnActive != null)
                {
                    entry.OnActive();
                }

                if (isTakingTime)
                {
                    // The flag and finish callback are stored before the command starts, so a
                    // finish it triggers finds them.
                    m_isPlayingAction = true;
                    m_actionFinishPlaying = entry.OnFinish;
                    ExecuteTakingTimeCommand(entry.Command);
                }
                else
                {
                    ExecuteCommand(entry.Command);
                    // Instant commands report finished right after they apply.
                    if (entry.OnFinish != null)
                    {
                        entry.OnFinish();
                    }
                }
            }
        }

        public int GetSkillEffectEventCount(int skillSlotIndex)
        {
            AnimationClip clip = GetSkillClip(skillSlotIndex);
            if (clip == null)
            {
                return 0;
            }

            int count = 0;
            foreach (AnimationEvent ev in clip.events)
            {
                // Counts only events calling ClipEventEffect, the method below that raises
                // OnEventEffect.
                if (ev.functionName == "ClipEventEffect")
                {
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Length in seconds of the current skill's clip.
        /// </summary>
        public float GetSkillLength()
        {
            AnimationClip clip = GetSkillClip(SkillIndex);
            // A missing or zero-length clip gives 1.5 s.
            return clip != null && clip.length > 0.0f ? clip.length : DefaultSkillLength;
        }

        /// <summary>
        /// Called when the object leaves the field, before it is pooled or destroyed.
        /// </summary>
        public void OnRemoveObject()
        {
            if (OnEventRemoveObject != null)
            {
                OnEventRemoveObject();
            }

            // Stopping coroutines ends a running fade or timer; FinishPlayingAction still hands
            // any pending finish callback its call.
            StopAllCoroutines();
            FinishPlayingAction();
            m_commandQueue.Clear();

            if (Status != null)
            {
                Status.Clear();
            }
            if (Attribute != null)
            {
                Attribute.Clear();
            }

            // Runs after OnEventRemoveObject was raised, so its listeners hear the removal first.
            ResetEvents();
        }

        //==========================================================================================
        // 애니메이션 상태 이벤트 (CharacterBehaviour)
        //==========================================================================================
        public void OnSkillStateEnter()
        {
            if (OnEventEnterSkill != null)
            {
                OnEventEnterSkill();
            }

            // The camera runs only for skills that ask for it and have a JobTask to supply the
            // target type.
            if (m_playingSkillCommand != null && m_playingSkillCommand.IsUseSkillCamera && m_playingSkillCommand.JobTask != null)
            {
                m_skillCamera.SetPlayType(m_playingSkillCommand.CameraPlayType);
                // OnEnter may decline; its answer decides whether update and exit touch the
                // camera.
                m_isPlayingSkillCamera = m_skillCamera.OnEnter(this, m_playingSkillCommand.JobTask.SkillTargetType, m_playingSkillCommand.JobTask.IsSingleTarget);

                if (m_isPlayingSkillCamera && OnEventActiveSkillCamera != null)
                {
                    OnEventActiveSkillCamera(true);
                }
            }
        }

        public void OnSkillStateUpdate(Animator animator, AnimatorStateInfo stateInfo)
        {
            if (m_isPlayingSkillCamera)
            {
                // normalizedTime is 0 at the state's start and 1 at the end of one play.
                m_skillCamera.OnUpdate(stateInfo.normalizedTime);
            }
        }

        /// <summary>
        /// Order: skill exit, the camera back, the state exit, then the command's finish.
        /// </summary>
        public void OnSkillStateExit()
        {
            if (OnEventExitSkill != null)
            {
                OnEventExitSkill();
            }

            if (m_isPlayingSkillCamera)
            {
                m_isPlayingSkillCamera = false;
                m_skillCamera.OnExit();

                if (OnEventActiveSkillCamera != null)
                {
                    OnEventActiveSkillCamera(false);
                }
            }

            if (OnEventExitSkillState != null)
            {
                OnEventExitSkillState();
            }

            // Only a skill started by PlaySkill ends the action; a second exit finds the field
            // null and does nothing.
            if (m_playingSkillCommand != null)
            {
                m_playingSkillCommand = null;
                FinishPlayingAction();
            }
        }

        public void OnEventActionStateExist()
        {
            // Ends the playing event action; the call does nothing when no action is playing.
            FinishPlayingAction();
        }

        /// <summary>
        /// Fades the dead object out, drops its items and then lets its death command finish.
        /// </summary>
        public void StartDeathProcess()
        {
            if (IsStartDeathProcess)
            {
                return;
            }
            IsStartDeathProcess = true;

            if (OnEventStartDeath != null)
            {
                OnEventStartDeath();
            }

            // Taken and cleared, so the drop is handed over once per death.
            CommandDefeat defeatCommand = m_playingDefeatCommand;
            m_playingDefeatCommand = null;

            if (defeatCommand != null && defeatCommand.DropInfo != null && m_actionDropItem != null)
            {
                m_actionDropItem(DropItemStartDelay, DropItemLimitTime, transform.position, defeatCommand.DropInfo);
            }

            // The callback hides, removes and only then finishes, so the defeat command ends after
            // the fade.
            StartCoroutine(m_renderState.Disappear(DeathDisappearDuration, DeathDisappearEndDelay, () =>
            {
                ShowObject(false);

                if (m_actionRemoveObject != null)
                {
                    m_actionRemoveObject();
                }

                FinishPlayingAction();
            }));
        }

        //==========================================================================================
        // private 메소드 선언!
        //==========================================================================================
        private static bool IsTakingTimeCommand(CommandInfo command)
        {
            // Exactly these four kinds block the queue; every other command is instant.
            return command is CommandUseSkill || command is CommandDefeat || command is CommandRevive || command is CommandEvent;
        }

        private void ExecuteCommand(CommandInfo command)
        {
            if (command is CommandDamage)
            {
                ExecuteDamage((CommandDamage)command);
            }
            else if (command is CommandRecovery)
            {
                CommandRecovery recovery = (CommandRecovery)command;
                if (OnEventRecovery != null)
                {
                    OnEventRecovery(recovery.Amount, recovery.IsVampire);
                }
            }
            else if (command is CommandAddBuff)
            {
                CommandAddBuff addBuff = (CommandAddBuff)command;
                // The buff's owner, ID, level, duration and handle are copied into the entry
                // Status keeps.
                Status.AddBuff(new BuffActInfo(addBuff.OwnerHandle, addBuff.BuffID, addBuff.BuffLevel, addBuff.Duration, addBuff.BuffHandle));
            }
            else if (command is CommandRemoveBuff)
            {
                Status.RemoveBuff(((CommandRemoveBuff)command).BuffHandle);
            }
            else if (command is CommandRemoveAllBuff)
            {
                Status.RemoveAllBuff();
            }
            else if (command is CommandUpdateBuff)
            {
                CommandUpdateBuff updateBuff = (CommandUpdateBuff)command;
                Status.RefreshBuffRemainTime(updateBuff.BuffHandle, updateBuff.RemainDuration);
            }
            else if (command is CommandEventBuffExecute)
            {
                Status.OnEventBuffExecute(((CommandEventBuffExecute)command).BuffID);
            }
            else if (command is CommandModifyIntStat)
            {
                ExecuteModifyIntStat((CommandModifyIntStat)command);
            }
            else if (command is CommandStun)
            {
                SetAnimatorBool(GameConstant.Parameter.StunHashID, ((CommandStun)command).IsStun);
            }
            else if (command is CommandSleep)
            {
                // Sleep drives the stun parameter too, so ending a sleep also clears a stun.
                SetAnimatorBool(GameConstant.Parameter.StunHashID, ((CommandSleep)command).IsSleep);
            }
            else if (command is CommandFreeze)
            {
                // A frozen object holds its pose.
                if (m_animator != null)
                {
                    // Speed 0 holds the pose; unfreezing sets 1, ending any summon pause too.
                    m_animator.speed = ((CommandFreeze)command).IsFreeze ? 0.0f : 1.0f;
                }
            }
            else
            {
                // Logged and skipped; the sender still gets its OnFinish.
                DalnoTix.LogWarning("BattleObject(" + Handle + ") : not handled command : " + command);
            }
        }

        private void ExecuteDamage(CommandDamage command)
        {
            if (OnEventDamage != null)
            {
                OnEventDamage(command.Damage);
            }

            if (IsBoss && OnEventBossTotalDamage != null)
            {
                // The boss total comes from the command, not from a sum kept here.
                OnEventBossTotalDamage(Handle, command.GetRuntimeBossTotalDamage());
            }

            // Listeners above have already heard the damage; only the motion and tint are skipped.
            if (command.IsIgnoreAnimation || IsDead)
            {
                return;
            }

            // The hurt trigger is left out while an action plays; the tint below still shows.
            if (m_animator != null && m_isPlayingAction == false)
            {
                m_animator.SetTrigger(GameConstant.Parameter.HurtHashID);
            }

            StartCoroutine(m_renderState.HitEffect(HitColor, 0.05f, 0.1f, 0.15f));
        }

        private void ExecuteModifyIntStat(CommandModifyIntStat command)
        {
            // Other stat types are ignored.
            switch (command.Type)
            {
                case CharacterStatType.AttackPoint:
                    Attribute.SetAttackPoint(command.Value);
                    break;
                case CharacterStatType.Hp:
                    Attribute.SetHp(command.Value);
                    break;
                case CharacterStatType.MaxHp:
                    Attribute.SetMaxHp(command.Value);
                    break;
            }
        }

        private void ExecuteTakingTimeCommand(CommandInfo command)
        {
            if (command is CommandUseSkill)
            {
                PlaySkill((CommandUseSkill)command);
            }
            else if (command is CommandDefeat)
            {
                PlayDefeat((CommandDefeat)command);
            }
            else if (command is CommandRevive)
            {
                PlayRevive((CommandRevive)command);
            }
            else if (command is CommandEvent)
            {
                PlayEventAction((CommandEvent)command);
            }
        }

        private void PlaySkill(CommandUseSkill command)
        {
            m_playingSkillCommand = command;
            // Kept after the skill ends, so GetSkillLength reads the last slot.
            SkillIndex = command.SkillSlot;

            if (OnEventSkillCasting != null)
            {
                // The skill ID is looked up per character and slot, only when someone listens.
                SkillID skillID = Singleton<GameData>.Instance.GetCharacterSkillID(CharacterID, command.SkillSlot);
                OnEventSkillCasting(skillID, Elemental);
            }

            int trigger = GameConstant.Parameter.GetSkillAnimatorTrigger(command.SkillSlot);
            // Animated only when skill states exist and the slot has a nonzero trigger; otherwise
            // it runs on the timer.
            if (HasStateBehaviours<CharacterBehaviourSkill>() && trigger != 0)
            {
                m_animator.SetTrigger(trigger);
            }
            else
            {
                // At least one effect step, so a skill whose clip has no effect events still
                // raises OnEventEffect once.
                StartCoroutine(PlaySkillWithoutAnimation(Mathf.Max(1, GetSkillEffectEventCount(command.SkillSlot))));
            }
        }

        /// <summary>
        /// The skill's steps on a timer: enter, each effect, then exit.
        /// </summary>
        private IEnumerator PlaySkillWithoutAnimation(int effectEventCount)
        {
            // Runs at once inside StartCoroutine; the first wait comes before any effect.
            OnSkillStateEnter();

            for (int i = 0; i < effectEventCount; ++i)
            {
                yield return new WaitForSeconds(SkillEffectIntervalWithoutAnimation);
                InvokeEventEffect();
            }

            yield return new WaitForSeconds(SkillEffectIntervalWithoutAnimation);
            // The exit finishes the action through m_playingSkillCommand, as the animated path
            // does.
            OnSkillStateExit();
        }

        private void PlayDefeat(CommandDefeat command)
        {
            // Marked dead at once, so taps, selection and hurt motions stop before the fade.
            IsDead = true;
            m_playingDefeatCommand = command;
            m_isSelectableForSkillTarget = false;
            IsBeAutoTargeted = false;

            // The idle state starts the death process once the hurt motion is over.
            if (HasStateBehaviours<CharacterBehaviourIdle>())
            {
                m_animator.SetTrigger(GameConstant.Parameter.HurtHashID);
            }
            else
            {
                // With no idle behaviour to wait for, the fade starts now.
                StartDeathProcess();
            }
        }

        private void PlayRevive(CommandRevive command)
        {
            IsDead = false;
            IsStartDeathProcess = false;

            // Undoes the fade left by the death process.
            m_renderState.ResetRendererState();
            ShowObject(true);
            // Clears a stun or sleep held from before death.
            SetAnimatorBool(GameConstant.Parameter.StunHashID, false);
            if (m_animator != null)
            {
                m_animator.SetTrigger(GameConstant.Parameter.ForceIdleHashID);
            }

            if (OnEventRevive != null)
            {
                OnEventRevive();
            }

            // The revive command finishes after this fixed delay.
            StartCoroutine(CoroutineUtil.DelayStart(ReviveFinishDelay, FinishPlayingAction));
        }

        private void PlayEventAction(CommandEvent command)
        {
            if (OnEventBattleProcess != null)
            {
                OnEventBattleProcess(command.Event, command.Param);
            }

            if (HasStateBehaviours<CharacterBehaviourEventAction>())
            {
                // The event action state's exit calls OnEventActionStateExist, which finishes the
                // command.
                m_animator.SetTrigger(GameConstant.Parameter.EventAction01HashID);
            }
            else
            {
                StartCoroutine(CoroutineUtil.DelayStart(EventActionLengthWithoutAnimation, FinishPlayingAction));
            }
        }

        /// <summary>
        /// Ends the playing action once; later calls for the same action do nothing.
        /// </summary>
        private void FinishPlayingAction()
        {
            if (m_isPlayingAction == false)
            {
                return;
            }

            // Cleared before the callback, so a callback that starts the next command can store
            // its own finish.
            m_isPlayingAction = false;

            Action actionFinish = m_actionFinishPlaying;
            m_actionFinishPlaying = null;
            if (actionFinish != null)
            {
                actionFinish();
            }
        }

        private void InvokeEventEffect()
        {
            if (OnEventEffect != null)
            {
                OnEventEffect();
            }
        }

        private bool HasStateBehaviours<T>() where T : StateMachineBehaviour
        {
            if (m_animator == null || m_animator.runtimeAnimatorController == null)
            {
                return false;
            }

            T[] behaviours = m_animator.GetBehaviours<T>();
            // Behaviours from all states count; one is enough.
            return behaviours != null && behaviours.Length > 0;
        }

        private void SetAnimatorBool(int hashID, bool value)
        {
            if (m_animator != null)
            {
                m_animator.SetBool(hashID, value);
            }
        }

        /// <summary>
        /// The clip of a skill slot is the one named after its trigger, e.g. "Skill01".
        /// </summary>
        private AnimationClip GetSkillClip(int skillSlotIndex)
        {
            if (m_animator == null || m_animator.runtimeAnimatorController == null)
            {
                return null;
            }

            string skillName;
            switch (skillSlotIndex)
            {
                // Slots 0 to 2 map to the three skill names; any other slot has no clip.
                case 0: skillName = GameConstant.Parameter.Skill01; break;
                case 1: skillName = GameConstant.Parameter.Skill02; break;
                case 2: skillName = GameConstant.Parameter.Skill03; break;
                default: return null;
            }

            foreach (AnimationClip clip in m_animator.runtimeAnimatorController.animationClips)
            {
                // Matched by name ending, ignoring case, and the first match wins.
                if (clip != null && clip.name.EndsWith(skillName, StringComparison.OrdinalIgnoreCase))
                {
                    return clip;
                }
            }
            return null;
        }

        private void ChainCharacterBehaviours()
        {
            if (m_animator == null || m_animator.runtimeAnimatorController == null)
            {
                return;
            }

            foreach (CharacterBehaviour behaviour in m_animator.GetBehaviours<CharacterBehaviour>())
            {
                // Every CharacterBehaviour gets this object, whatever state it sits on.
                behaviour.BattleComp = this;
            }
        }

        private void SetRenderersEnabled(bool isEnabled)
        {
            // Inactive children included.
            foreach (Renderer objectRenderer in GetComponentsInChildren<Renderer>(true))
            {
                objectRenderer.enabled = isEnabled;
            }
        }

        private Transform GetDummy(string dummyName)
        {
            if (string.IsNullOrEmpty(dummyName))
            {
                return transform;
            }

            Transform dummy = FindChildRecursively(transform, dummyName);
            return dummy != null ? dummy : transform;
        }

        private static Transform FindChildRecursively(Transform parent, string childName)
        {
            // Depth first: a child's whole subtree is searched before its next sibling, so the
            // first match in that order wins.
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);
                if (child.name == childName)
                {
                    return child;
                }

                Transform found = FindChildRecursively(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Back to a fresh fighter: alive, visible, no queued commands, no playing action.
        /// </summary>
        private void ResetState()
        {
            m_commandQueue.Clear();
            m_defeatObjectHandlesInMyTurn.Clear();
            m_isPlayingAction = false;
            m_actionFinishPlaying = null;
            m_playingSkillCommand = null;
            m_playingDefeatCommand = null;
            m_isPlayingSkillCamera = false;
            m_isSelectableForSkillTarget = false;
            m_isSelectableForAutoTarget = false;
            m_isMyTurn = false;

            IsDead = false;
            IsStartDeathProcess = false;
            IsBeAutoTargeted = false;
            SkillIndex = 0;

            // Undoes a death fade left from the object's previous use.
            m_renderState.ResetRendererState();
            ShowObject(true);

            if (m_animator != null)
            {
                // Undoes a freeze or summon pause from before.
                m_animator.speed = 1.0f;
            }
        }

        private void ResetEvents()
        {
            // OnEventEnabled and OnEventDisabled are left subscribed.
            OnEventInsideViewport = null;
            OnEventChangedCamera = null;
            OnEventStartDeath = null;
            OnEventRevive = null;
            OnEventRemoveObject = null;
            OnEventDamage = null;
            OnEventBossTotalDamage = null;
            OnEventRecovery = null;
            OnEventBattleProcess = null;
            OnEventSkillCasting = null;
            OnEventSetSelectableStateForSkillTarget = null;
            OnEventSelectForSkillTarget = null;
            OnEventSelectForAutoTarget = null;
            OnEventActiveSkillCamera = null;
            OnEventEnterSkill = null;
            OnEventEffect = null;
            OnEventExitSkill = null;
            OnEventExitSkillState = null;
        }

        private void UpdateInsideViewport()
        {
            if (m_battleCamera == null)
            {
                return;
            }

            Vector3 viewportPoint = m_battleCamera.WorldToViewportPoint(HeadDummy.position);
            // Inside means in front of the camera (z > 0) and within the 0 to 1 square; (0.5, 1.2,
            // 3) is outside.
            bool isInside = viewportPoint.z > 0.0f && viewportPoint.x >= 0.0f && viewportPoint.x <= 1.0f && viewportPoint.y >= 0.0f && viewportPoint.y <= 1.0f;

            // Raised only when the answer changes.
            if (isInside != IsInsideViewport)
            {
                IsInsideViewport = isInside;
                if (OnEventInsideViewport != null)
                {
                    OnEventInsideViewport(isInside);
                }
            }
        }

        //==========================================================================================
        // 애니메이션 이벤트 함수 정의!
        //==========================================================================================
        private void ClipEventEffect()
        {
            // Called by clip animation events; GetSkillEffectEventCount counts these same events.
            InvokeEventEffect();
        }

        //==========================================================================================
        // 유니티 이벤트 함수 정의!
        //==========================================================================================
        private void Awake()
        {
            m_skillCamera = GetComponent<SkillCamera>();
            if (m_skillCamera == null)
            {
                // Added when missing, so m_skillCamera is never null afterwards.
                m_skillCamera = gameObject.AddComponent<SkillCamera>();
            }

            if (m_animator == null)
            {
                // When none is assigned, the animator may sit on a child model.
                m_animator = GetComponentInChildren<Animator>();
            }

            Attribute = GetComponent<BattleObjectAttribute>();
            if (Attribute == null)
            {
                Attribute = gameObject.AddComponent<BattleObjectAttribute>();
            }

            Status = GetComponent<BattleObjectStatus>();
            if (Status == null)
            {
                Status = gameObject.AddComponent<BattleObjectStatus>();
            }

            // Built with the fade shader, which is found through the asset bundles.
            m_renderState = new ObjectRenderState(gameObject, AssetBundleShaderFinder.ShaderType.CharacterFade);

            m_headDummy = FindChildRecursively(transform, DummyType.HeadDummy00.ToString());
            m_hudDummy = FindChildRecursively(transform, DummyType.BossDummy00.ToString());
            m_bottomDummy = FindChildRecursively(transform, DummyType.BottomDummy00.ToString());

            // Counts as visible until the first LateUpdate check with a camera.
            IsInsideViewport = true;
        }

        private void OnEnable()
        {
            TapGesture tapGesture = GetComponent<TapGesture>();
            if (tapGesture != null)
            {
                // Hooked in OnEnable and removed in OnDisable, so a disabled object gets no taps
                // and the handler is not added twice.
                tapGesture.Tapped += OnTapped;
            }

            if (OnEventEnabled != null)
            {
                OnEventEnabled();
            }
        }

        private void OnDisable()
        {
            TapGesture tapGesture = GetComponent<TapGesture>();
            if (tapGesture != null)
            {
                tapGesture.Tapped -= OnTapped;
            }

            if (OnEventDisabled != null)
            {
                OnEventDisabled();
            }
        }

        private void LateUpdate()
        {
            // Checked every frame after animation has moved the head dummy.
            UpdateInsideViewport();
        }
    }
}
