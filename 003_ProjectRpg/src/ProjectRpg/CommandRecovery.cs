/*
 * Command recovering Amount on the target handle, with IsVampire flagging vampiric recovery; owner
 * is -1.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandRecovery : CommandInfo
    {
        public CommandRecovery(int targetHandle, int amount, bool isVamp)
        {
            this.CommandID = CommandID.Recovery;
            base.OwnerHandle = -1;
            base.TargetHandle = targetHandle;
            this.Amount = amount;
            this.IsVampire = isVamp;
        }

        public int Amount { get; private set; }

        public bool IsVampire { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle}), amount({this.Amount}), isVamp({this.IsVampire})";
    }
}
