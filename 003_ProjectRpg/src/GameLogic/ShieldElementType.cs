namespace GameLogic
{
    /// <summary>
    /// Which elements a shield soaks up. The summoned creature's shield passes All as the
    /// shield effect's Param2, which that effect takes as the duration in turns, so All is 1.
    /// </summary>
    public enum ShieldElementType
    {
        All = 1,
    }
}
