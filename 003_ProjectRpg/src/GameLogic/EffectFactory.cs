/*
 * Builds the runtime objects of the skill system (active effects, passive effects, effect targets,
 * condition effects and buff targets) from data elements. Each family has a static registry that
 * maps a data enum value to the concrete class registered for it. `Initialize` clears and fills
 * all five registries, so every `Create*` method can only produce types registered there. When a
 * registry gives back null for an id, the create method logs an error with the id and returns
 * null. `CreateEffectInfo` is the main entry point: it combines an effect, its target and the
 * wait-step flag, and it hands any condition and passive data to `SkillFactory`.
 */
using System;
namespace GameLogic {
	public class EffectFactory {
		/// <summary>
		/// Fills every registry. Each helper touches only its own dictionary, so the order of the
		/// five calls does not matter. Calling this again rebuilds every registry from empty.
		/// </summary>
		public static void Initialize () {
			InitializeEffectType ();
			InitializePassiveEffectType ();
			InitializeEffectTargetType ();
			InitializeConditionEffectType ();
			InitializeBuffTargetType ();
		}
		/// <summary>
		/// Maps each `EffectType` to its concrete effect class. For example, `EffectType.Recovery`
		/// resolves to the entry registered with `EffectRecovery`. An `EffectType` left out of this
		/// list reaches the null branch of `CreateEffect`.
		/// </summary>
		private static void InitializeEffectType () {
			// Clearing first means a second `Initialize` rebuilds the same mapping from an empty
			// table instead of registering on top of the old entries.
			m_effectDictionary.Clear ();
			m_effectDictionary.Register<EffectNormalDamage> (global::EffectType.NormalDamage);
			m_effectDictionary.Register<EffectAddBuff> (global::EffectType.AddBuff);
			m_effectDictionary.Register<EffectRecovery> (global::EffectType.Recovery);
			m_effectDictionary.Register<EffectAttackPointUpPercent> (global::EffectType.AttackPointUpPercent);
			m_effectDictionary.Register<EffectAttackPointDownPercent> (global::EffectType.AttackPointDownPercent);
			m_effectDictionary.Register<EffectRemoveAllDebuff> (global::EffectType.RemoveAllDebuff);
			m_effectDictionary.Register<EffectRemoveAllBuff> (global::EffectType.RemoveAllBuff);
			m_effectDictionary.Register<EffectFullCoolTime> (global::EffectType.FullCoolTime);
			m_effectDictionary.Register<EffectResetCoolTime> (global::EffectType.ResetCoolTime);
			m_effectDictionary.Register<EffectResurrection> (global::EffectType.Resurrection);
			m_effectDictionary.Register<EffectDamageProportionateAttack> (global::EffectType.DamageProportionateAttack);
			m_effectDictionary.Register<EffectDamageProportionateDefense> (global::EffectType.DamageProportionateDefense);
			m_effectDictionary.Register<EffectDamageProportionateMaxHp> (global::EffectType.DamageProportionateMaxHp);
			m_effectDictionary.Register<EffectDamageProportionateAttackSpeed> (global::EffectType.DamageProportionateAttackSpeed);
			m_effectDictionary.Register<EffectRecoveryProportionateAttack> (global::EffectType.RecoveryProportionateAttack);
			m_effectDictionary.Register<EffectRecoveryProportionateDefense> (global::EffectType.RecoveryProportionateDefense);
			m_effectDictionary.Register<EffectRecoveryProportionateMaxHp> (global::EffectType.RecoveryProportionateMaxHp);
			m_effectDictionary.Register<EffectRecoveryProportionateAttackSpeed> (global::EffectType.RecoveryProportionateAttackSpeed);
			m_effectDictionary.Register<EffectDamageProportionateTargetMaxHp> (global::EffectType.DamageProportionateTargetMaxHp);
			m_effectDictionary.Register<EffectPincerAttack> (global::EffectType.PincerAttack);
			m_effectDictionary.Register<EffectReAttack> (global::EffectType.ReAttack);
			m_effectDictionary.Register<EffectAddTurn> (global::EffectType.AddTurn);
			m_effectDictionary.Register<EffectReduceHpPercent> (global::EffectType.ReduceHpPercent);
			m_effectDictionary.Register<EffectRecoveryPercent> (global::EffectType.RecoveryPercent);
			m_effectDictionary.Register<EffectStealBuff> (global::EffectType.StealBuff);
			m_effectDictionary.Register<EffectChangeBuffToContiDmgDebuff> (global::EffectType.ChangeBuffToContiDmgDebuff);
			m_effectDictionary.Register<EffectForceExecuteContiDmgDebuff> (global::EffectType.ForceExecuteContiDmgDebuff);
			m_effectDictionary.Register<EffectAddRandomBuff> (global::EffectType.AddRandomBuff);
			m_effectDictionary.Register<EffectRemoveDebuff> (global::EffectType.RemoveDebuff);
			m_effectDictionary.Register<EffectRemoveBuff> (global::EffectType.RemoveBuff);
			
			m_effectDictionary.Register<EffectAddBuffNoSkillLevel> (global::EffectType.AddBuffNoSkillLevel);
			m_effectDictionary.Register<EffectAddBuffIfTargetHasBuff> (global::EffectType.AddBuffIfTargetHasBuff);
			
			m_effectDictionary.Register<EffectUseSkill> (global::EffectType.UseSkill);
			
			m_effectDictionary.Register<EffectCreateTargetHpPercentShield> (global::EffectType.CreateTargetHpPercentShield);
			
			m_effectDictionary.Register<EffectReduceRemainHpPercent> (global::EffectType.ReduceRemainHpPercent);
			
			m_effectDictionary.Register<EffectResetCoolTimeIfKillEnemy> (global::EffectType.ResetCoolTimeIfKillEnemy);
			
			m_effectDictionary.Register<EffectHpSetTo1> (global::EffectType.HpSetTo1);
			
			m_effectDictionary.Register<EffectMakeCantResurrect> (global::EffectType.MakeCantResurrect);
			
			m_effectDictionary.Register<EffectReduceCoolTime> (global::EffectType.ReduceCoolTime);
			
			m_effectDictionary.Register<EffectResurrectionBalanceHpRatio> (global::EffectType.ResurrectionBalanceHpRatio);
		}

