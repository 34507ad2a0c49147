/*
 * Revenge panel on the arena replay result: it shows the arena ticket cost of a battle and enables
 * the revenge button only when the defence record behind the current arena battle has no revenge
 * outcome yet. SetupUI also exposes that record's enemy and defence uids for whatever acts on the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleResultArenaReplayUI : BaseUI
    {
        #region inspector property
        [SerializeField] private Button m_revengeButton = null;
        [SerializeField] private Text m_revengeArenaTicketText = null;
        #endregion

        #region public property
        public bool CanRevenge { get; private set; }
        public long EnemyUid { get; private set; }
        public long DefenceUid {  get; private set; }
        #endregion

        #region public methods
        public override void Initialize()
        {
            base.Initialize();

            CanRevenge = false;
            EnemyUid = 0;
            DefenceUid = 0;
        }
        public void SetupUI()
        {
            SetActive(true);

            // The cost constant is a float truncated to int, so a value of 2.9 shows as 2.
            m_revengeArenaTicketText.text = string.Format("{0}", (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.NeedArenaTicketForArenaBattle));

            CanRevenge = false;
            // Looked up by the defence uid of the arena battle being replayed.
            Protocol.PkArenaDefenceInfo arenaDefenceInfo = Singleton<ArenaInfoManager>.Instance.GetArenaDefenceInfo(Singleton<BattleInfo>.Instance.GetArenaBattleInfo().DefenceUid);
            // With no record, CanRevenge stays false, and EnemyUid and DefenceUid keep their
            // values from Initialize or the previous setup.
            if (arenaDefenceInfo != null)
            {
                // Revenge is allowed only if no success, fail or draw revenge has been recorded.
                CanRevenge = !(arenaDefenceInfo.IsSuccessRevenge || arenaDefenceInfo.IsFailRevenge || arenaDefenceInfo.IsDrawRevenge);
                EnemyUid = arenaDefenceInfo.EnemyUid;
                DefenceUid = arenaDefenceInfo.DefenceUid;
            }

            m_revengeButton.interactable = CanRevenge;
        }
        #endregion
    }
}
