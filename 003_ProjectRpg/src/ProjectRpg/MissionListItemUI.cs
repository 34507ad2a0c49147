/*
 * List row for one mission. It shows the type icon, name, description, up to two rewards with
 * tooltips and a progress bar, plus either a guide button, a reward button or a completion mark
 * depending on the mission state. SetupUI stores the mission and the click callback, then Refresh
 * rebuilds everything from the mission info. RefreshBtnState and RefreshText are public so that
 * state and text can be redrawn on their own. A click on the state button passes the stored
 * mission to the callback, and OnWillBeClosed clears that callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class MissionListItemUI : BaseUI
    {
        [SerializeField]
        private RawImage m_missionIcon = null;
        [SerializeField]
        private Text m_missionNameText = null;
        [SerializeField]
        private Text m_missionDescText = null;

        [SerializeField]
        private RawImage m_reward01Icon = null;
        [SerializeField]
        private Text m_reward01ValueText = null;
        [SerializeField]
        private RawImage m_reward02Icon = null;
        [SerializeField]
        private Text m_reward02ValueText = null;

        [SerializeField]
        private Button m_missionStateButton = null;
        [SerializeField]
        private Text m_missionStateButtonText = null;
        [SerializeField]
        private Button m_missionRewardButton = null;
        [SerializeField]
        private Text m_missionRewardButtonText = null;

        [SerializeField]
        private GameObject m_missionCompleteMark = null;

        [SerializeField]
        private Slider m_progressSlider = null;
        [SerializeField]
        private Text m_progressText = null;

        [SerializeField]
        private GameObject m_newIcon = null;

        /// <summary>
        /// Holds the displayed mission. TargetMissionInfo reads and writes its Target, and
        /// MissionID, MissionState, Refresh and RefreshText all treat a null Target as no mission.
        /// </summary>
        private readonly WeakReference<IMissionInfo> m_weakTargetMissionInfo = new WeakReference<IMissionInfo>(null);

        public int MissionID
        {
            get
            {
                // With no mission held, the ID reads 0.
                if (TargetMissionInfo == null)
                    return 0;

                return TargetMissionInfo.QuestID;
            }
        }

        public ClientQuestState MissionState
        {
            get
            {
                // With no mission held, the state reads Close, which is the same state that shows
                // the completion mark.
                if (TargetMissionInfo == null)
                    return ClientQuestState.Close;

                return TargetMissionInfo.State;
            }
        }

        private IMissionInfo TargetMissionInfo
        {
            get
            {
                return m_weakTargetMissionInfo.Target;
            }
            set
            {
                m_weakTargetMissionInfo.Target = value;
            }
        }

        public event System.Action<IMissionInfo> OnActionMissionStateButton;

        public void SetupUI(IMissionInfo info, System.Action<IMissionInfo> onClickItemMissionStateButton, bool isNew = false)
        {
            TargetMissionInfo = info;
            // This is an assignment, not +=, so any callback from an earlier setup is replaced.
            OnActionMissionStateButton = onClickItemMissionStateButton;

            m_newIcon.SetActive(isNew);
            Refresh();
        }

        public void Refresh()
        {
            if (TargetMissionInfo == null)
                return;

            // 미션 타입 아이콘 변경.
            m_missionIcon.texture = Singleton<GameData>.Instance.GetQuestTypeIcon(TargetMissionInfo.QuestType);

            // 보상 아이콘 변경.
            m_reward01Icon.gameObject.SetActive(false);
            // Both reward slots are cleared first, so a mission with fewer rewards does not keep
            // the previous mission's icons.
            m_reward01ValueText.text = string.Empty;
            m_reward02Icon.gameObject.SetActive(false);
            m_reward02ValueText.text = string.Empty;
            if (TargetMissionInfo.RewardInfos != null && TargetMissionInfo.RewardInfos.Count > 0)
            {
                for(int i = 0; i < TargetMissionInfo.RewardInfos.Count; ++i)
                {
                    var rewardInfo = TargetMissionInfo.RewardInfos[i];
                    // Every reward index is passed, but SetRewardUI ignores index 2 and above, so
                    // at most two rewards appear.
                    SetRewardUI(rewardInfo, i);
                }
            }

            // 진행도 변경.
            m_progressSlider.value = 0.0f;
            m_progressText.text = string.Empty;
            if (TargetMissionInfo.Condition != null)
            {
                // Progress is CurrentValue over TargetValue, clamped to 0..1. For example, 3 of 10
                // gives 0.3 and 12 of 10 gives 1. A TargetValue of zero or less shows a full bar,
                // while the text shows the raw values, such as "12 / 10".
                m_progressSlider.value = (TargetMissionInfo.Condition.TargetValue > 0 ? Mathf.Clamp01((float)TargetMissionInfo.Condition.CurrentValue / (float)TargetMissionInfo.Condition.TargetValue) : 1.0f);
                m_progressText.text = string.Format("{0} / {1}", TargetMissionInfo.Condition.CurrentValue, TargetMissionInfo.Condition.TargetValue);
            }

            // 보상 아이템 툴팁 셋팅
            SetRewardIconTooltip(TargetMissionInfo.RewardInfos);

            RefreshBtnState();
            RefreshText();
        }

        public void RefreshBtnState()
        {
            m_missionStateButton.gameObject.SetActive(false);
            m_missionRewardButton.gameObject.SetActive(false);
            m_missionCompleteMark.SetActive(false);

            // All three indicators are hidden above, so at most one shows. Open and Accept show
            // the state button, Complete shows the reward button and Close shows the mark; other
            // states show none.
            switch (TargetMissionInfo.State)
            {
                case ClientQuestState.Open:
                case ClientQuestState.Accept:
                    {
                        m_missionStateButton.gameObject.SetActive(true);
                        // The state button stays visible but can only be clicked when
                        // MissionMoveID is not None.
                        m_missionStateButton.interactable = (TargetMissionInfo.MissionMoveID != MissionMoveID.None);
                    }
                    break;
                case ClientQuestState.Complete:
                    {
                        m_missionRewardButton.gameObject.SetActive(true);
                    }
                    break;
                case ClientQuestState.Close:
                    {
                        m_missionCompleteMark.SetActive(true);
                    }
                    break;
                default:
                    break;
            }            
        }

        public void RefreshText()
        {
            if (TargetMissionInfo == null)
                return;

            // 미션 이름, 설명
            m_missionNameText.text = Singleton<GameData>.Instance.GetString(TargetMissionInfo.NameStringID);
            string str = Singleton<GameData>.Instance.GetString(TargetMissionInfo.DescStringID);
            // The description is formatted with TargetValue only when it contains a brace and a
            // condition exists. For example, "Win {0} times" with TargetValue 5 becomes "Win 5
            // times".
            if (str.Contains("{") && TargetMissionInfo.Condition != null)
                str = string.Format(str, TargetMissionInfo.Condition.TargetValue);
            m_missionDescText.text = str;            

            // 미션 상태 텍스트 업데이트
            switch (TargetMissionInfo.State)
            {
                case ClientQuestState.Open:
                case ClientQuestState.Accept:
                    {
                        // A MissionMoveID of None labels the button with the in-progress string,
                        // and any other value with the guide string. This matches the button being
                        // clickable only in the second case.
                        var missionStateButtonText = TargetMissionInfo.MissionMoveID == MissionMoveID.None ? Singleton<GameData>.Instance.GetString(StringID.UiAchievementButtonIng) : Singleton<GameData>.Instance.GetString(StringID.UiPopupQuestButtonGuide);
                        m_missionStateButtonText.text = missionStateButtonText;
                    }
                    break;
                case ClientQuestState.Complete:
                    {
                        m_missionRewardButtonText.text = Singleton<GameData>.Instance.GetString(StringID.UiAchievementButtonReward);
                    }
                    break;
                // Close and other states leave both button texts unchanged, since RefreshBtnState
                // hides both buttons for them.
                default:
                    break;
            }            
        }

        public void OnClickMissionStateButton()
        {
            // The stored mission is passed as it is, so it may be null if no mission is held.
            if (OnActionMissionStateButton != null)
                OnActionMissionStateButton.Invoke(TargetMissionInfo);
        }

        #region BaseUI Methods
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // The new badge and the callback are cleared so neither one carries into the next
            // SetupUI.
            m_newIcon.SetActive(false);

            this.OnActionMissionStateButton = null;
        }
        #endregion // BaseUI Methods

        #region Private Functions
        private void SetRewardUI(RewardInfo rewardInfo, int index)
        {
            // Only indexes 0 and 1 have widgets. A higher index or a null reward leaves the slot
            // hidden, as Refresh left it.
            if(2 <= index || rewardInfo == null)
                return;            

            var rewardIcon = index == 0 ? m_reward01Icon : m_reward02Icon;
            var rewardValueText = index == 0 ? m_reward01ValueText : m_reward02ValueText;

            rewardIcon.gameObject.SetActive(true);
            rewardIcon.texture = Singleton<GameData>.Instance.GetItemIcon(rewardInfo.RewardType, rewardInfo.RewardItemID);
            // Character, Equipment and MoonStone rewards pass true as the count-format flag, and
            // every other type passes false.
            switch (rewardInfo.RewardType)
            {
                // 아이템 개수3자리마다 구분 출력.
                case ItemType.Character:
                case ItemType.Equipment:
                case ItemType.MoonStone:
                    rewardValueText.text = Singleton<GameData>.Instance.GetItemCountString(rewardInfo.RewardType, rewardInfo.RewardItemID, rewardInfo.ItemCount, true);
                    break;

                default:
                    rewardValueText.text = Singleton<GameData>.Instance.GetItemCountString(rewardInfo.RewardType, rewardInfo.RewardItemID, rewardInfo.ItemCount, false);
                    break;
            }
        }

        private void SetRewardIconTooltip(System.Collections.Generic.List<RewardInfo> rewardInfos)
        {
            // Tooltips are set for each reward present: one reward sets only the first icon, and
            // two or more set both.
            if (rewardInfos == null)
                return;

            if (rewardInfos.Count > 0)
            {
                SetRewardIconTooltip(m_reward01Icon.gameObject, rewardInfos[0]);
            }

            if (rewardInfos.Count > 1)
            {
                SetRewardIconTooltip(m_reward02Icon.gameObject, rewardInfos[1]);
            }
        }

        private void SetRewardIconTooltip(GameObject icon, RewardInfo rewardInfo)
        {
            if (icon != null && rewardInfo != null)
            {                
                TooltipUtil.SetGeneralTooltip(icon, rewardInfo.RewardType, rewardInfo.RewardItemID);                
            }
            else
            {
                // When the icon or the reward is missing, the call is still made, with a null
                // object, ItemType.None and item 0.
                TooltipUtil.SetGeneralTooltip(null, ItemType.None, 0);
            }
        }
        #endregion // Private Functions
    }
}