		/// <summary>
		/// Registers the passive effect classes: the `Buff*` kinds first, then the `Debuff*` kinds.
		/// Ids not listed here make `CreatePassiveEffect` log and return null.
		/// </summary>
		private static void InitializePassiveEffectType () {
			m_passiveEffectDictionary.Clear ();
			m_passiveEffectDictionary.Register<PassiveEffectBuffMaxHpUpPercent> (global::PassiveEffectType.BuffMaxHpUpPercent);
			m_passiveEffectDictionary.Register<PassiveEffectBuffAttackSpeedUpPercent> (global::PassiveEffectType.BuffAttackSpeedUpPercent);
			m_passiveEffectDictionary.Register<PassiveEffectBuffAttackPowerUpPercent> (global::PassiveEffectType.BuffAttackPowerUpPercent);
			m_passiveEffectDictionary.Register<PassiveEffectBuffDefenseRatingUpPercent> (global::PassiveEffectType.BuffDefenseRatingUpPercent);
			m_passiveEffectDictionary.Register<PassiveEffectBuffCriticalPercentUp> (global::PassiveEffectType.BuffCriticalPercentUp);
			m_passiveEffectDictionary.Register<PassiveEffectBuffUndamaged> (global::PassiveEffectType.BuffUndamaged);
			m_passiveEffectDictionary.Register<PassiveEffectBuffImmune> (global::PassiveEffectType.BuffImmune);
			m_passiveEffectDictionary.Register<PassiveEffectBuffShield> (global::PassiveEffectType.BuffShield);
			m_passiveEffectDictionary.Register<PassiveEffectBuffDamageReflection> (global::PassiveEffectType.BuffDamageReflection);
			m_passiveEffectDictionary.Register<PassiveEffectBuffReduceDamage> (global::PassiveEffectType.BuffReduceDamage);
			m_passiveEffectDictionary.Register<PassiveEffectBuffCounterAttack> (global::PassiveEffectType.BuffCounterAttack);
			m_passiveEffectDictionary.Register<PassiveEffectBuffExtraTurn> (global::PassiveEffectType.BuffExtraTurn);
			m_passiveEffectDictionary.Register<PassiveEffectBuffForceCantResurrection> (global::PassiveEffectType.BuffForceCantResurrection);
			m_passiveEffectDictionary.Register<PassiveEffectBuffResurrection> (global::PassiveEffectType.BuffResurrection);
			m_passiveEffectDictionary.Register<PassiveEffectBuffDontMiss> (global::PassiveEffectType.BuffDontMiss);
			m_passiveEffectDictionary.Register<PassiveEffectBuffIgnoreDefense> (global::PassiveEffectType.BuffIgnoreDefense);
			m_passiveEffectDictionary.Register<PassiveEffectBuffDrainHP> (global::PassiveEffectType.BuffDrainHP);
			m_passiveEffectDictionary.Register<PassiveEffectBuffAccuracyUp> (global::PassiveEffectType.BuffAccuracyUp);
			m_passiveEffectDictionary.Register<PassiveEffectBuffResistUp> (global::PassiveEffectType.BuffResistUp);
			m_passiveEffectDictionary.Register<PassiveEffectBuffIncreaseDealDamagePerDebuff> (global::PassiveEffectType.BuffIncreaseDealDamagePerDebuff);
			m_passiveEffectDictionary.Register<PassiveEffectBuffCriticalPercentDownOfAttacker> (global::PassiveEffectType.BuffCriticalPercentDownOfAttacker);
			m_passiveEffectDictionary.Register<PassiveEffectBuffAttackIfAllyDead> (global::PassiveEffectType.BuffAttackIfAllyDead);
			m_passiveEffectDictionary.Register<PassiveEffectBuffDamagePerMaxHpReflection> (global::PassiveEffectType.BuffDamagePerMaxHpReflection);
			m_passiveEffectDictionary.Register<PassiveEffectBuffIncreaseAttributePerTurn> (global::PassiveEffectType.BuffIncreaseAttributePerTurn);
			m_passiveEffectDictionary.Register<PassiveEffectBuffCriticalDamagePercentUp> (global::PassiveEffectType.BuffCriticalDamagePercentUp);
			m_passiveEffectDictionary.Register<PassiveEffectBuffDrainDamage> (global::PassiveEffectType.BuffDrainDamage);

			m_passiveEffectDictionary.Register<PassiveEffectDebuffAttackSpeedDownPercent> (global::PassiveEffectType.DebuffAttackSpeedDownPercent);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffAttackPowerDownPercent> (global::PassiveEffectType.DebuffAttackPowerDownPercent);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffDefenseRatingDownPercent> (global::PassiveEffectType.DebuffDefenseRatingDownPercent);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffMissUpPercent> (global::PassiveEffectType.DebuffMissUpPercent);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffFreeze> (global::PassiveEffectType.DebuffFreeze);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffStun> (global::PassiveEffectType.DebuffStun);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffCantRecovery> (global::PassiveEffectType.DebuffCantRecovery);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffProvoke> (global::PassiveEffectType.DebuffProvoke);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffImmune> (global::PassiveEffectType.DebuffImmune);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffSleep> (global::PassiveEffectType.DebuffSleep);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffIncreaseDamage> (global::PassiveEffectType.DebuffIncreaseDamage);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffCriticalPercentDown> (global::PassiveEffectType.DebuffCriticalPercentDown);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffSlience> (global::PassiveEffectType.DebuffSlience);
			m_passiveEffectDictionary.Register<PassiveEffectDebuffReduceBuffDuration> (global::PassiveEffectType.DebuffReduceBuffDuration);
			
			m_passiveEffectDictionary.Register<PassiveEffectDebuffIgnorePassiveSkill> (global::PassiveEffectType.DebuffIgnorePassiveSkill);
			
			m_passiveEffectDictionary.Register<PassiveEffectDebuffCantResurrection> (global::PassiveEffectType.DebuffCantResurrection);
			
			m_passiveEffectDictionary.Register<PassiveEffectDebuffReduceRecovery> (global::PassiveEffectType.DebuffReduceRecovery);
		}

