namespace ProjectRpg
{
    public interface IBattleCommandExecuter
    {
        bool IsWaiting { get; }
        /// <summary>
        /// Wait 하고 있을때 4초 넘어가면 true
        /// 질질 끄는 연출은 배제하기 위함
        /// </summary>
        bool IsTimeOver { get; }
        /// <summary>
        /// Must be set before commands that change integer stats are run.
        /// </summary>
        void SetModifyIntStatCommandQueue(ModifyIntStatCommandQueue modifyIntStatCommandQueue);
        void Reset();
        void Update();
        void ExecuteCommand(CommandInfo command);
    }
}
