/*
 * Defines the protobuf-net message shapes for a battle replay log. ReplayHeader pairs a
 * ReplayDataType tag with a raw byte array. Many of the payload classes share their name with a
 * tag member, such as ReplayDamage with Damage, but nothing in these types enforces that pairing.
 * Characters are described once as ReplayChrData inside ReplayStageStart, and later records point
 * at them through int handle fields rather than ChrID.
 */
using System;
using ProtoBuf;
namespace GameLogic
{
    /// <summary>
    /// Snapshot of one combatant's identity and stats, carried in ReplayStageStart.CharacterList;
    /// Handle is the value that later records use in their various handle fields, while ChrID is
    /// the character definition id.
    /// </summary>
    [ProtoContract]
    public class ReplayChrData
    {
        /// <summary>
        /// Each ProtoMember number is the field's identity on the wire, so renumbering or reusing a
        /// tag makes already-written replays decode into the wrong fields; adding a new, unused tag
        /// is compatible.
        /// </summary>
        [ProtoMember(1)]
        public Int32 ChrID;
        [ProtoMember(2)]
        public bool IsEnemy;
        [ProtoMember(3)]
        public bool IsBoss;
        [ProtoMember(4)]
        public int Position;
        [ProtoMember(5)]
        public string Name;
        [ProtoMember(6)]
        public int Handle;
        [ProtoMember(7)]
        public int Rank;
        [ProtoMember(8)]
        public int Level;
        [ProtoMember(9)]
        public int Hp;
        [ProtoMember(10)]
        public int MaxHp;
        [ProtoMember(11)]
        public int AttackPoint;
    }
    #region Replay
    /// <summary>
    /// Members take implicit values from zero in declaration order, so BattleStart is 0,
    /// BattleGiveUp is 42 and BuffExecute is 43; protobuf-net stores enums by number, so inserting
    /// a member mid-list shifts every later value and misreads old replays, while appending at the
    /// end does not.
    /// </summary>
    public enum ReplayDataType
    {
        BattleStart,
        BattleClear,
        BattleFail,
        StageStart,
        StageEnd,
        TurnStart,
        TurnEnd,
        TurnReadyStart,
        TurnReadyEnd,
        PreTurnStart,
        PreTurnEnd,
        PostTurnStart,
        PostTurnEnd,
        ProcessTurnStart,
        ProcessTurnEnd,
        InitiativePhaseStart,
        InitiativePhaseEnd,
        ProcessTurnStep,
        AddBuff,
        AddPermanentBuff,
        RemoveBuff,
        RemoveAllBuff,
        RemovePermanentBuff,
        UpdateBuffInfo,
        UseSkill,
        Damage,
        Recovery,
        Revive,
        Event,
        Defeat,
        Stun,
        Sleep,
        Freeze,
        ModifiedIntStat,
        ModifiedIntGameInfo,
        ReadySummon,
        RequestSummon,
        ProcessSummonStart,
        ProcessSummonEnd,
        BattleRevive,
        ArenaCanDraw,
        BattleDraw,
        BattleGiveUp,
        BuffExecute,
    } // enum ReplayDataType

    /// <summary>
    /// Data stays undecoded at this level, so a reader must pick the payload class from Type before
    /// deserializing it; some tags, such as TurnReadyEnd, have no matching payload class in this
    /// file.
    /// </summary>
    [ProtoContract]
    public class ReplayHeader
    {
        [ProtoMember(1)]
        public ReplayDataType Type;
        [ProtoMember(2)]
        public Byte[] Data;
    }

    [ProtoContract]
    public class ReplayStageStart 
    {
        [ProtoMember(1)]
        public Int32 StageID;
        /// <summary>
        /// protobuf-net writes an empty array as no elements at all, so a reader may get null back
        /// rather than an empty array.
        /// </summary>
        [ProtoMember(2)]
        public ReplayChrData[] CharacterList;
        [ProtoMember(3)]
        public Int32 SummonedCreatureID;
    }

