/*
 * Static battle arithmetic. It covers raw damage and healing from power times a factor, defense
 * reduction, a random spread, debuff resistance, and the element matchup with the chance modifiers
 * that follow from it. Tuning values are static SecureInteger or SecureFloat fields, and the
 * public ones can be read or reassigned by other code. Calculations run in float and truncate
 * toward zero when cast back to int. CalcElementalCorrelation yields a CorrelationType, which is
 * the input the Get...ChancePercent methods take.
 */
using UnityEngine;

namespace GameLogic
{
    public static class BattleFormula
    {
        /// <summary>
        /// Together with DefCPerMaxHp this sets the defense curve in CalcReduceDamage. The
        /// multiplier is 400 / (300 + def), so at these values 100 defense is the point where
        /// damage is unchanged.
        /// </summary>
        static SecureInteger BaseDefC = 300;
        static SecureInteger DefCPerMaxHp = 400;
        
        public static SecureInteger FatalBlowAdditionalDamagePercent = 30;
        public static SecureInteger MissReduceDamagePercent = 30; 

        public static SecureInteger RandomRange = 10;

        public static SecureInteger BaseMissChance = 50;
        public static SecureInteger BaseFatalBlowChance = 30;
        public static SecureInteger CriticalChanceModifier = 15;

        public static SecureInteger MaxSummonPoint = 1000;

        public static SecureInteger MinCriticalPercent = 15;
        public static SecureFloat DrawTurnCount = 20f;
        /// <summary>
        /// 기본 대미지 계산
        /// </summary>
        public static int CalcDamage(int power, float c)
        {
            // The product is truncated, so power 105 with c 1.5 gives 157.
            int damage = (int)(power*c);

            return damage;
        }

        /// <summary>
        /// 스킬 배율에 따른 회복량 계산
        /// </summary>
        public static int CalcRecoveryAmount(int power, float c)
        {            
            int calc = (int)(power*c);

            DalnoTix.LogFormat(false, "power:{0}, c:{1}, recovery:{2}", power, c, calc);
            return calc;
        }

        /// <summary>
        /// 방어력에 따른 대미지 감소 계산
        /// </summary>
        public static int CalcReduceDamage(int damage, int def, bool isIgnoreDefense)
        {
            // Negative defense is clamped to 0, and ignored defense also counts as 0. Both give
            // the largest multiplier, 400/300.
            def = isIgnoreDefense? 0 : Mathf.Max(def, 0);
            // Example: damage 300 gives 400 at def 0, 300 at def 100 and 150 at def 500. Below 100
            // defense the result exceeds the input.
            float calc = damage*((float)DefCPerMaxHp /(BaseDefC + def));

            DalnoTix.LogFormat(false, "damage:{0}, def:{1}, result:{2}", damage, def, calc);

            return (int)calc;
        }

        public static int CalcRandomDamage(int damage)
        {
            // With RandomRange 10 the roll is requested with bounds 90 and 111. Damage is then
            // scaled by roll/100, so damage 200 with a roll of 95 gives 190.
            int cc = RandomGenerator.Random(RandomType.Basic, 100 - RandomRange, 100 + RandomRange + 1);
            float c = cc / 100.0f;

            float val = damage * c;

            return (int)val;
        }

        /// <summary>
        /// 버프 저항력 계산
        /// </summary>
        public static int CalcResistenceChance(int accuracy, int resistance)
        {
            // The accuracy share of accuracy plus resistance is scaled by 0.8 and offset by 0.1,
            // and the complement is returned as a percent. Accuracy 100 with resistance 100 gives
            // 0.1 + 100/250 = 0.5, so 50. Accuracy 100 with resistance 0 gives 0.9, so 10.
            float resultPercent = 0.1f + accuracy/(1.25f*(accuracy + resistance));
            float val = 1f - resultPercent;

            return (int)(val*100);
        }

        /// <summary>
        /// 속성 상성 계산
        /// </summary>
        public static CorrelationType CalcElementalCorrelation(ElementalType actorElemental, ElementalType targetElemental)
        {
            /*
                    빛 -> 어둠
                    불 -> 바람 -> 물 -> 불
            */

            if (actorElemental == ElementalType.Light)
            {
                // Light and Dark are each strong against the other, and neither has a weak
                // matchup.
                if (targetElemental == ElementalType.Dark)
                {
                    return CorrelationType.Strong;
                }
            }
            else if (actorElemental == ElementalType.Dark)
            {
                if (targetElemental == ElementalType.Light)
                {
                    return CorrelationType.Strong;
                }
            }
            else if (actorElemental == ElementalType.Fire)
            {
                if (targetElemental == ElementalType.Wind)
                {
                    return CorrelationType.Strong;
                }
                else if (targetElemental == ElementalType.Water)
                {
                    return CorrelationType.Weak;
                }
            }
            else if (actorElemental == ElementalType.Wind)
            {
                if (targetElemental == ElementalType.Water)
                {
                    return CorrelationType.Strong;
                }
                else if (targetElemental == ElementalType.Fire)
                {
                    return CorrelationType.Weak;
                }
            }
            else if (actorElemental == ElementalType.Water)
            {
                if (targetElemental == ElementalType.Fire)
                {
                    return CorrelationType.Strong;
                }
                else if (targetElemental == ElementalType.Wind)
                {
                    return CorrelationType.Weak;
                }
            }
            // Every pairing not listed above ends here, including same-element matchups.
            return CorrelationType.Equivalent;
        }
               
        /// <summary>
        /// 상성에 따른 치명타 율 계산
        /// </summary>
        public static int GetFatalBlowChancePercent(CorrelationType type)
        {
            if(type == CorrelationType.Strong)
            {
                return BaseFatalBlowChance;
            }
            return 0;
        }
        
        /// <summary>
        /// 상성에 따른 미스 율 계산
        /// </summary>
        public static int GetMissChancePercent(CorrelationType type)
        {
            if(type == CorrelationType.Weak)
            {
                return BaseMissChance;
            }
            return 0;
        }

        /// <summary>
        /// 상성에 따른 크리티컬 율 계산
        /// </summary>
        public static int GetCriticalChancePercent(CorrelationType type)
        {
            // Symmetric modifier: with CriticalChanceModifier 15, a strong matchup adds 15, a weak
            // one subtracts 15, and equivalent gives 0.
            if(type == CorrelationType.Strong)
            {
                return CriticalChanceModifier;
            }
            else if(type == CorrelationType.Weak)
            {
                return -CriticalChanceModifier;
            }
            return 0;
        }              
    }
}
