/*
 * A skill held by one game object in turn-based battle: it tracks cooldown, lists valid targets
 * and runs its effect operator. SetOwner must be called before GetSkillStatus, IsReady or Execute,
 * because they read the weak owner's Target. Execute checks readiness, tells the receiver, starts
 * the cooldown and then runs the effect. ProcessPreTurnPhase lowers the remaining cooldown by one
 * turn each turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    [Serializable]
    public class Skill
    {
        /// <summary>
        /// Target stays null until SetOwner assigns it.
        /// </summary>
        private readonly WeakReference<DAGameObject> m_owner = new WeakReference<DAGameObject>(null);
        public SecureEnum<SkillID> Id { get; private set; }
        public SecureBool IsDefaultSkill = false;
        private SecureInteger m_coolTime = 0;
        public int CoolTime
        {
            // Default skills always report 0. Other skills report the base value minus the extra
            // reduction, never below zero: a base of 3 with a reduction of 5 gives 0.
            get { return IsDefaultSkill ? 0 : Math.Max(0, m_coolTime - m_additionalSkillEffectData.ReduceCoolTime); }
            private set { m_coolTime = value; }
        }
        [SerializeField] private SecureInteger m_remainCoolTime = 0;
        public SecureEnum<SkillTargetType> TargetType { get; private set; }
        public int SlotIndex { get; private set; }

        [SerializeField] private EffectReason m_effectReason;
        [SerializeField] private ActiveEffectOperator m_effectOperator;
        [SerializeField] private AdditionalSkillEffectData m_additionalSkillEffectData;


        public Skill(SkillID id, int coolTime, SkillTargetType targetType, ActiveEffectOperator activeEffectOperator, AdditionalSkillEffectData additionalSkillEffectData)
        {
            Id = id;
            CoolTime = coolTime;
            TargetType = targetType;
            // The actor handle starts at -1; SetOwner writes the owner's handle into this field.
            m_effectReason = new EffectReason(-1, EffectReasonType.Skill, (int)id);
            m_effectOperator = activeEffectOperator;
            m_additionalSkillEffectData = additionalSkillEffectData;
            if (m_effectOperator != null)
            {
                m_effectOperator.SetEffectReason(m_effectReason);
            }
        }

        public void SetOwner(DAGameObject owner, int slotIndex)
        {
            m_owner.Target = owner;
            SlotIndex = slotIndex;
            m_effectReason.ActorHandle = owner.GetHandle();
        }

        public void BeginCoolTime()
        {
            // Copies the effective cooldown at the moment of use. For a default skill this is 0,
            // so it is ready again at once.
            m_remainCoolTime = CoolTime;
        }

        /// <summary>
        /// Passing 0 makes ReduceCoolTime clear the count completely.
        /// </summary>
        public void ResetCoolTime(bool isSkill)
        {
            ReduceCoolTime(0, isSkill);
        }

        public void ReduceCoolTime(int reduceTurn, bool isSkill)
        {
            // When the request comes from a skill and this skill's own operator reports a
            // cooldown-reset effect, the count is left unchanged.
            if (isSkill && m_effectOperator != null && m_effectOperator.IsCoolTimeResetEffect())
            {
                return;
            }
            // Zero means a full reset, not no change. Otherwise the count is lowered and floored:
            // remaining 3 reduced by 2 gives 1, and reduced by 5 gives 0.
            if (reduceTurn == 0)
            {
                m_remainCoolTime = 0;
            }
            else
            {
                m_remainCoolTime = Mathf.Max(0, m_remainCoolTime - reduceTurn);
            }
        }


        public ActiveEffectOperator GetActiveEffectOperator()
        {
            return m_effectOperator;
        }
        public int GetRemainCoolTime()
        {
            return m_remainCoolTime;
        }

        public SkillStatus GetSkillStatus()
        {
            List<int> enableTargetList = new List<int>();
            GocTeamAttribute ocTeamAttribute = m_owner.Target.GetComponent<GocTeamAttribute>();

            if (TargetType == SkillTargetType.Me)
            {
                enableTargetList.Add(m_owner.Target.GetHandle());
            }
            else
            {
                // Maps target type to a filter: Ally is living allies, AllyCorpse is dead allies,
                // Enemy is living enemies, and any other non-Me type is dead enemies.
                bool isAlly = TargetType == SkillTargetType.Ally || TargetType == SkillTargetType.AllyCorpse;
                bool isAlive = TargetType == SkillTargetType.Ally || TargetType == SkillTargetType.Enemy;

                BattleProcessor.GetDungeonAccessor().VisitObjects(delegate(DAGameObject obj)
                {
                    GocAttribute attribute = obj.GetComponent<GocAttribute>();
                    if (ocTeamAttribute.IsAlly(obj) == isAlly && attribute.IsAlive == isAlive)
                    {
                        // Dead candidates marked IsCantResurrection are left off the list.
                        if (!isAlive && attribute.IsCantResurrection)
                        {
                            return;
                        }
                        enableTargetList.Add(obj.GetHandle());
                    }
                });
            }

            return new SkillStatus
            {
                Id = Id,
                SkillTargetType = TargetType,
                CoolTime = CoolTime,
                RemainCoolTime = GetRemainCoolTime(),
                IsEnable = IsReady(),
                EnableTargetList = enableTargetList.ToArray()
            };
        }

        public EnemySkillStatus GetEnemySkillStatus()
        {
            EnemySkillStatus skillStatus = new EnemySkillStatus
            {
                SkillId = Id,
                CoolTime = CoolTime,
                RemainCoolTime = GetRemainCoolTime(),
                IsEnable = IsReady()
            };

            return skillStatus;
        }

        public bool IsReady()
        {
            // Silence blocks only non-default skills. Any skill is ready only when its remaining
            // cooldown is zero.
            if (!IsDefaultSkill && m_owner.Target.GetComponent<GocAttribute>().IsSlience)
            {
                return false;
            }
            return m_remainCoolTime <= 0;
        }

        public bool Execute(DAGameObject target, int skillStep)
        {
            if (!IsReady())
            {
                return false;
            }

            int targetHandle = -1;
            if (target != null)
            {
                targetHandle = target.GetHandle();
            }
            
            // Non-default skills ask for the normal skill camera. The dungeon setting below can
            // force it back to None.
            SkillCameraType cameraType = SkillCameraType.None;
            if (!IsDefaultSkill)
            {
                cameraType = SkillCameraType.Normal;
            }

            if (!BattleProcessor.GetDungeonAccessor().IsUseSkillCamera())
            {
                cameraType = SkillCameraType.None;
            }
            // The receiver hears of the use before the cooldown starts and before the effect runs.
            BattleProcessor.GetReceiver().OnUseSkill(m_owner.Target.GetHandle(), targetHandle, SlotIndex, cameraType, skillStep);

            Attr attr = m_owner.Target.GetComponent<GocAttribute>().GetAttribute();

            // The cooldown starts before the effect operator runs.
            BeginCoolTime();
            if (m_effectOperator != null)
            {
                m_effectOperator.Execute(m_owner.Target, m_owner.Target, target, attr, m_additionalSkillEffectData, true, true);
            }

            return true;
        }

        public void ProcessPreTurnPhase()
        {
            DecreaseSkillCooltime(1);
        }

        /// <summary>
        /// Unlike ReduceCoolTime, this has no reset-effect guard and treats 0 as no change.
        /// Remaining 2 reduced by 3 is clamped to 0.
        /// </summary>
        public void DecreaseSkillCooltime(int reduceCooltime)
        {
            m_remainCoolTime = m_remainCoolTime - reduceCooltime;
            m_remainCoolTime = Mathf.Max(m_remainCoolTime, 0);
        }


    }
}
