/*
 * Shows the weekly guild dungeon result popup: the grade reached, coloured by grade, and one
 * reward per RewardInfo slot. Initialize clears the view and starts a 3-second timer. Until the
 * timer fires, or until Skip runs, a close press completes the one-shot DOTween animations
 * collected by MakeOpenTweener instead of closing. A real close clears the stored weekly result in
 * GuildManager before the popup is destroyed.
 */
namespace ProjectRpg
{
    using Protocol;
    using DG.Tweening;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildDungeonCompleteRewardUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_gradeText = null;
        [SerializeField]
        private RewardInfo[] m_rewardInfos = null;

        /// <summary>
        /// Stays false until the 3-second delay or Skip sets it; OnClickClose destroys the popup
        /// only while it is true.
        /// </summary>
        private bool m_canClose;
        /// <summary>
        /// Child DOTween animations with exactly one loop, gathered by MakeOpenTweener; null if
        /// none were found.
        /// </summary>
        private DOTweenAnimation[] m_resultTweens;

        //----------------------------------------------------------------------	
        [System.Serializable]
        private class RewardInfo
        {
            [SerializeField]
            public GameObject Root;
            [SerializeField]
            public RawImage RewardIcon;
            [SerializeField]
            public Text RewardAmountText;

            /// <summary>
            /// None hides the slot. Character and Equipment are not valid rewards here, so the slot
            /// is hidden and an error is logged. Any other type shows its icon and amount.
            /// </summary>
            public void SetRewardInfo(ItemType itemType, int itemID, int amount)
            {
                if (itemType == ItemType.None)
                {
                    Root.SetActive(false);
                    return;
                }

                switch (itemType)
                {
                    case ItemType.Character:
                        Root.SetActive(false);
                        DalnoTix.LogError("invalid guild dungeon end reward type : " + itemType);
                        break;
                    case ItemType.Equipment:
                        Root.SetActive(false);
                        DalnoTix.LogError("invalid guild dungeon end reward type : " + itemType);
                        break;
                    default:
                        Root.SetActive(true);
                        RewardIcon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemID);
                        RewardAmountText.text = string.Format("{0:N0}", amount);
                        break;
                }
            }
        }
        
        //----------------------------------------------------------------------	
        public override void Initialize()
        {
            base.Initialize();
            
            m_gradeText.text = string.Empty;

            // Every slot starts hidden, so slots that SetupUI does not fill stay invisible.
            foreach (var resuleInfo in m_rewardInfos)
            {
                resuleInfo.SetRewardInfo(ItemType.None, 0, 0);
            }

            m_canClose = false;

            // Closing is blocked for 3 seconds; OnWillBeClosed stops this coroutine if the popup
            // closes first.
            StartCoroutine(CoroutineUtil.DelayStart(3.0f, () =>
            {
                m_canClose = true;
            }));
        }

        public void SetupUI(PkGuildDungeonWeeklyResultInfo pkGuildDungeonWeeklyResultInfo)
        {
            // Without result data the popup calls OnClickClose; while m_canClose is false, that
            // only skips the animations.
            if (pkGuildDungeonWeeklyResultInfo == null)
            {
                OnClickClose();
                return;
            }

            SetGradeText((GuildDungeonGradeID)pkGuildDungeonWeeklyResultInfo.GradeId);
            SetRewarInfo(pkGuildDungeonWeeklyResultInfo.RewardList);
        }

        public void OnClickClose()
        {
            // A press during the animations completes them and unlocks closing, so a second press
            // is needed to close.
            if (!m_canClose)
            {
                Skip();
                return;
            }

            // Clears the stored weekly result before the popup is destroyed.
            Singleton<GuildManager>.Instance.SetGuildDungeonWeeklyResultInfo(null);
            DestroyUI();
        }

        //----------------------------------------------------------------------	
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            StopAllCoroutines();
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        protected override void MakeOpenTweener()
        {
            base.MakeOpenTweener();
            var tweens = new List<DOTweenAnimation>();
            // Inactive children are included, so animations on objects that become visible later
            // are collected as well.
            gameObject.transform.GetComponentsInChildren(true, tweens);
            if (tweens.Count == 0)
            {
                return;
            }

            // Only single-run animations are kept, so Skip never forces looping ones to complete
            // (DOTween uses -1 for endless loops).
            m_resultTweens = tweens.Where(tween => tween.loops == 1).ToArray();
        }

        private void SetGradeText(GuildDungeonGradeID gradeID)
        {
            // An unknown grade leaves the text empty, as Initialize set it.
            GuildDungeonGradeData gradeData = Singleton<GameData>.Instance.GetGuildDungeonGradeData(gradeID);
            if (gradeData != null)
            {
                m_gradeText.text = Singleton<GameData>.Instance.GetString(gradeData.GradeName);
                m_gradeText.color = GameConstant.GuildDungeonGradeColor.GetColor(gradeData.ID);
            }
        }

        private void SetRewarInfo(List<PkItemInfo> pkItemInfos)
        {
            if (pkItemInfos == null || pkItemInfos.Count == 0)
            {
                return;
            }

            // Rewards map to slots by index, and rewards beyond the slot count are dropped; with 3
            // rewards and 2 slots, only the first two are shown.
            for (int i = 0; i < pkItemInfos.Count; ++i)
            {
                if (i >= m_rewardInfos.Length)
                {
                    break;
                }
                m_rewardInfos[i].SetRewardInfo((ItemType)pkItemInfos[i].ItemType, pkItemInfos[i].ItemId, pkItemInfos[i].Amount);
            }
        }

        private void Skip()
        {
            // With no animations collected there is nothing to finish, so closing is simply
            // unlocked.
            if (m_resultTweens == null)
            {
                m_canClose = true;
                return;
            }

            foreach (var tween in m_resultTweens)
            {
                // Tweens on inactive objects, or tweens not yet created (tween is null), are
                // skipped; playing tweens jump to their end state.
                if (!tween.gameObject.activeSelf)
                {
                    continue;
                }
                if (tween.tween == null)
                {
                    continue;
                }
                if (tween.tween.IsPlaying())
                {
                    tween.DOComplete();
                }
            }
            m_canClose = true;
        }
    }
}
