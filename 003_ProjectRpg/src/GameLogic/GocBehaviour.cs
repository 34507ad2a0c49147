/*
 * Applies lifecycle changes to the owning character: stage entry and exit, per-turn resets, attack
 * point bookkeeping, damage, healing, defeat and revival. The state lives in the owner's
 * GocAttribute and GocStatus. Each change is reported through BattleProcessor's receiver so
 * listeners see HP, attack point and event updates. Entering a stage adds passive-skill buffs
 * before GocStatus recalculates effects; Revive reruns that entry, while BattleRevive does not.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    [System.Serializable]
    public class GocBehaviour : DAComponent
    {
        public GocBehaviour()
        {

        }

        public void EnterStage()
        {
            // Buffs must be added before RecalcEffect so the recalculation includes them.
            ActivatePassiveSkill();
            GetOwnerGO().GetComponent<GocStatus>().RecalcEffect();
        }

        public void LeaveStage()
        {
            GetOwnerGO().GetComponent<GocStatus>().RemoveBuffs();
        }

        public void TurnStart()
        {
            // Clears per-turn state, including the running total of attack point removed this turn
            // by DecreaseAttackPoint.
            GetOwnerGO().GetComponent<GocAttribute>().IsGatheringTurn = false;
            GetOwnerGO().GetComponent<GocAttribute>().TotalReduceAttackPoint = 0;
        }

        /// <summary>
        /// Each passive skill can carry up to three buffs; slots set to BuffID.None are skipped.
        /// </summary>
        void ActivatePassiveSkill()
        {
            DAGameObject owner = GetOwnerGO();
            GocSkill.PassiveSkill[] passiveSkilList = owner.GetComponent<GocSkill>().GetPassiveSkills();
            foreach (GocSkill.PassiveSkill info in passiveSkilList)
            {
                if (info.BuffId != BuffID.None)
                {
                    this.AddPassiveBuff(info.BuffId, info.BuffLevel);
                }
                if (info.BuffId1 != BuffID.None)
                {
                    this.AddPassiveBuff(info.BuffId1, info.BuffLevel1);
                }
                if (info.BuffId2 != BuffID.None)
                {
                    this.AddPassiveBuff(info.BuffId2, info.BuffLevel2);
                }
            }
        }

        /// <summary>
        /// Missing buff data or a null buff from SkillFactory adds nothing. The owner is recorded
        /// as the buff's creator.
        /// </summary>
        private void AddPassiveBuff(BuffID buffId, int buffLevel)
        {
            DAGameObject owner = GetOwnerGO();
            
            BuffData buffData = Singleton<GameData>.Instance.GetBuffData(buffId);
            if (buffData != null)
            {
                Buff buff = SkillFactory.CreatePassiveSkillBuff(buffData, buffLevel, 0);
                if (buff != null)
                {
                    buff.SetCreator(owner);

                    owner.GetComponent<GocStatus>().AddBuff(buff, null);
                }
            }

        }

        /// <summary>
        /// Adds AtkSpd to the attack point without the generic stat notice, then sends the
        /// initiative notice with the new value.
        /// </summary>
        public void UpdateAttackPoint()
        {
            GocAttribute gocAttribute = GetOwnerGO().GetComponent<GocAttribute>();

            IncreaseAttackPoint((int)gocAttribute.AtkSpd, false);
            BattleProcessor.GetReceiver().OnUpdateInitiativeAttackPoint(GetOwnerGO().GetHandle(), (int)gocAttribute.AttackPoint);
        }

        public void NotifyAttackPoint()
        {
            BattleProcessor.GetReceiver().OnModifiedIntStat(GetOwnerGO().GetHandle(), CharacterStatType.AttackPoint, (int)GetOwnerGO().GetComponent<GocAttribute>().AttackPoint);
        }

        public void IncreaseAttackPoint(int amount, bool IsNotify = true)
        {
            GocAttribute gocAttribute = GetOwnerGO().GetComponent<GocAttribute>();
            SetAttackPoint((int)gocAttribute.AttackPoint + amount, IsNotify);
        }

        /// <summary>
        /// Records only the points that can actually be removed: with 5 attack points and amount 8,
        /// 5 is added to TotalReduceAttackPoint and SetAttackPoint clamps -3 to 0.
        /// </summary>
        public void DecreaseAttackPoint(int amount, bool IsNotify = true)
        {
            GocAttribute gocAttribute = GetOwnerGO().GetComponent<GocAttribute>();
            gocAttribute.TotalReduceAttackPoint += Mathf.Min((int)gocAttribute.AttackPoint, amount);
            SetAttackPoint((int)gocAttribute.AttackPoint - amount, IsNotify);
        }

        /// <summary>
        /// Negative values are clamped to 0 before any notice is sent.
        /// </summary>
        public void SetAttackPoint(int attackPoint, bool IsNotify = true)
        {
            GocAttribute gocAttribute = GetOwnerGO().GetComponent<GocAttribute>();

            gocAttribute.AttackPoint = attackPoint;
            gocAttribute.AttackPoint = Mathf.Max((int)gocAttribute.AttackPoint, 0);

            if (IsNotify == true)
                BattleProcessor.GetReceiver().OnModifiedIntStat(GetOwnerGO().GetHandle(), CharacterStatType.AttackPoint, (int)gocAttribute.AttackPoint);
        }

        public void ResetAttackPoint()
        {
            this.SetAttackPoint(0);
        }

        /// <summary>
        /// Negative damage counts as 0 and HP never drops below 0. The attacker must not be null,
        /// since its handle is reported.
        /// </summary>
        public void ReceiveDamage(DAGameObject attacker, int damage, bool isCritical, bool isMiss, bool isFatalBlow, bool isIgnoreDefense, bool isIgnoreAnimation, EffectReason effectReason = null)
        {
            damage = Mathf.Max(damage, 0);

            GocAttribute gocAttribute = GetOwnerGO().GetComponent<GocAttribute>();
            GocTeamAttribute gocTeamAttribute = GetOwnerGO().GetComponent<GocTeamAttribute>();
            int handle = GetOwnerGO().GetHandle();
            SecureInteger prevHp = gocAttribute.Hp;
            gocAttribute.Hp = Mathf.Max((int)gocAttribute.Hp - damage, 0);
            // In a guild dungeon an NPC boss keeps its HP, yet the damage is still added to the
            // dungeon totals and reported.
            if ((BattleProcessor.GetDungeonAccessor().GetWorldType() == WorldType.GuildDungeon) && (gocTeamAttribute != null) && (gocTeamAttribute.IsNpcBoss() == true))
            {
                gocAttribute.Hp = prevHp;
            }

            // Characters without GocTeamAttribute skip the damage totals.
            if (gocTeamAttribute != null)
            {
                if (gocTeamAttribute.IsNpc)
                {
                    if (gocAttribute.IsBoss)
                        BattleProcessor.GetDungeonAccessor().AddBossEnemyDamage(damage);
                    else
                        BattleProcessor.GetDungeonAccessor().AddEnemyDamage(damage);
                }
                else
                    BattleProcessor.GetDungeonAccessor().AddPlayerDamage(damage);
            }

            BattleProcessor.GetReceiver().OnDamage(attacker.GetHandle(), handle, damage, isCritical, isIgnoreAnimation);
            BattleProcessor.GetReceiver().OnModifiedIntStat(handle, CharacterStatType.Hp, (int)gocAttribute.Hp);

            if (isCritical == true)
                BattleProcessor.GetReceiver().OnEvent(handle, BattleProcessorEvent.Critical, 0);

            if (isMiss == true)
                BattleProcessor.GetReceiver().OnEvent(handle, BattleProcessorEvent.Miss, 0);

            if (isFatalBlow == true)
                BattleProcessor.GetReceiver().OnEvent(handle, BattleProcessorEvent.FatalBlow, 0);

            if (isIgnoreDefense == true)
                BattleProcessor.GetReceiver().OnEvent(handle, BattleProcessorEvent.IgnoreDefense, 0);      
        }

        /// <summary>
        /// With IsCantRecovery set nothing is healed and only the CantRecovery event is sent. The
        /// reported amount is after reduction but before the MaxHp cap.
        /// </summary>
        public void Recovery(int amount, bool isVamp, EffectReason effectReason)
        {
            amount = Mathf.Max(amount, 0);

            GocAttribute gocAttribute = GetOwnerGO().GetComponent<GocAttribute>();
            int handle = GetOwnerGO().GetHandle();

            if (gocAttribute.IsCantRecovery)
            {
                BattleProcessor.GetReceiver().OnEvent(handle, BattleProcessorEvent.CantRecovery, 0);
                return;
            }

            if ((int)gocAttribute.ReduceRecoveryRatio > 0)
            {
                // Keeps 100 minus the ratio percent of the heal, e.g. 70 for a ratio of 30.
                amount = EffectUtil.CalcPercent(amount, 100 - (int)gocAttribute.ReduceRecoveryRatio);
                BattleProcessor.GetReceiver().OnEvent(handle, BattleProcessorEvent.ReduceRecovery, 0);
            }

            gocAttribute.Hp = Mathf.Min((int)gocAttribute.Hp + amount, (int)gocAttribute.MaxHp);
            BattleProcessor.GetReceiver().OnRecovery(handle, amount, isVamp);
            BattleProcessor.GetReceiver().OnModifiedIntStat(handle, CharacterStatType.Hp, (int)gocAttribute.Hp);
        }

        /// <summary>
        /// additionalPercent applies to the base heal, not to MaxHp: the bonus is a percent of the
        /// percent-of-MaxHp result.
        /// </summary>
        public void RecoveryPercent(DAGameObject actor, int percent, int additionalPercent, EffectReason effectReason)
        {
            GocAttribute gocAttribute = GetOwnerGO().GetComponent<GocAttribute>();
            int addHp = EffectUtil.CalcPercent((int)gocAttribute.MaxHp, percent);
            int addHpAdditional = EffectUtil.CalcPercent(addHp, additionalPercent);

            this.Recovery(addHp + addHpAdditional, false, effectReason);
        }

        // 전투 불능 처리
        public void Dead()
        {
            DAGameObject gameObject = GetOwnerGO();
            GocAttribute gocAttribute = gameObject.GetComponent<GocAttribute>();
            // The character must be alive. HP is forced to 0 even if damage left it above.
            DalnoTix.Assert(gocAttribute.IsAlive, string.Format("{0} : {1}, 이미 사망한 캐릭터를 사망시키려고 하였습니다..", gameObject.GetName(), gameObject.GetHandle()));

            gocAttribute.IsAlive = false;

            gocAttribute.Hp = 0;
            
            BattleProcessor.GetReceiver().OnDefeat(gameObject.GetHandle());
        }

        // 부활! 
        public void Revive(DAGameObject actor, int recoveryAmount, EffectReason effectReason, bool isResetAttackPoint)
        {
            // EnterStage afterwards adds the passive buffs again and recalculates effects.
            _InternalRevie(recoveryAmount, effectReason, isResetAttackPoint);

            this.EnterStage();
        }
        /// <summary>
        /// Full-HP revival that always resets attack point and clears IsCantResurrection; unlike
        /// Revive it does not call EnterStage.
        /// </summary>
        public void BattleRevive()
        {
            _InternalRevie((int)GetOwnerGO().GetComponent<GocAttribute>().MaxHp, null, true);
            GetOwnerGO().GetComponent<GocAttribute>().IsCantResurrection = false; 
        }

        /// <summary>
        /// Requires a dead character. The heal is capped at MaxHp and becomes the HP directly
        /// rather than being added to it. Resetting attack point sends its own notice before
        /// OnRevive.
        /// </summary>
        private void _InternalRevie(int recoveryAmount, EffectReason effectReason, bool isResetAttackPoint)
        {
            DAGameObject gameObject = GetOwnerGO();
            GocAttribute gocAttribute = gameObject.GetComponent<GocAttribute>();
            DalnoTix.Assert(!gocAttribute.IsAlive, string.Format("{0} : {1}, 죽지 않은 캐릭터를 부활을 시도하였습니다.", gameObject.GetName(), gameObject.GetHandle()));

            gocAttribute.IsAlive = true;

            if (isResetAttackPoint)
                ResetAttackPoint();

            recoveryAmount = Math.Min((int)gocAttribute.MaxHp, recoveryAmount);
            gocAttribute.Hp = recoveryAmount;

            BattleProcessor.GetReceiver().OnRevive(gameObject.GetHandle(), recoveryAmount);
        }

    }
}
