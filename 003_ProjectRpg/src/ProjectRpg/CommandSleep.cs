/*
 * Command turning sleep on or off; owner and target are both set to the affected character's
 * handle.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandSleep : CommandInfo
    {
        public CommandSleep(int targetHandle, bool isSleep)
        {
            this.CommandID = CommandID.Sleep;
            base.OwnerHandle = targetHandle;
            base.TargetHandle = targetHandle;
            this.IsSleep = isSleep;
        }

        public bool IsSleep { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle}), Sleep({this.IsSleep})";
    }
}
