/*
 * Reads a game-data constant once, after GameData reports InitDone, and caches whether it is
 * positive; reads made before that return false without caching.
 */
namespace ProjectRpg.GlobalVariable
{
	public static class ActiveGuildDungeonContents
	{
		private static bool s_isActive = false;
		private static bool s_isLoad = false;

		public static bool IsActive
		{
			get
			{
				if (!s_isLoad)
				{
					if (!Singleton<GameData>.Instance.InitDone)
						return false;

					s_isLoad = true;
					s_isActive =
						Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.ActiveGuildDungeonContents) > 0;
				}

				return s_isActive;
			}
		}
	}
}
