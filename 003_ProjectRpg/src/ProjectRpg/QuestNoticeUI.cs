/*
 * Shows queued mission-progress notices one at a time on a repeating timer. SetUp appends a quest
 * ID and a mission condition to two parallel lists. StartNotice runs every RefreshTime seconds: it
 * shows and removes the front pair, and destroys the UI once the queue is empty. The first notice
 * after Initialize or a close plays no extra tween; each later notice restarts the "refresh"
 * tween.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class QuestNoticeUI : BaseUI
    {
        [SerializeField] private RawImage m_questMissionIcon;
        [SerializeField] private Text     m_missionTitle;
        [SerializeField] private Text     m_missionProgressValue;
        [SerializeField] private DOTweenAnimation m_doTweenAnimation;

        /// <summary>
        /// The number of seconds between notices.
        /// </summary>
        private const float RefreshTime = 3.5f;
        /// <summary>
        /// InvokeRepeating and CancelInvoke find the method by this name, so it must match
        /// StartNotice.
        /// </summary>
        private const string InvokeFuncName = "StartNotice";

        private readonly List<int> m_questIdList = new List<int>();
        private readonly List<MissionCondition> m_noticeMissionList = new List<MissionCondition>();
        /// <summary>
        /// True until a notice has been shown; while it is true, SetUp starts the timer.
        /// </summary>
        private bool m_isFirst;
        
        public override void Initialize()
        {
            base.Initialize();
            m_doTweenAnimation.DORestartById("popup");
            m_isFirst = true;
        }

        public void SetUp(int questID, MissionCondition missionCondition)
        {
            // Both lists grow together, so the same index holds one quest's ID and its condition.
            m_questIdList.Add(questID);
            m_noticeMissionList.Add(missionCondition);
            
            // The timer starts with no delay, so the first notice appears on the first invoke.
            if(m_isFirst)
                InvokeRepeating(InvokeFuncName, 0f, RefreshTime);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Stops the timer and empties the queue, so a reopened notice starts fresh.
            CancelInvoke(InvokeFuncName);
            m_noticeMissionList.Clear();
            m_questIdList.Clear();
            m_isFirst = true;
        }

        private void StartNotice()
        {
            if( 0 < m_noticeMissionList.Count )
            {
                var questId = m_questIdList.First();
                var missionCondition = m_noticeMissionList.First();
                SetNotice(questId, missionCondition);

                // Remove deletes the first matching element, which is the front entry that was
                // just shown.
                m_questIdList.Remove(questId);
                m_noticeMissionList.Remove(missionCondition);
            }
            else
            {
                // An empty queue ends the notice and destroys the UI.
                m_isFirst = true;
                DestroyUI();
            }
        }

        private void SetNotice(int questID, MissionCondition missionCondition)
        {
            var questData = Singleton<GameData>.Instance.GetQuestData((QuestID)questID);
            m_questMissionIcon.texture = Singleton<GameData>.Instance.GetQuestIcon( questData );    
            m_missionTitle.text = Singleton<GameData>.Instance.GetString( missionCondition.TextStringID );
            m_missionProgressValue.text = $"({missionCondition.CurrentValue}/{missionCondition.TargetValue})";
            
            // Moves the notice to the front of its siblings so it draws on top.
            transform.SetAsLastSibling();

            // The first notice only clears the flag, because Initialize already played the "popup"
            // tween.
            if (m_isFirst)
            {
                m_isFirst = false;
            }
            else
            {
                m_doTweenAnimation.DORestartById("refresh");
            }
        }
    }
}
