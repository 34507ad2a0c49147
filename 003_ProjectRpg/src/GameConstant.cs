/*
 * Gathers the game's shared constants and small lookups in one static class: Animator state and
 * parameter names with their hashes, icon and asset names, UI colors, file-name patterns for
 * imported models, and gameplay limits. Most members are consts or static readonly values fixed
 * when their type is initialized. The lookup methods are switches that map an index, rank or enum
 * to one of these values. For cases they do not list, they return 0, an empty string or a fallback
 * value. The only lazily filled state is PixelToWorldRatio, which reads Camera.main on first use
 * and caches the result.
 */
using UnityEngine;
using System;
using Protocol;

public static class GameConstant
{
    public static class SlotIcon
    {
        public const string DisableSlotIcon = "EmptyIcon";

        /// <summary>
        /// Ranks 1 through 5 map to the matching numbered strength icon. Any other rank, including
        /// 0 and MaxCharacterRank 6, yields an empty string rather than DisableSlotIcon, so callers
        /// must handle the empty name themselves.
        /// </summary>
        public static string GetRankSlotIcon(int rank)
        {
            switch (rank)
            {
                case 1:
                    return "Icon_Character_Strength_01";
                case 2:
                    return "Icon_Character_Strength_02";
                case 3:
                    return "Icon_Character_Strength_03";
                case 4:
                    return "Icon_Character_Strength_04";
                case 5:
                    return "Icon_Character_Strength_05";
                default:
                    return string.Empty;
            }
        }
    }

    public static class Motion
    {
        public const string Idle = "Idle";
        public const string Move = "Move";
        public const string Hurt = "Hurt";
        public const string Stun ="Stun";
        public const string Win = "Win";
        public const string Skill = "Skill";
        /// <summary>
        /// Motion names mostly repeat the State and Parameter names, but EventAction01 here is
        /// spelled with underscores. It therefore does not equal State.EventAction01 or
        /// Parameter.EventAction01, and the sets are not interchangeable.
        /// </summary>
        public const string EventAction01 = "Event_Action_01";
	}
    public const int MaxCharacterSkillCount = 5;
    public const int MaxArenaTicket = 10;
    public const int MaxCharacterRank = 6;
    public const int MaxSummonEvolutionLevel = 10;
    public const int MaxEquipmentStrengthenLevel = 15;
    public const int DefaultMaxGuildMemberCount = 20;
    public const int MaxGuildSkillLv = 10;
    /// <summary>
    /// Holds exactly three characters: a space, an apostrophe and a percent sign.
    /// </summary>
    public static readonly char[] InvaliedChars = { ' ', '\'', '%'};

    public class Layer
    {
        public const string Base = "Base";
    }

    public static class State
    {
        public const string Idle = "Idle";
        public const string Move = "Move";
        public const string Hurt = "Hurt";
        public const string Stun = "Stun";
        public const string Win = "Win";
        public const string Skill01 = "Skill01";
        public const string Skill02 = "Skill02";
        public const string Skill03 = "Skill03";
        public const string EventAction01 = "EventAction01";

        /// <summary>
        /// Each hash is computed once, when State is first initialized, so callers can compare ints
        /// instead of calling Animator.StringToHash every frame. A hash only matches a state whose
        /// name in the Animator controller is exactly the string above it.
        /// </summary>
        public static readonly int MoveHashID = Animator.StringToHash(Move);
        public static readonly int IdleHashID = Animator.StringToHash(Idle);
        public static readonly int HurtHashID = Animator.StringToHash(Hurt);
        public static readonly int StunHashID = Animator.StringToHash(Stun);
        public static readonly int WinHashID = Animator.StringToHash(Win);
        public static readonly int Skill01HashID = Animator.StringToHash(Skill01);
        public static readonly int Skill02HashID = Animator.StringToHash(Skill02);
        public static readonly int Skill03HashID = Animator.StringToHash(Skill03);
        public static readonly int EventAction01HashID = Animator.StringToHash(EventAction01);

