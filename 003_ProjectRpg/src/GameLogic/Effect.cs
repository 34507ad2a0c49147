/*
 * Abstract base for skill effects: it holds the effect's parameters and its condition and passive
 * operators, each set through its own setter, while ActiveEffect is the hook that subclasses
 * override to act on owner, actor and target.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    [Serializable]
    public abstract class Effect
    {
        [SerializeField]
        protected EffectParam m_param;

        [SerializeField]
        protected ConditionEffectOperator m_conditionEffectOperator;

        [SerializeField]
        protected PassiveEffectOperator m_passiveEffectOperator;

        /// <summary>
        /// The base version does nothing, so a subclass that doesn't override it has no effect.
        /// </summary>
        public virtual void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {

        }

        public void SetConditionEffectOperator(ConditionEffectOperator conditionEffectOperator)
        {
            this.m_conditionEffectOperator = conditionEffectOperator;
        }

        public void SetPassiveEffectOperator(PassiveEffectOperator passiveEffectOperator)
        {
            this.m_passiveEffectOperator = passiveEffectOperator;
        }

        public void SetParam(EffectParam param)
        {
            this.m_param = param;
        }
    }
}
