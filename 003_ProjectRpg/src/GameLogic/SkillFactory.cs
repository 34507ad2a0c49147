/*
 * Turns skill and buff table data into runtime objects. AddSkill and AddHiddenSkill look up
 * SkillData in GameData and put either an active Skill with an ActiveEffectOperator, or passive
 * and leader data, on a GocSkill. The buff creators assemble active, passive and condition
 * operators from BuffData and stamp each Buff with the next value of a static handle counter. They
 * differ in the flags and passive element source they pass. The Create...EffectOperator helpers
 * build operators element by element and return null for empty input or as soon as one element
 * fails to build, dropping the partial operator.
 */
using UnityEngine;

namespace GameLogic
{
    public static class SkillFactory
    {
        /// <summary>
        /// Shared by every buff creator in this class. Each buff takes the current value and then
        /// the counter advances, so handles run 0, 1, 2 and so on after Initialize resets it.
        /// </summary>
        private static int m_curBuffHandle = 0;

        public static void Initialize()
        {
            m_curBuffHandle = 0;
        }

        /// <summary>
        /// 스킬 생성 및 생성 무기 추가
        /// </summary>
        public static bool AddSkill(GocSkill gocSkill, SkillID id, int lv, int slotIndex)
        {
            SkillData skillData = Singleton<GameData>.Instance.GetSkillData(id);
            SkillLevelData skillLevelData = Singleton<GameData>.Instance.GetSkillLevelData(id);
            
            // Both table entries must exist and the type must not be None; otherwise nothing is
            // added and false is returned. SetCharacterData uses that result to report model
            // skills.
            if(skillData == null || skillLevelData == null || skillData.SkillType == SkillType.None)
            {
                return false;
            }

            // 가산 스킬 효과 데이터 생성
            AdditionalSkillEffectData addEffectData = AdditionalSkillEffectCalculator.CreateAdditionalSkillEffectData(skillLevelData, lv);

            // 액티브 스킬인 경우
            if(skillData.SkillType == SkillType.ActiveSkill)
            {
                // The effect operator may be null when the skill has no effect elements or one of
                // them fails to build.
                ActiveEffectOperator effectOpr = CreateActiveEffectOperator(skillData.EffectElements);
                Skill skill = new Skill(id, skillData.CoolTime, skillData.SkillTargetType, effectOpr, addEffectData);
                gocSkill.AddSkill(skill, slotIndex);
            }
            // 패시브 or 리더 스킬 인 경우
            else
            {                
                // Every non-active, non-None type takes this path. slotIndex is not used here, and
                // isLeader is true only for LeaderSkill.
                bool isLeader = skillData.SkillType == SkillType.LeaderSkill;
                gocSkill.AddPassiveSkill(skillData.Id, skillData.LeaderSkillType, skillData.LeaderSkillElementalType, skillData.BuffId, skillData.BuffLevel, 
                    skillData.BuffId1, skillData.BuffLevel1, skillData.BuffId2, skillData.BuffLevel2, isLeader);                
            }

            return true;
        }

        /// <summary>
        /// 히든 스킬 생성 및 추가
        /// </summary>
        public static bool AddHiddenSkill(GocSkill gocSkill, SkillID id)
        {
            SkillData skillData = Singleton<GameData>.Instance.GetSkillData(id);

            // 잠재 스킬이 Active Skill이 아닐 경우엔 생성하지 않는다.
            if(skillData == null || skillData.SkillType != SkillType.ActiveSkill)
            {
                return false;
            }

            ActiveEffectOperator effectOpr = CreateActiveEffectOperator(skillData.EffectElements);
            
            // 잠재 스킬은 가산 스킬의 영향을 받지 않도록 한다.
            Skill hiddenSkill = new Skill(id, skillData.CoolTime, skillData.SkillTargetType, effectOpr, new AdditionalSkillEffectData());

            gocSkill.AddHiddenSkill(hiddenSkill);

            return true;
        }

