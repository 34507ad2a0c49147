/*
 * Has the owner use the skill at index Param1 on the target by handing the request to the lazy
 * behaviour's UseSkill.
 */
namespace GameLogic
{
    public class EffectUseSkill : Effect {
        public EffectUseSkill() {
        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data) {
            int skillIndex = (int)m_param.Param1;

            // 새로운 스킬 사용
            BattleProcessor.GetDungeonAccessor().GetLazyBehaviour().UseSkill( owner, target, skillIndex);
        }
    }
}
