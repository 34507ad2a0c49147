/*
 * Popup showing how many normal quests are completed, with a go-to-quest button and a cancel
 * button. Either button marks the completed-quest notice as ignored in QuestController and
 * destroys the popup. Go-to-quest opens the quest list directly when the village scene is active;
 * otherwise it raises OnActionGotoVillage.
 */
namespace ProjectRpg {

  using System;
  using UnityEngine;
  using UnityEngine.UI;
  using UnityEngine.SceneManagement;

  public class QuestCompleteUI : PopupBaseUI {

    [SerializeField]
    private Text m_descText = null;

    /// <summary>
    /// Raised by OnClickGotoQuest only when the active scene is not the village. It is cleared when
    /// the popup closes, so subscribers are not held afterwards.
    /// </summary>
    public event Action OnActionGotoVillage;

    public override void Initialize() {
      base.Initialize();

      SetDesc();
    }

    protected override void OnEventBackButton() {
      OnClickCancel();
    }

    protected override void OnWillBeClosed() {
      base.OnWillBeClosed();

      OnActionGotoVillage   = null;
    }

    private void SetDesc() {
      int count   = Singleton<QuestController>.Instance.GetCompletedNormalQuestCount();
      m_descText.text   = string.Format( Singleton<GameData>.Instance.GetString( StringID.UiPopupQuestCompleteDesc ), count );
    }

    public void OnClickGotoQuest() {
      // Here OpenQuestListUI receives 0, unlike the specific quest id passed when an icon in the
      // quest icon list is clicked.
      if ( SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString() ) {
        VillageSceneUI villageScene = UIManager.Instance.GetSceneUI( SceneName.VillageScene ) as VillageSceneUI;
        if ( villageScene != null ) {
          villageScene.OpenQuestListUI( 0 );
        }
      }
      else if ( OnActionGotoVillage != null ) {
        OnActionGotoVillage();
      }

      Singleton<QuestController>.Instance.SetIgnoreNotifyCompleteQuest();
      DestroyUI();
    }

    public void OnClickCancel() {
      Singleton<QuestController>.Instance.SetIgnoreNotifyCompleteQuest();
      DestroyUI();
    }
  }
}
