/*
 * Holds the state of one creature evolution: a target creature held through a weak reference,
 * counts of the two feed types chosen, and each feed's honor point cost and exp. Initialize reads
 * the cost and exp from game data and must run before feed is added. TryAddFeed and
 * TrySubtractFeed change the counts, CalculateResult previews the level and exp the feed would
 * reach, and ReqEvolution sends the counts to the server. IsWaitResponse blocks repeat requests
 * until SummonedCreatureManager forwards the response to OnHandleResEvolutionSummonedCreature,
 * which clears the feed on success and raises OnActionSmonEvolutionResult.
 */
using System;
using Protocol;

namespace ProjectRpg
{
    public class SummonedCreatureEvolution
    {
        public event Action<int/* summonedCreatureID */, PacketResultCode> OnActionSmonEvolutionResult;

        /// <summary>
        /// The weak reference does not keep the creature object alive; if it is collected,
        /// TargetSmonInfo becomes null and the slot reads as empty.
        /// </summary>
        private WeakReference<SummonedCreatureInfo> m_weakSmonInfo = new WeakReference<SummonedCreatureInfo>(null);

        private int m_smallFeedCount;
        private int m_bigFeedCount;

        private int m_smallFeedCost;
        private int m_bigFeedCost;

        private int m_smallFeedExp;
        private int m_bigFeedExp;

        public SummonedCreatureInfo TargetSmonInfo
        {
            get
            {
                return m_weakSmonInfo.Target;
            }
            private set
            {
                m_weakSmonInfo.Target = value;
            }
        }

        public int ResultLevel
        {
            get;
            private set;
        }

        public int ResultExp
        {
            get;
            private set;
        }

        public bool IsEmptyTargetSlot
        {
            get
            {
                return TargetSmonInfo == null;
            }
        }

        public bool IsWaitResponse
        {
            get;
            private set;
        }

        public void Initialize()
        {
            m_smallFeedCount = 0;
            m_bigFeedCount = 0;

            m_smallFeedCost = 0;
            m_bigFeedCost = 0;

            // A feed type with no game data keeps a cost of zero.
            var smallFeedData = GameData.Instance.GetSummonedCreatureFeedData(SummonedCreatureFeedDataType.SummonedCreatureFeed_Small);
            if (smallFeedData != null)
            {
                m_smallFeedCost = smallFeedData.FeedCost;
                m_smallFeedExp = smallFeedData.FeedExp;
            }

            var bigFeedData = GameData.Instance.GetSummonedCreatureFeedData(SummonedCreatureFeedDataType.SummonedCreatureFeed_Big);
            if (bigFeedData != null)
            {
                m_bigFeedCost = bigFeedData.FeedCost;
                m_bigFeedExp = bigFeedData.FeedExp;
            }
        }

        public void Clear()
        {
            // Clear keeps the costs and exp loaded by Initialize.
            TargetSmonInfo = null;

            ResultLevel = 0;
            ResultExp = 0;

            ClearFeedAll();

            IsWaitResponse = false;
        }

        public void SetTargetSmon(SummonedCreatureID smonID)
        {
            TargetSmonInfo = SummonedCreatureManager.Instance.GetSummonedCreatureInfo(smonID);
        }

        public GameResultCode TryAddFeed(SummonedCreatureFeedDataType feedType, out int amount)
        {
            // The counts are copied, so the stored counts change only when the new total is
            // affordable; on a refusal, amount reports the unchanged count.
            int curSmallFeedCount = m_smallFeedCount;
            int curBigFeedCount = m_bigFeedCount;

            amount = GetAmount(feedType);

            // The level cap is tested on the feed already chosen, before the new one is added. A
            // feed that takes the preview to level 10 is accepted, and the next one returns Full.
            // With no feed chosen, the check is skipped.
            if (curSmallFeedCount != 0 || curBigFeedCount != 0)
            {
                int resultLevel;
                int resultExp;
                CalculateResult(out resultLevel, out resultExp);

                if (resultLevel >= 10)
                {
                    return GameResultCode.Full;
                }
            }

            switch (feedType)
            {
                case SummonedCreatureFeedDataType.SummonedCreatureFeed_Small:
                    curSmallFeedCount++;
                    break;

                case SummonedCreatureFeedDataType.SummonedCreatureFeed_Big:
                    curBigFeedCount++;
                    break;
            }

            // The cost of the whole selection is compared with the player's honor points, and
            // nothing is deducted here; an unlisted feed type changes no count.
            bool enoughHk = EnoughHonorPointToPayFeed(curSmallFeedCount, curBigFeedCount);
            if (enoughHk)
            {
                m_smallFeedCount = curSmallFeedCount;
                m_bigFeedCount = curBigFeedCount;

                amount = GetAmount(feedType);
            }

            return enoughHk ? GameResultCode.Success : GameResultCode.NotEnough;
        }

