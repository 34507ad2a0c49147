/*
 * Raises the target's attack point by Param1 percent and raises the matching event, with no
 * immunity, resistance or chance check and no cap here.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectAttackPointUpPercent : Effect
    {
        public EffectAttackPointUpPercent()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            target.GetComponent<GocBehaviour>().IncreaseAttackPoint((int)(float)m_param.Param1, true);
            BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.AttackPointUp, 0);
        }
    }
}
