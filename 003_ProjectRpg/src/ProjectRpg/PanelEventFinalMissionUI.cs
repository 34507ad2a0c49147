/*
 * Displays one global-event mission as a summary row. RefreshInfo looks the mission up in
 * QuestController and hides the whole panel when it is absent. Otherwise it fills the description
 * with progress, the first reward's icon and its name with count, and a button whose visibility
 * follows the mission state. Clicking the button raises OnActionMissionStateButton with the
 * mission ID, so the owning popup decides whether to jump to the mission or claim its reward.
 * RefreshInfo runs on Initialize and can run again whenever mission data changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using URnd = UnityEngine.Random;
using Protocol;


namespace ProjectRpg
{
    public class PanelEventFinalMissionUI : BaseUI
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
        Text m_rewardItemName = null;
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
            IMissionInfo missionInfo = QuestController.Instance.GetMissionInfo(QuestType.GlobalEvent, (int)m_eventMissionID);
            if (missionInfo == null)
            {
                ClearUI();
                return;
            }
            // Reactivated on every refresh because an earlier refresh that found no mission may
            // have hidden this object.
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
            // The placeholder is filled with TargetValue only when Condition exists. For example,
            // "Clear {0} stages" with a target of 50 becomes "Clear 50 stages".
            if (missionText.Contains("{") == true)
            {
                if (info.Condition != null)
                {
                    missionText = string.Format(missionText, info.Condition.TargetValue);
                }
            }
            // Adds the progress line under the text, e.g. "(12/50)", only when Condition is set.
            m_missionText.text = info.Condition != null ? string.Format("{0}\n({1}/{2})", missionText, info.Condition.CurrentValue, info.Condition.TargetValue) : missionText;
        }
        //============================================================
        #region << Set RawImage >>
        void SetRewardItem(IMissionInfo info)
        {
            // Only the first reward is displayed. An empty list hides the icon and leaves the name
            // label untouched.
            if (info.RewardInfos.Count <= 0)
            {
                ClearRewardItem();
                return;
            }

            RewardInfo rewardInfo = info.RewardInfos[0];
            m_rewardItemIcon.texture = GameData.Instance.GetItemIcon(rewardInfo.RewardType, rewardInfo.RewardItemID);
            string itemName = GameData.Instance.GetItemName(rewardInfo.RewardType, rewardInfo.RewardItemID);
            // Name and count, e.g. an item named Potion with ItemCount 3 reads "Potion x3".
            m_rewardItemName.text = string.Format("{0} x{1}", itemName, rewardInfo.ItemCount);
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
            // Only Complete shows the button, and it leaves the caption as it was. Open/Accept and
            // Close hide the button and set an in-progress or completed caption. Any other state
            // changes nothing.
            switch (info.State)
            {
                case ClientQuestState.Open:
                case ClientQuestState.Accept:
                    {
                        m_button.gameObject.SetActive(false);
                        m_btnText.text = GameData.Instance.GetString(StringID.UiAchievementButtonIng);
                    }
                    break;
                case ClientQuestState.Complete:
                    {
                        m_button.gameObject.SetActive(true);
                    }
                    break;
                case ClientQuestState.Close:
                    {
                        m_button.gameObject.SetActive(false);
                        m_btnText.text = GameData.Instance.GetString(StringID.UiAchievementComplete);
                    }
                    break;
            }
        }
        #endregion << Set Button >>
        #endregion << RefreshInfo >>
        #region << Callback events >>
        /// <summary>
        /// The raised ID is this panel's own mission, not its current state, so the handler must
        /// look the state up itself.
        /// </summary>
        public void OnClickMissionStateBtn()
        {
            if (OnActionMissionStateButton != null)
            {
                OnActionMissionStateButton(m_eventMissionID);
            }
        }
        #endregion << Callback events >>
    }
}
