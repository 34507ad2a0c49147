/*
 * Command carrying an integer value for one stat type of a target handle;
 * ModifyIntStatCommandQueue picks its queue from Type and TargetHandle. No owner is set.
 */
namespace ProjectRpg
{
    using System;
    using System.Runtime.CompilerServices;

    public class CommandModifyIntStat : CommandInfo
    {
        public CommandModifyIntStat(int targetHandle, GameLogic.CharacterStatType type, int value)
        {
            this.CommandID = CommandID.ModifyIntStat;
            base.TargetHandle = targetHandle;
            this.Type = type;
            this.Value = value;
        }

        public GameLogic.CharacterStatType Type { get; private set; }

        public int Value { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] target({base.TargetHandle}), statType({this.Type}), value({this.Value})";
    }
}
