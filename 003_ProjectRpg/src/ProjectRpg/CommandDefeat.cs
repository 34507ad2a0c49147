/*
 * Command marking the target handle as defeated, with owner -1 and a drop info that stays null
 * unless SetDropInfo attaches one.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandDefeat : CommandInfo
    {
        public CommandDefeat(int targetHandle)
        {
            this.CommandID = CommandID.Defeat;
            base.OwnerHandle = -1;
            base.TargetHandle = targetHandle;
            this.DropInfo = null;
        }

        public void SetDropInfo(DropInfo info)
        {
            this.DropInfo = info;
        }

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle})";

        public DropInfo DropInfo { get; private set; }
    }
}