        /// <summary>
        /// 버프 생성
        /// </summary>
        public static Buff CreateBuff(BuffData buffData, int buffLevel, int duration, bool IsPermanent)
        {            
            ActiveEffectOperator effectOpr = CreateActiveEffectOperator(buffData.EffectElements);
            PassiveEffectOperator passiveEffectOpr = CreatePassiveEffectOperator(buffData.PassiveEffectElements);
            ConditionEffectOperator conditionEffectOpr = CreateConditionEffectOperator(buffData.ConditionEffectElement);
            BuffTarget buffTarget = EffectFactory.CreateBuffTarget(buffData.TargetType, null);
            // Levels below 1, including 0 and negatives, are raised to 1.
            buffLevel = Mathf.Max(buffLevel, 1);
            // This overload passes the caller's IsPermanent and false for the following flag.
            // CreatePassiveSkillBuff passes true for both, and CreateLeaderSkillBuff passes true
            // for IsPermanent and forces the IsDuplicate argument to true.
            Buff buff = new Buff(buffData.Id, buffTarget, buffLevel, buffData.GroupId, duration, buffData.IsDuplicate, buffData.IsDebuff, 
                m_curBuffHandle, IsPermanent, false, effectOpr, passiveEffectOpr, conditionEffectOpr);

            // The counter advances only after the Buff has been built with the old value.
            m_curBuffHandle++;
            
            return buff;
        }

        /// <summary>
        /// 패시브 스킬에 의해 생성되는 버프 생성
        /// </summary>
        public static Buff CreatePassiveSkillBuff(BuffData buffData, int buffLevel, int duration)
        {            
            ActiveEffectOperator effectOpr = CreateActiveEffectOperator(buffData.EffectElements);
            PassiveEffectOperator passiveEffectOpr = CreatePassiveEffectOperator(buffData.PassiveEffectElements);
            ConditionEffectOperator conditionEffectOpr = CreateConditionEffectOperator(buffData.ConditionEffectElement);
            BuffTarget buffTarget = EffectFactory.CreateBuffTarget(buffData.TargetType, null);
            buffLevel = Mathf.Max(buffLevel, 1);
            Buff buff = new Buff(buffData.Id, buffTarget, buffLevel, buffData.GroupId, duration, buffData.IsDuplicate, buffData.IsDebuff,
                m_curBuffHandle, true, true, effectOpr, passiveEffectOpr, conditionEffectOpr);

            m_curBuffHandle++;

            return buff;
        }

        /// <summary>
        /// 리더 스킬에 의해 생성되는 버프 생성
        /// </summary>
        public static Buff CreateLeaderSkillBuff(BuffData buffData, int buffLevel, int duration)
        {
            ActiveEffectOperator effectOpr = CreateActiveEffectOperator(buffData.EffectElements);
            PassiveEffectOperator passiveEffectOpr = CreatePassiveEffectOperator(buffData.PassiveEffectElements);
            ConditionEffectOperator conditionEffectOpr = CreateConditionEffectOperator(buffData.ConditionEffectElement);
            BuffTarget buffTarget = EffectFactory.CreateBuffTarget(buffData.TargetType, null);
            buffLevel = Mathf.Max(buffLevel, 1);
            Buff buff = new Buff(buffData.Id, buffTarget, buffLevel, buffData.GroupId, duration, true, buffData.IsDebuff,
                m_curBuffHandle, true, false, effectOpr, passiveEffectOpr, conditionEffectOpr);

            m_curBuffHandle++;

            return buff;
        }

        /// <summary>
        /// 버프 생성
        /// </summary>
        public static Buff CreateBuff(BuffData buffData, int buffLevel, int duration, bool IsPermanent, PassiveEffectElement[] passiveEffectElement)
        {            
            ActiveEffectOperator effectOpr = CreateActiveEffectOperator(buffData.EffectElements);
            // Same as the first CreateBuff, except that passive effects come from the
            // passiveEffectElement argument instead of buffData.PassiveEffectElements.
            PassiveEffectOperator passiveEffectOpr = CreatePassiveEffectOperator(passiveEffectElement);
            ConditionEffectOperator conditionEffectOpr = CreateConditionEffectOperator((buffData.ConditionEffectElement));

            BuffTarget buffTarget = EffectFactory.CreateBuffTarget(buffData.TargetType, null);
            buffLevel = Mathf.Max(buffLevel, 1);
            Buff buff = new Buff(buffData.Id, buffTarget, buffLevel, buffData.GroupId, duration, buffData.IsDuplicate, buffData.IsDebuff,
                m_curBuffHandle, IsPermanent, false, effectOpr, passiveEffectOpr, conditionEffectOpr);

            m_curBuffHandle++;

            return buff;
        }

