/*
 * Targets only the actor, in a new one-element list, ignoring owner and target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetActor : EffectTarget
    {
        public EffectTargetActor()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            targetList = new List<DAGameObject>();
            targetList.Add(actor);
        }
    }
}