		/// <summary>
		/// Registers the condition classes that `CreateConditionEffect` resolves from
		/// `ConditionElement.Type`.
		/// </summary>
		private static void InitializeConditionEffectType () {
			m_conditionEffectDictionary.Clear ();
			m_conditionEffectDictionary.Register<ConditionEffectCriticalAttack> (global::ConditionEffectType.CriticalAttack);
			m_conditionEffectDictionary.Register<ConditionEffectCriticalHurt> (global::ConditionEffectType.CriticalHurt);
			m_conditionEffectDictionary.Register<ConditionEffectAttack> (global::ConditionEffectType.Attack);
			m_conditionEffectDictionary.Register<ConditionEffectHurt> (global::ConditionEffectType.Hurt);
			m_conditionEffectDictionary.Register<ConditionEffectTargetElemental> (global::ConditionEffectType.TargetElemental);
			m_conditionEffectDictionary.Register<ConditionEffectKillEnemy> (global::ConditionEffectType.KillEnemy);
			m_conditionEffectDictionary.Register<ConditionEffectOnceKillEnemy> (global::ConditionEffectType.OnceKillEnemy);
			m_conditionEffectDictionary.Register<ConditionEffectReceiveDamageMoreThanMaxHpPercent> (global::ConditionEffectType.ReceiveDamageMoreThanMaxHpPercent);
			m_conditionEffectDictionary.Register<ConditionEffectReceiveDamageLessThanMaxHpPercent> (global::ConditionEffectType.ReceiveDamageLessThanMaxHpPercent);
			m_conditionEffectDictionary.Register<ConditionEffectActorHasBuff> (global::ConditionEffectType.ActorHasBuff);
			m_conditionEffectDictionary.Register<ConditionEffectTargetHasBuff> (global::ConditionEffectType.TargetHasBuff);
			
			m_conditionEffectDictionary.Register<ConditionEffectChance> (global::ConditionEffectType.Chance);
			
			m_conditionEffectDictionary.Register<ConditionEffectChanceNoSkillLevel> (global::ConditionEffectType.ChanceNoSkillLevel);
			
			m_conditionEffectDictionary.Register<ConditionEffectDefeat> (global::ConditionEffectType.Defeat);
			
			m_conditionEffectDictionary.Register<ConditionEffectPincerOnceKillEnemy> (global::ConditionEffectType.PincerOnceKillEnemy);
			
			m_conditionEffectDictionary.Register<ConditionEffectDefenseChance> (global::ConditionEffectType.DefenseChance);
		}

