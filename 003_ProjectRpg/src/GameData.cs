using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if UNITY_EDITOR
#endif
using System.Linq;
using GameLogic;
using System;
using ProjectRpg;
using Protocol;

public class GameData : Singleton<GameData> {
	private class InitMethodInfo {
		public readonly string  Name;
		public InitMethod       Method;
		
		private readonly float  m_totalRate;
		private static float    s_totalRateSum;
		
		public InitMethodInfo(string name, float totalRate) {
			Name    = name;
			
			m_totalRate = totalRate;
			s_totalRateSum += totalRate;
		}
        public float TotalRate { get { return m_totalRate / s_totalRateSum; } }
	}
	private delegate void InitMethod();

	public float    InitRate    { get; private set; }
	public bool     InitDone    { get; private set; }

	public IEnumerator Initialize() {
		InitMethodInfo mainThreadInitMethodInfo_Start = new InitMethodInfo("Main", 1f);
		InitMethodInfo mainThreadInitMethodInfo_End = new InitMethodInfo("Extention", 0.5f);

		InitMethod[] subThreadInitMethods = new InitMethod[2];
		mainThreadInitMethodInfo_Start.Method += this.InitializeFloatConstantDatas;
        mainThreadInitMethodInfo_Start.Method += this.InitializeStringConstantDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeStringDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeSkillDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeUserLevelDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeSkillResourceDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeBuffItemDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeBuffDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeBuffGroupDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeBuffResourceDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeSkillLevelDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeCharacterRankDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeCharacterLevelDatas;
		mainThreadInitMethodInfo_Start.Method += this.InitializeCharacterDatas;
		int subThreadIndex = 0;
		subThreadInitMethods[subThreadIndex] += this.InitializeModelDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeModelResourceDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeCharacterCostDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeSummonedCreatureDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeSummonedCreatureEvolveDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeSummonedCreatureFeedDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeSummonedCreatureSkillDatas;
        
		subThreadInitMethods[subThreadIndex] += this.InitializeWorldDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeWorldRewardUIDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeDungeonDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeDungeonLevelDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeDungeonDescDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeSecretDungeonInfoDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeHeroPieceDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeRankGaps;
		subThreadInitMethods[subThreadIndex] += this.InitializeAwakenMaterialDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeAwakenDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeEquipmentDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeGenerateEquipmentDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeMainOptionDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeSetItemDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeStripCostDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeDailyRewardDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeNewUserDailyRewardDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeInviteRewardDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeDailyMissionDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeWeeklyMissionDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeAchievementDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeEventMissionDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeGuildMissionDatas;

		subThreadInitMethods[++subThreadIndex] += this.InitializeQuestDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeShopDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeShopProductDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeShopEventDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeGachaDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeMoonStoneDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeDungeonRewardDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeDeckDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeEnchantDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeEnchantOptionDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeArenaRivalDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeArenaBonusDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeArenaGradeDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeArenaGrade2Datas;
        subThreadInitMethods[subThreadIndex] += this.InitializeArenaGrade3Datas;
		subThreadInitMethods[subThreadIndex] += this.InitializeTrialFloorLevelDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeTrialArrangementDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeBuildingDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeTechniqueDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeTechniqueLevelDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeTownHallUpDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeAltarDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeTakeHeroTextDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeScenarioDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeContentTutorialDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeScenarioCutSceneDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeGoldenAddSlotCostDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeGuildEmblemBasics;
		subThreadInitMethods[subThreadIndex] += this.InitializeGuildEmblemPatterns;
        subThreadInitMethods[subThreadIndex] += this.InitializeWishSpringDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeGeneralSpringDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeHighclassSpringDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeCharacterSlotDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeCharacterStorageSlotDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeGameTipDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeHelpDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeServerBuffDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeWorldClearRewardDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeGuildLevelDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeGuildSkillDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeGuildSkillLevelDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeGuildAttendanceDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeGuildDungeonGradeDatas;
        subThreadInitMethods[subThreadIndex] += this.InitializeGuildDungeonDailyRewardDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeSeasonEventGoodsDatas;
		subThreadInitMethods[subThreadIndex] += this.InitializeSeasonEventRandomBoxDatas;


		mainThreadInitMethodInfo_End.Method += this.InitializeCharacterDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeCharacterCostDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeWorldDatasExtention;
		mainThreadInitMethodInfo_End.Method += this.InitializeDungeonDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeEquipmentDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeDailyMissionDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeTechniqueDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeTrialArrangementDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeContentTutorialDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeCharacterSlotDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeCharacterStorageSlotDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeAchievementDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeServerBuffDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeWorldClearRewardDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeGuildSkillLevelDatasExtension;
		mainThreadInitMethodInfo_End.Method += this.InitializeGuildDungeonDailyRewardDatasExtension;

		// 서브 스레드 초기화 함수는 하나의 스레드에서 모두 연속적으로 실행하도록...
		var threadList = new ThreadList();
		InitMethod[] calledSubThreadInitMethods = subThreadInitMethods;
		for(int i = 0; i < calledSubThreadInitMethods.Length; ++i) {
			InitMethod subThreadInitMethod = calledSubThreadInitMethods[i];
            threadList.AddAndStart(subThreadInitMethod.Invoke);
		}

		yield return null;
		yield return StartCoroutine(ProcessMainThread(mainThreadInitMethodInfo_Start));
		yield return StartCoroutine(threadList.WaitEnd());

		yield return StartCoroutine(ProcessMainThread(mainThreadInitMethodInfo_End));

		InitDone = true;
	}

	private IEnumerator ProcessMainThread(InitMethodInfo initMethod) {
		// 메인 스레드 init
		var delegates = initMethod.Method.GetInvocationList();
		float eachRate = initMethod.TotalRate / delegates.Length;
		foreach(var d in delegates) {
			d.DynamicInvoke();
			InitRate += eachRate;
			yield return null;
		}
	}

	// Achievement
	public AchievementData[] AchievementDataList { get { return AchievementDatas.ArrayDatas; } }

	// Alter
	public AltarData[] AltarDataList { get { return AltarDatas.ArrayDatas; } }

	// Arena Bonus
	public ArenaBonusData[] ArenaBonusDataList { get { return ArenaBonusDatas.ArrayDatas; } }
	
	// ArenaGrade2
	public ArenaGrade2Data[] ArenaGrade2DataList { get { return ArenaGrade2Datas.ArrayDatas; } }

	// ArenaGrade3
	public ArenaGrade3Data[] ArenaGrade3DataList { get { return ArenaGrade3Datas.ArrayDatas; } }

	// ArenaGrade
	public ArenaGradeData[] ArenaGradeDataList { get { return ArenaGradeDatas.ArrayDatas; } }

	// Arena Rival
	public ArenaRivalData[] ArenaRivalDataList { get { return ArenaRivalDatas.ArrayDatas; } }

	// Awaken
	public AwakenData[] AwakenDataList { get { return AwakenDatas.ArrayDatas; } }

	// Awaken Material
	public AwakenMaterialData[] AwakenMaterialDataList { get { return AwakenMaterialDatas.ArrayDatas; } }

	// Buff
	public BuffData[] BuffDataList { get { return BuffDatas.ArrayDatas; } }

	// Buff Group
	public BuffGroupData[] BuffGroupDataList { get { return BuffGroupDatas.ArrayDatas; } }

	// Buff Item
	public BuffItemData[] BuffItemDataList { get { return BuffItemDatas.ArrayDatas; } }

	// Buff Resource
	public BuffResourceData[] BuffResourceDataList { get { return BuffResourceDatas.ArrayDatas; } }

	// Building
	public BuildingData[] BuildingDataList { get { return BuildingDatas.ArrayDatas; } }

	// Character Cost
	public CharacterCostData[] CharacterCostDataList { get { return CharacterCostDatas.ArrayDatas; } }

	// Character
	public CharacterData[] CharacterDataList { get { return CharacterDatas.ArrayDatas; } }

	// Character Level
	public CharacterLevelData[] CharacterLevelDataList { get { return CharacterLevelDatas.ArrayDatas; } }

	// Character Rank
	public CharacterRankData[] CharacterRankDataList { get { return CharacterRankDatas.ArrayDatas; } }

    // Character Slot
    public CharacterSlotData[] CharacterSlotDataList { get { return CharacterSlotDatas.ArrayDatas; } }
    
    // Character Storage Slot
    public CharacterStorageSlotData[] CharacterStorageSlotDataList { get { return CharacterStorageSlotDatas.ArrayDatas; } }

    // Content Tutorial
    public ContentTutorialData[] ContentTutorialDataList { get { return ContentTutorialDatas.ArrayDatas; } }

	// Daily Mission
	public DailyMissionData[] DailyMissionDataList { get { return DailyMissionDatas.ArrayDatas; } }

	// Daily Reward
	public DailyRewardData[] DailyRewardDataList { get { return DailyRewardDatas.ArrayDatas; } }

	// Deck
	public DeckData[] DeckDataList { get { return DeckDatas.ArrayDatas; } }

	// Dungeon
	public DungeonData[] DungeonDataList { get { return DungeonDatas.ArrayDatas; } }

	// Dungeon Desc
	public DungeonDescData[] DungeonDescDataList { get { return DungeonDescDatas.ArrayDatas; } }

	// Dungeon Level
	public DungeonLevelData[] DungeonLevelDataList { get { return DungeonLevelDatas.ArrayDatas; } }

	// Dungeon Reward
	[SerializeField]
	public DungeonRewardData[] DungeonRewardDataList { get { return DungeonRewardDatas.ArrayDatas; } }

	// Enchant
	public EnchantData[] EnchantDataList { get { return EnchantDatas.ArrayDatas; } }

	// Enchant Option
	public EnchantOptionData[] EnchantOptionDataList { get { return EnchantOptionDatas.ArrayDatas; } }

	// Equipment
	public EquipmentData[] EquipmentDataList { get { return EquipmentDatas.ArrayDatas; } }

    // Event Mission
    public EventMissionData[] EventMissionDataList { get { return EventMissionDatas.ArrayDatas; } }

    // Float Constant
    public FloatConstantData[] FloatConstantDataList { get { return FloatConstantDatas.ArrayDatas; } }

	// Gacha
	public GachaData[] GachaDataList { get { return GachaDatas.ArrayDatas; } }

    // Game Tip
    public GameTipData[] GameTipDataList { get { return GameTipDatas.ArrayDatas; } }

    // GeneralSpring
    public GeneralSpringData[] GeneralSpringDataList { get { return GeneralSpringDatas.ArrayDatas; } }

    // Generate Equipment
    public GenerateEquipmentData[] GenerateEquipmentDataList { get { return GenerateEquipmentDatas.ArrayDatas; } }

	// Golden Add Slot Cost
	public GoldenAddSlotCostData[] GoldenAddSlotCostDataList { get { return GoldenAddSlotCostDatas.ArrayDatas; } }

    // Golden
    public GoldenData[] GoldenDataList { get { return GoldenDatas.ArrayDatas; } }

	// Golden Equipment
	public GoldenEquipmentData[] GoldenEquipmentDataList { get { return GoldenEquipmentDatas.ArrayDatas; } }

	// Guild Attendance
	public GuildAttendanceData[] GuildAttendanceDataList { get { return GuildAttendanceDatas.ArrayDatas; } }

    // Guild Dungeon Daily Reward
    public GuildDungeonDailyRewardData[] GuildDungeonDailyRewardDataList { get { return GuildDungeonDailyRewardDatas.ArrayDatas; } }

    // Guild Dungeon Grade
    public GuildDungeonGradeData[] GuildDungeonGradeDataList { get { return GuildDungeonGradeDatas.ArrayDatas; } }

	// Guild Emblem Basic
	public GuildEmblemBasic[] GuildEmblemBasicList { get { return GuildEmblemBasics.ArrayDatas; } }

	// Guild Emblem Pattern
	public GuildEmblemPattern[] GuildEmblemPatternList { get { return GuildEmblemPatterns.ArrayDatas; } }

	// Guild Level
	public GuildLevelData[] GuildLevelDataList { get { return GuildLevelDatas.ArrayDatas; } }

	// Guild Mission
	public GuildMissionData[] GuildMissionDataList { get { return GuildMissionDatas.ArrayDatas; } }

	// Guild Skill
	public GuildSkillData[] GuildSkillDataList { get { return GuildSkillDatas.ArrayDatas; } }

	// Guild Skill Level
	public GuildSkillLevelData[] GuildSkillLevelDataList { get { return GuildSkillLevelDatas.ArrayDatas; } }
	
	// Help
	public HelpData[] HelpDataList { get { return HelpDatas.ArrayDatas; } }

	// Hero Piece
	public HeroPieceData[] HeroPieceDataList { get { return HeroPieceDatas.ArrayDatas; } }
	
	// HighclassSpring
	public HighclassSpringData[] HighclassSpringDataList { get { return HighclassSpringDatas.ArrayDatas; } }

    public InviteRewardData[] InviteRewardDataList { get { return InviteRewardDatas.ArrayDatas; } }

    // Main Option
    public MainOptionData[] MainOptionDataList { get { return MainOptionDatas.ArrayDatas; } }
	
	// Model
	public ModelData[] ModelDataList { get { return ModelDatas.ArrayDatas; } }

	// Model Resource
	public ModelResourceData[] ModelResourceDataList { get { return ModelResourceDatas.ArrayDatas; } }

	// Moon Stone
	public MoonStoneData[] MoonStoneDataList { get { return MoonStoneDatas.ArrayDatas; } }

    // NewUserDailyReward
    public NewUserDailyRewardData[] NewUserDailyRewardDataList { get { return NewUserDailyRewardDatas.ArrayDatas; } }

	// Quest
	public QuestData[] QuestDataList { get { return QuestDatas.ArrayDatas; } }

	// Rank Gap
	public RankGap[] RankGapList { get { return RankGaps.ArrayDatas; } }

    // Scenario
    public ScenarioData[] ScenarioDataList { get { return ScenarioDatas.ArrayDatas; } }
	[SerializeField]
	public ScenarioCutSceneData[] ScenarioCutSceneList { get { return ScenarioCutSceneDatas.ArrayCutSceneDatas; } }

	// Season Event Goods
	public SeasonEventGoodsData[] SeasonEventGoodsDataList { get { return SeasonEventGoodsDatas.ArrayDatas; } }

	// Season Event Random Box
	public SeasonEventRandomBoxData[] SeasonEventRandomBoxDataList { get { return SeasonEventRandomBoxDatas.ArrayDatas; } }
	
	// Secret Dungeon Info
	public SecretDungeonInfoData[] SecretDungeonInfoDataList { get { return SecretDungeonInfoDatas.ArrayDatas; } }
	
	// ServerBuffData
	public ServerBuffData[] ServerBuffDataList { get { return ServerBuffDatas.ArrayDatas; } }

	// Set Item
	public SetItemData[] SetItemDataList { get { return SetItemDatas.ArrayDatas; } }

	// Shop
	public ShopData[] ShopDataList { get { return ShopDatas.ArrayDatas; } }

	// Shop Equipment
	public ShopEquipmentData[] ShopEquipmentDataList { get { return ShopEquipmentDatas.ArrayDatas; } }

	// Shop Event
	public ShopEventData[] ShopEventDataList { get { return ShopEventDatas.ArrayDatas; } }

	// Shop Product
	public ShopProductData[] ShopProductDataList { get { return ShopProductDatas.ArrayDatas; } }

    // Skill
    public SkillData[] SkillDataList { get { return SkillDatas.ArrayDatas; } }

	// Skill Level
	public SkillLevelData[] SkillLevelDataList { get { return SkillLevelDatas.ArrayDatas; } }

	// Skill Resource
	public SkillResourceData[] SkillResourceDataList { get { return SkillResourceDatas.ArrayDatas; } }

	// Special Gacha
	public SpecialGachaData[] SpecialGachaDataList { get { return SpecialGachaDatas.ArrayDatas; } }

	// String Constant
	public StringConstantData[] StringConstantDataList { get { return StringConstantDatas.ArrayDatas; } }

	// String
	public StringData[] StringDataList { get { return StringDatas.ArrayDatas; } }

	// Strip Cost
	public StripCostData[] StripCostDataList { get { return StripCostDatas.ArrayDatas; } }

	// Summoned Creature
	public SummonedCreatureData[] SummonedCreatureDataList { get { return SummonedCreatureDatas.ArrayDatas; } }
    
    // Summoned Creature Evolve
    public SummonedCreatureEvolveData[] SummonedCreatureEvolveDataList { get { return SummonedCreatureEvolveDatas.ArrayDatas; } }
    
    // Summoned Creature Feed
    public SummonedCreatureFeedData[] SummonedCreatureFeedDataList { get { return SummonedCreatureFeedDatas.ArrayDatas; } }

    // Summoned Creature Skill
    public SummonedCreatureSkillData[] SummonedCreatureSkillDataList { get { return SummonedCreatureSkillDatas.ArrayDatas; } }

	// System String
	public SystemStringData[] SystemStringDataList { get { return SystemStringDatas.ArrayDatas; } }

	// Take Hero Text
	public TakeHeroTextData[] TakeHeroTextDataList { get { return TakeHeroTextDatas.ArrayDatas; } }

