/*
 * Drops the target's Hp to 1 by dealing exactly the excess as damage through
 * GocBehaviour.ReceiveDamage. Nothing happens if the target lacks either component.
 */
namespace GameLogic
{
    public class EffectHpSetTo1 : Effect
    {
        public EffectHpSetTo1()
        {

        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            var goAttribute = target.GetComponent<GocAttribute>();
            var goBehaviour = target.GetComponent<GocBehaviour>();

            if(goAttribute != null && goBehaviour != null)
            {
                int damage = 0;
                SecureInteger hp = goAttribute.Hp;
                // For example, Hp 250 gives damage 249. At Hp 1 or below the damage stays 0, and
                // ReceiveDamage is still called.
                if ((int)hp > 1)
                {
                    damage = (int)hp - 1;
                }

                goBehaviour.ReceiveDamage(actor, damage, false, false, false, false, true);
            }
        }
    }
}