		/// <summary>
		/// Registers the target selectors that `CreateEffectTarget` resolves from
		/// `EffectTargetType`.
		/// </summary>
		private static void InitializeEffectTargetType () {
			m_effectTargetDictionary.Clear ();
			m_effectTargetDictionary.Register<EffectTargetSingle> (global::EffectTargetType.Single);
			m_effectTargetDictionary.Register<EffectTargetActor> (global::EffectTargetType.Actor);
			m_effectTargetDictionary.Register<EffectTargetOwner> (global::EffectTargetType.Owner);
			m_effectTargetDictionary.Register<EffectTargetAllyAll> (global::EffectTargetType.AllyAll);
			m_effectTargetDictionary.Register<EffectTargetAllyCorpseAll> (global::EffectTargetType.AllyCorpseAll);
			m_effectTargetDictionary.Register<EffectTargetEnemyAll> (global::EffectTargetType.EnemyAll);
			m_effectTargetDictionary.Register<EffectTargetEnemyCorpseAll> (global::EffectTargetType.EnemyCorpseAll);
			m_effectTargetDictionary.Register<EffectTargetAllyRandom> (global::EffectTargetType.AllyRandom);
			m_effectTargetDictionary.Register<EffectTargetEnemyRandom> (global::EffectTargetType.EnemyRandom);
			m_effectTargetDictionary.Register<EffectTargetBossAll> (global::EffectTargetType.BossAll);
			m_effectTargetDictionary.Register<EffectTargetActorAllyAll> (global::EffectTargetType.ActorAllyAll);
			m_effectTargetDictionary.Register<EffectTargetActorEnemyAll> (global::EffectTargetType.ActorEnemyAll);
			
			m_effectTargetDictionary.Register<EffectTargetTargetAllyAll> (global::EffectTargetType.TargetAllyAll);
			m_effectTargetDictionary.Register<EffectTargetTargetEnemyAll> (global::EffectTargetType.TargetEnemyAll);
		}

