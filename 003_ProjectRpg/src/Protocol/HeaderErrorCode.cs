/*
 * Error codes that may appear in a packet header, numbered from one.
 */
namespace Protocol
{
	public enum HeaderErrorCode
	{
		GameServerError = 1,
		InvalidSession = 2,
		InvalidVersion = 3,
		InvalidSeq = 4,
		Timeout = 5,
		MaintenanceDownlCmd = 6,
	}
}
