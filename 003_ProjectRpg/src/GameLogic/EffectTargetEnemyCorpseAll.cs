/*
 * Targets every object not allied with the owner whose IsAlive flag is false.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetEnemyCorpseAll : EffectTarget
    {
        public EffectTargetEnemyCorpseAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            EffectTargetUtli.GetTargetObjectList(owner, false, false, out targetList);
        }
    }
}
