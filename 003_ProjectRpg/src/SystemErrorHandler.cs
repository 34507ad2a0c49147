/*
 * Restart and quit handling. RestartGame rejects None and records the mode. OnlyRestart raises
 * OnEventWillBeRestart and then loads the restart scene; Quit calls Application.Quit.
 * RequestQuitGame shows a game-over system error dialog whose confirm action quits. Close clears
 * the stored modal dialog.
 */
using ProjectRpg;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SystemErrorHandler
{
    public enum RestartMode
    {
        None,
        OnlyRestart,
        Quit,
        _Count,
    };

    static WeakReference<GameObject>   s_weakActiveModalDialog	= new WeakReference<GameObject>(null);

    static RestartMode s_restartMode = RestartMode.None;

    /// <summary>
    /// Read and written through s_weakActiveModalDialog; Close sets it to null.
    /// </summary>
    static GameObject ActiveModalDialog
    {
        get { return s_weakActiveModalDialog.Target; }
        set { s_weakActiveModalDialog.Target = value; }
    }

    public static event System.Action OnEventWillBeRestart;

    public static void RestartGame(RestartMode mode)
    {
        if (mode == RestartMode.None)
        {
            DalnoTix.LogError("RESTARTMODE is NONE");
            return;
        }

        s_restartMode = mode;

        switch (mode)
        {
            case RestartMode.OnlyRestart:
            {
                // Subscribers run before the scene load, while the current scene is still loaded.
                if (OnEventWillBeRestart != null)
                {
                    OnEventWillBeRestart();
                }

                // The scene name comes from the enum's ToString, so the enum member must match the
                // scene's name exactly.
                SceneManager.LoadScene(SceneName.RestartScene.ToString());
                break;
            }
            case RestartMode.Quit:
            {
                Application.Quit();
                break;
            }
        }
    }

    public static void RequestQuitGame()
    {
        string message = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertGameOver);
        // The village scene and any scene other than the battle scene get the dialog. In the
        // battle scene the call does nothing.
        if (SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString())
        {
            UIManager.Instance.OpenSystemErrorDialog(
                message, () => { RestartGame(RestartMode.Quit); }, Close);
        }
        else if (SceneManager.GetActiveScene().name == SceneName.BattleScene.ToString())
        {
        }
        else
        {
            UIManager.Instance.OpenSystemErrorDialog(
                message, () => { RestartGame(RestartMode.Quit); }, Close);
        }
    }

    static void Close()
    {
        ActiveModalDialog = null;
    }
}
