/*
 * Chooses which skill an AI-driven character uses and on whom, by trying decision steps in a fixed
 * priority order: resurrection, recovery, debuff removal, cooldown reset, other ally effects, buff
 * removal, enemy skills, then the default skill. Each step reads the owner's skill status list
 * from GocSkill and looks up skill data in GameData to sort skills by their effect types. It then
 * inspects candidate targets fetched through the dungeon accessor. Enemy targeting writes an
 * AggroScore into each candidate's own GocAI, so every character carrying this component also
 * stores the scores computed by whichever character is deciding. Random draws break ties and gate
 * some skills by chance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameLogic
{
    [System.Serializable]
    public class GocAI : DAComponent
    {
        #region Aggro Weight
        /// <summary>
        /// Largest HP aggro, scaled by the missing-HP fraction; at 30 of 100 HP the bonus is 24 *
        /// (1 - 0.3) = 16.8.
        /// </summary>
        static float WeightHpAggro = 24.0f;
        /// <summary>
        /// HP ratio at or above which CalcHpAggro adds nothing.
        /// </summary>
        static float HpAggroActiveRatio = 0.7f;

        /// <summary>
        /// Flat bonus for a target carrying the DefDown buff.
        /// </summary>
        static float WeightDefAggro = 17.0f;
        /// <summary>
        /// Bonuses by elemental correlation of attacker against target; with the HP and Def
        /// weights, ordinary scoring tops out at 24 + 17 + 42 = 83.
        /// </summary>
        static float StrongCorrelationAggro = 42.0f;
        static float WeakCorrelationAggro = 0;
        static float EquivalentCorrelationAggro = 21.0f;

        /// <summary>
        /// Bonuses far above any ordinary score: the dungeon's auto-target handle gets 99999, and
        /// boss auto-target orders 0, 1 and 2 get these values in descending order, so such a
        /// candidate always outranks ordinary scoring.
        /// </summary>
        static float AutoTargetHandleAggro = 99999.0f;
        static float AutoTargetInBossAggro1 = 49999.0f;
        static float AutoTargetInBossAggro2 = 39999.0f;
        static float AutoTargetInBossAggro3 = 29999.0f;

        /// <summary>
        /// Percent thresholds: recovery targets must be at or under 40% HP, CheckUseSkill passes
        /// 90% of rolls, and remove-buff enemy skills need an extra 50% roll.
        /// </summary>
        static int NeedRecoverHpConditionPercent = 40;
        static int UseSkillPercent = 90;
        static int UseRemoveBuffSkillPercent = 50;
        #endregion
        /// <summary>
        /// Written by another character's targeting pass and reset to 0 at the start of each pass,
        /// so it reflects only the latest evaluation.
        /// </summary>
        public float AggroScore = 0;

        /// <summary>
        /// Effect-type groups used to classify a skill: a skill belongs to a group when any of its
        /// effect elements matches a listed type.
        /// </summary>
        readonly EffectType[] RecoveryEffectTypes = new EffectType[] { EffectType.Recovery, EffectType.RecoveryProportionateAttack, EffectType.RecoveryProportionateAttackSpeed,EffectType.RecoveryProportionateDefense, EffectType.RecoveryProportionateMaxHp, EffectType.RecoveryPercent};
        readonly EffectType[] ResurrectionEffectTypes = new EffectType[] { EffectType.Resurrection };
        readonly EffectType[] RemoveDebuffEffectTypes = new EffectType[] { EffectType.RemoveDebuff, EffectType.RemoveAllDebuff };
        readonly EffectType[] RemoveBuffEffectTypes = new EffectType[] { EffectType.RemoveBuff, EffectType.RemoveAllBuff, EffectType.ChangeBuffToContiDmgDebuff };
        readonly EffectType[] ClearCoolTimeEffectTypes = new EffectType[] { EffectType.ResetCoolTime };

        /// <summary>
        /// A skill counts as an extra ally skill when at least one of its effects is outside this
        /// list.
        /// </summary>
        readonly EffectType[] NotExtraEffectTypes = new EffectType[] { 
            EffectType.Recovery, EffectType.RecoveryProportionateAttack, EffectType.RecoveryProportionateAttackSpeed, EffectType.RecoveryProportionateDefense, EffectType.RecoveryProportionateMaxHp, EffectType.RecoveryPercent, EffectType.Resurrection, EffectType.RemoveDebuff, EffectType.ResetCoolTime};
        
        public GocAI()
        {

        }

        /// <summary>
        /// Returns true with the skill and target from the first step that succeeds; later steps
        /// are not run. Each step reassigns both out values, so on false both end as SkillID.None
        /// and -1.
        /// </summary>
        public bool ProcessAI(out SkillID skillID, out int targetHandle)
        {
            // Copied to an array so steps can index by position; index 0 is treated as the default
            // skill.
            SkillStatus[] skillStatusList = GetOwnerGO().GetComponent<GocSkill>().GetSkillStatusList().ToArray();

            skillID = SkillID.None;
            targetHandle = -1;

            if (ThinkAboutResurrectionSkill(skillStatusList, out skillID, out targetHandle) == true)
                return true;

            if (ThinkAboutRecoverySkill(skillStatusList, out skillID, out targetHandle) == true)
                return true;

            if (ThinkAboutRemoveDebuffSkill(skillStatusList, out skillID, out targetHandle) == true)
                return true;

            if (ThinkAboutResetCoolTimeSkill(skillStatusList, out skillID, out targetHandle) == true)
                return true;

            if (ThinkAboutExtraAllySkill(skillStatusList, out skillID, out targetHandle) == true)
                return true;

            if (ThinkAboutRemoveBuffSkill(skillStatusList, out skillID, out targetHandle) == true)
                return true;

            if (ThinkAboutEnemySkill(skillStatusList, out skillID, out targetHandle) == true)
                return true;

            if (ThinkAboutDefaultSkillAction(skillStatusList, out skillID, out targetHandle) == true)
                return true;

            return false;
        }

        bool ThinkAboutResurrectionSkill(SkillStatus[] skillStatusList, out SkillID skillID, out int targetHandle)
        {
            skillID = SkillID.None;
            targetHandle = -1;

            // Scans from the last skill down to index 1, so later entries are tried first and
            // index 0 is left to ThinkAboutDefaultSkillAction.
            for (int i = skillStatusList.Length - 1; i > 0; --i)
            {
                SkillStatus skillStatus = skillStatusList[i];
                if (skillStatus.IsEnable == false)
                    continue;

                SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillStatus.Id);

                if (IsResurrectionSkill(skillData.EffectElements) == true)
                {
                    if (skillStatus.EnableTargetList.Length > 0)
                    {
                        // Uniform random pick among the skill's enable targets, with 0 and the
                        // list length as bounds.
                        int selectedIndex = RandomGenerator.Random(RandomType.Basic, 0, skillStatus.EnableTargetList.Length);

                        skillID = skillStatus.Id;
                        targetHandle = skillStatus.EnableTargetList[selectedIndex];
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Targets the lowest absolute HP among candidates at or under 40% HP. With 30/100 and
        /// 15/40 both qualify (0.3 and 0.375), and 15 is lower, so the second is chosen even though
        /// its ratio is higher.
        /// </summary>
        bool ThinkAboutRecoverySkill(SkillStatus[] skillStatusList, out SkillID skillID, out int targetHandle)
        {
            skillID = SkillID.None;
            targetHandle = -1;

            for (int i = skillStatusList.Length - 1; i > 0; --i)
            {
                SkillStatus skillStatus = skillStatusList[i];
                if (skillStatus.IsEnable == false)
                    continue;

                SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillStatus.Id);

                if (this.IsRecoverySkill(skillData.EffectElements) == true)
                {
                    int minHp = 0;
                    int targetNo = -1;
                    foreach (int curTargetHandle in skillStatus.EnableTargetList)
                    {
                        DAGameObject target = BattleProcessor.GetDungeonAccessor().GetCharacter(curTargetHandle);
                        DalnoTix.Assert(target != null, string.Format("SkillID({0}), {1} 캐릭터가 존재하지 않습니다. : ThinkAboutTargetHandleOfAllyTypeSkill)", skillStatus.Id, curTargetHandle));

                        GocAttribute gocAttribute = target.GetComponent<GocAttribute>();
                        SecureInteger tempHp = gocAttribute.Hp;
                        SecureInteger tempMaxHp = gocAttribute.MaxHp;

                        // Float division keeps the fraction; exactly 40% qualifies because of <=.
                        if ((float)(int)tempHp / (float)(int)tempMaxHp <= (float)NeedRecoverHpConditionPercent / 100)
                        {
                            // targetNo == -1 accepts the first qualifying target regardless of
                            // minHp starting at 0.
                            if (targetNo == -1 || minHp > (int)tempHp)
                            {
                                minHp = (int)tempHp;
                                targetNo = curTargetHandle;
                            }
                        }
                    }

                    // With no qualifying target, the scan moves on to the next recovery skill
                    // instead of failing.
                    if (targetNo != -1)
                    {
                        skillID = skillStatus.Id;
                        targetHandle = targetNo;

                        return true;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Aims a debuff-removal skill at the candidate with the most debuffs; on equal counts the
        /// earlier candidate in EnableTargetList stays because the comparison is strict.
        /// </summary>
        bool ThinkAboutRemoveDebuffSkill(SkillStatus[] skillStatusList, out SkillID skillID, out int targetHandle)
        {
            skillID = SkillID.None;
            targetHandle = -1;

            for (int i = skillStatusList.Length - 1; i > 0; --i)
            {
                SkillStatus skillStatus = skillStatusList[i];
                if (skillStatus.IsEnable == false)
                    continue;

                SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillStatus.Id);

                if (this.IsRemoveDebuffSkill(skillData.EffectElements) == true)
                {
                    int findBuffCount = 0;
                    int targetNo = -1;
                    foreach (int curTargetHandle in skillStatus.EnableTargetList)
                    {
                        DAGameObject target = BattleProcessor.GetDungeonAccessor().GetCharacter(curTargetHandle);
                        DalnoTix.Assert(target != null, string.Format("SkillID({0}), {1} 캐릭터가 존재하지 않습니다. : ThinkAboutTargetHandleOfAllyTypeSkill)", skillStatus.Id, curTargetHandle));

                        GocStatus gocStatus = target.GetComponent<GocStatus>();
                        int iDebuffCount = gocStatus.GetDebuffCount();

                        if (iDebuffCount > 0)
                        {
                            if (targetNo == -1 || findBuffCount < iDebuffCount)
                            {
                                findBuffCount = iDebuffCount;
                                targetNo = curTargetHandle;
                            }
                        }
                    }

                    if (targetNo != -1)
                    {
                        skillID = skillStatus.Id;
                        targetHandle = targetNo;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same selection as debuff removal but counting buffs; the skill's target type is not
        /// checked here.
        /// </summary>
        bool ThinkAboutRemoveBuffSkill(SkillStatus[] skillStatusList, out SkillID skillID, out int targetHandle)
        {
            skillID = SkillID.None;
            targetHandle = -1;

            for (int i = skillStatusList.Length - 1; i > 0; --i)
            {
                SkillStatus skillStatus = skillStatusList[i];
                if (skillStatus.IsEnable == false)
                    continue;

                SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillStatus.Id);

                if (this.IsRemoveBuffSkill(skillData.EffectElements) == true)
                {
                    int findBuffCount = 0;
                    int targetNo = -1;
                    foreach (int curTargetHandle in skillStatus.EnableTargetList)
                    {
                        DAGameObject target = BattleProcessor.GetDungeonAccessor().GetCharacter(curTargetHandle);
                        DalnoTix.Assert(target != null, string.Format("SkillID({0}), {1} 캐릭터가 존재하지 않습니다. : ThinkAboutTargetHandleOfAllyTypeSkill)", skillStatus.Id, curTargetHandle));

                        GocStatus gocStatus = target.GetComponent<GocStatus>();
                        int iBuffCount = gocStatus.GetBuffCount();

                        if (iBuffCount > 0)
                        {
                            if (targetNo == -1 || findBuffCount < iBuffCount)
                            {
                                findBuffCount = iBuffCount;
                                targetNo = curTargetHandle;
                            }
                        }
                    }

                    if (targetNo != -1)
                    {
                        skillID = skillStatus.Id;
                        targetHandle = targetNo;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Aims a cooldown-reset skill at the candidate whose GocSkill reports the largest total
        /// cooldown; candidates at 0 are skipped.
        /// </summary>
        bool ThinkAboutResetCoolTimeSkill(SkillStatus[] skillStatusList, out SkillID skillID, out int targetHandle)
        {
            skillID = SkillID.None;
            targetHandle = -1;

            for (int i = skillStatusList.Length - 1; i > 0; --i)
            {
                SkillStatus skillStatus = skillStatusList[i];
                if (skillStatus.IsEnable == false)
                    continue;

                SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillStatus.Id);

                if (this.IsClearCoolTimeSkill(skillData.EffectElements) == true)
                {
                    int coolTime = 0;
                    int targetNo = -1;
                    foreach (int curTargetHandle in skillStatus.EnableTargetList)
                    {
                        DAGameObject target = BattleProcessor.GetDungeonAccessor().GetCharacter(curTargetHandle);
                        DalnoTix.Assert(target != null, string.Format("SkillID({0}), {1} 캐릭터가 존재하지 않습니다. : ThinkAboutTargetHandleOfAllyTypeSkill)", skillStatus.Id, curTargetHandle));

                        GocSkill gocSkill = target.GetComponent<GocSkill>();
                        int curCoolTime = gocSkill.GetTotalCooltime();

                        if (curCoolTime > 0)
                        {
                            if (targetNo == -1 || coolTime < curCoolTime)
                            {
                                coolTime = curCoolTime;
                                targetNo = curTargetHandle;
                            }
                        }
                    }

                    if (targetNo != -1)
                    {
                        skillID = skillStatus.Id;
                        targetHandle = targetNo;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles the remaining non-enemy skills: each must pass a 90% roll, recovery and
        /// debuff-removal skills are excluded, and the skill needs an effect outside
        /// NotExtraEffectTypes. The target is random.
        /// </summary>
        bool ThinkAboutExtraAllySkill(SkillStatus[] skillStatusList, out SkillID skillID, out int targetHandle)
        {
            skillID = SkillID.None;
            targetHandle = -1;
            
            for (int i = skillStatusList.Length - 1; i > 0; --i)
            {
                SkillStatus skillStatus = skillStatusList[i];
                if (skillStatus.IsEnable == false || this.IsEnemySkillType(skillStatus.SkillTargetType) == true)
                    continue;

                // Rolled per skill, so a failed roll skips only this skill and the scan continues.
                if (this.CheckUseSkill() == false)
                    continue;

                SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillStatus.Id);

                if (IsRecoverySkill(skillData.EffectElements) == true)
                    continue;

                if (IsRemoveDebuffSkill(skillData.EffectElements) == true)
                    continue;                    

                if (IsExtraSkill(skillData.EffectElements) == true)
                {
                    if (skillStatus.EnableTargetList.Length > 0)
                    {
                        int selectedIndex = RandomGenerator.Random(RandomType.Basic, 0, skillStatus.EnableTargetList.Length);

                        skillID = skillStatus.Id;
                        targetHandle = skillStatus.EnableTargetList[selectedIndex];
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Considers Enemy or EnemyCorpse skills from the end of the list. Buff-removal skills must
        /// pass both the 90% and 50% rolls, about 45% overall. The first skill with any valid
        /// target is used.
        /// </summary>
        bool ThinkAboutEnemySkill(SkillStatus[] skillStatusList, out SkillID skillID, out int targetHandle)
        {
            skillID = SkillID.None;
            targetHandle = -1;

            for (int i = skillStatusList.Length - 1; i > 0; --i)
            {
                SkillStatus skillStatus = skillStatusList[i];
                if (skillStatus.IsEnable == false || this.IsEnemySkillType(skillStatus.SkillTargetType) == false)
                    continue;

                if (this.CheckUseSkill() == false)
                    continue;

                SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillStatus.Id);

                if (IsRemoveBuffSkill(skillData.EffectElements) == true && this.CheckUseRemoveBuffSkill() == false)
                    continue;

                // Succeeds whenever the skill has at least one target, ending the scan.
                if (this.ThinkAboutTargetHandleOfEnemyTypeSkill(skillStatus, out skillID, out targetHandle) == true)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Scores every enable target and returns the highest scorer, breaking ties randomly.
        /// Scores live on each target's GocAI and are cleared first so values from an earlier
        /// decision do not carry over.
        /// </summary>
        bool ThinkAboutTargetHandleOfEnemyTypeSkill(SkillStatus skillStatus, out SkillID skillID, out int targetHandle)
        {
            skillID = SkillID.None;
            targetHandle = -1;

            List<DAGameObject> enableTargetList = new List<DAGameObject>();
            foreach (int targetHandleID in skillStatus.EnableTargetList)
            {
                DAGameObject target = BattleProcessor.GetDungeonAccessor().GetCharacter(targetHandleID);
                DalnoTix.Assert(target != null, string.Format("SkillID({0}), {1} 캐릭터가 존재하지 않습니다. : ThinkAboutTargetHandleOfEnemyTypeSkill)", skillStatus.Id, targetHandleID));

                enableTargetList.Add(target);
            }
             
            if (enableTargetList.Count == 0)
                return false;

            // Every candidate must have a GocAI component.
            enableTargetList.ForEach( obj => { obj.GetComponent<GocAI>().AggroScore = 0; });

            // CalcDefAggro receives maxDef, but its score depends only on the DefDown buff.
            int maxDef = SearchMaxDef(enableTargetList);
            // The deciding character's element; each target compares it with its own in
            // CalcCorrelationAggro.
            SecureEnum<ElementalType> elemental = GetOwnerGO().GetComponent<GocAttribute>().Elemental;
            int selectAutoTargetHandle = BattleProcessor.GetDungeonAccessor().GetAutoTargetHandle();

            enableTargetList.ForEach(obj =>
                {
                    GocAI ai = obj.GetComponent<GocAI>();
                    ai.CalcDefAggro(maxDef);
                    ai.CalcHpAggro();
                    ai.CalcCorrelationAggro((ElementalType)elemental);

                    // The auto-target bonus and a boss-order bonus can both apply to the same
                    // candidate.
                    if (obj.GetHandle() == selectAutoTargetHandle)
                        ai.AggroScore += AutoTargetHandleAggro;                  
                    
                    // Orders other than 0, 1 or 2 add nothing.
                    switch (BattleProcessor.GetDungeonAccessor().GetAutoTargetOrderInBoss(obj.GetHandle()))
                    {
                        case 0:
                            ai.AggroScore += AutoTargetInBossAggro1;
                            break;
                        case 1:
                            ai.AggroScore += AutoTargetInBossAggro2;
                            break;
                        case 2:
                            ai.AggroScore += AutoTargetInBossAggro3;
                            break;
                    }
                });

            // The list is non-empty here, so indexing its first element in the search is valid.
            DAGameObject selectedTarget = SearchMaxAggroScoreObject(enableTargetList);

            skillID = skillStatus.Id;
            targetHandle = selectedTarget.GetHandle();

            return true;
        }

        /// <summary>
        /// Final step: uses skill 0, which must target enemies, against the highest-aggro target.
        /// </summary>
        bool ThinkAboutDefaultSkillAction(SkillStatus[] skillStatusList, out SkillID skillID, out int targetHandle)
        {
            SkillStatus defaultSkillStatus = skillStatusList[0];

            skillID = defaultSkillStatus.Id;
            targetHandle = -1;
            DalnoTix.Assert(defaultSkillStatus.SkillTargetType == SkillTargetType.Enemy, string.Format("기본 스킬의 타겟타입은 Enemy이어야 합니다. SkillID({0}), SkillTargetType({1})", defaultSkillStatus.Id, defaultSkillStatus.SkillTargetType));

            // On failure the call leaves targetHandle at -1, so the assert reports that no enemy
            // is targetable before false is returned.
            if (this.ThinkAboutTargetHandleOfEnemyTypeSkill(defaultSkillStatus, out skillID, out targetHandle) == false)
            {
                DalnoTix.Assert(targetHandle != -1, string.Format("기본 스킬의 타겟이 될 수 있는 적이 없음. SkillID({0})", defaultSkillStatus.Id));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the target's GocAI: GetOwnerGO() is the target and actorElemental is the
        /// attacker's element. Any correlation other than Strong or Equivalent adds
        /// WeakCorrelationAggro.
        /// </summary>
        void CalcCorrelationAggro(ElementalType actorElemental)
        {
            ElementalType defendorElemental = (ElementalType)GetOwnerGO().GetComponent<GocAttribute>().Elemental;
            CorrelationType correlationType = BattleFormula.CalcElementalCorrelation(actorElemental, defendorElemental);

            if (correlationType == CorrelationType.Strong)
            {
                AggroScore += StrongCorrelationAggro;
            }
            else if (correlationType == CorrelationType.Equivalent)
            {
                AggroScore += EquivalentCorrelationAggro;
            }
            else
            {
                AggroScore += WeakCorrelationAggro;
            }
        }

        void CalcDefAggro(int maxDef)
        {            
            if (GetOwnerGO().GetComponent<GocStatus>().IsHasBuff(BuffID.DefDown) == true)
            {
                AggroScore += WeightDefAggro;
            }
        }

        /// <summary>
        /// At 70% HP or more nothing is added; HP above MaxHp is clamped to ratio 1 and so also
        /// adds nothing.
        /// </summary>
        void CalcHpAggro()
        {
            GocAttribute gocAttribute = GetOwnerGO().GetComponent<GocAttribute>();

            SecureInteger maxHp = gocAttribute.MaxHp;
            SecureInteger curHp = gocAttribute.Hp;

            float hpRatio = (float)(int)curHp / (float)(int)maxHp;
            hpRatio = Mathf.Min(hpRatio, 1.0f);

            if (hpRatio >= HpAggroActiveRatio)
                return;

            hpRatio = 1.0f - hpRatio;
            AggroScore += WeightHpAggro * hpRatio;
        }

        int SearchMaxDef(List<DAGameObject> objList)
        {
            return GetMaxValue(objList, (obj) => (int)obj.GetComponent<GocAttribute>().Def);
        }

        int SearchMaxHp(List<DAGameObject> objList)
        {
            return GetMaxValue(objList, (obj) => (int)obj.GetComponent<GocAttribute>().Hp);
        }

        /// <summary>
        /// Keeps every object tied at the highest score, then picks one at random. Expects a
        /// non-empty list.
        /// </summary>
        DAGameObject SearchMaxAggroScoreObject(List<DAGameObject> objList)
        {
            float maxAggroScore = objList[0].GetComponent<GocAI>().AggroScore;
            DAGameObject maxAggroScoreObject = objList[0];
            List<DAGameObject> maxAggroCandidateObjects = new List<DAGameObject>();
            maxAggroCandidateObjects.Add(maxAggroScoreObject);

            for (int i = 1; i < objList.Count; ++i)
            {
                DAGameObject curObject = objList[i];
                float curAggroScore = curObject.GetComponent<GocAI>().AggroScore;
                if (maxAggroScore < curAggroScore)
                {
                    maxAggroScore = curAggroScore;
                    maxAggroScoreObject = curObject;

                    // A new maximum discards earlier tied candidates.
                    maxAggroCandidateObjects.Clear();
                    maxAggroCandidateObjects.Add(curObject);
                }
                else if (maxAggroScore == curAggroScore)
                {
                    maxAggroCandidateObjects.Add(curObject);
                }
            }

            int selectedIndex = RandomGenerator.Random(RandomType.Basic, 0, maxAggroCandidateObjects.Count);

            return maxAggroCandidateObjects[selectedIndex];
        }

        /// <summary>
        /// Expects a non-empty list; its first element seeds the maximum.
        /// </summary>
        int GetMaxValue(List<DAGameObject> objList, Func<DAGameObject, int> func)
        {
            int maxValue = func(objList[0]);

            for (int i = 1; i < objList.Count; ++i)
            {
                maxValue = Mathf.Max(maxValue, func(objList[i]));
            }

            return maxValue;
        }

        bool IsResurrectionSkill(EffectElement[] elements)
        {
            return this.IsExistEffectType(elements, this.ResurrectionEffectTypes);
        }

        bool IsRecoverySkill(EffectElement[] elements)
        {
            return this.IsExistEffectType(elements, this.RecoveryEffectTypes);
        }

        bool IsRemoveDebuffSkill(EffectElement[] elements)
        {
            return this.IsExistEffectType(elements, this.RemoveDebuffEffectTypes);
        }

        bool IsRemoveBuffSkill(EffectElement[] elements)
        {
            return this.IsExistEffectType(elements, this.RemoveBuffEffectTypes);
        }

        bool IsClearCoolTimeSkill(EffectElement[] elements)
        {
            return this.IsExistEffectType(elements, this.ClearCoolTimeEffectTypes);
        }

        /// <summary>
        /// True when any element's type appears in conditionList. Every element is visited, and an
        /// empty array gives false.
        /// </summary>
        bool IsExistEffectType(EffectElement[] elements, EffectType[] conditionList)
        {
            bool result = false;

            foreach (EffectElement element in elements)
            {
                if (Array.FindIndex(conditionList, (EffectType effectType) => effectType == element.Type) != -1)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// True when at least one element's type is absent from conditionList; false for an empty
        /// array or when every type is listed.
        /// </summary>
        bool IsNotExistEffectType(EffectElement[] elements, EffectType[] conditionList)
        {
            bool result = false;

            foreach (EffectElement element in elements)
            {
                if (Array.FindIndex(conditionList, (EffectType effectType) => effectType == element.Type) == -1)
                {
                    result = true;
                }
            }

            return result;
        }

        bool IsExtraSkill(EffectElement[] elements)
        {
            return this.IsNotExistEffectType(elements, this.NotExtraEffectTypes);
        }

        /// <summary>
        /// EnemyCorpse counts as enemy-targeting, so corpse-targeted skills also go through aggro
        /// scoring.
        /// </summary>
        bool IsEnemySkillType(SkillTargetType skillTargetType)
        {
            if (skillTargetType == SkillTargetType.Enemy ||
                skillTargetType == SkillTargetType.EnemyCorpse)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each call makes a fresh roll.
        /// </summary>
        bool CheckUseSkill()
        {
            return EffectUtil.CheckChance(UseSkillPercent);
        }

        bool CheckUseRemoveBuffSkill()
        {
            return EffectUtil.CheckChance(UseRemoveBuffSkillPercent);
        }
    }
}