	// Technique
	public TechniqueData[] TechniqueDataList { get { return TechniqueDatas.ArrayDatas; } }

	// Technique Level
	public TechniqueLevelData[] TechniqueLevelDataList { get { return TechniqueLevelDatas.ArrayDatas; } }

	// Town Hall Up
	public TownHallUpData[] TownHallUpDataList { get { return TownHallUpDatas.ArrayDatas; } }
	
	// Trial Arrangement
	public TrialArrangementData[] TrialArrangementDataList { get { return TrialArrangementDatas.ArrayDatas; } }
	
	// Trial Floor Level
	public TrialFloorLevelData[] TrialFloorLevelDataList { get { return TrialFloorLevelDatas.ArrayDatas; } }

	// User Level
	public UserLevelData[] UserLevelDataList { get { return UserLevelDatas.ArrayDatas; } }

	// Weekly Mission
	public WeeklyMissionData[] WeeklyMissionDataList { get { return WeeklyMissionDatas.ArrayDatas; } }

    // Winter Event Random Box
    public WinterEventRandomBoxData[] WinterEventRandomBoxDataList { get { return WinterEventRandomBoxDatas.ArrayDatas; } }

    // Wish Spring
    public WishSpringData[] WishSpringDataList { get { return WishSpringDatas.ArrayDatas; } }

    // World Clear Reward
    public WorldClearRewardData[] WorldClearRewardDataList { get { return WorldClearRewardDatas.ArrayDatas; } }

    // World
    public WorldData[] WorldDataList { get { return WorldDatas.ArrayDatas; } }

	// World Reward UI
	public WorldRewardUIData[] WorldRewardUIDataList { get { return WorldRewardUIDatas.ArrayDatas; } }

	[SerializeField] public AchievementDatas AchievementDatas;
	[SerializeField] public AltarDatas AltarDatas;
	[SerializeField] public ArenaBonusDatas ArenaBonusDatas;
	[SerializeField] public ArenaGrade2Datas ArenaGrade2Datas;
	[SerializeField] public ArenaGrade3Datas ArenaGrade3Datas;
	[SerializeField] public ArenaGradeDatas ArenaGradeDatas;
	[SerializeField] public ArenaRivalDatas ArenaRivalDatas;
	[SerializeField] public AwakenDatas AwakenDatas;
	[SerializeField] public AwakenMaterialDatas AwakenMaterialDatas;
	[SerializeField] public BuffDatas BuffDatas;
	[SerializeField] public BuffGroupDatas BuffGroupDatas;
	[SerializeField] public BuffItemDatas BuffItemDatas;
	[SerializeField] public BuffResourceDatas BuffResourceDatas;
	[SerializeField] public BuildingDatas BuildingDatas;
	[SerializeField] public CharacterCostDatas CharacterCostDatas;
	[SerializeField] public CharacterDatas CharacterDatas;
	[SerializeField] public CharacterLevelDatas CharacterLevelDatas;
	[SerializeField] public CharacterRankDatas CharacterRankDatas;
    [SerializeField] public CharacterSlotDatas CharacterSlotDatas;
    [SerializeField] public CharacterStorageSlotDatas CharacterStorageSlotDatas;
    [SerializeField] public ContentTutorialDatas ContentTutorialDatas;
	[SerializeField] public DailyMissionDatas DailyMissionDatas;
	[SerializeField] public DailyRewardDatas DailyRewardDatas;
	[SerializeField] public DeckDatas DeckDatas;
	[SerializeField] public DungeonDatas DungeonDatas;
	[SerializeField] public DungeonDescDatas DungeonDescDatas;
	[SerializeField] public DungeonLevelDatas DungeonLevelDatas;
	[SerializeField] public DungeonRewardDatas DungeonRewardDatas;
	[SerializeField] public EnchantDatas EnchantDatas;
	[SerializeField] public EnchantOptionDatas EnchantOptionDatas;
	[SerializeField] public EquipmentDatas EquipmentDatas;
    [SerializeField] public EventMissionDatas EventMissionDatas;
    [SerializeField] public FloatConstantDatas FloatConstantDatas;
	[SerializeField] public GachaDatas GachaDatas;
    [SerializeField] public GameTipDatas GameTipDatas;
    [SerializeField] public GeneralSpringDatas GeneralSpringDatas;
    [SerializeField] public GenerateEquipmentDatas GenerateEquipmentDatas;
	[SerializeField] public GoldenAddSlotCostDatas GoldenAddSlotCostDatas;
	[SerializeField] public GoldenDatas GoldenDatas;
	[SerializeField] public GoldenEquipmentDatas GoldenEquipmentDatas;
	[SerializeField] public GuildAttendanceDatas GuildAttendanceDatas;
    [SerializeField] public GuildDungeonDailyRewardDatas GuildDungeonDailyRewardDatas;
    [SerializeField] public GuildDungeonGradeDatas GuildDungeonGradeDatas;
    [SerializeField] public GuildEmblemBasics GuildEmblemBasics;
	[SerializeField] public GuildEmblemPatterns GuildEmblemPatterns;
	[SerializeField] public GuildLevelDatas GuildLevelDatas;
	[SerializeField] public GuildMissionDatas GuildMissionDatas;
	[SerializeField] public GuildSkillDatas GuildSkillDatas;
	[SerializeField] public GuildSkillLevelDatas GuildSkillLevelDatas;
	[SerializeField] public HelpDatas HelpDatas;
	[SerializeField] public HeroPieceDatas HeroPieceDatas;
	[SerializeField] public HighclassSpringDatas HighclassSpringDatas;
	[SerializeField] public InviteRewardDatas InviteRewardDatas;
	[SerializeField] public MainOptionDatas MainOptionDatas;
	[SerializeField] public ModelDatas ModelDatas;
	[SerializeField] public ModelResourceDatas ModelResourceDatas;
	[SerializeField] public MoonStoneDatas MoonStoneDatas;
    [SerializeField] public NewUserDailyRewardDatas NewUserDailyRewardDatas;
	[SerializeField] public QuestDatas QuestDatas;
	[SerializeField] public RankGaps RankGaps;
    [SerializeField] public ScenarioDatas ScenarioDatas;
    [SerializeField] public SkillDatas SkillDatas;
	[SerializeField] public ScenarioCutSceneDatas ScenarioCutSceneDatas;
	[SerializeField] public SeasonEventGoodsDatas SeasonEventGoodsDatas;
	[SerializeField] public SeasonEventRandomBoxDatas SeasonEventRandomBoxDatas;
	[SerializeField] public SecretDungeonInfoDatas SecretDungeonInfoDatas;
	[SerializeField] public ServerBuffDatas ServerBuffDatas;
	[SerializeField] public SetItemDatas SetItemDatas;
	[SerializeField] public ShopDatas ShopDatas;
	[SerializeField] public ShopEquipmentDatas ShopEquipmentDatas;
	[SerializeField] public ShopEventDatas ShopEventDatas;
	[SerializeField] public ShopProductDatas ShopProductDatas;
	[SerializeField] public SkillLevelDatas SkillLevelDatas;
	[SerializeField] public SkillResourceDatas SkillResourceDatas;
	[SerializeField] public SpecialGachaDatas SpecialGachaDatas;
	[SerializeField] public StringConstantDatas StringConstantDatas;
	[SerializeField] public StringDatas StringDatas;
	[SerializeField] public StripCostDatas StripCostDatas;
	[SerializeField] public SummonedCreatureDatas SummonedCreatureDatas;
    [SerializeField] public SummonedCreatureEvolveDatas SummonedCreatureEvolveDatas;
    [SerializeField] public SummonedCreatureFeedDatas SummonedCreatureFeedDatas;
    [SerializeField] public SummonedCreatureSkillDatas SummonedCreatureSkillDatas;
    [SerializeField] public SystemStringDatas SystemStringDatas;
	[SerializeField] public TakeHeroTextDatas TakeHeroTextDatas;
	[SerializeField] public TechniqueDatas TechniqueDatas;
	[SerializeField] public TechniqueLevelDatas TechniqueLevelDatas;
	[SerializeField] public TownHallUpDatas TownHallUpDatas;
	[SerializeField] public TrialArrangementDatas TrialArrangementDatas;
	[SerializeField] public TrialFloorLevelDatas TrialFloorLevelDatas;
	[SerializeField] public UserLevelDatas UserLevelDatas;
	[SerializeField] public WeeklyMissionDatas WeeklyMissionDatas;
    [SerializeField] public WinterEventRandomBoxDatas WinterEventRandomBoxDatas;
    [SerializeField] public WishSpringDatas WishSpringDatas;
    [SerializeField] public WorldClearRewardDatas WorldClearRewardDatas;
    [SerializeField] public WorldDatas WorldDatas;
	[SerializeField] public WorldRewardUIDatas WorldRewardUIDatas;

