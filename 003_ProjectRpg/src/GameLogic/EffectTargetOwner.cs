/*
 * Targets only the owner, in a new one-element list, ignoring actor and target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetOwner : EffectTarget
    {
        public EffectTargetOwner()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            targetList = new List<DAGameObject>();
            targetList.Add(owner);
        }
    }
}
