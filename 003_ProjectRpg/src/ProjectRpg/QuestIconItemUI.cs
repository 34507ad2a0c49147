/*
 * One quest icon in the quest list. SetUp records the quest id, loads the icon from the quest data
 * and shows the new or complete marker. A click raises OnActionClickItem with that id, and the
 * handlers are dropped when the item closes.
 */
namespace ProjectRpg {

  using System;
  using UnityEngine;
  using UnityEngine.UI;

  public class QuestIconItemUI : BaseUI {

    public event Action <int> OnActionClickItem;

    [SerializeField]
    private RawImage m_questImage = null;
    [SerializeField]
    private GameObject m_complete = null;
    [SerializeField]
    private GameObject m_new = null;

    public int QuestID   { get; private set; }

    public void OnClickItem() {
      if ( OnActionClickItem != null ) {
        OnActionClickItem( QuestID );
      }
    }

    public void SetUp( QuestInfo questInfo ) {
      QuestID           = questInfo.ID;

      var pkQuestData   = Singleton<GameData>.Instance.GetQuestData( (QuestID)questInfo.ID );
      m_questImage.texture  = Singleton<GameData>.Instance.GetQuestIcon( pkQuestData );
      SetQuestState( questInfo );
    }

    protected override void OnWillBeClosed() {
      base.OnWillBeClosed();

      OnActionClickItem   = null;
    }

    private void SetQuestState( QuestInfo questInfo ) {
      // Open shows the new marker and Complete shows the complete marker; any other state, such as
      // Accept, shows neither.
      m_new.SetActive( questInfo.State == ClientQuestState.Open );
      m_complete.SetActive( questInfo.State == ClientQuestState.Complete );
    }
  }
}
