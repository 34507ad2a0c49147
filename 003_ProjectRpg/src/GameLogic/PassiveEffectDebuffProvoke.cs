/*
 * Points the bearer's AggroOwner at the character that applied the effect, and marks the effect
 * for removal once that character is no longer alive.
 */
using UnityEngine;

namespace GameLogic
{
    public class PassiveEffectDebuffProvoke : PassiveEffect
    {
        /// <summary>
        /// Set from the creator on entry. OnPreUpdate and OnDefeat read it, so OnEnterPassiveEffect
        /// must run before either of them.
        /// </summary>
        DAGameObject m_aggroOwner;

        public PassiveEffectDebuffProvoke()
        {
        }

        public override void OnEnterPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO)
        {
            m_aggroOwner = creatorGO;
        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.AggroOwner = m_aggroOwner;
        }

        public override void OnPreUpdate(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, EffectReason effectReason)
        {
            var attribute = m_aggroOwner.GetComponent<GocAttribute>();

            if (attribute.IsAlive == false)
            {
                IsDestory = true;
            }
        }

        public override void OnDefeat(DAGameObject ownerGO, DAGameObject attacker, DAGameObject target)
        {
            var attribute = m_aggroOwner.GetComponent<GocAttribute>();

            if (attribute.IsAlive == false)
            {
                IsDestory = true;
                // Unlike OnPreUpdate, a defeat also calls ProcessExpireBuff on the bearer's status
                // right away.
                ownerGO.GetComponent<GocStatus>().ProcessExpireBuff();
            }
        }
    }
}
