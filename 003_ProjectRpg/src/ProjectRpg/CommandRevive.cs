/*
 * Command reviving the target handle with RecoveryAmount; owner is -1.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandRevive : CommandInfo
    {
        public CommandRevive(int targetHandle, int recoveryAmount)
        {
            this.CommandID = CommandID.Revive;
            base.OwnerHandle = -1;
            base.TargetHandle = targetHandle;
            this.RecoveryAmount = recoveryAmount;
        }

        public int RecoveryAmount { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle}), amount({this.RecoveryAmount}))";
    }
}
