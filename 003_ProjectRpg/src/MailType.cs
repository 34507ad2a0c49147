/// <summary>
/// Mail categories numbered 1 to 17 with no member at 0, so a default MailType value of 0 matches
/// no named entry.
/// </summary>
public enum MailType
{
	SocialPoint				= 1,
	ArenaReward				= 2,
	Shop					= 3,
	AttendanceReward		= 4,
	MaintenanceReward		= 5,
	EventReward				= 6,
	FixedChargeReward		= 7,
	FriendSecretDungeonReward	= 8,
	GrowthPackageReward		= 9,
	InviteReward			= 10,
	AdvanceRegistrationReward = 11,
	CustomMsg				= 12,
	WorldClearReward		= 13,
	GuildAttendanceReward	= 14,
	GuildDungeonDayReward	= 15,
	GuildDungeonReward		= 16,
	NewUserAttendanceReward	= 17,
}
