/*
 * Revives the target with Param1 percent of its maximum HP unless it is flagged as unable to
 * resurrect.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectResurrection : Effect
    {
        public EffectResurrection()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            if ((bool)target.GetComponent<GocAttribute>().IsCantResurrection)
            {
                return;
            }

            int hp = (int)target.GetComponent<GocAttribute>().MaxHp;
            hp = EffectUtil.CalcPercent(hp, (int)(float)m_param.Param1);

            // A Param2 of 0 makes the revive a recall; any other value does not.
            bool isRecall = ((int)(float)m_param.Param2 == 0);
            target.GetComponent<GocBehaviour>().Revive(actor, hp, effectReason, isRecall);
        }
    }
}
