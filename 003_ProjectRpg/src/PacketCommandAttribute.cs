using System;
using Protocol;

// 패킷 커맨드-패킷 매핑을 위한 커스텀 어트리뷰트
[AttributeUsage(AttributeTargets.Event)]
class PacketCommandAttribute : Attribute
{
    /// <summary>
    /// The chat command this event is mapped to.
    /// </summary>
    public ChatProtocol.ChatPacketCommand Command;

    public PacketCommandAttribute(ChatProtocol.ChatPacketCommand command)
    {
        Command = command;
    }
}
