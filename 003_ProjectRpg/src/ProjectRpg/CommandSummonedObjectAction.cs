/*
 * Command naming a summoned creature to act, with no owner or target handle; the id is a public
 * writable field, and ToString omits it.
 */
namespace ProjectRpg
{
    using System.Runtime.CompilerServices;

    public class CommandSummonedObjectAction : CommandInfo
    {
        public SummonedCreatureID SummonedCreatureID;

        public CommandSummonedObjectAction(SummonedCreatureID summonedCreatureID)
        {
            this.CommandID = CommandID.SummonedObjectAction;
            this.SummonedCreatureID = summonedCreatureID;
        }

        public override string ToString() =>
            $"Command[{this.CommandID}]";
    }
}
