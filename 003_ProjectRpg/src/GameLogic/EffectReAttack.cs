/*
 * Repeats the actor's default skill on the target through the lazy behaviour, continuing while a
 * Param1 percent chance keeps succeeding, up to Param2 times.
 */
using UnityEngine;

namespace GameLogic
{
    public class EffectReAttack : Effect
    {
        public EffectReAttack()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            LazyBehaviour lazyBehaviour = BattleProcessor.GetDungeonAccessor().GetLazyBehaviour();

            // Any positive CurrentStep stops the effect at once, so it runs only from step zero or
            // below.
            if (lazyBehaviour.CurrentStep > 0)
            {
                return;
            }

            int _percent = (int)(float)m_param.Param1;
            int count = (int)(float)m_param.Param2;
            // A count of zero, below zero or above 10 becomes 10, so the loop runs at most ten
            // times; Param1 50 with Param2 3 allows up to three repeats, ending at the first
            // failed roll.
            if (count <= 0 || count > 10)
            {
                count = 10;
            }
            for (int i = 0; i < count; i++)
            {
                bool result = EffectUtil.CheckChance(_percent);
                if (!result)
                {
                    break;
                }
                lazyBehaviour.UseDefaultSkill(actor, target);
            }
        }
    }
}
