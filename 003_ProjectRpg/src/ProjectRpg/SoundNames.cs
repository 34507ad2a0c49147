/*
 * Groups sound asset names. Nested Sfx and Bgm classes hold battle effects and background music,
 * and flat members below cover gacha, character management, items and UI. The nested members and
 * two of the top-level ones are static fields rather than const. Their values are read at run time
 * and any code can reassign them, whereas const values are copied into callers when they compile.
 */
namespace ProjectRpg
{
	public static class SoundNames
	{
		public static class Sfx
		{
			/// <summary>
			/// Static, non-readonly fields: a reassignment anywhere changes what every later reader
			/// gets.
			/// </summary>
			public static string CharacterDie = "SE_Battle_Character_Die";
			public static string CharacterHurtNormal = "Character_Hurt_Normal_1";
			public static string CharacterHurtCritical = "Character_Hurt_Critical";
			public static string CharacterHurtDodge = "SE_Battle_Character_Hurt_Dodge";
			public static string CharacterHurtShield = "SE_Battle_Character_Hurt_Shield";
			public static string CharacterAttackProjectile = "SE_Battle_Attack_Far";
			public static string CharacterAttackRun = "SE_Battle_Character_Attack_Run";
		}

		public static class Bgm
		{
			/// <summary>
			/// The value differs from the member name; the music asset is "VillageScene".
			/// </summary>
			public static string Village = "VillageScene";
			public static string WorldMap = "WorldMap";
			public static string SelectBattleCharacter = "SelectBattleCharacter";
			public static string Victory = "Victory";
			public static string Defeat = "Defeat";
		}

		/// <summary>
		/// Summon plays first, then one of the two result sounds depending on which constant the
		/// caller picks.
		/// </summary>
		public const string Summon = "SE_Gacha_Summon";
		public const string SummonCommonResult = "SE_Gacha_Result_Normal";
		public const string SummonSpecialResult = "SE_Gacha_Result_Great";

		public const string CharacterStrengthen = "SE_Chr_Management_Strengthen";
		public const string CharacterPassdown = "SE_Chr_Management_PassDown";
		public const string CharacterWaken = "SE_Chr_Management_Waken";
		public const string CharacterSkillUp = "SE_Chr_Management_Skill_Up";

		public const string ItemStrengthen = "SE_Common_Item_Strengthen";
		public const string ItemStrengthenFail = "SE_Common_Item_StrengthenFail";
		/// <summary>
		/// ItemEquip resolves to the "Get" asset string, not one named after equipping.
		/// </summary>
		public const string ItemEquip = "SE_Common_Item_Get";
		public const string ItemSell = "SE_Common_Item_Sell";
		public const string SetItemActiveEffect = "SE_Common_Equipment_Set";

		public const string HeroAltarFusion = "SE_HeroAltar_Fusion";
		public const string WorldSelect = "SE_Common_World_Select";
		public const string BattleStart = "SE_Common_Battle_Start";
		public const string Wish = "SE_WishSpring_Wish";
		public const string WishCount = "SE_WishSpring_Wish_Count";
		public const string WishResult = "SE_WishSpring_Wish_Result";
		public const string SummonedCreatureEvolve = "SE_PetTemple_SummonedCreatureEvolve";
		public const string RewardGet = "SE_Common_Reward_Get";
		public const string Friendship = "SE_Common_Friendship";
		/// <summary>
		/// Unlike its const neighbours, this is a static field, so it cannot appear in switch case
		/// labels or attribute arguments.
		/// </summary>
		public static string AttendanceCheck = "SE_Common_Attendance_Check";

		public const string BattleResultCount = "SE_Battle_Result_Popup_Count";
		public const string BattleResultCharLevelUp = "SE_Battle_Result_Popup_Cha_Level_up";

		/// <summary>
		/// Also a mutable static field, and its value carries no SE_ prefix, unlike the other
		/// effect strings here.
		/// </summary>
		public static string PlayerLevelUp = "PlayerLevelUp";
	}
}