    [ProtoContract]
    public class ReplayTurnStart 
    {
        [ProtoMember(1)]
        public Int32 TurnOwnerHandle;
    }

    [ProtoContract]
    public class ReplayTurnEnd 
    {
        [ProtoMember(1)]
        public Int32 TurnOwnerHandle;
    }

    [ProtoContract]
    public class ReplayTurnReadyStart 
    {
        [ProtoMember(1)]
        public Int32 TurnOwnerHandle;
        /// <summary>
        /// One ReplaySkillStatus per skill of the turn owner, holding its cooldown and target state
        /// at the moment the turn becomes ready.
        /// </summary>
        [ProtoMember(2)]
        public ReplaySkillStatus[] SkillStatusList;
        [ProtoMember(3)]
        public Int32[] PassiveSkillIds;
    }

    [ProtoContract]
    public class ReplayProcessTurnStep
    { 
        [ProtoMember(1)]
        public Int32 ActorHandle;
        [ProtoMember(2)]
        public Int32 Index;
    }

    [ProtoContract]
    public class ReplayAddBuff 
    {
        [ProtoMember(1)]
        public Int32 CreatorHandle;
        [ProtoMember(2)]
        public Int32 TargetHandle;
        [ProtoMember(3)]
        public Int32 BuffID;
        [ProtoMember(4)]
        public Int32 BuffLevel;
        /// <summary>
        /// Initial duration at the moment the buff is added; later changes arrive as
        /// ReplayUpdateBuffInfo.RemainDuration for the same BuffHandle.
        /// </summary>
        [ProtoMember(5)]
        public Int32 Duration;
        [ProtoMember(6)]
        public Int32 BuffHandle;
    }
    /// <summary>
    /// Unlike ReplayAddBuff, there is no level or duration field, because a permanent buff does not
    /// count down.
    /// </summary>
    [ProtoContract]
    public class ReplayAddPermanentBuff
    {
        [ProtoMember(1)]
        public Int32 CreatorHandle;
        [ProtoMember(2)]
        public Int32 TargetHandle;
        [ProtoMember(3)]
        public Int32 BuffID;
        [ProtoMember(4)]
        public Int32 BuffHandle;
    }
    [ProtoContract]
    public class ReplayRemoveBuff
    {
        [ProtoMember(1)]
        public Int32 OwnerHandle;
        [ProtoMember(2)]
        public Int32 BuffHandle;
    }
    [ProtoContract]
    public class ReplayRemoveAllBuff
    {
        [ProtoMember(1)]
        public Int32 OwnerHandle;
    }
    /// <summary>
    /// Carries the same four fields as ReplayAddPermanentBuff, whereas ReplayRemoveBuff identifies
    /// its buff only by OwnerHandle and BuffHandle.
    /// </summary>
    [ProtoContract]
    public class ReplayRemovePermanentBuff
    {
        [ProtoMember(1)]
        public Int32 CreatorHandle;
        [ProtoMember(2)]
        public Int32 TargetHandle;
        [ProtoMember(3)]
        public Int32 BuffID;
        [ProtoMember(4)]
        public Int32 BuffHandle;
    }
    /// <summary>
    /// Sent as a buff's remaining duration changes, keyed by the owner and the BuffHandle that was
    /// given in ReplayAddBuff.
    /// </summary>
    [ProtoContract]
    public class ReplayUpdateBuffInfo
    {
        [ProtoMember(1)]
        public Int32 OwnerHandle;
        [ProtoMember(2)]
        public Int32 BuffHandle;
        [ProtoMember(3)]
        public Int32 RemainDuration;
    }

    [ProtoContract]
    public class ReplayUseSkill
    {
        [ProtoMember(1)]
        public Int32 AttackerHandle;
        [ProtoMember(2)]
        public Int32 TargetHandle;
        [ProtoMember(3)]
        public Int32 SlotIndex;
        [ProtoMember(4)]
        public Int32 SkillCameraType;
        [ProtoMember(5)]
        public Int32 SkillStep;
    }

