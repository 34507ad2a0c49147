using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ProjectRpg {
	/// <summary> 자동 전투 시 보스 전투 옵션 정보 </summary>
	public class BossBattleOptionInfo {
		/// <summary> 보스배틀 옵션값 저장 키 </summary>
		public const string BossBattleOptionKeyPrefix = "BossBattleV2";
		/// <summary> 보스배틀 옵션값 데이터를 구분하는 구분자 </summary>
		public static readonly char[] BossBattleDataSeparator = new char[] { ';' };

		/// <summary> 보스전투 AI 모드 타입 </summary>
		public enum BossBattleAiMode {
			/// <summary>
			/// Auto is 0 and Order is 1; SaveInfo stores the enum as its int value, so reordering
			/// or inserting members changes how saved data loads.
			/// </summary>
			Auto,
			Order
		}

		/// <summary> 보스참조AI 데이터 </summary>
		public class BossBattleAI {
			/// <summary> World Id에 따른 수동 보스 전투 여부 </summary>
			public bool IsManualBattle { get; private set; }
			/// <summary> 보스전투 AI 모드 </summary>
			public BossBattleAiMode Mode { get; private set; }
			/// <summary> World Id에 따른 보스 전투 캐릭터 순서 리스트 </summary>
			private readonly List<int> m_orderList = new List<int>();

			/// <summary> Constructor </summary>
			public BossBattleAI() {}

			/// <summary> 보스 전투 AI 변경 </summary>
			/// <param name="mode">모드</param>
			/// <param name="orderList">정렬</param>
			/// <param name="isManualBattle">수동 여부</param>
			public void SetAI(BossBattleAiMode mode, IList<int> orderList, bool isManualBattle) {
				// SetOrder copies the list, so later changes to the caller's list do not reach
				// this AI.
				SetMode(mode);
				SetOrder(orderList);
				SetManualBattle(isManualBattle);
			}
			/// <summary> 보스 전투 AI 모드 변경 </summary>
			/// <param name="mode">모드</param>
			public void SetMode(BossBattleAiMode mode) {
				this.Mode = mode;
			}
			/// <summary> 보스 전투 참조전투캐릭터 순서 </summary>
			/// <param name="orderList">리스트</param>
			public void SetOrder(IList<int> orderList) {
				// A null or empty list leaves the order empty rather than keeping the previous
				// one.
				m_orderList.Clear();
				if (null != orderList && 0 < orderList.Count)
					m_orderList.AddRange(orderList);
			}
			/// <summary> 보스 전투 수동 </summary>
			/// <param name="isManual">수동 여부</param>
			public void SetManualBattle(bool isManual) {
				IsManualBattle = isManual;
			}
			/// <summary> 보스 전투 캐릭터 순서 리스트 얻기 </summary>
			public IList<int> GetOrderList() {
				// Read-only view over the live list: it reflects later SetOrder calls but cannot
				// be modified by callers.
				return m_orderList.AsReadOnly();
			}
			/// <summary> 보스 전투 캐릭터 순서 배열 얻기 </summary>
			public int[] GetOrderArray() {
				// Returns a copy; changing the array does not change the stored order.
				return m_orderList.ToArray();
			}
		}

		/// <summary> World ID-AI </summary>
		private readonly Dictionary<WorldID, BossBattleAI> m_battleAiDictionary = new Dictionary<WorldID, BossBattleAI>();

		/// <summary> 보스참조AI 데이터에 대한 설정 가능 여부 </summary>
		/// <param name="worldType">월드 타입</param>
		/// <returns>설정 여부</returns>
		public bool IsCanSetBossBattleAi(WorldType worldType) {
			// Only DayOfWeek and Devil worlds allow a boss battle AI; ResetOption clears keys for
			// exactly these two types.
			return (worldType == WorldType.DayOfWeek || worldType == WorldType.Devil);
		}

		/// <summary> Option 기능 초기화 </summary>
		public void ResetOption() {
			// Deletes only stored keys; cached entries in m_battleAiDictionary are kept, so
			// GetOrLoadInfo keeps returning them until this object is recreated.
			var dayOfWeekList = Singleton<GameData>.Instance.GetWorldDataList(WorldType.DayOfWeek);
			if (null != dayOfWeekList) {
				foreach (var data in dayOfWeekList) {
					var key = GetKey(data);
					// Worlds without key data yield an empty key and are skipped.
					if (string.IsNullOrEmpty(key) || !PlayerPrefs.HasKey(key))
						continue;

					PlayerPrefs.DeleteKey(key);
				}
			}

			var devilList = Singleton<GameData>.Instance.GetWorldDataList(WorldType.Devil);
			if (null != devilList) {
				foreach (var data in devilList) {
					var key = GetKey(data);
					if (string.IsNullOrEmpty(key) || !PlayerPrefs.HasKey(key))
						continue;

					PlayerPrefs.DeleteKey(key);
				}
			}
		}

		/// <summary> 저장된 데이터가 있으면 로드해오고, 없으면 생성해서 얻어오기 </summary>
		/// <param name="worldID">대상 World의 ID</param>
		/// <returns>Ai Data</returns>
		public BossBattleAI GetOrLoadInfo(WorldID worldID) {
			// The in-memory cache takes priority, so a loaded or created AI is reused for the rest
			// of the object's life.
			var battleAi = TryGetBossBattleAiFromDictionary(worldID);
			if (null != battleAi)
				return battleAi;

			battleAi = TryLoadBossBattleAi(worldID);
			if (null != battleAi)
				return battleAi;

			// With no valid saved data, the default is Auto mode, an empty order and non-manual
			// play, and it is cached but not saved.
			return CreateBossBattleAI(worldID, BossBattleAiMode.Auto, null, false);
		}

		/// <summary> 보스참조AI 데이터 저장 </summary>
		/// <param name="worldID">대상 World의 ID</param>
		public void SaveInfo(WorldID worldID, BossBattleAI bossBattleAi) {
			// Assumes a non-null bossBattleAi; with WorldID.none the key is empty and the value is
			// written under that empty key.
			var key = GetKey(worldID);

			// Format is "manual;mode;count;order...", e.g. manual, Order mode, order [2,0] gives
			// "1;1;2;2;0".
			var dataString = new StringBuilder();
			//수동참조전투 데이터
			dataString.Append(bossBattleAi.IsManualBattle ? 1 : 0);
			//보스전투 AI 모드 데이터
			var mode = (int)bossBattleAi.Mode;
			dataString.Append(BossBattleDataSeparator);
			dataString.Append(mode);
			//캐릭터 순서 리스트 데이터
			var randomList = bossBattleAi.GetOrderList();
			dataString.Append(BossBattleDataSeparator);
			// The count is written for the format, but loading reads every remaining field instead
			// of trusting it.
			dataString.Append(randomList.Count);
			foreach (var random in randomList) {
				dataString.Append(BossBattleDataSeparator);
				dataString.Append(random);
			}
			PlayerPrefs.SetString(key, dataString.ToString());
			PlayerPrefs.Save();
		}

		/// <summary> 보스참조AI 데이터 저장 키 얻기 </summary>
		/// <param name="worldID">대상 World의 ID</param>
		/// <returns>저장 키</returns>
		private string GetKey(WorldID worldID) {
			// An empty key signals that there is nothing to load.
			if (WorldID.None == worldID)
				return String.Empty;

			return GetKey(Singleton<GameData>.Instance.GetWorldData(worldID));
		}

		/// <summary> 보스참조AI 데이터 저장 키 얻기 </summary>
		/// <param name="worldData">대상 World 데이터</param>
		/// <returns>저장 키</returns>
		private string GetKey(WorldData worldData) {
			if (null == worldData)
				return String.Empty;

			var worldType = (int)worldData.WorldType;
			var worldId = (int)worldData.ID;

			// Key is "BossBattleV2;type;id", so the same id under different world types keeps
			// separate entries.
			return string.Format("{0};{1};{2}", BossBattleOptionKeyPrefix, worldType, worldId);
		}

		private BossBattleAI TryGetBossBattleAiFromDictionary(WorldID worldID) {
			BossBattleAI battleAi;
			if (m_battleAiDictionary.TryGetValue(worldID, out battleAi))
				return battleAi;

			return null;
		}

		private BossBattleAI TryLoadBossBattleAi(WorldID worldID) {
			var key = GetKey(worldID);
			if (string.IsNullOrEmpty(key))
				return null;

			var dataString = PlayerPrefs.GetString(key, string.Empty);
			if (string.IsNullOrEmpty(dataString))
				return null;

			var dataQueue = new Queue<string>(dataString.Split(BossBattleDataSeparator));
			// Needs at least manual, mode and count; a missing or corrupt value rejects the whole
			// record and the caller falls back to defaults.
			const int NumberOfDataToCount = 3;
			if (dataQueue.Count < NumberOfDataToCount)
				return null;

			//수동전투 데이터
			int isManualBossBattle;
			if (!int.TryParse(dataQueue.Dequeue(), out isManualBossBattle))
				return null;
			//보스전투 AI 모드 데이터
			int mode;
			if (!int.TryParse(dataQueue.Dequeue(), out mode))
				return null;
			// Rejects mode numbers outside the enum so the cast below is always a defined mode.
			if (false == Enum.IsDefined(typeof(BossBattleOptionInfo.BossBattleAiMode), mode))
				return null;
			//보스전투 캐릭터 순서 데이터
			int count;
			if (!int.TryParse(dataQueue.Dequeue(), out count))
				return null;

			var orders = new List<int>();
			// Drops unparsable, negative and duplicate order entries without failing, e.g.
			// "1;1;3;2;x;2;-1" loads order [2].
			while (0 < dataQueue.Count) {
				int order;
				if (!int.TryParse(dataQueue.Dequeue(), out order))
					continue;

				if (order < 0 || orders.Contains(order))
					continue;

				orders.Add(order);
			}

			// Any manual value other than 1 loads as not manual.
			return CreateBossBattleAI(worldID, (BossBattleAiMode)mode, orders, isManualBossBattle == 1);
		}

		private BossBattleAI CreateBossBattleAI(WorldID worldID, BossBattleAiMode mode, IList<int> orders, bool isManualBossBattle) {
			if (null == orders)
				orders = new int[0];

			var battleAi = new BossBattleAI();
			battleAi.SetAI(mode, orders, isManualBossBattle);

			// Add throws on a duplicate key; callers reach this only after a cache miss in
			// GetOrLoadInfo.
			m_battleAiDictionary.Add(worldID, battleAi);
			return battleAi;
		}
	}
}