	private void InitializeAchievementDatas() {
		if(AchievementDatas != null) { AchievementDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found AchievementDatas (ScriptableObject).", true); }
	}
	private void InitializeAltarDatas() {
		if(AltarDatas != null) { AltarDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found AltarDatas (ScriptableObject).", true); }
	}
	private void InitializeArenaBonusDatas() {
		if(ArenaBonusDatas != null) { ArenaBonusDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ArenaBonusDatas (ScriptableObject).", true); }
	}
	private void InitializeArenaGrade2Datas() {
		if(ArenaGrade2Datas != null) { ArenaGrade2Datas.CreateData(); }
		else { DalnoTix.LogError("Not Found ArenaGrade2Datas (ScriptableObject).", true); }
	}
	private void InitializeArenaGrade3Datas() {
		if(ArenaGrade3Datas != null) { ArenaGrade3Datas.CreateData(); }
		else { DalnoTix.LogError("Not Found ArenaGrade3Datas (ScriptableObject).", true); }
	}
	private void InitializeArenaGradeDatas() {
		if(ArenaGradeDatas != null) { ArenaGradeDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ArenaGradeDatas (ScriptableObject).", true); }
	}
	private void InitializeArenaRivalDatas() {
		if(ArenaRivalDatas != null) { ArenaRivalDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ArenaRivalDatas (ScriptableObject).", true); }
	}
	private void InitializeAwakenDatas() {
		if(AwakenDatas != null) { AwakenDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found AwakenDatas (ScriptableObject).", true); }
	}
	private void InitializeAwakenMaterialDatas() {
		if(AwakenMaterialDatas != null) { AwakenMaterialDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found AwakenMaterialDatas (ScriptableObject).", true); }
	}
	private void InitializeBuffDatas() {
		if(BuffDatas != null) { BuffDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found BuffDatas (ScriptableObject).", true); }
	}
	private void InitializeBuffGroupDatas() {
		if(BuffGroupDatas != null) { BuffGroupDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found BuffGroupDatas (ScriptableObject).", true); }
	}
	private void InitializeBuffItemDatas() {
		if(BuffItemDatas != null) { BuffItemDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found BuffItemDatas (ScriptableObject).", true); }
	}
	private void InitializeBuffResourceDatas() {
		if(BuffResourceDatas != null) { BuffResourceDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found BuffResourceDatas (ScriptableObject).", true); }
	}
	private void InitializeBuildingDatas() {
		if(BuildingDatas != null) { BuildingDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found BuildingDatas (ScriptableObject).", true); }
	}
	private void InitializeCharacterCostDatas() {
		if(CharacterCostDatas != null) { CharacterCostDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found CharacterCostDatas (ScriptableObject).", true); }
	}
	private void InitializeCharacterDatas() {
		if(CharacterDatas != null) { CharacterDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found CharacterDatas (ScriptableObject).", true); }
	}
	private void InitializeCharacterLevelDatas() {
		if(CharacterLevelDatas != null) { CharacterLevelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found CharacterLevelDatas (ScriptableObject).", true); }
	}
	private void InitializeCharacterRankDatas() {
		if(CharacterRankDatas != null) { CharacterRankDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found CharacterRankDatas (ScriptableObject).", true); }
	}
	private void InitializeCharacterSlotDatas() {
		if(CharacterSlotDatas != null) { CharacterSlotDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found CharacterSlotDatas (ScriptableObject).", true); }
	}
	private void InitializeCharacterStorageSlotDatas() {
		if(CharacterStorageSlotDatas != null) { CharacterStorageSlotDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found CharacterStorageSlotDatas (ScriptableObject).", true); }
	}
	private void InitializeContentTutorialDatas() {
		if(ContentTutorialDatas != null) { ContentTutorialDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ContentTutorialDatas (ScriptableObject).", true); }
	}
	private void InitializeDailyMissionDatas() {
		if(DailyMissionDatas != null) { DailyMissionDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found DailyMissionDatas (ScriptableObject).", true); }
	}
	private void InitializeDailyRewardDatas() {
		if(DailyRewardDatas != null) { DailyRewardDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found DailyRewardDatas (ScriptableObject).", true); }
	}
	private void InitializeDeckDatas() {
		if(DeckDatas != null) { DeckDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found DeckDatas (ScriptableObject).", true); }
	}
	private void InitializeDungeonDatas() {
		if(DungeonDatas != null) { DungeonDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found DungeonDatas (ScriptableObject).", true); }
	}
	private void InitializeDungeonDescDatas() {
		if(DungeonDescDatas != null) { DungeonDescDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found DungeonDescDatas (ScriptableObject).", true); }
	}
	private void InitializeDungeonLevelDatas() {
		if(DungeonLevelDatas != null) { DungeonLevelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found DungeonLevelDatas (ScriptableObject).", true); }
	}
	private void InitializeDungeonRewardDatas() {
		if(DungeonRewardDatas != null) { DungeonRewardDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found DungeonRewardDatas (ScriptableObject).", true); }
	}
	private void InitializeEnchantDatas() {
		if(EnchantDatas != null) { EnchantDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found EnchantDatas (ScriptableObject).", true); }
	}
	private void InitializeEnchantOptionDatas() {
		if(EnchantOptionDatas != null) { EnchantOptionDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found EnchantOptionDatas (ScriptableObject).", true); }
	}
	private void InitializeEquipmentDatas() {
		if(EquipmentDatas != null) { EquipmentDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found EquipmentDatas (ScriptableObject).", true); }
	}
	private void InitializeEventMissionDatas() {
		if(EventMissionDatas != null) { EventMissionDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found EventMissionDatas (ScriptableObject).", true); }
	}
	private void InitializeFloatConstantDatas() {
		if(FloatConstantDatas != null) { FloatConstantDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found FloatConstantDatas (ScriptableObject).", true); }
	}
	private void InitializeGachaDatas() {
		if(GachaDatas != null) { GachaDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GachaDatas (ScriptableObject).", true); }
	}
	private void InitializeGameTipDatas() {
		if(GameTipDatas != null) { GameTipDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GameTipDatas (ScriptableObject).", true); }
	}
	private void InitializeGeneralSpringDatas() {
		if(GeneralSpringDatas != null) { GeneralSpringDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GeneralSpringDatas (ScriptableObject).", true); }
	}
	private void InitializeGenerateEquipmentDatas() {
		if(GenerateEquipmentDatas != null) { GenerateEquipmentDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GenerateEquipmentDatas (ScriptableObject).", true); }
	}
	private void InitializeGoldenAddSlotCostDatas() {
		if(GoldenAddSlotCostDatas != null) { GoldenAddSlotCostDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GoldenAddSlotCostDatas (ScriptableObject).", true); }
	}
	private void InitializeGoldenDatas() {
		if(GoldenDatas != null) { GoldenDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GoldenDatas (ScriptableObject).", true); }
	}
	private void InitializeGoldenEquipmentDatas() {
		if(GoldenEquipmentDatas != null) { GoldenEquipmentDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GoldenEquipmentDatas (ScriptableObject).", true); }
	}
	private void InitializeGuildAttendanceDatas() {
		if(GuildAttendanceDatas != null) { GuildAttendanceDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildAttendanceDatas (ScriptableObject).", true); }
	}
	private void InitializeGuildDungeonDailyRewardDatas() {
		if(GuildDungeonDailyRewardDatas != null) { GuildDungeonDailyRewardDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildDungeonDailyRewardDatas (ScriptableObject).", true); }
	}
	private void InitializeGuildDungeonGradeDatas() {
		if(GuildDungeonGradeDatas != null) { GuildDungeonGradeDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildDungeonGradeDatas (ScriptableObject).", true); }
	}
	private void InitializeGuildEmblemBasics() {
		if(GuildEmblemBasics != null) { GuildEmblemBasics.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildEmblemBasics (ScriptableObject).", true); }
	}
	private void InitializeGuildEmblemPatterns() {
		if(GuildEmblemPatterns != null) { GuildEmblemPatterns.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildEmblemPatterns (ScriptableObject).", true); }
	}
	private void InitializeGuildLevelDatas() {
		if(GuildLevelDatas != null) { GuildLevelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildLevelDatas (ScriptableObject).", true); }
	}
	private void InitializeGuildMissionDatas() {
		if(GuildMissionDatas != null) { GuildMissionDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildMissionDatas (ScriptableObject).", true); }
	}
	private void InitializeGuildSkillDatas() {
		if(GuildSkillDatas != null) { GuildSkillDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildSkillDatas (ScriptableObject).", true); }
	}
	private void InitializeGuildSkillLevelDatas() {
		if(GuildSkillLevelDatas != null) { GuildSkillLevelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found GuildSkillLevelDatas (ScriptableObject).", true); }
	}
	private void InitializeHelpDatas() {
		if(HelpDatas != null) { HelpDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found HelpDatas (ScriptableObject).", true); }
	}
	private void InitializeHeroPieceDatas() {
		if(HeroPieceDatas != null) { HeroPieceDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found HeroPieceDatas (ScriptableObject).", true); }
	}
	private void InitializeHighclassSpringDatas() {
		if(HighclassSpringDatas != null) { HighclassSpringDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found HighclassSpringDatas (ScriptableObject).", true); }
	}
	private void InitializeInviteRewardDatas() {
		if(InviteRewardDatas != null) { InviteRewardDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found InviteRewardDatas (ScriptableObject).", true); }
	}
	private void InitializeMainOptionDatas() {
		if(MainOptionDatas != null) { MainOptionDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found MainOptionDatas (ScriptableObject).", true); }
	}
	private void InitializeModelDatas() {
		if(ModelDatas != null) { ModelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ModelDatas (ScriptableObject).", true); }
	}
	private void InitializeModelResourceDatas() {
		if(ModelResourceDatas != null) { ModelResourceDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ModelResourceDatas (ScriptableObject).", true); }
	}
	private void InitializeMoonStoneDatas() {
		if(MoonStoneDatas != null) { MoonStoneDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found MoonStoneDatas (ScriptableObject).", true); }
	}
	private void InitializeNewUserDailyRewardDatas() {
		if(NewUserDailyRewardDatas != null) { NewUserDailyRewardDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found NewUserDailyRewardDatas (ScriptableObject).", true); }
	}
	private void InitializeQuestDatas() {
		if(QuestDatas != null) { QuestDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found QuestDatas (ScriptableObject).", true); }
	}
	private void InitializeRankGaps() {
		if(RankGaps != null) { RankGaps.CreateData(); }
		else { DalnoTix.LogError("Not Found RankGaps (ScriptableObject).", true); }
	}
	private void InitializeScenarioDatas() {
		if(ScenarioDatas != null) { ScenarioDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ScenarioDatas (ScriptableObject).", true); }
	}
	private void InitializeScenarioCutSceneDatas() {
		if(ScenarioCutSceneDatas != null) { ScenarioCutSceneDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ScenarioCutSceneDatas (ScriptableObject).", true); }
	}
	private void InitializeSeasonEventGoodsDatas() {
		if(SeasonEventGoodsDatas != null) { SeasonEventGoodsDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SeasonEventGoodsDatas (ScriptableObject).", true); }
	}
	private void InitializeSeasonEventRandomBoxDatas() {
		if(SeasonEventRandomBoxDatas != null) { SeasonEventRandomBoxDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SeasonEventRandomBoxDatas (ScriptableObject).", true); }
	}
	private void InitializeSecretDungeonInfoDatas() {
		if(SecretDungeonInfoDatas != null) { SecretDungeonInfoDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SecretDungeonInfoDatas (ScriptableObject).", true); }
	}
	private void InitializeServerBuffDatas() {
		if(ServerBuffDatas != null) { ServerBuffDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ServerBuffDatas (ScriptableObject).", true); }
	}
	private void InitializeSetItemDatas() {
		if(SetItemDatas != null) { SetItemDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SetItemDatas (ScriptableObject).", true); }
	}
	private void InitializeShopDatas() {
		if(ShopDatas != null) { ShopDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ShopDatas (ScriptableObject).", true); }
	}
	private void InitializeShopEquipmentDatas() {
		if(ShopEquipmentDatas != null) { ShopEquipmentDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ShopEquipmentDatas (ScriptableObject).", true); }
	}
	private void InitializeShopEventDatas() {
		if(ShopEventDatas != null) { ShopEventDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ShopEventDatas (ScriptableObject).", true); }
	}
	private void InitializeShopProductDatas() {
		if(ShopProductDatas != null) { ShopProductDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found ShopProductDatas (ScriptableObject).", true); }
	}
	private void InitializeSkillDatas() {
		if(SkillDatas != null) { SkillDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SkillDatas (ScriptableObject).", true); }
	}
	private void InitializeSkillLevelDatas() {
		if(SkillLevelDatas != null) { SkillLevelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SkillLevelDatas (ScriptableObject).", true); }
	}
	private void InitializeSkillResourceDatas() {
		if(SkillResourceDatas != null) { SkillResourceDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SkillResourceDatas (ScriptableObject).", true); }
	}
	private void InitializeSpecialGachaDatas() {
		if(SpecialGachaDatas != null) { SpecialGachaDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SpecialGachaDatas (ScriptableObject).", true); }
	}
	private void InitializeStringConstantDatas() {
		if(StringConstantDatas != null) { StringConstantDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found StringConstantDatas (ScriptableObject).", true); }
	}
	private void InitializeStringDatas() {
		if(StringDatas != null) { StringDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found StringDatas (ScriptableObject).", true); }
	}
	private void InitializeStripCostDatas() {
		if(StripCostDatas != null) { StripCostDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found StripCostDatas (ScriptableObject).", true); }
	}
	private void InitializeSummonedCreatureDatas() {
		if(SummonedCreatureDatas != null) { SummonedCreatureDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SummonedCreatureDatas (ScriptableObject).", true); }
	}
	private void InitializeSummonedCreatureEvolveDatas() {
		if(SummonedCreatureEvolveDatas != null) { SummonedCreatureEvolveDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SummonedCreatureEvolveDatas (ScriptableObject).", true); }
	}
	private void InitializeSummonedCreatureFeedDatas() {
		if(SummonedCreatureFeedDatas != null) { SummonedCreatureFeedDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SummonedCreatureFeedDatas (ScriptableObject).", true); }
	}
	private void InitializeSummonedCreatureSkillDatas() {
		if(SummonedCreatureSkillDatas != null) { SummonedCreatureSkillDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SummonedCreatureSkillDatas (ScriptableObject).", true); }
	}
	private void InitializeSystemStringDatas() {
		if(SystemStringDatas != null) { SystemStringDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found SystemStringDatas (ScriptableObject).", true); }
	}
	private void InitializeTakeHeroTextDatas() {
		if(TakeHeroTextDatas != null) { TakeHeroTextDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found TakeHeroTextDatas (ScriptableObject).", true); }
	}
	private void InitializeTechniqueDatas() {
		if(TechniqueDatas != null) { TechniqueDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found TechniqueDatas (ScriptableObject).", true); }
	}
	private void InitializeTechniqueLevelDatas() {
		if(TechniqueLevelDatas != null) { TechniqueLevelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found TechniqueLevelDatas (ScriptableObject).", true); }
	}
	private void InitializeTownHallUpDatas() {
		if(TownHallUpDatas != null) { TownHallUpDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found TownHallUpDatas (ScriptableObject).", true); }
	}
	private void InitializeTrialArrangementDatas() {
		if(TrialArrangementDatas != null) { TrialArrangementDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found TrialArrangementDatas (ScriptableObject).", true); }
	}
	private void InitializeTrialFloorLevelDatas() {
		if(TrialFloorLevelDatas != null) { TrialFloorLevelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found TrialFloorLevelDatas (ScriptableObject).", true); }
	}
	private void InitializeUserLevelDatas() {
		if(UserLevelDatas != null) { UserLevelDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found UserLevelDatas (ScriptableObject).", true); }
	}
	private void InitializeWeeklyMissionDatas() {
		if(WeeklyMissionDatas != null) { WeeklyMissionDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found WeeklyMissionDatas (ScriptableObject).", true); }
	}
	private void InitializeWinterEventRandomBoxDatas() {
		if(WinterEventRandomBoxDatas != null) { WinterEventRandomBoxDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found WinterEventRandomBoxDatas (ScriptableObject).", true); }
	}
	private void InitializeWishSpringDatas() {
		if(WishSpringDatas != null) { WishSpringDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found WishSpringDatas (ScriptableObject).", true); }
	}
	private void InitializeWorldClearRewardDatas() {
		if(WorldClearRewardDatas != null) { WorldClearRewardDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found WorldClearRewardDatas (ScriptableObject).", true); }
	}
	private void InitializeWorldDatas() {
		if(WorldDatas != null) { WorldDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found WorldDatas (ScriptableObject).", true); }
	}
	private void InitializeWorldRewardUIDatas() {
		if(WorldRewardUIDatas != null) { WorldRewardUIDatas.CreateData(); }
		else { DalnoTix.LogError("Not Found WorldRewardUIDatas (ScriptableObject).", true); }
	}


	Dictionary<int, List<AchievementID>> m_achievementGroupDictionary;

	public Dictionary<int, List<AchievementID>> GetAcievementGroupDictionary() { return m_achievementGroupDictionary; }

	public AchievementID GetNextAchievementIDInGroup(AchievementID achievementId) {
		var nextAchievementId = AchievementID.None;
		AchievementData data = GetAchievementData(achievementId);
		if(data == null) {
			return nextAchievementId;
		}
		List<AchievementID> achievementIdList;
		if(m_achievementGroupDictionary.TryGetValue(data.AchievementGroupID, out achievementIdList)) {
			bool findIndex = false;
			foreach(AchievementID id in achievementIdList) {
				if(findIndex) {
					return id;
				}
				else if(id == achievementId) {
					findIndex = true;
				}
			}
		}
		return nextAchievementId;
	}
		
	public AchievementID GetPrevAchievementIDInGroup(AchievementID achievementId) {
		var nextAchievementId = AchievementID.None;
		AchievementData data = GetAchievementData(achievementId);
		if(data == null) {
			return nextAchievementId;
		}
		List<AchievementID> achievementIdList;
		if(m_achievementGroupDictionary.TryGetValue(data.AchievementGroupID, out achievementIdList)) {
			for(int i = 0; i < achievementIdList.Count; ++i) {
				AchievementID id = achievementIdList[i];
				if(id == achievementId) {
					if(i != 0) {
						return achievementIdList[i-1];
					}
				}
			}
		}
		return nextAchievementId;
	}
		
	public AchievementID GetFirstAchivementIdInGroup(int groupId) {
		var firstAchievemntId = AchievementID.None;
		List<AchievementID> achievementIdList;
		if(m_achievementGroupDictionary.TryGetValue(groupId, out achievementIdList)) {
			if(achievementIdList.Count > 0) {
				return achievementIdList[0];
			}
		}
		return firstAchievemntId;
	}

	private void InitializeAchievementDatasExtension() {
		m_achievementGroupDictionary = new Dictionary<int, List<AchievementID>>();
		foreach(AchievementData data in AchievementDataList) {
			int groupId = data.AchievementGroupID;
			if(groupId == 0) {
				continue;
			}
			if(m_achievementGroupDictionary.ContainsKey(groupId)) {
				m_achievementGroupDictionary[groupId].Add(data.ID);
			}
			else {
				m_achievementGroupDictionary.Add(groupId, new List<AchievementID> { data.ID });
			}
		}
	}

	List<List<CharacterCostData>> m_characterCostDataListList;

	public CharacterCostData GetCharacterCostData(int targetRank, int victimRank)
	{
		int targetRankIdx = targetRank-1;
		if(targetRankIdx < 0 || targetRankIdx >= 6) {
			return null;
		}
		int victimRankIdx = victimRank-1;
		if(victimRankIdx < 0 || victimRankIdx >= 6) {
			return null;
		}
		return m_characterCostDataListList[targetRankIdx][victimRankIdx];
	}

	public int GetCharacterPassDownCost(int targetRank, int victimRank) {
		CharacterCostData costData = GetCharacterCostData(targetRank, victimRank);
		if(costData == null) {
			return 0;
		}
		return costData.LearnCost;
	}

	public int GetCharacterStrengthenCost(int targetRank, int victimRank) {
		CharacterCostData costData = GetCharacterCostData(targetRank, victimRank);
		if(costData == null) {
			return 0;
		}
		return costData.ChrEnchantCost;
	}

	public int GetCharacterEvolutionCost(int targetRank, int victimRank) {
		CharacterCostData costData = GetCharacterCostData(targetRank, victimRank);
		if(costData == null) {
			return 0;
		}
		return costData.EvolutionCost;
	}

	private void InitializeCharacterCostDatasExtension() {
		m_characterCostDataListList = new List<List<CharacterCostData>>(6);
		for(int i = 1; i <= 6; ++i) {
			var costList = new List<CharacterCostData>(6);
			for(int j = 1; j <= 6; ++j) {
				costList.Add(null);
			}
			m_characterCostDataListList.Add(costList);
		}

		foreach(CharacterCostData costData in CharacterCostDataList) {
			if(costData.ID == 0) {
				continue;
			}
			int takeRankIdx = costData.TakeChrRank - 1;
			if(takeRankIdx < 0 || takeRankIdx >= 6) {
				DalnoTix.LogError("error InitializeCharacterCostDatasExtension : invalid TakeChrRank : " + costData.TakeChrRank, true);
				continue;
			}
			int giveRankIdx = costData.GiveChrRank - 1;
			if(giveRankIdx < 0 || giveRankIdx >= 6) {
				DalnoTix.LogError("error InitializeCharacterCostDatasExtension : invalid GiveChrRank : " + costData.GiveChrRank, true);
				continue;
			}
			m_characterCostDataListList[takeRankIdx][giveRankIdx] = costData;
		}
	}

	// Character
	readonly Dictionary<ElementalType, List<CharacterData>> m_characterDataDictinary = new Dictionary<ElementalType, List<CharacterData>>();

	public int TotalPlayableCharCount { get; private set; }

	public List<CharacterData> GetCharacterDatasbyElementalType(ElementalType type) {
		List<CharacterData> dataList;
		m_characterDataDictinary.TryGetValue(type, out dataList);
		return dataList;
	}

	public CharacterData GetCharacterDataChangedElemantal(ChrID chrID, ElementalType type) {
		CharacterData chrData = GetCharacterData(chrID);
		if(chrData == null || !chrData.IsCollectible) {
			return null;
		}
		ModelData modelData = GetModelData(chrData.ModelDataID);
		if(modelData == null) {
			return null;
		}
		ModelData elementalModelData = ModelDataList.FirstOrDefault(data => data.FamilyID == modelData.FamilyID && data.Elemental == type && modelData.IsAwaken == data.IsAwaken);
		if(elementalModelData == null) {
			return null;
		}
		return CharacterDataList.FirstOrDefault(data => data.IsCollectible && data.ModelDataID == elementalModelData.ID);
	}

	public ModelData GetCharacterModelData(ChrID chrID) {
		return GetCharacterModelData(GetCharacterData(chrID));
	}

	public ModelData GetCharacterModelData(CharacterData chrData) {
		if(chrData == null) {
			return null;
		}
		return GetModelData(chrData.ModelDataID);
	}

	public ElementalType GetCharacterElementalType(ChrID chrID) {
		return GetCharacterElementalType(GetCharacterData(chrID));
	}

	public ElementalType GetCharacterElementalType(CharacterData chrData) {
		ModelData modelData = GetCharacterModelData(chrData);
		if(modelData == null) {
			return ElementalType.None;
		}
		return modelData.Elemental;
	}

	private void InitializeCharacterDatasExtension() {
		TotalPlayableCharCount = 0;
		var awakenableList = new List<CharacterData>();
		foreach(CharacterData data in CharacterDataList) {
			if(!IsAwaken(data) && data.AwakenChr != ChrID.None) {
				awakenableList.Add(data);
			}
		}

		foreach(CharacterData data in CharacterDataList) {
			MakeCharacterDictionaryByType(data);
			if(!IsAwaken(data)) {
				continue;
			}
			data.OriginChr = ChrID.None;
			foreach(CharacterData originData in awakenableList) {
				if(originData.AwakenChr == data.ID) {
					data.OriginChr = originData.ID;
					break;
				}
			}
			if(data.OriginChr == ChrID.None && data.IsPlayable) {
				DalnoTix.LogError("Not found Origin Character for [" + data.ID + "]", true);
			}
		}
		AlignCharacterDictionary();
	}

	private void MakeCharacterDictionaryByType(CharacterData data) {
		if(!data.IsCollectible) {
			return;
		}
		ModelData modelData = GetModelData(data.ModelDataID);
		if(modelData == null) {
			return;
		}
		if(m_characterDataDictinary.ContainsKey(modelData.Elemental)) {
			m_characterDataDictinary[modelData.Elemental].Add(data);
		}
		else {
			m_characterDataDictinary.Add(modelData.Elemental, new List<CharacterData>());
			m_characterDataDictinary[modelData.Elemental].Add(data);
		}
		TotalPlayableCharCount++;
	}

	private void AlignCharacterDictionary() {
		foreach(List<CharacterData> dataList in m_characterDataDictinary.Values) {
			dataList.Sort(CompareCharacterData);
		}
	}

	private int CompareCharacterData(CharacterData data1, CharacterData data2) {
		if(data1 == null || data2 == null) {
			return data2 == null ? 1 : -1;
		}
		int result = CompareBool(IsAwaken(data1), IsAwaken(data2));
		if(result == 0) {
			result = CompareInt(data1.BirthRank, data2.BirthRank);
			if(result == 0) {
				result = CompareInt((int)data1.ID, (int)data2.ID);
			}
		}
		return result;
	}

	private int CompareInt(int item1, int item2) {
		if(item1 == item2) {
			return 0;
		}
		return item1 > item2 ? 1 : -1;
	}

	private int CompareBool(bool item1, bool item2) {
		if(item1 == item2) {
			return 0;
		}
		return item1 ? 1 : -1;
	}

	// Character Level
	public int GetNeedExpOfCharacterLevel(int level, int rank) {
		CharacterLevelData data = GetCharacterLevelData((CharacterLevelID)level);
		if(data == null) {
			DalnoTix.LogError("failed get need exp of character level : invalid level(" + level + ")", true);
			return 0;
		}
		switch(rank) {
			case 1: return data.NeedExpRank01;
			case 2: return data.NeedExpRank02;
			case 3: return data.NeedExpRank03;
			case 4: return data.NeedExpRank04;
			case 5: return data.NeedExpRank05;
			case 6: return data.NeedExpRank06;
			default:
				DalnoTix.LogError("failed get need exp of character level : invalid rank(" + rank + ")", true);
				return 0;
		}
	}

	public int GainExpOfCharacter(int prevLevel, int prevExp, int newLevel, int newExp, int rank) {
		int gainExp = 0;
		if(prevLevel == newLevel) {
			gainExp = newExp - prevExp;
		}
		else {
			gainExp += GetNeedExpOfCharacterLevel(prevLevel, rank) - prevExp;
			for(int level = prevLevel + 1; level < newLevel; ++level) {
				gainExp += GetNeedExpOfCharacterLevel(level, rank);
			}
			gainExp += newExp;
		}
		return gainExp;
	}

	public int GetPassDownExpOfVictim(CharacterData victimCharacterData, int level, int rank, ElementalType targetElemental) {
		CharacterLevelData data = GetCharacterLevelData((CharacterLevelID)level);
		if(data == null) {
			DalnoTix.LogError("failed get pass down exp of victim : invalid level(" + level + ")", true);
			return 0;
		}
		int learnExp = 0;
		switch(rank) {
			case 1: learnExp = data.LearnExpRank01; break;
			case 2: learnExp = data.LearnExpRank02; break;
			case 3: learnExp = data.LearnExpRank03; break;
			case 4: learnExp = data.LearnExpRank04; break;
			case 5: learnExp = data.LearnExpRank05; break;
			case 6: learnExp = data.LearnExpRank06; break;
			default:
				DalnoTix.LogError("failed get pass down exp of victim : invalid rank(" + rank + ")", true);
				return 0;
		}

		if(victimCharacterData != null) {
			switch(victimCharacterData.MaterialCharacterEffectType) {
				case MaterialCharacterEffectType.ExpUp:
					return (int)((learnExp + victimCharacterData.MaterialCharacterEffectValue) * (0.02f * (level * level) + 1.02f));
				case MaterialCharacterEffectType.ElementalExpUp: {
					int exp = (int)((learnExp + victimCharacterData.MaterialCharacterEffectValue) * (0.02f * (level * level) + 1.02f));
					float elementalRate = GetConstantValue(FloatConstantID.ElementalExpUpConstant);
					return targetElemental == GetCharacterElementalType(victimCharacterData) ? (int)(exp * elementalRate) : exp;
				}
			}
		}
		return learnExp;
	}

	// Character Slot
	public int MaxCharacterSlotCount { get; private set; }

	public CharacterSlotData GetCharacterSlotDataBySlotNum(int slotNum) {
		foreach(CharacterSlotData data in CharacterSlotDataList) {
			if(data.SlotNum == slotNum) {
				return data;
			}
		}
		return null;
	}

	public CharacterSlotData GetNextCharacterSlotDataBySlotNum(int slotNum) {
		foreach(CharacterSlotData data in CharacterSlotDataList) {
			if(slotNum < data.SlotNum) {
				return data;
			}
		}
		return null;
	}

	private void InitializeCharacterSlotDatasExtension() {
		MaxCharacterSlotCount = 0;
		foreach(CharacterSlotData data in CharacterSlotDataList) {
			if(MaxCharacterSlotCount < data.SlotNum) {
				MaxCharacterSlotCount = data.SlotNum;
			}
		}
	}

	// Character Storage Slot
	public int MaxCharacterStorageSlotCount { get; private set; }

	public CharacterStorageSlotData GetCharacterStorageSlotDataBySlotNum(int slotNum) {
		foreach(CharacterStorageSlotData data in CharacterStorageSlotDataList) {
			if(data.SlotNum == slotNum) {
				return data;
			}
		}
		return null;
	}

	public CharacterStorageSlotData GetNextCharacterStorageSlotDataBySlotNum(int slotNum) {
		foreach(CharacterStorageSlotData data in CharacterStorageSlotDataList) {
			if(slotNum < data.SlotNum) {
				return data;
			}
		}
		return null;
	}

	private void InitializeCharacterStorageSlotDatasExtension() {
		MaxCharacterStorageSlotCount = 0;
		foreach(CharacterStorageSlotData data in CharacterStorageSlotDataList) {
			if(MaxCharacterStorageSlotCount < data.SlotNum) {
				MaxCharacterStorageSlotCount = data.SlotNum;
			}
		}
	}

	// Content Tutorial
	readonly Dictionary<ContentTutorialConditionType, List<ContentTutorialData>> m_contentTutorialDictionary = new Dictionary<ContentTutorialConditionType, List<ContentTutorialData>>();

	public List<ContentTutorialData> GetContentTutorialDatas(ContentTutorialConditionType conditionType) {
		List<ContentTutorialData> dataList;
		if(m_contentTutorialDictionary.TryGetValue(conditionType, out dataList)) {
			return dataList;
		}
		return null;
	}

	private void InitializeContentTutorialDatasExtension() {
		m_contentTutorialDictionary.Clear();
		foreach(ContentTutorialData data in ContentTutorialDataList) {
			if(!m_contentTutorialDictionary.ContainsKey(data.ConditionType)) {
				m_contentTutorialDictionary.Add(data.ConditionType, new List<ContentTutorialData>());
			}
			m_contentTutorialDictionary[data.ConditionType].Add(data);
		}
	}

	// Daily Mission
	public int DailyMissionClearConditionTargetCount { get; private set; }

	private void InitializeDailyMissionDatasExtension() {
		DailyMissionClearConditionTargetCount = 0;
		foreach(DailyMissionData data in DailyMissionDataList) {
			if(data.ConditionID == 0 || data.ConditionID == MissionConditionID.DailyMissionClear) {
				continue;
			}
			DailyMissionClearConditionTargetCount++;
		}
	}

	// Dungeon
	Dictionary<WorldID, List<DungeonData>> m_worldDungeonDataDictionary = new Dictionary<WorldID, List<DungeonData>>();
	List<DungeonData> m_guildDungeonDataList = new List<DungeonData>();

	public List<DungeonData> GetDungeonDataList(WorldID worldID) {
		List<DungeonData> dataList;
		if(m_worldDungeonDataDictionary.TryGetValue(worldID, out dataList)) {
			return dataList;
		}
		return null;
	}

	public List<DungeonData> GetGuildDungeonDataList() {
		return m_guildDungeonDataList;
	}

	private void InitializeDungeonDatasExtension() {
		m_guildDungeonDataList.Clear();
		foreach(DungeonData data in DungeonDataList) {
			if(data.ID == DungeonID.None) {
				continue;
			}
			List<DungeonData> dataList;
			if(!m_worldDungeonDataDictionary.TryGetValue(data.WorldID, out dataList)) {
				dataList = new List<DungeonData>();
				m_worldDungeonDataDictionary.Add(data.WorldID, dataList);
			}
			dataList.Add(data);

			WorldData worldData = GetWorldData(data.WorldID);
			if(worldData != null && worldData.WorldType == WorldType.GuildDungeon) {
				m_guildDungeonDataList.Add(data);
			}
		}
	}

	// Enchant
	public int GetEnchantCost(int targetLv, int itemRank) {
		EnchantData data = GetEnchantData((EnchantType)targetLv);
		if(data == null) {
			DalnoTix.LogError("failed get enchant cost : not fouund enchant data : " + targetLv, true);
			return 0;
		}
		switch(itemRank) {
			case 1: return data.Rank1Cost;
			case 2: return data.Rank2Cost;
			case 3: return data.Rank3Cost;
			case 4: return data.Rank4Cost;
			case 5: return data.Rank5Cost;
			case 6: return data.Rank6Cost;
			default:
				DalnoTix.LogError("failed get enchant cost : invalid item rank : " + itemRank, true);
				return 0;
		}
	}

	// Equipment
	readonly Dictionary<SetItemID, Dictionary<EquipType, StringID>> m_setEquipNameDictionary = new Dictionary<SetItemID, Dictionary<EquipType, StringID>>();

	public Dictionary<EquipType, StringID> GetSetEquipmentNameDictionary(SetItemID setItemID) {
		Dictionary<EquipType, StringID> nameDictionary;
		if(m_setEquipNameDictionary.TryGetValue(setItemID, out nameDictionary)) {
			return nameDictionary;
		}
		return null;
	}

	private void InitializeEquipmentDatasExtension() {
		foreach(EquipmentData data in EquipmentDataList) {
			if(data.SetItemID == 0) {
				continue;
			}
			Dictionary<EquipType, StringID> nameDictionary;
			if(!m_setEquipNameDictionary.TryGetValue(data.SetItemID, out nameDictionary)) {
				nameDictionary = new Dictionary<EquipType, StringID>();
				m_setEquipNameDictionary.Add(data.SetItemID, nameDictionary);
			}
			if(!nameDictionary.ContainsKey(data.EquipType)) {
				nameDictionary.Add(data.EquipType, data.Name);
			}
		}
	}

	// Game Tip
	public string GetRandomGameTipMessage() {
		if(GameTipDataList.Length <= 0) {
			return string.Empty;
		}
		int index = UnityEngine.Random.Range(0, GameTipDataList.Length);
		ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 0, string.Format("Random Game Tip Message : random({0}) / Length({1})", index, GameTipDataList.Length));
		StringID message = GameTipDataList[index].Message;
		ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameClient, 1, string.Format("Random Game Tip Message : {0}", message));
		string text = GetString(message);
		ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 0);
		ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameClient, 1);
		return text;
	}

	// Guild Dungeon Daily Reward
	GuildDungeonDailyRewardData m_guildDungeonDailyRewardDataOfLeastRequireDamage;
	readonly List<GuildDungeonDailyRewardData> m_guildDungeonDailyDamageRewardDataList = new List<GuildDungeonDailyRewardData>();
	readonly List<GuildDungeonDailyRewardData> m_guildDungeonDailyRankRewardDataList = new List<GuildDungeonDailyRewardData>();

	public List<GuildDungeonDailyRewardData> GuildDungeonDailyDamageRewardDataList { get { return m_guildDungeonDailyDamageRewardDataList; } }
	public List<GuildDungeonDailyRewardData> GuildDungeonDailyRankRewardDataList { get { return m_guildDungeonDailyRankRewardDataList; } }

	public GuildDungeonDailyRewardData GetGuildDungeonDailyRewardDataOfLeastRequireDamage() {
		if(m_guildDungeonDailyRewardDataOfLeastRequireDamage == null) {
			foreach(GuildDungeonDailyRewardData data in GuildDungeonDailyRewardDataList) {
				if(data.ID == 0) {
					continue;
				}
				if(m_guildDungeonDailyRewardDataOfLeastRequireDamage == null || data.RequireDamageScore < m_guildDungeonDailyRewardDataOfLeastRequireDamage.RequireDamageScore) {
					m_guildDungeonDailyRewardDataOfLeastRequireDamage = data;
				}
			}
		}
		return m_guildDungeonDailyRewardDataOfLeastRequireDamage;
	}

	private void InitializeGuildDungeonDailyRewardDatasExtension() {
		m_guildDungeonDailyDamageRewardDataList.Clear();
		m_guildDungeonDailyRankRewardDataList.Clear();
		foreach(GuildDungeonDailyRewardData data in GuildDungeonDailyRewardDataList) {
			if(data.ID == 0) {
				continue;
			}
			if(data.RequireDamageRank > 0) {
				m_guildDungeonDailyRankRewardDataList.Add(data);
			}
			else {
				m_guildDungeonDailyDamageRewardDataList.Add(data);
			}
		}
	}

	// Guild Skill Level
	readonly Dictionary<GuildSkillID, List<GuildSkillLevelData>> m_guildSkillIDDictionary = new Dictionary<GuildSkillID, List<GuildSkillLevelData>>();

	public GuildSkillLevelData GetGuildSkillLevelData(GuildSkillID guildSkillID, int lv) {
		if(lv == 0 || guildSkillID == 0) {
			return null;
		}
		List<GuildSkillLevelData> levelDataList;
		if(m_guildSkillIDDictionary.TryGetValue(guildSkillID, out levelDataList)) {
			if(lv > levelDataList.Count) {
				return null;
			}
			return levelDataList[lv - 1];
		}
		return null;
	}

	private void InitializeGuildSkillLevelDatasExtension() {
		foreach(GuildSkillLevelData data in GuildSkillLevelDataList) {
			List<GuildSkillLevelData> levelDataList;
			if(m_guildSkillIDDictionary.TryGetValue(data.GuildSkill, out levelDataList)) {
				levelDataList.Add(data);
			}
			else {
				levelDataList = new List<GuildSkillLevelData>();
				levelDataList.Add(data);
				m_guildSkillIDDictionary.Add(data.GuildSkill, levelDataList);
			}
		}
	}

	// Server Buff
	readonly Dictionary<ServerEventType, List<ServerBuffData>> m_serverBuffDataDictionary = new Dictionary<ServerEventType, List<ServerBuffData>>();

	private void InitializeServerBuffDatasExtension() {
		foreach(ServerBuffData data in ServerBuffDataList) {
			if(data.ID == 0) {
				continue;
			}
			List<ServerBuffData> dataList;
			if(m_serverBuffDataDictionary.TryGetValue(data.EventType, out dataList)) {
				dataList.Add(data);
			}
			else {
				dataList = new List<ServerBuffData> { data };
				m_serverBuffDataDictionary.Add(data.EventType, dataList);
			}
		}
	}

	// Summoned Creature
	public int GetNeedExpOfSmonEvolutionLevel(int evolLv) {
		if(evolLv > 10) {
			evolLv = 10;
		}
		SummonedCreatureEvolveData data = GetSummonedCreatureEvolveData((SummonedCreatureEvolveLevelID)evolLv);
		return data.NeedExpPhase;
	}

	public string GetSmonSkillDesc(SummonedCreatureID smonId, int evolutionLv) {
		SummonedCreatureData smonData = GetSummonedCreatureData(smonId);
		return GetSmonSkillDesc(smonData, evolutionLv);
	}

	public string GetSmonSkillDesc(SummonedCreatureData smonData, int evolutionLv) {
		string desc = string.Empty;
		if(smonData == null) {
			return desc;
		}
		switch(evolutionLv) {
			case 0:  return GetSkillDescByfactor(smonData, smonData.DescSkillId01, smonData.Lv0skillFactor);
			case 1:  return GetSkillDescByfactor(smonData.DescSkillCommon, smonData.Lv1skillFactor - smonData.Lv0skillFactor, smonData.Lv0skillFactor);
			case 2:  return GetSkillDescByfactor(smonData.DescSkillCommon, smonData.Lv2skillFactor - smonData.Lv1skillFactor, smonData.Lv0skillFactor);
			case 3:  return GetSkillDescByfactor(smonData.DescSkillCommon, smonData.Lv3skillFactor - smonData.Lv2skillFactor, smonData.Lv0skillFactor);
			case 4:  return GetSkillDescByfactor(smonData.DescSkillCommon, smonData.Lv4skillFactor - smonData.Lv3skillFactor, smonData.Lv0skillFactor);
			case 5:  return Instance.GetString(smonData.DescSkillId02);
			case 6:  return GetSkillDescByfactor(smonData.DescSkillCommon, smonData.Lv6skillFactor - smonData.Lv5skillFactor, smonData.Lv0skillFactor);
			case 7:  return GetSkillDescByfactor(smonData.DescSkillCommon, smonData.Lv7skillFactor - smonData.Lv6skillFactor, smonData.Lv0skillFactor);
			case 8:  return GetSkillDescByfactor(smonData.DescSkillCommon, smonData.Lv8skillFactor - smonData.Lv7skillFactor, smonData.Lv0skillFactor);
			case 9:  return GetSkillDescByfactor(smonData.DescSkillCommon, smonData.Lv9skillFactor - smonData.Lv8skillFactor, smonData.Lv0skillFactor);
			case 10: return Instance.GetString(smonData.DescSkillId03);
			default: return desc;
		}
	}

	public string GetSmonSkillDescSum(SummonedCreatureData smonData, int evolutionLv) {
		string desc = string.Empty;
		if(smonData == null) {
			return desc;
		}
		float factor = 0f;
		switch(evolutionLv) {
			case 0:  factor = smonData.Lv0skillFactor; break;
			case 5:  return Instance.GetString(smonData.DescSkillId02);
			case 10: return Instance.GetString(smonData.DescSkillId03);
			case 1:  factor = smonData.Lv1skillFactor; break;
			case 2:  factor = smonData.Lv2skillFactor; break;
			case 3:  factor = smonData.Lv3skillFactor; break;
			case 4:  factor = smonData.Lv4skillFactor; break;
			case 6:  factor = smonData.Lv6skillFactor; break;
			case 7:  factor = smonData.Lv7skillFactor; break;
			case 8:  factor = smonData.Lv8skillFactor; break;
			case 9:  factor = smonData.Lv9skillFactor; break;
		}
		return GetSkillDescByfactor(smonData, smonData.DescSkillId01, factor);
	}

	public string GetSmonDefaltSkillDescSum(SummonedCreatureData smonData, int evolutionLv) {
		string desc = string.Empty;
		if(smonData == null) {
			return desc;
		}
		float factor = 0f;
		switch(evolutionLv) {
			case 0:  factor = smonData.Lv0skillFactor; break;
			case 1:  factor = smonData.Lv1skillFactor; break;
			case 2:  factor = smonData.Lv2skillFactor; break;
			case 3:  factor = smonData.Lv3skillFactor; break;
			case 4:  factor = smonData.Lv4skillFactor; break;
			case 5:  factor = smonData.Lv5skillFactor; break;
			case 6:  factor = smonData.Lv6skillFactor; break;
			case 7:  factor = smonData.Lv7skillFactor; break;
			case 8:  factor = smonData.Lv8skillFactor; break;
			case 9:  factor = smonData.Lv9skillFactor; break;
			case 10: factor = smonData.Lv10skillFactor; break;
		}
		return GetSkillDescByfactor(smonData, smonData.DescSkillId01, factor);
	}

	private string GetSkillDescByfactor(StringID skillDescStringID, float factor, float factor0) {
		int percent = GetSmonSkillFactorRoundToInt(factor, factor0);
		return string.Format(Instance.GetString(skillDescStringID), percent);
	}

	private int GetSmonSkillFactorRoundToInt(float factor, float factor0) {
		float rate = factor / factor0;
		return Mathf.RoundToInt(rate * 100f);
	}

	private string GetSkillDescByfactor(SummonedCreatureData smonData, StringID stringId, float factor) {
		switch(smonData.ID) {
			case SummonedCreatureID.MountainSpirits:
			case SummonedCreatureID.Kerberos:
				return string.Format(Instance.GetString(stringId), factor);
			case SummonedCreatureID.Bahamut:
				return string.Format(Instance.GetString(stringId), Mathf.RoundToInt(factor * smonData.Atk));
			case SummonedCreatureID.Leviathan:
			case SummonedCreatureID.Zephyros:
				return string.Format(Instance.GetString(stringId), Mathf.RoundToInt(factor * 100f));
			default:
				return string.Empty;
		}
	}

	// Technique
	readonly Dictionary<TechniqueID, List<TechniqueLevelData>> m_techniqueLevelIDDictionary = new Dictionary<TechniqueID, List<TechniqueLevelData>>();

	public TechniqueLevelData GetTechniqueLevelData(TechniqueID techniqueID, int lv) {
		if(lv == 0) {
			return null;
		}
		List<TechniqueLevelData> levelDataList;
		if(m_techniqueLevelIDDictionary.TryGetValue(techniqueID, out levelDataList)) {
			if(lv > levelDataList.Count) {
				return null;
			}
			return levelDataList[lv - 1];
		}
		return null;
	}

	private void InitializeTechniqueDatasExtension() {
		foreach(TechniqueLevelData data in TechniqueLevelDataList) {
			List<TechniqueLevelData> levelDataList;
			if(m_techniqueLevelIDDictionary.TryGetValue(data.Technique, out levelDataList)) {
				levelDataList.Add(data);
			}
			else {
				levelDataList = new List<TechniqueLevelData>();
				levelDataList.Add(data);
				m_techniqueLevelIDDictionary.Add(data.Technique, levelDataList);
			}
		}
	}

	// Trial Arrangement
	private void InitializeTrialArrangementDatasExtension() {
		foreach(TrialArrangementData data in TrialArrangementDataList) {
			if(data.ID == 0) {
				continue;
			}
			data.TrialWorldIDList = new List<WorldID>(10);
			WorldID[] floors = {
				data.TrialFloor1, data.TrialFloor2, data.TrialFloor3, data.TrialFloor4, data.TrialFloor5,
				data.TrialFloor6, data.TrialFloor7, data.TrialFloor8, data.TrialFloor9, data.TrialFloor10,
			};
			foreach(WorldID floor in floors) {
				if(floor == WorldID.None) {
					break;
				}
				data.TrialWorldIDList.Add(floor);
			}
		}
	}

	// World Clear Reward
	public Dictionary<DungeonID, WorldClearRewardData> m_worldClearDataDictionary = new Dictionary<DungeonID, WorldClearRewardData>();

	public WorldClearRewardData GetWorldClearRewardData(DungeonID dungeonID) {
		WorldClearRewardData data;
		if(m_worldClearDataDictionary.TryGetValue(dungeonID, out data)) {
			return data;
		}
		return null;
	}

	private void InitializeWorldClearRewardDatasExtension() {
		m_worldClearDataDictionary.Clear();
		foreach(WorldClearRewardData data in WorldClearRewardDataList) {
			m_worldClearDataDictionary.Add(data.RewardTargetDungeonID, data);
		}
	}

	// World
	readonly Dictionary<WorldType, List<WorldData>> m_worldTypeDictionary = new Dictionary<WorldType, List<WorldData>>();

	public List<WorldData> GetWorldDataList(WorldType worldType) {
		List<WorldData> dataList;
		return m_worldTypeDictionary.TryGetValue(worldType, out dataList) ? dataList : null;
	}

	private void InitializeWorldDatasExtention() {
		for(int i = 0; i < WorldDataList.Length; ++i) {
			List<WorldData> dataList;
			if(!m_worldTypeDictionary.TryGetValue(WorldDataList[i].WorldType, out dataList)) {
				dataList = new List<WorldData>();
				m_worldTypeDictionary.Add(WorldDataList[i].WorldType, dataList);
			}
			dataList.Add(WorldDataList[i]);
		}
	}

	public AchievementData GetAchievementData(AchievementID id) { return AchievementDatas.GetData(id); }
	public AltarData GetAltarData(ChrID id) { return AltarDatas.GetData(id); }
	public ArenaBonusData GetArenaBonusData(ArenaBonusID id) { return ArenaBonusDatas.GetData(id); }
	public ArenaGrade2Data GetArenaGrade2Data(ArenaGrade2ID id) { return ArenaGrade2Datas.GetData(id); }
	public ArenaGrade3Data GetArenaGrade3Data(ArenaGrade3ID id) { return ArenaGrade3Datas.GetData(id); }
	public ArenaGradeData GetArenaGradeData(ArenaGradeID id) { return ArenaGradeDatas.GetData(id); }
	public ArenaRivalData GetArenaRivalData(ArenaRivalID id) { return ArenaRivalDatas.GetData(id); }
	public AwakenData GetAwakenData(AwakenID id) { return AwakenDatas.GetData(id); }
	public AwakenMaterialData GetAwakenMaterialData(AwakenMaterialID id) { return AwakenMaterialDatas.GetData(id); }

	/// <summary>
	/// 캐릭터 패시브 스킬의 경우 Buff 와 연결되어 있다.
	/// </summary>
	public BuffData GetBuffData(BuffID id) { return BuffDatas.GetData(id); }

	public BuffGroupData GetBuffGroupData(BuffGroupID id) { return BuffGroupDatas.GetData(id); }
	public BuffItemData GetBuffItemData(BuffItemID id) { return BuffItemDatas.GetData(id); }
	public BuffResourceData GetBuffResourceData(BuffID id) { return BuffResourceDatas.GetData(id); }
	public BuildingData GetBuildingData(BuildingID id) { return BuildingDatas.GetData(id); }
	public CharacterCostData GetCharacterCostData(ChrCostID id) { return CharacterCostDatas.GetData(id); }
	public CharacterData GetCharacterData(ChrID id) { return CharacterDatas.GetData(id); }
	public CharacterLevelData GetCharacterLevelData(CharacterLevelID id) { return CharacterLevelDatas.GetData(id); }
	public CharacterRankData GetCharacterRankData(CharacterRankID id) { return CharacterRankDatas.GetData(id); }
    public CharacterSlotData GetCharacterSlotData(CharacterSlotID id) { return CharacterSlotDatas.GetData(id); }
    public CharacterStorageSlotData GetCharacterStorageSlotData(CharacterStorageSlotID id) { return CharacterStorageSlotDatas.GetData(id); }
    public ContentTutorialData GetContentTutorialData(ContentTutorialID id) { return ContentTutorialDatas.GetData(id); }
	public DailyMissionData GetDailyMissionData(DailyMissionID id) { return DailyMissionDatas.GetData(id); }
	public DailyRewardData GetDailyRewardData(DailyRewardDataType id) { return DailyRewardDatas.GetData(id); }
	public DeckData GetDeckData(DeckType id) { return DeckDatas.GetData(id); }
	public DungeonData GetDungeonData(DungeonID id) { return DungeonDatas.GetData(id); }
	public DungeonDescData GetDungeonDescData(DungeonDescDataID id) { return DungeonDescDatas.GetData(id); }
	public DungeonLevelData GetDungeonLevelData(DungeonID id) { return DungeonLevelDatas.GetData(id); }
	public DungeonRewardData GetDungeonRewardData(DungeonRewardDataID id) { return DungeonRewardDatas.GetData(id); }
	public EnchantData GetEnchantData(EnchantType id) { return EnchantDatas.GetData(id); }
	public EnchantOptionData GetEnchantOptionData(AttributeType id) { return EnchantOptionDatas.GetData(id); }
    public EquipmentData GetEquipmentData(EquipmentID id) { return EquipmentDatas.GetData(id); }
    public EventMissionData GetEventMissionData(EventMissionID id) { return EventMissionDatas.GetData(id); }

    public FloatConstantData GetFloatConstantData(FloatConstantID id) { return FloatConstantDatas.GetData(id); }
	public GachaData GetGachaData(GachaDataID id) { return GachaDatas.GetData(id); }
    public GameTipData GetGameTipData(GameTipID id) { return GameTipDatas.GetData(id); }
    public GeneralSpringData GetGeneralSpringData(GeneralSpringDataID id) { return GeneralSpringDatas.GetData(id); }
    public GenerateEquipmentData GetGenerateEquipmentData(GenerateEquipmentID id) { return GenerateEquipmentDatas.GetData(id); }
	public GoldenAddSlotCostData GetGoldenAddSlotCostData(GoldenAddSlotID id) { return GoldenAddSlotCostDatas.GetData(id); }
    public GoldenData GetGoldenData(UserLevelID id) { return GoldenDatas.GetData(id); }
	public GoldenEquipmentData GetGoldenEquipmentData(GoldenEquipmentID id) { return GoldenEquipmentDatas.GetData(id); }
	public GuildAttendanceData GetGuildAttendanceData(GuildAttendanceID id) { return GuildAttendanceDatas.GetData(id); }
    public GuildDungeonDailyRewardData GetGuildDungeonDailyRewardData(GuildDungeonDailyRewardID id) { return GuildDungeonDailyRewardDatas.GetData(id); }
    public GuildDungeonGradeData GetGuildDungeonGradeData(GuildDungeonGradeID id)                   { return GuildDungeonGradeDatas.GetData(id); }
    public GuildEmblemBasic GetGuildEmblemBasic(GuildEmblemBasicID id) { return GuildEmblemBasics.GetData(id); }
	public GuildEmblemPattern GetGuildEmblemPattern(GuildEmblemPatternID id) { return GuildEmblemPatterns.GetData(id); }
	public GuildLevelData GetGuildLevelData(GuildLevelID id) { return GuildLevelDatas.GetData(id); }
	public GuildMissionData GetGuildMissionData(GuildMissionID id) { return GuildMissionDatas.GetData(id); }
    public GuildSkillData GetGuildSkillData(GuildSkillID id) { return GuildSkillDatas.GetData(id); }
	public GuildSkillLevelData GetGuildSkillLevelData(GuildSkillLevelID id) { return GuildSkillLevelDatas.GetData(id); }
	public HelpData GetHelpData(HelpDataType id) { return HelpDatas.GetData(id); }
	public HeroPieceData GetHeroPieceData(HeroPieceID id) { return HeroPieceDatas.GetData(id); }
	public HighclassSpringData GetHighclassSpringData(HighclassSpringDataID id) { return HighclassSpringDatas.GetData(id); }
    public InviteRewardData GetInviteRewardData(InviteRewardID id) { return InviteRewardDatas.GetData(id); }
    public MainOptionData GetMainOptionData(AttributeType id) { return MainOptionDatas.GetData(id); }
	public ModelData GetModelData(ModelDataID id) { return ModelDatas.GetData(id); }
	public ModelResourceData GetModelResourceData(ModelResourceDataID id) { return ModelResourceDatas.GetData(id); }
	public MoonStoneData GetMoonStoneData(MoonStoneID id) { return MoonStoneDatas.GetData(id); }

    public NewUserDailyRewardData GetNewUserDailyRewardData(NewUserDailyRewardDataType id) {
        return NewUserDailyRewardDatas.GetData(id);
    }

	public QuestData GetQuestData(QuestID id) { return QuestDatas.GetData(id); }
	public RankGap GetRankGap(CharacterRankID id) { return RankGaps.GetData(id); }
	public ScenarioData GetScenarioData(ScenarioID id) { return ScenarioDatas.GetData(id); }
	public ScenarioCutSceneData GetScenarioCutSceneData(int id) { return ScenarioCutSceneDatas.GetData(id); }
	public SeasonEventGoodsData GetSeasonEventGoodsData(SeasonEventGoodsID id) { return SeasonEventGoodsDatas.GetData(id); }
	public SeasonEventRandomBoxData GetSeasonEventRandomBoxData(SeasonEventRandomBoxID id) { return SeasonEventRandomBoxDatas.GetData(id); }
	public SecretDungeonInfoData GetSecretDungeonInfoData(SecretDungeonID id) { return SecretDungeonInfoDatas.GetData(id); }
	public ServerBuffData GetServerBuffData(ServerBuffID id) { return ServerBuffDatas.GetData(id); }
	
	public ServerBuffData GetData(ServerEventType serverEventType, int param = 0) {
		List<ServerBuffData> dataList;
		if(!m_serverBuffDataDictionary.TryGetValue(serverEventType, out dataList)) {
			return null;
		}

		switch(serverEventType) {
			case ServerEventType.DiscountDungeon1Ap:
			case ServerEventType.FreeDungeonAp:
				return dataList.Find(data => data.FreeDungeonWorldType == (WorldType)param);
			case ServerEventType.SeasonEventDrop:
				return dataList.Find(data => data.SeasonEventType == (SeasonEventGoodsID)param);
			default:
				return dataList.Count > 0 ? dataList[0] : null;
		}
	}
		
	public SetItemData GetSetItemData(SetItemID id) { return SetItemDatas.GetData(id); }
	public ShopData GetShopData(ShopDataID id) { return ShopDatas.GetData(id); }
	public ShopEquipmentData GetShopEquipmentData(SetItemID id) { return ShopEquipmentDatas.GetData(id); }
	public ShopEventData GetShopEventData(ShopEventDataID id) { return ShopEventDatas.GetData(id); }
	public ShopProductData GetShopProductData(ShopProductID id) { return ShopProductDatas.GetData(id); }
    public SkillData GetSkillData(SkillID id) { return SkillDatas.GetData(id); }
	public SkillLevelData GetSkillLevelData(SkillID id) { return SkillLevelDatas.GetData(id); }
	public SkillResourceData GetSkillResourceData(SkillID id) { return SkillResourceDatas.GetData(id); }
	public SpecialGachaData GetSpecialGachaData(SpecialGachaID id) { return SpecialGachaDatas.GetData(id); }
	public StringConstantData GetStringConstantData(StringConstantID id) { return StringConstantDatas.GetData(id); }
	public StringData GetStringData(StringID id) { return StringDatas.GetData(id); }
	public StripCostData GetStripCostData(StripCostID id) { return StripCostDatas.GetData(id); }
    public SummonedCreatureData GetSummonedCreatureData(SummonedCreatureID id) { return SummonedCreatureDatas.GetData(id); }
    public SummonedCreatureEvolveData GetSummonedCreatureEvolveData(SummonedCreatureEvolveLevelID id) { return SummonedCreatureEvolveDatas.GetData(id); }
    public SummonedCreatureFeedData GetSummonedCreatureFeedData(SummonedCreatureFeedDataType id) { return SummonedCreatureFeedDatas.GetData(id); }
    public SummonedCreatureSkillData GetSummonedCreatureSkillData(SummonedSkillID id) { return SummonedCreatureSkillDatas.GetData(id); }
    public SystemStringData GetSystemStringData(SystemStringID id) { return SystemStringDatas.GetData(id); }
	public TakeHeroTextData GetTakeHeroTextData(TakeHeroTextGroupID id) { return TakeHeroTextDatas.GetData(id); }
	public TechniqueData GetTechniqueData(TechniqueID id) { return TechniqueDatas.GetData(id); }
	public TechniqueLevelData GetTechniqueLevelData(TechniqueLevelID id) { return TechniqueLevelDatas.GetData(id); }
	public TownHallUpData GetTownHallUpData(TownHallLevelID id) { return TownHallUpDatas.GetData(id); }
	public TrialArrangementData GetTrialArrangementData(TrialArrangementID id) { return TrialArrangementDatas.GetData(id); }
	public TrialFloorLevelData GetTrialFloorLevelData(TrialFloorLevelID id) { return TrialFloorLevelDatas.GetData(id); }
	public UserLevelData GetUserLevelData(UserLevelID id) { return UserLevelDatas.GetData(id); }
	public WeeklyMissionData GetWeeklyMissionData(WeeklyMissionID id) { return WeeklyMissionDatas.GetData(id); }

    public WinterEventRandomBoxData GetWinterEventRandomBoxData(HalloweenRandomBoxDataID id) { return WinterEventRandomBoxDatas.GetData(id); }

    public WishSpringData GetWishSpringData(WishSpringID id) { return WishSpringDatas.GetData(id); }
    public WorldClearRewardData GetWorldClearRewardData(WorldClearRewardID id) { return WorldClearRewardDatas.GetData(id); }
    public WorldData GetWorldData(WorldID id) { return WorldDatas.GetData(id); }

	public WorldRewardUIData GetWorldRewardUIData(WorldID id) { return WorldRewardUIDatas.GetData(id); }

	public Texture2D GetCharacterIcon(ChrID chrID) {
		var characterData = GetCharacterData(chrID);
		return GetCharacterIcon(characterData);
	}

	public static Texture2D GetCharacterIcon(CharacterData characterData) {
		if(characterData == null || characterData.ID == 0) {
			return ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
		}

		var modelData = Instance.GetModelData(characterData.ModelDataID);
		if(modelData == null || string.IsNullOrEmpty(modelData.Icon)) {
			return ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
		}

		return ResourceManager.LoadTexturePool(modelData.Icon);
	}

	public static void GetCharacterIconAsync(CharacterData characterData, System.Action<Texture2D> onCompleteLoad) {
		if(characterData == null) {
			ResourceManager.Instance.LoadAssetAsync<Texture2D>("Icon_Common_Arena_EmptyUser", onCompleteLoad);
			return;
		}

		var modelData = Instance.GetModelData(characterData.ModelDataID);
		if(modelData == null || string.IsNullOrEmpty(modelData.Icon)) {
			ResourceManager.Instance.LoadAssetAsync<Texture2D>("Icon_Common_Arena_EmptyUser", onCompleteLoad);
			return;
		}

		ResourceManager.Instance.LoadAssetAsync<Texture2D>(modelData.Icon, onCompleteLoad);
	}

	public static SkillID GetCharacterSkillID(ModelData modelData, int skillIndex) {
		if(modelData == null) {
			return SkillID.None;
		}

		switch(skillIndex) {
            case 0:     return modelData.Skill1;
            case 1:     return modelData.Skill2;
            case 2:     return modelData.Skill3;
            case 3:     return modelData.Skill4;
            case 4:     return modelData.Skill5;
			default:    return SkillID.None;
		}
	}

	public static SkillID GetCharacterSkillID(CharacterData characterData, int skillIndex) {
        if (characterData == null) {
            return SkillID.None;
        }
        return GetCharacterSkillID(Instance.GetModelData(characterData.ModelDataID), skillIndex);
	}

    public SkillID GetCharacterSkillID(ChrID chrID, int skillIndex) {
        return GetCharacterSkillID(GetCharacterData(chrID), skillIndex);
    }

    public SkillData GetCharacterLeaderSkillData(ModelData modelData) {
        for (int i = 0; i < 5; ++i) {
            SkillID skillId = GetCharacterSkillID(modelData, i);
            if (skillId == SkillID.None) {
                continue;
            }

            SkillData skillData = GetSkillData(skillId);
            if (skillData == null) {
                continue;
            }

            if (skillData.SkillType == SkillType.LeaderSkill) {
                return skillData;
            }
        }
        return null;
    }

    public SkillData GetCharacterLeaderSkillData(CharacterData characterData) {
        if (characterData == null) {
            return null;
        }
        return GetCharacterLeaderSkillData(GetModelData(characterData.ModelDataID));
    }

    public static CharacterType GetCharacterType(CharacterData chrData) {
        if (chrData == null) {
            return CharacterType.None;
        }
        var modelData = Instance.GetModelData(chrData.ModelDataID);
        if (modelData != null) {
            return modelData.CharacterType;
        }

        return CharacterType.None;
    }

    public static ElementalType GetElementType(CharacterData chrData) {
		if(chrData == null) {
			return ElementalType.None;
		}
		var modelData = Instance.GetModelData(chrData.ModelDataID);
		if(modelData != null) {
			return modelData.Elemental;
		}
		return ElementalType.None;
	}
		
	public static FamilyID GetFamilyID(CharacterData chrData) {
		if(chrData == null) {
			return FamilyID.None;
		}
		var modelData = Instance.GetModelData(chrData.ModelDataID);
		if(modelData != null) {
			return modelData.FamilyID;
		}
		return FamilyID.None;
	}
		
	public static string GetModelResourceName(CharacterData chrData) {
		if(chrData == null) {
			return string.Empty;
		}
		var modelData = Instance.GetModelData(chrData.ModelDataID);
		if(modelData != null) {
			return modelData.ResourceName;
		}
		return string.Empty;
	}
		
	public static bool IsAwaken(CharacterData chrData) {
		if(chrData == null) {
			return false;
		}
		var modelData = Instance.GetModelData(chrData.ModelDataID);
		if(modelData != null) {
			return modelData.IsAwaken;
		}
		return false;
	}

	public string GetString(StringID stringID) {
		var stringData = GetStringData(stringID);
		if(stringData == null) {
            return string.Empty;
		}

        string str = string.Empty;
		switch(LanguageInfo.LanguageType) {
            case GameLanguageType.Korean: {
                if (string.IsNullOrEmpty(stringData.StringKor)) {
                    return str;
                }
                str = stringData.StringKor;
            }
            break;
            case GameLanguageType.English: {
                if (string.IsNullOrEmpty(stringData.StringEng)) {
                    return str;
                }
                str = stringData.StringEng;
            }
            break;
            case GameLanguageType.Japanese: {
                if (string.IsNullOrEmpty(stringData.StringJpn)) {
                    return str;
                }
                str = stringData.StringJpn;
            }
            break;
            case GameLanguageType.ChineseTraditional: {
                if (string.IsNullOrEmpty(stringData.StringChnTra)) {
                    return str;
                }
                str = stringData.StringChnTra;
            }
            break;
            case GameLanguageType.ChineseSimplified: {
                if (string.IsNullOrEmpty(stringData.StringChnSim)) {
                    return str;
                }
                str = stringData.StringChnSim;
            }
            break;
            case GameLanguageType.Spanish: {
                if (string.IsNullOrEmpty(stringData.StringEsp)) {
                    return str;
                }
                str = stringData.StringEsp;
            }
            break;
            case GameLanguageType.French: {
                if (string.IsNullOrEmpty(stringData.StringFra)) {
                    return str;
                }
                str = stringData.StringFra;
            }
            break;
            case GameLanguageType.German: {
                if (string.IsNullOrEmpty(stringData.StringDeu)) {
                    return str;
                }
                str = stringData.StringDeu;
            }
            break;
            case GameLanguageType.Thai: {
                if (string.IsNullOrEmpty(stringData.StringTha)) {
                    return str;
                }
                str = stringData.StringTha;
            }
            break;
            case GameLanguageType.Vietnamese: {
                if (string.IsNullOrEmpty(stringData.StringVnm)) {
                    return str;
                }
                str = stringData.StringVnm;
            }
            break;
            default: {
                return str;
            }
		}

        str = str.Replace((@"\n"), ("\n"));
		return str;
	}

	public int GetFontSize(StringID stringID) {
		var stringData = GetStringData(stringID);
		if(stringData == null) {
			return 0;
		}

		switch(LanguageInfo.LanguageType) {
			case GameLanguageType.Korean:
				return stringData.KorFontSize;
            case GameLanguageType.English:
                return stringData.EngFontSize;
            case GameLanguageType.Japanese:
                return stringData.JpnFontSize;
            case GameLanguageType.ChineseTraditional:
                return stringData.ChnTraFontSize;
            case GameLanguageType.ChineseSimplified:
                return stringData.ChnSimFontSize;
            case GameLanguageType.Spanish:
                return stringData.EspFontSize;
            case GameLanguageType.French:
                return stringData.FraFontSize;
            case GameLanguageType.German:
                return stringData.DeuFontSize;
            case GameLanguageType.Thai:
                return stringData.ThaFontSize;
            case GameLanguageType.Vietnamese:
                return stringData.VnmFontSize;
			default:
				return 0;
		}
	}

	public string GetCharacterTypeString(CharacterType type) {
		switch(type) {
			case CharacterType.Attack:
				return GetString(StringID.UiCommonTypeAttack);
            case CharacterType.Defense:
                return GetString(StringID.UiCommonTypeDefence);
            case CharacterType.HP:
                return GetString(StringID.UiCommonTypeHealth);
            case CharacterType.Support:
                return GetString(StringID.UiCommonTypeSupport);
			case CharacterType.Material:
				return GetString(StringID.UiCommonTypeMaterial);
			default:
				return string.Empty;
		}
	}
		
	public string GetElementalTypeString(ElementalType type) {
		switch(type) {
			case ElementalType.Water:
				return GetString(StringID.UiCommonElementalWater);
            case ElementalType.Fire:
                return GetString(StringID.UiCommonElementalFire);
            case ElementalType.Wind:
                return GetString(StringID.UiCommonElementalWind);
            case ElementalType.Dark:
                return GetString(StringID.UiCommonElementalDark);
            case ElementalType.Light:
                return GetString(StringID.UiCommonElementalLight);
			default:
				return string.Empty;
		}
	}
		
	public string GetEquipTypeString(EquipType type) {
		switch(type) {
			case EquipType.Weapon:
				return GetString(StringID.UiCommonWeapon);
            case EquipType.Armor:
                return GetString(StringID.UiCommonAmor);
            case EquipType.Helm:
                return GetString(StringID.UiCommonHelm);
            case EquipType.Ring:
                return GetString(StringID.UiCommonRing);
            case EquipType.Shoes:
                return GetString(StringID.UiCommonShoes);
            case EquipType.Necklace:
                return GetString(StringID.UiCommonNecklace);
			default:
				return string.Empty;
		}
	}

	public Sprite GetEquipTypeIcon(EquipType type) {
		switch(type) {
			case EquipType.Weapon:
				return ResourceManager.LoadSpritePool("IconWeapon");
            case EquipType.Armor:
                return ResourceManager.LoadSpritePool("IconArmor");
            case EquipType.Helm:
                return ResourceManager.LoadSpritePool("IconHelm");
            case EquipType.Ring:
                return ResourceManager.LoadSpritePool("IconRing");
            case EquipType.Shoes:
                return ResourceManager.LoadSpritePool("IconBoots");
            case EquipType.Necklace:
                return ResourceManager.LoadSpritePool("IconNecklace");
			default:
				return null;
		}
	}
		
	public string GetRarityTypeString(RarityType type, bool isUnique) {
		if(isUnique && type != RarityType.Normal) {
            return GetString(StringID.UiCommonUnique);
		}

		switch(type) {
			case RarityType.Normal:
				return GetString(StringID.UiCommonItemNormal);
            case RarityType.Magic:
                return GetString(StringID.UiCommonItemMagic);
            case RarityType.Rare:
                return GetString(StringID.UiCommonItemRare);
            case RarityType.Hero:
                return GetString(StringID.UiCommonItemHero);
            case RarityType.Legend:
                return GetString(StringID.UiCommonItemLegend);
			default:
				return string.Empty;
		}
	}

	public string GetAttributeTypeString(AttributeType type) {
		switch(type) {
			case AttributeType.MaxHp:
			case AttributeType.MaxHpPercent:
				return GetString(StringID.UiCommonHp);
            case AttributeType.AttackPower:
            case AttributeType.AttackPowerPercent:
                return GetString(StringID.UiCommonAttackPower);
            case AttributeType.Defense:
            case AttributeType.DefensePercent:
                return GetString(StringID.UiCommonDefense);
            case AttributeType.AttackSpeed:
                return GetString(StringID.UiCommonAttackSpeed);
            case AttributeType.CriticalChanceRating:
                return GetString(StringID.UiCommonCriticalChanceRating);
            case AttributeType.CriticalDamagePercent:
                return GetString(StringID.UiCommonCriticalDamagePercent);
            case AttributeType.SkillHitRating:
                return GetString(StringID.UiCommonSkillHitRating);
            case AttributeType.SkillResistRating:
                return GetString(StringID.UiCommonSkillResistRating);
			default:
				return string.Empty;
		}
	}
		
	public string GetAttributeTypeInfoString(AttributeType type) {
		var typeString = GetAttributeTypeString(type);
		if(string.IsNullOrEmpty(typeString)) {
			return string.Empty;
		}

		switch(type) {
			case AttributeType.MaxHp:
            case AttributeType.AttackPower:
            case AttributeType.Defense:
            case AttributeType.AttackSpeed:
            case AttributeType.SkillHitRating:
            case AttributeType.SkillResistRating:
				return typeString;
			case AttributeType.MaxHpPercent:
            case AttributeType.AttackPowerPercent:
            case AttributeType.DefensePercent:
            case AttributeType.CriticalChanceRating:
            case AttributeType.CriticalDamagePercent:
				return string.Format("{0}(%)", typeString);
			default:
				return string.Empty;
		}
	}

	public List<string> GetAttributeInfoTextList(GameLogic.CharacterEquipmentData characterEquipmentData) {
		var textList = new List<string>();

		var infos = CharacterAttributeCalculator.CalcEquipmentAttribute(characterEquipmentData);
		if(infos.Length == 0) {
			return textList;
		}

		foreach(var info in infos) {
			textList.Add(GetAttributeInfoText(info));
		}
		return textList;
	}

	public string GetAttributeInfoText(AttributeInfo info) {
		return  GetAttributeInfoText(info.AttributeType, info.Value);
	}
	public string GetAttributeInfoValueText(AttributeInfo info) {
		return  GetAttributeInfoValueText(info.AttributeType, info.Value);
	}
		
	public string GetAttributeInfoText(AttributeType attrType, int value) {
		if(attrType == AttributeType.None) {
			return string.Empty;
		}
		var attrName = GetAttributeTypeString(attrType);
		if(attrName == string.Empty) {
			return string.Empty;
		}

		return string.Format("{0} {1}", attrName, GetAttributeInfoValueText(attrType, value));
	}

	public string GetAttributeInfoValueText(AttributeType attrType, int value) {
		switch(attrType) {
			case AttributeType.MaxHp:
            case AttributeType.AttackPower:
            case AttributeType.Defense:
            case AttributeType.AttackSpeed:
            case AttributeType.SkillHitRating:
            case AttributeType.SkillResistRating:
				return string.Format("+{0}", value);
			case AttributeType.MaxHpPercent:
            case AttributeType.AttackPowerPercent:
            case AttributeType.DefensePercent:
            case AttributeType.CriticalChanceRating:
            case AttributeType.CriticalDamagePercent:
				return string.Format("+{0}%", value);
		}
		return string.Empty;
	}

	public string GetDungeonLevelString(int dungeonlevel)
	{
		switch (dungeonlevel)
		{
			case 0:
                return GetString(StringID.UiCommonNormal);
			case 1:
                return GetString(StringID.UiCommonHard);
			case 2:
                return GetString(StringID.UiCommonHell);
		}

		return string.Empty;
	}
		
	public string GetBattleProcessorEventText(BattleProcessorEvent ev) {
		switch(ev) {
			case BattleProcessorEvent.CantRecovery:
				return GetString(StringID.BattleEventCantRecovery);
            case BattleProcessorEvent.Undamaged:
                return GetString(StringID.BattleEventUndamaged);
            case BattleProcessorEvent.Immun:
                return GetString(StringID.BattleEventImmun);
            case BattleProcessorEvent.Shield:
                return GetString(StringID.BattleEventShield);
            case BattleProcessorEvent.Miss:
                return GetString(StringID.BattleEventMiss);
            case BattleProcessorEvent.Critical:
                return GetString(StringID.BattleEventCritical);
            case BattleProcessorEvent.FatalBlow:
                return GetString(StringID.BattleEventFatalBlow);
            case BattleProcessorEvent.GatheringTurn:
                return GetString(StringID.BattleEventGatheringTurn);
            case BattleProcessorEvent.Provoke:
                return GetString(StringID.BattleEventProvoke);
            case BattleProcessorEvent.ReduceDamage:
                return GetString(StringID.BattleEventDamageDown);
            case BattleProcessorEvent.Resistence:
                return GetString(StringID.BattleEventResistence);
            case BattleProcessorEvent.AttackPointUp:
                return GetString(StringID.BattleEventAttackPointUp);
            case BattleProcessorEvent.AttackPointDown:
                return GetString(StringID.BattleEventAttackPointDown);
            case BattleProcessorEvent.FullCoolTime:
                return GetString(StringID.BattleEventFullCoolTime);
            case BattleProcessorEvent.ResetCoolTime:
                return GetString(StringID.BattleEventResetCoolTime);
            case BattleProcessorEvent.PincerAttack:
                return GetString(StringID.BattleEventPincerAttack);
            case BattleProcessorEvent.IgnoreDefense:
                return GetString(StringID.BattleEventDefIgnore);
            case BattleProcessorEvent.CounterAttack:
                return GetString(StringID.BattleEventCounterAttack);
            case BattleProcessorEvent.IncreaseAttributePerTurn:
                return GetString(StringID.DescBuffIncreaseAttributePerTurn);
            case BattleProcessorEvent.CantResurrection:
                return GetString(StringID.BattleEventCantResurrection);
            case BattleProcessorEvent.ReduceCooltime:
                return GetString(StringID.BattleEventReduceCooltime);
            case BattleProcessorEvent.ReduceRecovery:
                return GetString(StringID.BattleEventReduceRecovery);
			default:
				return string.Empty;
		}
	}

	public float GetConstantValue(FloatConstantID id)
	{
		var data = GetFloatConstantData(id);
		if (data == null)
		{
			Debug.LogError("Unknown FLOAT_CONSTANT_ID(" + id + ")");
			return -1;
		}
		return data.Value;
	}

	public string GetConstantValue(StringConstantID id)
	{
		var data = GetStringConstantData(id);
		if (data == null)
		{
			Debug.LogError("Unknown STRING_CONSTANT_ID(" + id + ")");
			return String.Empty;
		}
		return data.Value;
	}

	public Texture2D GetSmonBattleIcon(SummonedCreatureID summonedCreatureID) {
		var smonData = GetSummonedCreatureData(summonedCreatureID);
		return GetSmonBattleIcon(smonData);
	}
		
	public Texture2D GetSmonBattleIcon(SummonedCreatureData summonedCreatureData) {
		if(summonedCreatureData != null && !string.IsNullOrEmpty(summonedCreatureData.BattleIcon)) {
			return ResourceManager.LoadTexturePool(summonedCreatureData.BattleIcon);
		}
		return null;
	}

	public Texture2D GetSmonVillageIcon(SummonedCreatureID summonedCreatureID) {
		var smonData = GetSummonedCreatureData(summonedCreatureID);
		return GetSmonVillageIcon(smonData);
	}
		
	public Texture2D GetSmonVillageIcon(SummonedCreatureData summonedCreatureData) {
		if(summonedCreatureData != null && !string.IsNullOrEmpty(summonedCreatureData.VillageIcon)) {
			return ResourceManager.LoadTexturePool(summonedCreatureData.VillageIcon);
		}
		return null;
	}

	public Texture2D GetSkillIcon(SkillID skillID, ElementalType elementalType) {
		if(skillID == SkillID.None) {
			return null;
		}
		var resourceData = GetSkillResourceData(skillID);
		return GetSkillIcon(resourceData, elementalType);
	}

	public Texture2D GetSkillIcon(SkillResourceData resourceData, ElementalType elementalType) {
		if(resourceData != null && !string.IsNullOrEmpty(resourceData.Icon)) {
			return ResourceManager.LoadTexturePool(GetSkillIconFilename(resourceData.Icon, elementalType));
		}
		return null;
	}
		
	public string GetSkillIconFilename(string skillIconName, ElementalType elementalType) {
		return skillIconName;
	}

	public string GetSkillName(SkillID skillID) {
		var resourceData = GetSkillResourceData(skillID);
		return GetSkillName(resourceData);
	}
		
	public string GetSkillName(SkillResourceData resourceData) {
		if(resourceData != null && resourceData.Name!= StringID.None) {
			return Instance.GetString(resourceData.Name);
		}
		return string.Empty;
	}
		
	public string GetBuildingName(BuildingID buildingID) {
		var data = GetBuildingData(buildingID);
		return GetBuildingName(data);
	}
		
	public string GetBuildingName(BuildingData data) {
		if(data != null) {
			return Instance.GetString(data.Name);
		}
		return string.Empty;
	}
		
	public Texture2D GetBuffItemIcon(BuffItemID buffItemID) {
		var data = GetBuffItemData(buffItemID);
		if(data == null) {
			return null;
		}
		return ResourceManager.LoadTexturePool(data.Icon);
	}

	public Texture2D GetSeasonEventGoodsIcon(SeasonEventGoodsID seasonEventGoodsID) {
		var data = GetSeasonEventGoodsData(seasonEventGoodsID);
		return data == null ? null : ResourceManager.LoadTexturePool(data.Icon);
	}
		
	public Texture2D GetExpBuffItemIcon() {
		return ResourceManager.LoadTexturePool("Icon_Buff_Buff_ChrExp200Boost");
	}
		
	public Texture2D GetShopEventItemIcon(ShopEventDataID shopEventDataID) {
		var data = GetShopEventData(shopEventDataID);
		if(data == null) {
			return null;
		}
		return ResourceManager.LoadTexturePool(data.Icon);
	}
		
	public Texture2D GetBuffIcon(BuffID buffID) {
		var resourceData = GetBuffResourceData(buffID);
		return GetBuffIcon(resourceData);
	}

	public static Texture2D GetBuffIcon(BuffResourceData resourceData) {
		if(resourceData != null && !string.IsNullOrEmpty(resourceData.Icon)) {
			var iconFilename = string.Format("{0}_{1}", resourceData.Icon, 1);
			return ResourceManager.LoadTexturePool(iconFilename);
		}
		return null;
	}

	public string GetBuffEffectLabel(BuffID buffID) {
		var resourceData = GetBuffResourceData(buffID);
		return GetBuffEffectLabel(resourceData);
	}

	public string GetBuffEffectLabel(BuffResourceData resourceData) {
		if(resourceData != null && resourceData.DescEffectLabel != StringID.None) {
			return GetString(resourceData.DescEffectLabel);
		}
		return string.Empty;
	}
		
	public Texture2D GetAwakenMaterialIcon(AwakenMaterialID awakenMaterialID) {
		var data = GetAwakenMaterialData(awakenMaterialID);
		return GetAwakenMaterialIcon(data);
	}

	public Texture2D GetAwakenMaterialIcon(AwakenMaterialData data) {
		if(data != null && !string.IsNullOrEmpty(data.Icon)) {
			return ResourceManager.LoadTexturePool(data.Icon);
		}
		return null;
	}

	public Texture2D GetMoonStoneIcon(MoonStoneID moonStoneID) {
		var data = GetMoonStoneData(moonStoneID);
		return GetMoonStoneIcon(data);
	}
		
	public Texture2D GetMoonStoneIcon(MoonStoneData data) {
		if(data != null && !string.IsNullOrEmpty(data.Icon)) {
			return ResourceManager.LoadTexturePool(data.Icon);
		}
		return null;
	}
		
	public Texture2D GetEquipmentIcon(EquipmentID equipmentID) {
		var data = GetEquipmentData(equipmentID);
		return GetEquipmentIcon(data);
	}
		
	public Texture2D GetEquipmentIcon(EquipmentData data) {
		if(data != null && !string.IsNullOrEmpty(data.Icon)) {
			return ResourceManager.LoadTexturePool(data.Icon);
		}
		return null;
	}
		
	public Sprite GetSetItemIcon(SetItemID setItemID) {
		var data = GetSetItemData(setItemID);
		return GetSetItemIcon(data);
	}
		
	public Sprite GetSetItemIcon(SetItemData data) {
		if(data != null && !string.IsNullOrEmpty(data.SetGradeIcon)) {
			return ResourceManager.LoadSpritePool(data.SetGradeIcon);
		}
		return null;
	}
		
	public Sprite GetSetItemOnIcon(SetItemID setItemID) {
		var data = GetSetItemData(setItemID);
		return GetSetItemOnIcon(data);
	}

	public Sprite GetSetItemOnIcon(SetItemData data) {
		if(data != null && !string.IsNullOrEmpty(data.SetGradeIcon)) {
			return ResourceManager.LoadSpritePool(string.Format("{0}_On", data.SetGradeIcon));
		}
		return null;
	}
		
	public Texture2D GetRealMoneyIcon() {
		return ResourceManager.LoadTexturePool("Icon_Common_Goods_RealMoney");
	}
		
	public Texture2D GetDisableSlotIcon() {
		return ResourceManager.LoadTexturePool("EmptyIcon");
	}
		
	public Texture2D GetRankSlotIcon(int rank) {
		return ResourceManager.LoadTexturePool(GameConstant.SlotIcon.GetRankSlotIcon(rank));
	}

	public Texture2D GetItemIcon(ItemType type, int itemID = 0) {
		switch(type) {
			case ItemType.Gold:
				return ResourceManager.LoadTexturePool("Icon_Common_Goods_Gold");
            case ItemType.Cash:
                return ResourceManager.LoadTexturePool("Icon_Common_Goods_Cash");
            case ItemType.ActionPoint:
                return ResourceManager.LoadTexturePool("Icon_Common_Goods_DungeonAP");
            case ItemType.Exp:
                return ResourceManager.LoadTexturePool("IconExp");
            case ItemType.FriendshipPoint:
                return ResourceManager.LoadTexturePool("Icon_Common_Goods_Friend");
            case ItemType.HonorPoint:
                return ResourceManager.LoadTexturePool("Icon_Common_Goods_Honor");
            case ItemType.ArenaTicket:
                return ResourceManager.LoadTexturePool("Icon_Common_Goods_ArenaAP");
            case ItemType.AcademySp:
                return ResourceManager.LoadTexturePool("Icon_Common_Goods_AcademySP");
            case ItemType.SecretDungeonOpenTicket:
                return ResourceManager.LoadTexturePool("Icon_Common_Mission_SecretDungeonTicket");
            case ItemType.GuildShopPoint:
                return ResourceManager.LoadTexturePool("Icon_Common_GuildShop_GuildShopPoint");

            case ItemType.Character:
				return GetCharacterIcon((ChrID)itemID);
            case ItemType.Equipment:
                return GetEquipmentIcon((EquipmentID)itemID);
            case ItemType.AwakenMaterial:
                return GetAwakenMaterialIcon((AwakenMaterialID)itemID);
            case ItemType.MoonStone:
                return GetMoonStoneIcon((MoonStoneID)itemID);
            case ItemType.Piece:
                return GetHeroPieceIcon((HeroPieceID)itemID);
            case ItemType.BuffItem:
                return GetBuffItemIcon((BuffItemID)itemID);
            case ItemType.SeasonEventGoods:
                return GetSeasonEventGoodsIcon((SeasonEventGoodsID)itemID);
			
		    default:
		        return null;
		}
	}

	public string GetItemName(ItemType type, int itemID) {
		switch(type) {
			case ItemType.Gold:
				return GetString(StringID.NameItemTypeGold);
            case ItemType.Cash:
                return GetString(StringID.NameItemTypeCash);
            case ItemType.ActionPoint:
                return GetString(StringID.NameItemTypeActionPoint);
            case ItemType.Exp:
                return GetString(StringID.NameItemTypeExp);
            case ItemType.FriendshipPoint:
                return GetString(StringID.NameItemTypeFriendshipPoint);
            case ItemType.HonorPoint:
                return GetString(StringID.NameItemTypeHonorPoint);
            case ItemType.ArenaTicket:
                return GetString(StringID.NameItemTypeArenaTicket);
            case ItemType.GuildShopPoint:
                return GetString(StringID.NameItemTypeGuildShopPoint);
			
		    case ItemType.Character:
		        CharacterData characterData = GetCharacterData((ChrID)itemID);
		        if(characterData != null) {
		            return GetString(characterData.Name);
		        }
				break;
            case ItemType.Equipment:
                EquipmentData equipmentData = GetEquipmentData((EquipmentID)itemID);
                if(equipmentData != null) {
                    return GetString(equipmentData.Name);
                }
                break;
            case ItemType.AwakenMaterial:
                AwakenMaterialData awakenMaterialData = GetAwakenMaterialData((AwakenMaterialID)itemID);
                if(awakenMaterialData != null) {
                    return GetString(awakenMaterialData.Name);
                }
                break;
            case ItemType.MoonStone:
                MoonStoneData moonStoneData = GetMoonStoneData((MoonStoneID)itemID);
                if(moonStoneData != null) {
                    return GetString(moonStoneData.Name);
                }
                break;
            case ItemType.BuffItem:
                var buffItemData = GetBuffItemData((BuffItemID)itemID);
                if(buffItemData != null) { return GetString(buffItemData.Name); }
                break;
            case ItemType.SeasonEventGoods:
                var seasonEventItemData = GetSeasonEventGoodsData((SeasonEventGoodsID)itemID);
                if(seasonEventItemData != null) { return GetString(seasonEventItemData.Name); }
                break;
		}
		return string.Empty;
	}

	public string GetItemDesc(ItemType type, int itemID)
    {
		switch(type) {
            case ItemType.AwakenMaterial:
                AwakenMaterialData awakenMaterialData = GetAwakenMaterialData((AwakenMaterialID)itemID);
                if (awakenMaterialData != null) {
                    return GetString(awakenMaterialData.Desc);
                }
                break;
            case ItemType.MoonStone:
                MoonStoneData moonStoneData = GetMoonStoneData((MoonStoneID)itemID);
                if (moonStoneData != null) {
                    return GetString(moonStoneData.Desc);
                }
                break;
            case ItemType.Piece:
                var heroPieceData = Singleton<GameData>.Instance.GetHeroPieceData((HeroPieceID)itemID);
                if (heroPieceData != null) {
                    return GetString(heroPieceData.HeroPieceDesc);
                }
                break;
            case ItemType.SeasonEventGoods:
                var seasonEventGoodsData = GetSeasonEventGoodsData((SeasonEventGoodsID)itemID);
                if (seasonEventGoodsData != null) {
                    return GetString(seasonEventGoodsData.Desc);
                }
                break;
        }
		return string.Empty;
	}

	public string GetItemCountString(ItemType type, int itemID, int num, bool isShowX=false) {
        int itemCnt = num;
		if(type == ItemType.ActionPoint) {
			if(itemID == 0) {
                return "Max";
			}
			if(itemCnt <= 1) {
				return string.Format("{0}", itemID*itemCnt);
			}
			return string.Format("{0} X {1}", itemID, itemCnt);
		} else {
			if(isShowX) {
				return string.Format("X{0:N0}", itemCnt);
			}
			return string.Format("{0:N0}", itemCnt);
		}
	}

	public Texture2D GetQuestTypeIcon(QuestType questType) {
		switch(questType) {
			case QuestType.Invalid:
				return null;
			case QuestType.Daily:
				return ResourceManager.LoadTexturePool("IconDailyMission");
			case QuestType.Weekly:
				return ResourceManager.LoadTexturePool("IconWeeklyMission");
			case QuestType.Achievement:
                return ResourceManager.LoadTexturePool("IconAchievement");
            case QuestType.Event:
                return ResourceManager.LoadTexturePool("IconEventMission");
			default:
				return null;
		}
	}

	public Texture2D GetQuestIcon(QuestData data) {
		if(data != null && !string.IsNullOrEmpty(data.QuestIcon)) {
			return ResourceManager.LoadTexturePool(data.QuestIcon);
		}
		return null;
	}

	public Texture2D GetSummonIcon(GachaData data) {
		if(data != null && !string.IsNullOrEmpty(data.GachaIcon)) {
			return ResourceManager.LoadTexturePool(data.GachaIcon);
		}
		return null;
	}
		
	public Texture2D GetShopIcon(ShopProductData data) {
		if(data != null && !string.IsNullOrEmpty(data.ProductIcon)) {
			return ResourceManager.LoadTexturePool(data.ProductIcon);
		}
		return null;
	}
		
	public Texture2D GetArenaGradeIcon(ArenaGradeID arenaGradeID) {
		var data = GetArenaGradeData(arenaGradeID);
		return GetArenaGradeIcon(data);
	}

	public Texture2D GetArenaGradeIcon(ArenaGradeData data) {
		if(data != null && !string.IsNullOrEmpty(data.GradeIcon)) {
			return ResourceManager.LoadTexturePool(data.GradeIcon);
		}
		return null;
	}

	public Texture2D GetGuildEmblemBasicIcon(GuildEmblemBasicID emblemBasicID) {
		var data = GetGuildEmblemBasic(emblemBasicID);
		return GetGuildEmblemBasicIcon(data);
	}

	public Texture2D GetGuildEmblemBasicIcon(GuildEmblemBasic data) {
		if(data != null && !string.IsNullOrEmpty(data.ResourceName)) {
			return ResourceManager.LoadTexturePool(data.ResourceName);
		}
		return null;
	}
		
	public Texture2D GetGuildEmblemPatternIcon(GuildEmblemPatternID emblemPatternID) {
		var data = GetGuildEmblemPattern(emblemPatternID);
		return GetGuildEmblemPatternIcon(data);
	}
		
	public Texture2D GetGuildEmblemPatternIcon(GuildEmblemPattern data) {
		if(data != null && !string.IsNullOrEmpty(data.ResourceName)) {
			return ResourceManager.LoadTexturePool(data.ResourceName);
		}
		return null;
	}
		
	public Texture2D GetGuildSkillIcon(GuildSkillID guildSkillID) {
		var data = GetGuildSkillData(guildSkillID);
		return GetGuildSkillIcon(data);
	}

	public Texture2D GetGuildSkillIcon(GuildSkillData data) {
		if(data != null && !string.IsNullOrEmpty(data.GuildSkillIcon)) {
			return ResourceManager.LoadTexturePool(data.GuildSkillIcon);
		}
		return null;
	}

	public Texture2D GetHeroPieceIcon(HeroPieceID heroPieceID) {
		var characterPieceData = GetHeroPieceData(heroPieceID);
		if(characterPieceData == null) {
			return null;
		}
		return GetCharacterIcon(characterPieceData.HeroID);
	}

	public Texture2D GetGuildDungeonTicketIcon()
	{
		return ResourceManager.LoadTexturePool("Icon_Common_GuildDungeon_GuildDungeonTicket");
	}

	public bool IsBossDungeon(DungeonData dungeonData)
	{
		if (dungeonData == null)
		{
			return false;
		}

		if (!string.IsNullOrEmpty(dungeonData.BossResourceName))
		{
			return true;
		}

		var worldData = GetWorldData(dungeonData.WorldID);
		if (worldData != null && worldData.WorldType == WorldType.GuildDungeon)
		{
			return true;
		}

		return false;
	}
		
	public WorldType GetWorldType(DungeonID dungeonID) {
		var dungeonData = GetDungeonData(dungeonID);
		if(dungeonData == null || dungeonData.ID == DungeonID.None) {
			return WorldType.None;
		}
		var worldData = GetWorldData(dungeonData.WorldID);
		if(worldData == null || worldData.ID == WorldID.None) {
			return WorldType.None;
		}
		return worldData.WorldType;
	}
		
	public Texture2D GetWorldIcon(WorldData data) {
		if(data != null && !string.IsNullOrEmpty(data.WorldIcon)) {
			return ResourceManager.LoadTexturePool(data.WorldIcon);
		}
		return null;
	}
		
	public Texture2D GetImage(string imageName, bool noBattleWarning = false) { 
		return ResourceLoader.LoadAsset<Texture2D>(imageName, noBattleWarning);
	}
		
	public Sprite GetElementalCorrelationIcon(CorrelationType type) {
		switch(type) {
			case CorrelationType.Weak:
				return ResourceManager.LoadSpritePool("MarkWeak");
            case CorrelationType.Equivalent:
                return ResourceManager.LoadSpritePool("MarkNormal");
            case CorrelationType.Strong:
                return ResourceManager.LoadSpritePool("MarkStrong");
		}
		return null;
	}
		
	public int GetMaxLevel(int rank) {
		var data = GetCharacterRankData((CharacterRankID)rank);
		if(data == null) {
			DalnoTix.LogError("failed get max level : invalid rank("+rank+")", true);
			return 1;
		}
		return data.MaxLevel;
	}
		
	public bool IsMaxLevel(int level, int rank) {
		return level >= GetMaxLevel(rank);
	}

    public bool IsSmonEvolutionMaxLevel(int level) {
        return level >= 10;
    }

    public int GetNeedExpOfUserLevel(int level) {
        var data = GetUserLevelData((UserLevelID)level);
        if(data == null) {
            DalnoTix.LogError("failed get need exp of user level : invalid level("+level+")", true);
            return 0;
        }
        return data.NeedExp;
    }
		
	public int GetNeedExpOfGuildLevel(int level) {
		var data = GetGuildLevelData((GuildLevelID)level);
		if(data == null) {
			DalnoTix.LogError("failed get need exp of guild level : invalid level("+level+")", true);
			return 0;
		}
		return data.NeedGuildExp;
	}
		
	public int GetMaxFreeAp(int level) {
		var data = GetUserLevelData((UserLevelID)level);
		if(data == null) {
			DalnoTix.LogError("failed get max free ap of user level : invalid level("+level+")", true);
			return 0;
		}
		return data.MaxFreeAp;
	}

	public static Sprite GetElementalIcon(ElementalType type) {
		var iconName = "BattleAttribute_" + type;
		return ResourceManager.LoadSpritePool(iconName);
	}

	public int GetEquipmentStripCost(int equipmentRank) {
		var data = GetStripCostData((StripCostID)equipmentRank);
		if(data == null) {
			DalnoTix.LogError("not found strip cost data : "+equipmentRank, true);
			return 0;
		}
		return data.Cost;
	}

	public RespawnData GetLastStageBossRespawnData(DungeonLevelData dungeonLevelData) {
		int stageCount = dungeonLevelData.StageDatas.Length;
		if(stageCount <= 0) {
			return null;
		}

		RespawnData bossRepawnData = null;
		StageData lastStageData = dungeonLevelData.StageDatas[stageCount-1];
		if(lastStageData!=null && lastStageData.RespawnDatas!=null && lastStageData.RespawnDatas.Length>0) {
			for( int i = 0; i < lastStageData.RespawnDatas.Length; ++i)
			{
				if( lastStageData.RespawnDatas[i].IsBoss )
				{
					bossRepawnData = lastStageData.RespawnDatas[i];
					break;
				}
			}
		}
		return bossRepawnData;
	}

	public RespawnData GetLastStageFirstRespawnData(DungeonLevelData dungeonLevelData) {
		int stageCount = dungeonLevelData.StageDatas.Length;
		if(stageCount <= 0) {
			return null;
		}

		StageData lastStageData = dungeonLevelData.StageDatas[stageCount-1];
		if(lastStageData!=null && lastStageData.RespawnDatas!=null && lastStageData.RespawnDatas.Length>0) {
			return lastStageData.RespawnDatas[0];
		}
		return null;
	}

	public string GetTimeSpanDayString(TimeSpan timeSpan, bool after = false) {
		int days = Mathf.CeilToInt((float)timeSpan.TotalDays);

		if (after)	return string.Format(GetString(StringID.UiCommonAfterDay), days);
		return			string.Format(GetString(StringID.UiShopPurchaseResetRemain), days);
	}
		
	public string GetTimeSpanHourString(TimeSpan timeSpan, bool after = false) {
		if(after) {
			return string.Format(GetString(StringID.UiCommonAfterTime), Mathf.FloorToInt((float)timeSpan.TotalHours));
		}
		return string.Format("{0}:{1:D2}", GetString(StringID.UiCommonTime), Mathf.FloorToInt((float)timeSpan.TotalHours));
	}
		
	public string GetTimeSpanMinuteString(TimeSpan timeSpan) {
		int days = Mathf.FloorToInt((float)timeSpan.TotalDays);
		if(days > 0) {
			return string.Format("{0}{1} {2:D2}:{3:D2}", days, GetString(StringID.UiCommonDay), timeSpan.Hours, timeSpan.Minutes);
		}
		return string.Format("{0:D2}:{1:D2}", Mathf.FloorToInt((float)timeSpan.TotalHours), timeSpan.Minutes);
	}
		
	public string GetTimeSpanString(TimeSpan timeSpan, bool showDays = true) {
		int days = Mathf.FloorToInt((float)timeSpan.TotalDays);
		if(days > 0 && showDays) {
			return string.Format("{0}{1} {2:D2}:{3:D2}:{4:D2}", days, GetString(StringID.UiCommonDay), timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		}
		return string.Format("{0:D2}:{1:D2}:{2:D2}", Mathf.FloorToInt((float)timeSpan.TotalHours), timeSpan.Minutes, timeSpan.Seconds);
	}

	public string GetDungeonClearTimeString(TimeSpan timeSpan) {
		int days = Mathf.FloorToInt((float)timeSpan.TotalDays);
		if(days > 0) {
			return string.Format("{0}{1} {2:D2}:{3:D2}:{4:D2}", days, GetString(StringID.UiCommonDay), timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		}

		int hours = Mathf.FloorToInt((float)timeSpan.TotalHours);
		if(hours > 0) {
			return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, timeSpan.Minutes, timeSpan.Seconds);
		}
		return string.Format("{0:D2}:{1:D2}", Mathf.FloorToInt((float)timeSpan.TotalMinutes), timeSpan.Seconds);
	}

	public int GetBuildingLevelUpNeedCost(BuildingID id, int curLv)
	{
		BuildingData data = Instance.GetBuildingData(id);
		if (data == null)
			return -1;

		switch (curLv)
		{
			case 1:
				return data.BuildingLevel1needCost;
			case 2:
				return data.BuildingLevel2needCost;
			case 3:
				return data.BuildingLevel3needCost;
			case 4:
				return data.BuildingLevel4needCost;
			case 5:
				return data.BuildingLevel5needCost;
			case 6:
				return data.BuildingLevel6needCost;
			case 7:
				return data.BuildingLevel7needCost;
			case 8:
				return data.BuildingLevel8needCost;
			case 9:
				return data.BuildingLevel9needCost;
			default:
				return -1;
		}
	}

	public int GetSkillCoolTime(SkillData skillData, SkillLevelData levelData, int level) {
		if(level < 2 || level > levelData.MaxLevel) {
			return skillData.CoolTime;
		}

		int reduceCoolTime = 0;
		if( level>=2 && levelData.Effect1==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param1;
		}
		if( level>=3 && levelData.Effect2==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param2;
		}
		if( level>=4 && levelData.Effect3==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param3;
		}
		if( level>=5 && levelData.Effect4==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param4;
		}
		if( level>=6 && levelData.Effect5==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param5;
		}
		if( level>=7 && levelData.Effect6==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param6;
		}
		if( level>=8 && levelData.Effect7==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param7;
		}
		if( level>=9 && levelData.Effect8==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param8;
		}
		if( level>=10 && levelData.Effect9==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param9;
		}
		if( level>=11 && levelData.Effect10==AdditionalSkillEffectType.ReduceCoolTime ) {
			reduceCoolTime += levelData.Param10;
		}

		return Math.Max(skillData.CoolTime-reduceCoolTime, 0);
	}

	public string GetAdditionalSkillEffectDesc(SkillData skillData, SkillLevelData levelData, int level) {
		if(level < 2 || levelData.MaxLevel < 2 || level > levelData.MaxLevel) {
			return string.Empty;
		}

		string descFormat = string.Empty;
		switch(level) {
			case 2: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect1, levelData.Param1, skillData.SkillTargetType);
			}
			break;
			case 3: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect2, levelData.Param2, skillData.SkillTargetType);
			}
			break;
			case 4: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect3, levelData.Param3, skillData.SkillTargetType);
			}
			break;
			case 5: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect4, levelData.Param4, skillData.SkillTargetType);
			}
			break;
			case 6: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect5, levelData.Param5, skillData.SkillTargetType);
			}
			break;
			case 7: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect6, levelData.Param6, skillData.SkillTargetType);
			}
			break;
			case 8: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect7, levelData.Param7, skillData.SkillTargetType);
			}
			break;
			case 9: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect8, levelData.Param8, skillData.SkillTargetType);
			}
			break;
			case 10:{
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect9, levelData.Param9, skillData.SkillTargetType);
			}
			break;
			case 11: {
				descFormat = GetAdditionalSkillEffectDesc(levelData.Effect10, levelData.Param10, skillData.SkillTargetType);
			}
			break;
		}

		if(string.IsNullOrEmpty(descFormat)) {
			return string.Empty;
		}

		return string.Format("{0}{1} {2}", GetString(StringID.UiCommonLv), level, descFormat);
	}

	public string GetAdditionalSkillEffectDesc(AdditionalSkillEffectType type, int param, SkillTargetType targetType) {
		switch(type) {
			case AdditionalSkillEffectType.IncreaseDamage:
				return string.Format(GetString(StringID.UiChaManageSkillLevelDescIncreaseDamage), param);
            case AdditionalSkillEffectType.ReduceCoolTime:
                return string.Format(GetString(StringID.UiChaManageSkillLevelDescReduceCoolTime), param);
            case AdditionalSkillEffectType.IncreaseAddDebuffChance:
                return string.Format(GetString(StringID.UiChaManageSkillLevelDescIncreaseAddDebuffChance), param);
            case AdditionalSkillEffectType.IncreaseRecovery:
                return string.Format(GetString(StringID.UiChaManageSkillLevelDescIncreaseRecover), param);
			default:
				return string.Empty;
		}
	}

	public ChrID GetHeroChrID(SecretDungeonID secretDungeonID) {
		var infoData = Instance.GetSecretDungeonInfoData(secretDungeonID);
		if(infoData == null) {
			return ChrID.None;
		}
		var pieceData = Instance.GetHeroPieceData(infoData.HeroPieceID);
		if(pieceData == null) {
			return ChrID.None;
		}
		return pieceData.HeroID;
	}

	public static int GetSlotSize(DeckType deckType) {
		// 3.4.5 업데이트 이후
		// ApplicationQuit -> UnhandledExceptionHandler -> UniWebView의 message 함수 호출 시 Exception 발생시켜 callstack 이 남음.
		// 게임 종료가 안된 상황에서 GameData가 메모리 해제 중이라 생기는 문제.
		// 특정 단말기에서 강제 앱 종료시 크래시 방지.
		if (IsApplicationIsQuitting) {
			return 0;
		}

		var data = Instance.GetDeckData(deckType);
		if(data == null) {
			DalnoTix.LogErrorFormat(true, "GameData::GetSlotSize - not found DeckData : {0}", deckType);
			return 0;
		}
		return data.SlotNum;
	}

	public void TryGetSecretDungeonModelIDs(ChrID secretDungeonChrID, out ModelData modelData, out ModelData awakenModelData) {
		modelData = null;
		awakenModelData = null;

		if(secretDungeonChrID == ChrID.None) {
			return;
		}

		CharacterData chrData = Instance.GetCharacterData(secretDungeonChrID);
		if(chrData == null) {
			DalnoTix.LogError("failed not found chraracter data : "+secretDungeonChrID, true);
			return;
		}

		ModelData model = Instance.GetModelData(chrData.ModelDataID);
		if(model == null || model.ID == ModelDataID.None) {
			DalnoTix.LogError("failed not found model data : "+chrData.ModelDataID, true);
			return;
		}

		if(model.IsAwaken) {
			awakenModelData = model;
		}
		else {
			modelData = model;
		}

		ChrID friendChrID = model.IsAwaken ? chrData.OriginChr : chrData.AwakenChr;
		if(friendChrID == ChrID.None) {
			return;
		}

		CharacterData friendChrData = Instance.GetCharacterData(friendChrID);
		if(friendChrData == null) {
			DalnoTix.LogError("failed not found chraracter data : "+friendChrID, true);
			return;
		}

		ModelData friendModel = Instance.GetModelData(friendChrData.ModelDataID);
		if(friendModel == null || friendModel.ID == ModelDataID.None) {
			DalnoTix.LogError("failed not found model data : "+friendChrData.ModelDataID, true);
			return;
		}

		if(friendModel.IsAwaken) {
			awakenModelData = friendModel;
		}
		else {
			modelData = friendModel;
		}
	}

	public static ChrData ConvertForReplay(ChrData value)
	{
		return new ChrData
		{
			ChrID			= value.ChrID,
			IsEnemy			= !value.IsEnemy,
			IsBoss			= value.IsBoss,
			Position		= value.Position,
			Name			= value.Name,
			Handle			= value.Handle,
			Rank			= value.Rank,
			Level			= value.Level,
			Hp				= value.Hp,
			MaxHp			= value.MaxHp,
			AttackPoint		= value.AttackPoint,
		};
	}

	public static ChrData[] ConvertForReplay(ChrData[] values)
	{
		return Array.ConvertAll(values, ConvertForReplay);
	}

	public static BattleMode GetBattleMode(WorldType worldType) {
		switch(worldType) {
            case WorldType.Arena: {
                return BattleMode.Arena;
            }
            case WorldType.GuildDungeon: {
                return BattleMode.GuildDungeon;
            }
            default: {
                return BattleMode.Normal;
            }
		}
	}

	public static int GetNeedEnergyForBattle(BattleMode battleMode, DungeonID dungeonID, ArenaMatchType arenaMatchType = ArenaMatchType.Normal) {
		int needEnergy = 0;
		switch(battleMode) {
			case BattleMode.Arena:
				needEnergy = (int)Instance.GetConstantValue(FloatConstantID.NeedArenaTicketForArenaBattle);
				if(arenaMatchType == ArenaMatchType.Tutorial) {
					needEnergy = 0;
				}
				break;
			case BattleMode.GuildDungeon:
				needEnergy = 1;
				break;
			default:
				needEnergy = Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(dungeonID);
				break;
		}
		return needEnergy;
	}
		
	public static Texture2D GetBattleEnergyIcon(BattleMode battleMode)
	{
		switch(battleMode)
		{
		case BattleMode.Arena:
			return Instance.GetItemIcon(ItemType.ArenaTicket, 0);
		case BattleMode.GuildDungeon:
			return Instance.GetGuildDungeonTicketIcon();
		default:
			return Instance.GetItemIcon(ItemType.ActionPoint, 0);
		}
	}
}
