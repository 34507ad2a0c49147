/*
 * Runs the village scene from loading to exit. The Start coroutine waits for level loading,
 * scenario initialization, scene UI setup and village preloading. It then starts the InputManager,
 * runs any queued scene jobs and begins a repeating building alarm refresh. Touch callbacks drive
 * one-finger camera panning, tap selection of buildings and two-finger pinch zoom. Server
 * responses for dungeon, guild dungeon and arena starts hand data to BattleInfo and replace this
 * scene with the battle scene. A chain of popup and tutorial jobs runs again after a scenario or
 * content tutorial ends and after a managed UI reports that it will close, showing at most one
 * popup per pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Firebase.Analytics;
using Protocol;

namespace ProjectRpg
{
	/// <summary>
	/// Start passes this object to the InputManager as its IGameInputDispatcher. The public
	/// CreateGameInput, UpdateGameInput, UpdateMultiTouchControl and UpdateNoInput members are the
	/// dispatcher side of that pairing.
	/// </summary>
	public class VillageScene : MonoBehaviour, IGameInputDispatcher
	{
		#region UI Delegate
		//마을에서 건물을 선택함. (I : 선택한 건물)
		public const float BuildingSelectThreshold		= 10f;
		//카메라의 줌 컨트롤할때의 임계치 값.
		public const float ZoomControlDistThreshold		= 20f;
		//카메라 줌 컨트롤 체크용 값
		private float m_beginZoomControlDist			= 0f;
		//카메라 멀티터치를 컨트롤 하기위한 거리
		private float m_prevZoomControlDist				= 0f;
		//카메라 줌 컨트롤 활성화
		private bool m_isActiveZoom 					= false;
		#endregion

		#region Field
		//인풋 최대갯수.
		private const int MaxVillageGameInputCount = 2;
		#endregion

		#region Inspector Field
		//빌리지 카메라(마을 움직이기)
		[SerializeField]
		private VillageCamera m_villageCamera			= null;
		//광원처리용 프로젝터용 카메라
		[SerializeField]
		private ProjectorCamera m_projectorCamera		= null;
		//빌리지 오브젝트(팩토리스)관리자
		[SerializeField]
		private VillageObjectManager m_villageObjectManager = null;
		//빌리지에 있는 뽑기소 관리자.
		[SerializeField]
		private VillageGachaController m_villageGachaController = null;
		/// <summary>
		/// Rebuilds the heroes shown walking in the village from a given character source. That
		/// source is the own GameCharacterManager or the visited player's VisitPlayerInfo.
		/// </summary>
		[SerializeField]
		private VillagePatrolManager m_patrolManager = null;

		/// <summary>
		/// Holds at most one alarm mark UI per building. Entries are added by
		/// LoadVillageBuildingAlrmMarkUI, removed by UnLoadVillageBuildingAlrmMarkUI and dropped
		/// all at once in DestroyVillageScene.
		/// </summary>
		private Dictionary<BuildingID, VillageBuildingAlarmMarkUI> m_buildingAlarmMarkDictionary = new Dictionary<BuildingID, VillageBuildingAlarmMarkUI>();
		#endregion

		#region Field
		//빌리지 씬 UI 매니저
		private VillageSceneUI m_sceneUI = null;
		//첫시도 잡입 이뤄짐.
		private bool m_isFirstTryScenarioStart = false;
		#endregion

		//터치 관리자 (싱글터치, 멀티터치 모두의 처리를 담당)
		private InputManager m_inputManager = null;
		/// <summary>
		/// Set when a managed UI reports that it will close. LateUpdate consumes it, so the job
		/// chain runs at most once per frame however many UIs closed in that frame.
		/// </summary>
		private bool m_reserveUpdateVillageJob = false;
		/// <summary>
		/// Assigned only near the end of Start and nulled in OnDestroy. A flag raised by LateUpdate
		/// before loading finishes is cleared without running the chain.
		/// </summary>
		private System.Action<ManagedUI> OnActionUpdateVillageJobProcess;
		/// <summary>
		/// Scratch list reused by CanStartVillageJobProcess. Every path through that method clears
		/// it, so nothing carries over between checks.
		/// </summary>
		readonly private List<ManagedUI> m_tempLayerUiList = new List<ManagedUI>();
		/// <summary>
		/// Static, so it keeps its value across reloads of this scene. The notice check in
		/// InvokeOpenStoveAndNaverPopup therefore passes at most once per application run.
		/// </summary>
		private static bool s_isOpenStovePupupNotice = false;

		/// <summary>
		/// Hands out VillageInput objects, so UpdateGameInputStateEnded can cast back to read
		/// StartScreenPos and StartPickingObject.
		/// </summary>
		public GameInput CreateGameInput()
		{
			return new VillageInput();
		}

		/// <summary>
		/// Handles one touch at a time, switching on its state. STAY does nothing. BEGAN goes to an
		/// empty handler, so only MOVED and ENDED have an effect.
		/// </summary>
		public void UpdateGameInput(int touchCount, GameInput gameInput)
		{
			// The input manager exists only once Start has finished loading. Until then every
			// touch is ignored.
			if (m_inputManager == null)
			{
				return;
			}


			// Returns early while input is locked. The touch is skipped entirely, not queued for
			// later.
			if (m_inputManager.IsLockedInput())
			{
				//input lock
				return;
			}

			switch (gameInput.GameInputState)
			{
				case GameInput.STATE.BEGAN:
					UpdateGameInputStateBegan(touchCount, gameInput);
					break;
				case GameInput.STATE.STAY:
					break;
				case GameInput.STATE.MOVED:
					UpdateGameInputStateMoved(touchCount, gameInput);
					break;
				case GameInput.STATE.ENDED:
					UpdateGameInputStateEnded(touchCount, gameInput);
					break;
			}
		}

		//멀티터치 작동 방식.
		public void UpdateMultiTouchControl(Dictionary<int, GameInput>.ValueCollection gameInputs)
		{
			//Update Zoom
			if (gameInputs.Count == MaxVillageGameInputCount)
			{
				// Only runs when exactly two inputs are present. It takes the first two in the
				// collection's enumeration order; which finger is first does not matter because
				// only their distance is used.
				GameInput first	= null;
				GameInput second = null;

				foreach (GameInput input in gameInputs)
				{
					if (first == null)
					{
						first = input;
					}
					else
					{
						second = input;
						break;
					}
				}

 				if (first == null || second == null) return;

				// The pinch distance is measured in screen space between the two current
				// positions.
				float zoomControlDistance	= Vector2.Distance(first.ScreenPos, second.ScreenPos);
				// A previous distance of 0 means no pinch is under way, so this frame only records
				// the starting spread. Worked example: start at 200; frames at 210 and 215 differ
				// by 10 and 15, so zoom stays off; at 225 the difference of 25 exceeds
				// ZoomControlDistThreshold and zoom turns on; at 230 the spread grew past 225, so
				// the camera zooms in.
				if (Mathf.Approximately(m_prevZoomControlDist, 0f))
				{
					m_beginZoomControlDist = zoomControlDistance;
				}
				else if (!m_isActiveZoom)
				{
					// The threshold is measured against the starting spread, not the previous
					// frame. Slow drift therefore still engages zoom once the total change passes
					// 20.
					if (Mathf.Abs(m_beginZoomControlDist - zoomControlDistance) > ZoomControlDistThreshold)
					{
						m_isActiveZoom = true;
					}
				}
				else
				{
					// Issues a single ZoomIn or ZoomOut step per frame whatever the size of the
					// change. An unchanged distance leaves the camera alone.
					if (zoomControlDistance > m_prevZoomControlDist)
					{
						m_villageCamera.ZoomIn();
					}
					else if (zoomControlDistance < m_prevZoomControlDist)
					{
						m_villageCamera.ZoomOut();
					}
				}

				// Updated in every branch, including before zoom engages, so each frame compares
				// against the one before it.
				m_prevZoomControlDist	= zoomControlDistance;
			}
			else
			{
				// Any number of inputs other than two ends the pinch. The next time two fingers
				// are down, measurement starts fresh.
				m_isActiveZoom				= false;
				m_beginZoomControlDist		= 0f;
				m_prevZoomControlDist		= 0f;
			}
		}

		/// <summary>
		/// Resets the same pinch fields as a count mismatch does, but only when zoom had engaged.
		/// </summary>
		public void UpdateNoInput()
		{
			if (m_isActiveZoom)
			{
				m_isActiveZoom = false;
				m_beginZoomControlDist = 0f;
				m_prevZoomControlDist = 0f;
			}
		}
		
		private void UpdateGameInputStateBegan(int touchCount, GameInput gameInput)
		{
		}
		
		/// <summary>
		/// One-finger drags pan the camera by the touch velocity. A moving finger during a
		/// two-finger pinch pans nothing.
		/// </summary>
		private void UpdateGameInputStateMoved(int touchCount, GameInput gameInput)
		{
			if (touchCount != 1) return;

			m_villageCamera.Move(gameInput.TouchVelocity);
		}
		
		private void UpdateGameInputStateEnded(int touchCount, GameInput gameInput)
		{
			// Tap handling needs the start data kept by VillageInput. Inputs of another type are
			// ignored.
			VillageInput input = gameInput as VillageInput;

			if (input == null || touchCount != 1) return;

			// Counts as a tap only if the finger moved at most BuildingSelectThreshold from where
			// it started. For example, start (100,100) and end (106,108) is exactly 10 and
			// selects; end (107,108) is about 10.6 and is treated as a drag.
			float moveDistance	= Vector3.Distance(input.StartScreenPos, input.ScreenPos);
			if (moveDistance > BuildingSelectThreshold)
			{
				return;
			}

			// Buildings cannot be selected while viewing another player's village.
			if (Singleton<VisitPlayerInfo>.Instance.IsVisiting)
			{
				return;
			}

			//event에서 노출되는 레이어임.
			GameObject pickingOn = m_inputManager.GetPickingObject(input.ScreenPos, 16384);
			// The object under the release point must be the same one picked when the touch began.
			// Pressing one building and releasing over another selects neither.
			if (pickingOn != null && input.StartPickingObject == pickingOn)
			{
				VillageObjectComponent villageObjectComponent = pickingOn.GetComponent<VillageObjectComponent>();

				if (villageObjectComponent != null)
				{
					villageObjectComponent.Select();
				}
			}
		}

		//마을이 활성화 될 때의 이벤트 구독
		private void OnEnableNetEventAction()
		{
			// Subscribes to the three battle-start responses while the scene is enabled.
			// OnDisableNetEventAction removes the same three handlers.
			GameRequest request = Singleton<GameRequest>.Instance;
			
			request.OnResEnterDungeon += OnResEnterDungeon;
			request.OnResStartGuildDungeon += OnResStartGuildDungeon;
			request.OnResStartArenaMatch += OnResStartArenaMatch;
		}

		//마을이 비활성화는 될 때의 이벤트 구독해제.
		private void OnDisableNetEventAction()
		{
			// While the application is quitting, the GameRequest Instance is not accessed and the
			// handlers are left subscribed.
			if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
			{
				GameRequest request = Singleton<GameRequest>.Instance;
				
				request.OnResEnterDungeon -= OnResEnterDungeon;
				request.OnResStartGuildDungeon -= OnResStartGuildDungeon;
				request.OnResStartArenaMatch -= OnResStartArenaMatch;
			}
		}

		/// <summary>
		/// 던전 입장 응답 이벤트
		/// </summary>
		/// <param name="pkResEnterDungeon">Packet of ResEnterDungeon</param>
		private void OnResEnterDungeon(PkResEnterDungeon pkResEnterDungeon)
		{
			// When auto restart is active and entry failed, the scene UI handles the failure
			// first. If it showed its own dialog, the generic result handling below is skipped so
			// the player does not get two dialogs.
			if (Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive && pkResEnterDungeon.Result != PacketResultCode.PACKET_RESULT_SUCCESS)
			{
				bool isShowDialog = false;
				m_sceneUI.FaildBattleAutoRestart(pkResEnterDungeon.Result, out isShowDialog);
				if (isShowDialog)
				{
					return;
				}
			}

			// On success, player gold, AP and dungeon info must all be stored before
			// LoadBattleScene. The battle scene loads using BattleInfo's dungeon resource name.
			if (NetEventErrorHandler.CheckPacketResult(pkResEnterDungeon.Result, typeof(PkResEnterDungeon).ToString()))
			{
				DalnoTix.Log("success dungeon key: " + pkResEnterDungeon.DungeonKey);

				// 입장 프로세스를 무사히 통과하여 클라이언트의 입장처리 시작.
				Singleton<PlayerInfo>.Instance.SetGold(pkResEnterDungeon.Gold);
				Singleton<PlayerInfo>.Instance.SetupApFreeChargeTime(pkResEnterDungeon.Ap, pkResEnterDungeon.ApRemainTime);

				Singleton<BattleInfo>.Instance.SetDungeonInfo(pkResEnterDungeon);

				// LoadBattleScene destroys this game object. Unity defers Destroy to the end of
				// the frame, so the drop logging below still runs in this call.
				LoadBattleScene();
				
				// The drop list is only logged here. Nothing is granted or stored from it.
				if (pkResEnterDungeon.DropList != null)
				{
					DalnoTix.Log("============================================================");

					pkResEnterDungeon.DropList.ForEach(dropInfo =>
					{
						if (dropInfo.ItemInfoList != null)
						{
							dropInfo.ItemInfoList.ForEach(itemInfo =>
							{
								DalnoTix.LogFormat("(Type : {0}) (ID : {1}) (Amount : {2}), ", (ItemType)itemInfo.ItemType, itemInfo.ItemId, itemInfo.Amount);
							});
						}
					});
					
					DalnoTix.Log("============================================================");
				}
			}
			else
			{
				// Only these two failure codes get scene-specific handling. Other failures receive
				// nothing beyond what CheckPacketResult did.
				switch (pkResEnterDungeon.Result)
				{
					case PacketResultCode.PACKET_RESULT_INVALID_DUNGEON_ENTRANCE:
						string message = Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupDungeonEntranceNotClear);
						UIManager.Instance.OpenSystemDialog(message, null, UILayer.None);
					break;

					case PacketResultCode.PACKET_RESULT_INVALID_DUNGEON:
						OnHandleInvalidDungeonForEnterDungeon((DungeonID)pkResEnterDungeon.DungeonId);
					break;
				}
			}
		}

		/// <summary>
		/// Handles a dungeon the server rejected. Once the player confirms the dialog, it backs out
		/// of the dungeon-selection UIs for that dungeon's world type.
		/// </summary>
		private void OnHandleInvalidDungeonForEnterDungeon(DungeonID dungeonID)
		{
			//뷰는 서버에 던전 진입을 요청한 state에 있는 상황
			//보여주는 UI를 WorldMap or DimensionGateUI or CaveOfTrialUI으로 전환해줌
			string message = Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupDungeonUnable);
			// All closing happens in the dialog callback, so the selection UIs stay visible until
			// the player confirms.
			UIManager.Instance.OpenSystemDialog(message, () => {
				//참전 캐릭터 선택창, 월드 맵을 닫고, world타입에 맞추어 DimentionGate or CaveOfTrial or WorldMap으로 연결
				WorldType worldType = Singleton<GameData>.Instance.GetWorldType(dungeonID);
				
				SelectBattleCharacterUI selectBattleCharacterUI = UIManager.Instance.GetOpenedUI<SelectBattleCharacterUI>();
				if (selectBattleCharacterUI != null)
				{
					selectBattleCharacterUI.DestroyUI();
				}

				WorldMapUI worldMapUI = UIManager.Instance.GetOpenedUI<WorldMapUI>();
				if (worldMapUI != null)
				{
					worldMapUI.DestroyUI();
				}

				// Dimension worlds close the gate UI. Trial worlds also clear TrialWorld state
				// before closing the cave UI. Any other world type only loses the character select
				// and world map UIs closed above.
				if (Singleton<WorldInfoManager>.Instance.DimensionWorld.IsManaged(worldType))
				{
					DimensionGateUI dimensionGateUI = UIManager.Instance.GetOpenedUI<DimensionGateUI>();
					if (dimensionGateUI != null)
					{
						dimensionGateUI.DestroyUI();
					}
				}
				else if (Singleton<WorldInfoManager>.Instance.TrialWorld.IsManaged(worldType))
				{
					Singleton<WorldInfoManager>.Instance.TrialWorld.Clear();

					CaveOfTrialUI caveOfTrialUI = UIManager.Instance.GetOpenedUI<CaveOfTrialUI>();
					if (caveOfTrialUI != null)
					{
						caveOfTrialUI.DestroyUI();
					}
				}
			}, 
			UILayer.None);
		}

		/// <summary>
		/// Unlike dungeon entry, a guild dungeon start updates no player currencies, and a failure
		/// is only logged.
		/// </summary>
		private void OnResStartGuildDungeon(PkResStartGuildDungeon pkResStartGuildDungeon)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResStartGuildDungeon.Result, typeof(PkResStartGuildDungeon).ToString()))
			{
				DalnoTix.Log("success guild dungeon key: " + pkResStartGuildDungeon.DungeonKey);

				Singleton<BattleInfo>.Instance.SetGuildDungeonInfo(pkResStartGuildDungeon);

				LoadBattleScene();
			}
			else
			{
				DalnoTix.LogError("failed start guild dungeon from village : " + pkResStartGuildDungeon.Result);
			}
		}

		/// <summary>
		/// Arena start updates the ticket count and its free-charge timer before loading the battle
		/// scene. Its drop list is only logged, as in dungeon entry.
		/// </summary>
		private void OnResStartArenaMatch(PkResStartArenaMatch pkResStartArenaMatch)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResStartArenaMatch.Result, typeof(PkResStartArenaMatch).ToString()))
			{
				DalnoTix.Log("success match key: " + pkResStartArenaMatch.MatchKey);

				Singleton<PlayerInfo>.Instance.SetupArenaTicketFreeChargeTime(pkResStartArenaMatch.ArenaTicket, pkResStartArenaMatch.ArenaTicketRemainTime);

				Singleton<BattleInfo>.Instance.SetArenaInfo(pkResStartArenaMatch);

				LoadBattleScene();

				if (pkResStartArenaMatch.DropList != null)
				{
					DalnoTix.Log("============================================================");

					pkResStartArenaMatch.DropList.ForEach(dropInfo =>
					{
						if (dropInfo.ItemInfoList != null)
						{
							dropInfo.ItemInfoList.ForEach(itemInfo =>
							{
								DalnoTix.LogFormat("(Type : {0}) (ID : {1}) (Amount : {2}), ", (ItemType)itemInfo.ItemType, itemInfo.ItemId, itemInfo.Amount);
							});
						}
					});

					DalnoTix.Log("============================================================");
				}
			}
			else
			{
				DalnoTix.LogError("failed start arena from village : " + pkResStartArenaMatch.Result);
			}
		}

		/// <summary>
		/// Ignores which UI is closing and only raises the flag. LateUpdate later runs the job
		/// chain with a null UI, so CanStartVillageJobProcess then proceeds only if both checked
		/// layers are empty.
		/// </summary>
		public void NotifyWillBeClosedManagedUI(ManagedUI ui)
		{
			m_reserveUpdateVillageJob = true;
		}

		/// <summary>
		/// Re-applies hero sound settings after game options change.
		/// </summary>
		public void OnRefreshedGameOptionInfo()
		{
			m_patrolManager.RefreshHeroSfx();
		}

	#region Call From VillageObject
		//마을의 Tap버튼들을 눌렀을 때의 이벤트(마을의 영역이동)
		private void OnEvnetTapBuilding(BuildingID buildingID)
		{
			// The hero altar responds even before it is open; every other building must be open.
			// Building IDs without a case below do nothing.
			if (buildingID != BuildingID.VillageHeroAltar && Singleton<VillageInfoManager>.Instance.IsBuildingOpen(buildingID) == false) return;

			switch (buildingID)
			{
				case BuildingID.VillageArena:
					m_sceneUI.OpenArenaUI(ArenaMatchType.Peak);
					break;
				case BuildingID.VillageHeroAltar:
					m_sceneUI.OpenHeroAltarUI();
					break;
				case BuildingID.VillageHeroSummonSquare:
					m_sceneUI.OpenSummonHeroUI();
					break;
				case BuildingID.VillageRubySpring:
					// While the fountain has something to collect, tapping claims it directly with
					// a request. The UI opens only when the fountain is empty.
					if (Singleton<VillageInfoManager>.Instance.IsRubyFountainEmpty())
					{
						m_sceneUI.OpenRubyFountainUI();
					}
					else
					{
						Singleton<VillageInfoManager>.Instance.ReqGetFreeChargeCash();
					}
					break;
				case BuildingID.VillageRefinery:
					m_sceneUI.OpenRefineryUI();
					break;
				case BuildingID.VillageTownHall:
					// Same pattern as the ruby spring: collected gold is claimed with a request
					// unless the tax is at its minimum, in which case the town hall UI opens.
					if (Singleton<VillageInfoManager>.Instance.IsTownHallTaxMinimum())
					{
						m_sceneUI.OpenTownHallUI();
					}
					else
					{
						Singleton<VillageInfoManager>.Instance.ReqGetFreeChargeGold();
					}
					break;
				case BuildingID.VillageAcademy:
					m_sceneUI.OpenAcademyUI();
					break;
				case BuildingID.VillageGoldenCart:
					m_sceneUI.OpenGoldenCartUI();
					break;
				case BuildingID.VillagePetTemple:
					m_sceneUI.OpenSummonedCreaturedTempleUI();
					break;
				case BuildingID.VillageTrainingSchool:
					m_sceneUI.OpenTrainingCenterUI();
					break;
				case BuildingID.VillageWishSpring:
					m_sceneUI.OpenWishSpringUI();
					break;
				case BuildingID.VillageCharacterStorage:
					m_sceneUI.OpenCharacterStorageUI();
					break;
			}
		}
	#endregion

	#region Control VillageGachaField
		/// <summary>
		/// The village camera object is switched off while the gacha camera work is active and back
		/// on when it ends.
		/// </summary>
		public void SetActiveGachaCameraWork(bool bActive)
		{
			m_villageCamera.gameObject.SetActive(!bActive);
			m_villageGachaController.SetActiveGachaCameraWork(bActive);
		}

		/// <summary>
		/// These gacha members only forward to the gacha controller; the scene keeps no gacha state
		/// of its own.
		/// </summary>
		public void OnGachaRectDragEvent(Vector2 delta)
		{
			m_villageGachaController.OnGachaRectDragEvent(delta);
		}

		public void LoadVillageGachaModel(GameCharacterInfo characterInfo)
		{
			m_villageGachaController.LoadVillageGachaModel(characterInfo);
		}

		public void OnFinishGachaEvent()
		{
			m_villageGachaController.OnFinishGachaEvent();
		}

		public void OnSkipGachaEvent()
		{
			m_villageGachaController.OnSkipGachaEvent();
		}
	#endregion

		/// <summary>
		/// Loads the battle scene for an arena replay using whatever BattleInfo currently holds.
		/// </summary>
		private void OnPlayArenaReplay()
		{
			LoadBattleScene();
		}

		/// <summary>
		/// If the tutorial is skipped while UIs would block the job chain, the reserved continuous
		/// scenario is discarded. m_isFirstTryScenarioStart is also reset, so
		/// ScenarioVillageJobProcess tries the enter-village scenario again on a later chain run.
		/// </summary>
		private void OnEventSetCurrentScenarioData(bool isSkipTutorial)
		{
			if (Singleton<ScenarioManager>.Instance.CanStartContinuousScenario())
			{
				if (isSkipTutorial && !CanStartVillageJobProcess(null))
				{
					m_isFirstTryScenarioStart = false;
					Singleton<ScenarioManager>.Instance.IgnoreReserveContinuousScenario();
				}
				else
				{
					Singleton<ScenarioManager>.Instance.TryStartContinuousScenario();
				}
			}
		}
		
		/// <summary>
		/// The end of a scenario is one of the points where queued popups and tutorials get their
		/// turn.
		/// </summary>
		private void OnEventEndScenario(ScenarioID scenarioID, bool isComplete)
		{
			DalnoTix.Log("Event End Scenario : " + scenarioID);
			UpdateVillageJobProcess(null);
		}
		
		private void OnEventEndContentTutorial(ContentTutorialID contentTutorialID, bool isComplete)
		{
			DalnoTix.Log("Event End ContentTutorial : " + contentTutorialID);
			UpdateVillageJobProcess(null);
		}
		
		/// <summary>
		/// Failed visit requests are ignored. On success the screen fades out, and the village
		/// switches to the visited player's view when the fade completes.
		/// </summary>
		private void OnEventVisitPlayer(PacketResultCode resultCode)
		{
			if (resultCode != PacketResultCode.PACKET_RESULT_SUCCESS)
			{
				return;
			}

			Singleton<ScreenFader>.Instance.FadeOut(0.5f, StartLoadingVisitPlayerVillage);
		}

		/// <summary>
		/// Ignored while a visit response is pending. ComeBackHome is called before the fade, so
		/// IsVisiting has its new value by the time StartLoadingComeBackHome runs.
		/// </summary>
		public void OnEventComeBackHome()
		{
			if (Singleton<VisitPlayerInfo>.Instance.IsWaitResponse)
			{
				return;
			}

			Singleton<VisitPlayerInfo>.Instance.ComeBackHome();

			Singleton<ScreenFader>.Instance.FadeOut(0.5f, StartLoadingComeBackHome);
		}

		/// <summary>
		/// Rebuilds patrol heroes from the player's own characters. The GameCharacterManager
		/// singleton is not accessed while the application quits.
		/// </summary>
		public void OnEventUpdateArenaDeck()
		{
			if (Singleton<GameCharacterManager>.IsApplicationIsQuitting)
			{
				return;
			}

			m_patrolManager.SetupVillageHeros(Singleton<GameCharacterManager>.Instance);
		}

		//이벤트 액션 구독
		private void OnChainEventActions()
		{
			// Called from OnEnable. OnUnchainEventActions must remove exactly these handlers.
			m_villageObjectManager.OnActionTapBuilding += OnEvnetTapBuilding;

			Singleton<ArenaInfoManager>.Instance.OnActionPlayArenaReplay += OnPlayArenaReplay;

			Singleton<ScenarioManager>.Instance.OnActionSetCurrentScenarioData += OnEventSetCurrentScenarioData;
			Singleton<ScenarioManager>.Instance.OnActionEndScenario += OnEventEndScenario;
			Singleton<ScenarioManager>.Instance.OnActionEndContentTutorial += OnEventEndContentTutorial;
			Singleton<VisitPlayerInfo>.Instance.OnActionVisitPlayer += OnEventVisitPlayer;
		}

		private void OnUnchainEventActions()
		{
			// The village object manager is unsubscribed without a quitting check. Singleton
			// handlers are removed only when their singleton is not quitting.
			m_villageObjectManager.OnActionTapBuilding -= OnEvnetTapBuilding;

			if (Singleton<ArenaInfoManager>.IsApplicationIsQuitting == false)
			{
				Singleton<ArenaInfoManager>.Instance.OnActionPlayArenaReplay -= OnPlayArenaReplay;
			}

			if (Singleton<ScenarioManager>.IsApplicationIsQuitting == false)
			{
				Singleton<ScenarioManager>.Instance.OnActionSetCurrentScenarioData -= OnEventSetCurrentScenarioData;
				Singleton<ScenarioManager>.Instance.OnActionEndScenario -= OnEventEndScenario;
				Singleton<ScenarioManager>.Instance.OnActionEndContentTutorial -= OnEventEndContentTutorial;
			}

			if (Singleton<VisitPlayerInfo>.IsApplicationIsQuitting == false)
			{
				Singleton<VisitPlayerInfo>.Instance.OnActionVisitPlayer -= OnEventVisitPlayer;
			}
		}

		/// <summary>
		/// Runs one queued scene job. IntParam1 and IntParam2 mean different things per job type: a
		/// world and a dungeon ID for OpenWorldMap, and an arena match type for OpenArena.
		/// </summary>
		private void ExecuteSceneJob(ReserveSceneJob.VillageSceneJobInfo jobInfo)
		{
			switch (jobInfo.JobType)
			{
				case ReserveSceneJob.VillageSceneJob.RefreshInfo:
					{
						Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetPlayerRefreshInfo);
					}
					break;
				case ReserveSceneJob.VillageSceneJob.OpenWorldMap:
					{
						//world index로 worldData의 할당값을 꺼내옴.
						WorldID worldId = (WorldID)jobInfo.IntParam1;
						// The world is only used if it is not None and has data. Otherwise the job
						// falls back to the default world map.
						WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldId);

						if (worldId != WorldID.None && worldData != null)
						{
							DungeonID dungeonId = (DungeonID)jobInfo.IntParam2;
							DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonId);
							// A missing or None dungeon gives level 0. For example, IntParam2
							// pointing at a level 5 dungeon opens the map or cave at level 5.
							int dungeonLevel = (dungeonId != DungeonID.None && dungeonData != null) ? dungeonData.Level : 0;

							// DayOfWeek, Secret, Event and Devil worlds open the dimension gate.
							// Trial opens the cave. Every other type opens the total world map
							// focused on that world.
							switch (worldData.WorldType)
							{
								case WorldType.DayOfWeek:
								case WorldType.Secret:
								case WorldType.Event:
								case WorldType.Devil:
									m_sceneUI.OpenDimentionGateUI(worldData.WorldType, worldData.ID);
									break;
								case WorldType.Trial:
									m_sceneUI.OpenCaveOfTrialUI(worldData.ID, dungeonLevel);
									break;
								default:
									m_sceneUI.OpenTotalWorldMapUI(worldData.ID, dungeonLevel);
									break;
							}
						}
						else
						{
							m_sceneUI.OpenTotalWorldMapUI();
						}
					}
					break;
				case ReserveSceneJob.VillageSceneJob.OpenArena:
					{
						//player arena info widget에서 발생
						ArenaMatchType arenaMatchType = (ArenaMatchType)jobInfo.IntParam1;
						m_sceneUI.OpenArenaUI(arenaMatchType);
					}
					break;
				case ReserveSceneJob.VillageSceneJob.OpenQuest:
					{
						//village event widget에서 발생
						m_sceneUI.OpenQuestListUI(0);
					}
					break;
				case ReserveSceneJob.VillageSceneJob.OpenSummonHero:
					{
						//village event widget에서 발생
						m_sceneUI.OpenSummonHeroUI();
					}
					break;
				case ReserveSceneJob.VillageSceneJob.OpenFriend:
					m_sceneUI.OpenFriendUI();
					break;
				case ReserveSceneJob.VillageSceneJob.WishSpring:
					m_sceneUI.OpenWishSpringUI();
					break;
				case ReserveSceneJob.VillageSceneJob.GoldenCart:
					m_sceneUI.OpenGoldenCartUI();
					break;
				case ReserveSceneJob.VillageSceneJob.Academy:
					m_sceneUI.OpenAcademyUI();
					break;
				case ReserveSceneJob.VillageSceneJob.TownHall:
					m_sceneUI.OpenTownHallUI();
					break;
			}
		}
		
		//처리중인 마을 작업 / 이벤트 체크
		private void UpdateVillageJobProcess(ManagedUI closeUi)
		{
			// Nothing in the chain runs while a scenario is active; its end event calls this
			// method again.
			if (Singleton<ScenarioManager>.IsApplicationIsQuitting ||
				ScenarioManager.IsScenarioActivated)
			{
				DalnoTix.Log("UpdateVillageJobProcess : return scenario active");
				return;
			}

			// The chain runs only when at most one UI is open in the checked layers, and that UI
			// must be the one now closing.
			if (CanStartVillageJobProcess(closeUi) == false)
			{
				return;
			}

			// The checks run in priority order. The first one that opens a UI or starts a request
			// stops the pass, so only one popup appears at a time. The next pass happens when that
			// UI closes or a scenario or tutorial ends.
			if (LoginRewardUiVillageJobProcess()) return;
			if (NewUserLoginRewardUiVillageJobProcess()) return;
			if (ArenaRewardUIVillageJobProcess()) return;
			if (GuildDungeonWeeklyResultJobProcess()) return;
			if (StarterPackPopupUIVillageJobProcess()) return;
			if (LegendPackPopupUIVillageJobProcess()) return;
			if (EquipPackPopupUIVillageJobProcess()) return;
			if (SkegonPackPopupUIVillageJobProcess()) return;
			if (SpecialPack01PopupUIVillageJobProcess()) return;
			if (SpecialPack02PopupUIVillageJobProcess()) return;
			if (FiveStarPackPopupUIVillageGobProcess()) return;
			if (GrowthPackPopupUIVillageGobProcess()) return;
			if (RubyGoldPackPopupUIVillageGobProcess()) return;
			if (BuildingUnlockVillageJobProcess()) return;
			if (ContentTutorialVillageJobProcess()) return;
			if (ScenarioVillageJobProcess()) return;
			if (OpenNewScenarioWorldJobProcess()) return;
		}

		private bool CanStartVillageJobProcess(ManagedUI closeUi)
		{
			// Both calls add into m_tempLayerUiList, and the counts are summed across the runtime
			// and scenario layers.
			int activatedManageUICount = UIManager.Instance.GetActivatedManagedUiCountInRuntimeLayer(UILayer.RuntimeLayer, m_tempLayerUiList);
			activatedManageUICount += UIManager.Instance.GetActivatedManagedUiCountInRuntimeLayer(UILayer.ScenarioLayer, m_tempLayerUiList);
			// Two or more open UIs always block the chain. With one open UI it may continue only
			// if that UI is closeUi. For example, the last popup closing and passing itself
			// proceeds; a null closeUi with a UI still listed does not.
			if (activatedManageUICount > 1)
			{
				m_tempLayerUiList.Clear();
				return false;
			}
			else if (m_tempLayerUiList.Count > 0)
			{
				if (closeUi == null)
				{
					m_tempLayerUiList.Clear();
					return false;
				}

				if (m_tempLayerUiList.Contains(closeUi) == false)
				{
					m_tempLayerUiList.Clear();
					return false;
				}

				m_tempLayerUiList.Clear();
			}

			return true;
		}

		/// <summary>
		/// BattleInfo must already hold the battle data, because its resource name picks the scene
		/// to load after this village is destroyed.
		/// </summary>
		private void LoadBattleScene()
		{
			DestroyVillageScene();
			Singleton<LoadingManager>.Instance.StartBattleSceneLoading(Singleton<BattleInfo>.Instance.GetDungeonResourceName());
		}
		
		private void DestroyVillageScene()
		{
			// Stops the town hall gold collector and the repeating alarm refresh before the object
			// is destroyed. RefreshAlarmMarkUIs therefore no longer runs once the scene is gone.
			Singleton<VillageInfoManager>.Instance.TownHallInfo.StopTownHallGoldCollertor();

			CancelInvoke("RefreshAlarmMarkUIs");
			m_buildingAlarmMarkDictionary.Clear();
			Destroy(gameObject);
		}

		// 방문유저 마을 인터페이스 정보 갱신
		private void StartLoadingVisitPlayerVillage()
		{
			// Switches the UI into visiting mode and shows the visited player's heroes.
			// RefreshAlarmMarkUIs runs at once and, because IsVisiting forces every result to
			// false, it removes all shown alarm marks.
			m_sceneUI.ChangeVillageUiMode(true, m_villageObjectManager.GetVillageObjectList());
			m_patrolManager.SetupVillageHeros(Singleton<VisitPlayerInfo>.Instance);
			m_villageCamera.ResetToOriginData();
			
			Singleton<ScreenFader>.Instance.FadeIn(0.5f);

			RefreshAlarmMarkUIs();
		}

		// 내 마을로 돌아오기 인터페이스 정보 갱신
		private void StartLoadingComeBackHome()
		{
			// Restores own-village mode. The alarm refresh is deferred to the end of the frame
			// through a coroutine instead of running immediately.
			m_sceneUI.ChangeVillageUiMode(false, m_villageObjectManager.GetVillageObjectList());
			m_patrolManager.SetupVillageHeros(Singleton<GameCharacterManager>.Instance);
			m_villageCamera.ResetToOriginData();

			Singleton<ScreenFader>.Instance.FadeIn(0.5f);

			StartCoroutine(CoroutineUtil.AfterEndOfFrame(RefreshAlarmMarkUIs));
		}

		private bool BuildingUnlockVillageJobProcess()
		{
			// Pops one newly opened building per chain run, so several unlocks are shown one per
			// pass as each notice closes.
			if (Singleton<VillageInfoManager>.IsApplicationIsQuitting || Singleton<VillageInfoManager>.Instance.IsExistNewOpenBuilding == false) return false;


			BuildingID buildingID = Singleton<VillageInfoManager>.Instance.PopNewOpenBuildingID();

			if (buildingID == BuildingID.None) return false;

			VillageBuildingUnlockNoticeUI ui = UIManager.Instance.LoadUI<VillageBuildingUnlockNoticeUI>();
			if (ui == null) return false;

			ui.SetupUI(buildingID, OnClosedBuildingUnlockNoticeUI);

			return true;
		}

		/// <summary>
		/// After the unlock notice closes, a HUD open mark is placed over that building if both the
		/// UI and the building object are found.
		/// </summary>
		private void OnClosedBuildingUnlockNoticeUI(BuildingID buildingID)
		{
			if (buildingID != BuildingID.None)
			{
				VillageBuildingOpenMarkUI ui = UIManager.Instance.LoadUIOnHudLayer<VillageBuildingOpenMarkUI>();
				if (ui != null)
				{
					VillageObjectComponent villageObject = m_villageObjectManager.GetVillageObject(buildingID);
					if (villageObject != null)
					{
						ui.SetupUI(villageObject);
					}
				}
			}
		}

		//쌓여있는 시나리오(튜토리얼 진행 시나리오) 실행
		private bool ScenarioVillageJobProcess()
		{
			// Tries the enter-village scenario only once until m_isFirstTryScenarioStart is reset.
			// That happens at the end of Start and in OnEventSetCurrentScenarioData.
			if (Singleton<ScenarioManager>.IsApplicationIsQuitting) return false;


			if (!m_isFirstTryScenarioStart)
			{
				m_isFirstTryScenarioStart = true;
				if (Singleton<ScenarioManager>.Instance.TryStartCurrentScenario(ScenarioBeginConditionID.BeginConditionEnterVillage, DungeonID.None, 0))
				{
					return true;
				}
			}

			return false;
		}
		
		//쌓여있는 ContentTutorial(랜덤 시나리오, 레벨업, 던전 튜토리얼)실행
		private bool ContentTutorialVillageJobProcess()
		{
			if (Singleton<ScenarioManager>.IsApplicationIsQuitting) return false;


			// Takes one reserved content tutorial per run. Returning true stops the chain until
			// the tutorial ends and OnEventEndContentTutorial runs it again.
			ContentTutorialID contentTutorialID = Singleton<ScenarioManager>.Instance.DequeueReservedVillageContentTutorial();
			if (contentTutorialID != ContentTutorialID.None)
			{
				if (Singleton<ScenarioManager>.Instance.TryStartContentTutorial(contentTutorialID))
				{
					return true;
				}
			}

			return false;
		}
		
		private bool LoginRewardUiVillageJobProcess()
		{
			// Runs on every pass before the reward check, whatever the outcome of this method.
			InvokeOpenStoveAndNaverPopup();

			if (Singleton<PlayerInfo>.Instance.IsRecvableAttendanceReward &&
				!Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
			{
				LoginRewardUI loginRewardUi = UIManager.Instance.LoadUI<LoginRewardUI>();
				// The reward is confirmed even if the UI failed to load. The return value reports
				// only whether the UI loaded.
				Singleton<PlayerInfo>.Instance.ConfirmLoginReward();

				if (loginRewardUi != null)
				{
					loginRewardUi.SetUp(true);
				}

				return loginRewardUi != null;
			}
			return false;
		}

		private bool NewUserLoginRewardUiVillageJobProcess()
		{

			// Needs both the new-user attendance feature and a claimable reward, and is skipped
			// during the basic tutorial. The reward is confirmed before checking whether the UI
			// loaded.
			if (Singleton<PlayerInfo>.Instance.IsUseNewUserAttendance &&
				Singleton<PlayerInfo>.Instance.IsRecvableNewUserAttendanceReward &&
				!Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
			{
				LoginRewardNewUI loginRewardNewUi = UIManager.Instance.LoadUI<LoginRewardNewUI>();
				Singleton<PlayerInfo>.Instance.ConfirmNewLoginReward();

				if (loginRewardNewUi != null)
				{
					loginRewardNewUi.SetUp(true);
				}

				return loginRewardNewUi != null;
			}
			return false;
		}

		private void InvokeOpenStoveAndNaverPopup()
		{
			// Does nothing in the editor. Elsewhere the static flag is set the first time the
			// tutorial condition passes, so the check never repeats in that run.
			if (Application.isEditor)
			{
				return;
			}

			//튜토리얼 상황이 아니고 스토브 공지 팝업을 한번도 띄운 적이 없다면
			if (!Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial && !s_isOpenStovePupupNotice)
			{
				s_isOpenStovePupupNotice = true;

				if (Singleton<PlayerInfo>.Instance.CommunityType == (int)CommunityType.Magellan)
				{
					// Magellan Community는 자체 서버에서 공지 띄워줌
				}
			}
		}

		//아레나 팝업 UI open(job process)
		private bool ArenaRewardUIVillageJobProcess()
		{
			// Opens the arena reward popup with ArenaRewardInfo. It returns true only if the UI
			// loaded.
			if (Singleton<ArenaInfoManager>.Instance.IsRecvArenaReward)
			{
				ArenaCompleteRewardUI arenaCompleteRewardUI = UIManager.Instance.LoadUI<ArenaCompleteRewardUI>();

				if (arenaCompleteRewardUI != null)
				{
					arenaCompleteRewardUI.Setup(Singleton<ArenaInfoManager>.Instance.ArenaRewardInfo);
				}

				return arenaCompleteRewardUI != null;
			}

			return false;
		}
		
		//길드던전 팝업 UI open(job process)
		private bool GuildDungeonWeeklyResultJobProcess()
		{
			// A non-null weekly result means there is a guild dungeon result to show. The chain
			// stops only if the UI actually loaded.
			if (Singleton<GuildManager>.Instance.GuildDungeonWeeklyResultInfo != null)
			{
				GuildDungeonCompleteRewardUI ui = UIManager.Instance.LoadUI<GuildDungeonCompleteRewardUI>();
				if (ui != null)
				{
					ui.SetupUI(Singleton<GuildManager>.Instance.GuildDungeonWeeklyResultInfo);
					return true;
				}
			}
			return false;
		}

		//스타터 패키지 팝업 UI open(job process)
		private bool StarterPackPopupUIVillageJobProcess()
		{
            // Skipped during the basic tutorial. The chain stops when GameEventManager reports
            // that the starter pack request started.
            if (!Singleton<GameEventManager>.Instance.AlreadyNoticeStarterPack && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                return Singleton<GameEventManager>.Instance.ReqOpenStarterPack();
            }

		    return false;
		}

		//레전드 패키지 팝업 UI open(job process)
		private bool LegendPackPopupUIVillageJobProcess()
		{
            // This and the following pack checks share one shape: the event shop must need a
            // notice for that package, the basic tutorial must not be running, and the request's
            // result decides whether the chain stops.
            if (Singleton<GameEventManager>.Instance.NeedNoticeEventShopPopup(ShopEventDataID.LegendMoonStonePackage) && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                return Singleton<GameEventManager>.Instance.ReqOpenLegendMoonStonePack();
            }

		    return false;

		}

        //장비 패키지 팝업 UI open(job process)
        private bool EquipPackPopupUIVillageJobProcess()
        {
            if (Singleton<GameEventManager>.Instance.NeedNoticeEventShopPopup(ShopEventDataID.EquipmentPackage) && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                return Singleton<GameEventManager>.Instance.ReqOpenEquipPack();
            }

            return false;

        }

        //기술 패키지 팝업 UI open(job process)
        private bool SkegonPackPopupUIVillageJobProcess()
        {
            if (Singleton<GameEventManager>.Instance.NeedNoticeEventShopPopup(ShopEventDataID.SkillPackage) && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                return Singleton<GameEventManager>.Instance.ReqOpenSkegonPack();
            }

            return false;

        }

        //스페셜 패키지 1 팝업 UI open(job process)
        private bool SpecialPack01PopupUIVillageJobProcess()
        {
            if (Singleton<GameEventManager>.Instance.NeedNoticeEventShopPopup(ShopEventDataID.SpecialPackage1) && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {

                return Singleton<GameEventManager>.Instance.ReqOpenSpecialPack01();
            }

            return false;

        }

        //스페셜 패키지 2 팝업 UI open(job process)
        private bool SpecialPack02PopupUIVillageJobProcess()
        {
            if (Singleton<GameEventManager>.Instance.NeedNoticeEventShopPopup(ShopEventDataID.SpecialPackage2) && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                return Singleton<GameEventManager>.Instance.ReqOpenSpecialPack02();
            }

            return false;

        }

        //5성 패키지 팝업 UI open(job process)
        private bool FiveStarPackPopupUIVillageGobProcess()
        {
            if (Singleton<GameEventManager>.Instance.NeedNoticeEventShopPopup(ShopEventDataID.FiveStarPackage) && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                return Singleton<GameEventManager>.Instance.ReqOpenFiveStartPack();
            }

            return false;

        }

        //성장 패키지 팝업 UI open(job process)
        private bool GrowthPackPopupUIVillageGobProcess()
        {
            if (Singleton<GameEventManager>.Instance.NeedNoticeEventShopPopup(ShopEventDataID.GrowthPackage) && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                return Singleton<GameEventManager>.Instance.ReqOpenGrowthPack();
            }

            return false;

        }

        //루비*골드 팝업 UI open(job process)
        private bool RubyGoldPackPopupUIVillageGobProcess()
        {
            if (Singleton<GameEventManager>.Instance.NeedNoticeEventShopPopup(ShopEventDataID.RubyGoldPackage) && !Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                return Singleton<GameEventManager>.Instance.ReqRubyGoldPack();
            }

            return false;

        }

        //새로운 챕터가 열려있으면 팝업 UI (Job Process)
        private bool OpenNewScenarioWorldJobProcess()
		{
			// Last in the chain. It returns whatever the scenario world check reports about a
			// newly opened chapter.
			if (Singleton<WorldInfoManager>.IsApplicationIsQuitting)
			{
				return false;
			}

			return Singleton<WorldInfoManager>.Instance.ScenarioWorld.CheckOpenNewScenarioWorld();
        }

        //빌리지 건물에 알람마크 띄워줌.
        private void RefreshAlarmMarkUIs()
		{
			// Called every 3 seconds by InvokeRepeating from Start, and once after each visit or
			// return home. Only these four buildings have alarm marks.
			RefreshBuildingAlarmMarkUI(BuildingID.VillageTrainingSchool);
			RefreshBuildingAlarmMarkUI(BuildingID.VillageWishSpring);
			RefreshBuildingAlarmMarkUI(BuildingID.VillageGoldenCart);
			RefreshBuildingAlarmMarkUI(BuildingID.VillageArena);
		}

		/// <summary>
		/// A building that is not open returns early without unloading, so any existing mark for it
		/// stays in place.
		/// </summary>
		public void RefreshBuildingAlarmMarkUI(BuildingID buildingID)
		{
			//건물이 열려있지 않으면 알람X
			if (Singleton<VillageInfoManager>.Instance.IsBuildingOpen(buildingID) == false)
			{
				return;
			}

			bool result = false;
			switch (buildingID)
			{
				//훈련소(스킬포인트, 훈련시간 관련 알람)
				case BuildingID.VillageTrainingSchool:
					result = Singleton<TrainingCenterManager>.Instance.HaveMaxExpSlot();
					break;
				//우물(무료 뽑기 알람)
				case BuildingID.VillageWishSpring:
					result = Singleton<WishSpringManager>.Instance.HaveFreeWish();
					break;
				//상인(재고파악 알람)
				case BuildingID.VillageGoldenCart:
					result = Singleton<GoldenCartManager>.Instance.IsGoldenCartRefresh();
					break;
				case BuildingID.VillageArena:
					result = Singleton<ArenaInfoManager>.Instance.IsNewArenaDefenceNotice();
					break;
				default:
					//노티 타입에 정의되지 않는다면 리턴.
					return;
			}

			// While visiting another village every result becomes false, which removes marks that
			// were showing.
			if (Singleton<VisitPlayerInfo>.Instance.IsVisiting)
			{
				result = false;
			}

			if (result)
			{
				LoadVillageBuildingAlrmMarkUI(buildingID);
			}
			else
			{
				UnLoadVillageBuildingAlrmMarkUI(buildingID);
			}
		}

		private void LoadVillageBuildingAlrmMarkUI(BuildingID buildingID)
		{
			//중복로드는 무시함.
			if (m_buildingAlarmMarkDictionary.ContainsKey(buildingID))
			{
				return;
			}

			VillageBuildingAlarmMarkUI ui = UIManager.Instance.LoadUIOnHudLayer<VillageBuildingAlarmMarkUI>();
			if (ui == null)
			{
				return;
			}

			// The mark is kept in the dictionary even if the building object is not found and
			// SetupUI is skipped.
			VillageObjectComponent villageObject = m_villageObjectManager.GetVillageObject(buildingID);
			if (villageObject != null)
			{
				ui.SetupUI(villageObject);
			}

			if (m_buildingAlarmMarkDictionary.ContainsKey(buildingID))
				return;

			m_buildingAlarmMarkDictionary.Add(buildingID, ui);
		}

		private void UnLoadVillageBuildingAlrmMarkUI(BuildingID buildingID)
		{
			VillageBuildingAlarmMarkUI ui;
			// Destroys and forgets the mark if one is present. An absent entry is a no-op.
			if (m_buildingAlarmMarkDictionary.TryGetValue(buildingID, out ui))
			{
				ui.DestroyUI();
				m_buildingAlarmMarkDictionary.Remove(buildingID);
			}
		}

	#region MonoBehaviour
		private void OnEnable()
		{
			// Subscriptions follow enable and disable, so handlers stay attached only while this
			// component is enabled.
			OnEnableNetEventAction();
			OnChainEventActions();
		}

		private void OnDisable()
		{
			OnDisableNetEventAction();
			OnUnchainEventActions();
		}

		private IEnumerator Start()
		{
			// The village camera stays off until loading is fully complete near the end of this
			// coroutine.
			m_villageCamera.TargetCamera.enabled = false;

			var profileStart = DAProfiler.GetCurrentTime();

		    LoadingProgressShareUpdater progressUpdater = new LoadingProgressShareUpdater(this);
            // The extra loading progress is weighted 0.9 for preloading and 0.1 for scene UI
            // setup. For example, preload at 0.5 with UI pending reports 0.45.
            progressUpdater.Add("Preload", 0.9f);
            progressUpdater.Add("SceneUI", 0.1f);
            progressUpdater.Start((rate) => {
                Singleton<LoadingManager>.Instance.UpdateLoadExtraPrograssRate(rate);
            });
            yield return null;

			// Battle info is cleared and reset to the scenario deck on each village entry.
			Singleton<BattleInfo>.Instance.Clear();
			Singleton<BattleInfo>.Instance.SelectCharacterDeck(DeckType.Scenario);
            yield return null;

            ResourceManager preloadLoader = Singleton<ResourceManager>.Instance;
			preloadLoader.PreparePreLoading();
			// Preloading runs as a separate coroutine. The update hook copies its rate into the
			// Preload share while the steps below wait.
			StartCoroutine(preloadLoader.StartPreloadForVillageScene());
		    progressUpdater.OnActionUpdate += () => {
				progressUpdater.Set("Preload", preloadLoader.PreloadForVillageSceneRate());
			};

            // Waits for level loading to finish before the world canvas is enabled on the village
            // camera.
            while (Singleton<LoadingManager>.Instance.IsFinishLoadLevel == false)
			{
				//로딩(redColor화면) 종료까지 기다림.
				yield return null;
			}

			//vill로딩되고 난 후, ui코드 진행.
			UIManager.Instance.EnableWorldCanvas(m_villageCamera.TargetCamera);
			yield return null;

			//시나리오 & 콘텐츠 튜토리얼의 초기화가 끝날 때까지 기다림.
			while (ScenarioManager.IsInitialized == false)
			{
				yield return null;
			}

			// Scene UI setup must finish before the village objects are initialized; SceneUI then
			// counts as complete.
			m_sceneUI = UIManager.Instance.GetSceneUI(SceneName.VillageScene) as VillageSceneUI;
		    yield return StartCoroutine(m_sceneUI.SetupScene(this));
			progressUpdater.Set("SceneUI", 1f);

			// 프리로딩 완료 대기. 프리로딩 완료 될 때에만 로딩 연출도 완료될 수 있도록 보장.
			while (preloadLoader.IsCompletePreloadForVillageScene() == false)
			{
				yield return null;
			}

			progressUpdater.Clear();

			//마을 초기설정 작업 시작.
			m_villageObjectManager.Initialize(this);

			//마을 건물 초기 셋업 진행
			Singleton<VillageInfoManager>.Instance.TownHallInfo.RefreshTownHallGoldCollector();
			// The town hall collector is refreshed, then building UIs are set up and own heroes
			// spawned, before chat and the enter-village tutorial check.
			m_sceneUI.SetupVillageObjectUIs(m_villageObjectManager.GetVillageObjectList(), false, true);
			m_patrolManager.SetupVillageHeros(Singleton<GameCharacterManager>.Instance);

			//채팅 초기 설정 작업 시작
			if (Singleton<ChatManager>.Instance.IsInitialized == false)
			{
				Singleton<ChatManager>.Instance.Initialize();
			}

            Singleton<ChatManager>.Instance.CheckConnectAndReqServerList();

			//시나리오 매니저에게 마을에 진입했음을 알림
			Singleton<ScenarioManager>.Instance.CheckEnterVillageContentTutorial();

			// 내부 로딩 프로그레스 진행 완료됨 보고
			Singleton<LoadingManager>.Instance.UpdateLoadExtraPrograssRate(1f);

			// 로딩 페이드 인 끝날 때까지 대기
			while (Singleton<LoadingManager>.Instance.IsStateLoadingDone == false)
			{
				yield return null;
			}

			m_sceneUI.NotifyCompletedSceneOpen();
			
			// Input is created only here. Touches during loading go nowhere because
			// UpdateGameInput checks for null.
			m_inputManager = new InputManager(this, MaxVillageGameInputCount, m_villageCamera.TargetCamera);

			// Cleared again in OnDestroy, so the scenario manager holds the village object manager
			// only while this scene lives.
			Singleton<ScenarioManager>.Instance.SetVillageObjectManager(m_villageObjectManager);

			m_villageCamera.TargetCamera.enabled = true;

			// Loading is marked complete only after input and the camera are ready.
			Singleton<LoadingManager>.Instance.CompleteLoading();

			//예약된 씬 작업이 큐로 남아있으면 처리해줌.
			yield return new WaitForSeconds(0.5f);
			// After a half-second delay, reserved scene jobs are drained in queue order until the
			// queue returns null.
			var sceneJob = Singleton<ReserveSceneJob>.Instance.DequeueVillageSceneJob();
			while (sceneJob != null)
			{
				ExecuteSceneJob(sceneJob);
				sceneJob = Singleton<ReserveSceneJob>.Instance.DequeueVillageSceneJob();
			}
			
			// Resetting the flag lets this first chain pass try the enter-village scenario.
			m_isFirstTryScenarioStart = false;

			UpdateVillageJobProcess(null);

			// 빌리지 보상 등 알람 갱신 루틴
			InvokeRepeating("RefreshAlarmMarkUIs", 0f, 3.0f);

			//이벤트 목록 요청
			Singleton<GameEventManager>.Instance.ReqEventList();

			// From here on, closing UIs can trigger the job chain through LateUpdate.
			OnActionUpdateVillageJobProcess = UpdateVillageJobProcess;

            if (m_projectorCamera != null)
            {
                // The projector camera is active only with the high graphics option.
                m_projectorCamera.gameObject.SetActive(GlobalShaderParameter.IsHighGraphicOption);
            }

			// Reports the active scene name and this type's name to Firebase Analytics as the
			// current screen.
			FirebaseAnalytics.SetCurrentScreen(SceneManager.GetActiveScene().name, GetType().ToString());
		}
		
		//타이틀 씬으로 이동하거나 게임을 껐을 때 작동.
		private void OnDestroy()
		{
			// Cleared first, so a LateUpdate flag raised during teardown triggers no chain run.
			OnActionUpdateVillageJobProcess = null;
			
			if (m_inputManager != null)
			{
				m_inputManager.Clear();
				m_inputManager = null;
			}

			if (m_sceneUI != null)
			{
				m_sceneUI.CloseScene();
			}

			// The world canvas is disabled only if the UIManager instance still exists.
			if (UIManager.Instance != null)
			{
				UIManager.Instance.DisableWorldCanvas();
			}

			// Scene resources are released only when the resource manager is not quitting.
			if (Singleton<ResourceManager>.IsApplicationIsQuitting == false)
			{
				Singleton<ResourceManager>.Instance.ClearSceneResources();
			}

			if (Singleton<ScenarioManager>.IsApplicationIsQuitting == false)
			{
				Singleton<ScenarioManager>.Instance.SetVillageObjectManager(null);
			}
		}

		private void Update()
		{
			// Nothing is polled until Start has created the input manager.
			if (m_inputManager != null)
			{
				m_inputManager.Update();
			}
		}

		private void LateUpdate()
		{
			// The chain runs after all Update calls in the frame, so a UI that reported it will
			// close has finished closing before the open-UI check.
			if (m_reserveUpdateVillageJob)
			{
				if (OnActionUpdateVillageJobProcess != null)
				{
					OnActionUpdateVillageJobProcess(null);
				}

				m_reserveUpdateVillageJob = false;
			}
		}
	#endregion
	}
}
