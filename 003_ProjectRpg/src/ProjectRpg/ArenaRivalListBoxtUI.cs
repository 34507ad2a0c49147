/*
 * One row for a rival match. SetUpArenaRivalInfo loads rival data for id 0 with a zero remaining
 * time. It then shows either the rewards and battle button, or a waiting text with a countdown.
 * While battle is not yet allowed, Update recomputes the time left each frame from the stored end
 * time and the server clock.
 */
using Protocol;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    internal class ArenaRivalListBoxtUI : ArenaBaseListBoxUI
    {
        [SerializeField]
        private GameObject m_honor;
        [SerializeField]
        private GameObject m_cash;
        [SerializeField]
        private GameObject m_battleBtn;
        [SerializeField]
        private GameObject m_time;
        [SerializeField]
        private GameObject m_waitText;
        [SerializeField]
        private Text m_gainCash;
        [SerializeField]
        private Text m_gainHonorPoint;
        [SerializeField]
        private Text m_remainTimeText;
        [SerializeField]
        private Text m_ticketCost;

        private TimeSpan m_remainTime;
        /// <summary>
        /// Server time at which the wait ends, computed once from the remaining time. Update
        /// derives the countdown from it.
        /// </summary>
        private DateTime m_rivalBattleEndTime;
        /// <summary>
        /// Decides which set of objects SetUpBattleState shows, and whether Update runs the
        /// countdown.
        /// </summary>
        private bool m_canBattle;

        public void SetUpArenaRivalInfo()
        {
            base.ArenaMatchType = ArenaMatchType.ArenaMatchTypeRival;
            // With remainTime zero, m_canBattle becomes true and the end time equals the current
            // server time. As a result, the rewards and battle button are shown and Update does
            // nothing.
            this.SetRivalInfo(0);
            this.SetUpRemainTime(TimeSpan.Zero);
            this.SetUpBattleState();
        }

        private void SetUpRemainTime(TimeSpan remainTime)
        {
            this.m_remainTime = remainTime;
            this.m_canBattle = (remainTime <= TimeSpan.Zero);
            this.m_rivalBattleEndTime = Singleton<ServerTime>.Instance.CurServerTime + remainTime;
        }

        private void SetUpBattleState()
        {
            this.m_honor.SetActive(this.m_canBattle);
            this.m_cash.SetActive(this.m_canBattle);
            this.m_battleBtn.SetActive(this.m_canBattle);
            this.m_waitText.SetActive(!this.m_canBattle);
            this.m_time.SetActive(!this.m_canBattle);
        }

        private void SetRivalInfo(int rivalID)
        {
            ArenaRivalData arenaRivalData = Singleton<GameData>.Instance.GetArenaRivalData((ArenaRivalID)rivalID);
            // An unknown rival id leaves the labels and RivalDataID as they were.
            if (arenaRivalData == null)
            {
                return;
            }
            base.RivalDataID = rivalID;
            this.m_lv.text = arenaRivalData.RivalLv.ToString();
            this.m_name.text = Singleton<GameData>.Instance.GetString(arenaRivalData.RivalName);
            this.SetReward(arenaRivalData.RewardItemType01, arenaRivalData.RewardItemId01, arenaRivalData.RewardItemNum01);
            this.SetReward(arenaRivalData.RewardItemType02, arenaRivalData.RewardItemId02, arenaRivalData.RewardItemNum02);
        }

        private void SetReward(ItemType itemType, int itemid, int count)
        {
            // Only honor point and cash rewards have labels. Other item types are ignored, and a
            // second reward of the same type overwrites the first.
            switch (itemType)
            {
                case ItemType.HonorPoint:
                    this.m_gainHonorPoint.text = string.Format("+{0}", count);
                    break;
                case ItemType.Cash:
                    this.m_gainCash.text = string.Format("+{0}", count);
                    break;
            }
        }

        private void Update()
        {
            if (!this.m_canBattle)
            {
                this.m_remainTime = this.m_rivalBattleEndTime - Singleton<ServerTime>.Instance.CurServerTime;
                // Clamped at zero, so a passed end time shows 00 : 00 : 00. m_canBattle is not
                // changed here.
                if (this.m_remainTime < TimeSpan.Zero)
                {
                    this.m_remainTime = TimeSpan.Zero;
                }
                // Each part is padded to two digits, e.g. 1 hour 5 minutes 9 seconds shows as "01
                // : 05 : 09".
                this.m_remainTimeText.text = string.Format("{0:D2} : {1:D2} : {2:D2}", this.m_remainTime.Hours, this.m_remainTime.Minutes, this.m_remainTime.Seconds);
            }
        }
    }
}
