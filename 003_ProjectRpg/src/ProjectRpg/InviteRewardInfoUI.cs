/*
 * Shows one invite reward tier, with its required invite count, reward icon and reward amount, for
 * the reward ID set in the inspector. Data loads from game data only on the first Initialize,
 * guarded by m_isFirstLoad.
 */
using UnityEngine.UI;
using ProjectRpg;

namespace ProjectRpg
{
    public class InviteRewardInfoUI : BaseUI
    {
        [UnityEngine.SerializeField] private InviteRewardID m_inviteRewardID;
        [UnityEngine.SerializeField] private Text m_reqText = null;
        [UnityEngine.SerializeField] private RawImage m_rewardItemIcon = null;
        [UnityEngine.SerializeField] private Text m_rewardNum = null;

        public override void Initialize()
        {
            base.Initialize();

            if (m_isFirstLoad)
            {
                InitData();
                
                m_isFirstLoad = false;
            }
        }

        private void InitData()
        {
            InviteRewardData data = Singleton<GameData>.Instance.GetInviteRewardData(m_inviteRewardID);
            // With no data for the ID, the widgets keep their prefab values; m_isFirstLoad is
            // still cleared, so the load is not retried.
            if (data == null) return;

            m_reqText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiFriendGameInviteReward), data.InviteNum);
            m_rewardItemIcon.texture = Singleton<GameData>.Instance.GetItemIcon(data.RewardType, data.RewardID);
            m_rewardNum.text = Singleton<GameData>.Instance.GetItemCountString(data.RewardType, data.RewardID, data.RewardNum, false);
        }
    }
}
