/*
 * Game scene identifiers; None is -1, so real scenes start at 0.
 */
namespace ProjectRpg
{
    public enum SceneName
    {
        None = -1,

        InitScene = 0,
        BattleScene,
        RestartScene,
        VillageScene,
        Grassland,
        JobToolScene,
        PrologueScene,
    }
}
