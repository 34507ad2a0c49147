/*
 * A board skill slot that keeps its tooltip matched to the shown skill: ResetUI clears the tooltip
 * to SkillID.None at level 0, and SetSkillSlotInfo gives it the same id and level passed to the
 * base display.
 */
namespace ProjectRpg
{
    public class CharacterBoardSkillSlotUI : SkillBaseSlotUI
    {
        public CharacterBoardSkillSlotUI() { }

        public override void ResetUI()
        {
            base.ResetUI();
            TooltipUtil.SetTooltip(this.gameObject, SkillID.None, 0);
        }

        public void SetSkillSlotInfo(SkillID skillID, int level, ElementalType elementalType)
        {
            SetSkillInfo(skillID, level, elementalType);
            TooltipUtil.SetTooltip(this.gameObject, skillID, level);
        }
    }
}
