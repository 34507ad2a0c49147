/*
 * String constants that name sound-effect assets, plus a helper that picks the death effect for an
 * elemental type. Most constants hold a string equal to their own member name, so callers can
 * refer to assets without typing literals. A few members map to a different asset string, so the
 * member name alone does not always show which asset plays.
 */
using UnityEngine;

namespace ProjectRpg
{
	public static class SfxNames
	{
		/// <summary>
		/// One death effect per element, selected by GetCharacterDieSfxName below.
		/// </summary>
		public const string Sfx_Common_Die_Fire = "Sfx_Common_Die_Fire";
		public const string Sfx_Common_Die_Water = "Sfx_Common_Die_Water";
		public const string Sfx_Common_Die_Wind = "Sfx_Common_Die_Wind";
		public const string Sfx_Common_Die_Light = "Sfx_Common_Die_Light";
		public const string Sfx_Common_Die_Dark = "Sfx_Common_Die_Dark";

		/// <summary>
		/// Separate target sounds for normal enemies and bosses.
		/// </summary>
		public const string Sfx_Common_Target = "Sfx_Common_Target";
		public const string Sfx_Common_Target_Boss = "Sfx_Common_Target_Boss";

		public const string Sfx_Common_Order = "Sfx_Common_Order";

		public const string Etc_SfxSkillFireballHit = "Etc_SfxSkillFireballHit";
		/// <summary>
		/// Coin and cash drops each come as a base string and an _01 variant.
		/// </summary>
		public const string Sfx_Common_Etc_SfxDropCoin = "Sfx_Common_Etc_SfxDropCoin";
		public const string Sfx_Common_Etc_SfxDropCoin_01 = "Sfx_Common_Etc_SfxDropCoin_01";
		public const string Sfx_Common_Etc_SfxDropCash = "Sfx_Common_Etc_SfxDropCash";
		public const string Sfx_Common_Etc_SfxDropCash_01 = "Sfx_Common_Etc_SfxDropCash_01";
		public const string Sfx_Common_Etc_SfxDropDungeonAP = "Sfx_Common_Etc_SfxDropDungeonAP";

		public const string Sfx_Common_Heal = "Sfx_Common_Heal";
		public const string Sfx_Common_Resurrection = "Sfx_Common_Resurrection";

		/// <summary>
		/// Freeze has two entries: a one-shot action sound and a loop.
		/// </summary>
		public const string Sfx_Common_Debuff_Stun = "Sfx_Common_Debuff_Stun";
		public const string Sfx_Common_Debuff_Sleep = "Sfx_Common_Debuff_Sleep";
		public const string Sfx_Common_Debuff_Freeze_Action = "Sfx_Common_Debuff_Freeze_Action";
		public const string Sfx_Common_Debuff_Freeze_Loop = "Sfx_Common_Debuff_Freeze_Loop";

		/// <summary>
		/// Holds the same string as Sfx_Common_Ray_Ex, so both members resolve to one asset;
		/// editing one value does not change the other.
		/// </summary>
		public const string Sfx_Common_SkillCasting = "Sfx_Common_Ray_Ex";
		public const string Sfx_Common_FootDust = "Sfx_Common_FootDust";
		public const string Sfx_Common_Ray_Ex = "Sfx_Common_Ray_Ex";

		public const string Sfx_Common_Full_Cool_Time = "Sfx_Common_Full_Cool_Time";
		public const string Sfx_Common_Reset_Cool_Time = "Sfx_Common_Reset_Cool_Time";

		public const string Sfx_Common_RemoveDebuff = "Sfx_Common_RemoveDebuff";
		public const string Sfx_Common_Removebuff = "Sfx_Common_Removebuff";

		public const string Sfx_Common_BuffUnDamaged_Hurt = "Sfx_Common_BuffUnDamaged_Hurt";
		public const string Sfx_Common_Debuff_Bleeding = "Sfx_Common_Debuff_Bleeding";
		public const string Sfx_Common_BuffImmune_Hurt = "Sfx_Common_BuffImmune_Hurt";
		public const string Sfx_Common_DeBuffImmune_Hurt = "Sfx_Common_DeBuffImmune_Hurt";

		public const string Sfx_m_Treasurebox_action = "Sfx_m_Treasurebox_action";
		public const string Sfx_m_Treasurebox_idle = "Sfx_m_Treasurebox_idle";

		/// <summary>
		/// Each element's awaken sound comes as a pair: a one-shot string and a matching _Loop
		/// string.
		/// </summary>
		public const string Sfx_Ui_Character_Awaken_Dark = "Sfx_Ui_Character_Awaken_Dark";
		public const string Sfx_Ui_Character_Awaken_Dark_Loop = "Sfx_Ui_Character_Awaken_Dark_Loop";

		public const string Sfx_Ui_Character_Awaken_Light = "Sfx_Ui_Character_Awaken_Light";
		public const string Sfx_Ui_Character_Awaken_Light_Loop = "Sfx_Ui_Character_Awaken_Light_Loop";

		public const string Sfx_Ui_Character_Awaken_Fire = "Sfx_Ui_Character_Awaken_Fire";
		public const string Sfx_Ui_Character_Awaken_Fire_Loop = "Sfx_Ui_Character_Awaken_Fire_Loop";

		public const string Sfx_Ui_Character_Awaken_Water = "Sfx_Ui_Character_Awaken_Water";
		public const string Sfx_Ui_Character_Awaken_Water_Loop = "Sfx_Ui_Character_Awaken_Water_Loop";

		public const string Sfx_Ui_Character_Awaken_Wind = "Sfx_Ui_Character_Awaken_Wind";
		public const string Sfx_Ui_Character_Awaken_Wind_Loop = "Sfx_Ui_Character_Awaken_Wind_Loop";

		/// <summary>
		/// Two strengthen sets follow, each a one-shot plus a loop; the second set adds the _01
		/// suffix to both.
		/// </summary>
		public const string Sfx_Ui_Strengthen = "Sfx_Ui_Strengthen";
		public const string Sfx_Ui_Strengthen_Loop = "Sfx_Ui_Strengthen_Loop";

		public const string Sfx_Ui_Strengthen_01 = "Sfx_Ui_Strengthen_01";
		public const string Sfx_Ui_Strengthen_Loop_01 = "Sfx_Ui_Strengthen_Loop_01";

		public const string Sfx_Ui_Item_Strangethen = "Sfx_Ui_Item_Strangethen";

		/// <summary>
		/// These member names differ from their values: the common gacha plays the _01 summon asset
		/// and the special gacha plays the _02 one.
		/// </summary>
		public const string Sfx_Ui_CommonGacha = "Sfx_m_Summon_01";
		public const string Sfx_Ui_SpecialGacha = "Sfx_m_Summon_02";

		/// <summary>
		/// Maps each of the five listed ElementalType values to its Die constant. For example,
		/// ElementalType.Water yields "Sfx_Common_Die_Water".
		/// </summary>
		public static string GetCharacterDieSfxName(ElementalType type)
		{
			switch (type)
			{
				case ElementalType.Fire:
					return SfxNames.Sfx_Common_Die_Fire;
				case ElementalType.Water:
					return SfxNames.Sfx_Common_Die_Water;
				case ElementalType.Wind:
					return SfxNames.Sfx_Common_Die_Wind;
				case ElementalType.Light:
					return SfxNames.Sfx_Common_Die_Light;
				case ElementalType.Dark:
					return SfxNames.Sfx_Common_Die_Dark;
				// Any other value gives an empty string rather than an exception, so callers must
				// check the result before using it as an asset name.
				default:
					return string.Empty;
			}
		}
	}
}
