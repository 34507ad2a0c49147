/*
 * Targets every living object not allied with the owner, using the shared team filter.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetEnemyAll : EffectTarget
    {
        public EffectTargetEnemyAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            EffectTargetUtli.GetTargetObjectList(owner, false, true, out targetList);
        }
    }
}
