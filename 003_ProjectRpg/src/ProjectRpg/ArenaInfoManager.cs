/*
 * Caches the client's arena state from server responses and announces each update through
 * parameterless events that screens subscribe to. OnEnable hooks the response handlers onto
 * Singleton<GameRequest>. Each handler checks the packet result, copies the payload into the
 * enemy, defence, ranker or friend lists, the tournament info or the ranking properties, and then
 * raises its event. Initialize must run before GetArenaGrade, because it fills the grade ID array
 * that bounds the grade search. Grade requirements and rewards come from an ArenaGradeGenerator
 * using ArenaDataIndex, which Initialize sets and each ranking response replaces.
 */
using System;
using Protocol;
using System.Collections.Generic;

namespace ProjectRpg
{
	public class ArenaInfoManager : Singleton<ArenaInfoManager>
	{
		public event Action OnActionResArenaEnemyList;
		public event Action OnActionResRefreshArenaEnemyList;
		public event Action OnActionResArenaRankerList;
		public event Action OnActionResArenaRanking;
		public event Action OnActionResArenaDefenceList;
		public event Action OnActionResArenaFriendList;
		public event Action OnActionResArenaRivalList;
		public event Action OnActionResArenaWinReward;
		public event Action OnActionPlayArenaReplay;
		public event Action OnActionResArenaTournament;
		
		/// <summary>
		/// Holds the values of ArenaGradeID and is filled in Initialize. Only its Length is used,
		/// as the upper bound of the grade search in GetArenaGrade.
		/// </summary>
		private Array				  m_arenaGradeIDArray;
		/// <summary>
		/// True while a replay request is pending. It blocks further replay requests until
		/// OnResArenaReplayData clears it.
		/// </summary>
		private bool m_isWaitReplayData;
		/// <summary>
		/// End time of the current enemy list, derived from the server's remaining time.
		/// RemainTimeSpan counts down to it.
		/// </summary>
		private DateTime			  m_renewalTime;
		/// <summary>
		/// Null until reward info arrives through Initialize or SetArenaRewardInfo.
		/// IsRecvArenaReward tests exactly this.
		/// </summary>
		private PkArenaRewardInfo m_pkArenaRewardInfo = null;
		
		/// <summary>
		/// The four lists are readonly and refilled in place. References handed out by the getters
		/// therefore stay current after later responses.
		/// </summary>
		private readonly List<PkArenaEnemyInfo>		  m_arenaEnemyInfoList		= new List<PkArenaEnemyInfo>();
		private readonly List<PkArenaDefenceInfo>	  m_arenaDefenceInfoList	= new List<PkArenaDefenceInfo>();
		private readonly List<PkArenaRankerInfo>	  m_arenaRankerInfoList		= new List<PkArenaRankerInfo>();
		private readonly List<PkArenaFriendInfo>	  m_arenaFriendInfoList		= new List<PkArenaFriendInfo>();
		
		/// <summary>
		/// A single instance kept for the manager's life. Handlers and ReqGetArenaTournament change
		/// its state rather than replacing it.
		/// </summary>
		private ArenaTournamentInfo		m_arenaTournamentInfo		= new ArenaTournamentInfo();
		private ArenaGradeGenerator m_arenaGradeGenerator = new ArenaGradeGenerator();

		public int WinNum { get; private set; }
		public int RewardNum { get; private set; }
		/// <summary>
		/// Zero-based reward character slot passed to ArenaGradeGenerator.GetRewardChar, set from
		/// the ranking response.
		/// </summary>
		public int RankingRewardIndex { get; private set; }
		/// <summary>
		/// Selects which of the three grade tables ArenaGradeGenerator reads. 0, 1 and 2 are the
		/// indices it handles.
		/// </summary>
		public int ArenaDataIndex { get; private set; }
		/// <summary>
		/// Grade computed by GetArenaGrade, recomputed on each ranking response.
		/// </summary>
		public int ArenaGrade { get; private set; }
		public long LastArenaDefenceUid { get; private set; }

		public TimeSpan RemainTimeSpan
		{
			get
			{
				return Singleton<ServerTime>.Instance.GetRemainTime(m_renewalTime);
			}
		}

		public TimeSpan RemainRankingRewardTime { get; private set; }

		public PkArenaRewardInfo ArenaRewardInfo
		{
			get { return m_pkArenaRewardInfo; }
		}

		public bool IsRecvArenaReward
		{
			get { return (m_pkArenaRewardInfo != null); }
		}

