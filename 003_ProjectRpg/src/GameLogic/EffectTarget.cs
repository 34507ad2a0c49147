/*
 * Abstract base for choosing whom an effect reaches, with three numeric parameters stored by
 * SetTargetParam.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    [Serializable]
    public abstract class EffectTarget
    {
        [SerializeField]
        protected EffectTargetParam m_targetParam;

        /// <summary>
        /// Subclasses fill targetList from the owner, actor and target passed in.
        /// </summary>
        public abstract void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList);

        public void SetTargetParam(EffectTargetParam targetParam)
        {
            this.m_targetParam = targetParam;
        }
    }

    public class EffectTargetParam
    {
        public SecureFloat Param1;
        public SecureFloat Param2;
        public SecureFloat Param3;
    }
}
