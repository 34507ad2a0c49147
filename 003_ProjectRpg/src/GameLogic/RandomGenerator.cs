/*
 * Keeps a static System.Random for each RandomType. The array has one slot, so only a type cast to
 * 0 fits, and Initialize must run before Random.
 */
using System;

namespace GameLogic
{
    public class RandomGenerator
    {
        private static Random[] m_randoms = new Random[1];

        public static void Initialize(RandomType randomType)
        {
            m_randoms[(int)randomType] = new Random();
        }

        public static void Initialize(RandomType randomType, int seed)
        {
            m_randoms[(int)randomType] = new Random(seed);
        }

        /// <summary>
        /// max is exclusive: Random(t, 1, 7) returns 1 through 6.
        /// </summary>
        public static int Random(RandomType randomType, int min, int max)
        {
            return m_randoms[(int)randomType].Next(min, max);
        }
    }
}
