/*
 * Targets every object on the owner's side whose IsAlive flag is false.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetAllyCorpseAll : EffectTarget
    {
        public EffectTargetAllyCorpseAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            EffectTargetUtli.GetTargetObjectList(owner, true, false, out targetList);
        }
    }
}
