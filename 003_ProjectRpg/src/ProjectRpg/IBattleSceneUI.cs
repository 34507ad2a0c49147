/*
 * Exposes the battle screen's sub-panels, switches each BattleUIState on or off, signals
 * resurrection and finds a boss screen HUD by object handle.
 */
namespace ProjectRpg
{
    public interface IBattleSceneUI
    {
        BattleStageBoardUI StageBoardUI { get; }
        BattleSkillSelectUI SkillSelectUI { get; }
        BattleOptionMenuUI OptionMenuUI { get; }
        BattleSummonUI SummonUI { get; }
        BattleMiniChattingUI MiniChattingUI { get; }

        void SetBattleUIActiveState(BattleUIState state, bool isActive);
        void OnNotifyBattleResurrection();

        BossScreenHudUI GetBossScreenHudUI(int handle);
    }
}
