/*
 * Command payloads for adding one buff, removing one buff and removing all buffs from an object.
 * Each constructor stamps its CommandID, which the executer switches on, and fills the handles its
 * handler looks up. Handles it does not set keep CommandInfo's default of -1. ToString formats the
 * fields for logs.
 */
using GameLogic;

namespace ProjectRpg
{
    /// <summary>
    /// Carries both the creator (OwnerHandle) and the receiver (TargetHandle); the executer looks
    /// up the receiver.
    /// </summary>
    public class CommandAddBuff : CommandInfo
    {
        public CommandAddBuff(int ownerHandle, int targetHandle, BuffID buffID, int buffLevel, int duration, int buffHandle)
        {
            CommandID = CommandID.AddBuff;
            OwnerHandle = ownerHandle;
            TargetHandle = targetHandle;
            BuffID = buffID;
            BuffLevel = buffLevel;
            Duration = duration;
            BuffHandle = buffHandle;
        }

        public BuffID BuffID { get; private set; }

        public int BuffLevel { get; private set; }

        public int Duration { get; private set; }

        public int BuffHandle { get; private set; }

        public override string ToString()
        {
            return string.Format("Command[{0}] buffID({1}), level({2}), creator({3}), target({4}), duration({5}), buffHandle({6})", CommandID, BuffID, BuffLevel, OwnerHandle, TargetHandle, Duration, BuffHandle);
        }
    }

    /// <summary>
    /// Identifies the buff by BuffHandle on the object at OwnerHandle.
    /// </summary>
    public class CommandRemoveBuff : CommandInfo
    {
        public CommandRemoveBuff(int ownerHandle, int buffHandle)
        {
            CommandID = CommandID.RemoveBuff;
            OwnerHandle = ownerHandle;
            BuffHandle = buffHandle;
        }

        public int BuffHandle { get; private set; }

        public override string ToString()
        {
            return string.Format("Command[{0}] owner({1}), buffHandle({2})", CommandID, OwnerHandle, BuffHandle);
        }
    }

    /// <summary>
    /// Carries only the owner handle and no buff handle, since it concerns every buff on that
    /// object.
    /// </summary>
    public class CommandRemoveAllBuff : CommandInfo
    {
        public CommandRemoveAllBuff(int ownerHandle)
        {
            CommandID = CommandID.RemoveAllBuff;
            OwnerHandle = ownerHandle;
        }

        public override string ToString()
        {
            return string.Format("Command[{0}] owner({1})", CommandID, OwnerHandle);
        }
    }
}
