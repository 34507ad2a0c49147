/*
 * A skill slot that keeps its tooltip in step with the shown skill and level, resetting the
 * tooltip to SkillID.None and level 0 when the slot is reset.
 */
namespace ProjectRpg
{
	public class CommonCharacterSkillSlotUI : SkillBaseSlotUI
	{
		#region Public Function

		public override void ResetUI()
		{
			base.ResetUI();

			TooltipUtil.SetTooltip(gameObject, SkillID.None, 0);
		}

		public void SetSkillSlotInfo(SkillID skillID, int level, ElementalType elementalType)
		{
			SetSkillInfo(skillID, level, elementalType);

			TooltipUtil.SetTooltip(gameObject, skillID, level);
		}

		#endregion
	}
}
