namespace ProjectRpg
{
    /// <summary>
    /// Which community site the player's account links to (PlayerInfo.CommunityType).
    /// </summary>
    public enum CommunityType
    {
        Mobirum = 0,
        NaverCafe = 1,
        Magellan = 2,
    }
}
