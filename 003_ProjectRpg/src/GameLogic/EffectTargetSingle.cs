/*
 * Targets only the passed target, in a new one-element list, ignoring owner and actor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetSingle : EffectTarget
    {
        public EffectTargetSingle()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            targetList = new List<DAGameObject>();
            targetList.Add(target);
        }
    }
}
