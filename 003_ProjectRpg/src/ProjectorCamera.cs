/*
 * Sets up a projector that works with a camera using a replacement shader. At Start it turns the
 * camera and projector on only when the camera's target texture format is supported and a shader
 * is assigned. SetMover parents the projector to a moving object, which BossMapSetting needs
 * before it will reposition it.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (Camera))]
[RequireComponent (typeof (Projector))]
public class ProjectorCamera : MonoBehaviour {
	
	public Shader ReplacementShader;

	private bool m_fixed = true;

	void Start()
	{
		Camera cter = GetComponent<Camera>();
		Projector projector = GetComponent<Projector>(); 
		
		// The camera's targetTexture must be assigned before Start, because its format is read
		// here.
		bool support = SystemInfo.SupportsRenderTextureFormat(cter.targetTexture.format);

		if (support && ReplacementShader != null)
		{
			cter.enabled = true;
			projector.enabled = true;
			
			// The "RenderType" tag makes each object render with the replacement subshader whose
			// RenderType tag matches its own.
			cter.SetReplacementShader(ReplacementShader, "RenderType");
		}
		else
		{
			cter.enabled = false;
			projector.enabled = false;
		}
	}

	public void SetMover(Transform parentTransform)
	{
		m_fixed = false;

		// Local y is kept while x and z are zeroed, so the projector sits straight above the new
		// parent at its old height.
		this.transform.parent = parentTransform;		

		var localPosition = this.transform.localPosition;
		localPosition.x = 0f;
		localPosition.z = 0f;
		this.transform.localPosition = localPosition;
	}

	public void BossMapSetting()
	{
		// Stays true until SetMover runs, so a projector that never got a parent is left where it
		// is.
		if (m_fixed)
		{
			return;
		}

		this.transform.position = new Vector3(0f, 30f, 0f);
	}
}
