/*
 * Builds the scrolling quest list from QuestController, keeping only quests that have data, whose
 * required level the player has reached, and whose state is Accept, Open or Complete. Each row's
 * click goes to OnSelectQuest, which passes the ID on and unselects the row that was selected
 * before. The comparer places Complete first, then Accept, then the remaining states, with
 * ascending IDs within a state. Quests the controller reports as complete are removed, and the
 * empty notice is updated to match the item count.
 */
using Protocol;
using System;
using UnityEngine;

namespace ProjectRpg
{
    public class QuestListUI : ScrollListBoxUI<int, QuestListBoxUI>
    {
        [SerializeField] private GameObject   m_emptyNotice;

        /// <summary>
        /// The ID of the currently selected row; 0 until a row is selected.
        /// </summary>
        private int m_questID = 0;
        
        public event Action<int> OnActionClickItem;
         
        public override void Initialize()
        {
            base.Initialize();
            m_questID = 0;
            // The comparer that SortListBox uses.
            OnFuncCompareListItem = OnCompareSortQuestState;
        } // Initialize
        
        public void OnRefreshQuest()
        {
            // Every refresh rebuilds the list from scratch.
            ClearListItems();
            var refresh = false;
            foreach( var questInfo in Singleton<QuestController>.Instance.GetQuestEnumerable() )
            {
                if (questInfo.Data == null)
                {
                    continue;
                }

                // Quests above the player's level are skipped. For example, RequireLv 10 is hidden
                // at level 9 and shown at level 10.
                if (questInfo.Data.RequireLv > Singleton<PlayerInfo>.Instance.Level)
                {
                    continue;
                }
                
                // Quests in any other state get no row. The three cases add and wire their rows
                // the same way.
                switch( questInfo.State )
                {
                    case ClientQuestState.Accept:
                    {
                        QuestListBoxUI questBoxUi = AddListItem(questInfo.ID, m_listRoot);
                        questBoxUi.Setup(questInfo);
                        questBoxUi.OnActionClickItem += OnSelectQuest;

                        refresh = true;
                        break;
                    }
                    case ClientQuestState.Open:
                    {
                        QuestListBoxUI questBoxUi = AddListItem(questInfo.ID, m_listRoot);
                        questBoxUi.Setup(questInfo);
                        questBoxUi.OnActionClickItem += OnSelectQuest;

                        refresh = true;
                        break;
                    }
                    case ClientQuestState.Complete:
                    {
                        QuestListBoxUI questBoxUi = AddListItem(questInfo.ID, m_listRoot);
                        questBoxUi.Setup(questInfo);
                        questBoxUi.OnActionClickItem += OnSelectQuest;
                        refresh = true;
                        break;
                    }
                }
                
            }

            // Sorting runs only when at least one row was added.
            if( refresh )
            {
                SortListBox();
            }

            m_emptyNotice.SetActive( m_itemList.Count == 0 );
        } // OnRefreshQuest
        
        protected override void OnChainActions()
        {
            base.OnChainActions();
               
            Singleton<QuestController>.Instance.OnActionQuestComplete += CompleteQuest;
            
        } // OnChainActions

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            if( !Singleton<QuestController>.IsApplicationIsQuitting )
            {
                Singleton<QuestController>.Instance.OnActionQuestComplete -= CompleteQuest;
            }
            
        } // OnUnchainActions

        /// <summary>
        /// Clicks the first child of the scroll content, which is the top row in hierarchy order.
        /// Nothing happens when the list is empty.
        /// </summary>
        public void SelectFirstItem()
        {
            if( m_scrollRect.content.childCount > 0 )
            {
                
                var content = m_scrollRect.content.GetChild(0);
                QuestListBoxUI questListBoxUI = content.GetComponent<QuestListBoxUI>();
                questListBoxUI.OnClickItem();
            }
        }

        /// <summary>
        /// If the ID has no row, the first row is selected instead.
        /// </summary>
        public void SelectItem(int questID)
        {
            QuestListBoxUI questListBoxUI = GetListItem(questID);
            if (questListBoxUI == null)
            {
                SelectFirstItem();
                return;
            }
            
            questListBoxUI.OnClickItem();
        }

        /// <summary>
        /// Listeners are notified first. Clicking the row that is already selected changes nothing
        /// else. For example, with 5 selected, a click on 7 unselects row 5 and stores 7.
        /// </summary>
        private void OnSelectQuest( int questID )
        {
            OnActionClickItem?.Invoke(questID);
            
            if(m_questID != questID)
            {
                QuestListBoxUI questBoxUI = GetListItem(m_questID);
                if(questBoxUI != null)
                {
                    questBoxUI.UnSelect();    
                }
                
                m_questID = questID;
            }
        }
        
        /// <summary>
        /// Removes the completed quest's row; m_questID is not cleared here.
        /// </summary>
        private void CompleteQuest( QuestInfo questInfo )
        {
            RemoveListItem(questInfo.ID);
            m_emptyNotice.SetActive( m_itemList.Count == 0 );
        }

        #region Sort
        
        private int OnCompareSortQuestState( QuestListBoxUI item1, QuestListBoxUI item2  )
        {
            // A null item sorts after a non-null one; when both are null, the result is 1.
            if( item1 == null || item2 == null )
            {
                return item2 == null ? 1 : -1;
            }

            var result = CompareQuestState( item1.QuestInfo.State, item2.QuestInfo.State );
            if (result == 0)
                result = CompareInt(item1.QuestInfo.ID, item2.QuestInfo.ID);
            
            return result;
        } // OnCompareSortQuestState

        /// <summary>
        /// Complete ranks before every other state and Accept before everything except Complete.
        /// For example, Complete vs Accept gives -1, Accept vs Open gives -1, and Open vs Open
        /// gives 0.
        /// </summary>
        private int CompareQuestState( ClientQuestState item1, ClientQuestState item2 )
        {
            if( item1 == item2 )
            {
                return 0;
            }
            
            if( item1 == ClientQuestState.Complete )
            {
                return -1;
            }

            if( item2 == ClientQuestState.Complete )
            {
                return 1;
            }

            if (item1 == ClientQuestState.Accept)
            {
                return -1;
            }

            if (item2 == ClientQuestState.Accept)
            {
                return 1;
            }
            
            // The remaining pairs are ordered by descending enum value.
            return item1 < item2 ? 1 : -1;
        }

        private int CompareInt( int item1, int item2 )
        {
            if( item1 == item2 )
            {
                return 0;
            }

            return item1 < item2 ? -1 : 1;
        }
        #endregion
    }
}
