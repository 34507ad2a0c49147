/*
 * Keeps the guild's mission list and, for each mission, which members joined it and how often.
 * GuildMissionController builds one GuildMissionInfo for every mission in GameData's list during
 * Initialize, and RefreshMissionInfos then wipes all member entries and rebuilds them from the
 * server list. Each member entry computes its guild experience from the mission's reward and
 * pushes it into the matching GuildMemberInfo held by GuildManager. A mission's CurCount follows
 * only the local player's entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
	public class GuildMemberMissionInfo
	{
		public long PlayerUid
		{ get; private set; }

		public int MissionCount
		{ get; private set; }

		public int GainGuildExp
		{ get; private set; }

		public GuildMemberMissionInfo(int missionId, long playerUid, int missionCount)
		{
			PlayerUid = playerUid;

			RefreshMissionInfo(missionId, missionCount);
		}

		/// <summary>
		/// A mission ID that GuildMissionID does not define gives 0 experience without touching
		/// GameData or the member record.
		/// </summary>
		public void RefreshMissionInfo(int missionId, int missionCount)
		{
			MissionCount = missionCount;		

			if (!System.Enum.IsDefined(typeof(GuildMissionID), missionId))
			{
				GainGuildExp = 0;
				return;
			}

			GuildMissionData data = Singleton<GameData>.Instance.GetGuildMissionData((GuildMissionID)missionId);
			SetGainGuildExp(data);
		}

		/// <summary>
		/// Experience is reward times count, so a reward of 40 with 3 joins gives 120; the value is
		/// added to the member's running total, so refreshing the same entry again adds it a second
		/// time.
		/// </summary>
		private void SetGainGuildExp(GuildMissionData data)
		{
			GainGuildExp = data == null ? 0 : data.RewardGuildLevelExp * MissionCount;

			GuildMemberInfo memberInfo = Singleton<GuildManager>.Instance.GetGuildMemberInfo(PlayerUid);
			if (memberInfo != null)
			{
				memberInfo.AddGainGuildExp(GainGuildExp);
			}
		}		
	}

	public class GuildMissionController
	{
		private readonly Dictionary<int, GuildMissionInfo> m_missionDictionary = new Dictionary<int, GuildMissionInfo>();

		public GuildMissionController()
		{
		}

		/// <summary>
		/// Must run before RefreshMissionInfos or GetMissionInfo, because the dictionary stays
		/// empty until then.
		/// </summary>
		public void Initialize()
		{						
			CreateGuildMissionInfos();
		}

		public void ReqGuildMission()
		{
		}

		public void ReqRecvGuildMissionReward(int questID)
		{
		}

		public GuildMissionInfo GetMissionInfo(int missionID)
		{
			GuildMissionInfo missionInfo;
			return m_missionDictionary.TryGetValue(missionID, out missionInfo) ? missionInfo : null;			
		}
		
		public IEnumerable<GuildMissionInfo> GetEnumerable()
		{
			return m_missionDictionary.Values;
		}

		/// <summary>
		/// Member entries from earlier calls are cleared first, so a null or empty list leaves
		/// every mission with no members and a count of 0; entries whose mission ID has no
		/// GuildMissionInfo are ignored.
		/// </summary>
		public void RefreshMissionInfos(List<PkGuildMemberMissionInfo> guildMemberMissionInfos)
		{
			foreach (GuildMissionInfo missionInfo in GetEnumerable())
			{
				missionInfo.ClearMissionInfos();
			}

			if (guildMemberMissionInfos == null || guildMemberMissionInfos.Count <= 0)
			{
				return;
			}

			foreach (PkGuildMemberMissionInfo guildMemberMissionInfo in guildMemberMissionInfos)
			{
				GuildMissionInfo missionInfo = GetMissionInfo(guildMemberMissionInfo.MissionId);

				if (missionInfo != null)
				{
					missionInfo.AddMemberMissionInfo(guildMemberMissionInfo.MemberUid, guildMemberMissionInfo.JoinNum);
				}
			}
		}

		public void Clear()
		{
			foreach (GuildMissionInfo missionInfo in GetEnumerable())
			{
				missionInfo.ClearMissionInfos();
			}
		}

		/// <summary>
		/// Rebuilds from scratch with a count of 0 for each mission, skipping the None entry.
		/// </summary>
		private void CreateGuildMissionInfos()
		{
			m_missionDictionary.Clear();
			
			foreach (GuildMissionData data in Singleton<GameData>.Instance.GuildMissionDataList)
			{
				if (data.ID == GuildMissionID.None)
				{
					continue;
				}
				AddOrRefresh((int)data.ID, 0);
			}
		}

		private void AddOrRefresh(int missionID, int count)
		{
			GuildMissionInfo questInfo;
			if (m_missionDictionary.TryGetValue(missionID, out questInfo))
			{
				questInfo.Refresh(count);
			}
			else
			{
				questInfo = new GuildMissionInfo(missionID, count);
				if (questInfo != null)
				{
					m_missionDictionary.Add(missionID, questInfo);
				}
			}
		}
	}

	public class GuildMissionInfo
	{
		private List<GuildMemberMissionInfo> m_guildMemberMissionInfoList = new List<GuildMemberMissionInfo>();     

		public GuildMissionData Data
		{ get; private set; }

		public int MissionID
		{ get { return (int)(Data != null ? Data.ID : GuildMissionID.None); } }

		public MissionMoveID MissionMoveID
		{ get { return Data != null ? (MissionMoveID)Data.GuildMissionMoveID : MissionMoveID.None; } }

		public StringID NameStringID
		{ get { return Data != null ? Data.TitleTextID : StringID.None; } }

		public StringID DescStringID
		{ get { return Data != null ? Data.ContentTextID : StringID.None; } }
		
		public int MaxCount
		{ get { return Data != null ? Data.MissionJoinCount : 0; } }

		public int CurCount
		{ get; private set; }

		public int ActivationGuildLevel
		{ get { return Data != null ? Data.ActivationGuildLevel : 0; } }

		public int RewardGuildLevelExp
		{ get { return Data != null ? Data.RewardGuildLevelExp : 0; } }

		/// <summary>
		/// If GameData lacks the mission, or the ID is None, Data is left null and every derived
		/// property returns None or 0.
		/// </summary>
		public GuildMissionInfo(int missionID, int count)
		{
			Data = Singleton<GameData>.Instance.GetGuildMissionData((GuildMissionID)missionID);

			if (Data == null || missionID == (int)GuildMissionID.None)
			{
				Data = null;
				DalnoTix.LogError("Failed GuildMissionInfo Constructor : not found GuildMissionInfo (" + missionID + ")");
			}

			CurCount = count;

			m_guildMemberMissionInfoList.Clear ();
		}

		public void Refresh(int count)
		{
			CurCount = count;
		}

		public void ClearMissionInfos()
		{
			CurCount = 0;
			m_guildMemberMissionInfoList.Clear();
		}

		/// <summary>
		/// Only the entry whose UID matches the local player's sets CurCount.
		/// </summary>
		public void AddMemberMissionInfo(long uid, int count)
		{
			m_guildMemberMissionInfoList.Add(new GuildMemberMissionInfo(MissionID, uid, count));

			if (uid == Singleton<PlayerInfo>.Instance.PlayerUid)
			{
				Refresh(count);
			}
		}

		/// <summary>
		/// Returns the live list, so callers holding it see later clears.
		/// </summary>
		public List<GuildMemberMissionInfo> GetGuildMemberMissionInfoList()
		{
           return m_guildMemberMissionInfoList;
		}
	}
}
