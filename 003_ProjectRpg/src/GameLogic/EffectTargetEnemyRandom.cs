/*
 * Picks Param1 living non-allies of the owner at random; a value below 1 still picks one, and a
 * value at or above their count returns them all.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetEnemyRandom : EffectTarget
    {
        public EffectTargetEnemyRandom()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            List<DAGameObject> resultList;
            EffectTargetUtli.GetTargetObjectList(owner, false, true, out resultList);

            int number = (int)(float)m_targetParam.Param1;
            EffectTargetUtli.GetRandomObjectList(resultList, number, out targetList);
        }
    }
}
