/*
 * Declares the stat containers the battle logic passes around. Attr is a mutable set of int stats
 * that can be cloned and summed field by field. CharacterAttribute, AttributeEffectData and
 * AdditionalSkillEffectData keep their values in SecureInteger fields that start at 0.
 * AttributeEffectData pairs flat bonuses with percent bonuses for max HP, attack and defense, and
 * folds other instances into itself through Add. The remaining classes hold dungeon enemy levels,
 * set-item bonuses, strengthen percentages, weighted equipment options and the equipment snapshot
 * a character carries into battle.
 */
namespace GameLogic
{
    [System.Serializable]
    public class Attr
    {
        public int      Atk;
        public int      Def;
        public int      CriticalPercent;
        public int      CriticalDamagePercent;
        public int      Accuracy;
        public int      Resistence;
        public int      AttackSpeed;
        public int      MaxHp;
        public int      MissPercent;
        public ElementalType Elemental;

        public Attr() { }

        /// <summary>
        /// Parameters come in the order atk, def, atkSpd, maxHp, cri, criDmg, accuracy, resistence,
        /// miss, elemental, which differs from the field order above. Callers must pass attack
        /// speed third and max HP fourth, or those two stats end up swapped.
        /// </summary>
        public Attr(int atk, int def, int atkSpd, int maxHp, int cri, int criDmg, int accuracy, int resistence, int miss, ElementalType elemental)
        {
            Atk = atk;
            Def = def;
            CriticalPercent = cri;
            CriticalDamagePercent = criDmg;            
            AttackSpeed = atkSpd;
            MaxHp = maxHp;
            Accuracy = accuracy;
            Resistence = resistence;
            MissPercent = miss;
            Elemental = elemental;
        }

        public Attr Clone()
        {
            // Arguments follow the constructor's parameter order, not the field order, so
            // AttackSpeed is passed before MaxHp here.
            return new Attr(Atk, Def, AttackSpeed, MaxHp, CriticalPercent, CriticalDamagePercent, Accuracy, Resistence, MissPercent, Elemental);
        }

        /// <summary>
        /// Adds every numeric stat of attr into this instance in place, so Atk 100 plus Atk 25
        /// leaves 125. Elemental is not touched, so the receiver keeps its own element.
        /// </summary>
        public void Add(Attr attr)
        {
            MaxHp += attr.MaxHp;
            Atk += attr.Atk;
            Def += attr.Def;
            CriticalPercent += attr.CriticalPercent;
            CriticalDamagePercent += attr.CriticalDamagePercent;            
            Accuracy += attr.Accuracy;
            Resistence += attr.Resistence;
            AttackSpeed += attr.AttackSpeed;
            MissPercent += attr.MissPercent;
        }
    }

    /// <summary>
    /// 가산 스킬에 의해 스킬의 작용하는 효과
    /// </summary>
    [System.Serializable]
    public class AdditionalSkillEffectData
    {        
        /// <summary>
        /// Each bonus starts at 0. SkillFactory.AddHiddenSkill passes a new, untouched instance, so
        /// hidden skills get these zero values instead of level-based ones.
        /// </summary>
        public SecureInteger IncreaseDamage = 0;
        public SecureInteger IncreaseRecovery = 0;
        public SecureInteger ReduceCoolTime = 0;
        public SecureInteger IncreaseAddDebuffChance = 0;
    }

    /// <summary>
    /// 캐릭터의 능력치 정보
    /// </summary>
    public class CharacterAttribute
    {
        public SecureInteger       MaxHp = 0;
        public SecureInteger       Atk = 0;
        public SecureInteger       Def = 0;
        public SecureInteger       AttackSpeed = 0;
        public SecureInteger       CriticalChance = 0;
        public SecureInteger       CriticalDamage = 0;
        public SecureInteger       Accuracy = 0;
        public SecureInteger       Resistence = 0;

        /// <summary>
        /// Builds a new instance and assigns all eight fields from this one.
        /// </summary>
        public CharacterAttribute Clone()
        {
            return new CharacterAttribute()
            {
                MaxHp = MaxHp,
                Atk = Atk,
                Def = Def,
                AttackSpeed = AttackSpeed,
                CriticalChance = CriticalChance,
                CriticalDamage = CriticalDamage,
                Accuracy = Accuracy,
                Resistence = Resistence
            };
        }
    }

    /// <summary>
    /// 버프효과에 의해 적용되는 특성 변화값
    /// </summary>
    public class AttributeEffectData
    {
        public SecureInteger  MaxHp = 0;
        public SecureInteger  MaxHpPercent = 0;
        public SecureInteger  Atk = 0;
        public SecureInteger  AtkPercent = 0;
        public SecureInteger  Def = 0;
        public SecureInteger  DefPercent = 0;
        public SecureInteger  AtkSpd = 0;
        public SecureInteger  CriticalChance = 0;
        public SecureInteger  CriticalDamage = 0;
        public SecureInteger  Accuracy = 0;
        public SecureInteger  Resistence = 0;        

        /// <summary>
        /// Accumulates another effect into this one field by field, with flat and percent values
        /// kept apart, so several sources can be folded into one total. Example: AtkPercent 10 plus
        /// AtkPercent 5 leaves 15.
        /// </summary>
        public void Add(AttributeEffectData attr)
        {
            MaxHp += attr.MaxHp;
            MaxHpPercent += attr.MaxHpPercent;
            Atk += attr.Atk;
            AtkPercent += attr.AtkPercent;
            Def += attr.Def;
            DefPercent += attr.DefPercent;
            AtkSpd += attr.AtkSpd;
            CriticalChance += attr.CriticalChance;
            CriticalDamage += attr.CriticalDamage;
            Accuracy += attr.Accuracy;
            Resistence += attr.Resistence;
        }
    }

    // 시련의 던전 속성
    public class TrialDungeonEnemyData
    {
        public int EnemyRank = 1;
        public int EnemyLv = 1;

        public int BossRank = 1;
        public int BossLv = 1;
    }

    // 능력치 타입
    public class AttributeInfo
    {
        public AttributeType AttributeType;
        public int Value;
    }

    // 세트 아이템 능력치
    public class SetItemAttribute
    {
        public SetItemID SetItemID;
        public int PieceNumber;
        /// <summary>
        /// Starts as an all-zero effect, so the field is not null unless it is reassigned.
        /// </summary>
        public AttributeEffectData AttributeEffectData = new AttributeEffectData();
        public BuffID[] BuffIDs;
        public BuffID[] StartBuffIDs;   // 전투 시작하자마자 적용되는 버프
    }

    public class StrengthenAttribute
    {
        public int MaxHpPercent = 0;
        public int AtkPercent = 0;
        public int DefPercent = 0;
    }

    // 장비 옵션 데이터
    public class EquipmentOptionData
    {
        public AttributeType AttributeType;
        public int Weight;
    }

    // 캐릭터 전투 프로토콜용 장비 데이터
    public class CharacterEquipmentData
    {
        public EquipmentID id;
        public int Rank;
        public RarityType Rarity;
        public int StrengthenLevel;
        public AttributeType MainOptionType;
        public EquipmentOptionData[] SubOptionDatas;
        public EquipmentOptionData[] StrengthenOptionDatas;
    }

} // GameLogic
