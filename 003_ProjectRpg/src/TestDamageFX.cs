/*
 * Floats its object upward at one unit per second and destroys it after one second has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestDamageFX : MonoBehaviour
{
	public Text DamageText;

	float Elapse = 0f;	

	void Update()
	{
		Elapse += Time.deltaTime;
		transform.position += new Vector3(0f, Time.deltaTime, 0f);
		if (Elapse >= 1f)
			DestroyImmediate(gameObject);
	}
}
