/*
 * Caps the fullscreen width of wide landscape builds outside the editor at MaxResolutionWidth and
 * keeps the aspect ratio by deriving the height.
 */
using UnityEngine;

public class MaxScreenResolutionSetup : MonoBehaviour {

	[SerializeField]
	private int MaxResolutionWidth = 1920;
	
	// Use this for initialization
	public void Start () 
	{	
		//에디터는 패스..
		if(Application.isEditor)
			return;

		// Only a landscape screen wider than the cap is changed; for example 2400x1200 with a cap
		// of 1920 gives ratio 2.0 and becomes 1920x960.
		if(MaxResolutionWidth < Screen.width && Screen.height < Screen.width)
		{
			//비율 유지
			var ratio = (float)Screen.width / (float)Screen.height;
			int height = Mathf.CeilToInt (MaxResolutionWidth / ratio);

			DalnoTix.LogFormat(true, "MaxScreenResolutionSetup : {0}x{1} -> {2}x{3}", Screen.width, Screen.height, MaxResolutionWidth, height);
			Screen.SetResolution(MaxResolutionWidth, height, true);
		}
	}
}
