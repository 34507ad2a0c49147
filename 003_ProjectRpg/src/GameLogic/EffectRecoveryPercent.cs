/*
 * Restores Param1 percent to the target through its behaviour component, passing the actor as the
 * source and the data's IncreaseRecovery value.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectRecoveryPercent : Effect
    {
        public EffectRecoveryPercent()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            target.GetComponent<GocBehaviour>().RecoveryPercent(actor, (int)(float)m_param.Param1, (int)data.IncreaseRecovery, null);
        }
    }
}
