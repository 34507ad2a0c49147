/*
 * Shows a buff's remaining duration as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestBuffIcon : MonoBehaviour
{
	public Text DurationText;

	public void SetDuration(int duration)
	{
		DurationText.text = duration.ToString();
	}
}