		/// <summary>
		/// Registers the buff target selectors. `BuffTargetType.None` has its own class, so `None`
		/// still yields an object and does not hit the null path in `CreateBuffTarget`.
		/// </summary>
		private static void InitializeBuffTargetType () {
			m_buffTargetDictionary.Clear ();
			m_buffTargetDictionary.Register<BuffTargetNone> (global::BuffTargetType.None);
			m_buffTargetDictionary.Register<BuffTargetAll> (global::BuffTargetType.All);
			m_buffTargetDictionary.Register<BuffTargetAllyAll> (global::BuffTargetType.AllyAll);
			m_buffTargetDictionary.Register<BuffTargetEnemyAll> (global::BuffTargetType.EnemyAll);
			m_buffTargetDictionary.Register<BuffTargetAllyAllExceptMe> (global::BuffTargetType.AllyAllExceptMe);
			m_buffTargetDictionary.Register<BuffTargetBossAll> (global::BuffTargetType.BossAll);
		}

		/// <summary>
		/// `data` must not be null, because its fields are read directly. The effect and the target
		/// are built independently, and the `EffectInfo` is created even when either of them came
		/// back null. Callers therefore receive an `EffectInfo` whose `Effect` or `EffectTarget`
		/// may be null after a logged error.
		/// </summary>
		public static ActiveEffectOperator.EffectInfo CreateEffectInfo (EffectElementBase data, ConditionEffectElement conditionEffectData, PassiveEffectElement[] passiveEffectElements) {
			Effect effect = CreateEffect (data.Type, data.Param, conditionEffectData, passiveEffectElements);
			EffectTarget effectTarget = CreateEffectTarget (data.TargetType, data.TargetParam);

			var effectInfo = new ActiveEffectOperator.EffectInfo () {
				EffectTarget = effectTarget,
				Effect = effect,
				IsWaitStep = data.IsWaitStep
			};
			
			return effectInfo;
		}

		/// <summary>
		/// Resolves the effect class from `id`, copies the data params into it, then attaches the
		/// condition and passive operators. It returns null only when the registry has nothing for
		/// `id`.
		/// </summary>
		private static Effect CreateEffect (global::EffectType id, EffectElementBase.ParamData paramData, ConditionEffectElement conditionEffectElement, PassiveEffectElement[] passiveEffectElements) {
			var effect = m_effectDictionary.Create (id);
			if (effect == null) {
				// The error is logged with the unresolved id, and no params are applied because
				// there is no object to take them.
				DalnoTix.LogErrorFormat (true, "Effect가 존재하지 않습니다. {0}", id);
				return null;
			}
			
			// The six values are copied one to one from the data with no conversion, so the
			// meaning of `Param1` to `Param4` is left to each concrete effect class.
			var effectParam = new EffectParam () {
				BuffID = paramData.BuffID,
				BuffGroupId = paramData.BuffGroupId,
				Param1 = paramData.Param1,
				Param2 = paramData.Param2,
				Param3 = paramData.Param3,
				Param4 = paramData.Param4
			};
			effect.SetParam (effectParam);

			// Null is passed on rather than skipping the call, so the effect receives exactly one
			// condition setter call whether or not the data has a condition.
			if (conditionEffectElement != null)
				effect.SetConditionEffectOperator (SkillFactory.CreateConditionEffectOperator (conditionEffectElement));
			else
				effect.SetConditionEffectOperator (null);
			
			// Same pattern for passives: a non-null array, even an empty one, is turned into an
			// operator by `SkillFactory`, while null sets no operator.
			if (passiveEffectElements != null)
				effect.SetPassiveEffectOperator (SkillFactory.CreatePassiveEffectOperator (passiveEffectElements));
			else
				effect.SetPassiveEffectOperator (null);
			
			return effect;
		}

		/// <summary>
		/// Resolves a passive effect class from `id` and fills its five params. `paramData` may be
		/// null, unlike the params of `CreateEffectTarget`.
		/// </summary>
		public static PassiveEffect CreatePassiveEffect (global::PassiveEffectType id, PassiveEffectElement.ParamData paramData) {
			var passiveEffect = m_passiveEffectDictionary.Create (id);
			if (passiveEffect == null) {
				DalnoTix.LogErrorFormat (true, "PassiveEffect가 존재하지 않습니다. {0}", id);
				return null;
			}

			// A passive effect read without a Param element has no params; it gets all zeros.
			if (paramData == null) {
				paramData = new PassiveEffectElement.ParamData ();
			}

			// All five values are copied verbatim. With the defaulted `ParamData` above, each of
			// them is whatever that type's constructor leaves.
			var passiveEffectParam = new PassiveEffectParam () {
				Param1 = paramData.Param1,
				Param2 = paramData.Param2,
				Param3 = paramData.Param3,
				Param4 = paramData.Param4,
				Param5 = paramData.Param5
			};
			passiveEffect.SetParam (passiveEffectParam);
			
			return passiveEffect;
		}

