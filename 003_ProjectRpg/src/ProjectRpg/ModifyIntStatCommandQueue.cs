/*
 * Buffers CommandModifyIntStat commands in FIFO queues keyed first by stat type and then by target
 * handle, so one character's changes to one stat come back in the order they were added.
 */
namespace ProjectRpg
{
    using GameLogic;
    using Protocol;
    using System;
    using System.Collections.Generic;

    public class ModifyIntStatCommandQueue
    {
        /// <summary>
        /// Inner dictionaries and queues are created on demand and stay, even when empty, until
        /// Clear.
        /// </summary>
        private readonly Dictionary<GameLogic.CharacterStatType, Dictionary<int, Queue<CommandModifyIntStat>>> m_modifyIntStatDictionary = new Dictionary<GameLogic.CharacterStatType, Dictionary<int, Queue<CommandModifyIntStat>>>();

        public ModifyIntStatCommandQueue()
        {
        }

        public void Clear()
        {
            this.m_modifyIntStatDictionary.Clear();
        }

        public void EnqueueModifyIntStatCommand(CommandModifyIntStat command)
        {
            Dictionary<int, Queue<CommandModifyIntStat>> dictionary;
            if (!this.m_modifyIntStatDictionary.TryGetValue(command.Type, out dictionary))
            {
                dictionary = new Dictionary<int, Queue<CommandModifyIntStat>>();
                this.m_modifyIntStatDictionary.Add(command.Type, dictionary);
            }
            Queue<CommandModifyIntStat> queue = null;
            if (!dictionary.TryGetValue(command.TargetHandle, out queue))
            {
                queue = new Queue<CommandModifyIntStat>();
                dictionary.Add(command.TargetHandle, queue);
            }
            queue.Enqueue(command);
        }

        /// <summary>
        /// Returns null when no queue exists for the pair or it is empty; e.g. two commands of one
        /// type for handle 3, dequeued three times, give the first, the second, then null.
        /// </summary>
        public CommandModifyIntStat DequeueModifyIntStatCommand(GameLogic.CharacterStatType type, int targetHandle)
        {
            Dictionary<int, Queue<CommandModifyIntStat>> dictionary;
            if (!this.m_modifyIntStatDictionary.TryGetValue(type, out dictionary))
            {
                return null;
            }
            Queue<CommandModifyIntStat> queue = null;
            if (!dictionary.TryGetValue(targetHandle, out queue))
            {
                return null;
            }
            return ((queue.Count <= 0) ? null : queue.Dequeue());
        }
    }
}
