/*
 * Makes other allies of the actor join in: it gathers living allies that can act, picks up to
 * Param1 of them at random, announces each, then has each use its default skill on the target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameLogic
{
    /// <summary>
    /// 钳击效果
    /// </summary>
    public class EffectPincerAttack : Effect
    {
        public EffectPincerAttack()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            GocTeamAttribute teamAttr = actor.GetComponent<GocTeamAttribute>();

            DAGameObject[] objs = BattleProcessor.GetDungeonAccessor().FilterObjects(
                (obj) =>
                    {
                        GocAttribute objAttr = obj.GetComponent<GocAttribute>();
                        // The actor itself is excluded by handle, so only other allies take part.
                        return (bool)objAttr.IsAlive && objAttr.IsCanAction() && teamAttr.IsAlly(obj) && obj.GetHandle() != actor.GetHandle();
                    });

            var attackers = RandomSelect(objs, (int)(float)m_param.Param1);

            // All pincer events are raised before any ally attacks, so every announcement precedes
            // the first follow-up skill.
            attackers.ForEach((obj) =>
                {
                    BattleProcessor.GetReceiver().OnEvent(obj.GetHandle(), BattleProcessorEvent.PincerAttack, 0);
                });

            attackers.ForEach((obj) =>
                {
                    obj.GetComponent<GocSkill>().UseDefaultSkill(target, 0);
                });
        }

        /// <summary>
        /// Draws up to count distinct objects without replacement from a copy, so the caller's
        /// array is untouched; with three candidates and a count of 5 all three come back in random
        /// order, and a count of zero or less returns an empty list.
        /// </summary>
        private List<DAGameObject> RandomSelect(DAGameObject[] objects, int count)
        {
            List<DAGameObject> allObjects = new List<DAGameObject>(objects);
            List<DAGameObject> selectedObjects = new List<DAGameObject>();
            for (int i = 0; i < count; i++)
            {
                if (allObjects.Count == 0)
                {
                    break;
                }

                int index = RandomGenerator.Random(RandomType.Basic, 0, allObjects.Count);
                selectedObjects.Add(allObjects[index]);
                allObjects.RemoveAt(index);
            }
            return selectedObjects;
        }
    }
}
