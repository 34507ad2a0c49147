/*
 * Drives the trial cave popup. The player picks a difficulty level (0 or 1), the popup fills a
 * scrolling list of floors for that level, and it opens child popups for rankings, per-stage best
 * players and rewards. The public SetupUI only stores the starting level and world. The private
 * SetupUI applies them once the trial dungeon info is present, either from OnCompleteOpenUI or
 * from the info response, and m_isCompletedSetup stops it running twice. Ranking buttons first try
 * cached lists and send a request only when a list is null; the matching WorldInfoManager event,
 * hooked in OnChainActions, then retries the load.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{

	internal class CaveOfTrialUI : PopupBaseUI
	{
		/// <summary>
		/// Selected difficulty, 0 or 1. The ranking and reward buttons read it, and it is compared
		/// with the map list's own level to decide whether that list is rebuilt.
		/// </summary>
		public int DungeonLevel { get; private set; }

		[SerializeField]
		private TrialDungeonMapListUI m_dungeonMapListUI = null;

		[SerializeField]
		private LevelOfDifficulty m_levelOfDifficulty = null;

		[SerializeField]
		private Text m_remainResetDayText = null;

		/// <summary>
		/// Set in Initialize and cleared in OnWillBeClosed; outside code reaches it only through
		/// Instance.
		/// </summary>
		private static CaveOfTrialUI s_instance = null;
		/// <summary>
		/// False until the private SetupUI has run, so neither the open-complete hook nor the info
		/// response can run it a second time.
		/// </summary>
		private bool m_isCompletedSetup = false;

		/// <summary>
		/// Child popups are kept so that a later load, or this popup closing, destroys the previous
		/// one first.
		/// </summary>
		private TrialRankingInfoUI m_rankingInfoUI = null;
		private TrialBestPlayerInfoUI m_bestPlayerInfoUI = null;
		private TrialRewardInfoUI m_rewardInfoUI = null;

		/// <summary>
		/// Saved by the public SetupUI and read by the private one. A level of -1 means pick
		/// automatically, and WorldID.None lets the map list choose the world.
		/// </summary>
		private int m_initDungeonLevel = 0;
		private WorldID m_initWorldID = WorldID.None;


		public static CaveOfTrialUI Instance
		{
			get
			{
				// Returns null while closing and after close, so callers never act on a popup that
				// is going away.
				if (s_instance == null || s_instance.IsClosing || s_instance.IsClosedUI == true) return null;
				return s_instance;
			}
		}
		/// <summary>
		/// Raised when a spot in Battle state is tapped on the map list; cleared on close so
		/// subscribers do not outlive the popup.
		/// </summary>
		public event System.Action<DungeonID> OnActionSelectDungeon;


		public override void Initialize()
		{
			base.Initialize();

			s_instance = this;

			// Cached rank data is dropped each time the popup opens, so ranking lists are fetched
			// again.
			Singleton<WorldInfoManager>.Instance.TrialWorld.ClearRankInfos();
			m_dungeonMapListUI.Initialize();

			// Shows a zero time until the one-second timer started by the private SetupUI takes
			// over.
			m_remainResetDayText.text = Singleton<GameData>.Instance.GetTimeSpanString(System.TimeSpan.Zero);
			// Kept hidden until setup knows whether level 1 info exists.
			m_levelOfDifficulty.DifficultyButton.gameObject.SetActive(false);

			m_isCompletedSetup = false;

			// 트라이얼 던전 정보 요청
			if (true == Singleton<WorldInfoManager>.Instance.TrialWorld.IsNeedReqTrialDungeonInfo && false == m_isPreloadUI)
			{
				// A preloaded instance does not queue this request.
				Singleton<WorldInfoManager>.Instance.TrialWorld.EnqueueReqTrialDungeonInfo();
			}
		}

		// dungeonLevel은 위에서 UI 생성 직후 쓰임 (0보다 작으면 열린 단계로 세팅, -1은 마을 NPC에서 제한다는 의미)
		public void SetupUI(int dungeonLevel, WorldID worldID)
		{
			// Every value except -1 is clamped, so 5 becomes 1 and -3 becomes 0; only -1 stays as
			// the automatic marker.
			if (-1 != dungeonLevel)
			{
				dungeonLevel = Mathf.Clamp(dungeonLevel, 0, 1);
			}


			// Nothing is shown yet; the values take effect in the private SetupUI.
			m_initDungeonLevel = dungeonLevel;
			m_initWorldID = worldID;
		}

		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();

			// Sets up now only if the info is already present; otherwise
			// OnHandleResTrialDungeonInfo does it when the response arrives.
			if (false == m_isCompletedSetup && false == Singleton<WorldInfoManager>.Instance.TrialWorld.IsNeedReqTrialDungeonInfo)
			{
				SetupUI();
			}
		}

		public void OnClickCloseButton()
		{
			OnEventBackButton();
		}

		public void OnClickRewardInfoButton()
		{
			LoadRewardInfoUI(DungeonLevel);
		}

		public void OnClickRankingButton()
		{
			// 온라인 상황에서 정보가 아직 안 받아져 있으면 패킷 요청함
			if (false == LoadRankingInfoUI(DungeonLevel))
			{
				// The response reaches OnHandleTrialDungeonAllClearRankerList, which calls the
				// load again.
				Singleton<WorldInfoManager>.Instance.TrialWorld.ReqTrialDungeonAllClearRankerList();
			}
		}

		public void OnPrevDungeonMapButton()
		{
		}

		public void OnNextDungeonMapButton()
		{
		}

		public void OnClickLevelOfDifficultyPopupButton()
		{
			m_levelOfDifficulty.DifficultyPopup.SetActive(!m_levelOfDifficulty.DifficultyPopup.activeSelf);
		}

		public void OnChangedNormalLevelToggle(bool isOn)
		{
			if (isOn)
			{
				// Only the toggle turning on acts; its off event is ignored, because the other
				// toggle's on event switches the level. The popup is hidden after the choice.
				SetDungeonLevel(0);
				m_levelOfDifficulty.DifficultyPopup.SetActive(false);
			}
		}

		public void OnChangedHardLevelToggle(bool isOn)
		{
			if (isOn)
			{
				SetDungeonLevel(1);
				m_levelOfDifficulty.DifficultyPopup.SetActive(false);
			}
		}

		private void OnInvokeUpdateRemainTime()
		{
			System.TimeSpan remainTime = Singleton<WorldInfoManager>.Instance.TrialWorld.WorldResetRemainTime;

			// Rounds up, so 1.2 days gives 2 and uses the day text, while 0.5 days gives 1 and
			// uses the full time-span text.
			int remainDay = Mathf.CeilToInt((float)remainTime.TotalDays);

			if (remainDay > 1)
			{
				m_remainResetDayText.text = Singleton<GameData>.Instance.GetTimeSpanDayString(remainTime);
			}
			else
			{
				m_remainResetDayText.text = Singleton<GameData>.Instance.GetTimeSpanString(remainTime);
			}

		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Cleared first so Instance already returns null while the children are torn down.
			s_instance = null;

			CloseRankingInfoUI();
			CloseBestPlyaerInfoUI();
			CloseRewardInfoUI();

			m_dungeonMapListUI.CloseUI();
			OnActionSelectDungeon = null;

			// Stops the once-per-second timer started by the private SetupUI.
			CancelInvoke("OnInvokeUpdateRemainTime");
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			Singleton<WorldInfoManager>.Instance.OnActionResTrialDungeonInfo += OnHandleResTrialDungeonInfo;
			Singleton<WorldInfoManager>.Instance.OnActionTrialWorldTopRankerList += OnHandleTrialWorldTopRankerList;
			Singleton<WorldInfoManager>.Instance.OnActionTrialDungeonAllClearRankerList += OnHandleTrialDungeonAllClearRankerList;
			Singleton<WorldInfoManager>.Instance.OnActionTrialDungeonRankerList += OnHandleTrialDungeonRankerList;

			m_dungeonMapListUI.OnActionSelectDungeon += OnEventSelectDungeon;
			m_dungeonMapListUI.OnActionSelectBestPlayer += OnEventSelectBestPlayer;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			// During application quit the manager is left alone; the map list handlers are still
			// removed below.
			if (false == Singleton<WorldInfoManager>.IsApplicationIsQuitting)
			{
				Singleton<WorldInfoManager>.Instance.OnActionResTrialDungeonInfo -= OnHandleResTrialDungeonInfo;
				Singleton<WorldInfoManager>.Instance.OnActionTrialWorldTopRankerList -= OnHandleTrialWorldTopRankerList;
				Singleton<WorldInfoManager>.Instance.OnActionTrialDungeonAllClearRankerList -= OnHandleTrialDungeonAllClearRankerList;
				Singleton<WorldInfoManager>.Instance.OnActionTrialDungeonRankerList -= OnHandleTrialDungeonRankerList;
			}

			m_dungeonMapListUI.OnActionSelectDungeon -= OnEventSelectDungeon;
			m_dungeonMapListUI.OnActionSelectBestPlayer -= OnEventSelectBestPlayer;
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		private void OnEventSelectDungeon(DungeonID dungeonID)
		{
			if (null != OnActionSelectDungeon)
			{
				OnActionSelectDungeon(dungeonID);
			}
		}

		private void OnEventSelectBestPlayer(DungeonID dungeonID, int floor, int stage)
		{
			// None means a spot without data, so nothing opens and nothing is requested.
			if (DungeonID.None == dungeonID)
			{
				return;
			}

			// 온라인 상황에서 정보가 아직 안 받아져 있으면 패킷 요청함
			if (false == LoadBestPlyaerInfoUI(dungeonID, floor, stage))
			{
				// The response reaches OnHandleTrialDungeonRankerList, which looks up floor and
				// stage and loads again.
				Singleton<WorldInfoManager>.Instance.TrialWorld.ReqTrialDungeonRankerList(dungeonID);
			}
		}

		private void OnHandleResTrialDungeonInfo(Protocol.PacketResultCode resultCode)
		{
			DalnoTix.Log("OnHandleResTrialDungeonInfo : " + resultCode);

			// 받아오기 실패 시 창 닫음..
			if (Protocol.PacketResultCode.SUCCESS != resultCode)
			{
				DestroyUI();
			}
			else
			{
				// OnCompleteOpenUI may already have run setup, so this guard prevents a second
				// run.
				if (false == m_isCompletedSetup)
				{
					SetupUI();
				}
			}
		}

		private void OnHandleTrialWorldTopRankerList(int dungeonLevel)
		{
			// The map list ignores levels other than the one it currently shows.
			m_dungeonMapListUI.RefreshDungeonBestPlayerInfo(dungeonLevel);
		}

		private void OnHandleTrialDungeonAllClearRankerList()
		{
			LoadRankingInfoUI(DungeonLevel);
		}

		private void OnHandleTrialDungeonRankerList(DungeonID dungeonID)
		{
			int floor, stage;
			// The event carries only the dungeon, so floor and stage are recovered from the trial
			// world; without them no popup opens.
			if (false == Singleton<WorldInfoManager>.Instance.TrialWorld.TryGetDungeonFloorAndStage(dungeonID, out floor, out stage))
			{
				DalnoTix.LogError("failed handle trial dungeon ranker list : not found floor and stage : " + dungeonID);
				return;
			}

			LoadBestPlyaerInfoUI(dungeonID, floor, stage);
		}

		private void SetupUI()
		{
			// Info existing for level 1 is what enables the difficulty button.
			bool isClearNormal = Singleton<WorldInfoManager>.Instance.TrialWorld.IsExistTrialWorldInfo(1);
			m_levelOfDifficulty.DifficultyButton.gameObject.SetActive(isClearNormal);

			// -1이면 클리어한 가장 높은 단계 세팅
			if (m_initDungeonLevel < 0)
			{
				// Level 1 is chosen only when level 0 is fully cleared and level 1 info exists;
				// otherwise level 0.
				m_initDungeonLevel = Singleton<WorldInfoManager>.Instance.TrialWorld.IsLevelClearAll(0) && isClearNormal ? 1 : 0;
			}

			InitDungeonLevel(m_initDungeonLevel, m_initWorldID);

			m_isCompletedSetup = true;

			// Fires at once, then every second until OnWillBeClosed cancels it.
			InvokeRepeating("OnInvokeUpdateRemainTime", 0f, 1f);
		}

		private void InitDungeonLevel(int dungeonLevel, WorldID worldID)
		{
			DungeonLevel = dungeonLevel;
			InitDungeonLevelUI();
			// The toggles are set before SetDungeonLevel. Setting isOn fires the toggle handlers
			// when the value changes, and they call SetDungeonLevel with the same level.
			SetDungeonLevel(DungeonLevel, worldID);
		}

		private void InitDungeonLevelUI()
		{
			m_levelOfDifficulty.DifficultyPopup.SetActive(false);
			m_levelOfDifficulty.NormalToggle.isOn = (DungeonLevel == 0);
			m_levelOfDifficulty.HardToggle.isOn = (DungeonLevel == 1);
		}

		private void SetDungeonLevel(int dungeonLevel, WorldID worldID = WorldID.None)
		{
			DungeonLevel = dungeonLevel;
			SetDungeonLevelText();

			// 한번 갔다왔으면 물어보진 않음. (전에 1층 들어가서 확인했으면 다른 층도 그 순위 정보를 요청하지 않음)
			if (false == m_isPreloadUI && false == Singleton<WorldInfoManager>.Instance.TrialWorld.IsRecvFoorRankList(DungeonLevel))
			{
				// Preloaded instances never queue this request.
				Singleton<WorldInfoManager>.Instance.TrialWorld.EnqueueReqTrialDungeonFloorRankerList(DungeonLevel);
			}

			// The list is rebuilt only when the level changes; otherwise it only scrolls. From the
			// toggles the world is None, so the list moves to its first uncleared world.
			if (m_dungeonMapListUI.DungeonLevel != DungeonLevel)
			{
				m_dungeonMapListUI.SetupUI(DungeonLevel, worldID);
			}
			else
			{
				m_dungeonMapListUI.SetWorld(worldID);
			}
		}

		private void SetDungeonLevelText()
		{
			m_levelOfDifficulty.Difficult.text = Singleton<GameData>.Instance.GetDungeonLevelString(DungeonLevel);
		}

		private void CloseBestPlyaerInfoUI()
		{
			if (null != m_bestPlayerInfoUI)
			{
				m_bestPlayerInfoUI.DestroyUI();
				m_bestPlayerInfoUI = null;
			}
		}

		/// <summary>
		/// Returns false when the dungeon is None, the ranker list is null (not received), or the
		/// popup fails to load; callers treat false as a cue to request data. An empty list still
		/// opens the popup.
		/// </summary>
		private bool LoadBestPlyaerInfoUI(DungeonID dungeonID, int floor, int stage)
		{
			if (DungeonID.None == dungeonID)
			{
				return false;
			}
			List<DungeonRankerInfo> rankerInfoList = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialDungeonBestRankerList(dungeonID);
			if (null == rankerInfoList)
			{
				return false;
			}

			// Destroys any earlier best-player popup first, so only one is open.
			CloseBestPlyaerInfoUI();

			m_bestPlayerInfoUI = UIManager.Instance.LoadUI<TrialBestPlayerInfoUI>();
			if (null == m_bestPlayerInfoUI)
			{
				return false;
			}
			m_bestPlayerInfoUI.SetupUI(dungeonID, floor, stage, rankerInfoList);
			return true;
		}

		private void CloseRankingInfoUI()
		{
			if (null != m_rankingInfoUI)
			{
				m_rankingInfoUI.DestroyUI();
				m_rankingInfoUI = null;
			}
		}

		/// <summary>
		/// Same contract as the best-player loader: a null list means the data has not been
		/// received, and false is returned.
		/// </summary>
		private bool LoadRankingInfoUI(int dungeonLevel)
		{
			List<DungeonRankerInfo> rankerInfoList = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialAllClearRankerList(dungeonLevel);
			if (null == rankerInfoList)
			{
				return false;
			}

			CloseRankingInfoUI();
			m_rankingInfoUI = UIManager.Instance.LoadUI<TrialRankingInfoUI>();

			if (null == m_rankingInfoUI)
			{
				return false;
			}
			m_rankingInfoUI.SetupUI(dungeonLevel, rankerInfoList);

			return true;
		}

		private void CloseRewardInfoUI()
		{
			if (null != m_rewardInfoUI)
			{
				m_rewardInfoUI.DestroyUI();
				m_rewardInfoUI = null;
			}
		}

		/// <summary>
		/// Returns nothing and never requests data; when the world list is null, no popup opens.
		/// </summary>
		private void LoadRewardInfoUI(int dungeonLevel)
		{
			List<TrialWorldInfo> infos = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialWorldInfoList(dungeonLevel);
			if (null == infos)
			{
				return;
			}

			CloseRewardInfoUI();
			m_rewardInfoUI = UIManager.Instance.LoadUI<TrialRewardInfoUI>();
			if (null == m_rewardInfoUI)
			{
				return;
			}
			m_rewardInfoUI.SetupUI(dungeonLevel);
		}


		/// <summary>
		/// Difficulty widgets assigned in the inspector, with one toggle per level.
		/// </summary>
		[System.Serializable]
		public class LevelOfDifficulty
		{
			public Button DifficultyButton = null;
			public GameObject DifficultyPopup = null;
			public Text Difficult = null;
			public Toggle NormalToggle = null;
			public Toggle HardToggle = null;
		}
	}

}
