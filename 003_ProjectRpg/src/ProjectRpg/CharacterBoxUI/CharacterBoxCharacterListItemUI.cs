/*
 * Drives one slot in the character box grid. It shows a character's info plus marks for lock,
 * representative, guild representative, new, selection, in-use and slot extension, and reports
 * clicks through OnActionClickSlot. OpenUI or OpenStorageUI binds the slot to a character manager
 * and a character and picks a display mode. Refresh then redraws everything, and RefreshByMode
 * decides which selection and in-use marks that mode shows. The character is held only through a
 * weak reference, so once it is gone or invalid the getters return 0 or None and Refresh resets
 * the slot.
 */
using System;
using UnityEngine;

namespace ProjectRpg.CharacterBoxUI
{
	public class CharacterBoxCharacterListItemUI : CharacterBaseSlotUI
	{
		/// <summary>
		/// InfoMode shows the plain select mark; TargetMode shows growth target and victim marks
		/// plus in-use; StorageMode shows the target mark plus in-use, and it alone gets a tooltip.
		/// </summary>
		public enum ModeType
		{
			InfoMode = 0,
			TargetMode = 1,
			StorageMode = 2,
		}

		#region Inspector Variables
		[SerializeField]
		private GameObject m_lockMark;
		[SerializeField]
		private GameObject m_representationMark;
		[SerializeField]
		private GameObject m_guildRepresentationMark;
		[SerializeField]
		private GameObject m_darkLayer;
		[SerializeField]
		private GameObject m_selectMark;
		[SerializeField]
		private GameObject m_selectTargetMark;
		[SerializeField]
		private GameObject m_selectVictimMark;
		[SerializeField]
		private GameObject m_inUseMark;
		[SerializeField]
		private GameObject m_newMark;
		[SerializeField]
		private GameObject m_slotExtendMark;
		[SerializeField]
		private GameObject m_tooltipObject;
		#endregion

		private IGameCharacterManager m_characterManager;

		private ModeType m_mode;

		/// <summary>
		/// The selection flags are kept apart from the marks so that RefreshByMode can show the
		/// right marks again after a mode change.
		/// </summary>
		private bool m_isSelectedSlot;
		private bool m_isSelectedTarget;
		private bool m_isSelectedVictim;

		/// <summary>
		/// In OpenUI it counts only the defence deck; in OpenStorageUI it also counts the battle
		/// deck and training slots.
		/// </summary>
		private bool m_isInUse;


		/// <summary>
		/// A weak reference, so the slot does not keep a character alive; if the character is
		/// collected, CharacterInfo becomes null.
		/// </summary>
		private readonly WeakReference<GameCharacterInfo> m_weakCharacterInfo = new WeakReference<GameCharacterInfo>(null);

		#region delegates/events
		public event Action<GameCharacterInfo, bool> OnActionClickSlot;
		#endregion


		/// <summary>
		/// Returns 0 for an empty or invalid character, as do Rank and Level.
		/// </summary>
		public long UID
		{
			get
			{
				if(CharacterInfo == null || CharacterInfo.IsValid == false) {
					return 0;
				}
				return CharacterInfo.UID;
			}
		}

		public int Rank
		{
			get
			{
				if (CharacterInfo == null || CharacterInfo.IsValid == false) {
					return 0;
				}
				return CharacterInfo.Rank;
			}
		}

		public int Level
		{
			get
			{
				if (CharacterInfo == null || CharacterInfo.IsValid == false) {
					return 0;
				}
				return CharacterInfo.Level;
			}
		}

		public ElementalType Elemental
		{
			get
			{
				if (CharacterInfo == null || CharacterInfo.IsValid == false) {
					return ElementalType.None;
				}

				return GameData.GetElementType(CharacterInfo.CharacterData);
			}
		}

		public GameCharacterInfo CharacterInfo
		{
			get
			{
				return m_weakCharacterInfo.Target;
			}
			private set
			{
				m_weakCharacterInfo.Target = value;
			}
		}

