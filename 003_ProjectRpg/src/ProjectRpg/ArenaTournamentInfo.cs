/*
 * Tracks arena tournament state in three forms. Reset gives invalid and not joined, Clear gives
 * valid but not joined, and SetData gives valid and joined with an end time. Clear and Reset leave
 * EndTime unchanged.
 */
using System;

namespace ProjectRpg
{
	public class ArenaTournamentInfo
	{
		public ArenaTournamentInfo()
		{
			Reset();
		}
		
		public bool IsValid { get; private set; }
		
		public TimeSpan RemainTime
		{
			get
			{
				return Singleton<ServerTime>.Instance.GetRemainTime(EndTime);
			}
		}
		
		public int RivalDataId { get; private set; }
		
		public bool isJoin { get; private set; }
		
		public DateTime EndTime;
		
		public void SetData(TimeSpan reminTime, int rivalDataId)
		{
			EndTime = Singleton<ServerTime>.Instance.GetEndTime(reminTime);
			RivalDataId = rivalDataId;
			isJoin = true;
			IsValid = true;
		}
		
		public void Clear()
		{
			RivalDataId = 0;
			isJoin = false;
			IsValid = true;
		}
		
		public void Reset()
		{
			RivalDataId = 0;
			isJoin = false;
			IsValid = false;
		}
	}
}
