/*
 * Places and shows the in-battle mini chat panel, applying one of three stored RectTransform
 * layouts. RefreshRectTransformDeserialize picks the layout from the flags set by SetBossStage and
 * SetExistBossSkill. A change to the boss-stage flag only shows up at the next refresh, which
 * happens when SetExistBossSkill is called or the stage-start process ends. Initialize applies the
 * normal layout and clears both flags.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class BattleMiniChattingUI : ManagedUI, IBattleUIStateHandler
    {
        [SerializeField] public RectTransformSerializer NormalRectTransformSerializer;
        [SerializeField] public RectTransformSerializer BossRectTransformSerializer;
        [SerializeField] public RectTransformSerializer BossSkillRectTransformSerializer;

        [SerializeField] private MiniChattingUI m_miniChattingUI;

        private bool m_isBossStage;
        private bool m_isExistBossSkill;

        public override void Initialize()
        {
            base.Initialize();

            // 기본
            NormalRectTransformSerializer.Deserialize(transform as RectTransform);
            m_miniChattingUI.Initialize();

            m_isBossStage = false;
            m_isExistBossSkill = false;
        }

        public void SetBossStage(bool isBossStage)
        {
            // This only stores the flag. The layout is not reapplied until SetExistBossSkill is
            // called or the stage-start process finishes.
            m_isBossStage = isBossStage;
        }

        public void SetExistBossSkill(bool isExistBossSkill)
        {
            m_isExistBossSkill = isExistBossSkill;

            RefreshRectTransformDeserialize();
        }

        #region IBattleUIStateHandler implement
        public void OnHandleStateStartStageProcess(bool isActive)
        {
            // The panel is hidden while the stage-start process runs. When it ends, the panel is
            // shown again with the layout refreshed for the current flags.
            SetActive(isActive == false);
            if (isActive == false)
            {
                RefreshRectTransformDeserialize();
            }
        }

        public void OnHandleStatePlayerTurnReady(bool isActive) { }
        public void OnHandleStateAutoBattleMode(bool isAuto) { }
        public void OnHandleStateTurnProcess(bool isActive) { }
        public void OnHandleStateSummonProcess(bool isActive) { }
        public void OnHandleStateEndStage() { }
        public void OnHandleBattleResurrection() { }
        #endregion

        #region BaseUI implement
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_miniChattingUI.CloseUI();
        }
        #endregion

        private void RefreshRectTransformDeserialize()
        {
            // Outside a boss stage the boss-skill flag is ignored and the normal layout is used,
            // even if a boss skill is flagged.
            if (m_isBossStage == true)
            {
                if (m_isExistBossSkill == true)
                {
                    BossSkillRectTransformSerializer.Deserialize(transform as RectTransform);
                }
                else
                {
                    BossRectTransformSerializer.Deserialize(transform as RectTransform);
                }
            }
            else
            {
                NormalRectTransformSerializer.Deserialize(transform as RectTransform);
            }
        }
    }
}
