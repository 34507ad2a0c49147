namespace ProjectRpg
{
    /// <summary>
    /// Tells the shared text input which field it is filling.
    /// </summary>
    public enum TouchInputType
    {
        None,
        Nickname,
        ChannelSelect,
        ChatMessage,
        CharacterBoard,
        GuildName,
        GuildDesc,
    }

    /// <summary>
    /// 등급표시 이미지 타입
    /// </summary>
    public enum RankIconType
    {
        /// <summary>
        /// Each group runs 01 to 06, so a rank maps to an icon by offset from the first entry of
        /// its group.
        /// </summary>
        None = 0,

        StarNormal01,
        StarNormal02,
        StarNormal03,
        StarNormal04,
        StarNormal05,
        StarNormal06,

        StarAwaken01,
        StarAwaken02,
        StarAwaken03,
        StarAwaken04,
        StarAwaken05,
        StarAwaken06,
        
        /// <summary>
        /// The L groups repeat the groups above in another size.
        /// </summary>
        StarNormal01L,
        StarNormal02L,
        StarNormal03L,
        StarNormal04L,
        StarNormal05L ,
        StarNormal06L,

        StarAwaken01L,
        StarAwaken02L,
        StarAwaken03L,
        StarAwaken04L,
        StarAwaken05L,
        StarAwaken06L,

        CharRank1,
        CharRank2,
        CharRank3,
        CharRank4,
        CharRank5,
        CharRank6,

        Awaken1,
        Awaken2,
        Awaken3,
        Awaken4,
        Awaken5,
        Awaken6,

        CharRank1L,
        CharRank2L,
        CharRank3L,
        CharRank4L,
        CharRank5L,
        CharRank6L,

        Awaken1L,
        Awaken2L,
        Awaken3L,
        Awaken4L,
        Awaken5L,
        Awaken6L,
    }
}
