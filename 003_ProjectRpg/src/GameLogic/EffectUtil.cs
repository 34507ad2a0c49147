/*
 * Static battle helpers that skills and effects call to roll chances, scale values by percentages,
 * apply buffs and debuffs, create HP-percent shields, and resolve attacks and heals. ProcessAttack
 * sends summoned creatures down a short path and every other actor through ProcessCharacterAttack.
 * That method builds one PassiveEffectAttributeOnAttack and passes it through the actor's and
 * target's GocStatus triggers at fixed stages, and between those stages the miss, critical,
 * fatal-blow, defense and random-spread steps change its damage. Buff application runs the
 * target's OnAddBuffTarget trigger so passive effects can block a buff or shorten it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    public class EffectUtil
    {
        /// <summary>
        /// Succeeds when the value drawn from RandomGenerator with bounds 0 and 100 is below
        /// percent, so each extra point of percent lets one more integer draw pass.
        /// </summary>
        public static bool CheckChance(int percent)
        {
            int random = RandomGenerator.Random(RandomType.Basic, 0, 100);
            bool result = (random < percent);
            return result;
        }

        /// <summary>
        /// Same roll as above, but it logs the label, the chance and the drawn value on both
        /// outcomes; CheckResistenceChance uses this form.
        /// </summary>
        public static bool CheckChance(int percent, string log)
        {
            int random = RandomGenerator.Random(RandomType.Basic, 0, 100);
            bool result = (random < percent);
            if (result)
            {
                DalnoTix.Log(string.Format("CheckChance!!!! {0}, chance({1}), result({2}), success!", log, percent, random));
            }
            else
            {
                DalnoTix.Log(string.Format("CheckChance!!!! {0}, chance({1}), result({2}), false!", log, percent, random));
            }
            return result;
        }

        /// <summary>
        /// Raises value by percent of itself and rounds the increment with Mathf.Round before
        /// casting to int: 200 and 15 give 200 + 30 = 230. A negative percent lowers the value, so
        /// 200 and -50 give 100. Halves round to even, so 5 and 50 give 5 + 2 = 7.
        /// </summary>
        public static int CalcAddValuePercent(int value, int percent)
        {
            float addValue = value * (percent / 100.0f);
            addValue = UnityEngine.Mathf.Round(addValue);
            return value + (int)addValue;
        }

        /// <summary>
        /// Same rounding as CalcAddValuePercent but returns only the share: 300 and 10 give 30.
        /// </summary>
        public static int CalcPercent(int value, int percent)
        {
            float addValue = value * (percent / 100.0f);
            addValue = UnityEngine.Mathf.Round(addValue);
            return (int)addValue;
        }

        /// <summary>
        /// Integer division truncates toward zero: 257 with 10 gives 250 and -257 gives -250. A
        /// pivot of 0 throws DivideByZeroException.
        /// </summary>
        public static int RoundOff(int value, int pivot)
        {
            return (value / pivot) * pivot;
        }

        /// <summary>
        ///抵抗、継続補正など実際に敵にバフが付与できたかどうか
        /// </summary>
        public static bool ProcessAddBuffEffect(DAGameObject actor, DAGameObject target, BuffData buffData, int duration, int buffLevel,
            int addBuffPercent, int accuracy, int resistence, AdditionalSkillEffectData data, bool isUseSkillLevelBuffPercent, EffectReason effectReason)
        {
            // Chance, immunity and resistance checks apply only to a debuff aimed at a target that
            // the actor's team does not count as an ally; buffs, and debuffs on allies, go
            // straight to the trigger step.
            if (buffData.IsDebuff && actor.GetComponent<GocTeamAttribute>().IsAlly(target) == false)
            {
                // A percent of 0 skips the roll entirely, so the debuff proceeds. Otherwise, when
                // isUseSkillLevelBuffPercent is set, data's IncreaseAddDebuffChance is added
                // first, so 50 + 20 rolls at 70. data is read only on that branch.
                if ((addBuffPercent != 0))
                {
                    if (isUseSkillLevelBuffPercent)
                    {
                        addBuffPercent += (int)data.IncreaseAddDebuffChance;
                    }
                    if (CheckChance(addBuffPercent) == false)
                    {
                        return false;  //100%が標準なので、50%の場合は、抽選で外してしまう。
                    }
                }
                GocAttribute gocAttribute = target.GetComponent<GocAttribute>();
                // Boss-immune targets refuse Stun, Sleep, Freeze and Slience in every world,
                // Provoke outside Trial worlds, and CantPassive only if they are also flagged
                // IsBoss. Each refusal raises the Immun event and returns false.
                if (gocAttribute.IsBossImmune)
                {
                    if (buffData.Id == BuffID.Stun || buffData.Id == BuffID.Sleep || buffData.Id == BuffID.Freeze || buffData.Id == BuffID.Slience)
                    {
                        BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.Immun);
                        return false;
                    }
                    if (BattleProcessor.GetDungeonAccessor().GetWorldType() != WorldType.Trial)
                    {
                        if (buffData.Id == BuffID.Provoke)
                        {
                            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.Immun);
                            return false;
                        }
                    }
                    if (gocAttribute.IsBoss)
                    {
                        if (buffData.Id == BuffID.CantPassive)
                        {
                            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.Immun);
                            return false;
                        }
                    }
                }


                // Checked apart from the boss flags, so any target with IsContiDmgImmune refuses
                // ContiDam.
                if (target.GetComponent<GocAttribute>().IsContiDmgImmune)
                {
                    if (buffData.Id == BuffID.ContiDam)
                    {
                        BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.Immun);
                        return false;
                    }
                }

                // Resistance is rolled last, with isCantResist fixed to 0; a resist returns false
                // after CheckResistenceChance has raised its event.
                if (CheckResistenceChance(accuracy, resistence, target.GetHandle(), 0))
                {
                    return false;
                }
            }

            // Hostile and allied cases share the path from here: the target's passive effects
            // receive the BuffData through the OnAddBuffTarget trigger and may set IsCantAddBuff
            // or IsReduceDuration.
            PassiveEffectAttributeOnAddBuff attr = new PassiveEffectAttributeOnAddBuff(buffData);
            // actorStatus is the target's GocStatus, so both the trigger and the new buff go to
            // the target.
            GocStatus actorStatus = target.GetComponent<GocStatus>();

            actorStatus.OnTriggerEvent(EventTriggerType.OnAddBuffTarget, actor, target, attr);

            if (attr.IsCantAddBuff)
            {
                return false;
            }
            if (attr.IsReduceDuration)
            {
                // One turn shorter but never below 1: 3 becomes 2, and both 1 and 0 become 1.
                duration = Mathf.Max(1, duration - 1);
            }

            // The buff records the actor as its creator; past this point the method returns true
            // even if CreateBuff yields null.
            Buff addBuff = SkillFactory.CreateBuff(buffData, buffLevel, duration, false);
            if (addBuff != null)
            {
                addBuff.SetCreator(actor);
                actorStatus.AddBuff(addBuff, effectReason);
            }

            return true;
        }

        /// <summary>
        /// Adds the ShieldAppliesHP buff at level 1 without any ally, immunity or resistance
        /// checks, after tuning its passive effect elements for this call. It returns false when
        /// that buff's data is missing or when the target's OnAddBuffTarget trigger blocks it. data
        /// is dereferenced for every BuffShield element.
        /// </summary>
        public static bool ProcessCreateTargetHpPercentShield(DAGameObject actor, DAGameObject target, int percent, int duration, AdditionalSkillEffectData data, bool isUseSkillLevelBuffPercent, EffectReason effectReason)
        {
            BuffData buffData = Singleton<GameData>.Instance.GetBuffData(BuffID.ShieldAppliesHP);

            if (buffData == null)
            {
                return false;
            }
            // Edits go into the DeepCopy results in copyElementArray and never into buffData's own
            // elements; that array is what CreateBuff receives.
            PassiveEffectElement[] copyElementArray = new PassiveEffectElement[buffData.PassiveEffectElements.Length];

            for (int i = 0; i < copyElementArray.Length; i++)
            {
                copyElementArray[i] = buffData.PassiveEffectElements[i].DeepCopy();

                if (buffData.PassiveEffectElements[i].Type == PassiveEffectType.BuffShield)
                {
                    // The shield percent is raised by IncreaseRecovery: percent 20 with
                    // IncreaseRecovery 50 becomes 20 + 10 = 30.
                    copyElementArray[i].Param.Param1 = EffectUtil.CalcAddValuePercent(percent, (int)data.IncreaseRecovery);
                    copyElementArray[i].Param.Param4 = 2;
                }
            }

            PassiveEffectAttributeOnAddBuff attr = new PassiveEffectAttributeOnAddBuff(buffData);
            GocStatus actorStatus = target.GetComponent<GocStatus>();

            actorStatus.OnTriggerEvent(EventTriggerType.OnAddBuffTarget, actor, target, attr);

            if (attr.IsCantAddBuff)
            {
                return false;
            }

            // Same one-turn reduction with a floor of 1 as in ProcessAddBuffEffect.
            if (attr.IsReduceDuration)
            {
                duration = Mathf.Max(1, duration - 1);
            }

            Buff addBuff = SkillFactory.CreateBuff(buffData, 1, duration, false, copyElementArray);
            if (addBuff != null)
            {
                addBuff.SetCreator(actor);
                actorStatus.AddBuff(addBuff, effectReason);
            }

            return true;
        }


        /// <summary>
        /// Applies the optional passive operator with the actor as owner, creator and target,
        /// writing into passiveEffectAttr. It then resets the actor's conditions with the condition
        /// operator and flag true, and the target's with no operator and flag false.
        /// ProcessCharacterAttack turns the two attributes into attacker and defender bonuses
        /// afterwards.
        /// </summary>
        public static void ResetConditions(DAGameObject actor, DAGameObject target, PassiveEffectAttribute passiveEffectAttr, PassiveEffectAttribute targetPassiveEffectAttr, PassiveEffectOperator passiveEffectOperator, ConditionEffectOperator conditionEffectOperator, AdditionalSkillEffectData data)
        {
            if (passiveEffectOperator != null)
            {
                passiveEffectOperator.Apply(actor, actor, actor, passiveEffectAttr);
            }
            actor.GetComponent<GocStatus>().ResetConditions(actor, target, conditionEffectOperator, passiveEffectAttr, data, true);

            target.GetComponent<GocStatus>().ResetConditions(actor, target, null, targetPassiveEffectAttr, data, false);
        }

        /// <summary>
        /// Summoned creatures, as decided by GameObjectFactory, take their power from
        /// additionalProportionateType with Param1, and their path ignores data and both operators.
        /// </summary>
        public static void ProcessAttack(DAGameObject actor, DAGameObject target, Attr attr, EffectParam param, EffectReason effectReason, AdditionalSkillEffectData data, ProportionateType additionalProportionateType, ConditionEffectOperator conditionEffectOperator, PassiveEffectOperator passiveEffectOperator)
        {
            if (GameObjectFactory.IsSummonedCreature(actor))
            {
                ProcessSummonedCreatureAttack(actor, target, attr, param, effectReason, additionalProportionateType);
            }
            else
            {
                ProcessCharacterAttack(actor, target, attr, param, effectReason, data, additionalProportionateType, conditionEffectOperator, passiveEffectOperator);
            }
        }

        /// <summary>
        /// Resolves one character hit. The triggers, ResetConditions and the hit condition steps
        /// run only when actor and target both have a GocStatus. Without them the hit still goes
        /// through the miss, critical, fatal-blow, defense, spread and damage steps. data is read
        /// unconditionally here, so it must not be null, unlike in ProcessRecovery.
        /// </summary>
        private static void ProcessCharacterAttack(DAGameObject actor, DAGameObject target, Attr attribute, EffectParam param, EffectReason effectReason, AdditionalSkillEffectData data, ProportionateType additionalProportionateType, ConditionEffectOperator conditionEffectOperator, PassiveEffectOperator passiveEffectOperator)
        {
            GocStatus actorStatus = actor.GetComponent<GocStatus>();
            GocStatus targetStatus = target.GetComponent<GocStatus>();

            GocAttribute actorAttribute = actor.GetComponent<GocAttribute>();
            GocAttribute tagetAttribute = target.GetComponent<GocAttribute>();

            // Attacker bonuses are added to calAttr and defender bonuses to tagetCalAttr, and the
            // damage steps below read the stats of both sides from these two.
            Attr calAttr = attribute.Clone();
            Attr tagetCalAttr = tagetAttribute.GetAttribute();
            if (actorStatus != null && targetStatus != null)
            {
                // 攻撃者側の条件評価効果
                PassiveEffectAttribute passiveEffectAttr = new PassiveEffectAttribute();
                PassiveEffectAttribute targetPassiveEffectAttr = new PassiveEffectAttribute();

                // Fills both attributes with this attack's conditional bonuses before
                // CalcAdditionalAttribute turns them into Attr additions.
                ResetConditions(actor, target, passiveEffectAttr, targetPassiveEffectAttr, passiveEffectOperator, conditionEffectOperator, data);

                Attr passiveAdditionalAttr = actorAttribute.CalcAdditionalAttribute(passiveEffectAttr);
                calAttr.Add(passiveAdditionalAttr);

                // 防御側の条件評価
                Attr targetPassiveAdditionalAttr = tagetAttribute.CalcAdditionalAttribute(targetPassiveEffectAttr);
                tagetCalAttr.Add(targetPassiveAdditionalAttr);
            }
            // Damage is a base part from attack power with Param1 plus an additional part from
            // additionalProportionateType with Param2; with ProportionateType.None the additional
            // power is 0.
            int power = GetSkillPower(calAttr, target, ProportionateType.AttackPower);
            int damage = BattleFormula.CalcDamage(power, param.Param1);
            DalnoTix.LogFormat(false, "[Base Attack] power:{0}, c:{1}, damage:{2}", power, param.Param1, damage);

            int additionalPower = GetSkillPower(calAttr, target, additionalProportionateType);
            int addtionalDamage = BattleFormula.CalcDamage(additionalPower, param.Param2);
            DalnoTix.LogFormat(false, "[Additional Attack] power:{0}, c:{1}, damage:{2}", additionalPower, param.Param2, addtionalDamage);
            damage += addtionalDamage;

            // data.IncreaseDamage scales the sum, so 400 with 25 gives 500.
            damage = CalcAddValuePercent(damage, (int)data.IncreaseDamage);

            PassiveEffectAttributeOnAttack atkResult = new PassiveEffectAttributeOnAttack();
            atkResult.damage = damage;
            if (actorStatus != null && targetStatus != null)
            {
                // The pre-calc triggers run before Correlation is set, so at this stage it still
                // holds its default, Equivalent.
                actorStatus.OnTriggerEvent(EventTriggerType.OnPreCalcAttackAttribute, actor, target, atkResult, conditionEffectOperator, passiveEffectOperator);
                targetStatus.OnTriggerEvent(EventTriggerType.OnPreCalcDefenseAttribute, actor, target, atkResult);

            }

            // Adds the triggers' CriticialPercent to calAttr.CriticalPercent, with
            // BattleFormula.MinCriticalPercent as the floor.
            ApplyPreCalcAttackAttribute(calAttr, atkResult);

            // 属性補正
            atkResult.Correlation = BattleFormula.CalcElementalCorrelation(calAttr.Elemental, tagetCalAttr.Elemental);

            //ミスチェック
            if (atkResult.IsDontMiss == false)
            {
                // The miss roll is skipped when a trigger set IsDontMiss; a miss also rules out
                // the critical and fatal-blow rolls that follow.
                ProcessMissAttack(calAttr.MissPercent, ref atkResult);
            }

            // クリティカルチェック
            ProcessCriticalAttack(calAttr.CriticalPercent, calAttr.CriticalDamagePercent, ref atkResult);

            // 屠るチェック
            ProcessFatalBlow(ref atkResult);

            // Defense reduction comes after the critical and fatal-blow bonuses, so those
            // percentages apply to damage before defense.
            atkResult.damage = BattleFormula.CalcReduceDamage(atkResult.damage, tagetCalAttr.Def, atkResult.IsIgnoreDefense);
            if (actorStatus != null && targetStatus != null)
            {
                actorStatus.OnTriggerEvent(EventTriggerType.OnPostCalcAttackAttribute, actor, target, atkResult, conditionEffectOperator, passiveEffectOperator);
                targetStatus.OnTriggerEvent(EventTriggerType.OnPostCalcDefenseAttribute, actor, target, atkResult);
            }

            if (actorStatus != null && targetStatus != null)
            {
                actorStatus.OnTriggerEvent(EventTriggerType.OnPostCalcAttackBuff, actor, target, atkResult, conditionEffectOperator, passiveEffectOperator);
                targetStatus.OnTriggerEvent(EventTriggerType.OnPostCalcDefenseBuff, actor, target, atkResult);
            }
            // The random spread comes after the post-calc triggers, so they see damage before
            // spread while the pre-damage triggers below see the spread value.
            atkResult.damage = BattleFormula.CalcRandomDamage(atkResult.damage);

            if (actorStatus != null && targetStatus != null)
            {
                actorStatus.OnTriggerEvent(EventTriggerType.OnPreDamagedAttack, actor, target, atkResult, conditionEffectOperator, passiveEffectOperator);
                targetStatus.OnTriggerEvent(EventTriggerType.OnPreDamagedDefense, actor, target, atkResult);
            }

            // damagePercent, collected by all the triggers above, is applied only here, after the
            // pre-damage triggers.
            FinalCalcPassiveEffectAttribute(ref atkResult);

            if (actorStatus != null && targetStatus != null)
            {
                // Hit condition operations run twice, with true before ReceiveDamage and false
                // after it; the defender's side never gets a condition operator.
                actorStatus.ExecuteHitConditionOperation(actor, target, calAttr, data, conditionEffectOperator, true);
                targetStatus.ExecuteHitConditionOperation(actor, target, calAttr, data, null, true);
            }

            bool isMutekiState = false;

            // IsUndamaged forces damage to 0, whereas a shield that already brought damage to 0
            // only sets the flag. In both cases ReceiveDamage gets isMutekiState true.
            if (atkResult.IsUndamaged)
            {
                atkResult.damage = 0;
                isMutekiState = true;
            }
            else if (atkResult.IsReduceDamageByShield && atkResult.damage == 0)
            {
                isMutekiState = true;
            }


            target.GetComponent<GocBehaviour>().ReceiveDamage(actor, atkResult.damage,
                atkResult.IsCritical, atkResult.IsMiss, atkResult.IsFatalBlow, atkResult.IsIgnoreDefense, isMutekiState, effectReason);

            if (actorStatus != null && targetStatus != null)
            {
                actorStatus.OnTriggerEvent(EventTriggerType.OnPostDamagedAttack, actor, target, atkResult, conditionEffectOperator, passiveEffectOperator);
                targetStatus.OnTriggerEvent(EventTriggerType.OnPostDamagedDefense, actor, target, atkResult);
            }

            if (actorStatus != null && targetStatus != null)
            {
                actorStatus.ExecuteHitConditionOperation(actor, target, calAttr, data, conditionEffectOperator, false);
                targetStatus.ExecuteHitConditionOperation(actor, target, calAttr, data, null, false);
            }

            // Drains use atkResult.damage after the post-damage triggers, so an undamaged hit
            // drains nothing. 300 damage with DrainHpPercent 10 heals the actor by 30, and
            // DrainDamagePercent heals the target by its share.
            int drainHp = CalcPercent(atkResult.damage, atkResult.DrainHpPercent);
            if (drainHp > 0)
            {
                actor.GetComponent<GocBehaviour>().Recovery(drainHp, true, effectReason);
            }

            int drainDamage = CalcPercent(atkResult.damage, atkResult.DrainDamagePercent);
            if (drainDamage > 0)
            {
                target.GetComponent<GocBehaviour>().Recovery(drainDamage, true, effectReason);
            }
        }

        /// <summary>
        /// Only the critical chance is adjusted here; the floor stops trigger penalties from
        /// pushing it below MinCriticalPercent.
        /// </summary>
        private static void ApplyPreCalcAttackAttribute(Attr attr, PassiveEffectAttributeOnAttack passiveEffectAttributeOnAttack)
        {
            attr.CriticalPercent = Mathf.Max(attr.CriticalPercent + passiveEffectAttributeOnAttack.CriticialPercent, (int)BattleFormula.MinCriticalPercent);
        }

        /// <summary>
        /// Summoned attacks skip the attacker's triggers, the miss and fatal-blow steps, and the
        /// drains. They roll critical directly against attr.CriticalPercent, with no correlation
        /// bonus and no floor of 15.
        /// </summary>
        private static void ProcessSummonedCreatureAttack(DAGameObject actor, DAGameObject target, Attr attr, EffectParam param, EffectReason effectReason, ProportionateType proportionateType)
        {
            GocAttribute tagetAttribute = target.GetComponent<GocAttribute>();
            int power = GetSkillPower(attr, target, proportionateType);

            bool isCantDamageReduction = false;

            // Bahamut alone passes true as the third CalcReduceDamage argument, the slot that the
            // character path fills with IsIgnoreDefense.
            if (actor.GetComponent<GocSummonedCreatureAttribute>().Id == SummonedCreatureID.Bahamut)
            {
                isCantDamageReduction = true;
            }

            int damage = BattleFormula.CalcDamage(power, param.Param1);

            bool isCritical = false;
            int random = RandomGenerator.Random(RandomType.Basic, 0, 100);
            if (random < attr.CriticalPercent)
            {
                isCritical = true;
                // Critical damage is scaled and truncated, not rounded: 150 with
                // CriticalDamagePercent 50 gives 225, and 101 with 50 gives 151.
                damage = (int)(damage * ((100 + attr.CriticalDamagePercent) / 100.0f));
            }

            // Defense is applied before either of the target's triggers runs.
            damage = BattleFormula.CalcReduceDamage(damage, (int)tagetAttribute.Def, isCantDamageReduction);

            PassiveEffectAttributeOnAttack atkResult = new PassiveEffectAttributeOnAttack();
            atkResult.damage = damage;

            bool isMutekiState = false;

            GocStatus targetStatus = target.GetComponent<GocStatus>();
            if (targetStatus != null)
            {
                targetStatus.OnTriggerEvent(EventTriggerType.OnPreCalcDefenseAttribute, actor, target, atkResult);

                // IsUndamaged is checked between the two triggers, so OnPostCalcDefenseBuff still
                // runs, with damage 0.
                if (atkResult.IsUndamaged)
                {
                    isMutekiState = true;
                    atkResult.damage = 0;
                }

                // ダメージ軽減全部
                targetStatus.OnTriggerEvent(EventTriggerType.OnPostCalcDefenseBuff, actor, target, atkResult);
                if (atkResult.IsReduceDamageByShield && atkResult.damage == 0)
                {
                    isMutekiState = true;
                }
            }

            // The spread is skipped at 0, so a blocked hit reaches ReceiveDamage as 0.
            if (atkResult.damage != 0)
            {
                atkResult.damage = BattleFormula.CalcRandomDamage(atkResult.damage);
            }

            target.GetComponent<GocBehaviour>().ReceiveDamage(actor, atkResult.damage, isCritical, false, false, false, isMutekiState, effectReason);

        }



        /// <summary>
        /// Heals the target by CalcRecoveryAmount of the chosen power and Param1, raised by
        /// data.IncreaseRecovery, so 100 with 20 gives 120. A null data leaves the amount
        /// unchanged.
        /// </summary>
        public static void ProcessRecovery(DAGameObject actor, DAGameObject target, Attr attr, EffectParam param, EffectReason effectReason, AdditionalSkillEffectData data, ProportionateType proportionateType)
        {
            int power = GetSkillPower(attr, target, proportionateType);

            int recoveryAmount = BattleFormula.CalcRecoveryAmount(power, param.Param1);

            int increaseRecovery = 0;
            if (data != null)
            {
                increaseRecovery = (int)data.IncreaseRecovery;
            }
            recoveryAmount = CalcAddValuePercent(recoveryAmount, increaseRecovery);
            target.GetComponent<GocBehaviour>().Recovery(recoveryAmount, false, effectReason);
        }



        /// <summary>
        /// A missed hit is never critical. The chance is the attacker's rate plus the correlation
        /// bonus, so an attacker at 5 with no bonus still rolls at 15.
        /// </summary>
        private static void ProcessCriticalAttack(int criticalChancePercent, int criticalDamagePercent, ref PassiveEffectAttributeOnAttack atkResult)
        {
            if (atkResult.IsMiss)
            {

                return;
            }

            int chance = criticalChancePercent + BattleFormula.GetCriticalChancePercent(atkResult.Correlation);
            // 15％未満にはならないように
            chance = Mathf.Max(chance, 15);
            if (CheckChance(chance))
            {
                atkResult.IsCritical = true;
                // Critical damage is raised by criticalDamagePercent with rounding: 200 with 50
                // gives 300.
                atkResult.damage = CalcAddValuePercent(atkResult.damage, criticalDamagePercent);
            }
        }

        /// <summary>
        /// Only a hit that is neither missed nor critical can become a fatal blow. Its chance comes
        /// from the correlation alone, and its bonus comes from FatalBlowAdditionalDamagePercent.
        /// </summary>
        private static void ProcessFatalBlow(ref PassiveEffectAttributeOnAttack atkResult)
        {
            if (atkResult.IsCritical || atkResult.IsMiss)
            {
                return;
            }
            int rate = BattleFormula.GetFatalBlowChancePercent(atkResult.Correlation);
            if (CheckChance(rate))
            {
                atkResult.IsFatalBlow = true;
                atkResult.damage = CalcAddValuePercent(atkResult.damage, (int)BattleFormula.FatalBlowAdditionalDamagePercent);
            }
        }

        private static void ProcessMissAttack(int missPercent, ref PassiveEffectAttributeOnAttack atkResult)
        {
            // 属性差評価
            int missChance = missPercent + BattleFormula.GetMissChancePercent(atkResult.Correlation);
            // Negating MissReduceDamagePercent makes CalcAddValuePercent reduce the damage: 200
            // damage with a reduction of 50 would leave 100.
            if (CheckChance(missChance))
            {
                atkResult.IsMiss = true;
                atkResult.damage = CalcAddValuePercent(atkResult.damage, -(int)BattleFormula.MissReduceDamagePercent);
            }
        }

        private static void FinalCalcPassiveEffectAttribute(ref PassiveEffectAttributeOnAttack attr)
        {
            // A damagePercent of -100 brings damage to 0, and -25 turns 400 into 300.
            attr.damage += CalcPercent(attr.damage, attr.damagePercent);
        }

        /// <summary>
        /// Returns true when the target resists. An isCantResist of 1 bypasses the roll while any
        /// other value allows it, and a resistence of 0 or less never resists. A resist raises the
        /// Resistence event for targetHandle.
        /// </summary>
        public static bool CheckResistenceChance(int accuracy, int resistence, int targetHandle, int isCantResist)
        {
            if (isCantResist == 1)
            {
                return false;
            }
            if (resistence <= 0)
                return false;

            int chance = BattleFormula.CalcResistenceChance(accuracy, resistence);
            if (CheckChance(chance, "Resistence") == true)
            {
                BattleProcessor.GetReceiver().OnEvent(targetHandle, BattleProcessorEvent.Resistence);
                return true;
            }
            return false;
        }

        /// <summary>
        /// TargetMaxHp reads the target's own MaxHp instead of attr, None gives 0, and any unlisted
        /// type falls back to attack power.
        /// </summary>
        private static int GetSkillPower(Attr attr, DAGameObject target, ProportionateType type)
        {
            switch (type)
            {
                case ProportionateType.None:
                    return 0;
                case ProportionateType.AttackPower:
                    return attr.Atk;
                case ProportionateType.AttackSpeed:
                    return attr.AttackSpeed;
                case ProportionateType.DefenseRating:
                    return attr.Def;
                case ProportionateType.MaxHp:
                    return attr.MaxHp;
                case ProportionateType.TargetMaxHp:
                    return (int)target.GetComponent<GocAttribute>().MaxHp;
            }
            return attr.Atk;
        }

        /// <summary>
        /// Returns null when the group has no data; otherwise it returns the non-None ids from the
        /// five slots in slot order, possibly an empty array and keeping duplicates.
        /// </summary>
        public static BuffID[] GetBuffsInGroup(BuffGroupID buffGroupId)
        {
            var data = Singleton<GameData>.Instance.GetBuffGroupData(buffGroupId);
            if (data == null)
            {
                return null;
            }
            List<BuffID> list = new List<BuffID>();
            if (data.BuffId1 != BuffID.None)
            {
                list.Add(data.BuffId1);
            }
            if (data.BuffId2 != BuffID.None)
            {
                list.Add(data.BuffId2);
            }
            if (data.BuffId3 != BuffID.None)
            {
                list.Add(data.BuffId3);
            }
            if (data.BuffId4 != BuffID.None)
            {
                list.Add(data.BuffId4);
            }
            if (data.BuffId5 != BuffID.None)
            {
                list.Add(data.BuffId5);
            }
            return list.ToArray();
        }
    }
}
