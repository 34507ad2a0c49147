/*
 * Shows one event mission as a reward row. SetUp binds the mission and fills up to two reward
 * icons with count texts. Refresh then updates the target amount and sets the claim button from
 * the mission's state. The mission is held through a WeakReference wrapper, and whenever its
 * Target is null the row hides itself. A button click asks the quest controller to complete the
 * bound mission.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 이벤트 상품 정보 출력을 위한 유저 인터페이스의 컨트롤 클래스
    /// </summary>
    public class SeasonEventProductUI : BaseUI
    {
        [SerializeField]
        private Text m_itemCount;

        [SerializeField]
        private Text m_btnText;

        [SerializeField]
        private Button m_btn;

        [SerializeField]
        private RawImage m_reward01Icon;

        [SerializeField]
        private Text m_reward01ValueText;

        [SerializeField]
        private RawImage m_reward02Icon;

        [SerializeField]
        private Text m_reward02ValueText;

        /// <summary>
        /// Holds the bound mission; a null Target makes both Refresh and SetProductInfo hide the
        /// row.
        /// </summary>
        private readonly WeakReference<IMissionInfo> m_weakTargetMissionInfo = new WeakReference<IMissionInfo>(null);

        private IMissionInfo TargetMissionInfo
        {
            get { return m_weakTargetMissionInfo.Target; }
            set { m_weakTargetMissionInfo.Target = value; }
        }

        public void SetUp(IMissionInfo eventMissionInfo)
        {
            TargetMissionInfo = eventMissionInfo;
            SetProductInfo();
        }

        public void Refresh()
        {
            if (TargetMissionInfo == null)
            {
                ClearUI();
                return;
            }

            gameObject.SetActive(true);

            // Shows the mission's target value, digit-grouped, so 1000 becomes "1,000".
            m_itemCount.text = string.Format("{0:N0}", TargetMissionInfo.Condition.TargetValue);
            RefreshBtnState();
        }

        private void SetProductInfo()
        {
            if (TargetMissionInfo == null)
            {
                ClearUI();
                return;
            }

            gameObject.SetActive(true);

            // Both reward slots are reset first, so a row rebound to a mission with fewer rewards
            // drops the old icons and texts.
            m_reward01Icon.gameObject.SetActive(false);
            m_reward01ValueText.text = string.Empty;
            m_reward02Icon.gameObject.SetActive(false);
            m_reward02ValueText.text = string.Empty;

            // 실제 보상정보
            if (TargetMissionInfo.RewardInfos != null && TargetMissionInfo.RewardInfos.Count > 0)
            {
                // Every reward is passed on, but SetRewardUI ignores indexes above 1, so at most
                // two are shown.
                for (int i = 0; i < TargetMissionInfo.RewardInfos.Count; i++)
                {
                    RewardInfo rewardInfo = TargetMissionInfo.RewardInfos[i];
                    SetRewardUI(rewardInfo, i);
                }
            }

            Refresh();
        }

        private void SetRewardUI(RewardInfo rewardInfo, int index)
        {
            if (index > 1 || rewardInfo == null)
            {
                return;
            }


            // Index 0 fills the first slot and index 1 the second.
            RawImage icon = index == 0 ? m_reward01Icon : m_reward02Icon;
            Text valueText = index == 0 ? m_reward01ValueText : m_reward02ValueText;

            icon.gameObject.SetActive(true);
            icon.texture = Singleton<GameData>.Instance.GetItemIcon(rewardInfo.RewardType, rewardInfo.RewardItemID);

            // Character, equipment and moon stone rewards pass true as GetItemCountString's last
            // argument; every other type passes false.
            switch (rewardInfo.RewardType)
            {
                case ItemType.Character:
                case ItemType.Equipment:
                case ItemType.MoonStone:
                {
                    valueText.text = Singleton<GameData>.Instance.GetItemCountString(rewardInfo.RewardType, rewardInfo.RewardItemID, rewardInfo.ItemCount, true);
                    break;
                }
                default:
                {
                    valueText.text = Singleton<GameData>.Instance.GetItemCountString(rewardInfo.RewardType, rewardInfo.RewardItemID, rewardInfo.ItemCount, false);
                    break;
                }
            }
        }

        private void ClearUI()
        {
            gameObject.SetActive(false);
        }

        private void RefreshBtnState()
        {
            // Open and accepted missions get a disabled claim button and complete ones an enabled
            // claim button. Closed ones get a disabled button with the claimed text, and any other
            // state leaves the button unchanged.
            switch (TargetMissionInfo.State)
            {
                case ClientQuestState.Open:
                case ClientQuestState.Accept:
                {
                    m_btn.gameObject.SetActive(true);
                    m_btn.interactable = false;
                    m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHalloweenEventAccumulateRewardGetButton);
                    break;
                }

                case ClientQuestState.Complete:
                {
                    m_btn.gameObject.SetActive(true);
                    m_btn.interactable = true;
                    m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHalloweenEventAccumulateRewardGetButton);
                    break;
                }

                case ClientQuestState.Close:
                {
                    m_btn.gameObject.SetActive(true);
                    m_btn.interactable = false;
                    m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHalloweenEventAccumulateRewardGetComplete);
                    break;
                }
            }
        }

        public void OnClickGetReward()
        {
            // Passes the bound mission to the quest controller's completion request.
            Singleton<QuestController>.Instance.ReqCompleteMission(TargetMissionInfo);
        }
    }
}
