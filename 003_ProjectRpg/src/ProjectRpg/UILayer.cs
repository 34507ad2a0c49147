namespace ProjectRpg
{
    public enum UILayer
    {
        /// <summary>
        /// Order follows draw depth, so a higher value is drawn over a lower one.
        /// </summary>
        None = 0,

        /// <summary>
        /// 전체 배경화면의 최하단 레이어 (BackGrounds 오브젝트)
        /// </summary>
        FixedLayer,

        /// <summary>
        /// Adminstrator 아래에서 출력되는 레이어 (UICanvas 순서: 0)
        /// </summary>
        RuntimeLayer,

        /// <summary>
        /// 배틀 스테이지, 공유광장에서 보임 (UICanvas 순서: 1)
        /// </summary>
        HudLayer,

        /// <summary>
        /// 스크립트 대사들이 출력되는 레이어 (UICanvas 순서: 2)
        /// 최상단과 최하단 레이어를 제외한 모든 UI들을 덮어버림. 
        /// </summary>
        ScenarioLayer,

        /// <summary>
        /// 팝업, 버튼 및 상시 보여야하는 ui들이 출력됨
        /// 로딩, 퀘스트 등등이 출력됨 ( UICanvas 순서: 3 )
        /// </summary>
        ChattingLayer,

        /// <summary>
        /// 에러메세지들이 출력되는 레이어( UICanvas 순서 : 4 )
        /// </summary>
        SystemErrorLayer,
    }
}
