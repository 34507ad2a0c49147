namespace ProjectRpg
{
    /// <summary>
    /// 배틀 UI 상태 인터페이스
    /// </summary>
    public interface IBattleUIStateHandler
    {
        /// <summary>
        /// 던전 시작 연출로 진입
        /// </summary>
        void OnHandleStateStartStageProcess(bool isActive);

        /// <summary>
        /// 플레이어의 차례로 진입
        /// </summary>
        void OnHandleStatePlayerTurnReady(bool isActive);

        /// <summary>
        /// 자동 전투 모드 on / off
        /// </summary>
        void OnHandleStateAutoBattleMode(bool isAuto);

        /// <summary>
        /// 전투 턴 연출로 진입
        /// </summary>
        void OnHandleStateTurnProcess(bool isActive);

        /// <summary>
        /// 소환몬 소환 연출로 진입
        /// </summary>
        void OnHandleStateSummonProcess(bool isActive);

        /// <summary>
        /// 던전 종료 (결과 보고)
        /// </summary>
        void OnHandleStateEndStage();

        /// <summary>
        /// 배틀 중 전투 불능이 되어 유저가 선택하여 부활하는 기능 시작
        /// </summary>
        void OnHandleBattleResurrection();
    }
}
