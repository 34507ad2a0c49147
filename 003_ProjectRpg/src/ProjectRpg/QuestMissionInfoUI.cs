/*
 * One mission row in the quest detail panel, showing the mission text, "current/target" progress
 * and a shortcut button. SetUI fills the row, or resets and hides it when the mission is null. For
 * an accepted quest it looks up the quest data and reads the dungeon and mission-move guide fields
 * that match the row index. A shortcut click raises the dungeon event in preference to the
 * mission-move event.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class QuestMissionInfoUI : BaseUI
    {
        [SerializeField] private Text           m_mission         = null;
        [SerializeField] private Text           m_missionProgress = null;
        [SerializeField] private Button         m_shortCutBtn     = null;
        
        /// <summary>
        /// -1 after Reset.
        /// </summary>
        public int  MissionIndex { get; private set; }
        public QuestID  QuestID { get; private set; }

        /// <summary>
        /// The shortcut targets, filled only by CheckShortCut for accepted quests.
        /// </summary>
        private DungeonID m_dungeonID;
        private MissionMoveID m_missionMoveID;
        
        public event Action<DungeonID> OnActionShortCut;
        public event Action<MissionMoveID> OnActionShortCutMissionMove;
        
        public void SetUI( MissionCondition mission, ClientQuestState questState, int index, QuestID questID )
        {
            if( mission == null )
            {
                Reset();
                return;
            }

            SetActive( true );
            
            MissionIndex = index;

            m_mission.text         = Singleton<GameData>.Instance.GetString( mission.TextStringID );
            // Progress as current over target, for example "3/10".
            m_missionProgress.text = $"{mission.CurrentValue}/{mission.TargetValue}";
            // QuestID must be set before CheckShortCut, which looks up the quest data by it.
            QuestID = questID;
            
            CheckShortCut(questState);
        }

        public void Reset()
        {
            MissionIndex = -1;
            
            QuestID = global::QuestID.None;
            
            m_mission.text              = string.Empty;
            m_missionProgress.text      = string.Empty;

            m_shortCutBtn.gameObject.SetActive( false );
            
            SetActive( false );
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
        }

        private void CheckShortCut(ClientQuestState questState)
        {
            // A quest that isn't accepted hides the button and leaves the previous targets
            // untouched; the hidden button cannot be clicked.
            if (questState != ClientQuestState.Accept)
            {
                m_shortCutBtn.gameObject.SetActive( false );    
                return;
            }
            
            // Both targets are cleared first, so an index that matches no case keeps both at None.
            m_dungeonID = DungeonID.None;
            m_missionMoveID = MissionMoveID.None;

            var questData = Singleton<GameData>.Instance.GetQuestData(QuestID);
            if (questData == null)
            {
                m_shortCutBtn.gameObject.SetActive( false );    
                return;
            }

            // Only indices 0 to 2 map to guide fields. For example, row 1 reads ConditionGuide02
            // and MissionMove02, while row 3 would get no targets and a hidden button.
            switch (MissionIndex)
            {
                case 0:
                    m_dungeonID = (DungeonID) questData.ConditionGuide01;
                    m_missionMoveID = questData.MissionMove01;
                    break;
                
                case 1:
                    m_dungeonID = (DungeonID) questData.ConditionGuide02;
                    m_missionMoveID = questData.MissionMove02;
                    break;
                
                case 2:
                    m_dungeonID = (DungeonID) questData.ConditionGuide03;
                    m_missionMoveID = questData.MissionMove03;
                    break;
            }

            // The button is shown when either target is set.
            if (m_dungeonID == DungeonID.None && m_missionMoveID == MissionMoveID.None)
            {
                m_shortCutBtn.gameObject.SetActive( false );    
            }
            else
            {
                m_shortCutBtn.gameObject.SetActive( true );    
            }
        }
        
        public void OnClickMissionShortCut()
        {
            // A dungeon target wins; the mission-move event is raised only when there is no
            // dungeon.
            if (m_dungeonID != DungeonID.None)
            {
                OnActionShortCut?.Invoke(m_dungeonID);

                return;
            }
            
            if (m_missionMoveID != MissionMoveID.None)
            {
                OnActionShortCutMissionMove?.Invoke(m_missionMoveID);
            }
        } // OnClickMissionShortCut
    }
}
