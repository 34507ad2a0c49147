/*
 * Base for battle commands: CommandID selects the executer's handler, and OwnerHandle and
 * TargetHandle stay -1 until a subclass sets them.
 */
using GameLogic;

namespace ProjectRpg
{
    public abstract class CommandInfo
    {
        public CommandID CommandID;

        protected CommandInfo()
        {
            OwnerHandle = -1;
            TargetHandle = -1;
        }

        public int OwnerHandle { get; protected set; }
        public int TargetHandle { get; protected set; }

        public override string ToString()
        {
            return string.Format("CommandInfo : {0}", CommandID);
        }
    }
}