        /// <summary>
        /// 스킬 효과 연산 클래서 생성
        /// </summary>
        public static ActiveEffectOperator CreateActiveEffectOperator(EffectElement[] datas)
        {
            // datas must not be null, since Length is read directly. An empty array yields null,
            // and so does any element EffectFactory cannot build, even after earlier elements were
            // added.
            if(datas.Length == 0)
            {
                return null;
            }

            ActiveEffectOperator effectOpr = new ActiveEffectOperator();

            for (int i = 0; i < datas.Length; i++)
            {
                EffectElement data = datas[i];
                // Each element's own condition and passive elements are passed to the effect
                // factory along with it.
                ActiveEffectOperator.EffectInfo effect = EffectFactory.CreateEffectInfo(data, data.ConditionEffectElement, data.PassiveEffectElements);
                if (effect == null)
                {
                    return null;
                }

                effectOpr.AddEffect(effect);
            }            

            return effectOpr;
        }

        /// <summary>
        /// 스킬 효과 연산 클래서 생성
        /// </summary>
        public static ActiveEffectOperator CreateActiveEffectOperator(EffectElementBase[] datas)
        {
            if(datas.Length == 0)
            {
                return null;
            }

            ActiveEffectOperator effectOpr = new ActiveEffectOperator();

            for (int i = 0; i < datas.Length; i++)
            {
                EffectElementBase data = datas[i];
                // This overload has no per-element condition or passive data, so both are passed
                // as null.
                ActiveEffectOperator.EffectInfo effect = EffectFactory.CreateEffectInfo(data, null, null);
                if (effect == null)
                {
                    return null;
                }

                effectOpr.AddEffect(effect);
            }            

            return effectOpr;
        }

        /// <summary>
        /// 패시브 스킬 효과 연산 클래스 생성
        /// </summary>
        public static PassiveEffectOperator CreatePassiveEffectOperator(PassiveEffectElement[] datas)
        {
            // Same contract as the active builder: empty input, or a single passive effect that
            // fails to build, returns null.
            if (datas.Length == 0)
            {
                return null;
            }

            PassiveEffectOperator effectOpr = new PassiveEffectOperator();

            for (int i = 0; i < datas.Length; i++)
            {
                PassiveEffectElement data = datas[i];
                PassiveEffect effect = EffectFactory.CreatePassiveEffect(data.Type, data.Param);
                if (effect == null)
                {
                    return null;
                }

                effectOpr.AddEffect(effect);
            }
            return effectOpr;
        }

        /// <summary>
        /// 조건부 스킬 연산 클래스 생성
        /// </summary>
        public static ConditionEffectOperator CreateConditionEffectOperator(ConditionEffectElement data)
        {
            // With no conditions the whole operator is null, even if EffectElements or
            // PassiveElements hold entries.
            if(data.ConditionElements.Length == 0)
            {
                return null;
            }

            ConditionEffectOperator effectOpr = new ConditionEffectOperator();

            for (int i = 0; i < data.ConditionElements.Length; i++)
            {
                ConditionEffectElement.ConditionElement conditionData = data.ConditionElements[i];
                ConditionEffect condition = EffectFactory.CreateConditionEffect(conditionData);
                if (condition == null)
                {
                    return null;
                }

                effectOpr.AddCondition(condition);
            }

            // Built only after every condition succeeds. Either operator can be null when its list
            // is empty, and both are stored together with IsBeforeDamage.
            ActiveEffectOperator activeEffectOpr = CreateActiveEffectOperator(data.EffectElements);
            PassiveEffectOperator passiveEffectOpr = CreatePassiveEffectOperator(data.PassiveElements);

            effectOpr.SetEffectOperator(activeEffectOpr, passiveEffectOpr, data.IsBeforeDamage);

            return effectOpr;
        }        
    }
} 
