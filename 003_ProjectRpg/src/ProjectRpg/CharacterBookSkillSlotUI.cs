/*
 * A book skill slot that keeps its tooltip in step with its contents: setting a skill also sets
 * the tooltip, and a reset points the tooltip at no skill.
 */
using UnityEngine;

namespace ProjectRpg
{
    class CharacterBookSkillSlotUI : SkillBaseSlotUI
    {
        public override void ResetUI()
        {
            base.ResetUI();
            TooltipUtil.SetTooltip(gameObject, global::SkillID.None, 0);
        }

        public void SetSkillSlotInfo(SkillID skillID, int level, ElementalType elementalType)
        {
            SetSkillInfo(skillID, level, elementalType);
            TooltipUtil.SetTooltip(gameObject, skillID, level);
        }
    }
}
