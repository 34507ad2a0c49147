/*
 * Command turning stun on or off; owner and target are both set to the affected character's
 * handle.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandStun : CommandInfo
    {
        public CommandStun(int targetHandle, bool isStun)
        {
            this.CommandID = CommandID.Stun;
            base.OwnerHandle = targetHandle;
            base.TargetHandle = targetHandle;
            this.IsStun = isStun;
        }

        public bool IsStun { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle}), Stun({this.IsStun})";
    }
}
