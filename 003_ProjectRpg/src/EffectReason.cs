/*
 * Protobuf record of what caused an effect: the acting handle, a reason type and one integer
 * parameter, in wire fields 1–3.
 */
using System;

using GameLogic;

using ProtoBuf;

[ProtoContract]
public class EffectReason
{
    public EffectReason() {}
    public EffectReason(int actorHandle, EffectReasonType type, int param) { this.ActorHandle = actorHandle; this.Type = type; this.Param = param; }

    [ProtoMember(1)]
    public int ActorHandle;
    [ProtoMember(2)]
    public EffectReasonType Type;
    [ProtoMember(3)]
    public int Param;
}
