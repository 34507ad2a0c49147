/*
 * Targets every living object not allied with the target, via the shared team filter with the
 * target as reference.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetTargetEnemyAll : EffectTarget
    {
        public EffectTargetTargetEnemyAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            EffectTargetUtli.GetTargetObjectList(target, false, true, out targetList);
        }
    }
}
