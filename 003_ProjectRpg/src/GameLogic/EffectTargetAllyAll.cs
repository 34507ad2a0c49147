/*
 * Targets every living object on the owner's side, as chosen by the shared team filter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetAllyAll : EffectTarget
    {
        public EffectTargetAllyAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            EffectTargetUtli.GetTargetObjectList(owner, true, true, out targetList);
        }
    }
}
