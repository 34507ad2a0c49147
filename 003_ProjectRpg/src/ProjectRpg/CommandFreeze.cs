/*
 * Command turning freeze on or off; owner and target are both set to the affected character's
 * handle.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandFreeze : CommandInfo
    {
        public CommandFreeze(int targetHandle, bool isFreeze)
        {
            this.CommandID = CommandID.Freeze;
            base.OwnerHandle = targetHandle;
            base.TargetHandle = targetHandle;
            this.IsFreeze = isFreeze;
        }

        public bool IsFreeze { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle}), Freeze({this.IsFreeze})";
    }
}
