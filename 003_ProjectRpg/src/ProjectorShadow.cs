using UnityEngine;

public class ProjectorShadow : MonoBehaviour {
	
	private Transform m_characterRootTransform;	
	
	// Use this for initialization
	void Start ()
	{
		// This expects a sibling named "Bip001" under the parent; if it is missing, LateUpdate
		// throws on every frame.
		m_characterRootTransform = transform.parent.Find("Bip001");
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{		
		var pos = m_characterRootTransform.position;		
		// The shadow is pinned to a fixed ground height of y = -1 whatever the character's height.
		pos.y = -1.0f;
		transform.position = pos;
	}
}
