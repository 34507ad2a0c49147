/*
 * Passes the actor to the lazy behaviour's CheckKillEnemyForResetCoolTime, which makes the reset
 * decision. This effect reads no parameters.
 */
namespace GameLogic
{
    public class EffectResetCoolTimeIfKillEnemy : Effect
    {
        public EffectResetCoolTimeIfKillEnemy()
        {

        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            BattleProcessor.GetDungeonAccessor().GetLazyBehaviour().CheckKillEnemyForResetCoolTime(actor);
        }
    }
}
