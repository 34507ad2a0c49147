namespace GameLogic
{
    /// <summary>
    /// 게임 정보의 타입을 정의함.
    /// </summary>
    public enum GameInfoType
    {
        /// <summary>
        /// This is the only kind sent with OnModifiedIntGameInfo.
        /// </summary>
        SummonPoint = 0,
    }

}
