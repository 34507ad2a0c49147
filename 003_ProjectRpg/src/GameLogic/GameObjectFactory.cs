/*
 * Assembles battle objects out of components. CreateCharacter builds a DAGameObject, registers the
 * character components on it and then calls SetCharacterData, which looks those components up
 * again. CreateSummonedCreature looks up summon data, registers a smaller component set and
 * initialises the behaviour with effect elements built per summon type. In those effect lists,
 * levels 5 and 10 each add one more effect. SetCharacterData fills base attributes from
 * CharacterAttributeCalculator, then installs skills from the supplied list or from the model
 * data, and reports model skills that cannot be created.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class GameObjectFactory
    {
        

        //잠재오라
        public const int DungeonGlobalBuffPlayerOwnerHandle = 100000;
        public const int DungeonGlobalBuffNpcOwnerHandle = 100001;

        /// <summary>
        /// 소환수 여부 확인
        /// </summary>
        public static bool IsSummonedCreature(DAGameObject obj)
        {
            // A summoned creature is recognised only by having a GocSummonedCreatureAttribute
            // component; CreateCharacter never registers one.
            return obj.GetComponent<GocSummonedCreatureAttribute>() != null;
        }

        /// <summary>
        /// 캐릭터 생성
        /// </summary>
        public static DAGameObject CreateCharacter(int handle, string name, CharacterData characterData, GameSkillInfo[] gameSkillInfos,
            CharacterEquipmentData[] characterEquipmentDatas, AttributeEffectData academyEffectData,
            bool isBoss, bool isBossImmune, bool isContiDmgImmune, bool isClearCondition, int rank, int level, int strengthen, CharacterAttribute addAttr)
        {
            // The steps run in a fixed order. Rank is resolved first, components are registered
            // next, and SetCharacterData runs last because it fetches GocAttribute,
            // GocTeamAttribute and GocSkill from the object.
            if(rank == 0)
            {
                // 캐릭터 등급이 전달되지 않았다면 데이터의 기본 등급을 사용
                rank = characterData.BirthRank;
            }

            // 게임 오브젝트 생성
            DAGameObject character = new DAGameObject(handle, name, null);

            // Entity 컴포넌트 생성 및 등록
            DAComponentFactory.CreateAndRegister<GocEntity>(character);

            //  Attribute 컴포넌트 생성 및 등록        
            DAComponentFactory.CreateAndRegister<GocAttribute>(character);

            //  Team Attribute 컴포넌트 생성 및 등록
            DAComponentFactory.CreateAndRegister<GocTeamAttribute>(character);

            // Behaviour 컴포넌트 생성 및 등록
            DAComponentFactory.CreateAndRegister<GocBehaviour>(character);

            // Skill 컴포넌트 생성 및 등록
            DAComponentFactory.CreateAndRegister<GocSkill>(character);

            // Character Updater 컴포넌트 생성 및 등록
            DAComponentFactory.CreateAndRegister<GocCharacterUpdater>(character);

            // Status 컴포넌트 생성 및 등록
            DAComponentFactory.CreateAndRegister<GocStatus>(character);

            // AI 컴포넌트 생성 및 등록
            DAComponentFactory.CreateAndRegister<GocAI>(character);

            // 캐릭터의 속성 결정
            SetCharacterData(character, characterData, gameSkillInfos, characterEquipmentDatas, academyEffectData,
                isBoss, isBossImmune, isContiDmgImmune, isClearCondition, rank, level, strengthen, addAttr);

            // The returned object already has its attributes and skills set, and IsNpc is false
            // because SetCharacterData sets it that way.
            return character;
        }

        /// <summary>
        /// 소환수 생성
        /// </summary>
        public static DAGameObject CreateSummonedCreature(SummonedCreatureID summonedCreatureID, int lv)
        {
            // Missing summon data returns null before any object is built, so callers get null
            // rather than a partial summon.
            SummonedCreatureData data = Singleton<GameData>.Instance.GetSummonedCreatureData(summonedCreatureID);
            if(data == null)
            {
                return null;
            }           

            // Summons use the fixed handle -1 and a fixed name, so every summon created here
            // shares that handle.
            DAGameObject summonedCreature = new DAGameObject(-1, "Summoned Creature", null);

            // Summoned Creature Attribute 컴포넌트 생성 및 등록
           GocSummonedCreatureAttribute gocSumCreatueAttribute = DAComponentFactory.CreateAndRegister<GocSummonedCreatureAttribute>(summonedCreature);

            // Summoned Creature Behaviour 컴포넌트 생성 및 등록
            GocSummonedCreatureBehaviour gocSumCreatureBehaviour = DAComponentFactory.CreateAndRegister<GocSummonedCreatureBehaviour>(summonedCreature);

            // Team Attribute 컴포넌트 생성 및 등록
            DAComponentFactory.CreateAndRegister<GocTeamAttribute>(summonedCreature);

            // Data is set before ResetSummonPoint is called, so the reset runs on a behaviour that
            // already holds its ID, effects and attack values.
            SetSummonedCreatureData(summonedCreature, summonedCreatureID, data, lv);
            gocSumCreatureBehaviour.ResetSummonPoint();

            return summonedCreature;
        }

        /// <summary>
        /// 소환수의 공격력, 타입, 효과를 설정
        /// </summary>
        public static void SetSummonedCreatureData(DAGameObject summonedCreature, SummonedCreatureID summonedCreatureID, SummonedCreatureData summonedCreatureData, int lv)
        {
            EffectElement[] effectElementDatas;
            
            // Only MountainSpirits and Kerberos are tested explicitly; every other ID, not just
            // Bahamut, gets Bahamut's effects.
            if(summonedCreatureID == SummonedCreatureID.MountainSpirits)
            {
                effectElementDatas = CreateMountainSpritsSkill(lv);
            }
            else if(summonedCreatureID == SummonedCreatureID.Kerberos)
            {        
                effectElementDatas = CreateKerberosSkill(lv);
            }
            else
            {
                effectElementDatas = CreateBahamutSkill(lv);
            }

            // Attack, attack speed, element and speed factor come from the looked-up summon data,
            // while the effect list depends on lv.
            summonedCreature.GetComponent<GocSummonedCreatureBehaviour>().Init(summonedCreatureID, effectElementDatas, 
                summonedCreatureData.Atk, summonedCreatureData.AtkSpd, summonedCreatureData.Elemental, summonedCreatureData.AdditionalAtkSpdFactor);                        
        }

        /// <summary>
        /// 산정령 스킬 효과 생성
        /// </summary>
        private static EffectElement[] CreateMountainSpritsSkill(int lv)
        {
            // The first effect's strength scales with lv through the calculator, while the later
            // effects use fixed parameters. Elements accumulate by threshold: lv 1 to 4 gives one
            // element, 5 to 9 gives two, and 10 or more gives three.
            float value1 = CharacterAttributeCalculator.GetSummonedCreatureSkillFactor(SummonedCreatureID.MountainSpirits, lv);
            List<EffectElement> datas = new List<EffectElement>();
           
            EffectElement data = new EffectElement()
            {
                TargetType = EffectTargetType.AllyAll,
                TargetParam = new EffectElementBase.TargetParamData(),
                Type = EffectType.CreateTargetHpPercentShield, 
                Param = new EffectElementBase.ParamData()
                {
                    Param1 = value1,
                    Param2 = (int)ShieldElementType.All
                }          
            };
            datas.Add(data);

            if(lv >= 5)
            {
                // 공격력 증가
                data = new EffectElement()
                {
                    TargetType = EffectTargetType.AllyAll,
                    TargetParam = new EffectElementBase.TargetParamData(),
                    Type = EffectType.AttackPointUpPercent, 
                    Param = new EffectElementBase.ParamData()
                    {
                        Param1 = 300                        
                    }
                };                
                datas.Add(data);
            }

            if(lv >= 10)
            {
                // 만병통치
                data = new EffectElement()
                {
                    TargetType = EffectTargetType.AllyAll,
                    TargetParam = new EffectElementBase.TargetParamData(),
                    Type = EffectType.RemoveAllDebuff, 
                    Param = new EffectElementBase.ParamData()                                  
                };
                datas.Add(data);
            }
            
            return datas.ToArray();
        }

        /// <summary>
        /// 케르베로스 스킬 효과 생성
        /// </summary>
        private static EffectElement[] CreateKerberosSkill(int lv)
        {
            // Same threshold pattern as the mountain spirit skill, but aimed at all enemies. At lv
            // 3 the list holds only the HP reduction; at lv 12 it holds all three elements.
            float value1 = CharacterAttributeCalculator.GetSummonedCreatureSkillFactor(SummonedCreatureID.Kerberos, lv);
            List<EffectElement> datas = new List<EffectElement>();
           
            // 체력 감소
            EffectElement data = new EffectElement()
            {
                TargetType = EffectTargetType.EnemyAll,
                TargetParam = new EffectElementBase.TargetParamData(),
                Type = EffectType.ReduceRemainHpPercent, 
                Param = new EffectElementBase.ParamData()
                {
                    Param1 = value1                                       
                }
            };
            datas.Add(data);

            if(lv >= 5)
            {
                // 공격력 감소
                data = new EffectElement()
                {
                    TargetType = EffectTargetType.EnemyAll,
                    TargetParam = new EffectElementBase.TargetParamData(),
                    Type = EffectType.AttackPointDownPercent, 
                    Param = new EffectElementBase.ParamData()
                    {
                        Param1 = 300,
                        Param4 = 1
                    }
                };                
                datas.Add(data);
            }

            if(lv >= 10)
            {
                // 모든 버프 제거 
                data = new EffectElement()
                {
                    TargetType = EffectTargetType.EnemyAll,
                    TargetParam = new EffectElementBase.TargetParamData(),
                    Type = EffectType.RemoveAllBuff, 
                    Param = new EffectElementBase.ParamData()
                    {
                        Param4 = 1
                    }                                  
                };
                datas.Add(data);
            }
            
            return datas.ToArray();
        }

        /// <summary>
        /// 바하무트 스킬 효과 생성
        /// </summary>
        private static EffectElement[] CreateBahamutSkill(int lv)
        {
            // The attack value scales with lv through the calculator. The two later elements add
            // BuffID.ContiDam and BuffID.DefDown with fixed parameters.
            float value1 = CharacterAttributeCalculator.GetSummonedCreatureSkillFactor(SummonedCreatureID.Bahamut, lv);
            List<EffectElement> datas = new List<EffectElement>();
           
            // 번개의 창
            EffectElement data = new EffectElement()
            {
                TargetType = EffectTargetType.EnemyAll,
                TargetParam = new EffectElementBase.TargetParamData(),
                Type = EffectType.DamageProportionateAttack, 
                Param = new EffectElementBase.ParamData()
                {
                    Param1 = value1                                       
                }
            };
            // The same EffectElement instance is added three times, so the array lists that attack
            // three times as three references to one object. With the later thresholds the array
            // has four entries at lv 5 and five at lv 10.
            datas.Add(data);
            datas.Add(data);
            datas.Add(data);

            if(lv >= 5)
            {
                // 지속 대미지
                data = new EffectElement()
                {
                    TargetType = EffectTargetType.EnemyAll,
                    TargetParam = new EffectElementBase.TargetParamData(),
                    Type = EffectType.AddBuff, 
                    Param = new EffectElementBase.ParamData()
                    {
                        BuffID = BuffID.ContiDam,
                        Param1 = 1,
                        Param2 = 100,
                        Param4 = 1
                    }
                };                
                datas.Add(data);
            }

            if(lv >= 10)
            {
                // 방어력 감소
                data = new EffectElement()
                {
                    TargetType = EffectTargetType.EnemyAll,
                    TargetParam = new EffectElementBase.TargetParamData(),
                    Type = EffectType.AddBuff, 
                    Param = new EffectElementBase.ParamData()
                    {
                        BuffID = BuffID.DefDown,
                        Param1 = 3,
                        Param2 = 100,
                        Param3 = 1,
                        Param4 = 1
                    }                                  
                };
                datas.Add(data);
            }
            
            return datas.ToArray();
        }

        /// <summary>
        /// 캐릭터의 속성 설정(궁합 제외)
        /// </summary>
        public static void SetCharacterData(DAGameObject character, CharacterData chrData, GameSkillInfo[] gameSkillInfos,
            CharacterEquipmentData[] characterEquipmentDatas, AttributeEffectData academyEffectData, 
            bool isBoss, bool isBossImmune, bool isContiDmgImmune, bool isClearCondition, int rank, int level, int strengthen, CharacterAttribute addAttr)
        {
            // Attribute
            GocAttribute gocAttribute = character.GetComponent<GocAttribute>();            
            // Attack point is reset and the object is marked alive, so calling this on an existing
            // character resets both values.
            gocAttribute.AttackPoint = 0;
            gocAttribute.IsAlive = true;

            GocTeamAttribute gocTeamAttribute = character.GetComponent<GocTeamAttribute>();
            // Sets the object as non-NPC. A caller that wants an NPC has to change IsNpc after
            // this call, because this line overwrites it.
            gocTeamAttribute.IsNpc = false;
                        
            // Rank, level and strengthen feed the calculator. Attack speed is passed straight from
            // chrData.AtkSpd rather than from the calculated attribute. The SecureInteger results
            // are cast to int for SetBaseAttribute.
            CharacterAttribute attr = CharacterAttributeCalculator.CalcCharacterAttribute(chrData, rank, level, strengthen);           
            gocAttribute.SetBaseAttribute(chrData.ID, isBoss, isBossImmune, isContiDmgImmune, isClearCondition,
                rank, GameData.GetElementType(chrData), level, strengthen, (int)attr.MaxHp, chrData.AtkSpd, (int)attr.Atk, (int)attr.Def, 
                (int)attr.CriticalChance, (int)attr.CriticalDamage, (int)attr.Accuracy, (int)attr.Resistence, 
                characterEquipmentDatas, academyEffectData, addAttr);
            
            ModelData modelData = Singleton<GameData>.Instance.GetModelData(chrData.ModelDataID);
            // When the model data is missing, the method stops here: base attributes are already
            // set, but no regular or hidden skills are added.
            if (modelData == null)
            {
                return;
            }

            // Skill
            GocSkill gocSkill = character.GetComponent<GocSkill>();            
            // A supplied skill list takes precedence over the model's defaults, and each entry is
            // placed at its own SlotIndex with its own Lv.
            if (gameSkillInfos != null)
            {
                for (int i = 0; i < gameSkillInfos.Length; i++)
                {
                    GameSkillInfo gameSkillInfo = gameSkillInfos[i];
                    SkillFactory.AddSkill(gocSkill, gameSkillInfo.SkillID, gameSkillInfo.Lv, gameSkillInfo.SlotIndex);
                }   
            }
            else
            {
                // 일반 스킬1 (인자로 전달된 gameSkillInfos이 null일 경우
                if(modelData.Skill1 != SkillID.Non && !SkillFactory.AddSkill(gocSkill, modelData.Skill1, 1, 0))
                {                    
                    // Reached only when the slot-0 skill ID is set but AddSkill returned false,
                    // for example when its SkillData or SkillLevelData is missing. The same check
                    // repeats for slots 1 to 4, all at level 1, and a slot holding SkillID.Non is
                    // skipped without a report.
                    SendNotExistSkillLog(chrData.ID, 0, modelData.Skill1);
                }

                // 일반 스킬2
                if(modelData.Skill2 != SkillID.Non && !SkillFactory.AddSkill(gocSkill, modelData.Skill2, 1, 1))
                {
                    SendNotExistSkillLog(chrData.ID, 1, modelData.Skill2);
                }

                // 일반 스킬3
                if(modelData.Skill3 != SkillID.Non && !SkillFactory.AddSkill(gocSkill, modelData.Skill3, 1, 2))
                {
                    SendNotExistSkillLog(chrData.ID, 2, modelData.Skill3);
                }

                // 일반 스킬4
                if(modelData.Skill4 != SkillID.Non && !SkillFactory.AddSkill(gocSkill, modelData.Skill4, 1, 3))
                {
                    SendNotExistSkillLog(chrData.ID, 3, modelData.Skill4);
                }       

                // 궁극기
                if(modelData.Skill5 != SkillID.Non && !SkillFactory.AddSkill(gocSkill, modelData.Skill5, 1, 4))
                {
                    SendNotExistSkillLog(chrData.ID, 4, modelData.Skill5);
                }             
            }


            // 잠재 스킬 지급
            if (modelData.HiddenSkill != SkillID.Non)
            {                
                // The hidden skill is added in both branches above, whichever source the regular
                // skills came from. AddHiddenSkill returns false without adding anything for IDs
                // that are not active skills.
                SkillFactory.AddHiddenSkill(gocSkill, modelData.HiddenSkill);        
            }            
        }

        private static void SendNotExistSkillLog(ChrID chrID, int slotIndex, SkillID skillId)
        {
            // The message carries the character, slot and skill ID, and goes both to the error log
            // and to the secure error report.
            string msg = string.Format("skill is not exist. chr({0}), slotIndex({1}), skillID({2}))", chrID, slotIndex, skillId);

            DalnoTix.LogError(msg, true);
            ErrorReportManager.Instance().SendSecureLog(msg, string.Empty);
        }
    }
}
