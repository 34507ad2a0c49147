/*
 * Revives the target and levels the Hp of the actor's living allies to one shared ratio. Nothing
 * happens if the target is marked as unable to be resurrected.
 */
namespace GameLogic
{
    public class EffectResurrectionBalanceHpRatio : Effect
    {
        public EffectResurrectionBalanceHpRatio()
        {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            if ((bool)target.GetComponent<GocAttribute>().IsCantResurrection)
                return;

            // Starting the count at 1 adds the revived target to the average with a ratio of 0.
            // For example, allies at 0.8 and 0.6 give 1.4 / 3 ≈ 0.467, which becomes 46 percent
            // after truncation.
            int aliveCount = 1;
            float totalRatio = 0.0f;

            GocTeamAttribute goTeamAttribute = actor.GetComponent<GocTeamAttribute>();

            BattleProcessor.GetDungeonAccessor().VisitObjects((obj) => 
            {
                var attribute = obj.GetComponent<GocAttribute>();
                if (attribute.IsAlive == true && goTeamAttribute.IsAlly(obj))
                {
                    ++aliveCount;
                    totalRatio += attribute.GetHpRatio();
                }
            });

            float ratio = 0.0f;
            ratio = totalRatio / aliveCount;

            var targetHealh = EffectUtil.CalcPercent((int)target.GetComponent<GocAttribute>().MaxHp, (int)(ratio * 100.0f));

            target.GetComponent<GocBehaviour>().Revive(actor, targetHealh, effectReason, true);

            // This second pass runs after Revive. It sets each living ally's Hp to that same
            // percentage of its own MaxHp and reports the new value, so allies above the average
            // lose Hp.
            BattleProcessor.GetDungeonAccessor().VisitObjects((obj) =>
            {
                var attribute = obj.GetComponent<GocAttribute>();
                if (attribute.IsAlive == true && goTeamAttribute.IsAlly(obj))
                {
                    attribute.Hp = EffectUtil.CalcPercent((int)obj.GetComponent<GocAttribute>().MaxHp, (int)(ratio * 100.0f));

                    BattleProcessor.GetReceiver().OnModifiedIntStat(obj.GetHandle(), CharacterStatType.Hp, (int)attribute.Hp);
                }
            });
        }
    }
}
