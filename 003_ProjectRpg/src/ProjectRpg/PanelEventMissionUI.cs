/*
 * Shows one global-event mission as a list row with its description and progress, the first
 * reward's icon and count, and either an action button or a completion mark. RefreshInfo fetches
 * the mission from QuestController and hides the row if none exists. Otherwise it rebuilds each
 * part. It runs from Initialize and again whenever the parent popup refreshes missions. The button
 * raises OnActionMissionStateButton with this row's mission ID, leaving the choice between moving
 * to the mission and claiming the reward to the listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using URnd = UnityEngine.Random;
using Protocol;


namespace ProjectRpg
{
    public class PanelEventMissionUI : BaseUI
    {
        //============================================================
        #region << Fields >>
        [Header("===== Custom ===== ")]
        [SerializeField]
        EventMissionID m_eventMissionID;

        [Header("===== Cache Objects ===== ")]
        [SerializeField]
        Text m_missionText = null;
        [SerializeField]
        Button m_button = null;
        [SerializeField]
        Text m_btnText = null;

        [Header("===== Reward ===== ")]
        [SerializeField]
        RawImage m_rewardItemIcon = null;
        [SerializeField]
        Text m_rewardItemAmount = null;

        [Header("===== Complete ===== ")]
        [SerializeField]
        GameObject m_completeMark = null;
        //============================================================
        #endregion << Fields >>
        #region << Events >>
        public event Action<EventMissionID> OnActionMissionStateButton;
        #endregion << Events >>
        #region << Initialize & Finalize >>
        public override void Initialize()
        {
            base.Initialize();

            RefreshInfo();
        }
        #endregion << Initialize & Finalize >>
        #region << RefreshInfo >>
        public void RefreshInfo()
        {
            // Missions are looked up under QuestType.GlobalEvent, using the serialized ID cast to
            // int.
            IMissionInfo missionInfo = QuestController.Instance.GetMissionInfo(QuestType.GlobalEvent, (int)m_eventMissionID);
            if (missionInfo == null)
            {
                ClearUI();
                return;
            }
            // Needed because a previous refresh that found no mission deactivated this row.
            gameObject.SetActive(true);
            SetMissionTitleAndProgress(missionInfo);
            SetRewardItem(missionInfo);
            SetBtnState(missionInfo);
        }

        void ClearUI()
        {
            gameObject.SetActive(false);
        }

        void SetMissionTitleAndProgress(IMissionInfo info)
        {
            string missionText = GameData.Instance.GetString(info.DescStringID);
            // string.Format runs only when the text holds a brace and Condition exists, so
            // TargetValue fills {0}. For example, "Win {0} times" with a target of 10 becomes "Win
            // 10 times".
            if (missionText.Contains("{") == true)
            {
                if (info.Condition != null)
                {
                    missionText = string.Format(missionText, info.Condition.TargetValue);
                }
            }
            // Adds the progress line, e.g. "(3/10)", only when Condition is set.
            m_missionText.text = info.Condition != null ? string.Format("{0}\n({1}/{2})", missionText, info.Condition.CurrentValue, info.Condition.TargetValue) : missionText;
        }
        //============================================================
        #region << Set RawImage >>
        void SetRewardItem(IMissionInfo info)
        {
            // Only the first reward is used. With none, the icon is hidden.
            if (info.RewardInfos.Count <= 0)
            {
                ClearRewardItem();
                return;
            }

            RewardInfo rewardInfo = info.RewardInfos[0];
            m_rewardItemIcon.texture = GameData.Instance.GetItemIcon(rewardInfo.RewardType, rewardInfo.RewardItemID);
            // Unlike the final mission panel, this builds the amount text with
            // GameData.GetItemCountString from type, item ID and count, and shows no item name.
            m_rewardItemAmount.text = GameData.Instance.GetItemCountString(rewardInfo.RewardType, rewardInfo.RewardItemID, rewardInfo.ItemCount);
        }

        void ClearRewardItem()
        {
            m_rewardItemIcon.gameObject.SetActive(false);
        }
        #endregion << Set RawImage >>
        //============================================================
        #region << Set Button >>
        void SetBtnState(IMissionInfo info)
        {
            // 일단 초기화
            m_completeMark.SetActive(false);
            // The button is shown and the mark hidden before the switch, so each state only
            // changes what differs. States outside the switch keep this default and the previous
            // caption.
            m_button.gameObject.SetActive(true);

            switch (info.State)
            {
                case ClientQuestState.Open:
                case ClientQuestState.Accept:
                    {                        
                        m_btnText.text = GameData.Instance.GetString(StringID.UiPopupQuestButtonGuide);
                        // The guide button is greyed out when the mission has no destination
                        // (MissionMoveID.None).
                        m_button.interactable = info.MissionMoveID != MissionMoveID.None;
                    }
                    break;
                case ClientQuestState.Complete:
                    {
                        m_btnText.text = GameData.Instance.GetString(StringID.UiMailBoxButtonReceive);
                    }
                    break;
                case ClientQuestState.Close:
                    {
                        // 보상 받은 완료미션들은 완료 마크만 표시
                        m_completeMark.SetActive(true);
                        m_button.gameObject.SetActive(false);
                    }
                    break;
            }
        }
        #endregion << Set Button >>
        #endregion << RefreshInfo >>
        //============================================================
        #region << Callback events >>
        public void OnClickMissionStateBtn()
        {
            // With no listener, the click does nothing. PanelEventPopupUI subscribes to this event
            // while its actions are chained.
            if (OnActionMissionStateButton != null)
            {
                OnActionMissionStateButton(m_eventMissionID);
            }
        }
        #endregion << Callback events >>
    }
}