        public bool TrySubtractFeed(SummonedCreatureFeedDataType feedType, out int amount)
        {
            switch (feedType)
            {
                case SummonedCreatureFeedDataType.SummonedCreatureFeed_Small:
                    // Decrementing below zero is undone and reported as false with amount 0; an
                    // unlisted feed type returns true with amount 0.
                    m_smallFeedCount--;
                    if (m_smallFeedCount < 0)
                    {
                        m_smallFeedCount = 0;
                        amount = 0;

                        return false;
                    }

                    amount = m_smallFeedCount;
                    break;

                case SummonedCreatureFeedDataType.SummonedCreatureFeed_Big:
                    m_bigFeedCount--;
                    if (m_bigFeedCount < 0)
                    {
                        m_bigFeedCount = 0;
                        amount = 0;

                        return false;
                    }

                    amount = m_bigFeedCount;
                    break;

                default:
                    amount = 0;
                    break;
            }

            return true;
        }

        public int GetCost()
        {
            if (IsEmptyTargetSlot)
            {
                return 0;
            }

            return GetCost(m_smallFeedCount, m_bigFeedCount);
        }

        public void CalculateResult(out int resultLevel, out int resultExp)
        {
            resultLevel = 0;
            resultExp = 0;

            if (TargetSmonInfo == null)
            {
                return;
            }

            resultLevel = TargetSmonInfo.EvolutionLevel;
            resultExp = TargetSmonInfo.Exp;

            int feedExp = 0;

            feedExp += m_smallFeedCount * m_smallFeedExp;
            feedExp += m_bigFeedCount * m_bigFeedExp;

            // At level 0 with no feed, the target's exp is returned unchanged.
            if (feedExp == 0 && resultLevel == 0)
            {
                return;
            }

            // Each pass needs GetNeedExpOfSmonEvolutionLevel(level + 1) exp within the current
            // level, and exp restarts at zero after a level up. Example: level 0, exp 30, feed exp
            // 100, needs of 80 then 120. The 80 fits, so feed drops to 50 and the level becomes 1;
            // the 120 does not fit, so the result is level 1 with exp 50. At the max level the
            // loop stops and any leftover feed exp is dropped.
            while (!GameData.Instance.IsSmonEvolutionMaxLevel(resultLevel))
            {
                int needExp = GameData.Instance.GetNeedExpOfSmonEvolutionLevel(resultLevel + 1);
                if (needExp <= (resultExp + feedExp))
                {
                    feedExp -= needExp - resultExp;

                    resultLevel = resultLevel + 1;
                    resultExp = 0;
                }
                else
                {
                    resultExp = resultExp + feedExp;
                    feedExp = 0;

                    break;
                }
            }
        }

        public void ReqEvolution()
        {
            if (IsWaitResponse)
            {
                return;
            }

            if (TargetSmonInfo == null)
            {
                return;
            }

            // The flag is set before sending, so calls made before the response arrives are
            // ignored.
            IsWaitResponse = true;

            GameRequest.Instance.EvolveSummonedCreature(new PkReqEvolutionSummonedCreature()
            {
                SummonedCreatureId = (int)TargetSmonInfo.SummonedCreatureID,
                FeedCount1 = m_smallFeedCount,
                FeedCount2 = m_bigFeedCount
            });
        }

        public void OnHandleResEvolutionSummonedCreature(PkResEvolutionSummonedCreature pkResEvolutionSummonedCreature)
        {
            // The flag is cleared for every result, while the chosen feed survives a failed
            // attempt.
            IsWaitResponse = false;

            if (pkResEvolutionSummonedCreature.Result == PacketResultCode.RC_SUCCESS)
            {
                ClearFeedAll();
            }

            if (OnActionSmonEvolutionResult != null)
            {
                OnActionSmonEvolutionResult(pkResEvolutionSummonedCreature.SummonedCreatureId, pkResEvolutionSummonedCreature.Result);
            }
        }

        private void ClearFeedAll()
        {
            m_smallFeedCount = 0;
            m_bigFeedCount = 0;
        }

        private int GetCost(int smallFeedAmount, int bigFeedAmount)
        {
            return smallFeedAmount * m_smallFeedCost + bigFeedAmount * m_bigFeedCost;
        }

        private bool EnoughHonorPointToPayFeed(int smallFeedAmount, int bigFeedAmount)
        {
            int cost = GetCost(smallFeedAmount, bigFeedAmount);

            return PlayerInfo.Instance.HonorPoint >= cost;
        }
	
        private int GetAmount(SummonedCreatureFeedDataType feedType)
        {
            switch (feedType)
            {
                case SummonedCreatureFeedDataType.SummonedCreatureFeed_Small:
                    return m_smallFeedCount;

                case SummonedCreatureFeedDataType.SummonedCreatureFeed_Big:
                    return m_bigFeedCount;
            }

            return 0;
        }
    }
}