		public ArenaGradeGenerator ArenaGradeGenerator
		{
			get { return m_arenaGradeGenerator; }
		}

		/// <summary>
		/// Sets up state that later calls rely on. The lists, tournament info and ranking
		/// properties are left as they are.
		/// </summary>
		public void Initialize(PkArenaRewardInfo pkArenaRewardInfo, long lastArenaDefenceUid, int arenaDataIndex)
		{
			m_arenaGradeIDArray = Enum.GetValues(typeof (ArenaGradeID));
			m_isWaitReplayData = false;
			m_pkArenaRewardInfo = pkArenaRewardInfo;
			ArenaDataIndex = arenaDataIndex;
			SetLastArenaDefenceUid(lastArenaDefenceUid);
		}

		private void OnEnableNetEventAction()
		{
			Singleton<GameRequest>.Instance.OnResArenaEnemyList += OnResArenaEnemyList;
			Singleton<GameRequest>.Instance.OnResRefreshArenaEnemyList += OnResRefreshArenaEnemyList;
			Singleton<GameRequest>.Instance.OnResArenaRankerList += OnResArenaRankerList;
			Singleton<GameRequest>.Instance.OnResArenaRanking += OnResArenaRanking;
			Singleton<GameRequest>.Instance.OnResArenaDefenceList += OnResArenaDefenceList;
			Singleton<GameRequest>.Instance.OnResArenaFriendList += OnResArenaFriendList;
			Singleton<GameRequest>.Instance.OnResArenaTournament			+= OnResArenaTournament;
			Singleton<GameRequest>.Instance.OnResJoinArenaTournament			+= OnResJoinArenaTournament;
			Singleton<GameRequest>.Instance.OnResArenaWinReward += OnResArenaWinReward;
			Singleton<GameRequest>.Instance.OnResArenaReplayData += OnResArenaReplayData;
		}

		private void OnDisableNetEventAction()
		{
			// While the application is quitting the unsubscribe is skipped, so
			// GameRequest.Instance is not read then.
			if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
			{
				Singleton<GameRequest>.Instance.OnResArenaEnemyList -= OnResArenaEnemyList;
				Singleton<GameRequest>.Instance.OnResRefreshArenaEnemyList -= OnResRefreshArenaEnemyList;
				Singleton<GameRequest>.Instance.OnResArenaRankerList -= OnResArenaRankerList;
				Singleton<GameRequest>.Instance.OnResArenaRanking -= OnResArenaRanking;
				Singleton<GameRequest>.Instance.OnResArenaDefenceList -= OnResArenaDefenceList;
				Singleton<GameRequest>.Instance.OnResArenaFriendList -= OnResArenaFriendList;
				Singleton<GameRequest>.Instance.OnResArenaTournament			-= OnResArenaTournament;
				Singleton<GameRequest>.Instance.OnResJoinArenaTournament			-= OnResJoinArenaTournament;
				Singleton<GameRequest>.Instance.OnResArenaWinReward -= OnResArenaWinReward;
				Singleton<GameRequest>.Instance.OnResArenaReplayData -= OnResArenaReplayData;
			}
		}

