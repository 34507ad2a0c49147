/*
 * Contract for one battle turn job: step per actor, gather commands, execute, update and report
 * its state.
 */
namespace ProjectRpg
{
    public interface IBattleTurnJob
    {
        BattleTurnJobState State { get; }

        void Clear();

        void ProcessTurnStep(int actorHandle);
        void AddTurnCommand(CommandInfo command);
        void Execute();
        void Update();
    }
}