    [ProtoContract]
    public class ReplayDamage
    {
        [ProtoMember(1)]
        public Int32 AttackerHandle;
        [ProtoMember(2)]
        public Int32 TargetHandle;
        [ProtoMember(3)]
        public Int32 Damage;
        [ProtoMember(4)]
        public bool IsCritical;
        [ProtoMember(5)]
        public bool IsIgnoreAnimation;
    }
    [ProtoContract]
    public class ReplayRecovery
    {
        [ProtoMember(1)]
        public Int32 TargetHandle;
        [ProtoMember(2)]
        public Int32 Amount;
        [ProtoMember(3)]
        public bool IsVamp;
    }
    [ProtoContract]
    public class ReplayRevive
    {
        [ProtoMember(1)]
        public Int32 TargetHandle;
        [ProtoMember(2)]
        public Int32 RecoveryAmount;
    }
    [ProtoContract]
    public class ReplayEvent
    {
        [ProtoMember(1)]
        public Int32 TargetHandle;
        [ProtoMember(2)]
        public Int32 Ev;
        [ProtoMember(3)]
        public Int32 Param;
    }
    [ProtoContract]
    public class ReplayDefeat
    {
        [ProtoMember(1)]
        public Int32 DefeatedCharacterHandle;
    }
    [ProtoContract]
    public class ReplayStun
    {
        [ProtoMember(1)]
        public Int32 Handle;
        [ProtoMember(2)]
        public bool IsStun;
    }
    [ProtoContract]
    public class ReplaySleep
    {
        [ProtoMember(1)]
        public Int32 Handle;
        [ProtoMember(2)]
        public bool IsSleep;
    }
    [ProtoContract]
    public class ReplayFreeze
    {
        [ProtoMember(1)]
        public Int32 Handle;
        [ProtoMember(2)]
        public bool IsFreeze;
    }
    [ProtoContract]
    public class ReplayModifiedIntStat
    {
        [ProtoMember(1)]
        public Int32 CharacterHandle;
        /// <summary>
        /// Plain int rather than an enum, so this contract does not constrain which stat values are
        /// valid.
        /// </summary>
        [ProtoMember(2)]
        public Int32 Type;
        [ProtoMember(3)]
        public Int32 Value;
        /// <summary>
        /// Used for logging only and not serialized, since it is not a ProtoMember; handle 7, type
        /// 2, value 150 yields "handle 7, type 2, value 150".
        /// </summary>
        public override string ToString()
        {
            return string.Format("handle {0}, type {1}, value {2}", CharacterHandle, Type, Value);
        }
    }

    [ProtoContract]
    public class ReplayModifiedIntGameInfo
    {
        [ProtoMember(1)]
        public Int32 Type;
        [ProtoMember(2)]
        public Int32 Value;
    }

    /// <summary>
    /// The payload is a single flag, so the record can mark both entering and leaving the
    /// ready-to-summon state.
    /// </summary>
    [ProtoContract]
    public class ReplayReadySummon
    {
        [ProtoMember(1)]
        public bool IsReadySummon;
    }
    [ProtoContract]
    public class ReplayRequestSummon
    {
        [ProtoMember(1)]
        public bool IsRequestSummon;
    }

    [ProtoContract]
    public class ReplayBuffExecute
    {
        [ProtoMember(1)]
        public Int32 CharacterHandle;
        [ProtoMember(2)]
        public Int32 BuffID;
    }

    /// <summary>
    /// RemainCoolTime counts down toward zero against CoolTime. EnableTargetList is an int array
    /// that, like other arrays here, may come back null when it was written empty.
    /// </summary>
    [ProtoContract]
    public class ReplaySkillStatus
    {
        [ProtoMember(1)]
        public Int32 Id;
        [ProtoMember(2)]
        public Int32 SkillTargetType;
        [ProtoMember(3)]
        public Int32 CoolTime;
        [ProtoMember(4)]
        public Int32 RemainCoolTime;
        [ProtoMember(5)]
        public bool IsEnable;
        [ProtoMember(6)]
        public Int32[] EnableTargetList;
    }

    #endregion
}
