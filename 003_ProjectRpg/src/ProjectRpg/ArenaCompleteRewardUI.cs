/*
 * Result popup for an arena reward. It shows the score and rank with thousands separators, the
 * grade icon derived from both, and one of two reward layouts. Closing is locked for three seconds
 * after Initialize. A close or back press before then completes the playing one-shot tweens found
 * by MakeOpenTweener and unlocks closing, so a second press closes. Closing clears the stored
 * reward info in ArenaInfoManager.
 */
using Protocol;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ArenaCompleteRewardUI : PopupBaseUI
    {
        [SerializeField] private RawImage m_gradeIcon;
        [SerializeField] private Text m_score;
        [SerializeField] private Text m_rank;
        [SerializeField] private GameObject m_rewardGroup1;
        [SerializeField] private GameObject m_rewardGroup2;
        [SerializeField] private Text m_goldreward1;
        [SerializeField] private Text m_goldreward2;
        [SerializeField] private CharacterBaseSlotUI m_rewardCharSlotUI;
        /// <summary>
        /// False until the three-second delay or a Skip has run.
        /// </summary>
        private bool m_canClose = false;

        private DG.Tweening.DOTweenAnimation[] m_resultTweens = null;

        public override void Initialize()
        {
            base.Initialize();
            // Both reward groups start hidden; ArenaGradeReward shows the one that matches the
            // reward count.
            m_rewardGroup1.SetActive(false);
            m_rewardGroup2.SetActive(false);
            m_canClose = false;
            // Unlocks closing after three seconds; OnWillBeClosed stops this coroutine if the
            // popup closes first.
            StartCoroutine(CoroutineUtil.DelayStart(3f, () => m_canClose = true));
        }

        public void Setup(PkArenaRewardInfo pkArenaRewardInfo)
        {
            // N0 formatting adds group separators, e.g. 12345 shows as 12,345.
            m_score.text = string.Format("{0:N0}", pkArenaRewardInfo.Score);
            m_rank.text = string.Format("{0:N0}", pkArenaRewardInfo.Ranking);
            ArenaGradeIcon(pkArenaRewardInfo.Score, pkArenaRewardInfo.Ranking);
            ArenaGradeReward(pkArenaRewardInfo.RewardList);
        }

        public void OnClickClose()
        {
            if(!m_canClose)
            {
                Skip();
                return;
            }

            // Sets the pending reward to null so ArenaInfoManager holds no reward info once the
            // popup is dismissed.
            Singleton<ArenaInfoManager>.Instance.SetArenaRewardInfo(null);
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            StopAllCoroutines();
        }

        protected override void MakeOpenTweener()
        {
            base.MakeOpenTweener();

            var temp = new System.Collections.Generic.List<DG.Tweening.DOTweenAnimation>();
            // Passing true includes inactive children, so tweens on objects not yet shown are
            // collected too.
            transform.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>(true, temp);

            if (temp.Count == 0)
                return;

            // Keeps only tweens with loops == 1, the single-run animations; looping tweens are
            // never forced to their end by Skip.
            m_resultTweens = temp.Where(tween => tween.loops == 1).ToArray();
        }

        private void ArenaGradeIcon(int arenaScore, int arenaRank)
        {
            int arenaGrade = Singleton<ArenaInfoManager>.Instance.GetArenaGrade(arenaScore, arenaRank);
            m_gradeIcon.texture = Singleton<GameData>.Instance.GetArenaGradeIcon((ArenaGradeID)arenaGrade);
        }

        private void ArenaGradeReward(System.Collections.Generic.List<PkItemInfo> pkItemInfos)
        {
            if (pkItemInfos == null || pkItemInfos.Count == 0)
                return;

            // A single reward uses the first layout and fills only the cash amount; two or more
            // use the second layout and fill both cash and character entries.
            if (pkItemInfos.Count == 1)
            {
                m_rewardGroup1.SetActive(true);

                foreach (PkItemInfo pkItemInfo in pkItemInfos)
                {
                    ItemType itemType = (ItemType)pkItemInfo.ItemType;

                    if (itemType == ItemType.Cash)
                        m_goldreward1.text = string.Format("{0:N0}", pkItemInfo.Amount);
                }
            }
            else
            {
                foreach (PkItemInfo pkItemInfo in pkItemInfos)
                {
                    m_rewardGroup2.SetActive(true);

                    switch ((ItemType)pkItemInfo.ItemType)
                    {
                        case ItemType.Cash:
                            m_goldreward2.text = string.Format("{0:N0}", pkItemInfo.Amount);
                            break;

                        case ItemType.Character:
                            m_rewardCharSlotUI.SetCharacterInfo((ChrID)pkItemInfo.ItemId);
                            break;
                    }
                }
            }
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        void Skip()
        {
            // With no tweens collected there is nothing to finish, so closing is simply unlocked.
            if (m_resultTweens == null)
            {
                m_canClose = true;
                return;
            }

            foreach (DG.Tweening.DOTweenAnimation tween in m_resultTweens)
            {
                // Inactive objects and animations whose tween was never created are left alone;
                // only tweens still playing are jumped to their end.
                if (!tween.gameObject.activeSelf)
                    continue;

                if (tween.tween == null)
                    continue;

                if (tween.tween.IsPlaying())
                    tween.DOComplete();
            }

            m_canClose = true;
        }
    }
}
