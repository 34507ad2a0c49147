/*
 * Command holding only a summon-ready flag, with neither owner nor target handle set.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandReadySummon : CommandInfo
    {
        public CommandReadySummon(bool isReady)
        {
            this.CommandID = CommandID.ReadySummon;
            this.IsReady = isReady;
        }

        public bool IsReady { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] isReady({this.IsReady})";
    }
}
