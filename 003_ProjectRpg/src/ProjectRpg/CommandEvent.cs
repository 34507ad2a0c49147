/*
 * Command delivering a battle processor event with one integer parameter to the target handle;
 * owner is -1, and ToString leaves Param out.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandEvent : CommandInfo
    {
        public CommandEvent(int targetHandle, GameLogic.BattleProcessorEvent ev, int param)
        {
            this.CommandID = CommandID.Event;
            base.OwnerHandle = -1;
            base.TargetHandle = targetHandle;
            this.Event = ev;
            this.Param = param;
        }

        public GameLogic.BattleProcessorEvent Event { get; private set; }

        public int Param { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle}), event({this.Event})";
    }
}
