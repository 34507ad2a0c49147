/// <summary>
/// Kinds shared by the platform managers: the account type the platform reports after login and the
/// manual notice pages it can open.
/// </summary>
public class DaStoveManager
{
	/// <summary>
	/// Guest accounts can still register as regular members; Member is a registered account.
	/// </summary>
	public enum AccountType
	{
		Guest,
		Member,
	}

	/// <summary>
	/// Live notices are per-event pages; the ARTICLE pages are the store article of each OS.
	/// </summary>
	public enum NoticeType
	{
		Live1,
		Live2,
		Live3,
		IOS_ARTICLE,
		AOS_ARTICLE,
	}
}
