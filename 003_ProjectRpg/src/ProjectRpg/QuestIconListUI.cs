/*
 * Scroll list of quest icons plus a badge showing a quest count. OnRefreshQuest rebuilds the list
 * from QuestController and skips quests with no data or above the player's level. Open quests get
 * an icon placed first, Complete quests get an icon and add to the count, and Accept quests only
 * add to the count. Controller events then patch the list one quest at a time, while giving up a
 * quest or adding linked quests triggers a full rebuild. Clicking an icon asks the village scene
 * UI to open the quest list at that quest.
 */
namespace ProjectRpg {
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;
  using Protocol;

  public class QuestIconListUI : ScrollListBoxUI <int, QuestIconItemUI> {

    [SerializeField]
    private Text m_questCount = null;

    /// <summary>
    /// Count shown on the badge: it is reset on each rebuild and then adjusted by the accept and
    /// completion handlers.
    /// </summary>
    private int m_curQuestCount   = 0;

    public override void Initialize() {
      base.Initialize();

      OnRefreshQuest();
      SetQuestCountText();
    }

    protected override void OnChainActions() {
      base.OnChainActions();

      Singleton<QuestController>.Instance.OnActionResultAcceptQuest   += AcceptQuest;
      Singleton<QuestController>.Instance.OnActionResultCompleteQuest += ResultCompleteQuest;
      Singleton<QuestController>.Instance.OnActionGiveupQuest         += GiveupQuest;
      Singleton<QuestController>.Instance.OnActionQuestComplete       += CompleteQuest;
      Singleton<QuestController>.Instance.OnActionAddNewLinkQuest     += AddNewLinkQuest;
      Singleton<QuestController>.Instance.OnActionAddNewOpenQuest     += AddNewOpenQuest;
    }

    protected override void OnUnchainActions() {
      base.OnUnchainActions();

      if ( Singleton<QuestController>.IsApplicationIsQuitting == false ) {
        Singleton<QuestController>.Instance.OnActionResultAcceptQuest   -= AcceptQuest;
        Singleton<QuestController>.Instance.OnActionResultCompleteQuest -= ResultCompleteQuest;
        Singleton<QuestController>.Instance.OnActionGiveupQuest         -= GiveupQuest;
        Singleton<QuestController>.Instance.OnActionQuestComplete       -= CompleteQuest;
        Singleton<QuestController>.Instance.OnActionAddNewLinkQuest     -= AddNewLinkQuest;
        Singleton<QuestController>.Instance.OnActionAddNewOpenQuest     -= AddNewOpenQuest;
      }
    }

    /// <summary>
    /// The count and all icons are cleared first, so the rebuild can run repeatedly without
    /// duplicating rows.
    /// </summary>
    private void OnRefreshQuest() {
      m_curQuestCount   = 0;
      ClearListItems();

      foreach ( var info in Singleton<QuestController>.Instance.GetQuestEnumerable() ) {
        if ( info.Data == null ) {
          continue;
        }

        if ( info.Data.RequireLv > Singleton<PlayerInfo>.Instance.Level ) {
          continue;
        }

        switch ( info.State ) {
        case ClientQuestState.Accept:
          m_curQuestCount++;
          break;

        case ClientQuestState.Open: {
          QuestIconItemUI item  = AddListItem( info.ID, m_listRoot );
          item.SetUp( info );
          item.OnActionClickItem  += OnSelectQuest;
          // Moving open quests to the top keeps them ahead of completed ones, which stay in
          // enumeration order.
          item.transform.SetAsFirstSibling();
        }
          break;

        case ClientQuestState.Complete: {
            m_curQuestCount++;
            QuestIconItemUI item = AddListItem( info.ID, m_listRoot );
          item.SetUp( info );
          item.OnActionClickItem  += OnSelectQuest;
          }
          break;
        }
      }
    }

    private void SetQuestCountText() {
      // The count is clamped at zero because completion results decrement it. The badge's parent
      // is hidden whenever the count is zero.
      if ( m_curQuestCount < 0 ) {
        m_curQuestCount   = 0;
      }

      m_questCount.text = string.Format( "{0}", m_curQuestCount );
      m_questCount.transform.parent.gameObject.SetActive( m_curQuestCount > 0 );
    }

    private void OnSelectQuest( int questID ) {
      VillageSceneUI villageSceneUI = UIManager.Instance.GetSceneUI( SceneName.VillageScene ) as VillageSceneUI;
      // When GetSceneUI returns no VillageSceneUI, the click is ignored.
      if ( villageSceneUI == null ) {
        return;
      }

      villageSceneUI.OpenQuestListUI( questID );
    }

    /// <summary>
    /// A successful accept removes the open icon and adds the quest to the count, for example
    /// raising it from 2 to 3.
    /// </summary>
    private void AcceptQuest( PacketResultCode result, int questID ) {
      if ( result == PacketResultCode.Success ) {
        RemoveListItem( questID );
        ++m_curQuestCount;
        SetQuestCountText();
      }
    }

    /// <summary>
    /// Adds an icon for the quest that just changed to complete; the count is not changed here.
    /// </summary>
    private void CompleteQuest( QuestInfo questInfo ) {
      // open퀘스트 -> complete변경
      QuestIconItemUI item = AddListItem( questInfo.ID, m_listRoot );
      item.SetUp( questInfo );
      item.OnActionClickItem += OnSelectQuest;
      SetQuestCountText();
    }

    /// <summary>
    /// Only normal quest completions are handled. On success the icon is removed and the count
    /// drops by one, clamped at zero by SetQuestCountText.
    /// </summary>
    private void ResultCompleteQuest( PacketResultCode result, QuestType questType, int questID ) {
      if ( result == PacketResultCode.Success &&
          questType == QuestType.Normal ) {
        RemoveListItem( questID );
        --m_curQuestCount;
        SetQuestCountText();
      }
    }

    private void GiveupQuest( int questID ) {
      OnRefreshQuest();
      SetQuestCountText();
    }

    /// <summary>
    /// Only quests in the Open state are added, and they go to the top just as in a full rebuild.
    /// </summary>
    private void AddNewOpenQuest( QuestInfo questInfo ) {
      if ( questInfo.State != ClientQuestState.Open ) {
        return;
      }

      QuestIconItemUI item = AddListItem( questInfo.ID, m_listRoot );
      item.SetUp(questInfo);
      item.OnActionClickItem += OnSelectQuest;
      item.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Rebuilds the whole list from the controller rather than adding the given quests one by one.
    /// </summary>
    private void AddNewLinkQuest( List<int> openQuestList ) {
      OnRefreshQuest();
    }
  }
}
