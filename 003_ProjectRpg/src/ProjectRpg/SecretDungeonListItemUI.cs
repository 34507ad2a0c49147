/*
 * Shows one secret dungeon row: the spawner name, the action point cost, the enemy slot and a
 * remaining-time countdown. Setup clears the row, stores the state info and fills the UI. It then
 * starts a repeat that updates the countdown every second. A null info or null DungeonData leaves
 * the row empty, with no repeat. OnClickBattle stores the spawner uid and secret dungeon ID in
 * BattleInfo before it raises OnActionSelectDungeonBattle. Listeners therefore find the battle
 * info already set. OnWillBeClosed stops the repeat and drops the state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    class SecretDungeonListItemUI : BaseUI
    {
        public SecretDungeonStateInfo SecretDungeonStateInfo { get; private set; }

        [SerializeField] private Text m_spawnerName;
        [SerializeField] private Text m_remainTimeText;
        [SerializeField] private Text m_actionPointText;
        [SerializeField] private WorldMapSelectDungeonEnemySlot m_enemySlotUI;
        [SerializeField] private GameObject m_remainTimeObject;

        //--------------------------------------------------------------------------
        public event System.Action<DungeonID> OnActionSelectDungeonBattle;

        //--------------------------------------------------------------------------
        public void Setup(SecretDungeonStateInfo dungeonStateInfo)
        {
            Clear();

            // Returning here also skips InvokeRepeating, so an empty row never starts the
            // countdown.
            if(dungeonStateInfo == null || dungeonStateInfo.DungeonData == null)
                return;

            this.SecretDungeonStateInfo = dungeonStateInfo;

            RefreshUI();

            // A start delay of 0 fills the remaining time at once, then every second after.
            InvokeRepeating("OnInvokeUpdateRemainTime", 0f, 1f);
        }

        //--------------------------------------------------------------------------
        public void RefreshUI()
        {
            SetDungeonEnemy();
            SetDungeonInfo();
        }

        //--------------------------------------------------------------------------
        public void OnClickBattle()
        {
            if(this.SecretDungeonStateInfo == null)
                return;

            // BattleInfo is filled before the event fires, so handlers that start the battle can
            // read it. The secret dungeon ID is cast to int for that call.
            Singleton<BattleInfo>.Instance.SetSecretDungeonInfo(this.SecretDungeonStateInfo.SpawnerUid, (int)this.SecretDungeonStateInfo.SecretDungonId);
            
            if(OnActionSelectDungeonBattle != null)
            {
                OnActionSelectDungeonBattle(this.SecretDungeonStateInfo.DungeonID);
            }
        }

        //--------------------------------------------------------------------------
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // The repeat is stopped before Clear drops the state, though the callback's null check
            // also guards any late tick.
            CancelInvoke("OnInvokeUpdateRemainTime");

            Clear();
        }

        /// <summary>
        /// Only the state reference is dropped. The texts keep their last values until the next
        /// Setup.
        /// </summary>
        private void Clear()
        {
            this.SecretDungeonStateInfo = null;
        }

        private void SetDungeonEnemy()
        {
            if(this.SecretDungeonStateInfo == null)
                return;

            SecretDungeonInfoData secretDungeonData = Singleton<GameData>.Instance.GetSecretDungeonInfoData(this.SecretDungeonStateInfo.SecretDungonId);
            m_enemySlotUI.SetSecretDungeonCharacter(secretDungeonData);
        }

        private void OnInvokeUpdateRemainTime()
        {
            if(this.SecretDungeonStateInfo == null)
                return;

            m_remainTimeText.text = Singleton<GameData>.Instance.GetTimeSpanString(this.SecretDungeonStateInfo.RemainTime);
        }

        private void SetDungeonInfo()
        {
            if(this.SecretDungeonStateInfo == null)
                return;

            m_spawnerName.text = this.SecretDungeonStateInfo.Spawner;

            // The action point cost is worked out by BattleInfo from the dungeon's DungeonData,
            // not stored on the row.
            int necessaryAP = Singleton<BattleInfo>.Instance.GetNeedActionPointForBattle(this.SecretDungeonStateInfo.DungeonData);
            m_actionPointText.text = necessaryAP.ToString();
            
            float joinNumber = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.SecretDungeonJoinNumber);
        }
    }
}
