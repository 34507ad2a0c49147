/*
 * Plain holder of an arena opponent's name, level, score and representative character.
 */
namespace ProjectRpg
{
	public class ArenaUserInfo
	{
		public string name;
		public int lv;
		public int score;
		public ChrID RepresentativeChrID;
	}
}
