/*
 * Holds a battle character's identity, stats and status-effect flags, with a base layer and a
 * current layer for each stat. SetBaseAttribute runs at setup. It stores the identity values,
 * registers equipment buffs on GocStatus and equipment passives on GocSkill, sums the raw,
 * equipment, academy and extra stats into the m_base fields, and then calls CalcAttribute.
 * CalcAttribute rebuilds every current stat and status flag from those base fields plus one
 * PassiveEffectAttribute, and adjusts Hp when MaxHp changes. CalcAdditionalAttribute only returns
 * the bonus part and does not touch state, while GetAttribute, IsCanAction, GetHpRatio and
 * GetDebugCharacterData read the current values out.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    //====================================================
    // 캐릭터의 주요 능력치(체력, 방어력 등등)
    // 전투 정보(ex 빙결상태)를 가지고 활용하는 Component
    //====================================================
    [Serializable]
    public class GocAttribute : DAComponent
    {
        public SecureEnum<ChrID> ChrId { get; private set; } 
        /// <summary>
        /// DeckIndex starts at -1 from the constructor and SetBaseAttribute does not assign it, so
        /// it stays -1 until it is set from outside.
        /// </summary>
        public SecureInteger DeckIndex { get; set; }
        public SecureBool IsBoss { get; private set; } 
        public SecureBool IsBossImmune { get; private set; }
        public SecureBool IsContiDmgImmune { get; private set; }
        public SecureBool IsClearCondition { get; private set; }
        /// <summary>
        /// IsAlive and IsDeathInTurn are public fields rather than properties and start false; no
        /// code in this class sets them, and LazyBehaviour checks IsAlive before letting an actor
        /// attack.
        /// </summary>
        public SecureBool IsAlive = (SecureBool)false;
        public SecureBool IsDeathInTurn = (SecureBool)false;
        public SecureInteger Rank { get; private set; }
        public SecureEnum<ElementalType> Elemental { get; private set; }
        public SecureInteger Level { get; private set; }

        //-- 변경 능력치
        public SecureInteger MaxHp { get; private set; }
        /// <summary>
        /// Hp is a writable field; CalcAttribute raises it when MaxHp grows and clamps it to MaxHp.
        /// </summary>
        public SecureInteger Hp = (SecureInteger)0;
        /// <summary>
        /// AttackPoint is only initialised here and copied into the debug snapshot within this
        /// class.
        /// </summary>
        public SecureInteger AttackPoint = (SecureInteger)0;
        public SecureInteger AtkSpd { get; private set; }
        public SecureInteger Atk { get; private set; }
        public SecureInteger Def { get; private set; }
        public SecureInteger CriticalPercent { get; private set; }
        public SecureInteger CriticalDamagePercent { get; private set; }
        public SecureInteger Accuracy { get; private set; }
        public SecureInteger Resistence { get; private set; }
        public SecureInteger MissPercent { get; private set; }

        //-- 전투 정보     
        public SecureBool IsStun { get; private set; }        
        public SecureBool IsSleep { get; private set; }        
        public SecureBool IsFreeze { get; private set; }
        public SecureBool IsSlience { get; private set; }
        public SecureBool IsCantRecovery { get; private set; }
        public SecureBool IsImmune { get; private set; }

        //-- 대기(차단) 상태
        public SecureBool IsGatheringTurn { get; set; }
        /// <summary>
        /// IsGatheringTurn and GatheringTurnCount start as false and 0, and only code outside this
        /// class changes them.
        /// </summary>
        public SecureInteger GatheringTurnCount { get; set; }

        //-- 어그로를 받으려는 캐릭터
        public DAGameObject AggroOwner { get; private set; }

        //-- 강화된 레벨
        public SecureInteger Strengthen { get; set; }

        //-- 패시브 스킬이 효과없음.
        public SecureBool IsIgnorePassiveSkill { get; set; }
        /// <summary>
        /// IsCantResurrection is left alone by CalcAttribute, whereas IsIgnorePassiveSkill just
        /// above is overwritten on every CalcAttribute call.
        /// </summary>
        public SecureBool IsCantResurrection { get; set; }

        // 전투 누적 받은 어택토큰.
        public SecureInteger TotalReduceAttackPoint { get; set; }
        // 회복량 감소
        public SecureInteger ReduceRecoveryRatio { get; set; }

        /// <summary>
        /// Builds a snapshot of both current and base values, reporting AggroOwner by handle with
        /// -1 meaning there is no aggro owner.
        /// </summary>
        public DebugCharacterData GetDebugCharacterData()
        {
            return new DebugCharacterData()
            {
                ChrId              = ChrId,
                DeckIndex          = DeckIndex,
                IsAlive            = IsAlive,
                Hp                 = Hp,
                AttackPoint        = AttackPoint,
                IsBoss             = IsBoss,
                Rank               = Rank,
                Elemental          = Elemental,
                Level              = Level,
                MaxHp              = MaxHp,
                AtkSpd             = AtkSpd,
                Atk                = Atk,
                Def                = Def,
                CriticalPercent    = CriticalPercent,
                CriticalDamagePercent = CriticalDamagePercent,
                Accuracy           = Accuracy,
                Resistence         = Resistence,
                MissPercent        = MissPercent,
                IsStun             = IsStun,
                IsFreeze           = IsFreeze,
                IsSlience          = IsSlience,
                IsSleep            = IsSleep,
                IsCantRecovery     = IsCantRecovery,
                IsGatheringTurn    = IsGatheringTurn,
                TotalReduceAttackPoint = TotalReduceAttackPoint,
                AggroOwnerHandle   = AggroOwner == null ? -1 : AggroOwner.GetHandle(),
                ReduceRecoveryRatio = ReduceRecoveryRatio,

                BaseMaxHp = m_baseMaxHp,                        
                BaseAtkSpd = m_baseAtkSpd,                    
                BaseAtk = m_baseAtk,
                BaseDef = m_baseDef,
                BaseCriticalPercent = m_baseCriticalPercent,
                BaseCriticalDamagePercent = m_baseCriticalDamagePercent,
                BaseAccuracy = m_baseAccuracy,
                BaseResistence = m_baseResistence,
                BaseMissPercent = m_baseMissPercent
            };
        }

        //-- 기본 능력치
        private SecureInteger m_baseMaxHp;
        /// <summary>
        /// SetBaseAttribute fills these base values with the raw stat plus the equipment, academy
        /// and addAttr bonuses; CalcAttribute always derives the current values from them.
        /// </summary>
        private SecureInteger m_baseAtkSpd;
        private SecureInteger m_baseAtk;
        private SecureInteger m_baseDef;
        private SecureInteger m_baseCriticalPercent;
        private SecureInteger m_baseCriticalDamagePercent;
        private SecureInteger m_baseAccuracy;
        private SecureInteger m_baseResistence;
        private SecureInteger m_baseMissPercent;

        /// <summary>
        /// Every stat starts at 0, every flag at false, ChrId and Elemental at None and DeckIndex
        /// at -1, so a component that has not been set up reports zero stats and GetHpRatio returns
        /// 0.
        /// </summary>
        public GocAttribute()
        {
            ChrId = (SecureEnum<ChrID>)ChrID.None;
            DeckIndex = (SecureInteger)(-1);
            IsBoss = (SecureBool)false;
            IsBossImmune = (SecureBool)false;
            IsContiDmgImmune = (SecureBool)false;
            IsClearCondition = (SecureBool)false;
            Rank = (SecureInteger)0;
            Elemental = (SecureEnum<ElementalType>)ElementalType.None;
            Level = (SecureInteger)0;
            MaxHp = (SecureInteger)0;
            AtkSpd = (SecureInteger)0;
            Atk = (SecureInteger)0;
            Def = (SecureInteger)0;
            CriticalPercent = (SecureInteger)0;
            CriticalDamagePercent = (SecureInteger)0;
            Accuracy = (SecureInteger)0;
            Resistence = (SecureInteger)0;
            MissPercent = (SecureInteger)0;
            IsStun = (SecureBool)false;
            IsSleep = (SecureBool)false;
            IsFreeze = (SecureBool)false;
            IsSlience = (SecureBool)false;
            IsCantRecovery = (SecureBool)false;
            IsImmune = (SecureBool)false;
            IsGatheringTurn = (SecureBool) false;
            IsIgnorePassiveSkill = (SecureBool) false;
            IsCantResurrection = (SecureBool)false;
            TotalReduceAttackPoint = (SecureInteger) 0;
            ReduceRecoveryRatio = (SecureInteger) 0;

            GatheringTurnCount = (SecureInteger)0;

            Strengthen = (SecureInteger) 0;

            m_baseMaxHp = (SecureInteger)0;
            m_baseAtkSpd = (SecureInteger)0;
            m_baseAtk = (SecureInteger)0;
            m_baseDef = (SecureInteger)0;
            m_baseCriticalPercent = (SecureInteger)0;
            m_baseCriticalDamagePercent = (SecureInteger)0;
            m_baseAccuracy = (SecureInteger)0;
            m_baseResistence = (SecureInteger)0;
            m_baseMissPercent = (SecureInteger)0;
        }

        /// <summary>
        /// Takes plain ints and bools and wraps each one once; strengthen is stored but is not part
        /// of the stat sums below.
        /// </summary>
        public void SetBaseAttribute(ChrID chrID, bool isBoss, bool isBossImmune, bool isContiDmgImmune, 
            bool isClearCondition, int rank, ElementalType elemental, int level, int strengthen, int maxHp, 
            int attackSpeed, int attackPower, int defenseRating, int criticalPercent, int criticalDamage, 
            int accuracy, int resistence, CharacterEquipmentData[] characterEquipmentDatas, 
            AttributeEffectData academyAttributeEffectData, CharacterAttribute addAttr)
        {
            ChrId = (SecureEnum<ChrID>)chrID;
            IsBoss = (SecureBool)isBoss;
            IsBossImmune = (SecureBool)isBossImmune;
            IsContiDmgImmune = (SecureBool)isContiDmgImmune;
            IsClearCondition = (SecureBool)isClearCondition;
            Rank = (SecureInteger)rank;
            Elemental = (SecureEnum<ElementalType>)elemental;
            Level = (SecureInteger)level;
            Strengthen = (SecureInteger)strengthen;

            //-- characterdata의 값과 장비능력치, 아카데미 능력치를 더한다.
            CharacterAttribute charBase = new CharacterAttribute(){
                MaxHp = (SecureInteger)maxHp,
                Atk = (SecureInteger)attackPower,
                Def = (SecureInteger)defenseRating,
                AttackSpeed = (SecureInteger)attackSpeed,
                CriticalChance = (SecureInteger)criticalPercent,
                CriticalDamage = (SecureInteger)criticalDamage,
                Accuracy = (SecureInteger)accuracy,
                Resistence = (SecureInteger)resistence};

            // Besides returning the equipment stat bonus, the calculator passes back the buffs and
            // passive skills granted by the equipment through out parameters.
            BuffID[] equipmentBuffList;
            BuffID[] equipmentPassiveList;
            CharacterAttribute charEquip = CharacterAttributeCalculator.CalcEquipmentCharacterAttribute(charBase, characterEquipmentDatas, out equipmentPassiveList, out equipmentBuffList);
            // Equipment buffs become start buffs on GocStatus; statusCmp is used without a null
            // check, so the owner needs a GocStatus.
            GocStatus statusCmp = GetOwnerGO().GetComponent<GocStatus>();
            foreach (var buff in equipmentBuffList)
            {
                statusCmp.AddStartBuff(buff);
            }
            //장비 패시브 스킬은 스킬 컴포넌트에 있다. (gocskill에서 만들고 끝.)
            foreach (var skill in equipmentPassiveList)
            {
                // GocSkill is looked up for each passive; if the owner has none, the equipment
                // passives are skipped instead of failing.
                var gocSkill = GetOwnerGO().GetComponent<GocSkill>();
                if (gocSkill != null)
                {
                    gocSkill.AddPassiveSkill(SkillID.None, LeaderSkillType.None, ElementalType.None, skill, 1, BuffID.None, 0, BuffID.None, 0, false);
                }
            }
            // The academy bonus is computed from charBase, the raw stats, and not from the
            // equipment-adjusted ones.
            CharacterAttribute charAcademy = CharacterAttributeCalculator.CalcExtraCharacterAttribute(charBase, academyAttributeEffectData);

            //-- characterdata의 값과 장비능력치, 아카데미 능력치, 보스버프를 더하여 최종 Base스텟을 계산한다.
            m_baseMaxHp = (SecureInteger)(maxHp + (int)charEquip.MaxHp + (int)charAcademy.MaxHp + (int)addAttr.MaxHp);
            // Each base stat is the raw value plus the equipment, academy and addAttr bonuses; for
            // example, raw MaxHp 1000 with equipment 200, academy 50 and addAttr 0 gives
            // m_baseMaxHp 1250. m_baseMissPercent is not among these sums.
            m_baseAtkSpd = (SecureInteger)(attackSpeed + (int)charEquip.AttackSpeed + (int)charAcademy.AttackSpeed + (int)addAttr.AttackSpeed);
            m_baseAtk = (SecureInteger)(attackPower + (int)charEquip.Atk + (int)charAcademy.Atk + (int)addAttr.Atk);
            m_baseDef = (SecureInteger)(defenseRating + (int)charEquip.Def + (int)charAcademy.Def + (int)addAttr.Def);
            m_baseCriticalPercent = (SecureInteger)(criticalPercent + (int)charEquip.CriticalChance + (int)charAcademy.CriticalChance + (int)addAttr.CriticalChance);
            // Only the upper end is clamped: a raw 40 plus bonuses of 50, 10 and 20 gives 120,
            // which is stored as 100, while a negative sum is kept as it is.
            m_baseCriticalPercent = (SecureInteger)Mathf.Min((int)m_baseCriticalPercent, 100);
            m_baseCriticalDamagePercent = (SecureInteger)(criticalDamage + (int)charEquip.CriticalDamage + (int)charAcademy.CriticalDamage + (int)addAttr.CriticalDamage);
            m_baseAccuracy = (SecureInteger)(accuracy + (int)charEquip.Accuracy + (int)charAcademy.Accuracy + (int)addAttr.Accuracy);
            m_baseResistence = (SecureInteger)(resistence + (int)charEquip.Resistence + (int)charAcademy.Resistence + (int)addAttr.Resistence);
            
            // On a new component Hp and MaxHp are both 0, so this call raises Hp by the whole
            // computed MaxHp and the character starts at full health.
            CalcAttribute(new PassiveEffectAttribute());
        }

        //-- 스턴or수면or빙결 경직상태가 아니라면 true
        public bool IsCanAction()
        {
            // Silence is not part of this check, so a silenced character still counts as able to
            // act.
            if (IsStun || IsSleep || IsFreeze)
            {
                return false;
            }
            return true;
        }

        public Attr GetAttribute()
        {
            // Returns current values, not base values, in the argument order of the Attr
            // constructor.
            return new Attr(Atk, Def, AtkSpd, MaxHp, CriticalPercent, CriticalDamagePercent, Accuracy, Resistence, MissPercent, Elemental);
        }

        //-- 주어진 패시브 스킬 어트리뷰트틑 만족할 수 있는 어트리뷰트들만 다시 계산한다.
        public Attr CalcAdditionalAttribute(PassiveEffectAttribute passiveEffectAttribute)
        {
            // Returns only the bonus a passive would add and leaves this component unchanged.
            // MaxHp, Atk, Def and AttackSpeed combine EffectUtil.CalcPercent of the base with the
            // flat amount, the other four stats take the flat amount only, and MissPercent and the
            // status flags are left out.
            Attr attr = new Attr();
            attr.MaxHp += EffectUtil.CalcPercent(m_baseMaxHp, passiveEffectAttribute.MaxHpPercent);
            attr.MaxHp += passiveEffectAttribute.MaxHp;
            attr.Atk += EffectUtil.CalcPercent(m_baseAtk, passiveEffectAttribute.AttackPowerPercent);
            attr.Atk += passiveEffectAttribute.AttackPower;
            attr.Def += EffectUtil.CalcPercent(m_baseDef, passiveEffectAttribute.DefenseRatingPercent);
            attr.Def += passiveEffectAttribute.DefenseRating;
            attr.AttackSpeed += EffectUtil.CalcPercent(m_baseAtkSpd, passiveEffectAttribute.AttackSpeedPercent);
            attr.AttackSpeed += passiveEffectAttribute.AttackSpeed;
            attr.CriticalPercent += passiveEffectAttribute.CriticalPercent;
            attr.CriticalDamagePercent += passiveEffectAttribute.CriticalDamage;
            attr.Accuracy += passiveEffectAttribute.Accuracy;
            attr.Resistence += passiveEffectAttribute.Resistence;

            return attr;
        }

        //-- 주어진 패시브 스킬 어트리뷰트틑 만족할 수 있는 어트리뷰트들만 다시 계산한다.
        public void CalcAttribute(PassiveEffectAttribute attr)
        {
            //-- 최대 체력, 계산 체력 차이만큼 현재 체력을 조절한다.
            int calcMaxHp = EffectUtil.CalcAddValuePercent(m_baseMaxHp, attr.MaxHpPercent) + attr.MaxHp;
            // Hp rises by any increase in MaxHp but never drops on a decrease, apart from the
            // clamp below. MaxHp 1000 to 1200 with Hp 600 gives Hp 800; MaxHp 1000 to 800 with Hp
            // 600 keeps 600, and with Hp 900 the clamp gives 800.
            int maxHpDiff = calcMaxHp - MaxHp;
            MaxHp = (SecureInteger)calcMaxHp;
            Hp = (SecureInteger)(Hp + Mathf.Max(0, maxHpDiff));
            Hp = (SecureInteger)Mathf.Min(Hp, MaxHp);

            // Each stat is rebuilt from its base value rather than its current one, so the effects
            // in attr replace those of the previous call instead of stacking. attr therefore has
            // to carry the combined effect of everything active.
            AtkSpd = (SecureInteger)(EffectUtil.CalcAddValuePercent(m_baseAtkSpd, attr.AttackSpeedPercent) + attr.AttackSpeed);
            Atk = (SecureInteger)(EffectUtil.CalcAddValuePercent(m_baseAtk, attr.AttackPowerPercent) + attr.AttackPower);
            Def = (SecureInteger)(EffectUtil.CalcAddValuePercent(m_baseDef, attr.DefenseRatingPercent) + attr.DefenseRating);
            CriticalPercent = (SecureInteger)(m_baseCriticalPercent + attr.CriticalPercent);
            // This is clamped a second time because attr can push the already capped base past
            // 100.
            CriticalPercent = (SecureInteger)Mathf.Min(CriticalPercent, 100);
            CriticalDamagePercent = (SecureInteger)(m_baseCriticalDamagePercent + attr.CriticalDamage);
            Accuracy = (SecureInteger)(m_baseAccuracy + attr.Accuracy);
            Resistence = (SecureInteger)(m_baseResistence + attr.Resistence);
            MissPercent = (SecureInteger)(m_baseMissPercent + attr.MissPercent);

            // Status flags, AggroOwner and ReduceRecoveryRatio are overwritten outright, so any
            // flag not set in attr is cleared.
            IsStun = (SecureBool)attr.IsStun;
            IsSleep = (SecureBool)attr.IsSleep;
            IsFreeze = (SecureBool)attr.IsFreeze;            
            IsSlience = (SecureBool)attr.IsSlience;
            AggroOwner = attr.AggroOwner;
            IsCantRecovery = (SecureBool)attr.IsCantRecovery;
            IsImmune = (SecureBool)attr.IsImmune;
            IsIgnorePassiveSkill = (SecureBool)attr.IsIgnorePassiveSkill;
            ReduceRecoveryRatio = (SecureInteger) attr.ReduceRecoveryRatio;
        }

        public float GetHpRatio()
        {
            // A MaxHp of 0 returns 0 instead of dividing by zero.
            if (MaxHp == (SecureInteger)0)
            {
                return 0;
            }

            // Hp is converted to float before the division, so Hp 600 over MaxHp 1000 gives 0.6
            // and not the integer result 0.
            return (float)((int)Hp) / (int)MaxHp;
        }
    }
}
