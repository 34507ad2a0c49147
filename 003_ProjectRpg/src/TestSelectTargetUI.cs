using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows or hides the target panel and its buttons, one at a time or all at once.
/// </summary>
public class TestSelectTargetUI : MonoBehaviour
{
	public Button[] SelectTargetButton;

	public void SetDisable(bool isDisable)
	{		
		// Passing true activates the panel and false hides it.
		gameObject.SetActive(isDisable);
	}

	public void SetDeactiveAll()
	{		
		foreach (var button in SelectTargetButton)
		{
			button.gameObject.SetActive(false);
		}
	}

	public void SetActive(int index, bool isActive)
	{
		// An index at or past the array length is ignored.
		if (SelectTargetButton.Length > index)
		{
			SelectTargetButton[index].gameObject.SetActive(isActive);
		}
	}
}
