/*
 * Data records for a skill's state, with static converters to and from ReplaySkillStatus, which
 * stores the enums as ints. The array overloads run the single-item converters through
 * Array.ConvertAll using cached delegates. EnemySkillStatus and EnemySkillInfo hold a smaller
 * enemy view without target lists.
 */
using System;

namespace GameLogic
{
    public class SkillStatus
    {
        public SkillID Id;
        public SkillTargetType SkillTargetType;
        public int CoolTime;
        public int RemainCoolTime;
        public bool IsEnable;
        public int[] EnableTargetList;

        /// <summary>
        /// Held in static fields so each ConvertAll call reuses one delegate instead of building a
        /// new one from a method group.
        /// </summary>
        private static Converter<SkillStatus, ReplaySkillStatus> convertToReplay = delegate(SkillStatus value)
        {
            return Convert(value);
        };
        private static Converter<ReplaySkillStatus, SkillStatus> convertToPacket = delegate(ReplaySkillStatus value)
        {
            return Convert(value);
        };

        private static Converter<SkillID, int> convertToReplaySkillID = delegate(SkillID element) { return (int)element; };
        private static Converter<int, SkillID> convertToSkillID = delegate(int element) { return (SkillID)element; };

        /// <summary>
        /// Only the EnableTargetList array reference is copied, so both objects share one array.
        /// </summary>
        public static ReplaySkillStatus Convert(SkillStatus value)
        {
            return new ReplaySkillStatus()
            {
                Id = (int)value.Id,
                SkillTargetType = (int)value.SkillTargetType,
                CoolTime = value.CoolTime,
                RemainCoolTime = value.RemainCoolTime,
                IsEnable = value.IsEnable,
                EnableTargetList = value.EnableTargetList,
            };
        }

        /// <summary>
        /// The int-to-enum casts are unchecked: a number with no named SkillID still converts.
        /// </summary>
        public static SkillStatus Convert(ReplaySkillStatus value)
        {
            return new SkillStatus()
            {
                Id = (SkillID)value.Id,
                SkillTargetType = (SkillTargetType)value.SkillTargetType,
                CoolTime = value.CoolTime,
                RemainCoolTime = value.RemainCoolTime,
                IsEnable = value.IsEnable,
                EnableTargetList = value.EnableTargetList,
            };
        }

        /// <summary>
        /// Array.ConvertAll throws on a null array and returns an empty array for an empty one. The
        /// same holds for the overloads below.
        /// </summary>
        public static ReplaySkillStatus[] Convert(SkillStatus[] values)
        {
            return Array.ConvertAll(values, convertToReplay);
        }

        public static SkillStatus[] Convert(ReplaySkillStatus[] values)
        {
            return Array.ConvertAll(values, convertToPacket);
        }

        public static int[] Convert(SkillID[] values)
        {
            return Array.ConvertAll(values, convertToReplaySkillID);
        }

        /// <summary>
        /// The reverse of the overload above, with each int cast back to SkillID.
        /// </summary>
        public static SkillID[] Convert(int[] values)
        {
            return Array.ConvertAll(values, convertToSkillID);
        }
    }

    /// <summary>
    /// The enemy view of one skill: cooldown and readiness with no target list.
    /// </summary>
    public class EnemySkillStatus
    {
        public SkillID SkillId;
        public int CoolTime;
        public int RemainCoolTime;
        public bool IsEnable;
    }

    /// <summary>
    /// Groups one enemy's active skill states and passive skill ids under its Handle.
    /// </summary>
    public class EnemySkillInfo
    {
        public int Handle;
        public EnemySkillStatus[] EnemySkillStatusList;
        public SkillID[] PassiveSkillIDList;
    }

}
