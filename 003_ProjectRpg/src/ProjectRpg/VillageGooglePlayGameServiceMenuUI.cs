/*
 * Opens the Google Play Games achievements view from a village button. Nothing happens when the
 * service is unavailable. Before login it waits for the achievements to load and then shows them;
 * once logged in, it shows them only if they have already loaded.
 */
namespace ProjectRpg
{
    using System;

    public class VillageGooglePlayGameServiceMenuUI : BaseUI
    {
        public bool IsGooglePlayServicesAvailable { get; private set; }

        public void OnClickShowAchievements()
        {
            if (!Singleton<DaGooglePlayGamesManager>.Instance.IsAvailable)
            {
                return;
            }

            if (!Singleton<DaGooglePlayGamesManager>.Instance.IsLogin)
            {
                // The lambda needs a variable declared beforehand so it can unsubscribe itself
                // after the first load, making the wait one-shot; each click before login adds
                // another one-shot handler.
                Action tempAction = null;
                tempAction = () =>
                {
                    Singleton<DaGooglePlayGamesManager>.Instance.ShowAchievements();
                    Singleton<DaGooglePlayGamesManager>.Instance.OnLoadAchievements -= tempAction;
                };

                Singleton<DaGooglePlayGamesManager>.Instance.OnLoadAchievements += tempAction;
                return;
            }

            if (Singleton<DaGooglePlayGamesManager>.Instance.IsLogin && Singleton<DaGooglePlayGamesManager>.Instance.IsLoadAchievements)
            {
                Singleton<DaGooglePlayGamesManager>.Instance.ShowAchievements();
            }
        }
    }
}
