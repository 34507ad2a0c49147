/*
 * Reads arena grade requirements and rewards from one of three grade tables held by GameData,
 * chosen by a table index of 0, 1 or 2. The public getters switch on that index and delegate to
 * private lookups, which first check the grade index with IsValidGradeIdx and then fetch the row
 * from Singleton<GameData>. An unknown table index, an undefined grade index or a missing row
 * returns 0, or ChrID.None for reward characters. Callers therefore cannot tell a missing row from
 * a stored zero. The class keeps no state, so its methods can be called in any order.
 */
namespace ProjectRpg
{
	/// <summary>
	/// 아레나 등급 데일리 랭킹 Data Type 별 GameData 반환
	/// </summary>
	public class ArenaGradeGenerator
	{
		public ArenaGradeGenerator()
		{
		}

		/// <summary>
		/// Returns the row's RequireRank. For example, table index 1 with a defined grade reads
		/// ArenaGrade2Data, while table index 3 falls through to 0.
		/// </summary>
		public int GetReqRank(int arenaDataIdx, int gradeIdx)
		{
			switch (arenaDataIdx)
			{
				case 0:
					{
						ArenaGradeData gradeInfo = GetArenaGradeData(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RequireRank;
					}
				case 1:
					{
						ArenaGrade2Data gradeInfo = GetArenaGrade2Data(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RequireRank;
					}
				case 2:
					{
						ArenaGrade3Data gradeInfo = GetArenaGrade3Data(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RequireRank;
					}
				default:
					break;
			}

			return 0;
		}

		/// <summary>
		/// Same dispatch as GetReqRank, but reads RequireScore. A 0 here means any nonnegative
		/// score meets the score test in ArenaInfoManager.IsInArenaGradeGroup.
		/// </summary>
		public int GetReqScore(int arenaDataIdx, int gradeIdx)
		{
			switch (arenaDataIdx)
			{
				case 0:
					{
						ArenaGradeData gradeInfo = GetArenaGradeData(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RequireScore;
					}
				case 1:
					{
						ArenaGrade2Data gradeInfo = GetArenaGrade2Data(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RequireScore;
					}
				case 2:
					{
						ArenaGrade3Data gradeInfo = GetArenaGrade3Data(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RequireScore;
					}
				default:
					break;
			}

			return 0;
		}

		/// <summary>
		/// Reads VictoryHonor from the selected table, and returns 0 when the table or row is
		/// missing.
		/// </summary>
		public int VictoryHonorAmount(int arenaDataIdx, int gradeIdx)
		{
			switch (arenaDataIdx)
			{
				case 0:
					{
						ArenaGradeData gradeInfo = GetArenaGradeData(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.VictoryHonor;
					}
				case 1:
					{
						ArenaGrade2Data gradeInfo = GetArenaGrade2Data(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.VictoryHonor;
					}
				case 2:
					{
						ArenaGrade3Data gradeInfo = GetArenaGrade3Data(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.VictoryHonor;
					}
				default:
					break;
			}

			return 0;
		}

		/// <summary>
		/// Reads RewardCash from the selected table, and returns 0 when the table or row is
		/// missing.
		/// </summary>
		public int RewardCashAmount(int arenaDataIdx, int gradeIdx)
		{
			switch (arenaDataIdx)
			{
				case 0:
					{
						ArenaGradeData gradeInfo = GetArenaGradeData(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RewardCash;
					}
				case 1:
					{
						ArenaGrade2Data gradeInfo = GetArenaGrade2Data(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RewardCash;
					}
				case 2:
					{
						ArenaGrade3Data gradeInfo = GetArenaGrade3Data(gradeIdx);
						return (gradeInfo == null) ? 0 : gradeInfo.RewardCash;
					}
				default:
					break;
			}

			return 0;
		}

		/// <summary>
		/// rewardChrIdx picks one of ten reward character slots, 0 to 9. The per-table helpers do
		/// the row lookup and the slot switch.
		/// </summary>
		public ChrID GetRewardChar(int arenaDataIdx, int gradeIdx, int rewardChrIdx)
		{
			switch (arenaDataIdx)
			{
				case 0:
					return GetArenaGradeChrReward(gradeIdx, rewardChrIdx);
				case 1:
					return GetArenaGrade2ChrReward(gradeIdx, rewardChrIdx);
				case 2:
					return GetArenaGrade3ChrReward(gradeIdx, rewardChrIdx);
				default:
					break;
			}

			return ChrID.None;
		}

		/// <summary>
		/// Checks the raw index against the values of ArenaGradeID. This one check guards the
		/// lookups into all three tables.
		/// </summary>
		private bool IsValidGradeIdx(int gradeIdx)
		{
			return System.Enum.IsDefined(typeof(ArenaGradeID), gradeIdx);
		}

		private ArenaGradeData GetArenaGradeData(int gradeIdx)
		{
			return IsValidGradeIdx(gradeIdx) ? Singleton<GameData>.Instance.GetArenaGradeData((ArenaGradeID)gradeIdx) : null;
		}

		private ArenaGrade2Data GetArenaGrade2Data(int gradeIdx)
		{
			return IsValidGradeIdx(gradeIdx) ? Singleton<GameData>.Instance.GetArenaGrade2Data((ArenaGrade2ID)gradeIdx) : null;
		}
		
		private ArenaGrade3Data GetArenaGrade3Data(int gradeIdx)
		{
			return IsValidGradeIdx(gradeIdx) ? Singleton<GameData>.Instance.GetArenaGrade3Data((ArenaGrade3ID)gradeIdx) : null;
		}

		/// <summary>
		/// Returns ChrID.None before touching GameData when the grade index is undefined, and again
		/// when GameData returns no row.
		/// </summary>
		private ChrID GetArenaGradeChrReward(int gradeIdx, int chrIdx)
		{
			if (IsValidGradeIdx(gradeIdx) == false)
			{
				return ChrID.None;
			}

			ArenaGradeData gradeInfo = Singleton<GameData>.Instance.GetArenaGradeData((ArenaGradeID)gradeIdx);
			if (gradeInfo == null)
			{
				return ChrID.None;
			}

			// Slot indices are zero-based: 0 reads RewardChr01 and 9 reads RewardChr10. Anything
			// outside 0 to 9 gives ChrID.None.
			switch (chrIdx)
			{
				case 0:
					return gradeInfo.RewardChr01;
				case 1:
					return gradeInfo.RewardChr02;
				case 2:
					return gradeInfo.RewardChr03;
				case 3:
					return gradeInfo.RewardChr04;
				case 4:
					return gradeInfo.RewardChr05;
				case 5:
					return gradeInfo.RewardChr06;
				case 6:
					return gradeInfo.RewardChr07;
				case 7:
					return gradeInfo.RewardChr08;
				case 8:
					return gradeInfo.RewardChr09;
				case 9:
					return gradeInfo.RewardChr10;
				default:
					break;
			}

			return ChrID.None;
		}

		/// <summary>
		/// Same steps as GetArenaGradeChrReward, but reads the ArenaGrade2Data row.
		/// </summary>
		private ChrID GetArenaGrade2ChrReward(int gradeIdx, int chrIdx)
		{
			if (IsValidGradeIdx(gradeIdx) == false)
			{
				return ChrID.None;
			}

			ArenaGrade2Data gradeInfo = Singleton<GameData>.Instance.GetArenaGrade2Data((ArenaGrade2ID)gradeIdx);
			if (gradeInfo == null)
			{
				return ChrID.None;
			}

			switch (chrIdx)
			{
				case 0:
					return gradeInfo.RewardChr01;
				case 1:
					return gradeInfo.RewardChr02;
				case 2:
					return gradeInfo.RewardChr03;
				case 3:
					return gradeInfo.RewardChr04;
				case 4:
					return gradeInfo.RewardChr05;
				case 5:
					return gradeInfo.RewardChr06;
				case 6:
					return gradeInfo.RewardChr07;
				case 7:
					return gradeInfo.RewardChr08;
				case 8:
					return gradeInfo.RewardChr09;
				case 9:
					return gradeInfo.RewardChr10;
				default:
					break;
			}

			return ChrID.None;
		}

		/// <summary>
		/// Same steps as GetArenaGradeChrReward, but reads the ArenaGrade3Data row.
		/// </summary>
		private ChrID GetArenaGrade3ChrReward(int gradeIdx, int chrIdx)
		{
			if (IsValidGradeIdx(gradeIdx) == false)
			{
				return ChrID.None;
			}

			ArenaGrade3Data gradeInfo = Singleton<GameData>.Instance.GetArenaGrade3Data((ArenaGrade3ID)gradeIdx);
			if (gradeInfo == null)
			{
				return ChrID.None;
			}

			switch (chrIdx)
			{
				case 0:
					return gradeInfo.RewardChr01;
				case 1:
					return gradeInfo.RewardChr02;
				case 2:
					return gradeInfo.RewardChr03;
				case 3:
					return gradeInfo.RewardChr04;
				case 4:
					return gradeInfo.RewardChr05;
				case 5:
					return gradeInfo.RewardChr06;
				case 6:
					return gradeInfo.RewardChr07;
				case 7:
					return gradeInfo.RewardChr08;
				case 8:
					return gradeInfo.RewardChr09;
				case 9:
					return gradeInfo.RewardChr10;
				default:
					break;
			}

			return ChrID.None;
		}
	}
}
