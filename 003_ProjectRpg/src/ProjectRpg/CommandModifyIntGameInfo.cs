/*
 * Command carrying an integer value for one GameInfoType; it sets neither owner nor target handle,
 * as it names no character.
 */
namespace ProjectRpg
{
    using System;
    using System.Runtime.CompilerServices;

    public class CommandModifyIntGameInfo : CommandInfo
    {
        public CommandModifyIntGameInfo(GameLogic.GameInfoType type, int value)
        {
            this.CommandID = CommandID.ModifyIntGameInfo;
            this.Type = type;
            this.Value = value;
        }

        public GameLogic.GameInfoType Type { get; private set; }

        public int Value { get; private set; }

        public override string ToString() =>
            $"Command[{this.CommandID}] gameInfoType({this.Type}), value({this.Value})";
    }
}