		/// <summary>
		/// `targetParamData` is read without a null check, so it must be non-null whenever `id`
		/// resolves. Only `Param1` to `Param3` exist for targets, and each one is copied unchanged.
		/// </summary>
		public static EffectTarget CreateEffectTarget (global::EffectTargetType id, EffectElementBase.TargetParamData targetParamData) {
			var effectTarget = m_effectTargetDictionary.Create (id);
			if (effectTarget == null) {
				DalnoTix.LogErrorFormat (true, "EffectTarget가 존재하지 않습니다. {0}", id);
				return null;
			}

			var effectTargetParam = new EffectTargetParam () {
				Param1 = targetParamData.Param1,
				Param2 = targetParamData.Param2,
				Param3 = targetParamData.Param3
			};
			effectTarget.SetTargetParam (effectTargetParam);
			
			return effectTarget;
		}

		/// <summary>
		/// The condition type comes from the element itself rather than a separate id argument, so
		/// `conditionElement` must not be null.
		/// </summary>
		public static ConditionEffect CreateConditionEffect (ConditionEffectElement.ConditionElement conditionElement) {
			var conditionEffect = m_conditionEffectDictionary.Create (conditionElement.Type);
			if (conditionEffect == null) {
				DalnoTix.LogErrorFormat (true, "ConditionEffect가 존재하지 않습니다. {0}", conditionElement.Type);
				return null;
			}

			// The elemental type, both buff ids and three params are copied directly. How they are
			// read, for example `Chance` against `DefenseChance`, is up to the concrete condition
			// class.
			var conditionEffectParam = new ConditionEffectParam () {
				ElementalType = conditionElement.ElementalType,
				BuffID1 = conditionElement.BuffID1,
				BuffID2 = conditionElement.BuffID2,
				Param1 = conditionElement.Param1,
				Param2 = conditionElement.Param2,
				Param3 = conditionElement.Param3
			};
			conditionEffect.SetParam (conditionEffectParam);
			
			return conditionEffect;
		}

		/// <summary>
		/// `targetParam` is optional here. When it is null, `SetTargetParam` is never called and
		/// the buff target keeps whatever params it has from creation.
		/// </summary>
		public static BuffTarget CreateBuffTarget (global::BuffTargetType id, BuffData.TargetParam targetParam) {
			var buffTarget = m_buffTargetDictionary.Create (id);
			if (buffTarget == null) {
				DalnoTix.LogErrorFormat (true, "buffTarget가 존재하지 않습니다. {0}", id);
				return null;
			}

			if (targetParam != null) {
				var bufftargetParam = new BuffTargetParam () {
					ElementalType = targetParam.ElementalType,
					Param1 = targetParam.Param1,
					Param2 = targetParam.Param2,
					Param3 = targetParam.Param3
				};
				buffTarget.SetTargetParam (bufftargetParam);
			}
			
			return buffTarget;
		}
		
		/// <summary>
		/// One registry per object family, keyed by the enum read from data. They start as
		/// field-initialised instances and are filled only by the `Initialize*` methods above.
		/// </summary>
		private static FactoryDictionary<global::EffectType, Effect> m_effectDictionary = new FactoryDictionary<global::EffectType, Effect> ();
		private static FactoryDictionary<global::PassiveEffectType, PassiveEffect> m_passiveEffectDictionary = new FactoryDictionary<global::PassiveEffectType, PassiveEffect> ();
		private static FactoryDictionary<global::EffectTargetType, EffectTarget> m_effectTargetDictionary = new FactoryDictionary<global::EffectTargetType, EffectTarget> ();
		private static FactoryDictionary<global::ConditionEffectType, ConditionEffect> m_conditionEffectDictionary = new FactoryDictionary<global::ConditionEffectType, ConditionEffect> ();
		private static FactoryDictionary<global::BuffTargetType, BuffTarget> m_buffTargetDictionary = new FactoryDictionary<global::BuffTargetType, BuffTarget> ();
	}
}
