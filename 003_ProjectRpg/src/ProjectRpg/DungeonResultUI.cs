/*
 * Fills the dungeon result screen. It reads the finished dungeon from BattleInfo, finds its world,
 * and shows the result panel that matches the world type. Each nested panel class decides which of
 * its retry, next-stage and stop buttons work and what action point cost to print. The world-type
 * sets tested by the four panels do not overlap, so at most one panel is active, and other world
 * types show none. The header shows the player's action points and stays current through the
 * PlayerInfo event hooked in OnChainActions. A forced return disables the stop, world map and item
 * buttons.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class DungeonResultUI : BaseUI
    {
        [Serializable]
        public class ScenarioWorldResultPanel
        {
            public bool IsActive { get { return RootObject.activeSelf; } }
            public void SetActive(WorldType worldType)
            {
                RootObject.SetActive(worldType == WorldType.Scenario
                                  || worldType == WorldType.HellGate);
            }
            public void SetupUI(DungeonData dungeonData, bool isWin, bool isForcedGotoVillage)
            {
                var nextDungeonID = Singleton<WorldInfoManager>.Instance.GetNextPlayDungeonID(dungeonData.ID);
                // When there is no next dungeon this is null, which disables the next-stage button
                // and prints a cost of 0.
                var nextStageDungeonData = (nextDungeonID == DungeonID.None) ? null : Singleton<GameData>.Instance.GetDungeonData(nextDungeonID);

                // 다시하기 버튼 활성화
                RetryButton.interactable = (isForcedGotoVillage == false);
                // 다음스테이지 버튼 활성화
                NextStageButton.interactable = (isForcedGotoVillage == false) && (isWin == true) && (nextStageDungeonData != null);
                // 그만하기 버튼 활성화
                StopButton.interactable = (isForcedGotoVillage == false);

                int need;

                // 다시하기 소모행동력 텍스트
                need = Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(dungeonData);
                RetryConsumeApText.text = need.ToString();

                // 다음스테이지 소모행동력 텍스트
                need = (nextStageDungeonData != null) ? Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(nextStageDungeonData) : 0;
                NextStageConsumeApText.text = need.ToString();
            }
            [SerializeField] public GameObject RootObject;
            [SerializeField] public Button RetryButton;
            [SerializeField] public Text RetryConsumeApText;
            [SerializeField] public Button NextStageButton;
            [SerializeField] public Text NextStageConsumeApText;
            [SerializeField] public Button StopButton;
        }

        [Serializable]
        public class DimensionGateResultPanel
        {
            public bool IsActive { get { return RootObject.activeSelf; } }
            public void SetActive(WorldType worldType)
            {
                RootObject.SetActive(worldType == WorldType.DayOfWeek
                                  || worldType == WorldType.Secret
                                  || worldType == WorldType.Event
                                  || worldType == WorldType.Devil);
            }
            public void SetupUI(DungeonData dungeonData, bool isForcedGotoVillage)
            {
                // With this always true, retry depends only on the forced-return flag, apart from
                // the play-limit check for event worlds below.
                var isPlayable = true;   // 도전회수 무효화

                // 다시하기 버튼 활성화
                RetryButton.interactable = (isForcedGotoVillage == false) && (isPlayable == true);
                // 그만하기 버튼 활성화
                StopButton.interactable = (isForcedGotoVillage == false);

                // 다시하기 소모행동력 텍스트
                var need = Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(dungeonData);
                RetryConsumeApText.text = need.ToString();
                DimensionWorldInfo dimensionWorldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetDimensionWorldInfo(dungeonData.WorldID);
                // Without dimension world info, the retry state set above stays as it is.
                if (dimensionWorldInfo == null)
                    return;
                // For example, PlayableNum 3 with CurrentPlayNum 3 disables retry, while
                // CurrentPlayNum 2 enables it. A PlayableNum of 0 skips this check.
                if (dimensionWorldInfo.WorldType == WorldType.Event && dimensionWorldInfo.PlayableNum > 0 ) { RetryButton.interactable = dimensionWorldInfo.PlayableNum > dimensionWorldInfo.CurrentPlayNum; }
            }
            [SerializeField] public GameObject RootObject;
            [SerializeField] public Button RetryButton;
            [SerializeField] public Text RetryConsumeApText;
            [SerializeField] public Button StopButton;
        }

        [Serializable]
        public class TrialWorldResultPanel
        {
            public bool IsActive { get { return RootObject.activeSelf; } }
            public void SetActive(WorldType worldType)
            {
                RootObject.SetActive(worldType == WorldType.Trial);
            }
            public void SetupUI(DungeonData dungeonData, bool isWin, bool isForcedGotoVillage)
            {
                var nextDungeonID = Singleton<WorldInfoManager>.Instance.GetNextPlayDungeonID(dungeonData.ID);
                var nextStageDungeonData = (nextDungeonID == DungeonID.None) ? null : Singleton<GameData>.Instance.GetDungeonData(nextDungeonID);

                // A trial shows retry only after a loss, and next stage only after a win with a
                // next dungeon. A forced return hides both.
                var isRetry = (isForcedGotoVillage == false) && (isWin == false);
                var isNext = (isForcedGotoVillage == false) && (isWin == true) && (nextStageDungeonData != null);

                // 실패시 다시하기 버튼 활성화
                RetryButton.gameObject.SetActive(isRetry);
                // 성공시 다음스테이지 버튼 활성화
                NextStageButton.gameObject.SetActive(isNext);

                // 성공/실패에 따라 출력되는 버튼들을 다르게 한다.
                if (isWin == true)
                {
                    // 다음스테이지 버튼 활성화
                    NextStageButton.interactable = isNext;

                    // 다음스테이지 소모행동력 텍스트
                    int nextConsumeAp = 0;
                    if (nextStageDungeonData != null)
                    {
                        nextConsumeAp = Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(nextStageDungeonData);
                    }
                    NextStageConsumeApText.text = string.Format("{0}", nextConsumeAp);
                }
                else
                {
                    // 다시하기 버튼 활성화
                    RetryButton.interactable = isRetry;

                    // 다시하기 소모행동력 텍스트
                    int retryConsumeAp = 0;
                    if (dungeonData != null)
                    {
                        retryConsumeAp = Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(dungeonData);
                    }
                    RetryConsumeApText.text = string.Format("{0}", retryConsumeAp);
                }

                // 그만하기 버튼 활성화
                StopButton.interactable = (isForcedGotoVillage == false);
            }

            [SerializeField] public GameObject RootObject;
            [SerializeField] public Button RetryButton;
            [SerializeField] public Text RetryConsumeApText;
            [SerializeField] public Button NextStageButton;
            [SerializeField] public Text NextStageConsumeApText;
            [SerializeField] public Button StopButton;
        }

        [Serializable]
        public class GuildRaidResultPanel
        {
            public bool IsActive { get { return RootObject.activeSelf; } }
            public void SetActive(WorldType worldType)
            {
                RootObject.SetActive(worldType == WorldType.GuildDungeon);
            }
            public void SetupUI(bool isForcedGotoVillage)
            {
                // 다시하기 버튼 활성화
                RetryButton.interactable = (Singleton<GuildManager>.Instance.GuildDungeonTicket > 0) && (isForcedGotoVillage == false);
                // 그만하기 버튼 활성화
                StopButton.interactable = (isForcedGotoVillage == false);

                // 다시하기 소모행동력 텍스트
                RetryConsumeApText.text = string.Format("{0}", 1);
            }

            [SerializeField] public GameObject RootObject;
            [SerializeField] public Button RetryButton;
            [SerializeField] public Text RetryConsumeApText;
            [SerializeField] public Button StopButton;
        }
        
        [SerializeField] private Text m_playerEnergy;
        // 월드맵 버튼
        [SerializeField] private Button m_worldmapButton;
        // 아이템 버튼
        [SerializeField] private Button m_itemButton;
        // 유형별 다른 버튼
        [SerializeField] private ScenarioWorldResultPanel m_scenarioWorldResultPanel;
        // '다이멘션게이트/요일던전' 월드 게임 결과 패널
        [SerializeField] private DimensionGateResultPanel m_dimensionGateResultPanel;
        // '트라이얼' 월드 게임 결과 패널
        [SerializeField] private TrialWorldResultPanel m_trialWorldResultPanel;
        // '길드레이드' 월드 게임 결과 패널
        [SerializeField] private GuildRaidResultPanel m_guildRaidResultPanel;

        public void SetupUI(bool isForcedGotoVillage)
        {
            // The whole screen is hidden first, so an early return on bad data leaves it hidden.
            SetActive(false);
            SetPlayerActionPoint(Singleton<PlayerInfo>.Instance.ActionPoint);

            var battleClearDungeonID = Singleton<BattleInfo>.Instance.DungeonID;

            var battleDungeonData = Singleton<GameData>.Instance.GetDungeonData(battleClearDungeonID);
            if (battleDungeonData == null)
            {
                // If the dungeon or its world can't be found, setup stops with no panel filled in.
                DalnoTix.LogError("failed dungeon result setup : invalid dungeon id" + battleClearDungeonID, true);
                return;
            }
            
            var worldData = Singleton<GameData>.Instance.GetWorldData(battleDungeonData.WorldID);
            if (worldData == null)
            {
                DalnoTix.LogError("failed dungeon result setup : invalid world id" + battleDungeonData.WorldID, true);
                return;
            }

            m_worldmapButton.interactable = !isForcedGotoVillage;
            m_itemButton.interactable = !isForcedGotoVillage;

            // 시나리오일 경우
            m_scenarioWorldResultPanel.SetActive(worldData.WorldType);
            if (m_scenarioWorldResultPanel.IsActive == true)
            {
                m_scenarioWorldResultPanel.SetupUI(battleDungeonData, Singleton<BattleInfo>.Instance.IsBattleClear == true, isForcedGotoVillage);
            }

            // 다이멘션게이트/요일던전
            m_dimensionGateResultPanel.SetActive(worldData.WorldType);
            if (m_dimensionGateResultPanel.IsActive == true)
            {
                m_dimensionGateResultPanel.SetupUI(battleDungeonData, isForcedGotoVillage);
            }

            // 트라이얼
            m_trialWorldResultPanel.SetActive(worldData.WorldType);
            if (m_trialWorldResultPanel.IsActive == true)
            {
                m_trialWorldResultPanel.SetupUI(battleDungeonData, Singleton<BattleInfo>.Instance.IsBattleClear, isForcedGotoVillage);
            }

            // '길드레이드' 월드 게임 결과 패널
            m_guildRaidResultPanel.SetActive(worldData.WorldType);
            if (m_guildRaidResultPanel.IsActive == true)
            {
                m_guildRaidResultPanel.SetupUI(isForcedGotoVillage);
            }
        }
        
        #region Event Action Handler
        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<PlayerInfo>.Instance.OnActionSetActionPoint += SetPlayerActionPoint;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // While the application is quitting the singleton is not touched, so no unsubscribe
            // runs then.
            if (Singleton<PlayerInfo>.IsApplicationIsQuitting == false)
                Singleton<PlayerInfo>.Instance.OnActionSetActionPoint -= SetPlayerActionPoint;
        }

        #endregion

        #region PlayerInfo
        private void SetPlayerActionPoint(int ap)
        {
            var maxAp = Singleton<PlayerInfo>.Instance.GetMaxActionPoint();
            // For example, ap 1234 with a max of 100 gives "1,234/100", using the current
            // culture's separator.
            m_playerEnergy.text = string.Format("{0:N0}/{1}", ap, maxAp);
        }
        #endregion
    }
}
