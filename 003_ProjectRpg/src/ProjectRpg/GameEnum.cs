namespace ProjectRpg
{
    /// <summary>
    /// Steps of one battle turn in order: gather commands, run them, wait for their effects, then
    /// finish.
    /// </summary>
    public enum BattleTurnJobState
    {
        ReceiveCommands,
        Execute,
        WaitFinish,
        Finish,
    }

    public enum BattleUIState
    {
        /// <summary>
        /// 던전 시작 연출로 진입
        /// </summary>
        StartStageProcess,
        /// <summary>
        /// 플레이어 차례 로 진입
        /// </summary>
        PlayerTurnReady,
        /// <summary>
        /// 자동 전투 모드 on/off
        /// </summary>
        AutoBattleMode,
        /// <summary>
        /// 전투 턴 연출로 진입
        /// </summary>
        TurnProcess,
        /// <summary>
        /// 소환몬 소환 연출로 진입
        /// </summary>
        SummonProcess,
        /// <summary>
        /// 던전 종료 (결과 보고)
        /// </summary>
        EndStage,
        /// <summary>
        /// 배틀 중 전투 불능이 되어 유저가 선택하여 부활하는 기능 시작
        /// </summary>
        BattleResurrection,

        /// <summary>
        /// Counts the states above and stays last, so a new state must go before it or arrays sized
        /// by it will be short.
        /// </summary>
        _Count,
    }

    public enum CharacterGrowthType
    {
        /// <summary>
        /// Zero is kept for no growth so a default or unset value never reads as a real growth
        /// type.
        /// </summary>
        None = 0,
        /// <summary>
        /// 계승
        /// </summary>
        PassDown,
        /// <summary>
        /// 강화
        /// </summary>
        Strengthen,
        /// <summary>
        /// 진화
        /// </summary>
        Evolution,
    }

    /// <summary>
    /// Commands are queued per turn; reactions and immediate stat changes sit in their own groups.
    /// </summary>
    public enum CommandID
    {
        AddBuff,
        RemoveBuff,
        RemoveAllBuff,    //모든 버프 삭제
        UpdateBuffInfo,
        EventBuffExecute,
        UseSkill,

        Damage,             //데미지
        Recovery,           //회복

        Revive,             //살아남
        Defeat,             //죽음
        Event,              //이벤트(연출)

        // Reaction
        Stun,               //스턴
        Sleep,              //수면
        Freeze,             //빙결

        // Immediate
        ModifyIntStat,
        ModifyIntGameInfo,

        ReadySummon,        //소환 준비
        SummonedObjectAction,//소환몬 행동
    }

    /// <summary>
    /// NotOpen sits after Close, so order does not follow progress; compare states by name, not by
    /// value.
    /// </summary>
    public enum ClientQuestState
    {
        Open = 0,
        Accept,                 //수락
        Complete,               //완료
        Close,                  //보상수령
        NotOpen,
    }

    public enum CommonSkillCameraType
    {
        EnemyCloseSingle = 0,
        EnemyCloseMany,
        EnemyFarSingle,
        EnemyFarMany,
        AllySingle,
        AllyMany,
        EnemyShort = EnemyCloseSingle,
        EnemyManyShort = EnemyCloseMany,
        EnemyLong = EnemyFarSingle,
        EnemyManyLong = EnemyFarMany,
    }

    /// <summary>
    /// Success is zero, so any nonzero code means the request failed or is still pending.
    /// </summary>
    public enum GameResultCode
    {
        Success = 0,
        Fail,
        UnknownFail,
        Duplicated,         //중복
        WaitResponse,

        NotExistCharacter,
        NotContain,
        RepresentativeCharacter,
        LockCharacter,
        ExistInDeck,

        Full,

        RankConditionError,
        StrengthenLevelConditionError,
        LevelConditionError,
        SkillLevelConditionError,
        AwakenMaterialConditionError,
        NotStrengthenTarget,

        NotEnough,
    }

    /// <summary>
    /// Layer entries hold Unity layer indices, while the Mask entries hold bit masks such as 1
    /// &lt;&lt; 15 = 32768 for Character; pass only the masks to culling or raycasts.
    /// </summary>
    [System.Flags]
    public enum GameLayer
    {
        Default = 0,
        /// <summary>
        /// Implicit values follow the previous entry, so TransparentFX is 1, IgnoreRaycast 2, UI 5,
        /// Sfx 9 and Ground 10.
        /// </summary>
        TransparentFX,
        IgnoreRaycast,
        Water = 4,
        UI,
        Highlight = 8,
        Sfx,
        Ground,
        Building = 14,
        Character = 15,
        DropItem = 16,
        SummonFade = 17,
        SkillCameraFade = 18,
        CameraActionFade = 19,

        // masking
        HighlightMask = 1 << Highlight,
        SfxMask = 1 << Sfx,
        GroundMask = 1 << Ground,
        BuildingMask = 1 << Building,
        CharacterMask = 1 << Character,
        DropItemMask = 1 << DropItem,
        SummonFadeMask = 1 << SummonFade,
        SkillCameraFadeMask = 1 << SkillCameraFade,
        CameraActionFadeMask = 1 << CameraActionFade,
    }

    public static class GameTag
    {
        public const string Untagged = "Untagged";

        public const string UICamera = "UICamera";

        public const string BattleResource = "BattleResource";

        public const string FrontBG = "FrontBG";
        public const string ScenarioUI = "ScenarioUI";

        /// <summary>
        /// Mirrors the string constants above; keep both in step when renaming a tag.
        /// </summary>
        public enum Tag
        {
            UICamera,
            BattleResource,
        }
    }
}
