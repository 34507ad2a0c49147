/*
 * Subtracts the level-scaled parameter, truncated to int, from DefenseRatingPercent on attr
 * whenever OnPassiveEffect runs.
 */
namespace GameLogic
{
    public class PassiveEffectDebuffDefenseRatingDownPercent : PassiveEffect
    {
        public PassiveEffectDebuffDefenseRatingDownPercent()
        {

        }

        public override void OnPassiveEffect(DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
        {
            attr.DefenseRatingPercent -= (int)GetParamWithLevel();
        }
    }
}
