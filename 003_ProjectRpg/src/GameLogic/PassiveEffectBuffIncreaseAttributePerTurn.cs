/*
 * Builds a stacking bonus to attack power, defense rating and attack speed over updates. After
 * Param1 updates it activates at level 1, then gains a level every Param2 updates. Each gain calls
 * RecalcEffect, so OnPassiveEffect reapplies the bonus at the new level.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectBuffIncreaseAttributePerTurn : PassiveEffect
    {
        /// <summary>
        /// Counts updates since activation or since the last level gain.
        /// </summary>
        private SecureInteger m_turn = 0;
        private SecureBool m_isActive = false;
        private SecureInteger m_level = 0;

        public PassiveEffectBuffIncreaseAttributePerTurn()
        {

        }

        public override void OnEnterPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO)
        {
            // Re-entering resets only the update count; the level and active state carry over.
            m_turn = 0;
        }

        public override void OnPreUpdate(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, EffectReason effectReason)
        {
            m_turn++;
            int mustTurnOn = (int)m_Param.Param1;
            int continueTurnForEffect = (int)m_Param.Param2;
            // For example, Param1 3 and Param2 2 give level 1 on the third update, level 2 on the
            // fifth and level 3 on the seventh.
            if (m_isActive == false && (int)m_turn >= mustTurnOn)
            {
                m_level++;
                m_isActive = true;
                m_turn = 0;

                ownerGO.GetComponent<GocStatus>().RecalcEffect();

                BattleProcessor.GetReceiver().OnEvent(ownerGO.GetHandle(), BattleProcessorEvent.IncreaseAttributePerTurn, (int)m_level);
            }
            else if (m_isActive == true && (int)m_turn >= continueTurnForEffect)
            {
                m_level++;
                m_turn = 0;

                ownerGO.GetComponent<GocStatus>().RecalcEffect();

                BattleProcessor.GetReceiver().OnEvent(ownerGO.GetHandle(), BattleProcessorEvent.IncreaseAttributePerTurn, (int)m_level);
            }
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            int attackPowerDefenseRatingPercentPerLevel = (int)m_Param.Param3;
            int attackSpeedPerLevel = (int)m_Param.Param4;

            // Param3 feeds both percentages, while Param4 goes to flat AttackSpeed. For example,
            // level 2 with Param3 5 adds 10 to each percentage.
            attr.AttackPowerPercent += (int)m_level * attackPowerDefenseRatingPercentPerLevel;
            attr.DefenseRatingPercent += (int)m_level * attackPowerDefenseRatingPercentPerLevel;
            attr.AttackSpeed += (int)m_level * attackSpeedPerLevel;
        }
    }
}
