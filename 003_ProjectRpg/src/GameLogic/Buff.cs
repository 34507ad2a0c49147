/*
 * Models a timed or permanent status on a battle object together with the conditional effect chain
 * behind it. A Buff holds up to three optional operators: an active operator run in each pre-turn
 * phase, a passive operator that adjusts attributes and reacts to triggers, and a
 * ConditionEffectOperator. The ConditionEffectOperator gates its own active and passive operators
 * behind a list of ConditionEffect checks. The constructor hands each operator that is present the
 * EffectReason and the level, then starts the countdown. SetOwner and SetCreator must follow
 * before any turn phase, because those paths read the owner's handle and the creator's attributes.
 * After that, ProcessPreTurnPhase and ProcessPostTurnPhase run each turn, and IsExpired tells the
 * caller when to remove the buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    [Serializable]
    public class Buff
    {
        /// <summary>
        /// RemainDuration is first set to 0 and then replaced by StartDuration at the end, so a new
        /// buff begins with its full Duration and is flagged as added in the current turn.
        /// </summary>
        public Buff(BuffID id, BuffTarget buffTarget, int buffLevel, int groupID, int duration, bool isDuplicate, bool isDebuff, int handle, bool isPermanent, bool isPassive, ActiveEffectOperator activeEffectOperator, PassiveEffectOperator passiveEffectOperator, ConditionEffectOperator conditionEffectOperator)
        {
            this.Id = id;
            this.m_buffTarget = buffTarget;
            this.Level = buffLevel;
            this.GroupID = groupID;
            this.RemainDuration = 0;
            this.Duration = duration;
            this.IsDuplicate = isDuplicate;
            this.IsDebuff = isDebuff;
            this.Handle = handle;
            this.IsAddCurrentTurn = false;
            this.IsPermanent = isPermanent;
            this.IsPassive = isPassive;
            // The actor handle starts at -1 until SetCreator fills it in, and the buff's id
            // identifies the source.
            m_effectReason = new EffectReason(-1, EffectReasonType.Buff, (int)id);
            m_activeEffectOperator = activeEffectOperator;
            m_passiveEffectOperator = passiveEffectOperator;
            m_conditionEffectOperator = conditionEffectOperator;

            if (m_activeEffectOperator != null)
            {
                m_activeEffectOperator.SetEffectReason(m_effectReason);
            }

            if (m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.SetEffectReason(m_effectReason);
                // The passive operator receives the level directly. The condition operator only
                // forwards it to a passive operator it already holds, so its SetEffectOperator
                // must have run before this constructor for the level to arrive.
                m_passiveEffectOperator.SetLevel(buffLevel);
            }

            if (m_conditionEffectOperator != null)
            {
                m_conditionEffectOperator.SetEffectReason(m_effectReason);
                m_conditionEffectOperator.SetBuffLevel(buffLevel);
            }
            StartDuration();
        }


        private WeakReference<DAGameObject> m_creator = new WeakReference<DAGameObject> (null);
        private WeakReference<DAGameObject> m_owner = new WeakReference<DAGameObject>(null);

        [SerializeField] private BuffTarget m_buffTarget;
        [SerializeField] private EffectReason m_effectReason;
        private Attr m_attr;
        /// <summary>
        /// True from StartDuration until the next pre- or post-turn phase; it keeps a buff started
        /// mid-turn from losing a turn of duration in that same turn's post phase.
        /// </summary>
        private SecureBool IsAddCurrentTurn;

        [SerializeField]
        public SecureEnum<BuffID> Id { get; private set; }
        [SerializeField]
        public BuffTargetParam TargetParam { get; private set; }
        public SecureInteger RemainDuration { get; private set; }
        public SecureInteger Duration { get; private set; }
        public SecureBool IsDuplicate { get; private set; }
        public SecureBool IsDebuff { get; private set; }
        public SecureInteger Handle { get; private set; }
        public SecureInteger Level { get; private set; }
        public SecureInteger GroupID { get; private set; }
        public SecureBool IsPermanent { get; private set; }
        public SecureBool IsPassive { get; private set; }
        /// <summary>
        /// Returns -1 when no creator has been set.
        /// </summary>
        public int CreatorHandle
        {
            get
            {
                if(m_creator.Target==null)
                {
                    return -1;
                }
                return m_creator.Target.GetHandle();
            }
        }
        public int OwnerHandle
        {
            get
            {
                if(m_owner.Target==null)
                {
                    return -1;
                }
                return m_owner.Target.GetHandle();
            }
        }
        public PassiveEffectOperator PassiveEffectOperator { get { return m_passiveEffectOperator; }}

        [SerializeField]
        private ActiveEffectOperator m_activeEffectOperator;
        [SerializeField]
        private PassiveEffectOperator m_passiveEffectOperator;
        [SerializeField]
        private ConditionEffectOperator m_conditionEffectOperator;

        /// <summary>
        /// Clears the latched hit flag of every condition, so the next trigger sequence must
        /// satisfy all of them again.
        /// </summary>
        public void ResetCondition()
        {
            if (m_conditionEffectOperator != null)
            {
                m_conditionEffectOperator.ResetCondition();
            }
        }
        
        public void SetCreator(DAGameObject creator)
        {
            m_creator.Target = creator;
            // Writes the creator into the EffectReason so that effects can report who caused them.
            m_effectReason.ActorHandle = creator.GetHandle();
            // A creator without a GocAttribute component gets a default Attr. The critical and
            // elemental fields are then zeroed, so the periodic active effect that Execute runs
            // with m_attr never crits and carries no element.
            var tmpCreator = creator.GetComponent<GocAttribute>();
            if (tmpCreator != null)
            {
                m_attr = creator.GetComponent<GocAttribute>().GetAttribute();
            }
            else
            {
                m_attr = new Attr();
            }
            // ここでは計算しない
            m_attr.CriticalPercent = 0;
            m_attr.CriticalDamagePercent = 0;
            m_attr.Elemental = ElementalType.None;
        }

        /// <summary>
        /// Runs the condition checks for an upcoming attack (isActor true) or defense. If all of
        /// them pass and passiveEffectAttr is given, the conditional passive effect is applied to
        /// the owner.
        /// </summary>
        public void CheckApplyCondition(DAGameObject target, PassiveEffectAttribute passiveEffectAttr, AdditionalSkillEffectData data, bool isActor)
        {
            if (m_conditionEffectOperator != null)
            {
                m_conditionEffectOperator.CheckApplyCondition(m_owner.Target, target, passiveEffectAttr, data, isActor);
            }
        }

        /// <summary>
        /// Sends a trigger both to the buff's own passive operator and to its condition operator;
        /// OnTriggerEventForConditionEffect below sends it only to the condition operator.
        /// </summary>
        public void OnTriggerEvent(Action<PassiveEffect, DAGameObject, EffectReason> passiveEffectTriggerCallFn, Func<ConditionEffect, DAGameObject, EffectReason, bool> conditionEffectTriggerCallFn)
        {
            if (m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.OnTriggerEvent(m_owner.Target, passiveEffectTriggerCallFn);
            }
            if (m_conditionEffectOperator != null)
            {
                m_conditionEffectOperator.OnTriggerEvent(m_owner.Target, passiveEffectTriggerCallFn, conditionEffectTriggerCallFn);
            }
        }
        public void OnTriggerEventForConditionEffect(Action<PassiveEffect, DAGameObject, EffectReason> passiveEffectTriggerCallFn, Func<ConditionEffect, DAGameObject, EffectReason, bool> conditionEffectTriggerCallFn)
        {
            if (m_conditionEffectOperator != null)
            {
                m_conditionEffectOperator.OnTriggerEvent(m_owner.Target, passiveEffectTriggerCallFn, conditionEffectTriggerCallFn);
            }
        }

        /// <summary>
        /// Runs the conditional active effect only when every condition is hit and isBeforeDamage
        /// matches the phase the condition operator was set up with.
        /// </summary>
        public void ExecuteHitConditionOperator(DAGameObject actor, DAGameObject target,Attr attr, AdditionalSkillEffectData data, bool isBeforeDamage)
        {            
            if (m_conditionEffectOperator != null)
            {
                m_conditionEffectOperator.ExecuteHitConditionOperation(m_owner.Target, actor, target, attr, data, isBeforeDamage);
            }
        }

        /// <summary>
        /// Phase-independent variant that runs the conditional active effect with a fresh Attr and
        /// empty AdditionalSkillEffectData.
        /// </summary>
        public void ExecuteHitConditionOperator(DAGameObject actor, DAGameObject target)
        {
            if (m_conditionEffectOperator != null)
            {
                m_conditionEffectOperator.ExecuteHitConditionOperation(m_owner.Target, actor, target);
            }
        }

        public void SetOwner(DAGameObject owner)
        {
            m_owner.Target = owner;
        }

        /// <summary>
        /// A permanent buff never expires. Any other buff is done when its countdown is zero or
        /// below, or when its passive operator asks to be destroyed. Reaching zero does not remove
        /// the buff by itself; the caller has to act on this result.
        /// </summary>
        public bool IsExpired()
        {
            if (IsPermanent)
            {
                return false;
            }
            var isDestroy = false;
            if (m_passiveEffectOperator != null)
            {
                isDestroy = m_passiveEffectOperator.IsDestroy();
            }
            return RemainDuration <= 0 || isDestroy;
        }

        /// <summary>
        /// Delegates to the BuffTarget strategy given at construction, with the owner as the
        /// reference object.
        /// </summary>
        public bool IsRelatedBuff(DAGameObject target)
        {
            return m_buffTarget.IsRelatedBuff(m_owner.Target, target);
        }

        /// <summary>
        /// Calling this again restarts the countdown at Duration and marks the buff as added in the
        /// current turn.
        /// </summary>
        public void StartDuration()
        {
            IsAddCurrentTurn = true;
            RemainDuration = Duration;
        }
    
        public void Enter()
        {
            if (m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.Enter(m_owner.Target, m_creator.Target , m_owner.Target);
            }
        }

        public void Leave()
        {
            if (m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.Leave(m_owner.Target, m_owner.Target);
            }
        }
    
        public void Apply(DAGameObject target, ref PassiveEffectAttribute attr)
        {
            if (m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.Apply(m_owner.Target, m_creator.Target , target, attr);
            }
        }

        /// <summary>
        /// ターン開始直前に呼ばれる。FullPhaseTimeLineの直前
        /// </summary>
        public void ProcessPreTurnPhase()
        {
            // Clearing the flag here means only buffs started after this point in the turn are
            // spared the post-turn decrement.
            IsAddCurrentTurn = false;
            
            if (m_activeEffectOperator != null)
            {
                // The receiver is told about the buff before its active effect runs each turn.
                BattleProcessor.GetReceiver().OnBuffExecute(m_owner.Target.GetHandle(), Id);
                Execute();
            }
            // Buffs with a passive operator count down in the post-turn phase instead, so only
            // buffs without one lose a turn here. For example, a non-passive buff with Duration 2
            // runs its active effect and drops to 1 at the next pre-turn phase, then drops to 0 at
            // the one after.
            if (m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.PreUpdate(m_owner.Target, m_creator, m_owner.Target);
            }
            else
            {
                if (!IsPermanent)
                {
                    DecreaseDuration();
                }
            }
        }

        /// <summary>
        /// ターン直後に呼ばれる。FullPhaseTimeLineの直後
        /// RenderingでUnityEventが生成されているが、Renderingは回っていない
        /// </summary>
        public void ProcessPostTurnPhase()
        {
            // The flag is read before it is cleared, so this phase can still tell whether the buff
            // started during the turn just played.
            var isAddCurrentTurn = IsAddCurrentTurn;
            IsAddCurrentTurn = false;

            // Passive持ち対して処理
            if (m_passiveEffectOperator == null)
            {
                return;
            }
            if (m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.Update(m_owner.Target, m_creator, m_owner.Target);
            }
            // Trace for a passive buff with Duration 2 started mid-turn: this post phase skips the
            // decrement and leaves 2, the next post phase makes it 1, and the one after makes it
            // 0, when IsExpired turns true.
            if (!IsPermanent && !isAddCurrentTurn )
            {
                DecreaseDuration();
            }
        }

        private void DecreaseDuration()
        {
            // Reports the new count to the receiver together with the owner's handle and the
            // buff's handle; the count may reach zero or below.
            RemainDuration--;
            //RemainDurationが０になってもBuffは消えない。Update処理が必要だから
            BattleProcessor.GetReceiver().OnUpdateBuffInfo(m_owner.Target.GetHandle(), Handle, RemainDuration);
        }

        private void Execute()
        {
            // The periodic active effect runs with empty skill bonus data and with the creator
            // attributes captured in SetCreator.
            m_activeEffectOperator.Execute(m_owner.Target, m_creator.Target, m_owner.Target, m_attr, new AdditionalSkillEffectData(), true, false);

            // ContiDam buffs also raise a ContiDamage event for the owner.
            if (Id == BuffID.ContiDam)
            {
                BattleProcessor.GetReceiver().OnEvent(m_owner.Target.GetHandle(), BattleProcessorEvent.ContiDamage, 0);
            }
        }
    }

    /// <summary>
    /// Gates an active and a passive operator behind a list of ConditionEffect checks, and every
    /// check must hold for either operator to run. Each condition keeps its own IsHitCondition
    /// flag, which this class sets and clears.
    /// </summary>
    public class ConditionEffectOperator
    {
        [SerializeField]
        private ActiveEffectOperator m_activeEffectOperator;
        [SerializeField]
        private PassiveEffectOperator m_passiveEffectOperator;
        [SerializeField]
        private List<ConditionEffect> m_conditionEffectList = new List<ConditionEffect>();
        [SerializeField]
        private EffectReason m_effectReason;

        public bool IsHitCondition
        {
            get
            {
                // TrueForAll is true for an empty list, so an operator with no conditions counts
                // as hit.
                return m_conditionEffectList.TrueForAll((ConditionEffect condition) => { return condition.IsHitCondition; });
            }
        }

        /// <summary>
        /// The damage phase the conditional active effect belongs to, compared with the caller's
        /// flag in ExecuteHitConditionOperation.
        /// </summary>
        public bool IsBeforeDamage
        {
            get;
            private set;
        }

        public void ResetCondition()
        {
            m_conditionEffectList.ForEach((ConditionEffect condition) =>
            {
                condition.IsHitCondition = false;
            });
        }
        
        public void SetEffectReason(EffectReason effectReason)
        {
            m_effectReason = effectReason;
        }

        /// <summary>
        /// Must run before SetBuffLevel, because that method only reaches a passive operator
        /// already stored here.
        /// </summary>
        public void SetEffectOperator(ActiveEffectOperator activeEffectOperator, PassiveEffectOperator passiveEffectOperator, bool isBeforeDamage)
        {
            m_activeEffectOperator = activeEffectOperator;
            m_passiveEffectOperator = passiveEffectOperator;
            IsBeforeDamage = isBeforeDamage;
        }

        public void SetBuffLevel(int level)
        {
            if (m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.SetLevel(level);
            }
        }

        public void AddCondition(ConditionEffect conditionEffect)
        {
            m_conditionEffectList.Add(conditionEffect);
        }

        public void OnTriggerEvent(DAGameObject ownerGO, Action<PassiveEffect, DAGameObject, EffectReason> passiveEffectTriggerCallFn, Func<ConditionEffect, DAGameObject, EffectReason, bool> conditionEffectTriggerCallFn)
        {
            // Conditionを満たし済みのものはNOP処理する
            m_conditionEffectList.ForEach((ConditionEffect condition) =>
            {
                // Flags latch: a condition that is hit is not asked again until ResetCondition, so
                // conditions met on different triggers add up. With an attack condition and a kill
                // condition, an attack trigger hits the first and a later kill trigger hits the
                // second. From that trigger on, each trigger fires the passive operator.
                if (!condition.IsHitCondition)
                {
                    condition.IsHitCondition = conditionEffectTriggerCallFn(condition, ownerGO, m_effectReason);
                }
            });

            // Conditionを満たしたらパッシブのトリガーを呼び出す。
            if (IsHitCondition && m_passiveEffectOperator != null)
            {
                m_passiveEffectOperator.OnTriggerEvent(ownerGO, passiveEffectTriggerCallFn);
            }
        }

        /// <summary>
        /// Conditionを満たしていたら追加効果発動
        /// </summary>
        public void ExecuteHitConditionOperation(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, AdditionalSkillEffectData data, bool isBeforeDamage)
        {
            if (IsHitCondition && isBeforeDamage == IsBeforeDamage)
            {
                if (m_activeEffectOperator != null)
                {
                    m_activeEffectOperator.Execute(owner, actor, target, attr, data, false, false);
                }
            }
        }

        public void ExecuteHitConditionOperation(DAGameObject owner, DAGameObject actor, DAGameObject target)
        {
            if (IsHitCondition)
            {
                if (m_activeEffectOperator != null)
                {
                    m_activeEffectOperator.Execute(owner, actor, target, new Attr(), new AdditionalSkillEffectData(), false, false);
                }
            }
        }

        public void CheckApplyCondition(DAGameObject owner, DAGameObject target, PassiveEffectAttribute passiveEffectAttr, AdditionalSkillEffectData data, bool isActor)
        {
            // Unlike OnTriggerEvent, this overwrites every flag, so a condition hit earlier turns
            // false again if the current pre-attack or pre-defense check fails.
            if (isActor)
            {
                m_conditionEffectList.ForEach((ConditionEffect condition) =>
                {
                    condition.IsHitCondition = condition.OnPreAttack(owner, target, data);
                });
            }
            else
            {
                m_conditionEffectList.ForEach((ConditionEffect condition) =>
                {
                    condition.IsHitCondition = condition.OnPreDefense(owner, target, data);
                });
            }


            if (passiveEffectAttr != null)
            {
                if (IsHitCondition)
                {
                    if (m_passiveEffectOperator != null)
                    {
                        // The owner fills all three object roles, so the passive effect lands on
                        // the owner's own attribute.
                        m_passiveEffectOperator.Apply(owner, owner, owner,  passiveEffectAttr);
                    }
                }
            }
        }
    }
}
