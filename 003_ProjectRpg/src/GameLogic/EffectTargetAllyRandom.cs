/*
 * Picks Param1 living allies of the owner at random; a value below 1 still picks one, and a value
 * at or above the ally count returns them all.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetAllyRandom : EffectTarget
    {
        public EffectTargetAllyRandom()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            List<DAGameObject> resultList;
            EffectTargetUtli.GetTargetObjectList(owner, true, true, out resultList);

            int number = (int)(float)m_targetParam.Param1;
            EffectTargetUtli.GetRandomObjectList(resultList, number, out targetList);
        }
    }
}
