namespace ScenarioTool
{
    /// <summary>
    /// 컷씬 종류
    /// </summary>
    public enum ECutSceneType
    {
        /// <summary>
        /// 스토리
        /// </summary>
        Scenario = 0,
        /// <summary>
        /// 튜토리얼
        /// </summary>
        Tutorial = 1,
    }
} // ScenarioTool
