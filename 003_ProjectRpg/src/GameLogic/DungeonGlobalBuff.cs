/*
 * Keeps dungeon-wide buffs, each tagged with an element, along with attribute effect data per
 * element for the player side and the enemy side. AddBuff appends to a list that
 * GetDungeonGlobalBuffs filters for each target, first by element and then by the buff's own
 * IsRelatedBuff check. The attribute data sits in two five-slot arrays addressed through
 * GetElementalTypeIndex, which maps Fire to Dark onto 0 to 4. Initialize empties the buff list but
 * leaves both arrays as they were.
 */
using System;
using System.Collections.Generic;

namespace GameLogic
{
    /// <summary>
    /// Pairs a buff with the element a target must have to receive it; ElementalType.None matches
    /// every element.
    /// </summary>
    public class GlobalBuff
    {
        public Buff Buff;
        public ElementalType ElementalType;
    }

    [Serializable]
    public class DungeonGlobalBuffList
    {
        List<GlobalBuff> m_dungeonGlobalBuffList = new List<GlobalBuff>();

        /// <summary>
        /// Must equal the number of cases GetElementalTypeIndex maps, or an index will fall outside
        /// the arrays.
        /// </summary>
        private const int ElementalTypeCount = 5;
        private AttributeEffectData[] m_playerAttributeEffectDatas = new AttributeEffectData[ElementalTypeCount];
        private AttributeEffectData[] m_enemyAttributeEffectDatas = new AttributeEffectData[ElementalTypeCount];
        
        public void Initialize()
        {
            this.m_dungeonGlobalBuffList.Clear();
        }

        /// <summary>
        /// Any type without a slot, such as None, yields a fresh AttributeEffectData instead of a
        /// stored one.
        /// </summary>
        public AttributeEffectData GetAcademyAttribute(ElementalType type, bool isEnemey)
        {
            int index = GetElementalTypeIndex(type);
            if (index == -1) return new AttributeEffectData();

            if (isEnemey == true)
            {
                return m_enemyAttributeEffectDatas[index];
            }
            else
            {
                return m_playerAttributeEffectDatas[index];
            }
        }

        /// <summary>
        /// Types without a slot are dropped without any signal.
        /// </summary>
        public void SetAcademyAttribute(ElementalType type, bool isEnemy, AttributeEffectData data)
        {
            int index = GetElementalTypeIndex(type);
            if (index == -1) return;

            if (isEnemy == true)
            {
                m_enemyAttributeEffectDatas[index] = data;
            }
            else
            {
                m_playerAttributeEffectDatas[index] = data;
            }
        }

        /// <summary>
        /// Keeps the order in which the buffs were added.
        /// </summary>
        public Buff[] GetDungeonGlobalBuffs(DAGameObject target)
        {
            List<Buff> resultList = new List<Buff>();
            SecureEnum<ElementalType> elementalType = target.GetComponent<GocAttribute>().Elemental;

            m_dungeonGlobalBuffList.ForEach(value =>
            {
                if (value.ElementalType != ElementalType.None && elementalType != value.ElementalType)
                {
                    return;
                }

                if (value.Buff.IsRelatedBuff(target))
                {
                    resultList.Add(value.Buff);
                }
            });

            return resultList.ToArray();
        }

        /// <summary>
        /// Duplicates are kept, so a buff added twice comes back twice for matching targets.
        /// </summary>
        public void AddBuff(Buff buff, ElementalType elementalType)
        {
            this.m_dungeonGlobalBuffList.Add(new GlobalBuff()
            {
                Buff = buff,
                ElementalType = elementalType,
            });
        }

        private int GetElementalTypeIndex(ElementalType type)
        {
            switch (type)
            {
                case ElementalType.Fire: return 0;
                case ElementalType.Water: return 1;
                case ElementalType.Wind: return 2;
                case ElementalType.Light: return 3;
                case ElementalType.Dark: return 4;
            }
            return -1;
        }
    }
}
