/*
 * Command updating the remaining duration of one buff, named by its buff handle, on the owner
 * handle; the constructor sets no target handle.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandUpdateBuff : CommandInfo
    {
        public CommandUpdateBuff(int ownerHandle, int buffHandle, int remainDuration)
        {
            this.CommandID = CommandID.UpdateBuffInfo;
            base.OwnerHandle = ownerHandle;
            this.BuffHandle = buffHandle;
            this.RemainDuration = remainDuration;
        }

        public int BuffHandle { get; private set; }

        public int RemainDuration { get; private set; }

        public override string ToString()
        {
            return $"Command[{this.CommandID}] owner({base.OwnerHandle}), buffHandle({this.BuffHandle}), remainDuration({this.RemainDuration})";
        }
    }
}
