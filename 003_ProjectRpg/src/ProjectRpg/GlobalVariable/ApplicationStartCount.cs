/*
 * Keeps an in-memory counter that IncreaseCount bumps and logs; it starts at zero.
 */
using UnityEngine;

#pragma warning disable 0414, 0219, 0618, 0168, 0649, 0067

namespace ProjectRpg.GlobalVariable
{
	public static class ApplicationStartCount
	{
		public static int Count { get; private set; }

		public static void IncreaseCount()
		{
			Count++;
			DalnoTix.Log("Application Start Count : " + Count, false);
		}
	}
}
