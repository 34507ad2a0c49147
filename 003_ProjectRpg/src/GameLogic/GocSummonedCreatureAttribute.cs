using System;

namespace GameLogic
{
    /// <summary>
    /// Holds summon points and the stats used for the summon-point gain and for the creature's
    /// attack.
    /// </summary>
    [Serializable]
    public class GocSummonedCreatureAttribute : DAComponent
    {
        public SecureEnum<SummonedCreatureID> Id { get; set; }
        public SecureInteger SummonPoint { get; set; }
        
        // processor에서 소환 가능 턴을 체크할 때 UpdateBattleState에서 actionPoint 계산할 때 사용한다.
        public SecureInteger AtkSpd { get; private set; }                       
        
        // actor에 이펙트를 부여하는 공격계산에 사용한다.
        public SecureInteger Atk { get; private set; }        
        
        // 생성되었을 때 필드를 보고 같은 칼라인지 확인 후 equalElementalCharacterCount(카운트) 인클루드한다.(invoker가 자기진영인지 계산한다)
        // 자신턴에 gatheringSummonPoint 에서 cal AdditionalAtkSpd 한다. (같은 원소 필드의 속성일 경우 (Unit당 1포인트씩 추가된다.))
        public SecureEnum<ElementalType> Elemental { get; private set; }        
        public SecureInteger EqualElementalCharacterCount { get; private set; }        
        public SecureFloat AdditionalAtkSpdFactor { get; private set; }                       

        /// <summary>
        /// Resets SummonPoint and the same-element count to 0. Callers must set the count again
        /// afterwards.
        /// </summary>
        public void SetSummonedCreatrueData(SummonedCreatureID id, int atk, int atkSpd, ElementalType elementalType, float additionalAtkSpdFactor)
        {
            Id = (SecureEnum<SummonedCreatureID>)id;
            SummonPoint = (SecureInteger)0;
            AtkSpd = (SecureInteger) atkSpd;
            Atk = (SecureInteger) atk;
            Elemental = (SecureEnum<ElementalType>)elementalType;
            EqualElementalCharacterCount = (SecureInteger) 0;
            AdditionalAtkSpdFactor = (SecureFloat) additionalAtkSpdFactor;
        }

        public void SetEqualElementalCharacterCount(int count)
        {
            EqualElementalCharacterCount = (SecureInteger) count;
        }

        /// <summary>
        /// Only Atk is carried. The other stats are zero and the element is None.
        /// </summary>
        public Attr GetAttr()
        {
            return new Attr(Atk, 0, 0, 0, 0, 0, 0, 0, 0, ElementalType.None);
        }
    }
}
