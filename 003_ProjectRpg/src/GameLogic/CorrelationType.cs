namespace GameLogic
{
    /// <summary>
    /// 상성타입을 정의함.
    /// </summary>
    public enum CorrelationType
    {
        /// <summary>
        /// The values order the matchups from Weak to Strong, 0 to 2.
        /// </summary>
        Weak = 0,       // 약함.
        Equivalent = 1, // 동급.
        Strong = 2,     // 강함.
    }
}