        /// <summary>
        /// IncreaseAttribute is the only member. GetEventActionState and
        /// Parameter.GetEventActionAnimatorTrigger both map it to the EventAction01 hash of their
        /// own class.
        /// </summary>
        public enum EventActionType
        {
            IncreaseAttribute,
        }

        /// <summary>
        /// Any value other than IncreaseAttribute, such as one produced by casting an integer to
        /// the enum, returns 0.
        /// </summary>
        public static int GetEventActionState(EventActionType type)
        {
            switch (type)
            {
                case EventActionType.IncreaseAttribute:
                    return EventAction01HashID;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Marked Obsolete, so every call produces a compiler warning. It tests up to nine names
        /// with AnimatorStateInfo.IsName in a fixed order and returns the first match. It returns
        /// an empty string when the state carries none of these names.
        /// </summary>
        [Obsolete("느려요, Debug 용도로만 사용 하세요.")]
        public static string GetStateName(AnimatorStateInfo stateInfo)
        {
            if(stateInfo.IsName(GameConstant.State.Idle))
            	return GameConstant.State.Idle;

			if(stateInfo.IsName(GameConstant.State.Move))
				return GameConstant.State.Move;

			if(stateInfo.IsName(GameConstant.State.Hurt))
				return GameConstant.State.Hurt;

			if(stateInfo.IsName(GameConstant.State.Stun))
				return GameConstant.State.Stun;

			if(stateInfo.IsName(GameConstant.State.Win))
				return GameConstant.State.Win;

			if(stateInfo.IsName(GameConstant.State.Skill01))
				return GameConstant.State.Skill01;

			if(stateInfo.IsName(GameConstant.State.Skill02))
				return GameConstant.State.Skill02;

			if(stateInfo.IsName(GameConstant.State.Skill03))
				return GameConstant.State.Skill03;

			if(stateInfo.IsName(GameConstant.State.EventAction01))
				return GameConstant.State.EventAction01;

            return string.Empty;
        }
    }

    public static class Parameter
    {
		public const string Move = "Move";
        public const string Idle = "Idle";
        public const string Hurt = "Hurt";
        public const string Stun = "Stun";
        public const string Win = "Win";
        public const string Skill01 = "Skill01";
        public const string Skill02 = "Skill02";
        public const string Skill03 = "Skill03";
        public const string EventAction01 = "EventAction01";
        public const string ForceIdle = "ForceIdle";

        /// <summary>
        /// Equal strings hash equally, so Parameter.Skill01HashID has the same value as
        /// State.Skill01HashID. Parameter repeats all nine State names and adds ForceIdle.
        /// </summary>
        public static readonly int MoveHashID = Animator.StringToHash(Move);
        public static readonly int IdleHashID = Animator.StringToHash(Idle);
        public static readonly int HurtHashID = Animator.StringToHash(Hurt);
        public static readonly int StunHashID = Animator.StringToHash(Stun);
        public static readonly int WinHashID = Animator.StringToHash(Win);
        public static readonly int Skill01HashID = Animator.StringToHash(Skill01);
        public static readonly int Skill02HashID = Animator.StringToHash(Skill02);
        public static readonly int Skill03HashID = Animator.StringToHash(Skill03);
        public static readonly int EventAction01HashID = Animator.StringToHash(EventAction01);
        public static readonly int ForceIdleHashID = Animator.StringToHash(ForceIdle);

        /// <summary>
        /// Maps a zero-based slot index to a one-based trigger name: slot 0 to Skill01, 1 to
        /// Skill02, 2 to Skill03. Any other index, such as 3 or -1, returns 0.
        /// </summary>
        public static int GetSkillAnimatorTrigger(int slotIndex)
        {
            switch (slotIndex)
            {
                case 0:
                    return Skill01HashID;
                case 1:
                    return Skill02HashID;
                case 2:
                    return Skill03HashID;
            }

            return 0;
        }

        /// <summary>
        /// Mirrors State.GetEventActionState but returns the parameter hash. Since both hash the
        /// same string, the two results are equal.
        /// </summary>
        public static int GetEventActionAnimatorTrigger(State.EventActionType type)
        {
            switch (type)
            {
                case State.EventActionType.IncreaseAttribute:
                    return EventAction01HashID;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// GetEmblemColor indexes into this array, so the order here fixes which index gives which
    /// color: 0 is EmblemRed and 9 is EmblemBlack. GuildEmblemColor is a nested class with its own
    /// static initialization, which runs before its fields are first read. Declaring it further
    /// down therefore does not leave these entries unset.
    /// </summary>
    private static readonly Color32[] GuildEmblemColors =
    {
        GuildEmblemColor.EmblemRed,
        GuildEmblemColor.EmblemOrange,
        GuildEmblemColor.EmblemYellow,
        GuildEmblemColor.EmblemGreen,
        GuildEmblemColor.EmblemBlue,
        GuildEmblemColor.EmblemIndigo,
        GuildEmblemColor.EmblemViolet,
        GuildEmblemColor.EmblemWhite,
        GuildEmblemColor.EmblemGray,
        GuildEmblemColor.EmblemBlack,
    };

    /// <summary>
    /// An index at or beyond the ten entries, such as 10 or 42, is replaced by 0 and returns
    /// EmblemRed. The Color32 entry is converted to a float Color on return, with each channel
    /// divided by 255.
    /// </summary>
    public static Color GetEmblemColor(int colorIdx)
    {
        if (colorIdx >= GuildEmblemColors.Length)
            colorIdx = 0;
        return GuildEmblemColors[colorIdx];
    }

    public static class EquipmentSlotRarityColor
    {
        /// <summary>
        /// All six colors are fully opaque. s_normal is white and also serves as the fallback for
        /// unlisted rarities.
        /// </summary>
        private static readonly Color32 s_normal = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
        private static readonly Color32 s_magic = new Color32(0, 0xFF, 0, 0xFF);
        private static readonly Color32 s_rare = new Color32(0, 0xFF, 0xFF, 0xFF);
        private static readonly Color32 s_hero = new Color32(0xD2, 0x64, 0xFF, 0xFF);
        private static readonly Color32 s_legend = new Color32(0xFF, 0xA0, 0x50, 0xFF);
        private static readonly Color32 s_unique = new Color32(0x8C, 0x88, 0x58, 0xFF);

        /// <summary>
        /// isUnique takes precedence over rarity. For example, a Legend item flagged unique is
        /// drawn with s_unique, not s_legend.
        /// </summary>
        public static Color GetColor(RarityType type, bool isUnique)
        {
            if (isUnique)
                return s_unique;
            return GetColor(type);
        }

        /// <summary>
        /// Any RarityType not listed falls to default and is shown as s_normal, the same as Normal.
        /// </summary>
        public static Color GetColor(RarityType type)
        {
            switch (type)
            {
                case RarityType.Normal:
                    return s_normal;
                case RarityType.Magic:
                    return s_magic;
                case RarityType.Rare:
                    return s_rare;
                case RarityType.Hero:
                    return s_hero;
                case RarityType.Legend:
                    return s_legend;
                default:
                    return s_normal;
            }
        }
    }

    public static class ChatColor
    {
        /// <summary>
        /// Every chat color is opaque. SystemNotice and AdminNotice hold the same value, so the two
        /// cannot be told apart by color alone.
        /// </summary>
        public static Color32 GameNotice = new Color32(146, 208, 80, 255);
        public static Color32 GuildNotice = new Color32(0, 176, 240, 255);
        public static Color32 SystemNotice = new Color32(255, 255, 0, 255);
        public static Color32 AdminNotice = new Color32(255, 255, 0, 255);
        public static Color32 UserChat = new Color32(255, 255, 255, 255);
        public static Color32 GuildUserChat = new Color32(102, 255, 51, 255);
        public static Color32 SummonGameMessage = new Color32(0, 255, 50, 255);
        public static Color32 EvolutionGameMessage = new Color32(255, 60, 170, 255);
        public static Color32 SynthesisGameMessage = new Color32(255, 130, 0, 255);
        public static Color32 EquipStrengthenMessage = new Color32(0, 255, 255, 255);
        public static Color32 SecretDungeonGameMessage = new Color32(210, 90, 255, 255);
        public static Color32 TrialAllClearGameMessage = new Color32(64, 150, 255, 255);
    }

    public static class EquipmentStrengthenColor
    {
        public static Color32 Normal = new Color32(0, 255, 255, 255);

        /// <summary>
        /// Takes no input and returns Normal on every call.
        /// </summary>
        public static Color GetColor()
        {
            return Normal;
        }
    }

    public static class CharacterStrengthenColor
    {
        public static Color32 Normal = new Color32(0, 255, 255, 255);
        public static Color32 Max = new Color32(255, 200, 0, 255);

        public static Color GetColor(int strengthenLv, int rank)
        {
            // The test is equality, not >=. Level 4 at rank 4 gets Max, while level 3 at rank 4,
            // or a level above the rank, gets Normal.
            return (strengthenLv == rank) ? Max : Normal;
        }
    }

    /// <summary>
    /// Four levels, each a multiple of three and all below MaxEquipmentStrengthenLevel 15.
    /// </summary>
    public static readonly int[] EquipmentStrengthenLevelsForEnchantOption = { 3, 6, 9, 12 };

	public static class LeaderSkillIconColor
	{
		/// <summary>
		/// Color32 (125, 22, 22, 255) converts to a float Color of about (0.49, 0.086, 0.086, 1).
		/// EnableColor is plain white.
		/// </summary>
		public static Color DisableColor = new Color32 (125, 22, 22, 255);
		public static Color EnableColor = Color.white;
	}

    private static class GuildEmblemColor 
    {
        public static Color32 EmblemRed = new Color32(173, 0, 0, 255);
        public static Color32 EmblemOrange = new Color32(255, 150, 0, 255);
        public static Color32 EmblemYellow = new Color32(255, 255, 0, 255);
        public static Color32 EmblemGreen = new Color32(0, 170, 0, 255);
        public static Color32 EmblemBlue = new Color32(0, 107, 255, 255);
        public static Color32 EmblemIndigo = new Color32(70, 54, 255, 255);
        public static Color32 EmblemViolet = new Color32(125, 36, 173, 255);
        public static Color32 EmblemWhite = new Color32(255, 255, 255, 255);
        public static Color32 EmblemGray = new Color32(120, 120, 120, 255);
        public static Color32 EmblemBlack = new Color32(43, 43, 43, 255);
    }

    /// <summary>
    /// Read once, on the first access to this property, so a main camera must already exist by
    /// then. Other members do not trigger this read.
    /// With orthographicSize 5, aspect 16/9 and pixelWidth 1280 it is 5 * 1.778 * 2 / 1280 ≈
    /// 0.0139 world units per pixel. Later camera or resolution changes are not picked up.
    /// </summary>
    public static float PixelToWorldRatio
    {
        get
        {
            // A separate flag, not a zero check on the cached float, marks the value as read. The
            // ratio is therefore computed at most once even if it comes out as 0.
            if (!s_pixelToWorldRatioRead)
            {
                // orthographicSize is half the view height; multiplying by aspect gives half the
                // width, and doubling gives the full width in world units. Dividing by pixelWidth
                // gives world units per screen pixel.
                s_pixelToWorldRatio = Camera.main.orthographicSize * Camera.main.aspect * 2f / (float)Camera.main.pixelWidth;
                s_pixelToWorldRatioRead = true;
            }
            return s_pixelToWorldRatio;
        }
    }
    private static float s_pixelToWorldRatio;
    /// <summary>
    /// Set once the ratio is computed; nothing here clears it.
    /// </summary>
    private static bool s_pixelToWorldRatioRead;

    public static class GuildDungeonRankIcon
    {
        /// <summary>
        /// Ranks 1 to 3 get their own numbered icon. Every other value, including 0, negatives and
        /// 4 or above, shares the common rank icon.
        /// </summary>
        public static string GetRankIcon(int rank)
        {
            switch (rank)
            {
                case 1:
                    return "Icon_Common_GuildDungeon_GuildDungeonRank01";
                case 2:
                    return "Icon_Common_GuildDungeon_GuildDungeonRank02";
                case 3:
                    return "Icon_Common_GuildDungeon_GuildDungeonRank03";
                default:
                    return "Icon_Common_GuildDungeon_GuildDungeonCommonRank";
            }
        }
    }

    public static class GuildDungeonGradeColor
    {
        public static Color32 GradeS = new Color32(255, 239, 100, 255);
        public static Color32 GradeA = new Color32(255, 0x04, 0x04, 255);
        public static Color32 GradeB = new Color32(0, 215, 81, 255);
        public static Color32 GradeC = new Color32(0, 185, 254, 255);
        public static Color32 GradeD = new Color32(42, 82, 255, 255);
        public static Color32 GradeF = new Color32(168, 0, 255, 255);

        public static Color32 GetColor(GuildDungeonGradeID gradeID)
        {
            // GradeF is returned both for GradeF itself and for any grade the switch does not
            // list. An unknown grade therefore looks the same as GradeF.
            switch (gradeID)
            {
                case GuildDungeonGradeID.GradeS:
                    return GradeS;
                case GuildDungeonGradeID.GradeA:
                    return GradeA;
                case GuildDungeonGradeID.GradeB:
                    return GradeB;
                case GuildDungeonGradeID.GradeC:
                    return GradeC;
                case GuildDungeonGradeID.GradeD:
                    return GradeD;
                case GuildDungeonGradeID.GradeF:
                    return GradeF;
                default:
                    return GradeF;
            }
        }
    }

    public static class AssetBundle
	{
        public const int ManifestTimeoutSecond = 10;
		public const int TimeoutSecond = 30;
		/// <summary>
		/// LevelPath, ModelPath and LoadingImagePath end in an underscore and carry no extension,
		/// so they are not complete bundle names on their own. PreloadAssetBundleName already ends
		/// with the same .unity3d text as Extension.
		/// </summary>
		public const string LevelPath = "main_10_scene_";
        public const string ModelPath = "prefabs_model_model_";
        public const string LoadingImagePath = "main_40_data_4_ui_loadingimage_";
		public const string PreloadAssetBundleName = "prefabs_preload.unity3d";
		public const string Extension = ".unity3d";
	}
	public static class CharacterImporter
	{
		/// <summary>
		/// The two directory names start with a slash, while the postfixes and ModelExportPath do
		/// not.
		/// </summary>
		public const string MaterialDirectoryName = "/Materials";
		public const string TextureDirectoryName = "/Textures";
		public const string AwakenPostfix = "Awa";
		public const string CameraAnimationPostfix = "_Camera";
		public const string ModelExportPath = "1_Model";

		public const string ModelResourcePath = "Assets/Prefabs/Model";
	}
	/// <summary>
	/// None is 1, not 0, so it is a real bit that combines with the other elements, and a zero
	/// value matches no named member. AllElemental covers bits 0 to 5 (63), AllAwa covers bits 6
	/// and 7 (192), and All is 255, covering every defined bit.
	/// </summary>
	[Flags]
	public enum ElementalAwaFlag
	{
		None = 1 << 0,
		Fire = 1 << 1,
		Water = 1 << 2,
		Wind = 1 << 3,
		Light = 1 << 4,
		Dark = 1 << 5,

		NoAwa = 1 << 6,
		Awa = 1 << 7,

		AllElemental = None | Fire | Water | Wind | Light | Dark,
		AllAwa = NoAwa | Awa,
        All = AllElemental | AllAwa,
	}
	public static class Extention
	{
		/// <summary>
		/// Each extension appears twice, without and with a leading dot. Model uses upper-case FBX,
		/// so a case-sensitive comparison will not match a lower-case fbx file name.
		/// </summary>
		public const string Material = "mat";
		public const string Prefab = "prefab";
		public const string Model = "FBX";
		public const string AnimatorController = "controller";

		public const string DotMaterial = ".mat";
		public const string DotPrefab = ".prefab";
		public const string DotModel = ".FBX";
		public const string DotAnimatorController = ".controller";
	}

	public static class RegexPattern
	{
		/// <summary>
		/// Name matches a capitalized word, optionally followed by underscore-separated capitalized
		/// words or digit runs, such as Dark_Knight_02. ModelName then requires Model, an
		/// underscore, exactly two digits and such a name, such as Model_07_Golem, and captures the
		/// three parts as groups.
		/// </summary>
		private const string Name = @"([A-Z][a-z]*(?:_(?:[A-Z][a-z]*|\d+)+)*)";
		private const string ModelName = @"(Model)_(\d\d)_"+Name;
		private const string ElementalName = @"(None|Fire|Water|Wind|Light|Dark)";
		private const string TextureExtention = @"(.tga|.bmp|.jpg|.png)";

		/// <summary>
		/// These two directory patterns have no ^ or $ anchors, so they also match such a path
		/// inside a longer string.
		/// </summary>
		public const string ModelDirectory = "Assets/Main/40_Data/1_Model/" + ModelName;
		public const string ModelTextureDirectory = "Assets/Main/40_Data/1_Model/" + ModelName + "/Textures";

		/// <summary>
		/// For Model_07_Golem_Water_Awa, the greedy Name first takes Golem_Water_Awa. It then
		/// backtracks to Golem, so that the element group can match Water and the optional group
		/// can capture Awa. Without the _Awa suffix, that last group stays unmatched.
		/// </summary>
		public const string ModelPrefabName = "^" + ModelName + "_" + ElementalName + "(?:_(Awa))?$";
		public const string ModelFileName = "^" + ModelName + ".FBX$";
		public const string ModelAniClipFileName = "^" + ModelName + "@" + Name + "(.FBX)$";
		public const string ModelCameraAniClipFileName = "^" + ModelName + "@" + Name + "_Camera.FBX$";

		public const string ModelDefaultTextureName = "^" + ModelName + "_Default$";
		/// <summary>
		/// Accepts any of four texture extensions after the _Default suffix.
		/// ModelDefaultTextureName is the same pattern without an extension.
		/// </summary>
		public const string ModelDefaultTextureFileName = "^" + ModelName + "_Default" + TextureExtention+ "$";
	}
    public const float AttackDistance = 5f;
    public const string EventFunctionNamePreFix = "ClipEvent";
    public const string CharacterModelRootNode = "Bip001";
    public const string BackgroundExportPath = "Assets/Main/40_Data/2_Background/BattleGround/";
    public const string Bg_Sky_Name = "Sky";
    public const string Bg_Collider_Prefix = "Coll_";
    public const string Bg_Diffus_Postfix = "_Diff";
    public const string Bg_Trans_Postfix = "_Trans";
    public const string Bg_Trans_Cutout_Postfix = "_TransCutout";
    public const string Bg_Unlit_Postfix = "_Unlit";
    public const string Bg_Unlit_Trans_Postfix = "_UnlitTrans";
    public const string Bg_Unlit_Trans_Cutout_Postfix = "_UnlitTransCutout";
    public const string ProjectorCameraName = "ProjectorCamera";
    public const string BlobShadowName = "BlobShadow";
    public const int MaxFreeArenaTicket = 10;
    public const string DefaultProfileImage = "Icon_Common_Arena_EmptyUser";

    /// <summary>
    /// A 1280 by 720 reference size, which is a 16:9 ratio.
    /// </summary>
    public const float ScenarioReferenceWidth = 1280f;
    public const float ScenarioReferenceHeight = 720f;

    public const string BuildOptionAssetName = "BuildOption";

    public const string DontDestroyUIListName = "DontDestroyUIList";

    public const int MoonStonePieceIDStartNum = 200;
    public const int MoonStonePieceIDEndNum = 300;

    /// <summary>
    /// Fixes an order for the six listed equipment types, from Necklace at 0 to Shoes at 5. Any
    /// other EquipType returns 6, larger than every listed index.
    /// </summary>
    public static int GetEquipTypeOrderIndex(EquipType equipType)
    {
        switch (equipType)
        {
            case EquipType.Necklace:
                return 0;
            case EquipType.Helm:
                return 1;
            case EquipType.Armor:
                return 2;
            case EquipType.Weapon:
                return 3;
            case EquipType.Ring:
                return 4;
            case EquipType.Shoes:
                return 5;
        }

        return 6;
    }
}
