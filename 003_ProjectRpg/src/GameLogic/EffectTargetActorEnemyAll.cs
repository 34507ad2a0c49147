/*
 * Targets every living object not allied with the actor, as chosen by the shared team filter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetActorEnemyAll : EffectTarget
    {
        public EffectTargetActorEnemyAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            EffectTargetUtli.GetTargetObjectList(actor, false, true, out targetList);
        }
    }
}