		public bool IsExtendSlot
		{
			get;
			private set;
		}

		/// <summary>
		/// Clears the manager and character, turns off every mark and clears the tooltip. m_mode,
		/// IsExtendSlot and m_isInUse keep their values.
		/// </summary>
		public override void ResetUI()
		{
			base.ResetUI();

			m_characterManager = null;
			CharacterInfo = null;

			m_isSelectedSlot = false;
			m_isSelectedTarget = false;
			m_isSelectedVictim = false;

			m_lockMark.SetActive(false);
			m_representationMark.SetActive(false);
			m_guildRepresentationMark.SetActive(false);
			m_darkLayer.SetActive(false);

			m_selectMark.SetActive(false);
			m_selectTargetMark.SetActive(false);
			m_selectVictimMark.SetActive(false);

			m_inUseMark.SetActive(false);
			m_newMark.SetActive(false);
			
			m_slotExtendMark.SetActive(false);
			TooltipUtil.SetTooltip(m_tooltipObject, null, 0, 0, 0, false, null);
		}

		public void OpenUI(IGameCharacterManager characterManager, GameCharacterInfo characterInfo, BoxState curBoxState, bool isExtendSlot)
		{
			m_characterManager = characterManager;
			CharacterInfo = characterInfo;
			IsExtendSlot =  isExtendSlot;

			// In-use here means only that the character is in the defence deck.
			m_isInUse = CharacterInfo != null && CharacterInfo.IsValid && m_characterManager.IsExistInDefenceDeck(CharacterInfo.UID);

			m_isSelectedSlot = false;
			m_isSelectedTarget = false;
			m_isSelectedVictim = false;

			SetModeType(curBoxState);
			Refresh();

			// Subscribers are cleared after the refresh, so any listener must subscribe after each
			// open.
			OnActionClickSlot = null;
		}

		public void OpenStorageUI(IGameCharacterManager characterManager, GameCharacterInfo characterInfo, bool isExtendSlot)
		{
			m_characterManager = characterManager;
			CharacterInfo = characterInfo;
			IsExtendSlot = isExtendSlot;

			if(CharacterInfo == null || characterInfo.IsValid == false) {
				m_isInUse = false;
			}
			else {
				m_isInUse = m_characterManager.IsExistInDefenceDeck(CharacterInfo.UID) ||
						  m_characterManager.IsExistInBattleDeck(characterInfo.UID) ||
						  Singleton<TrainingCenterManager>.Instance.IsContainTrainingSlot(characterInfo.UID);
			}

			m_isSelectedSlot = false;
			m_isSelectedTarget = false;
			m_isSelectedVictim = false;

			m_mode = ModeType.StorageMode;
			Refresh();

			OnActionClickSlot = null;
		}

		public void Refresh()
		{
			if (CharacterInfo == null)
			{
				ResetUI();
				// ResetUI turns the extend mark off, so it is shown again here from IsExtendSlot,
				// which ResetUI leaves unchanged.
				RefreshExtendSlot();
				return;
			}
			
			// The data is looked up by CharacterID; if it is missing, the method logs and returns,
			// and the marks keep their previous state.
			var CharacterData = Singleton<GameData>.Instance.GetCharacterData(CharacterInfo.CharacterID);

			if(CharacterData == null) {
				DalnoTix.LogError("not found character data : " + CharacterInfo.CharacterID);
				return;
			}

			SetCharacterInfo(CharacterData, CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel, CharacterInfo.IsAwaken);

			m_lockMark.SetActive(CharacterInfo.IsLock);
			m_representationMark.SetActive(m_characterManager.RepresentativeCharacterUID == CharacterInfo.UID);
			// The guild mark needs guild dungeon contents to be active as well as a matching UID.
			m_guildRepresentationMark.SetActive(ProjectRpg.GlobalVariable.ActiveGuildDungeonContents.IsActive && m_characterManager.GuildRepresentativeCharacterUID == CharacterInfo.UID);
			m_darkLayer.SetActive(false);
			m_newMark.SetActive(m_characterManager.IsNewCharacter(CharacterInfo.UID));

			RefreshByMode();

			if(m_mode == ModeType.StorageMode) {
				TooltipUtil.SetTooltip(m_tooltipObject, CharacterInfo.CharacterData, CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel, CharacterInfo.IsAwaken, CharacterInfo.GetCharacterEquipmentDatas());
			}
			else {
				TooltipUtil.SetTooltip(m_tooltipObject, null, 0, 0, 0, false, null);
			}
		}

