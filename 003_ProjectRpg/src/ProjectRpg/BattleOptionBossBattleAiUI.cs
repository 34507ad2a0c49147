/*
 * Edits the per-world boss battle AI settings: whether the boss fight is manual, and whether the
 * AI runs in Auto mode or follows an attack order the player picks over the slots. Initialize
 * loads the settings only when the current world type allows them. It then sets up each slot
 * against the final stage's respawn data with its saved 1-based order and rebuilds the ordered
 * slot list that clicks later edit. Valid slot clicks, and toggles that change a setting, write
 * the settings back by world id and raise the matching refresh event. Closing discards the loaded
 * settings, so Initialize must run again before EnableUI can show the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleOptionBossBattleAiUI : BaseUI
    {
        #region inspector property
        /// <summary>
        /// Indexed by respawn position: slot i is set up with index i and the i-th respawn entry of
        /// the dungeon's last stage.
        /// </summary>
        [SerializeField] private BattleOptionBossBattleAiSlotUI[] m_slotUIs = null;
        [SerializeField] private Toggle m_activeAttackOrderToggle = null;
        [SerializeField] private Toggle m_activeManualBattleToggle = null;
        [SerializeField] private GameObject m_disableMark = null;
        #endregion

        #region public property
        public event System.Action OnActionRefreshBossBattleAi = null;
        public event System.Action<bool> OnActionRefreshManualBossBattle = null;
        #endregion

        #region private property
        /// <summary>
        /// Null when the world type does not allow boss AI settings, or after close; EnableUI then
        /// keeps the panel hidden.
        /// </summary>
        private BossBattleOptionInfo.BossBattleAI m_bossBattleAiInfo = null;
        /// <summary>
        /// Slots in attack order: entry k holds the slot whose Order is k+1, and every click keeps
        /// that pairing.
        /// </summary>
        private readonly List<BattleOptionBossBattleAiSlotUI> m_slotUiOrderList = new List<BattleOptionBossBattleAiSlotUI>();
        /// <summary>
        /// Reused buffer of slot positions, cleared and refilled on each save before being handed
        /// to the settings.
        /// </summary>
        private readonly List<int> m_tempOrderList = new List<int>();
        #endregion


        #region BaseUI methods
        public override void Initialize()
        {
            base.Initialize();

            m_slotUiOrderList.Clear();

            // Settings are keyed by world id but are looked up only when the world type permits
            // them.
            m_bossBattleAiInfo = Singleton<GameOptionInfo>.Instance.IsCanSetBossBattleAi(Singleton<BattleInfo>.Instance.WorldType)
                                    ? Singleton<GameOptionInfo>.Instance.GetBossBattleAi(Singleton<BattleInfo>.Instance.WorldID)
                                    : null;

            if (m_bossBattleAiInfo != null)
            {
                RespawnData[] respawnDatas = null;

                DungeonLevelData dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(Singleton<BattleInfo>.Instance.DungeonID);
                // The slots describe the final stage; with no dungeon data or no stages, every
                // slot gets null respawn data.
                if (dungeonLevelData != null && dungeonLevelData.StageDatas.Length > 0)
                {
                    StageData stageData = dungeonLevelData.StageDatas[dungeonLevelData.StageDatas.Length - 1];
                    if (stageData != null)
                    {
                        respawnDatas = stageData.RespawnDatas;
                    }
                }

                IList<int> orderList = m_bossBattleAiInfo.GetOrderList();

                int respawnCount = 0;
                foreach (BattleOptionBossBattleAiSlotUI slotUI in m_slotUIs)
                {
                    RespawnData respawnData = (respawnDatas != null && respawnCount < respawnDatas.Length) ? respawnDatas[respawnCount] : null;

                    // Order is the 1-based position in the saved list, or 0 for an unordered slot.
                    // A saved list of [2, 0] gives slot 2 order 1, slot 0 order 2 and slot 1 order
                    // 0.
                    int index = orderList.IndexOf(respawnCount);
                    int order = (index >= 0) ? (index + 1) : 0;

                    slotUI.SetupUI(respawnCount, respawnData, order);
                    ++respawnCount;
                }

                foreach (int slotIndex in orderList)
                {
                    // Saved indexes outside the slot array are logged and dropped, so the rebuilt
                    // list can be shorter than the saved one.
                    if (slotIndex < 0 || slotIndex >= m_slotUIs.Length)
                    {
                        DalnoTix.Log("invalid boss ai orderList : " + Singleton<BattleInfo>.Instance.WorldID);
                        continue;
                    }

                    m_slotUiOrderList.Add(m_slotUIs[slotIndex]);
                }

                InitActiveAttackOrder();
                InitActiveManualBattle();
            }

            // The panel is hidden after setup in every case; EnableUI decides visibility.
            SetActive(false);
        }
        #endregion

        #region public methods
        public void EnableUI()
        {
            if (m_bossBattleAiInfo == null)
            {
                DisableUI();
                return;
            }

            SetActive(true);
        }
        public void DisableUI()
        {
            SetActive(false);
        }

        public void OnToggleActiveAttackOrder(bool isOn)
        {
            SetEnableAttackOrderMode(isOn);
        }
        public void OnToggleActiveManualBattle(bool isOn)
        {
            SetEnableManualBattle(isOn);
        }
        public void OnClickSlotUI(BattleOptionBossBattleAiSlotUI slotUI)
        {
            // Clicks edit the order only in Order mode and are ignored in Auto mode.
            if (m_bossBattleAiInfo.Mode != BossBattleOptionInfo.BossBattleAiMode.Order)
            {
                return;
            }

            RefreshSlotUiOrderList(slotUI);
        }
        #endregion


        #region UIState methods
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_bossBattleAiInfo = null;
            m_slotUiOrderList.Clear();
            m_tempOrderList.Clear();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Recovery step for when the ordered list and the slot orders disagree: every slot order
        /// and both lists are cleared. It does not save, so the stored order stays as it was until
        /// the next successful click.
        /// </summary>
        private void InvalidStateResetSlotOrder()
        {
            m_slotUiOrderList.Clear();
            m_tempOrderList.Clear();

            foreach (BattleOptionBossBattleAiSlotUI slotUI in m_slotUIs)
            {
                slotUI.SetOrder(0);
            }
        }

        private void InitActiveAttackOrder()
        {
            bool isAttackOrder = m_bossBattleAiInfo.Mode == BossBattleOptionInfo.BossBattleAiMode.Order;

            // When the toggle differs, only the value is assigned here, which raises the toggle's
            // onValueChanged; when it already matches, no event comes, so the disable mark is set
            // directly.
            if (isAttackOrder != m_activeAttackOrderToggle.isOn)
            {
                m_activeAttackOrderToggle.isOn = isAttackOrder;
                return;
            }

            EnableSlotUIs(isAttackOrder);
        }
        private void InitActiveManualBattle()
        {
            bool isManualBattle = m_bossBattleAiInfo.IsManualBattle;

            if (isManualBattle != m_activeManualBattleToggle.isOn)
            {
                m_activeManualBattleToggle.isOn = isManualBattle;
            }
        }

        private void SetEnableAttackOrderMode(bool isEnable)
        {
            BossBattleOptionInfo.BossBattleAiMode changeMode = isEnable ? BossBattleOptionInfo.BossBattleAiMode.Order : BossBattleOptionInfo.BossBattleAiMode.Auto;

            // The change is checked before SetMode so that saving and the refresh event happen
            // only on a real change, while the mode and the disable mark are applied every time.
            bool isChangedMode = m_bossBattleAiInfo.Mode != changeMode;
            m_bossBattleAiInfo.SetMode(changeMode);
            if (isChangedMode)
            {
                OnChangedBossAiOrder();
            }

            EnableSlotUIs(isEnable);
        }
        private void SetEnableManualBattle(bool isEnable)
        {
            // Same check as for the mode: the save and the event happen only when the flag
            // actually flips.
            bool isChangedManual = m_bossBattleAiInfo.IsManualBattle != isEnable;
            m_bossBattleAiInfo.SetManualBattle(isEnable);

            if (isChangedManual)
            {
                OnChangedManualBossBattle();
            }
        }

        private void EnableSlotUIs(bool isEnable)
        {
            // The mark is an overlay shown while order mode is off.
            m_disableMark.SetActive(isEnable == false);
        }

        private void RefreshSlotUiOrderList(BattleOptionBossBattleAiSlotUI slotUI)
        {
            // Clicking an ordered slot cuts the order off at that slot. With A=1, B=2 and C=3,
            // clicking B leaves [A] and resets both B and C to 0.
            if (slotUI.Order > 0)
            {
                int order = slotUI.Order;
                int findIndex = order - 1;

                // The slot's order must point at the slot itself in the list; any mismatch
                // triggers a full reset without saving.
                if (findIndex >= m_slotUiOrderList.Count)
                {
                    DalnoTix.LogError("invalied SlotUi Order : " + order);
                    InvalidStateResetSlotOrder();
                    return;
                }

                if (m_slotUiOrderList[findIndex] != slotUI)
                {
                    DalnoTix.LogError("invalid SlotUi OrderList : not found slotUi");
                    InvalidStateResetSlotOrder();
                    return;
                }

                int count = m_slotUiOrderList.Count - findIndex;
                m_slotUiOrderList.RemoveRange(findIndex, count);

                foreach (BattleOptionBossBattleAiSlotUI otherSlotUI in m_slotUIs)
                {
                    // Every slot at or after the clicked order loses its number, matching the tail
                    // removed from the list.
                    if (otherSlotUI.Order >= order)
                    {
                        otherSlotUI.SetOrder(0);
                    }
                }
            }
            else
            {
                // An unordered slot that is already in the list means the two views disagree.
                if (m_slotUiOrderList.Contains(slotUI))
                {
                    DalnoTix.LogError("invalid SlotUi OrderList : already exist.");
                    InvalidStateResetSlotOrder();
                    return;
                }

                BattleOptionBossBattleAiSlotUI lastSlotUI = (m_slotUiOrderList.Count > 0) ? m_slotUiOrderList[m_slotUiOrderList.Count - 1] : null;

                // A newly picked slot takes the number after the last ordered slot, or 1 when none
                // are ordered.
                int order = (lastSlotUI != null) ? (lastSlotUI.Order + 1) : 1;

                slotUI.SetOrder(order);
                m_slotUiOrderList.Add(slotUI);
            }

            SaveBossBattleAiOrderList();
        }
        private void SaveBossBattleAiOrderList()
        {
            m_tempOrderList.Clear();

            foreach (BattleOptionBossBattleAiSlotUI slotUI in m_slotUiOrderList)
            {
                // Stores slot positions in click order, not slot UI references.
                m_tempOrderList.Add(slotUI.Position);
            }

            m_bossBattleAiInfo.SetOrder(m_tempOrderList);
            // Any accepted click saves and notifies.
            OnChangedBossAiOrder();
        }

        private void OnChangedBossAiOrder()
        {
            TrySaveBossBattleAi();

            if (OnActionRefreshBossBattleAi != null)
            {
                OnActionRefreshBossBattleAi();
            }
        }
        private void OnChangedManualBossBattle()
        {
            TrySaveBossBattleAi();

            if (OnActionRefreshManualBossBattle != null)
            {
                // The event carries the new manual flag.
                OnActionRefreshManualBossBattle(m_bossBattleAiInfo.IsManualBattle);
            }
        }

        private void TrySaveBossBattleAi()
        {
            // Guards against settings that were never loaded or were cleared on close.
            if (m_bossBattleAiInfo == null)
            {
                return;
            }

            // Stored under the same world id used to load the settings in Initialize.
            Singleton<GameOptionInfo>.Instance.SaveBossBattleAi(Singleton<BattleInfo>.Instance.WorldID, m_bossBattleAiInfo);
        }
        #endregion
    }
}
