/*
 * Command for the buff with the given BuffID executing on its owner handle; the constructor sets
 * no target handle.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandEventBuffExecute : CommandInfo
    {
        public CommandEventBuffExecute(int ownerHandle, BuffID buffId)
        {
            this.CommandID = CommandID.EventBuffExecute;
            base.OwnerHandle = ownerHandle;
            this.BuffID = buffId;
        }

        public BuffID BuffID { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] owner({base.OwnerHandle}), BuffID({this.BuffID})";
    }
}
