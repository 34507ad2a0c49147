/*
 * Makes an attack-time condition pass when a percent chance taken from Param1 succeeds; attacker,
 * target and data play no part in it.
 */
using UnityEngine;

namespace GameLogic
{
    public class ConditionEffectChanceNoSkillLevel : ConditionEffect
    {
        public ConditionEffectChanceNoSkillLevel()
        {
        }

        public override bool OnPreAttack(DAGameObject attacker, DAGameObject target, AdditionalSkillEffectData data)
        {
            int chance = (int)(float)m_Param.Param1;
            return EffectUtil.CheckChance(chance);
        }
    }
}
