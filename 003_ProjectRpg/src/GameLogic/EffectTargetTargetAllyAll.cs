/*
 * Targets every living object on the target's side, via the shared team filter with the target as
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetTargetAllyAll : EffectTarget
    {
        public EffectTargetTargetAllyAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            EffectTargetUtli.GetTargetObjectList(target, true, true, out targetList);
        }
    }
}
