/*
 * Shows or hides the skill panel and single skill buttons, and sets each button's interactable
 * state and cooldown text from a skill status list.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSelectSkillUI : MonoBehaviour
{
	public Button[] SelectSkillButtons;

	public void SetActiveAll(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public void SetActive(int index, bool isActive)
	{
		// An index at or past the array length is ignored.
		if (SelectSkillButtons.Length > index)
		{
			SelectSkillButtons[index].gameObject.SetActive(isActive);
		}
	}

	public void SetSkillStatusList(GameLogic.SkillStatus[] skillStatusList)
	{
		// Status i drives button i, so the button array must be at least as long as the status
		// list.
		for (int i = 0; i < skillStatusList.Length; ++i)
		{
			var skillStatus = skillStatusList[i];
			SelectSkillButtons[i].interactable = skillStatus.IsEnable;
			SelectSkillButtons[i].GetComponentInChildren<Text>().text = skillStatus.CoolTime.ToString();
		}
	}
}
