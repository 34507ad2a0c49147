/*
 * Gathers UI name strings as constants so that code names each UI through one symbol and never
 * retypes the literal. Because they are const, their values are copied into any assembly that uses
 * them, so a changed value only takes effect once those users are rebuilt.
 */
namespace ProjectRpg
{
    //UI명칭
    public static class UiNames
    {
        //====================================================
        // uiManager 의 초기로딩 대상
        public const string PreloadVillageUI = "preload_villageui";
        /// <summary>
        /// Unlike the PascalCase names below, the two preload names are lower-case with
        /// underscores, so keep each value exactly as written.
        /// </summary>
        public const string PreloadTutorialUI = "preload_tutorial_ui";
        //====================================================

        public const string CharacterBoxUI = "CharacterBoxUI";

        public const string QuestUI = "QuestUI";

        public const string TotalWorldMapUI = "TotalWorldMapUI"; //월드맵 		
        public const string WorldMapUI = "WorldMapUI"; //전체맵 		
        public const string WorldMapSelectDungeonInfoUI = "WorldMapSelectDungeonInfoUI"; //정보		

        public const string SelectBattleCharacterUI = "SelectBattleCharacterUI";//배틀 캐릭터선택UI

        public const string BattleResultUI = "BattleResultUI"; //배틀 결과창
        public const string SummonHeroUI = "SummonHeroUI";//소환사 요정화면
        public const string ArenaUI = "ArenaUI"; //PVP

        /// <summary>
        /// Floating battle label names for events, buff effects, skill casting, damage, drops and
        /// recovery.
        /// </summary>
        public const string BattleEventLabelUI = "BattleEventLabelUI";

        public const string BuffEffectLabelUI = "BuffEffectLabelUI";

        public const string SkillCastingLabelUI = "SkillCastingLabelUI";

        public const string DamageLabelUI = "DamageLabelUI";
        public const string DropObjectLabelUI = "DropObjectLabelUI";
        public const string RecoveryLabelUI = "RecoveryLabelUI";

        /// <summary>
        /// Buff sign and HUD names, with separate character, boss and boss screen variants.
        /// </summary>
        public const string BuffSignUI = "BuffSignUI";
        public const string CharacterBuffSignUI = "CharacterBuffSignUI";
        public const string CharacterHudUI = "CharacterHudUI";
        public const string BossHudUI = "BossHudUI";
        public const string BossScreenHudUI = "BossScreenHudUI";

        public const string ScenarioTouchGuideUI = "ScenarioTouchGuideUI";
        public const string ScenarioCutSceneUI = "ScenarioCutSceneUI";
    }
}
