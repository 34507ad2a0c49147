/// <summary>
/// Server version states. Live is 0, so default(VersionStatus) is Live.
/// </summary>
public enum VersionStatus
{
	Live = 0,
	Maintenance = 1,
	Update = 2,
	FINAL_CBT_END = 3,
}
