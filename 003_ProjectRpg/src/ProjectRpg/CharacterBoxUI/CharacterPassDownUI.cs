using System;
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg.CharacterBoxUI
{
	#region (Class) CharacterPassDownUI - Field
	internal partial class CharacterPassDownUI : BaseUI, IBoxStateUI
	{
		#region SerializeField
		// 전수 대상 캐릭터 슬롯
		[SerializeField]
		private CharacterGrowthSlotUI m_targetSlotUI = null;
		// 전수 재료 캐릭터 슬롯
		[SerializeField]
		private CharacterGrowthSlotUI[] m_victimSlotUIs = null;
		// 캐릭터 정보 UI
		[SerializeField]
		private CharacterPassDownGrowthInfoUI m_growthInfoUI = null;
		// 가이드 문구 오브젝트
		[SerializeField]
		private GameObject m_guideDescObject = null;
		// 전수 버튼 오브젝트
		[SerializeField]
		private GameObject m_passDownButtonObject = null;
		// 소모 골드 텍스트
		[SerializeField]
		private Text m_costText = null;
		// 보유 골드를 충분히 보유했을 때 사용될 소모 골드 텍스트 색상
		[SerializeField]
		private Color m_costNormalColor;
		// 보유 골드가 부족했을 때 사용될 소모 골드 텍스트 색상
		[SerializeField]
		private Color m_costNotEnoughColor;
		#endregion
		#region 변수
		// 캐릭터 관리 Interface
		private IGameCharacterManager m_characterManager = null;
		// 캐릭터 전수 Logic Controller
		private CharacterPassDown m_passDownController = null;
		// 캐릭터 성장 방향성 Effect UI
		private CharacterGrowthDirectionEffectUI m_growthDirectionEffectUI = null;
		// 소모 비용
		private int m_cost = 0;
		#endregion
		#region 프로퍼티
		// ■ Box UI 열림 처리 가능 (Interface)
		public bool IsCanOpen
		{
			get
			{
				// Opening is refused until a controller has been supplied through SetupUI and only
				// while no pass-down request is waiting for a server response.
				return (m_passDownController != null) && m_passDownController.IsWaitResponse == false;
			}
		}
		// ■ Box UI 닫힘 처리 가능 (Interface)
		public bool IsCanClose
		{
			get
			{
				// With no controller nothing can be pending, so closing is always allowed;
				// otherwise closing waits until the server has answered.
				if (m_passDownController == null)
					return true;
				return m_passDownController.IsWaitResponse == false;
			}
		}
		// ★ 강화 대상 캐릭터 정보
		public GameCharacterInfo TargetCharacterInfo
		{
			get
			{
				if (m_passDownController == null)
					return null;
				return m_passDownController.TargetCharacterInfo;
			}
		}
		#endregion
		#region 이벤트
		// ★ 전수 대상 캐릭터 슬롯 해제 이벤트 (사용자)
		public event Action OnActionReleaseTargetSlot;
		#endregion
	}
	#endregion

	#region (Class) CharacterPassDownUI
	internal partial class CharacterPassDownUI : BaseUI, IBoxStateUI
	{
		#region Override Method (BaseUI)
		// ■ UI Prefab Instantiate 및 초기화 처리
		public override void Initialize()
		{
			base.Initialize();

			// 슬롯 UI가 캐릭터 정보 기록 상태를 벗어나기 전에 Ani 초기화
			m_targetSlotUI.Initialize();
			// Every victim slot gets the same initialisation as the target slot, so the serialized
			// array must hold no null entries.
			for (int i = 0; i < m_victimSlotUIs.Length; ++i)
			{
				m_victimSlotUIs[i].Initialize();
			}

			m_growthInfoUI.Initialize();
		}
		#endregion

		#region Method - Initialize
		// ★ UI 초기화 처리
		// - 부모 객체(CharacterBoxUI)로부터 UI/Logic 처리 Controller 정보를 읽어온다.
		public void SetupUI(IGameCharacterManager characterManager, CharacterPassDown passDownController,
			CharacterGrowthDirectionEffectUI growthDirectionEffectUI)
		{
			// 캐릭터 관리 Interface
			m_characterManager = characterManager;
			// 전수 Logic Controller
			m_passDownController = passDownController;
			// 성장 방향성 UI
			m_growthDirectionEffectUI = growthDirectionEffectUI;
		}
		#endregion

		#region Method - IBoxStateUI Interface
		// ★ IBoxStateUI Interface - 특정 상태 별 UI 활성화 명령 처리
		public void EnableStateUI(GameCharacterInfo characterInfo)
		{
			if (m_passDownController == null)
				return;

			SetActive(true);

			// 전수 슬롯 정보 초기화 (슬롯 정보 중 UI 를 초기화 하지 않는다)
			m_passDownController.Clear();

			// The controller is cleared first, so a target that fails to set leaves both the slot
			// and the growth info blank rather than showing a stale character.
			var result = TrySetTargetSlot(characterInfo);
			if (result != GameResultCode.Success)
			{
				m_targetSlotUI.ResetUI();
				m_growthInfoUI.ResetUI();
			}

			// 전수 슬롯 UI 초기화
			for (int i = 0; i < m_victimSlotUIs.Length; ++i)
			{
				// Victim slots are reset unconditionally because Clear above empties the
				// controller's victim list without touching their UI.
				m_victimSlotUIs[i].ResetUI();
			}

			// UI 정보 갱신
			RefreshGuideDescObject();
		}
		// ★ IBoxStateUI Interface - 특정 상태 별 UI 비활성화 명령 처리
		public void DisableStateUI()
		{
			if (m_passDownController == null)
			{
				SetActive(false);

				return;
			}

			// 기존 선택 대상 캐릭터 슬롯 선택 해제 (슬롯 정보 초기화 포함)
			TryReleaseTargetSlot(false);

			SetActive(false);
		}
		// ★ IBoxStateUI Interface - 특정 대상이 전수 타겟 캐릭터로 선택된 상황인지 검사
		public bool IsPassDownTarget(GameCharacterInfo characterInfo)
		{
			// NOTE. 캐릭터 전수는 강화 탭이 선택되었을 때 호출되므로 별도의 UI 인터럽트 처리는 필요없다.
			if (characterInfo == null || m_passDownController.IsEmptyTargetSlot == true)
				return false;
			
			// Matching is by UID only, so another copy of the same character with a different UID
			// is not treated as the target.
			return m_passDownController.TargetUID == characterInfo.UID;
		}
		#endregion
		#region Method - Event 탭메뉴 item/buff 액션 전용
		// ★ Event - 효과 덮힘 (CharacterBoxType.CardBuff 일 때만 호출됨)
		public void OnEventEffectCover()
		{
			/** No Operation */
		}
		#endregion

		#region Method - Event 탭메뉴 강화/전수 액션 전용
		// ★ Event - 캐릭터 선택
		// - 전수 대상 슬롯에 설정된 캐릭터를 다시 선택하면 대상 슬롯을 해제한다
		// - 전수 재료 슬롯에 설정된 캐릭터를 다시 선택하면 재료 슬롯을 해제한다
		// - 전수 대상 슬롯이 비어있으면 대상 슬롯에 설정한다 (최대 레벨이면 경고 문구)
		// - 그 외에는 재료 슬롯에 설정하며, 실패하면 (대표 캐릭터, 잠금, 덱 편성, 슬롯 가득 참) 안내 문구를 출력한다
		public void OnEventCharacterSelected(GameCharacterInfo characterInfo)
		{
			// 기존 전수 대상 슬롯에 설정된 캐릭터와 선택 캐릭터가 같은 경우, 대상 슬롯 해제 처리
			if (m_passDownController.TargetUID == characterInfo.UID)
			{
				// Order matters: the target UID is checked before the victim list, so tapping the
				// current target always deselects it and never adds it as a material.
				TryReleaseTargetSlot(true);
			}
			// 기존 전수 재료 슬롯에 설정된 캐릭터와 선택 캐릭터가 같은 경우, 재료 슬롯 해제 처리
			else if (m_passDownController.IsVictimContain(characterInfo.UID) == true)
			{
				TryReleaseVictimSlot(characterInfo.UID);
			}
			// 전수 대상 슬롯이 비어있는 경우
			else if (m_passDownController.IsEmptyTargetSlot == true)
			{
				// 전수 대상 슬롯에 설정
				var resultCode = TrySetTargetSlot(characterInfo);
				if (resultCode != GameResultCode.Success)
				{
					// On failure the slot keeps whatever it held and no dialog is shown; the
					// controller's result code is simply dropped.
					return;
				}

				// 전수 대상 캐릭터의 레벨이 최대 레벨일 경우 경고 문구
				if (characterInfo.IsMaxLevel == true)
				{
					// The character stays set as target while the warning is open; only the
					// dialog's close callback releases it again, with the release event raised.
					UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupChaLearnMaxLevel), null, () =>
					{
						TryReleaseTargetSlot(true);
					});
				}
			}
			// 전수 재료 슬롯을 사용자가 선택한 경우
			else
			{
				// 전수 재료 슬롯에 설정
				var resultCode = TrySetVictimSlot(characterInfo);
				// 전수 재료 선택이 불가능한 경우, 안내 문구 출력
				switch (resultCode)
				{
					// Result codes not listed here, including Success, show no dialog.
					case GameResultCode.RepresentativeCharacter:
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupStrengthenRepresentative), null);
						break;
					case GameResultCode.LockCharacter:
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupStrengthenLock), null);
						break;
					case GameResultCode.ExistInDeck:
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupStrengthenDefense), null);
						break;
					case GameResultCode.Full:
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupChaMaterialFull), null);
						break;
				}
			}
		}
		// ★ Event - 전수 요청에 대한 서버 응답 처리
		public void OnResultPassDown(PacketResultCode result, long targetUID)
		{
			if (result == PacketResultCode.SUCCEED)
			{
				// The refreshed info is read before the slot is released so the target slot can be
				// filled again with the post-growth values.
				var strengthenedInfo = m_characterManager.GetCharacterInfo(targetUID);

				// 전수 슬롯 비우기
				TryReleaseTargetSlot(false);

				// 전수 성공 결과 슬롯에 보여주기
				TrySetTargetSlot(strengthenedInfo);
			}
		}
		// ★ Event - 전수 버튼 터치
		public void OnClickPassDownButton()
		{
			// 서버 Req/Response 대기 상황이거나 사용자 확인 필요 상황일 때에는 처리할 수 없도록 예외 처리
			if(Singleton<GameRequest>.Instance.IsWait == true || UIManager.Instance.GetOpenedUI<SystemDialog>(UILayer.RuntimeLayer, false) != null)
				return;

			// The check chain always starts in the full mode; the skill-only mode is entered only
			// from the max-level dialog's confirm callback.
			TryReqPassDownWithCheckOnlySkillLevel(false);
		}
		#endregion
	}
	#endregion

	#region (Class) CharacterPassDownUI - Message, Event
	internal partial class CharacterPassDownUI : BaseUI, IBoxStateUI
	{
		#region Method - UI Event
		// ■ UI 닫힘 시점에 호출됨
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			// DisableStateUI must run while the controller reference is still set, because the
			// references are cleared at the end of this method.
			DisableStateUI();

			// 슬롯 UI가 캐릭터 정보 기록 상태를 벗어나기 전에 Ani 초기화
			m_targetSlotUI.CloseUI();
			for (int i = 0; i < m_victimSlotUIs.Length; ++i)
			{
				m_victimSlotUIs[i].CloseUI();
			}

			m_growthInfoUI.CloseUI();

			// 캐릭터 관리 Interface
			m_characterManager = null;
			// 전수 Logic Controller
			m_passDownController = null;
			// 성장 방향성 UI
			m_growthDirectionEffectUI = null;
		}
		// ■ Event 연결
		protected override void OnChainActions()
		{
			base.OnChainActions();

			// 전수 슬롯을 Touch 했을 때 호출되는 Event
			m_targetSlotUI.OnActionClickSlot += OnClickTargetSlot;

			// 전수 재료슬롯을 Touch 했을 때 호출되는 Event
			for (int i = 0; i < m_victimSlotUIs.Length; ++i)
			{
				m_victimSlotUIs[i].OnActionClickSlot += OnClickVictimSlot;
			}
		}
		// ■ Event 연결해제
		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			// 전수 슬롯을 Touch 했을 때 호출되는 Event
			m_targetSlotUI.OnActionClickSlot -= OnClickTargetSlot;

			// 전수 재료슬롯을 Touch 했을 때 호출되는 Event
			for (int i = 0; i < m_victimSlotUIs.Length; ++i)
			{
				m_victimSlotUIs[i].OnActionClickSlot -= OnClickVictimSlot;
			}
		}
		#endregion
		#region Method - Event 컨트롤 처리 전용
		// ◇ Event - 전수 대상 슬롯 터치
		private void OnClickTargetSlot(long uid)
		{
			// A UID of zero or below means the slot is empty, so touching an empty slot does
			// nothing.
			if (uid <= 0L)
				return;

			// 기존 슬롯 선택 해제
			TryReleaseTargetSlot(true);
		}
		// ◇ Event - 전수 재료 슬롯 터치
		private void OnClickVictimSlot(long uid)
		{
			if (uid <= 0L)
				return;

			// 기존에 선택된 재료 슬롯을 다시 선택한 경우
			TryReleaseVictimSlot(uid);
		}
		#endregion

		#region Method - 컨트롤 처리
		// ◇ 전수 대상 캐릭터 슬롯 설정
		private GameResultCode TrySetTargetSlot(GameCharacterInfo characterInfo)
		{
			if(characterInfo == null)
			{
				// A null target still refreshes the cost so the displayed gold matches the
				// controller's current state.
				RefreshCostText();

				return GameResultCode.Fail;
			}

			var result = m_passDownController.TrySetTargetSlot(characterInfo.UID);
			if(result == GameResultCode.Success)
			{
				// 전수 재료 슬롯 UI 초기화 (성공했을 때에만 슬롯 정보를 초기화 하도록 한다)
				for(int i = 0; i < m_victimSlotUIs.Length; ++i)
				{
					// Victim slot UI is cleared only when the controller accepted the new target;
					// a rejected target leaves the existing materials displayed.
					m_victimSlotUIs[i].ResetUI();
				}

				// 전수 대상 캐릭터 변경
				var characterData = Singleton<GameData>.Instance.GetCharacterData(characterInfo.CharacterID);
				m_targetSlotUI.SetCharacterInfo(characterData, characterInfo.UID, characterInfo
					.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken);

				// 캐릭터 정보 UI 변경
				m_growthInfoUI.SetTargetInfo(characterInfo);
			}

			// 전수 버튼 처리
			{
				// The button follows the controller's slot state rather than the result, so a
				// failed set keeps it visible if an earlier target is still held.
				m_passDownButtonObject.SetActive(!m_passDownController.IsEmptyTargetSlot);
			}

			// 비용 처리
			RefreshCostText();

			return result;
		}
		// ◇ 전수 대상 캐릭터 슬롯 해제
		// isActionInvoke = (true)ActionInvoke, (false)Not ActionInvoke
		private void TryReleaseTargetSlot(bool isActionInvoke)
		{
			// 대상 슬롯 UId 제거
			if (m_passDownController.TrySetClearTargetSlot() == GameResultCode.Success)
			{
				// 전수 대상 슬롯 UI 초기화
				m_targetSlotUI.ResetUI();
				// 캐릭터 정보 UI 초기화
				m_growthInfoUI.ResetUI();
				// 전수 버튼 처리
				{
					m_passDownButtonObject.SetActive(false);
				}

				// 전수 슬롯 목록 UI 초기화 (슬롯 정보 중 UI 를 초기화 하지 않는다)
				for (int i = 0; i < m_victimSlotUIs.Length; ++i)
				{
					m_victimSlotUIs[i].ResetUI();
				}

				// 대상 캐릭터가 없어졌으므로 기본 가이드 문구 안내
				RefreshGuideDescObject();

				// 비용 처리
				RefreshCostText();

				// Action 호출
				if (isActionInvoke == true && OnActionReleaseTargetSlot != null)
				{
					// Subscribers are notified only after the controller confirmed the release and
					// every piece of UI has been reset.
					OnActionReleaseTargetSlot();
				}
			}
		}
		// ◇ 전수 재료 슬롯에 캐릭터 설정
		private GameResultCode TrySetVictimSlot(GameCharacterInfo characterInfo)
		{
			// 전수 재료 슬롯 설정
			int victimSlotIndex;
			// The controller chooses the slot index; it is used to index m_victimSlotUIs directly,
			// so the controller's slot count must not exceed that array's length.
			var result = m_passDownController.TrySetVictimSlot(characterInfo.UID, out victimSlotIndex);
			// 설정 성공
			if (result == GameResultCode.Success)
			{
				// 전수 재료 정보 변경
				var characterData = Singleton<GameData>.Instance.GetCharacterData(characterInfo.CharacterID);
				m_victimSlotUIs[victimSlotIndex].SetCharacterInfo(characterData, characterInfo.UID, characterInfo
					.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken);
				
				// 현재 전수 설정 상태를 예측한 후 산출된 정보를 출력
				int retExp, prevLevelRetExp;
				// The prediction is recalculated over all current materials after each change, not
				// adjusted incrementally.
				m_passDownController.CalculateResult(out retExp, out prevLevelRetExp);
				m_growthInfoUI.SetNextLevelExp(retExp, prevLevelRetExp);

				// 재료가 있다면 안내 문구가 더 이상 출력되지 않도록 업데이트
				RefreshGuideDescObject();

				// 비용 처리
				RefreshCostText();
			}

			return result;
		}
		// ◇ 전수 재료 슬롯 해제
		private void TryReleaseVictimSlot(long uid)
		{
			// 전수 재료 슬롯 해제
			int victimSlotIndex;
			var result = m_passDownController.TrySetClearVictimSlot(uid, out victimSlotIndex);
			// 해제 성공
			if (result == GameResultCode.Success)
			{
				// 전수 재료 정보 초기화
				m_victimSlotUIs[victimSlotIndex].ResetUI();

				// 현재 전수 설정 상태를 예측한 후 산출된 정보를 출력
				int retExp, prevLevelRetExp;
				m_passDownController.CalculateResult(out retExp, out prevLevelRetExp);
				m_growthInfoUI.SetNextLevelExp(retExp, prevLevelRetExp);

				// 재료가 없다면 안내 문구가 출력되도록 업데이트
				RefreshGuideDescObject();

				// 비용 처리
				RefreshCostText();
			}
		}
		// ◇ 전수 요청
		// isOnlySkillLevel	- 레벨을 더 이상 올릴 수 없어서 스킬만 올리기 확인 창에서 진입되는 경우
		private void TryReqPassDownWithCheckOnlySkillLevel(bool isOnlySkillLevel = false)
		{
			// With no material selected the button press is ignored silently.
			if(m_passDownController.IsExistVictim == false)
			{
				return;
			}

			// 최대 레벨이고 스킬 레벨도 모두 최대이면 종료
			if(m_passDownController.TargetCharacterInfo.IsMaxLevel == true &&
				m_passDownController.TargetCharacterInfo.IsMaxAllSkillLevel() == true)
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance
					.GetString(StringID.UiAlertPopupChaLearnMaxLevelSkill));
			}
			// 레벨 또는 스킬 레벨 중 올릴 수 있는 것이 하나라도 있으면
			else
			{
				// 레벨을 올릴 수 없으면 스킬 레벨만 올릴 수 있는지 체크
				if(isOnlySkillLevel == false && m_passDownController.TargetCharacterInfo.IsMaxLevel == true)
				{
					// Confirming re-enters this method in skill-only mode, which skips this branch
					// and goes on to the material checks.
					UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance
						.GetString(StringID.UiAlertPopupChaLearnMaxLevel), () =>
						{
							TryReqPassDownWithCheckOnlySkillLevel(true);
						});
				}
				else if(isOnlySkillLevel == true && m_passDownController.IsVictimForOnlySkillLevelUp() == false)
				{
					UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance
						.GetString(StringID.UiAlertPopupChaLearnImpossible));
				}
				// 레벨업과 스킬 레벨 둘 다 될 때와 스킬 레벨만 될 때에는
				// 스킬 재료 개수를 보고 추가 확인 체크
				else
				{
					// Each of the following steps chains to the next through a dialog confirm
					// callback, so the request is sent only after every warning has been accepted.
					TryReqPassDownWithCheckSkillLevelUpMaterialCount();
				}
			}
		}
		// ◇ 전수 요청 - 스킬 레벨 업 개수 횟수 체크
		private void TryReqPassDownWithCheckSkillLevelUpMaterialCount()
		{
			if (m_passDownController == null || m_growthDirectionEffectUI == null)
				return;
			
			// 스킬에 들어가는 일반 재료 개수
			var skillLevelUpMaterialCount = Singleton<GameCharacterManager>.Instance
				.GetSkillLevelUpMaterialCount(GameData.GetFamilyID(m_passDownController.TargetCharacterInfo.CharacterData),
				m_passDownController.GetVictimUids());

			// 전수 타겟 캐릭터의 스킬 레벨업까지 남은 횟수
			var remainMaterial = m_passDownController.TargetCharacterInfo.GetRemainSkillLevelCount();

			// 재료가 남은 횟수보다 많은 경우
			if (remainMaterial < skillLevelUpMaterialCount)
			{
				// 남은 횟수가 0인 경우
				if (remainMaterial == 0)
				{
					// Both warnings continue to the over-rank check on confirm; the only
					// difference is whether no skill growth remains at all.
					UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance
						.GetString(StringID.UiAlertPopupSkillOver), TryReqPassDownWithCheckExistOverRankVictim);
				}
				// 남은 횟수가 1 이상인 경우
				else
				{
					// 재료 수가 넘치지 않도록 맞추면 좋다는 경고문 출력
					UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance
						.GetString(StringID.UiAlertPopupSkillOverMaterial), TryReqPassDownWithCheckExistOverRankVictim);
				}
			}
			// 재료 개수에 문제가 없는 경우
			else
			{
				// 전수 타겟 캐릭터의 랭크보다 높은 캐릭터가 재료로 사용되는 경우 경고문 출력
				TryReqPassDownWithCheckExistOverRankVictim();
			}
		}
		// ◇ 전수 요청 - 오버 랭크 전수 체크
		private void TryReqPassDownWithCheckExistOverRankVictim()
		{
			if (m_passDownController == null || m_growthDirectionEffectUI == null)
				return;
			
			// 전수 타겟 캐릭터의 랭크보다 높은 캐릭터가 재료로 사용되는 경우 알림
			if (m_passDownController.IsExistOverRankVictim == true)
			{
				// The target's rank is formatted into the message, so the localized string must
				// contain a {0} placeholder.
				UIManager.Instance.OpenSystemDialog(String.Format(Singleton<GameData>.Instance
					.GetString(StringID.UiAlertPopupChaLearnSameRank), m_passDownController.TargetCharacterInfo.Rank), 
				ReqPassDown);
			}
			// 그 외에는 전수 확인
			else
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupChaLearn), 
				() => ReqPassDown());
			}
		}

		private void ReqPassDown()
		{
			// The checks repeat here because this runs from a dialog callback, by which time the
			// screen may have closed and dropped its references.
			if (m_passDownController == null || m_growthDirectionEffectUI == null)
				return;
			
			if(m_passDownController.TargetCharacterInfo == null || m_passDownController.TargetCharacterInfo.IsValid == false)
				return;

			// The pre-growth state is stored before the request so the direction effect can
			// compare it with the result the server returns.
			m_growthDirectionEffectUI.SetPrevCharacterInfo(m_passDownController.TargetCharacterInfo);
			m_passDownController.ReqPassDown();
		}
		#endregion

		#region Method - UI 갱신
		// ◇ 가이드 문구 텍스트 갱신
		private void RefreshGuideDescObject()
		{
			if (m_passDownController == null)
				return;
			
			m_guideDescObject.SetActive(!m_passDownController.IsExistVictim);
		}
		// ◇ 소모 비용 텍스트 갱신
		private void RefreshCostText()	
		{
			// During application shutdown the PlayerInfo singleton may already be gone, so the
			// cost display is not touched.
			if(Singleton<PlayerInfo>.IsApplicationIsQuitting == true)
				return;

			m_cost = m_passDownController.GetCost();

			// N0 adds thousands separators with no decimals, e.g. 12500 becomes "12,500" under an
			// English culture.
			m_costText.text = string.Format("{0:N0}", m_cost);
			// Equal gold counts as enough: a cost of 1000 with 1000 gold shows the normal colour.
			m_costText.color = Singleton<PlayerInfo>.Instance.Gold >= m_cost ? m_costNormalColor : m_costNotEnoughColor;
		}
		#endregion
	}
	#endregion
}
