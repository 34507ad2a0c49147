/*
 * Header showing the local player's name, level, arena score, ranking and honor points. Initialize
 * copies the current values from PlayerInfo. After that, the score, ranking and honor labels
 * follow PlayerInfo's change events. The grade icon is set only when ArenaInfoManager raises its
 * ranking response event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ArenaPlayerInfoUI : BaseUI
    {
        [SerializeField]
        private RawImage m_userIcon;
        [SerializeField]
        private RawImage m_rankImage;
        [SerializeField]
        private Text m_lv;
        [SerializeField]
        private Text m_nickName;
        [SerializeField]
        private Text m_arenaScore;
        [SerializeField]
        private Text m_arenaRank;
        [SerializeField]
        private Text m_honorPoint;

        public override void Initialize()
        {
            base.Initialize();
            this.m_nickName.text = Singleton<PlayerInfo>.Instance.Nickname;
            this.m_lv.text = Singleton<PlayerInfo>.Instance.Level.ToString();
            this.SetArenaScore(Singleton<PlayerInfo>.Instance.ArenaScore);
            this.SetArenaRanking(Singleton<PlayerInfo>.Instance.ArenaRanking);
            this.SetHonorPoint(Singleton<PlayerInfo>.Instance.HonorPoint);
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            // Each handler is removed again in OnUnchainActions. A new delegate for the same
            // method and target compares equal, so the removal matches.
            Singleton<PlayerInfo>.Instance.OnActionSetArenaRanking += new Action<int>(this.SetArenaRanking);
            Singleton<PlayerInfo>.Instance.OnActionSetArenaScore += new Action<int>(this.SetArenaScore);
            Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint += new Action<int>(this.SetHonorPoint);
            Singleton<ArenaInfoManager>.Instance.OnActionResArenaRanking += new Action(this.OnResArenaRanking);
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Unsubscribing is skipped when the singleton reports that the application is
            // quitting, so Instance is not touched during shutdown.
            if (!Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetArenaRanking -= new Action<int>(this.SetArenaRanking);
                Singleton<PlayerInfo>.Instance.OnActionSetArenaScore -= new Action<int>(this.SetArenaScore);
                Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint -= new Action<int>(this.SetHonorPoint);
            }
            if (!Singleton<ArenaInfoManager>.IsApplicationIsQuitting)
            {
                Singleton<ArenaInfoManager>.Instance.OnActionResArenaRanking -= new Action(this.OnResArenaRanking);
            }
        }

        private void SetArenaRanking(int ranking)
        {
            this.m_arenaRank.text = ranking.ToString();
        }

        private void SetArenaScore(int score)
        {
            this.m_arenaScore.text = score.ToString();
        }

        private void SetHonorPoint(int honorPoint)
        {
            // N0 adds group separators and drops decimals, e.g. 1234567 shows as "1,234,567" under
            // an English culture.
            this.m_honorPoint.text = string.Format("{0:N0}", honorPoint);
        }

        private void OnResArenaRanking()
        {
            // The grade comes from ArenaInfoManager, not from the ranking number, and is cast to
            // ArenaGradeID to pick the icon.
            this.m_rankImage.texture = Singleton<GameData>.Instance.GetArenaGradeIcon((ArenaGradeID)Singleton<ArenaInfoManager>.Instance.ArenaGrade);
        }
    }
}
