/// <summary>
/// Names the platform as 0–2, so an unset field defaults to UNITY_EDITOR.
/// </summary>
public enum PLATFORM_ENV
{
	UNITY_EDITOR 	= 0,
	UNITY_ANDROID 	= 1,
	UNITY_IPHONE	= 2
}
