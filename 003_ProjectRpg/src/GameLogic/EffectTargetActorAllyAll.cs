/*
 * Targets every living object on the actor's side, as chosen by the shared team filter.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetActorAllyAll : EffectTarget
    {
        public EffectTargetActorAllyAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            EffectTargetUtli.GetTargetObjectList(actor, true, true, out targetList);
        }
    }
}
