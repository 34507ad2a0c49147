/*
 * Draws a character's name, HP bar and attack-point bar, and marks whose turn it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestCharacterUI : MonoBehaviour
{
	public GameObject HealthBar;
	public GameObject AttackPointBar;
	public Text Name;

	public void SetName(string characterName)
	{
		Name.text = characterName;
	}

	public void SetHealthBar(float value)
	{
		var localScale = HealthBar.transform.localScale;
		// Only the x scale changes, clamped to 0..1. For example, 1.5 becomes 1 and -0.2 becomes
		// 0, so the bar never overflows or flips.
		localScale.x = Mathf.Clamp(value, 0f, 1f);
		HealthBar.transform.localScale = localScale;
	}

	public void SetAttackPointBar(float value)
	{
		var localScale = AttackPointBar.transform.localScale;
		localScale.x = Mathf.Clamp(value, 0f, 1f);
		AttackPointBar.transform.localScale = localScale;
	}

	public void SetMyTurn(bool isMyTurn)
	{
		// Magenta marks the active character and white all others.
		if(isMyTurn)
			Name.color = Color.magenta;
		else
			Name.color = Color.white;
	}
}
