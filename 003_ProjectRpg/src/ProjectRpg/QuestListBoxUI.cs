/*
 * One row in the quest list, showing the quest icon, its name, a new mark, a complete mark and a
 * selection highlight. Clicking the row raises the quest ID and turns on the highlight;
 * QuestListUI then unselects the row that was selected before.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class QuestListBoxUI : BaseUI
    {
        /// <summary>
        /// The quest is stored in m_weakQuestInfo and read back from it on every access.
        /// </summary>
        public QuestInfo QuestInfo
        {
            get => m_weakQuestInfo.Target;
            private set => m_weakQuestInfo.Target = value;
        }
        
        [SerializeField] private RawImage m_questIcon    = null;
        [SerializeField] private Text     m_questName    = null;
        [SerializeField] private GameObject m_selectImage = null;
        [SerializeField] private GameObject m_completeMark = null;
        [SerializeField] private GameObject m_newMark = null;
        
        private readonly WeakReference<QuestInfo> m_weakQuestInfo = new WeakReference<QuestInfo>(null);
        
        public event Action<int> OnActionClickItem;
        
        public void Setup( QuestInfo questInfo )
        {
            QuestInfo = questInfo;
            // If Data is null, Setup returns before touching any widget, so the row keeps its
            // previous icon, name and marks.
            if(QuestInfo.Data == null)
            {
                return;
            }

            m_questIcon.texture =  Singleton<GameData>.Instance.GetQuestIcon( QuestInfo.Data );
            m_questName.text    = Singleton<GameData>.Instance.GetString( QuestInfo.Data.QuestTitle );

            UnSelect();
            
            // Open shows the new mark and Complete shows the complete mark; Accept shows neither.
            m_newMark.SetActive(QuestInfo.State == ClientQuestState.Open);
            m_completeMark.SetActive(QuestInfo.State == ClientQuestState.Complete);
        } // Setup

        /// <summary>
        /// Reads the state again from the stored quest, so a state change on the same QuestInfo
        /// appears without calling Setup again.
        /// </summary>
        public void RefreshState()
        {
            m_newMark.SetActive(QuestInfo.State == ClientQuestState.Open);
            m_completeMark.SetActive(QuestInfo.State == ClientQuestState.Complete);
            
        } // RefreshState

        public void UnSelect()
        {
            m_selectImage.SetActive( false );
        } // UnSelect

        /// <summary>
        /// The event fires before the highlight turns on. The list's handler unselects the previous
        /// row during that call.
        /// </summary>
        public void OnClickItem()
        {
            OnActionClickItem?.Invoke( QuestInfo.ID );
            m_selectImage.SetActive( true );
        } // OnClickItem
    }
}
