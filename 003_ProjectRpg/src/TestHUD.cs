/*
 * Shows the stage number and switches the skill and target selection panels on and off together.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestHUD : MonoBehaviour
{
	public Text StageNumberText;
	public TestSelectSkillUI SelectSkillUI;
	public TestSelectTargetUI SelectTargetUI;	

	public void SetStageNumber(int number)
	{
		// For example, 3 is shown as "Stage 3".
		StageNumberText.text = "Stage " + number.ToString();
	}

	public TestSelectSkillUI GetSelectSkillUI()
	{
		return SelectSkillUI;
	}

	public TestSelectTargetUI GetSelectTargetUI()
	{
		return SelectTargetUI;
	}

	public void SwitchPhase(bool isTurnPhase)
	{
		// SetDisable(true) activates the target panel, so the turn phase shows both panels and any
		// other phase hides both.
		if (isTurnPhase)
		{
			SelectTargetUI.SetDisable(true);
			SelectSkillUI.SetActiveAll(true);
		}
		else
		{
			SelectTargetUI.SetDisable(false);
			SelectSkillUI.SetActiveAll(false);
		}
	}
}
