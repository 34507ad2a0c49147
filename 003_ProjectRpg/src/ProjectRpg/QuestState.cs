namespace ProjectRpg
{
    /// <summary>
    /// The server's names for the quest states it sends, as client quest states.
    /// </summary>
    public static class QuestState
    {
        /// <summary>
        /// The quest's reward has been received.
        /// </summary>
        public const ClientQuestState SUCCESS = ClientQuestState.Close;
    }
}
