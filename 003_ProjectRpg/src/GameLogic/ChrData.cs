/*
 * Converts character snapshots to and from ReplayChrData field by field, with ChrID carried as an
 * int in the replay form. The array overloads map each element through the single-item overloads.
 */
using System;

namespace GameLogic
{
    // 캐릭터 정보를 담은 클래스. 리플레이용이 아님.
    public class ChrData
    {
        public ChrID ChrID;
        public bool IsEnemy;
        public bool IsBoss;
        public int Position;
        public string Name;
        public int Handle;
        public int Rank;
        public int Level;
        public int Hp;
        public int MaxHp;
        public int AttackPoint;

        /// <summary>
        /// Every field is copied as is; the only change is the enum-to-int cast, and casting back
        /// yields a ChrID even for an int that names no member.
        /// </summary>
        public static ReplayChrData Convert(ChrData value)
        {
            return new ReplayChrData
            {
                ChrID = (int)value.ChrID,
                IsEnemy = value.IsEnemy,
                IsBoss = value.IsBoss,
                Position = value.Position,
                Name = value.Name,
                Handle = value.Handle,
                Rank = value.Rank,
                Level = value.Level,
                Hp = value.Hp,
                MaxHp = value.MaxHp,
                AttackPoint = value.AttackPoint
            };
        }

        public static ChrData Convert(ReplayChrData value)
        {
            return new ChrData
            {
                ChrID = (ChrID)value.ChrID,
                IsEnemy = value.IsEnemy,
                IsBoss = value.IsBoss,
                Position = value.Position,
                Name = value.Name,
                Handle = value.Handle,
                Rank = value.Rank,
                Level = value.Level,
                Hp = value.Hp,
                MaxHp = value.MaxHp,
                AttackPoint = value.AttackPoint
            };
        }

        /// <summary>
        /// Array.ConvertAll keeps order and length and throws ArgumentNullException for a null
        /// array; the method group resolves to the single-item overload matching the element type.
        /// </summary>
        public static ReplayChrData[] Convert(ChrData[] values)
        {
            return Array.ConvertAll(values, Convert);
        }

        public static ChrData[] Convert(ReplayChrData[] values)
        {
            return Array.ConvertAll(values, Convert);
        }
    }
}
