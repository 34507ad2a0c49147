/*
 * Lowers the target's attack point by Param1 percent after an immunity check and a resistance
 * check, within a battle-wide cap on total reduction.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectAttackPointDownPercent : Effect
    {
        public EffectAttackPointDownPercent()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            GocAttribute attr_target = target.GetComponent<GocAttribute>();
            // Immunity is tested before resistance and reports an immune event instead.
            if ((bool)attr_target.IsImmune)
            {
                BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.Immun, 0);
                return;
            }

            // A true result means the target resisted; Param4 is forwarded unchanged.
            bool isStop = EffectUtil.CheckResistenceChance(attr.Accuracy, (int)attr_target.Resistence, target.GetHandle(), (int)(float)m_param.Param4);
            if (isStop)
            {
                return;
            }

            // Once the accumulated reduction reaches MaxReduceAttackPoint, the target takes no
            // further drop and a resistance event is shown instead.
            if ((int)attr_target.TotalReduceAttackPoint < Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.MaxReduceAttackPoint))
            {
                target.GetComponent<GocBehaviour>().DecreaseAttackPoint((int)(float)m_param.Param1, true);
                BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.AttackPointDown, 0);
            }
            else
            {
                BattleProcessor.GetReceiver().OnEvent(target.GetHandle(), BattleProcessorEvent.Resistence, 0);
            }
        }
    }
}
