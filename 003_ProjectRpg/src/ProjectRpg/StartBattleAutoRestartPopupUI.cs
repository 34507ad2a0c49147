/*
 * Confirmation popup shown before starting automatic repeated battles on one dungeon. SetupUI
 * copies the current auto-restart options from the battle info into local fields: equipment
 * auto-sell, stopping at max level, and the sell mode. It shows them in the check marks and
 * toggles and displays the gold cost. Buttons and toggles change only these local copies. The
 * start button passes them with the dungeon ID to the caller's callback, while cancel or the
 * device back button close the popup without passing anything on.
 */
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 選択バトル開始確認
    /// </summary>
    public class StartBattleAutoRestartPopupUI : PopupBaseUI
    {
        [SerializeField] private Text m_descText;                       // 説明テキスト
        [SerializeField] private GameObject m_isEquipmentAutoSellCheck; // 装備自動売却チェック済み
        [SerializeField] private GameObject m_isStopWhenMaxLvCheck;     // レベルMAXで停止するかのチェック
        /// <summary>
        /// Container for the sell-mode toggles, shown only while auto-sell is on.
        /// </summary>
        [SerializeField] private GameObject m_optionGO;     // 装備自動売却のオプションのuiを
        [SerializeField] private Toggle m_sellAllToggle;                // 全て
        [SerializeField] private Toggle m_sellUnder4RankToggle;        // まずい装備Rank4以下
               
        private DungeonID m_dungeonID;                                  // ダンジョンID
        private bool m_isEquipmentAutoSell;                             // 装備自動売却
        private bool m_isStopWhenMaxLv;                                 // レベルMAXで停止するかどうか
        /// <summary>
        /// Kept while auto-sell is off, so switching auto-sell back on shows the earlier mode.
        /// </summary>
        private BattleAutoRestart.AutoSellEnum m_autoSellMode;
        
        private System.Action<DungeonID, bool, bool, BattleAutoRestart.AutoSellEnum> OnTryStartBattle;  // 戦闘開始処理

        /// <summary>
        /// UI初期化
        /// </summary>
        /// <param name="dungeonID"></param>
        /// <param name="onActionStartBattle"></param>
        public void SetupUI(DungeonID dungeonID,
                            System.Action<DungeonID, bool, bool, BattleAutoRestart.AutoSellEnum> onActionStartBattle)
        {
            m_dungeonID = dungeonID;
            OnTryStartBattle = onActionStartBattle;

            // Local copies only; nothing in this popup writes them back to the battle info.
            m_isEquipmentAutoSell = Singleton<BattleInfo>.Instance.BattleAutoRestart.IsEquipmentAutoSell;
            m_isStopWhenMaxLv = Singleton<BattleInfo>.Instance.BattleAutoRestart.IsStopWhenMaxLevel;
            m_autoSellMode = Singleton<BattleInfo>.Instance.BattleAutoRestart.AutoSellMode;
            SetEquipmentAutoSellCheckState();
            SetStopWhenMaxLvCheckState();

            // The gold label is the gold name, a space, then the amount; it is inserted into the
            // description format.
            string needGoldText = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.NameItemTypeGold),
                                                Singleton<BattleInfo>.Instance.BattleAutoRestart.GetNeedGold(dungeonID));
            m_descText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAutoBattleStartPopUpDesc02), needGoldText);
        }

        /// <summary>
        /// キャンセル
        /// </summary>
        public void OnClickCancelButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// チェックボタンクリック時
        /// </summary>
        public void OnClickEquipmentAutoSellToggleButton()
        {
            // Each click flips the flag, and the sell-mode toggles are refreshed along with the
            // check mark.
            m_isEquipmentAutoSell = !m_isEquipmentAutoSell;
            SetEquipmentAutoSellCheckState();
        }

        /// <summary>
        /// lv上限で停止するかのチェックボタン押下時
        /// </summary>
        public void OnClickStopWhenMaxLvToggleButton()
        {
            m_isStopWhenMaxLv = !m_isStopWhenMaxLv;
            SetStopWhenMaxLvCheckState();
        }

        public void OnClickSellAllMode (bool isOn)
        {
            // Only a toggle turning on sets the mode; off events are ignored, so the mode matches
            // the last toggle turned on.
            if (isOn) {
                m_autoSellMode = BattleAutoRestart.AutoSellEnum.All;
            }
        }
        public void OnClickSellUnder4Rank(bool isOn)
        {
            if (isOn) {
                m_autoSellMode = BattleAutoRestart.AutoSellEnum.Under4Rank;
            }
        }
        /// <summary>
        /// バトル開始処理
        /// </summary>
        public void OnClickBattleStartButton()
        {
            if (OnTryStartBattle != null) {
                // Does not close the popup; the callback receives the edited copies.
                OnTryStartBattle(m_dungeonID, m_isEquipmentAutoSell, m_isStopWhenMaxLv, m_autoSellMode);
            }
        }

        /// <summary>
        /// 破棄実行前の処理
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Cleared on close so the start button no longer calls back.
            OnTryStartBattle = null;
        }

        /// <summary>
        /// 端末の戻るボタン押下時
        /// </summary>
        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// 装備自動売却設定状態切り替え.
        /// </summary>
        private void SetEquipmentAutoSellCheckState()
        {
            m_isEquipmentAutoSellCheck.SetActive(m_isEquipmentAutoSell);
            SetEquipmentAutoSellMode();
        }

        private void SetEquipmentAutoSellMode ()
        {
            m_optionGO.SetActive(m_isEquipmentAutoSell);
            // Both toggles are driven from the stored mode, so exactly one is on when the mode is
            // All or Under4Rank.
            m_sellAllToggle.isOn = m_autoSellMode == BattleAutoRestart.AutoSellEnum.All;
            m_sellUnder4RankToggle.isOn = m_autoSellMode == BattleAutoRestart.AutoSellEnum.Under4Rank;
        }

        /// <summary>
        /// Lv上限で止まる状態切り替え.
        /// </summary>
        private void SetStopWhenMaxLvCheckState()
        {
            m_isStopWhenMaxLvCheck.SetActive(m_isStopWhenMaxLv);
        }
    }
}
