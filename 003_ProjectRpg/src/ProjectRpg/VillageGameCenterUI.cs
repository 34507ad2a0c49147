/*
 * Base UI exposing an achievements click handler, OnClickShowAchievements, for a button to call.
 */
namespace ProjectRpg
{
    public class VillageGameCenterUI : BaseUI
    {
        public void OnClickShowAchievements()
        {
        }
    }
}
