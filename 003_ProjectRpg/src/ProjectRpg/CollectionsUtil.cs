using System.Collections.Generic;

namespace ProjectRpg
{
    public static class CollectionsUtil
    {
        /// <summary>
        /// Counts one more occurrence of the key; a key not yet in the dictionary starts at 1.
        /// </summary>
        public static void AddCount<TKey>(Dictionary<TKey, int> dictionary, TKey key)
        {
            int count;
            dictionary.TryGetValue(key, out count);
            dictionary[key] = count + 1;
        }
    }
}
