using ProtoBuf;


namespace GameLogic
{
    // 스킬 정보.
    public class GameSkillInfo
    {
        public int SlotIndex;	// 스킬 슬롯 인덱스. (리스트 인덱스 아님.)
        public SkillID SkillID; // 스킬 아이디.
        public int Lv;	        // 스킬 레벨.
    }

    // 캐릭터 정보.
    public class GameCharacterData
    {
        public ChrID ChrID;
        public int DeckSlotIndex;	// 덱 슬롯 인덱스.
        // 리더 여부. 전투에 나왔어도 Dead 상태면 리더 버프가 적용되지 않도록 이렇게 체크함. (리플레이 데이터와 참조가 다른 이유임.)
        public bool IsLeader;
        public bool IsBoss;			// 보스 여부.

        // 캐릭터 랭크.
        public int Rank;
        // 캐릭터 레벨.
        public int Level;
        // 캐릭터 강화도. (레벨따라 스텟 변화)
        public int Strengthen;
        // 장비 데이터 리스트.
        public CharacterEquipmentData[] CharacterEquipmentDatas;
        // 스킬 정보 리스트.
        public GameSkillInfo[] SkillInfos;
    }

    // 아카데미 기술 정보.
    public class AcademyTechnicData
    {
        public TechniqueID TechnicID;	// 기술 아이디.
        public int Lv;			// 기술 레벨.
    }

    // 디버그용 캐릭 정보.
    public class DebugCharacterData
    {
        public ChrID            ChrId;
        public int              DeckIndex;
        public bool             IsAlive;
        public int              Hp;
        public int              AttackPoint;
        public bool             IsBoss;
        public int              Rank;
        public ElementalType    Elemental;
        public int              Level;
        public int              MaxHp;
        public int              AtkSpd;
        public int              Atk;
        public int              Def;
        public int              CriticalPercent;
        public int              CriticalDamagePercent;
        public int              Accuracy;
        public int              Resistence;
        public int              MissPercent;
        public bool             IsStun;
        public bool             IsFreeze;
        public bool             IsSlience;
        public bool             IsSleep;
        public bool             IsCantRecovery;
        public bool             IsGatheringTurn;

        public int              TotalReduceAttackPoint;
        public int              AggroOwnerHandle;
        public int              ReduceRecoveryRatio;

        // Base Stat (not applied any temporary buffs or debuffs)
        public int BaseMaxHp;
        public int BaseAtkSpd;
        public int BaseAtk;
        public int BaseDef;
        public int BaseCriticalPercent;
        public int BaseCriticalDamagePercent;
        public int BaseAccuracy;
        public int BaseResistence;
        public int BaseMissPercent;
    };
}
