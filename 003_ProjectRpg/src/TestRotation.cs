/*
 * Debug view of rotation. Each frame x, y, z and w are used as raw quaternion parts for Model, and
 * Pivot turns to face ten times (x, y, z). On-screen buttons flip the sign of each part.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestRotation : MonoBehaviour
{
	public GameObject Model;
	public GameObject Pivot;

	private float w;
	private float x = 3f;
	private float y = 5f;
	private float z = 3f;

	// Use this for initialization
	void Start ()
	{
		var enemyDir = new Vector3(x, y, z);
		// Logs the unit vector pointing along (3, 5, 3).
		enemyDir.Normalize();

		Debug.Log(enemyDir);
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		w += Time.deltaTime * 10f;
		// w rises by 10 each second and drops by 50 once it passes 25, for example from 25.1 to
		// -24.9. This keeps it near -25 to 25.
		if (w > 25)
		{
			w -= 50;
		}

		Model.transform.localRotation = new Quaternion(this.x, this.y, this.z, this.w);

		Pivot.transform.LookAt(new Vector3(x*10f, y * 10f, z * 10f));
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(100, 100, 100, 50), "X : " + x))
		{			
			// Any positive value becomes -1 and anything else becomes 1. For example, the starting
			// 3 becomes -1.
			x = (x > 0f) ? -1 : 1;
		}

		if (GUI.Button(new Rect(200, 100, 100, 50), "Y : " + y))
		{
			y = (y > 0f) ? -1 : 1;
		}

		if (GUI.Button(new Rect(300, 100, 100, 50), "Z : " + z))
		{
			z = (z > 0f) ? -1 : 1;
		}

		if (GUI.Button(new Rect(400, 100, 100, 50), "W : " + w))
		{
			w = (w > 0f) ? -1 : 1;
		}

		if (GUI.Button(new Rect(500, 100, 100, 50), "Do It"))
		{			

			
		}
	}	
}
