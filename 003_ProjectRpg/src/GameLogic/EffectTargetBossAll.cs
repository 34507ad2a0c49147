/*
 * Collects the living allies of the owner that are bosses, and falls back to all living allies of
 * the owner when none of them is a boss.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetBossAll : EffectTarget
    {
        public EffectTargetBossAll()
        {
        }

        public override void GetTargetList(DAGameObject owner, DAGameObject actor, DAGameObject target, out List<DAGameObject> targetList)
        {
            List<DAGameObject> temp1List;
            EffectTargetUtli.GetTargetObjectList(owner, true, true, out temp1List);

            List<DAGameObject> temp2List;
            EffectTargetUtli.GetBossObjectList(temp1List, out temp2List);

            if (temp2List.Count > 0)
            {
                targetList = temp2List;
            }
            else
            {
                targetList = temp1List;
            }
        }
    }
}
