/*
 * Tracks a time-based free point recharge and the player's missions. The charger compares a stored
 * server-time deadline with the current server time, fires an event when a point is due and
 * schedules the next one. Mission info objects build their rewards and progress condition from
 * game data and hold a client state. A factory picks the concrete mission class from the quest
 * type, containers keep missions in a list plus an ID dictionary and add or refresh them from
 * server packets, and a storage holds one container per quest type. Achievements in a group wait
 * as NotOpen until their predecessor closes, and closing one opens the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TouchScript;
using DG.Tweening;
namespace ProjectRpg{
	/// <summary>
	/// Derived classes supply the seconds per point and may load m_maxFreePoint in RefreshMaxCount.
	/// The owner calls SetFreeChargeTime once the server reports a remaining time, then calls
	/// Update each frame and OnChangePoint whenever the point total changes.
	/// </summary>
	public abstract class BasePointChargeUpdater
	{
		/// <summary>
		/// Active only once a positive cap exists and SetFreeChargeTime has replaced the MinValue
		/// sentinel with a real deadline.
		/// </summary>
		public bool IsActive { get { return m_maxFreePoint > 0 && m_freeChargeTime != DateTime.MinValue; } }
		/// <summary>
		/// Returns zero when inactive, already due or full. Example: deadline 12:00:30 with server
		/// time 12:00:10 gives 20 seconds.
		/// </summary>
		public TimeSpan FreeChargeRemainTime
		{
			get
			{
				if (IsActive == false || m_freeChargeTime <= Singleton<ServerTime>.Instance.CurServerTime || m_state == State.Full)
					return TimeSpan.Zero;
				
				return m_freeChargeTime - Singleton<ServerTime>.Instance.CurServerTime;
			}
		}


		/// <summary>
		/// Current point total, set from outside through OnChangePoint.
		/// </summary>
		protected int m_point;
		/// <summary>
		/// Cap up to which points recharge for free; zero or less keeps the updater inactive.
		/// </summary>
		protected int m_maxFreePoint;
		/// <summary>
		/// Absolute server time at which the next free point is due; MinValue means no deadline has
		/// been set.
		/// </summary>
		protected DateTime m_freeChargeTime = DateTime.MinValue;

		protected enum State
		{ None, Charging, Full	}
		/// <summary>
		/// Only Charging makes Update do work; None remains until RefreshState runs on an active
		/// updater.
		/// </summary>
		protected State m_state;

		// Event
		public event Action	OnActionChargePoint;


		/// <summary>
		/// RefreshMaxCount runs first so IsActive and RefreshState see the current cap. A
		/// TimeSpan.MaxValue remaining time is reported and rejected before the addition below,
		/// which would throw for a DateTime that large; a negative time is clamped to zero so the
		/// point is due at once.
		/// </summary>
		public void SetFreeChargeTime(TimeSpan freeChargeRemainTime)
		{
			RefreshMaxCount();			
			
			if (freeChargeRemainTime == TimeSpan.MaxValue)
			{
				ErrorReportManager.Instance().SendSecureLog("failed SetFreeChargeTime : invalid free charge remain time : " + freeChargeRemainTime, string.Empty);
				return;
			}
			else if (freeChargeRemainTime < TimeSpan.Zero)
				freeChargeRemainTime = TimeSpan.Zero;

			m_freeChargeTime = Singleton<ServerTime>.Instance.CurServerTime + freeChargeRemainTime;
			
			RefreshState();
		}

		/// <summary>
		/// When the deadline passes, the next one is set a full interval from the current server
		/// time rather than from the old deadline, then subscribers are told a point was charged.
		/// The point total itself changes only through OnChangePoint.
		/// </summary>
		public void Update()
		{
			switch (m_state)
			{
			case State.Charging:
				if (m_freeChargeTime <= Singleton<ServerTime>.Instance.CurServerTime)
				{
					m_freeChargeTime = Singleton<ServerTime>.Instance.CurServerTime.AddSeconds(GetFreePointChargingTimeBySecond());
					if (OnActionChargePoint != null)
						OnActionChargePoint();
				}
				break;
			}			
		}

		/// <summary>
		/// Recomputing the state here lets a gained point stop the countdown at the cap and a spent
		/// point restart it.
		/// </summary>
		public void OnChangePoint(int point)
		{
			m_point = point;
			RefreshState();
		}

		/// <summary>
		/// Hook for derived classes to reload m_maxFreePoint; the base does nothing.
		/// </summary>
		protected virtual void RefreshMaxCount() { }

		/// <summary>
		/// While inactive, m_state is left as it was. Otherwise reaching or passing the cap gives
		/// Full and anything below gives Charging.
		/// </summary>
		protected void RefreshState()
		{
			if (IsActive == false)
				return;

			if (m_point >= m_maxFreePoint)
				m_state = State.Full;
			else
				m_state = State.Charging;
		}


		/// <summary>
		/// The point in progress finishes after FreeChargeRemainTime, then each remaining point
		/// takes one full interval. Example: cap 5, points 2, 300 s per point and 120 s left gives
		/// remainPoint 2 and 2*300+120 = 720.
		/// </summary>
		public int GetMaxChargeRemainSeconds()
		{
			if (m_maxFreePoint <= m_point)
				return 0;

			var chargingTime = GetFreePointChargingTimeBySecond();
			var remainPoint = m_maxFreePoint - (m_point + 1);

			return (remainPoint * chargingTime) + (int)FreeChargeRemainTime.TotalSeconds;
		}

		/// <summary>
		/// Seconds needed to charge one free point; used for each new deadline and for the total
		/// estimate.
		/// </summary>
		protected abstract int GetFreePointChargingTimeBySecond();

	}
	/// <summary>
	/// Achievement mission with two extra rules: it can be held back until a dungeon is cleared,
	/// and within a group only the first achievement may start as Accept while later ones open as
	/// earlier ones close.
	/// </summary>
	class AchievementInfo : MissionInfo
	{
		public AchievementData Data { get; private set; }
		
		
		public override int QuestID { get { return (int)(Data != null ? Data.ID : AchievementID.None); } }
		public override StringID NameStringID { get { return (Data != null ? Data.TitleTextID : StringID.None); } }
		public override StringID DescStringID { get { return (Data != null ? Data.ContentTextID : StringID.None); } }
		/// <summary>
		/// Zero means the achievement belongs to no chain, which turns off the group checks below.
		/// </summary>
		public int GroupId { get { return Data != null ? Data.AchievementGroupID : 0; } }
		/// <summary>
		/// Set by SetStateAccept and cleared by ClearNewNotice, including when a grouped
		/// achievement closes.
		/// </summary>
		public bool IsNew { get; private set; }


		/// <summary>
		/// Marks that the dungeon check itself pushed this achievement to NotOpen, so CheckReqClear
		/// reopens only those and not ones held back by group order.
		/// </summary>
		bool m_cannotReqClear = false;
		/// <summary>
		/// External achievement record, looked up only when the data names an external achievement
		/// ID.
		/// </summary>
		GoogleAchievementInfo m_googleAchievementInfo;


		/// <summary>
		/// Rewards and Condition are built before Refresh because Refresh writes progress into
		/// Condition. After that the dungeon check and the group-start check may still demote the
		/// state to NotOpen.
		/// </summary>
		public AchievementInfo(int missionID, ClientQuestState state, List<int> conditionValList)
		{
			QuestType		= Protocol.QuestType.Achievement;
			m_cannotReqClear	= false;
			IsNew			= false;
			Data			= Singleton<GameData>.Instance.GetAchievementData((AchievementID)missionID);

			// Missing data or ID zero takes the else branch, which logs and reports the ID.
			if (Data != null && missionID != 0)
			{
				// Each of the two reward slots is kept only when it has a type and a positive
				// count, so the list holds zero to two entries.
				if (Data.RewardType01 != ItemType.None && Data.RewardNum01 > 0 )
					m_rewardInfoList.Add(new RewardInfo(Data.RewardType01, Data.RewardId01, Data.RewardNum01));
				
				if (Data.RewardType02 != ItemType.None && Data.RewardNum02 > 0 )
					m_rewardInfoList.Add(new RewardInfo(Data.RewardType02, Data.RewardId02, Data.RewardNum02));

				Condition		= new MissionCondition(Data.ConditionID, Data.ConditionParam, Data.ConditionValue, StringID.None);
				MissionMoveID	= Data.AchievementMoveID;
			}
			else
			{
				// An empty None condition is still created so the Refresh call below has something
				// to update.
				Data		= null;
				Condition	= new MissionCondition(MissionConditionID.None, 0, 0, StringID.None);

				string message = string.Format("Failed AchievementInfo Constructor : not found AchievementData ({0})", missionID);
				DalnoTix.LogError(message, true);
				ErrorReportManager.Instance().SendClientLog(message);
			}

			m_googleAchievementInfo = null;
			// Subscribing here makes every SetState re-check the external record.
			if (Data != null && !string.IsNullOrEmpty(Data.GoogleAchievementID))
			{
				m_googleAchievementInfo = Singleton<DaGooglePlayGamesManager>.Instance.GetGoogleAchievementInfo(Data.GoogleAchievementID);
				OnActionChangeState += RefreshGoogleAchievementState;
			}

			// Refresh also runs CheckGroupState, which can set NotOpen when the group predecessor
			// has not closed.
			Refresh(state, conditionValList);
			CheckReqClear(false);

			// A grouped achievement reported as Accept that is not its group's first is forced to
			// NotOpen, so a chain starts only at its head.
			if (state == ClientQuestState.Accept && GroupId != 0) {
				AchievementID firstAchrivementId = Singleton<GameData>.Instance.GetFirstAchivementIdInGroup(GroupId);
				if (firstAchrivementId != AchievementID.None && firstAchrivementId != (AchievementID)QuestID) {
					SetState(ClientQuestState.NotOpen);
				}
			}


		}

		/// <summary>
		/// Lookup for an achievement whose external record was not attached at construction;
		/// returns at once if one is already held. Data must be non-null here.
		/// </summary>
		public void SetGoogleAchivementInfo(){
			if(m_googleAchievementInfo != null)
				return;

			if (!string.IsNullOrEmpty(Data.GoogleAchievementID)) {
				m_googleAchievementInfo = Singleton<DaGooglePlayGamesManager>.Instance.GetGoogleAchievementInfo(Data.GoogleAchievementID);
				RefreshGoogleAchievementState();
			}
		}

		/// <summary>
		/// Progress of 100 or more goes straight to Complete. Example: current 3, target 3 gives
		/// 100, so Complete. A new-achievement notice is raised only when isNew is true.
		/// </summary>
		public void SetStateAccept(bool isNew)
		{
			SetState(Condition.GetProgressRate() >= 100 ? ClientQuestState.Complete : ClientQuestState.Accept);

			IsNew = isNew;

			if (isNew) {
				Singleton<QuestController>.Instance.NewAchievementNotice();		
			}

		}


		public void ClearNewNotice()
		{
			IsNew = false;
		}
		
		/// <summary>
		/// Applies the dungeon gate named by AchievementOpenID. Returns without change when there
		/// is no data, no gating dungeon or no known state for that dungeon.
		/// </summary>
		public void CheckReqClear(bool isNew)
		{
			if (Data == null || Data.AchievementOpenID == DungeonID.None)
				return;

			DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(Data.AchievementOpenID);
			if (dungeonStateInfo == null)
				return;
			
			switch (State)
			{
				// An open or accepted achievement whose dungeon is not cleared is hidden and
				// flagged for later reopening.
				case ClientQuestState.Open:
				case ClientQuestState.Accept:
				{
					if (dungeonStateInfo.IsClear == false)
					{
						m_cannotReqClear = true;
						SetState(ClientQuestState.NotOpen);
					}
					
				}break;
				case ClientQuestState.NotOpen:
				{
					// Reopens only achievements this check hid; it always passes true, so the
					// reopened one is marked new whatever isNew is.
					if (dungeonStateInfo.IsClear == true && m_cannotReqClear == true)
					{
						SetStateAccept(true);
						m_cannotReqClear = false;
					}
				}break;
				// A finished achievement opens the next one in its group instead.
				case ClientQuestState.Complete:
				case ClientQuestState.Close:
				{
					SetNextMissionStateAccept(isNew);
				}break;

			}
		}
		
		/// <summary>
		/// Called from Refresh and CloseMission. Open, accepted and complete achievements are held
		/// at NotOpen while the predecessor is unfinished; a closed one opens its successor and
		/// drops its own new mark.
		/// </summary>
		protected override void CheckGroupState(bool isNew)
		{
			if (Data == null || Data.AchievementGroupID == 0)
				return;
			
			switch (State)
			{
				case ClientQuestState.Open:
				case ClientQuestState.Accept:
				case ClientQuestState.Complete:
				{
					CheckPrevAchivementState();
				} break;
				case ClientQuestState.Close:
				{
					SetNextMissionStateAccept(isNew);
					ClearNewNotice();
				} break;
			}
		}

		/// <summary>
		/// Finds the next ID in the group from game data and its instance through the quest
		/// controller. Only a NotOpen successor is moved, so one already accepted or closed is left
		/// alone.
		/// </summary>
		void SetNextMissionStateAccept(bool isNew)
		{
			if (Data == null || GroupId == 0)
				return;
			
			AchievementID nextAchievementID = Singleton<GameData>.Instance.GetNextAchievementIDInGroup(Data.ID);
			if (nextAchievementID != AchievementID.None)
				{
					AchievementInfo nextAchievementInfo = ((AchievementInfo)Singleton<QuestController>.Instance.GetMissionInfo(Protocol.QuestType.Achievement, (int)nextAchievementID));
					if (nextAchievementInfo != null && nextAchievementInfo.State == ClientQuestState.NotOpen)
						nextAchievementInfo.SetStateAccept(isNew);
				}
		}

		/// <summary>
		/// Demotes this achievement to NotOpen while a predecessor exists whose state is not Close.
		/// A group head, or one whose predecessor instance is missing, keeps its state.
		/// </summary>
		void CheckPrevAchivementState()
		{
			AchievementID prevAchievementID = Singleton<GameData>.Instance.GetPrevAchievementIDInGroup(Data.ID);
			if (prevAchievementID != AchievementID.None)
			{
				AchievementInfo prevAchievementInfo = ((AchievementInfo)Singleton<QuestController>.Instance.GetMissionInfo(Protocol.QuestType.Achievement, (int)prevAchievementID));
				if (prevAchievementInfo == null)
					return;
				
				if (prevAchievementInfo.State == ClientQuestState.Close)
					return;

				SetState(ClientQuestState.NotOpen);
			}
		}

		/// <summary>
		/// Sets NotOpen whenever the group has a next achievement after this one.
		/// </summary>
		void CheckCurAchivementState()
		{
			AchievementID nextAchievementID = Singleton<GameData>.Instance.GetNextAchievementIDInGroup(Data.ID);
			if (nextAchievementID != AchievementID.None)
				SetState(ClientQuestState.NotOpen);
		}
		/// <summary>
		/// Runs after each state change once subscribed in the constructor; returns at once when no
		/// external record is attached.
		/// </summary>
		void RefreshGoogleAchievementState()
		{
			if (m_googleAchievementInfo == null)
				return;

			if (State == ClientQuestState.Close && m_googleAchievementInfo.IsComplete == false)
			{
			}
			
		}
	}
	/// <summary>
	/// Daily mission built from daily mission data, with rewards taken the same way as
	/// achievements.
	/// </summary>
	class DailyMissionInfo : MissionInfo
	{
		public DailyMissionInfo(int missionID, ClientQuestState state, List<int> conditionValList)
		{
			QuestType = Protocol.QuestType.DailyMission;
			Data = Singleton<GameData>.Instance.GetDailyMissionData((DailyMissionID)missionID);
			
			if (Data != null && missionID != 0)
			{
				if (Data.RewardType01 != ItemType.None && Data.RewardNum01 > 0 )
					m_rewardInfoList.Add(new RewardInfo(Data.RewardType01, Data.RewardId01, Data.RewardNum01));
				
				if (Data.RewardType02 != ItemType.None && Data.RewardNum02 > 0 )
					m_rewardInfoList.Add(new RewardInfo(Data.RewardType02, Data.RewardId02, Data.RewardNum02));

				int conditionValue = Data.ConditionValue;
				
				// For the clear-daily-missions condition the target is a game-wide count instead
				// of the row's ConditionValue.
				if (Data.ConditionID == MissionConditionID.DailyMissionClear)
					conditionValue = Singleton<GameData>.Instance.DailyMissionClearConditionTargetCount;
				
				Condition = new MissionCondition(Data.ConditionID, Data.ConditionParam, conditionValue, StringID.None);
				

				MissionMoveID = Data.DailyMissionMoveID;
			}
			else
			{
				// Missing data is only logged; an empty None condition keeps the Refresh call
				// below working.
				Data = null;
				Condition = new MissionCondition(MissionConditionID.None, 0, 0, StringID.None);
				DalnoTix.LogError("Failed DailyMissionInfo Constructor : not found DailyMissionData (" + missionID + ")", true);
			}
			
			Refresh(state, conditionValList);
		}
		
		public DailyMissionData Data { get; private set; }
		
		public override int QuestID { get { return (int)(Data != null ? Data.ID : DailyMissionID.None); } }
		public override StringID NameStringID { get { return (Data != null ? Data.TitleTextID : StringID.None); } }
		public override StringID DescStringID { get { return (Data != null ? Data.ContentTextID : StringID.None); } }
		
	}
	/// <summary>
	/// Event mission whose start and end times come later through RefreshEventMission; until then
	/// EndTime is DateTime.MinValue, so IsActive is false.
	/// </summary>
	class EventMissionInfo : MissionInfo
	{
		public EventMissionInfo(int missionID, ClientQuestState state, List<int> conditionValList)
		{
			QuestType = Protocol.QuestType.EventMission;
			Data = Singleton<GameData>.Instance.GetEventMissionData((EventMissionID)missionID);

			if (Data != null && missionID != 0)
			{
				if (Data.RewardType01 != ItemType.None && Data.RewardNum01 > 0 )
					m_rewardInfoList.Add(new RewardInfo(Data.RewardType01, Data.RewardId01, Data.RewardNum01));
				
				if (Data.RewardType02 != ItemType.None && Data.RewardNum02 > 0 )
					m_rewardInfoList.Add(new RewardInfo(Data.RewardType02, Data.RewardId02, Data.RewardNum02));
				
				Condition = new MissionCondition(Data.ConditionID, Data.ConditionParam, Data.ConditionValue, StringID.None);

				MissionMoveID = Data.EventMissionMoveID;
			}
			else
			{
				Data = null;
				Condition = new MissionCondition(MissionConditionID.None, 0, 0, StringID.None);
				DalnoTix.LogError("Failed EventMissionInfo Constructor : not found EventMissionData (" + missionID + ")", true);
			}
			
			Refresh(state, conditionValList);
		}
		
		public EventMissionData Data { get; private set; }
		/// <summary>
		/// Zero marks a mission that CompletedCount in the container counts; nonzero values are
		/// left out of that count.
		/// </summary>
		public int SeasonEventType { get { return Data != null ? Data.SeasonEventType : 0; } }
		public override int QuestID { get { return (int)(Data != null ? Data.ID : EventMissionID.None); } }
		public override StringID NameStringID { get { return (Data != null ? Data.TitleTextID : StringID.None); } }
		public override StringID DescStringID { get { return (Data != null ? Data.ContentTextID : StringID.None); } }
	}
	/// <summary>
	/// Progress toward a target; CurrentValue starts at zero and changes only through Refresh.
	/// </summary>
	public class MissionCondition
	{
		public MissionConditionID ConditionID { get; private set; }
		public int Param { get; private set; }
		public int TargetValue { get; private set; }
		public int CurrentValue { get; private set; }		
		public StringID TextStringID { get; private set; }

		public MissionCondition(MissionConditionID id, int param, int targetValue, StringID textStringID)
		{
			ConditionID		= id;
			Param			= param;
			TargetValue		= targetValue;
			CurrentValue	= 0;
			TextStringID	= textStringID;
		}

		/// <summary>
		/// Stores the value either way and returns true only when it differs from the previous one.
		/// </summary>
		public bool Refresh(int value)
		{
			var isValueChanged = (CurrentValue != value);
			CurrentValue = value;

			return isValueChanged;
		}
		
		/// <summary>
		/// Returns zero when either value is zero, which also avoids dividing by zero. Example: 1
		/// of 3 gives 33.3, rounded up to 34; 5 of 4 gives 125, since the rate is not capped at
		/// 100.
		/// </summary>
		public int GetProgressRate()
		{
			if (CurrentValue == 0 || TargetValue == 0)
				return 0;
			
			float progressRate = (float)CurrentValue / (float)TargetValue;
			return Mathf.CeilToInt(progressRate * 100.0f);
		}
	}
	/// <summary>
	/// Keeps the missions of one quest type in a list, which holds insertion order, and a
	/// dictionary keyed by mission ID; every add or remove here updates both.
	/// </summary>
	class MissionContainer
	{
		public MissionContainer(Protocol.QuestType missionType)
		{
			MissionType = missionType;
		}

		public MissionContainer(Protocol.QuestType missionType, int activationValue)
		{
			MissionType = missionType;
			
			CreateMissionInfoListbyMissionData(activationValue);
		}
		
		public MissionContainer(List<Protocol.PkEventMissionInfo> eventmissions)
		{
			MissionType = Protocol.QuestType.EventMission;
			CreateEventMissionInfoList(eventmissions);
		}
		
		public Protocol.QuestType MissionType { get; private set; }
		/// <summary>
		/// NotOpen missions are left out, so achievements waiting on a predecessor or dungeon are
		/// not counted.
		/// </summary>
		public int Count { get { return m_missionInfoList.FindAll(info => info.State != ClientQuestState.NotOpen).Count; } }
		public int CompletedCount
		{
			get
			{
				// For event missions only completed ones with SeasonEventType zero count. The cast
				// needs every entry to be an EventMissionInfo, which the factory builds for this
				// type.
				if (MissionType == Protocol.QuestType.EventMission)
					return m_missionInfoList.Cast<EventMissionInfo>().Count(info => info.SeasonEventType == 0
					                                                         && info.State == ClientQuestState.Complete);
				
				return m_missionInfoList.FindAll(info => info.State == ClientQuestState.Complete).Count;
			}
		}
		public int ClosedCount { get { return m_missionInfoList.FindAll(info => info.State == ClientQuestState.Close).Count; } }
		

		/// <summary>
		/// Ordered view used for enumeration.
		/// </summary>
		readonly List<IMissionInfo>					m_missionInfoList	= new List<IMissionInfo>();
		/// <summary>
		/// Lookup by mission ID; must hold the same objects as the list.
		/// </summary>
		readonly Dictionary<int, IMissionInfo>		m_missionDictionary = new Dictionary<int, IMissionInfo>();
		readonly MissionFactory						m_missionFactory	= new MissionFactory();


		public void Clear()
		{
			m_missionInfoList.Clear();
			m_missionDictionary.Clear();			
		}

		/// <summary>
		/// Applies each packet in order through the per-mission overload.
		/// </summary>
		public void AddOrRefresh(IEnumerable<Protocol.PkQuestInfo> quests)
		{
			foreach (var quest in quests)
				AddOrRefresh(quest.QuestId, quest.State, quest.ConditionValList);
		}
		
		/// <summary>
		/// A known ID only refreshes state and progress. An unknown ID goes to the factory; a null
		/// result is dropped, so the ID stays absent and a later call tries to create it again.
		/// </summary>
		public void AddOrRefresh(int missionID, ClientQuestState state, List<int> conditionValList)
		{
			IMissionInfo missionInfo;
			if (m_missionDictionary.TryGetValue(missionID, out missionInfo))
			{
				missionInfo.Refresh(state, conditionValList);
			}
			else
			{
				missionInfo = m_missionFactory.CreateMissionInfo(MissionType, missionID, state, conditionValList);
				if (missionInfo != null)
				{
					m_missionInfoList.Add(missionInfo);
					m_missionDictionary.Add(missionID, missionInfo);
				}
			}
		}
		
		public IMissionInfo GetMissionInfo(int missionID)
		{
			IMissionInfo missionInfo;
			if (m_missionDictionary.TryGetValue(missionID, out missionInfo))
				return missionInfo;
			
			return null;
		}

		public IEnumerable<IMissionInfo> GetEnumerable()
		{
			return m_missionInfoList;
		}

		

		/// <summary>
		/// Makes the event missions match the server list: undefined IDs are skipped, each listed
		/// mission is added or has its times refreshed, and every mission not in the list is then
		/// removed. A null list removes all of them. A repeated MissionId makes
		/// refreshDictionary.Add throw after the repeat has been refreshed.
		/// </summary>
		public void AddOrRefreshEventMission(IEnumerable<Protocol.PkEventMissionInfo> eventMissionInfos)
		{
			var refreshDictionary = new Dictionary<int, int>();

			if (eventMissionInfos != null)
			{
				foreach (var info in eventMissionInfos)
				{
					if (Enum.IsDefined(typeof(EventMissionID), info.MissionId) == false)
						continue;
					
					var data = Singleton<GameData>.Instance.GetEventMissionData((EventMissionID)info.MissionId);				
					AddOrRefreshEventMission((int)data.ID, ClientQuestState.Accept, null, info);

					refreshDictionary.Add(info.MissionId, info.MissionId);
				}
			}

			// delete
			var removeMissionList = m_missionInfoList.Where(missionInfo => !refreshDictionary.ContainsKey(missionInfo.QuestID)).ToList();
			// The removal list is built with ToList first, so the list is not changed while the
			// query enumerates it.
			foreach (var removeMissionInfo in removeMissionList)
			{
				m_missionInfoList.Remove(removeMissionInfo);
				m_missionDictionary.Remove(removeMissionInfo.QuestID);
			}
		}

		
		/// <summary>
		/// Achievements ignore the activation value; event missions are not built here but from
		/// packets.
		/// </summary>
		void CreateMissionInfoListbyMissionData(int activationValue)
		{
			switch (MissionType)
			{
				case Protocol.QuestType.DailyMission:	CreateDaillyMissionInfoList(activationValue);		break;
				case Protocol.QuestType.WeeklyMission:	CreateWeeklyMissionInfoList(activationValue);		break;
				case Protocol.QuestType.Achievement:	CreateAchievementMissionInfoList();					break;
			}
		}
		/// <summary>
		/// Keeps rows for every day (ActivationDay 0) and rows for the given day. Example:
		/// activation 3 keeps rows with 0 or 3.
		/// </summary>
		void CreateDaillyMissionInfoList(int activationValue)
		{
			var DailyMissionDataList = Singleton<GameData>.Instance.DailyMissionDataList;
			for (int i = 0; i < DailyMissionDataList.Length; i++)
			{
				DailyMissionData missionData = DailyMissionDataList[i];				
				if (missionData.ID == DailyMissionID.None)
					continue;
				
				if (missionData.ActivationDay != 0 && missionData.ActivationDay != activationValue)
					continue;
					
				AddOrRefresh((int)missionData.ID, ClientQuestState.Accept, null);
			}
		}
		/// <summary>
		/// Same filter as the daily list, using ActivationWeek against the given week.
		/// </summary>
		void CreateWeeklyMissionInfoList(int activationValue)
		{
			var WeeklyMissionDataList = Singleton<GameData>.Instance.WeeklyMissionDataList;
			for (int i = 0; i < WeeklyMissionDataList.Length; i++)
			{
				WeeklyMissionData missionData = WeeklyMissionDataList[i];								
				if (missionData.ID == WeeklyMissionID.None)
					continue;
				
				if (missionData.ActivationWeek != 0 && missionData.ActivationWeek != activationValue)
					continue;
					
				AddOrRefresh((int)missionData.ID, ClientQuestState.Accept, null);
			}
		}
		/// <summary>
		/// Adds every achievement regardless of activation; each constructor then applies the
		/// dungeon and group rules.
		/// </summary>
		void CreateAchievementMissionInfoList()
		{
			var achievementDataList = Singleton<GameData>.Instance.AchievementDataList;
			for (int i = 0; i < achievementDataList.Length; i++)
			{
				AchievementData missionData = achievementDataList[i];	
				if (missionData.ID == AchievementID.None)
					continue;
					
				AddOrRefresh((int)missionData.ID, ClientQuestState.Accept, null);
			}
		}

		/// <summary>
		/// A null list leaves the container empty.
		/// </summary>
		void CreateEventMissionInfoList(List<Protocol.PkEventMissionInfo> eventmissions)
		{
			if (eventmissions == null)
				return;
			AddOrRefreshEventMission(eventmissions);
		}

		/// <summary>
		/// A new mission gets its start and end times before it is stored; the casts rely on this
		/// container holding event missions.
		/// </summary>
		void AddOrRefreshEventMission(int missionID, ClientQuestState state, List<int> conditionValList, Protocol.PkEventMissionInfo pkEventMissionInfo)
		{
			IMissionInfo missionInfo;
			if (m_missionDictionary.TryGetValue(missionID, out missionInfo))
			{
				((EventMissionInfo)missionInfo).RefreshEventMission(pkEventMissionInfo);
			}
			else
			{
				missionInfo = m_missionFactory.CreateMissionInfo(MissionType, missionID, state, conditionValList);
				if (missionInfo != null)
				{
					((EventMissionInfo)missionInfo).RefreshEventMission(pkEventMissionInfo);
					m_missionInfoList.Add(missionInfo);
					m_missionDictionary.Add(missionID, missionInfo);
				}
			}
		}
	}
	/// <summary>
	/// Maps a quest type to its mission class.
	/// </summary>
	class MissionFactory
	{
		/// <summary>
		/// Logs every request. An unhandled quest type yields null, and a mission whose QuestID is
		/// 0 is logged and discarded as null, so callers get either a usable mission or null.
		/// </summary>
		public IMissionInfo CreateMissionInfo(Protocol.QuestType missionType, int questID, ClientQuestState state, List<int> conditionValList)
		{
			DalnoTix.Log("QuestType(" + missionType + "), QuestID(" + questID + "), State(" + state + ")");

			IMissionInfo missionInfo = null;			
			switch (missionType)
			{
				case Protocol.QuestType.DailyMission:	missionInfo = new DailyMissionInfo(questID, state, conditionValList);		break;
				case Protocol.QuestType.WeeklyMission:	missionInfo = new WeeklyMissionInfo(questID, state, conditionValList);		break;
				case Protocol.QuestType.Achievement:	missionInfo = new AchievementInfo(questID, state, conditionValList);		break;
				case Protocol.QuestType.EventMission:	missionInfo = new EventMissionInfo(questID, state, conditionValList);		break;
			}

			if (missionInfo == null || missionInfo.QuestID == 0)
			{
				DalnoTix.LogError("failed create quest info : " + questID, true);
				missionInfo = null;
			}
			
			return missionInfo;
		}
	}
	/// <summary>
	/// Shared mission state. State is private and changes only through SetState, which notifies
	/// OnActionChangeState subscribers.
	/// </summary>
	abstract class MissionInfo : IMissionInfo
	{
		/// <summary>
		/// Capacity of the reward list, matching the two reward slots read from data.
		/// </summary>
		public const		int	MaxMissionRewardCount	= 2;

		public abstract		int QuestID { get; }
		public abstract		StringID NameStringID { get; }
		public abstract		StringID DescStringID { get; }

		public Protocol.QuestType					QuestType			{ get; protected set; }
		public ClientQuestState						State				{ get { return m_state; } }
		public MissionCondition						Condition			{ get; protected set; }
		public MissionMoveID						MissionMoveID		{ get; protected set; }
		public List<RewardInfo>						RewardInfos			{ get { return m_rewardInfoList; } }
		public DateTime								EndTime				{ get; private set; }
		public DateTime								StartTime			{ get; private set; }

		/// <summary>
		/// True only while EndTime is in the future; EndTime is set only by RefreshEventMission, so
		/// other missions keep MinValue and report false.
		/// </summary>
		public bool									IsActive
		{
			get
			{
				return EndTime > Singleton<ServerTime>.Instance.CurServerTime;
			}
		}

		private ClientQuestState m_state;
		protected readonly List<RewardInfo>			m_rewardInfoList	=new List<RewardInfo>(MaxMissionRewardCount);

		/// <summary>
		/// Subscribers run after every state change.
		/// </summary>
		protected Action							OnActionChangeState;


		protected MissionInfo()	{ }
		
		/// <summary>
		/// State is set before the group check because CheckGroupState reads it. Only the first
		/// condition value is used; further values are ignored, and a null or empty list keeps the
		/// old progress.
		/// </summary>
		public void Refresh(ClientQuestState state, List<int> conditionValList)
		{			
			SetState(state);
			
			if (conditionValList != null && conditionValList.Count > 0)
				Condition.Refresh(conditionValList[0]);

			// 신규 획득 과거 퀘스트 고려해서 false 로 처리
			CheckGroupState(false);
		}
		
		/// <summary>
		/// Copies the packet's start and end times.
		/// </summary>
		public void RefreshEventMission(Protocol.PkEventMissionInfo pkEventMissionInfo)
		{
			StartTime = pkEventMissionInfo.StartTime;
			EndTime = pkEventMissionInfo.EndTime;    
		}
		/// <summary>
		/// Passing true makes a successor opened by the group check count as new.
		/// </summary>
		public void CloseMission()					{	SetState(ClientQuestState.Close);		CheckGroupState(true);	}

		/// <summary>
		/// Linear scan of at most two rewards.
		/// </summary>
		public bool IsRewardInclude(ItemType itemType)
		{
			foreach (var rewardInfo in RewardInfos)
				if (rewardInfo.RewardType == itemType)
					return true;

			return false;
		}

		/// <summary>
		/// The field is written before the callback so handlers see the new state.
		/// </summary>
		protected void SetState(ClientQuestState state)
		{
			m_state = state;

			if (OnActionChangeState != null)
				OnActionChangeState();
		}

		/// <summary>
		/// Hook with no base behaviour; achievements override it for group chaining.
		/// </summary>
		protected virtual void CheckGroupState(bool isNew)			{	}
	}
	/// <summary>
	/// Holds one container per quest type and the current daily and weekly activation values used
	/// to filter them.
	/// </summary>
	class MissionStorage
	{
		public int ActivationDay { get; private set; }
		public int ActivationWeekIndex { get; private set; }


		readonly Dictionary<Protocol.QuestType, MissionContainer> m_missionContainerDictionary = new Dictionary<Protocol.QuestType, MissionContainer>();

		/// <summary>
		/// Clearing first keeps the Add calls below from throwing on keys left from an earlier
		/// call. Daily and weekly sets are filtered by the given day and week, achievements come
		/// from all data and events from the packet list.
		/// </summary>
		public void Initialize(List<Protocol.PkEventMissionInfo> eventmissions, int activationDay, int activationWeek)
		{
			if (m_missionContainerDictionary.Count > 0)
				m_missionContainerDictionary.Clear();

			ActivationDay		= activationDay;
			ActivationWeekIndex	= activationWeek;

			m_missionContainerDictionary.Add(Protocol.QuestType.DailyMission, new MissionContainer(Protocol.QuestType.DailyMission, activationDay));
			m_missionContainerDictionary.Add(Protocol.QuestType.WeeklyMission, new MissionContainer(Protocol.QuestType.WeeklyMission, activationWeek));
			m_missionContainerDictionary.Add(Protocol.QuestType.Achievement, new MissionContainer(Protocol.QuestType.Achievement, 0));
			
			m_missionContainerDictionary.Add(Protocol.QuestType.EventMission, new MissionContainer(eventmissions));
		}

		// AchievementInfo배열은 AchievementID만 넣으니 DailyMission, WeeklyMission만 찾는다.
		public void RefreshMissionbyActivateChanged(int activationDay, int activationWeek)
		{
			// A new day replaces the daily container, so all daily progress is dropped and
			// missions are recreated as Accept. Remove comes before Add because Add throws on an
			// existing key.
			if(ActivationDay != activationDay ){
				m_missionContainerDictionary.Remove(Protocol.QuestType.DailyMission);
				m_missionContainerDictionary.Add(Protocol.QuestType.DailyMission, new MissionContainer(Protocol.QuestType.DailyMission, activationDay));

				ActivationDay = activationDay;
			}

			// Same replacement for the weekly container when the week index changes.
			if(ActivationWeekIndex != activationWeek ){
				m_missionContainerDictionary.Remove(Protocol.QuestType.WeeklyMission);
				m_missionContainerDictionary.Add(Protocol.QuestType.WeeklyMission, new MissionContainer(Protocol.QuestType.WeeklyMission, activationWeek));

				ActivationWeekIndex = activationWeek;
			}

		}
		
		/// <summary>
		/// Creates four empty containers to be filled later through AddOrRefresh or UpateMissions.
		/// </summary>
		public void Initialize(IEnumerable<Protocol.PkQuestInfo> dailyMissions, 
		                       IEnumerable<Protocol.PkQuestInfo> weeklyMissions,
		                       IEnumerable<Protocol.PkQuestInfo> achievementList,
		                       IEnumerable<Protocol.PkQuestInfo> eventMissions
		                       )
		{
			if (m_missionContainerDictionary.Count > 0)
				m_missionContainerDictionary.Clear();

			m_missionContainerDictionary.Add(Protocol.QuestType.DailyMission, new MissionContainer(Protocol.QuestType.DailyMission));
			m_missionContainerDictionary.Add(Protocol.QuestType.WeeklyMission, new MissionContainer(Protocol.QuestType.WeeklyMission));
			m_missionContainerDictionary.Add(Protocol.QuestType.Achievement, new MissionContainer(Protocol.QuestType.Achievement));
			m_missionContainerDictionary.Add(Protocol.QuestType.EventMission, new MissionContainer(Protocol.QuestType.EventMission));

		}

		/// <summary>
		/// Routes to the container for the quest type; a missing container is logged and the
		/// mission is not stored.
		/// </summary>
		public void AddOrRefresh(Protocol.QuestType questType, int missionID, ClientQuestState state, List<int> conditionValList)
		{
			var missionContainer = GetMissionContainer(questType);
			if (missionContainer != null)
			{
				missionContainer.AddOrRefresh(missionID, state, conditionValList);
			}
			else
				DalnoTix.LogError("not found mission container : " + questType, true);
		}

		/// <summary>
		/// Does nothing when no event container exists.
		/// </summary>
		public void AddOrRefreshEventMission(IEnumerable<Protocol.PkEventMissionInfo> eventMissionInfos)
		{
			var missionContainer = GetMissionContainer(Protocol.QuestType.EventMission);
			if (missionContainer != null)
			{
				missionContainer.AddOrRefreshEventMission(eventMissionInfos);
			}
		}
		
		/// <summary>
		/// Empties the container but keeps it registered, so later adds still reach it.
		/// </summary>
		public void ClearMission(Protocol.QuestType questType)
		{
			var missionContainer = GetMissionContainer(questType);
			if (missionContainer != null)
				missionContainer.Clear();
		}

		/// <summary>
		/// Adds or refreshes each packet in the container; a missing container is skipped.
		/// </summary>
		public void UpateMissions(Protocol.QuestType questType, IEnumerable<Protocol.PkQuestInfo> missions)
		{
			var missionContainer = GetMissionContainer(questType);
			if (missionContainer != null)
				missionContainer.AddOrRefresh(missions);
		}

		/// <summary>
		/// Returns null for an unregistered quest type.
		/// </summary>
		public IEnumerable<IMissionInfo> GetEnumerable(Protocol.QuestType questType)
		{
			var missionContainer = GetMissionContainer(questType);
			return missionContainer == null ? null : missionContainer.GetEnumerable();
		}
		
		public IMissionInfo GetMissionInfo(Protocol.QuestType questType, int missionID)
		{
			var missionContainer = GetMissionContainer(questType);
			return missionContainer == null ? null : missionContainer.GetMissionInfo(missionID);
		}

		/// <summary>
		/// Returns zero for an unregistered quest type.
		/// </summary>
		public int GetMissionCount(Protocol.QuestType questType)
		{
			var missionContainer = GetMissionContainer(questType);
			return missionContainer == null ? 0 : missionContainer.Count;
		}
		
		public int GetCompletedMissionCount(Protocol.QuestType questType)
		{
			var missionContainer = GetMissionContainer(questType);
			return missionContainer == null ? 0 : missionContainer.CompletedCount;
		}
		
		public int GetClosedMissionCount(Protocol.QuestType questType)
		{
			var missionContainer = GetMissionContainer(questType);
			return missionContainer == null ? 0 : missionContainer.ClosedCount;
		}
		
		/// <summary>
		/// Sums CompletedCount over every container, so event missions add only those with
		/// SeasonEventType zero.
		/// </summary>
		public int GetTotalCompletedMissionCount()
		{
			int totalCount = 0;
			foreach (var count in m_missionContainerDictionary.Select(pair => pair.Value.CompletedCount))
				totalCount += count;
			return totalCount;
		}

		/// <summary>
		/// Re-runs the dungeon gate on every achievement with isNew true, so a successor opened by
		/// a closed one is marked new.
		/// </summary>
		public void CheckReqClearDungeonInAchievement()
		{
			var container = GetMissionContainer(Protocol.QuestType.Achievement);
			if (container == null)
				return;
			
			foreach (var missionInfo in container.GetEnumerable())
			{
				var achievementInfo = (AchievementInfo)missionInfo;
				achievementInfo.CheckReqClear(true);
			}
		}
		
		/// <summary>
		/// Returns null instead of throwing when the quest type has no container.
		/// </summary>
		MissionContainer GetMissionContainer(Protocol.QuestType questType)
		{
			MissionContainer missionContainer;
			if (m_missionContainerDictionary.TryGetValue(questType, out missionContainer))
				return missionContainer;
			
			return null;
		}


	}
}
