/*
 * Protocol enums whose values travel as integers. Several members are aliases for one value, so
 * code can compare against any alias and get the same result, but ToString on such a value may
 * return any of its names.
 */
namespace Protocol
{
	public enum ArenaMatchType
	{
		None = 0,
		ArenaMatchType_None = None,
		InvalidArenaMatchType = None,
		/// <summary>
		/// Seven names share the value 1 here, and Rival, Friend and Revenge each have aliases of
		/// their own.
		/// </summary>
		Normal = 1,
		Enemy = Normal,
		Basic = Normal,
		NORMAL = Normal,
		Arena_Match = Normal,
		ArenaMatchType_Normal = Normal,
		ArenaMatchTypeSearchEnemy = Normal,
		Rival = 2,
		Tournament = Rival,
		Peak = Rival,
		Challenger = Rival,
		ARENA_RIVAL = Rival,
		ArenaMatchTypeRival = Rival,
		ArenaMatchType_Cord = Rival,
		Friend = 3,
		Friendship = Friend,
		FRIEND = Friend,
		ArenaMatchTypeFriend = Friend,
		ArenaMatchType_Friend = Friend,
		Revenge = 4,
		Defence = Revenge,
		DEFENSE = Revenge,
		ArenaMatchTypeDefence = Revenge,
		ArenaMatchType_Revenge = Revenge,
		Tutorial = 5,
		ArenaMatchType_TagMatch = 6,
		ZERO_STAR_CLEARED_STAGE = 7,
	}

	public enum QuestType
	{
		Invalid = 0,
		Normal = 1,
		MAIN = Normal,
		QtMainQuest = Normal,
		Daily = 2,
		Day = Daily,
		DailyMission = Daily,
		Weekly = 3,
		Week = Weekly,
		WeeklyMission = Weekly,
		Achievement = 4,
		Achieve = Achievement,
		Event = 5,
		EventMission = Event,
		EVENT_QUEST = Event,
		GlobalEvent = Event,
	}

	public enum GuildMemberClass
	{
		Common = 1,
		Manager = 2,
		SubMaster = Manager,
		SubLeader = Manager,
		Master = 3,
		GuildMaster = Master,
		Leader = Master,
		/// <summary>
		/// Declared last but still valued 0; source order does not affect enum values.
		/// </summary>
		None = 0,
	}

	public enum UserClass
	{
		User_0 = 0,
		User_1 = 1,
		User_2 = 2,
	}

	public enum ReviewState
	{
		None = 0,
		ReviewStateNext = 1,
		ReviewStateOk = 2,
	}

	public enum CharacterBoardListType
	{
		Latest = 0,
		Recommend = 1,
	}

	public enum AccountType
	{
		AccountType_Local = 0,
	}

	public enum PelrilioMarket
	{
		Android = 0,
		iOS = 1,
		MyCard = 2,
	}

	public enum FriendState
	{
		FRIEND = 0,
		SEND_REQUEST = 1,
		RECV_REQUEST = 2,
	}
}
