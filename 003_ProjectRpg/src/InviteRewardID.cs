/// <summary>
/// Numbers five invite rewards as 1 to 5, with None as 0.
/// </summary>
public enum InviteRewardID
{
	None				= 0,

	InviteReward01		= 1,
	InviteReward02		= 2,
	InviteReward03		= 3,
	InviteReward04		= 4,
	InviteReward05		= 5,
}
