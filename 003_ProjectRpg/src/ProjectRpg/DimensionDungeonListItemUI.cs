/*
 * Shows one dungeon row in the dimension dungeon list. SetupUI resets the row, then reads a
 * DungeonStateInfo to set the status marks, the battle button, the representative enemy, the name,
 * the action point cost and whether the button can be pressed. Pressing the battle button raises
 * OnActionSelectDungeonBattle with the stored world and dungeon ids, which the owning list
 * forwards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 던전 목록 아이템 UI
    /// </summary>
    internal class DimensionDungeonListItemUI : BaseUI
    {
        #region SerializeField

        [SerializeField] Text m_dungeonName;
        [SerializeField] GameObject m_clearMark;
        [SerializeField] GameObject m_readyMark;
        [SerializeField] GameObject m_lockMark;
        [SerializeField] Button m_battleButton;
        [SerializeField] Text m_actionPointText;
        [SerializeField] WorldMapSelectDungeonEnemySlot m_enemySlotUI;

        #endregion

        private WorldID m_worldID = WorldID.None;
        private DungeonID m_dungeonID = DungeonID.None;

        /// <summary>
        /// Raised with the row's world and dungeon ids when the battle button is pressed.
        /// </summary>
        public event System.Action<WorldID, DungeonID> OnActionSelectDungeonBattle;
        
        // 던전 목록 세팅
        public void SetupUI(DungeonStateInfo dungeonStateInfo)
        {
            // Clear runs first, so a reused row loses the marks and ids of its previous dungeon.
            // With null input the row stays cleared, with the battle button visible.
            Clear();

            if (dungeonStateInfo == null || dungeonStateInfo.DungeonData == null)
                return;

            m_dungeonID = dungeonStateInfo.DungeonID;
            m_worldID = dungeonStateInfo.WorldID;

            // A cleared dungeon shows only the clear mark. The ready and lock marks are set only
            // for uncleared dungeons.
            if (dungeonStateInfo.IsClear)
                m_clearMark.SetActive(dungeonStateInfo.IsClear);
            else
            {
                m_readyMark.SetActive(dungeonStateInfo.State == DungeonStateInfo.DungeonState.Battle);
                m_lockMark.SetActive(dungeonStateInfo.State == DungeonStateInfo.DungeonState.Lock);
            }

            // The button follows the Battle state alone, so a cleared dungeon still in Battle
            // state keeps its button.
            m_battleButton.gameObject.SetActive(dungeonStateInfo.State == DungeonStateInfo.DungeonState.Battle);

            // Reads m_dungeonID, so it must run after the ids are stored above.
            SetDungeonEnemy();

            m_dungeonName.text = Singleton<GameData>.Instance.GetString(dungeonStateInfo.DungeonData.Name);

            int actionPointCost = Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(dungeonStateInfo.DungeonData);
            m_actionPointText.text = actionPointCost.ToString();

            SetEventDungeonPlayable();
        }

        // 선택한 던전 전장 이동
        public void OnClickBattleButton()
        {
            // Ignores clicks on a row that was never set up with valid ids.
            if (m_worldID == WorldID.None || m_dungeonID == DungeonID.None)
                return;

            if (OnActionSelectDungeonBattle != null)
                OnActionSelectDungeonBattle.Invoke(m_worldID, m_dungeonID);
        }


        // 초기화
        private void Clear()
        {
            m_worldID = WorldID.None;
            m_dungeonID = DungeonID.None;

            m_clearMark.SetActive(false);
            m_readyMark.SetActive(false);
            m_lockMark.SetActive(false);

            m_battleButton.gameObject.SetActive(true);
        }

        // 던전 대표 적 세팅
        private void SetDungeonEnemy()
        {
            var dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(m_dungeonID);
            if (dungeonLevelData == null)
            {
                DalnoTix.LogError("not found dungeonLevelData : " + m_dungeonID);
                return;
            }

            // Prefers the boss of the last stage. If none is found it logs and falls back to that
            // stage's first respawn, which the slot receives even if it is also null.
            var respawnData = Singleton<GameData>.Instance.GetLastStageBossRespawnData(dungeonLevelData);
            if (respawnData == null)
            {
                DalnoTix.LogError("error day of week list box ui : not found boss respawn data : " + m_dungeonID);
                respawnData = Singleton<GameData>.Instance.GetLastStageFirstRespawnData(dungeonLevelData);
            }
            m_enemySlotUI.SetCharacter(respawnData);
        }

        private void SetEventDungeonPlayable()
        {
            var worldInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetDimensionWorldInfo(m_worldID);
            // With no world info the button keeps whatever interactable state it already had.
            if (worldInfo == null)
                return;

            bool isInteractable = false;
            // PlayableNum 0 means there is no play limit. Otherwise, with PlayableNum 3,
            // CurrentPlayNum 2 enables the button and CurrentPlayNum 3 disables it.
            if (worldInfo.PlayableNum == 0)
            {
                isInteractable = true;
            }
            else
            {
                isInteractable = worldInfo.PlayableNum > worldInfo.CurrentPlayNum;
            }

            m_battleButton.interactable = isInteractable;
        }
    }
}
