/*
 * Adds nothing to PassiveEffect beyond an empty constructor.
 */
namespace GameLogic
{
    public class PassiveEffectBuffResurrection : PassiveEffect
    {
        public PassiveEffectBuffResurrection()
        {

        }
    }
}
