/*
 * Turns a skill's per-level bonus table into one combined AdditionalSkillEffectData for a given
 * skill level. CreateAdditionalSkillEffectInfoArray reads the Effect/Param slot pairs of a
 * SkillLevelData up to its MaxLevel. CreateAdditionalSkillEffectData then walks those slots in
 * order. For each slot it looks up the shared handler for its effect type in the static
 * dictionary, and the handler adds the slot's param to the matching field. Initialize must
 * register the stateless handlers before any data is created. Every handler adds rather than
 * assigns, so repeated effect types stack.
 */
using System;
using System.Collections.Generic;

namespace GameLogic
{
    /// <summary>
    /// Strategy base for one bonus kind: subclasses add param into a single field of data, and the
    /// base implementation leaves data unchanged.
    /// </summary>
    [Serializable]
    abstract public class AdditionalSkillEffect
    {
        public virtual void OnAdditionalSkillEffect(AdditionalSkillEffectData data, int param)
        {
        }
    }

    /// <summary>
    /// One slot of the level table, holding the bonus kind and the amount to add.
    /// </summary>
    public class AdditionalSkillEffectInfo
    {
        public AdditionalSkillEffectType type;
        public int param;
    }

    public class AdditionalSkillEffectIncreaseDamage : AdditionalSkillEffect
    {
        public override void OnAdditionalSkillEffect(AdditionalSkillEffectData data, int param)
        {
            // Adds rather than assigns, so two IncreaseDamage slots with params 10 and 5 raise
            // IncreaseDamage by 15 in total.
            data.IncreaseDamage = (int)data.IncreaseDamage + param;
        }
    }

    public class AdditionalSkillEffectReduceCoolTime : AdditionalSkillEffect
    {
        public override void OnAdditionalSkillEffect(AdditionalSkillEffectData data, int param)
        {
            data.ReduceCoolTime = (int)data.ReduceCoolTime + param;
        }
    }

    public class AdditionalSkillEffectIncreaseAddDebuffChance : AdditionalSkillEffect
    {
        public override void OnAdditionalSkillEffect(AdditionalSkillEffectData data, int param)
        {
            data.IncreaseAddDebuffChance = (int)data.IncreaseAddDebuffChance + param;
        }
    }

    public class AdditionalSkillEffectIncreaseRecovery : AdditionalSkillEffect
    {
        public override void OnAdditionalSkillEffect(AdditionalSkillEffectData data, int param)
        {
            data.IncreaseRecovery = (int)data.IncreaseRecovery + param;
        }
    }

    public class AdditionalSkillEffectCalculator
    {
        /// <summary>
        /// Maps each effect type to one shared handler instance; because it is static, every call
        /// in the process sees the same registrations.
        /// </summary>
        private static Dictionary<AdditionalSkillEffectType, AdditionalSkillEffect> m_AdditionalSkillEffectDictionary = new Dictionary<AdditionalSkillEffectType, AdditionalSkillEffect>();

        public static void Initialize()
        {
            // Clearing first lets Initialize run again without Dictionary.Add throwing on keys
            // that are already present.
            m_AdditionalSkillEffectDictionary.Clear();
            m_AdditionalSkillEffectDictionary.Add(AdditionalSkillEffectType.IncreaseDamage, new AdditionalSkillEffectIncreaseDamage());
            m_AdditionalSkillEffectDictionary.Add(AdditionalSkillEffectType.ReduceCoolTime, new AdditionalSkillEffectReduceCoolTime());
            m_AdditionalSkillEffectDictionary.Add(AdditionalSkillEffectType.IncreaseAddDebuffChance, new AdditionalSkillEffectIncreaseAddDebuffChance());
            m_AdditionalSkillEffectDictionary.Add(AdditionalSkillEffectType.IncreaseRecovery, new AdditionalSkillEffectIncreaseRecovery());
        }

        public static AdditionalSkillEffectData CreateAdditionalSkillEffectData(SkillLevelData levelData, int skillLv)
        {
            var data = new AdditionalSkillEffectData();

            // Level 1 applies no slots, and level L applies the first L-1 slots, the bonuses for
            // levels 2 through L; for skillLv 4 the loop visits slots 0, 1 and 2.
            var effectInfoArray = CreateAdditionalSkillEffectInfoArray(levelData);
            for (int i=0; i< (skillLv-1); ++i)
            {
                // Stops once the level runs past the table: with MaxLevel 5 the array holds four
                // slots, so skillLv 7 applies those four and breaks at i = 4.
                if (i > (effectInfoArray.Length -1))
                {
                    break;
                }
                var info = effectInfoArray[i];
                // The indexer throws KeyNotFoundException for a type with no registered handler,
                // which covers every type if Initialize has not run.
                var additionalSkillEffect = m_AdditionalSkillEffectDictionary[info.type];
                additionalSkillEffect.OnAdditionalSkillEffect(data, info.param);
            }
            return data;
        }

        /// <summary>
        /// Slot k is included only when MaxLevel exceeds k. The array therefore holds MaxLevel - 1
        /// entries, capped at ten, and is empty for a MaxLevel of 1 or less; filled slots beyond
        /// that are ignored.
        /// </summary>
        private static AdditionalSkillEffectInfo[] CreateAdditionalSkillEffectInfoArray(SkillLevelData levelData)
        {
            var list = new List<AdditionalSkillEffectInfo>();

            int maxLevel = levelData.MaxLevel;

            if (maxLevel > 1)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect1, param = levelData.Param1 });
            }

            if (maxLevel > 2)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect2, param = levelData.Param2 });
            }

            if (maxLevel > 3)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect3, param = levelData.Param3 });
            }

            if (maxLevel > 4)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect4, param = levelData.Param4 });
            }

            if (maxLevel > 5)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect5, param = levelData.Param5 });
            }

            if (maxLevel > 6)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect6, param = levelData.Param6 });
            }

            if (maxLevel > 7)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect7, param = levelData.Param7 });
            }

            if (maxLevel > 8)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect8, param = levelData.Param8 });
            }

            if (maxLevel > 9)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect9, param = levelData.Param9 });
            }

            if (maxLevel > 10)
            {
                list.Add(new AdditionalSkillEffectInfo { type = levelData.Effect10, param = levelData.Param10 });
            }

            return list.ToArray();
        }
    }
}
