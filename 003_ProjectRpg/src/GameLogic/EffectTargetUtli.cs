/*
 * Builds target lists for effects: a team and alive filter over all dungeon objects, a random
 * subset pick and a boss filter, each returned through an out list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    public class EffectTargetUtli
    {
        public static void GetTargetObjectList(DAGameObject actor, bool isAlly, bool isAlive, out List<DAGameObject> targetList)
        {
            targetList = new List<DAGameObject>();

            GocTeamAttribute teamAttr = actor.GetComponent<GocTeamAttribute>();
            DAGameObject[] objs = BattleProcessor.GetDungeonAccessor().FilterObjects((obj) =>
                {
                    GocAttribute attr = obj.GetComponent<GocAttribute>();
                    // An object is kept only when both its ally relation to the reference and its
                    // alive state match the requested flags exactly.
                    return teamAttr.IsAlly(obj) == isAlly && attr.IsAlive == isAlive;
                });
            targetList.AddRange(objs);
        }

        public static void GetRandomObjectList(List<DAGameObject> sourceList, int number, out List<DAGameObject> resultList)
        {
            //number存在是1以上
            number = Mathf.Max(number, 1);
            int count = sourceList.Count;
            // When all are wanted, the source list itself is returned, not a copy.
            if (number >= sourceList.Count)
            {
                resultList = sourceList;
                return;
            }
            
            resultList = new List<DAGameObject>();
            for (int i = 0; i < number; i++)
            {
                int tmpIdx = RandomGenerator.Random(RandomType.Basic, 0, sourceList.Count);
                resultList.Add(sourceList[tmpIdx]);
                // Picks are removed from sourceList, so the caller's list shrinks: five objects
                // with a number of 2 leave three behind.
                sourceList.RemoveAt(tmpIdx);
            }
        }

        public static void GetBossObjectList(List<DAGameObject> sourceList, out List<DAGameObject> resultList)
        {
            resultList = new List<DAGameObject>();
            foreach (DAGameObject obj in sourceList)
            {
                // Order follows the source list.
                if ((bool)obj.GetComponent<GocAttribute>().IsBoss)
                {
                    resultList.Add(obj);
                }
            }
        }
    }
}