		private void OnResArenaEnemyList(PkResArenaEnemyList pkResArenaEnemyList)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResArenaEnemyList.Result, typeof (PkResArenaEnemyList).ToString()))
			{
				// The packet's RemainTime is turned into an absolute end time once, so
				// RemainTimeSpan can count down without further packets.
				m_renewalTime = Singleton<ServerTime>.Instance.GetEndTime(pkResArenaEnemyList.RemainTime);

				if (pkResArenaEnemyList.ArenaTicket > 0)
				{
					CommonRewardUI commonRewardUI = UIManager.Instance.LoadUI<CommonRewardUI>();
					// The gain is the new ticket count minus the count PlayerInfo still holds,
					// computed before SetupArenaTicketFreeChargeTime gets the new count. For
					// example, 5 from the server against 3 stored shows a reward of 2.
					int diffArenaTicket = pkResArenaEnemyList.ArenaTicket - Singleton<PlayerInfo>.Instance.ArenaTicket;
					commonRewardUI.SetUp(
						ItemType.ArenaTicket, 
						0, 
						diffArenaTicket, 
						CommonRewardUI.RewardUIType.ArenaBattleListClearReward);
					Singleton<PlayerInfo>.Instance.SetupArenaTicketFreeChargeTime(pkResArenaEnemyList.ArenaTicket,  pkResArenaEnemyList.ArenaTicketRemainTime);
				}

				// A null list still clears the cached enemies, and the event is raised either way.
				SetArenaEnemyList(pkResArenaEnemyList.EnemyList);

				if (OnActionResArenaEnemyList != null)
				{
					OnActionResArenaEnemyList();
				}
			}
		}

		private void OnResRefreshArenaEnemyList(PkResRefreshArenaEnemyList pkResRefreshArenaEnemyList)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResRefreshArenaEnemyList.Result, typeof (PkResRefreshArenaEnemyList).ToString()))
			{
				m_renewalTime = Singleton<ServerTime>.Instance.GetEndTime(pkResRefreshArenaEnemyList.RemainTime);
				// A paid refresh returns the player's new cash total, which replaces the stored
				// one.
				Singleton<PlayerInfo>.Instance.SetCash(pkResRefreshArenaEnemyList.Cash);
				SetArenaEnemyList(pkResRefreshArenaEnemyList.EnemyList);

				if (OnActionResRefreshArenaEnemyList != null)
				{
					OnActionResRefreshArenaEnemyList();
				}
			}
			else if (pkResRefreshArenaEnemyList.Result == PacketResultCode.CASH_SHORTAGE)
			{
				// Only reached when the result check fails. A cash shortage gets its own dialog;
				// other failures get nothing more here.
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupArenaListRenewalFreeNot), null);
			}
		}

		private void OnResArenaRankerList(PkResArenaRankerList pkResArenaRankerList)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResArenaRankerList.Result, typeof (PkResArenaRankerList).ToString()))
			{
				// An empty or null ranker list returns before the cache is touched, so the
				// previous rankers stay and no event is raised. The defence and friend handlers do
				// the same.
				if (pkResArenaRankerList.RankerList == null || pkResArenaRankerList.RankerList.Count <= 0)
				{
					return;
				}

				SetArenaRankerList(pkResArenaRankerList.RankerList);

				if (OnActionResArenaRankerList != null)
				{
					OnActionResArenaRankerList();
				}
			}
		}

		private void OnResArenaRanking(PkResArenaRanking pkResArenaRanking)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResArenaRanking.Result, typeof (PkResArenaRanking).ToString()))
			{
				// PlayerInfo is updated first because SetArenaRanking ends in SetArenaGrade, which
				// reads ArenaScore and ArenaRanking back from PlayerInfo.
				Singleton<PlayerInfo>.Instance.SetArenaRanking(pkResArenaRanking.Ranking);
				Singleton<PlayerInfo>.Instance.SetArenaScore(pkResArenaRanking.Score);
				SetArenaRanking(pkResArenaRanking);

				if (OnActionResArenaRanking != null)
				{
					OnActionResArenaRanking();
				}
			}
		}

		private void OnResArenaDefenceList(PkResArenaDefenceList pkResArenaDefenceList)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResArenaDefenceList.Result, typeof (PkResArenaDefenceList).ToString()))
			{
				if (pkResArenaDefenceList.DefenceInfoList == null || pkResArenaDefenceList.DefenceInfoList.Count <= 0)
				{
					return;
				}

				SetArenaDefenceList(pkResArenaDefenceList.DefenceInfoList);

				if (OnActionResArenaDefenceList != null)
				{
					OnActionResArenaDefenceList();
				}
			}
		}

		private void OnResArenaFriendList(PkResArenaFriendList pkResArenaFriendList)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResArenaFriendList.Result, typeof (PkResArenaFriendList).ToString()))
			{
				if (pkResArenaFriendList.FriendList == null || pkResArenaFriendList.FriendList.Count <= 0)
				{
					return;
				}

				SetArenaFriendList(pkResArenaFriendList.FriendList);

				if (OnActionResArenaFriendList != null)
				{
					OnActionResArenaFriendList();
				}
			}
		}

		private void OnResArenaWinReward(PkResArenaWinReward pkResArenaWinReward)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResArenaWinReward.Result, typeof (PkResArenaWinReward).ToString()))
			{
				// Overwrites RewardNum, which SetArenaRanking also sets from ranking responses.
				RewardNum = pkResArenaWinReward.RewardNum;
				Singleton<PlayerInfo>.Instance.SetRewardResult(pkResArenaWinReward.RewardResultInfo);

				if (OnActionResArenaWinReward != null)
				{
					OnActionResArenaWinReward();
				}
			}
		}

		private void OnResArenaReplayData(PkResArenaReplayData pkResArenaReplayData)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResArenaReplayData.Result, typeof (PkResArenaReplayData).ToString()))
			{
				byte[] replayData = pkResArenaReplayData.ReplayData;

				// An empty replay and a failed response both show the same no-data dialog. Only a
				// non-empty byte array is handed to BattleInfo and reaches the playback listeners.
				if (replayData.Length > 0)
				{
					Singleton<BattleInfo>.Instance.SetArenaReplayInfo(ArenaMatchType.NORMAL, pkResArenaReplayData.EnemyUid, pkResArenaReplayData.DefenceUid, pkResArenaReplayData.ReplayData);

					if (OnActionPlayArenaReplay != null)
					{
						OnActionPlayArenaReplay();
					}
				}
				else
				{
					UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupReplayNoData), null);
				}
			}
			else
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupReplayNoData), null);
			}

			// Cleared on every path, success or failure, so ReqArenaReplayData accepts a new
			// request after any response.
			m_isWaitReplayData = false;
		}
		
		private void OnResArenaTournament(PkResArenaTournament pkResArenaTournament)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResArenaTournament.Result, pkResArenaTournament.GetType().Name))
			{
				m_arenaTournamentInfo.SetData(pkResArenaTournament.RemainTime, pkResArenaTournament.RivalDataId);
			}
			else
			{
				// On failure the info becomes valid but not joined. The event below fires on both
				// paths, so listeners always leave the invalid state set by ReqGetArenaTournament.
				m_arenaTournamentInfo.Clear();
			}
			
			if (OnActionResArenaTournament != null)
			{
				OnActionResArenaTournament();
			}
		}
		
		private void OnResJoinArenaTournament(PkResJoinArenaTournament pkResJoinArenaTournament)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResJoinArenaTournament.Result, pkResJoinArenaTournament.GetType().Name))
			{
				m_arenaTournamentInfo.SetData(pkResJoinArenaTournament.RemainTime, pkResJoinArenaTournament.ArenaRivalDataId);
			}
			else if (pkResJoinArenaTournament.Result == PacketResultCode.CASH_SHORTAGE)
			{
				// After a cash shortage the tournament state is requested again. Other failures
				// leave the info unchanged, and the event still fires.
				Singleton<GameRequest>.Instance.GetArenaTournament();
			}
			
			if (OnActionResArenaTournament != null)
			{
				OnActionResArenaTournament();
			}
		}

		public List<PkArenaEnemyInfo> GetArenaEnemyInfoList()
		{
			return m_arenaEnemyInfoList;
		}

		public List<PkArenaDefenceInfo> GetArenaDefenceInfoList()
		{
			return m_arenaDefenceInfoList;
		}

		public PkArenaDefenceInfo GetArenaDefenceInfo(long defenceUid)
		{
			// Returns the first entry with that defence uid, or null when none matches.
			return m_arenaDefenceInfoList.Find(info => (info.DefenceUid == defenceUid));
		}

		public List<PkArenaRankerInfo> GetArenaRankerInfoList()
		{
			return m_arenaRankerInfoList;
		}

		public List<PkArenaFriendInfo> GetArenaFriendInfoList()
		{
			return m_arenaFriendInfoList;
		}

		public ArenaTournamentInfo GetArenaTournamentInfo()
		{
			return m_arenaTournamentInfo;
		}
		
		public void SetLastArenaDefenceUid(long lastArenaDefenceUid)
		{
			LastArenaDefenceUid = lastArenaDefenceUid;
		}
		
		public void ReqGetArenaTournament()
		{
			// Reset marks the info invalid before the request is queued. Listeners can then tell
			// stale data from a fresh answer until OnResArenaTournament runs.
			m_arenaTournamentInfo.Reset();
			Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetArenaTournament);
		}

		/// <summary>
		/// Searches the cached list for the match type, using the uid field that list holds: player
		/// uid for NORMAL, enemy uid for DEFENSE, friend uid for FRIEND. The first match wins; no
		/// match, or any other match type, returns null.
		/// </summary>
		public ArenaUserInfo GetArenaUserInfo(long uid, ArenaMatchType matchType)
		{
			switch (matchType)
			{
				case ArenaMatchType.NORMAL:
					foreach (var arenaEnemyInfo in m_arenaEnemyInfoList)
					{
						if (arenaEnemyInfo.PlayerUid == uid)
						{
							// A missing representative character is cast from 0.
							ChrID chrId = (ChrID)((arenaEnemyInfo.RepresentativeCharacterInfo != null) ? arenaEnemyInfo.RepresentativeCharacterInfo.CharacterId : 0);
							return new ArenaUserInfo() { lv = arenaEnemyInfo.Lv, name = arenaEnemyInfo.Nickname, score = arenaEnemyInfo.Score, RepresentativeChrID = chrId };
						}
					}
					break;

				case ArenaMatchType.DEFENSE:
					foreach (var arenaDefenceInfo in m_arenaDefenceInfoList)
					{
						if (arenaDefenceInfo.EnemyUid == uid)
						{
							ChrID chrId = (ChrID)((arenaDefenceInfo.RepresentativeCharacterInfo != null) ? arenaDefenceInfo.RepresentativeCharacterInfo.CharacterId : 0);
							// Defence entries carry no score here, so score stays 0.
							return new ArenaUserInfo() { lv = arenaDefenceInfo.Lv, name = arenaDefenceInfo.Nickname, RepresentativeChrID = chrId };
						}
					}
					break;

				case ArenaMatchType.FRIEND:
					foreach (var arenaFriendInfo in m_arenaFriendInfoList)
					{
						if (arenaFriendInfo.FriendUid == uid)
						{
							ChrID chrId = (ChrID)((arenaFriendInfo.RepresentativeCharacterInfo != null) ? arenaFriendInfo.RepresentativeCharacterInfo.CharacterId : 0);
							return new ArenaUserInfo() { lv = arenaFriendInfo.Lv, name = arenaFriendInfo.Nickname, score = arenaFriendInfo.Score, RepresentativeChrID = chrId };
						}
					}
					break;
			}

			return null;
		}

		/// <summary>
		/// Tries grade indices from 1, the top grade, up to one less than the number of
		/// ArenaGradeID values, and returns the first whose score and rank rules the player meets.
		/// For example, if grade 2 needs 1500 score within rank 10 and grade 3 needs 1200 with no
		/// rank limit, a player at 1600 score and rank 12 fails grade 2 and gets grade 3.
		/// </summary>
		public int GetArenaGrade(int arenaScore, int arenaRank)
		{
			int retGrade = 0;
			for (int i = 1, max = m_arenaGradeIDArray.Length; i < max; ++i)
			{
				int reqScore = GetArenaReqScore(i);
				int reqRank = GetArenaReqRank(i);
				// Only grade 1 gets the extra rank-1 test in IsInArenaGradeGroup.
				bool isTopGrade = (i == 1);
				if (IsInArenaGradeGroup(reqScore, reqRank, arenaScore, arenaRank, isTopGrade))
				{
					retGrade = i;
					break;
				}
			}

			if (retGrade == 0)
			{
				// When no grade matches, the result is fixed at 13.
				retGrade = 13;
			}

			return retGrade;
		}
		
		public void ReqArenaReplayData(long enemyUid, long defenceUid)
		{
			// 중복 플레이 방지
			if (m_isWaitReplayData == false)
			{
				Singleton<GameRequest>.Instance.GetArenaReplayData(new PkReqArenaReplayData()
				{
					EnemyUid = enemyUid,
					DefenceUid = defenceUid,
				});

				// Set only after the request call, so the flag marks a request that has been sent.
				// Repeated calls before the response send nothing.
				m_isWaitReplayData = true;
			}
		}

		public void ReqRenewalEnemyList(bool isFree)
		{
			Singleton<GameRequest>.Instance.RefreshArenaEnemyList(new PkReqRefreshArenaEnemyList()
			{
				IsFree = isFree,
			});
		}

		public void ReqJoinTournament()
		{
			Singleton<GameRequest>.Instance.JoinArenaTournament();
		}

		public void SetArenaRewardInfo(PkArenaRewardInfo pkArenaRewardInfo)
		{
			m_pkArenaRewardInfo = pkArenaRewardInfo;
		}

		public void SaveLastArenaDefenceUidToClientLocalData()
		{
			// Writes only when the live uid is newer than the stored one, so the stored value
			// never moves back through this method.
			if (IsNewArenaDefenceNotice())
			{
				Singleton<GameOptionInfo>.Instance.SetLastArenaDefenceUid(LastArenaDefenceUid);
			}
		}

		public bool IsNewArenaDefenceNotice()
		{
			// True when the server's latest defence uid exceeds the one last saved in
			// GameOptionInfo.
			return (LastArenaDefenceUid > Singleton<GameOptionInfo>.Instance.LastArenaDefenceUid);
		}

		public int GetArenaReqRank(int gradeIdx)
		{
			return m_arenaGradeGenerator.GetReqRank(ArenaDataIndex, gradeIdx);
		}

		public int GetArenaReqScore(int gradeIdx)
		{
			return m_arenaGradeGenerator.GetReqScore(ArenaDataIndex, gradeIdx);
		}

		public int GetArenaVictoryHonorAmount(int gradeIdx)
		{
			return m_arenaGradeGenerator.VictoryHonorAmount(ArenaDataIndex, gradeIdx);
		}

		public int GetArenaRewardCashAmount(int gradeIdx)
		{
			return m_arenaGradeGenerator.RewardCashAmount(ArenaDataIndex, gradeIdx);
		}

		public ChrID GetArenaRewardChar(int gradeIdx)
		{
			// RankingRewardIndex, not a caller argument, chooses the reward character slot.
			return m_arenaGradeGenerator.GetRewardChar(ArenaDataIndex, gradeIdx, RankingRewardIndex);
		}

		private void SetArenaEnemyList(List<PkArenaEnemyInfo> enemyInfoList)
		{
			m_arenaEnemyInfoList.Clear();

			// Clearing happens before the null check, so a null list leaves the cache empty.
			if (enemyInfoList == null)
			{
				return;
			}

			foreach (PkArenaEnemyInfo info in enemyInfoList)
			{
				m_arenaEnemyInfoList.Add(info);
			}
		}

		private void SetArenaRankerList(List<PkArenaRankerInfo> rankerInfoList)
		{
			m_arenaRankerInfoList.Clear();

			// The handlers reject null and empty lists before calling this, so there is no null
			// guard here.
			foreach (PkArenaRankerInfo info in rankerInfoList)
			{
				m_arenaRankerInfoList.Add(info);
			}
		}

		private void SetArenaDefenceList(List<PkArenaDefenceInfo> defenceInfoList)
		{
			m_arenaDefenceInfoList.Clear();

			foreach (PkArenaDefenceInfo info in defenceInfoList)
			{
				m_arenaDefenceInfoList.Add(info);
			}
		}

		private void SetArenaFriendList(List<PkArenaFriendInfo> friendInfoList)
		{
			m_arenaFriendInfoList.Clear();

			foreach (PkArenaFriendInfo info in friendInfoList)
			{
				m_arenaFriendInfoList.Add(info);
			}
		}

		private void SetArenaRanking(PkResArenaRanking pkResArenaRanking)
		{
			WinNum = pkResArenaRanking.WinNum;
			RewardNum = pkResArenaRanking.RewardNum;
			RankingRewardIndex = pkResArenaRanking.RankingRewardIndex;
			// ArenaDataIndex is replaced before SetArenaGrade, so the grade is computed against
			// the table this response names.
			ArenaDataIndex = pkResArenaRanking.ArenaDataIndex;
			RemainRankingRewardTime = pkResArenaRanking.RemainTime;

			SetArenaGrade();
		}

		private void SetArenaGrade()
		{
			ArenaGrade = GetArenaGrade(Singleton<PlayerInfo>.Instance.ArenaScore, Singleton<PlayerInfo>.Instance.ArenaRanking);
		}

		/// <summary>
		/// Grade 1 also passes with rank exactly 1 and enough score. Otherwise the score must reach
		/// reqScore. A positive reqRanking additionally needs myRanking at or below it, while
		/// reqRanking of 0 or less lets the score alone decide. A grade whose data row is missing
		/// reads 0 for both, so any nonnegative score matches it. Example: reqScore 1500,
		/// reqRanking 10, score 1600 and rank 12 fails.
		/// </summary>
		private bool IsInArenaGradeGroup(int reqScore, int reqRanking, int myScore, int myRanking, bool isTopGrade = false)
		{
			if (isTopGrade && myScore >= reqScore && myRanking == 1)
			{
				return true;
			}

			if (myScore < reqScore)
			{
				return false;
			}

			if (reqRanking > 0)
			{
				if (myRanking <= reqRanking)
				{
					return true;
				}
			}
			else
			{
				return true;
			}

			return false;
		}
		
		private void OnEnable()
		{
			// Response handlers stay attached only while the manager is enabled; OnDisable removes
			// them.
			OnEnableNetEventAction();
		}

		private void OnDisable()
		{
			OnDisableNetEventAction();
		}
	}
}