		/// <summary>
		/// The flag is stored in every mode, but the select mark is touched only in info and
		/// storage modes.
		/// </summary>
		public void SelectSlot(bool isSelect)
		{
			m_isSelectedSlot = isSelect;
			if (m_mode == ModeType.InfoMode ||
				m_mode == ModeType.StorageMode) 
			{
				m_selectMark.SetActive(isSelect);
			}

			// Selecting a slot that shows the new mark asks the manager again, so the mark goes
			// away once the manager no longer reports the character as new.
			if (isSelect && m_newMark.activeSelf) {
				m_newMark.SetActive(m_characterManager.IsNewCharacter(CharacterInfo.UID));
			}
		}

		public void SelectedGrowthTarget(bool isSelect)
		{
			m_isSelectedTarget = isSelect;
			if (m_mode == ModeType.TargetMode) {
				m_selectTargetMark.SetActive(m_isSelectedTarget);
			}
		}

		public void SelectedGrowthVictim(bool isSelect)
		{
			m_isSelectedVictim = isSelect;
			if (m_mode == ModeType.TargetMode) {
				m_selectVictimMark.SetActive(m_isSelectedVictim);
			}
		}

		/// <summary>
		/// Shares m_isSelectedTarget with SelectedGrowthTarget, so a storage selection and a growth
		/// target use the same flag.
		/// </summary>
		public void SelectStorageSlot(bool isSelect)
		{
			m_isSelectedTarget = isSelect;
			if (m_mode == ModeType.StorageMode) {
				m_selectTargetMark.SetActive(m_isSelectedTarget);
			}
		}

		public void OnClickSlot()
		{
			if(OnActionClickSlot != null) {
				OnActionClickSlot(CharacterInfo, IsExtendSlot);
			}
		}

		/// <summary>
		/// Updates only the mode-dependent marks without a full Refresh. StorageMode cannot be
		/// reached here, because SetModeType never returns it.
		/// </summary>
		public void OnChangeBoxState(BoxState state)
		{
			SetModeType(state);
			RefreshByMode();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			OnActionClickSlot = null;
		}

		/// <summary>
		/// BoxState.Growth maps to TargetMode, and every other state maps to InfoMode.
		/// </summary>
		private void SetModeType(BoxState bosState)
		{
			switch (bosState) {
			case BoxState.Growth:
				m_mode = ModeType.TargetMode;
				break;
			default:
				m_mode = ModeType.InfoMode;
				break;
			}
		}

		private void RefreshByMode()
		{
			switch (m_mode) {
			case ModeType.InfoMode:
				m_selectMark.SetActive(m_isSelectedSlot);
				m_selectTargetMark.SetActive(false);
				m_selectVictimMark.SetActive(false);
				m_inUseMark.SetActive(false);
				break;
			case ModeType.TargetMode:
				m_selectMark.SetActive(false);
				m_selectTargetMark.SetActive(m_isSelectedTarget);
				m_selectVictimMark.SetActive(m_isSelectedVictim);
				m_inUseMark.SetActive(m_isInUse);
				break;
			case ModeType.StorageMode:
				m_selectMark.SetActive(false);
				m_selectTargetMark.SetActive(m_isSelectedTarget);
				m_selectVictimMark.SetActive(false);
				m_inUseMark.SetActive(m_isInUse);
				break;
			}
		}

		private void RefreshExtendSlot()
		{
			m_slotExtendMark.SetActive(IsExtendSlot);
		}
	}
}
