/*
 * Drives the character detail panel of the character box. It shows the selected character's
 * header, experience, stats with equipment bonuses, skill slots, marks and 3D model, and turns
 * button clicks into server requests or popups. The character arrives through EnableStateUI or
 * OnEventCharacterSelected and is stored in m_weakCharacterInfo. Refresh then fans out to
 * RefreshStatInfo, RefreshSkillSlotUIs and RefreshSellButton. SetupUI supplies the character
 * manager that the mark and sell-button logic read, and OnWillBeClosed clears it again. The skill
 * info panel and the model share the screen: SelectSkillSlot hides the model while the panel is
 * open, and OnUnHideModelAndSfxInUI will not show it while the panel stays active.
 */
using GameLogic;
using Protocol;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
	class CharacterInfoUI : BaseUI, IBoxStateUI
	{
		[SerializeField] private Image				m_elementalTypeImage = null;
		[SerializeField] private Text				m_nameText = null;
        [SerializeField] private RankIconUI         m_rankIconUI = null;
		[SerializeField] private Text				m_strengthenLevelText = null;
		[SerializeField] private Text				m_levelText = null;
		[SerializeField] private Text				m_attrTypeText = null;
        [SerializeField] private Image              m_expGauge = null;
		[SerializeField] private Text				m_expPointText = null;
		[SerializeField] private Text               m_expPercentText = null;
		[SerializeField] private Text				m_hpText = null;
		[SerializeField] private Text				m_hpAddText = null;
        [SerializeField] private Text               m_atkText = null;
        [SerializeField] private Text               m_atkAddText = null;
        [SerializeField] private Text               m_defText = null;
        [SerializeField] private Text               m_defAddText = null;
		[SerializeField] private Text				m_atkSpdText = null;
        [SerializeField] private Text               m_atkSpdAddText = null;
        [SerializeField] private Text               m_criticalRateText = null;
        [SerializeField] private Text               m_criticalRateAddText = null;
        [SerializeField] private Text               m_criticalDamageText = null;
        [SerializeField] private Text               m_criticalDamageAddText = null;
        [SerializeField] private Text               m_resistanceText = null;
        [SerializeField] private Text               m_resistanceAddText = null;
        [SerializeField] private Text               m_accuracyText = null;
        [SerializeField] private Text               m_accuracyAddText = null;
        /// <summary>
        /// Color for the critical-rate bonus text while base plus equipment critical chance is
        /// below 100; m_addTextMaxColor is used once the sum reaches 100.
        /// </summary>
        [SerializeField] private Color              m_addTextNormalColor = new Color();
        [SerializeField] private Color              m_addTextMaxColor = new Color();
		[SerializeField] private GameObject			m_representationMark = null;
		[SerializeField] private GameObject			m_lockMark = null;
		[SerializeField] private GameObject			m_lockMarkRoot = null;
		[SerializeField] private GameObject			m_guildRepresentationMark = null;
		[SerializeField] private GameObject			m_guildRepresentationMarkRoot = null;
		[SerializeField] private CharacterSkillSlotUI[] m_skillSlotUIs = null;
		[SerializeField] private CharacterInfoSkillUI m_skillInfoUI = null;
        [SerializeField] private GameObject         m_debateButtonObject = null;
        [SerializeField] private CharacterModelViewUI m_modelViewUI = null;
        [SerializeField] private GameObject         m_sellButtonObject = null;

		/// <summary>
		/// Holds the displayed character, read through CharacterInfo; it can be null, so the event
		/// and click handlers check it before use.
		/// </summary>
		private readonly WeakReference<GameCharacterInfo> m_weakCharacterInfo = new WeakReference<GameCharacterInfo>(null);
		private IGameCharacterManager m_characterManager = null;

		public bool IsCanOpen { get { return true; } }
		public bool IsCanClose { get { return true; } }

		private GameCharacterInfo CharacterInfo { get { return m_weakCharacterInfo.Target; } set { m_weakCharacterInfo.Target = value; } }

		/// <summary>
		/// Set by SetupUI. When true, the representative, guild representative, lock and sell
		/// handlers return early and the lock mark root is hidden, while the debate button still
		/// works.
		/// </summary>
		public bool IsVisitMode { get; private set; }

		public override void Initialize()
		{
			base.Initialize();

			// ------------------------------------------------------
			// skill

			foreach(var skillSlotUI in m_skillSlotUIs)
				skillSlotUI.Initialize();

			m_skillInfoUI.Initialize();

			// ------------------------------------------------------
			// model

			m_modelViewUI.Initialize();
		}

		public void SetupUI(IGameCharacterManager characterManager, bool isVisitMode)
		{
			m_characterManager = characterManager;
			IsVisitMode = isVisitMode;

			// Each setup starts with the skill info panel closed, so OnUnHideModelAndSfxInUI is
			// free to show the model.
			m_skillInfoUI.DisableUI();
		}

		public override void OnHideModelAndSfxInUI()
		{
			base.OnHideModelAndSfxInUI();

			m_modelViewUI.OnHideModelAndSfxInUI();
		}

		public override void OnUnHideModelAndSfxInUI()
		{
			base.OnUnHideModelAndSfxInUI();

			// The model stays hidden while the skill info panel is open so the two never overlap;
			// SelectSkillSlot disables the panel before calling this for that reason.
			if(!m_skillInfoUI.gameObject.activeSelf)
				m_modelViewUI.OnUnHideModelAndSfxInUI();
		}

		// ------------------------------------------------------ //

		public void EnableStateUI(GameCharacterInfo characterInfo)
		{
			SetActive(true);

			// Shows the model before selection; OnEventCharacterSelected then calls
			// SelectSkillSlot(null), which closes any skill panel left open.
			OnUnHideModelAndSfxInUI();

            m_lockMarkRoot.SetActive(!IsVisitMode);
            // The guild representative mark area appears only when guild dungeon contents are
            // active, outside visit mode, and when the player has joined a guild.
            m_guildRepresentationMarkRoot.SetActive(ProjectRpg.GlobalVariable.ActiveGuildDungeonContents.IsActive && !IsVisitMode && GuildManager.Instance.IsJoinedGuild);

			OnEventCharacterSelected(characterInfo);
		}

		public void DisableStateUI()
		{
			OnHideModelAndSfxInUI();
			SetActive(false);
		}

		// ------------------------------------------------------ //

		public void OnEquipItem(long characterUid, long itemUid, long removeItemUid)
		{
			if(CharacterInfo == null)
				return;

			// An item uid the equipment controller cannot resolve is logged and ends the handler
			// without refreshing stats.
			var equipmentInfo = EquipmentController.Instance.GetEquipmentInfo(itemUid);
			if(equipmentInfo == null)
			{
				DalnoTix.LogError("failed on equip item : not found equipment : " + itemUid, true);
				return;
			}

			// Only the displayed character's stats are recomputed; equip events for other
			// characters are ignored here.
			if(CharacterInfo.UID == characterUid)
            {
                RefreshStatInfo();
			}
		}
		
		public void OnUnequipItem(long characterUid, long itemUid)
		{
			if(CharacterInfo == null)
				return;

			var equipmentInfo = EquipmentController.Instance.GetEquipmentInfo(itemUid);
			if(equipmentInfo == null)
			{
				DalnoTix.LogError("failed on equip item : not found equipment : " + itemUid, true);
				return;
			}

			if(CharacterInfo.UID == characterUid)
            {
                RefreshStatInfo();
			}
		}

		public void OnResultEquipmentStrengthenSuccess(long itemUid)
		{
			if(CharacterInfo == null)
				return;

			var equipmentInfo = EquipmentController.Instance.GetEquipmentInfo(itemUid);
			if(equipmentInfo == null)
			{
				DalnoTix.LogError("failed on equipment strengthen : not found equipment : " + itemUid, true);
				return;
			}

			// Strengthening changes equipment bonuses, so stats are refreshed only when the
			// strengthened item is worn by the displayed character.
			if(CharacterInfo.IsEquipped(equipmentInfo))
				RefreshStatInfo();
		}

		public void OnEventEffectCover()
		{
			
		}

		public void OnEventCharacterSelected(GameCharacterInfo characterInfo)
		{
			CharacterInfo = characterInfo;
			Refresh();

			SelectSkillSlot(null);
		}

		public void OnEventRepresentativeCharacter(long characterUid)
		{
			// The mark is true only for the character the event names, so when another character
			// becomes representative the mark on this one is cleared.
			SetRepresentativeCharacterMark(CharacterInfo != null && CharacterInfo.UID == characterUid);
			// The sell button's visibility comes from m_characterManager.CanSell for the displayed
			// character, so it is re-evaluated after each mark change.
			RefreshSellButton();
		}

		public void OnEventGuildRepresentativeCharacter(long characterUid)
		{
			SetGuildRepresentativeCharacterMark(CharacterInfo != null && CharacterInfo.UID == characterUid);
			RefreshSellButton();
		}

		public void OnEventLockCharacter(long characterUid, bool isLock)
		{
			// Lock events for other characters are ignored; for the displayed one the mark and the
			// sell button are both updated.
			if(CharacterInfo != null && CharacterInfo.UID == characterUid)
			{
				SetLockMark(isLock);
				RefreshSellButton();
			}
		}

        public void OnClickCharacterDebateButton()
        {
            if(CharacterInfo == null)
                return;

            UIManager.Instance.OpenCharacterBoardUI(CharacterInfo.CharacterData, CharacterInfo.UID, UILayer.RuntimeLayer);
        }

        public void OnClickRepresentationButton()
		{
			if(IsVisitMode)
				return;

			if(CharacterInfo == null)
				return;
            
            // Non-playable characters cannot be made representative; a system dialog says so and
            // no request is sent.
            if(!CharacterInfo.CharacterData.IsPlayable)
            {
                UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupNotRepresentative), null, UILayer.None);
                return;
            }
			
			// Choosing the current representative again sends nothing.
			if(m_characterManager.RepresentativeCharacterUID == CharacterInfo.UID)
				return;
			
			// While GameRequest reports it is waiting, the click is dropped rather than queued.
			if(!GameRequest.Instance.IsWait)
				GameRequest.Instance.SetRepresentativeCharacter(new PkReqSetRepresentativeCharacter() { CharacterUid = CharacterInfo.UID });
		}

		public void OnClickGuildRepresentationButton()
		{
			if(IsVisitMode)
				return;

			if(CharacterInfo == null)
				return;

			if(!GuildManager.Instance.IsJoinedGuild)
				return;

            if(!CharacterInfo.CharacterData.IsPlayable)
            {
                UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupNotRepresentative), null, UILayer.None);
                return;
            }

			if(m_characterManager.GuildRepresentativeCharacterUID == CharacterInfo.UID)
				return;

			if(!GameRequest.Instance.IsWait)
				GameRequest.Instance.SetGuildRepresentativeCharacter(new PkReqSetGuildRepresentativeCharacter() { CharacterUid = CharacterInfo.UID });
		}

		public void OnClickLockButton()
		{
			if(IsVisitMode)
				return;
			
			if(CharacterInfo == null)
				return;
			
			if(!GameRequest.Instance.IsWait)
				GameRequest.Instance.LockCharacter(new PkReqLockCharacter() { CharacterUid = CharacterInfo.UID, IsLock = !CharacterInfo.IsLock });
		}

		public void OnClickCharacterSellButton()
		{
			if(IsVisitMode)
				return;
			
			if(CharacterInfo == null)
				return;

			var characterSellPopupUI = UIManager.Instance.LoadUI<CharacterSellPopupUI>();
			if(characterSellPopupUI == null)
				return;

			// Effects are hidden while the sell popup is open and restored by the OnActionCloseUI
			// handler below when the popup closes.
			ResourceManager.Instance.SetActiveSfxRoot(false);

			var position = characterSellPopupUI.transform.localPosition;
			position.z = -1500.0f;
			characterSellPopupUI.transform.localPosition = position;

			characterSellPopupUI.SetupUI(CharacterInfo);
            characterSellPopupUI.OnActionCloseUI += () =>
            {
                ResourceManager.Instance.SetActiveSfxRoot(true);
            };
		}

		public void OnClickSkillSlot(CharacterSkillSlotUI slotUI)
		{
			// Empty slots carry SkillID 0 and cannot be selected.
			if(slotUI == null || slotUI.SkillID == 0)
				return;
			
			SelectSkillSlot(slotUI);
		}

		public void OnClickCloseSkillInfoButton()
		{
			SelectSkillSlot(null);
		}

        // ------------------------------------------------------ //

		protected override void OnWillBeClosed()
		{
			// Closes the child skill and model UIs and drops the manager reference, so SetupUI
			// must run again before the panel is reused.
			base.OnWillBeClosed();
			
			// ------------------------------------------------------
			// skill

			foreach(var skillSlotUI in m_skillSlotUIs)
				skillSlotUI.CloseUI();

			m_skillInfoUI.CloseUI();

			// ------------------------------------------------------
			// model

			m_modelViewUI.CloseUI();

			// ------------------------------------------------------

			m_characterManager = null;
		}

		private void Refresh()
		{
			// With no character or no character data, the else branch writes placeholder values;
			// either way stats, skill slots and the sell button are refreshed afterwards.
			if(CharacterInfo != null && CharacterInfo.CharacterData != null)
			{
				var characterData = CharacterInfo.CharacterData;

				// top

				m_elementalTypeImage.sprite = GameData.GetElementalIcon(GameData.GetElementType(characterData));
                m_nameText.text = GameData.Instance.GetString(characterData.Name);
                m_rankIconUI.RefreshCharRank(CharacterInfo.IsAwaken, CharacterInfo.Rank);
                // A strengthen level of 3 is shown as "+3"; at 0 the text is empty.
                m_strengthenLevelText.text = (CharacterInfo.StrengthenLevel > 0) ? string.Format("+{0}", CharacterInfo.StrengthenLevel) : string.Empty;
                m_levelText.text = string.Format("{0} / {1}", CharacterInfo.Level, GameData.Instance.GetMaxLevel(CharacterInfo.Rank));
				m_attrTypeText.text = GameData.Instance.GetCharacterTypeString(GameData.GetCharacterType(characterData));

                var needExp = GameData.Instance.GetNeedExpOfCharacterLevel(CharacterInfo.Level, CharacterInfo.Rank);
                // Exp is shown as the fraction of the amount needed for this level. For example,
                // 30 of 120 gives 0.25, a quarter-filled gauge and "25%". A needed amount of 0
                // gives 0 instead of dividing by zero, and gauge and percent are both clamped so
                // surplus exp cannot overfill them.
                var fillAmount = (needExp > 0.0f) ? ((float)CharacterInfo.Exp / (float)needExp) : (0.0f);
                m_expGauge.fillAmount = Mathf.Clamp01(fillAmount);
				m_expPointText.text = string.Format("{0}/{1}", CharacterInfo.Exp, needExp);
				m_expPercentText.text = string.Format("{0}%", Mathf.Clamp((int)(fillAmount * 100.0f), 0, 100));

				// Without a manager, the two representative marks keep whatever state they had.
				if(m_characterManager != null)
				{
					SetRepresentativeCharacterMark(m_characterManager.RepresentativeCharacterUID == CharacterInfo.UID);
					SetGuildRepresentativeCharacterMark(m_characterManager.GuildRepresentativeCharacterUID == CharacterInfo.UID);
				}

				SetLockMark(CharacterInfo.IsLock);

				// -----------------------------------
				// model

				m_modelViewUI.SetTargetInfo(CharacterInfo.CharacterData, null, true);
			}
			else
			{
				m_elementalTypeImage.sprite = GameData.GetElementalIcon(ElementalType.None);
				m_nameText.text = "None";
                m_rankIconUI.ResetUI();
                m_strengthenLevelText.text = string.Empty;
                m_levelText.text = string.Format("{0} / {1}", 0, 0);
				m_attrTypeText.text = string.Empty;
                m_expGauge.fillAmount = 0.0f;
				m_expPointText.text = string.Format("{0}/{1}", 0, 0);
				m_expPercentText.text = string.Format("{0}%", 0);
				
				SetRepresentativeCharacterMark(false);
				SetGuildRepresentativeCharacterMark(false);
				SetLockMark(false);
				m_modelViewUI.ResetUI();
			}

			RefreshStatInfo();
			RefreshSkillSlotUIs();
			RefreshSellButton();
		}

        private void RefreshStatInfo()
        {
            if(CharacterInfo != null && CharacterInfo.CharacterData != null)
            {
                var characterData = CharacterInfo.CharacterData;
				// Base stats come from character data, rank, level and strengthen level. Equipment
				// bonuses are computed from these below and shown separately in the Add texts,
				// each only when positive.
				var attr = CharacterAttributeCalculator.CalcCharacterAttribute(characterData, CharacterInfo.Rank, CharacterInfo.Level, CharacterInfo.StrengthenLevel);

                // stat
                
                m_hpText.text = attr.MaxHp.ToString();
                m_atkText.text = attr.Atk.ToString();
                m_defText.text = attr.Def.ToString();
                m_atkSpdText.text = attr.AttackSpeed.ToString();
                m_criticalRateText.text = string.Format("{0}%", attr.CriticalChance);
                m_criticalDamageText.text = string.Format("{0}%", attr.CriticalDamage);
                m_resistanceText.text = string.Format("{0}", attr.Resistence);
                m_accuracyText.text = string.Format("{0}", attr.Accuracy);

                // equipment stat
				var equipmentAttr = CharacterAttributeCalculator.CalcEquipmentCharacterAttribute(attr, CharacterInfo.GetCharacterEquipmentDatas());
                m_hpAddText.text = (equipmentAttr.MaxHp > 0) ? string.Format("(+{0})", equipmentAttr.MaxHp) : string.Empty;
                m_atkAddText.text = (equipmentAttr.Atk > 0) ? string.Format("(+{0})", equipmentAttr.Atk) : string.Empty;
                m_defAddText.text = (equipmentAttr.Def > 0) ? string.Format("(+{0})", equipmentAttr.Def) : string.Empty;
                m_atkSpdAddText.text = (equipmentAttr.AttackSpeed > 0) ? string.Format("(+{0})", equipmentAttr.AttackSpeed) : string.Empty;

                {
                    var total = attr.CriticalChance + equipmentAttr.CriticalChance;
                    // The critical bonus is capped so base plus bonus shows at most 100%. For
                    // example, base 90 and equipment 20 give a total of 110, so the bonus shows
                    // "(+10%)" in the max color; base 60 and equipment 20 give "(+20%)" in the
                    // normal color. A total of exactly 100 keeps the full bonus but already uses
                    // the max color.
                    var diffCritical = ((total <= 100) ? (int)equipmentAttr.CriticalChance : (100 - attr.CriticalChance));

                    m_criticalRateAddText.color = (total >= 100) ? m_addTextMaxColor : m_addTextNormalColor;
                    m_criticalRateAddText.text = (diffCritical > 0) ? string.Format("(+{0}%)", diffCritical) : string.Empty;
                }

                m_criticalDamageAddText.text = (equipmentAttr.CriticalDamage > 0) ? string.Format("(+{0}%)", equipmentAttr.CriticalDamage) : string.Empty;
                m_resistanceAddText.text = (equipmentAttr.Resistence > 0) ? string.Format("(+{0})", equipmentAttr.Resistence) : string.Empty;
                m_accuracyAddText.text = (equipmentAttr.Accuracy > 0) ? string.Format("(+{0})", equipmentAttr.Accuracy) : string.Empty;
            }
            else
            {
                m_hpText.text = (0).ToString();
                m_atkText.text = (0).ToString();
                m_defText.text = (0).ToString();
                m_atkSpdText.text = (0).ToString();
                m_criticalRateText.text = string.Format("{0}%", 0);
                m_criticalDamageText.text = string.Format("{0}%", 0);
                m_resistanceText.text = string.Format("{0}", 0);
                m_accuracyText.text = string.Format("{0}", 0);

                m_hpAddText.text = string.Empty;
                m_atkAddText.text = string.Empty;
                m_defAddText.text = string.Empty;
                m_atkSpdAddText.text = string.Empty;
                m_criticalRateAddText.text = string.Empty;
                m_criticalDamageAddText.text = string.Empty;
                m_resistanceAddText.text = string.Empty;
                m_accuracyAddText.text = string.Empty;
            }
        }

		private void SetRepresentativeCharacterMark(bool isActive)
		{
			m_representationMark.SetActive(isActive);
		}

		private void SetLockMark(bool isLock)
		{
			m_lockMark.SetActive(isLock);
		}

		private void SetGuildRepresentativeCharacterMark(bool isActive)
		{
			m_guildRepresentationMark.SetActive(isActive);
		}

		private void RefreshSellButton()
		{
            // Visibility is decided by m_characterManager.CanSell for the displayed character,
            // which may be null here.
            m_sellButtonObject.SetActive(m_characterManager.CanSell(CharacterInfo));
		}

		// ------------------------------------------------------ //

		private void RefreshSkillSlotUIs()
		{
			if(CharacterInfo != null)
			{
				CharacterSkillInfo leaderSkillSlot = null;
				int normalSkillIndex = 0;

				// Skill indices 0 to 4 are scanned. Leader skills are set aside, and all others
				// are packed into the slots from the front in index order; any beyond the slot
				// count are dropped.
				for(var i = 0; i < 5; ++i)
				{
					var skillInfo = CharacterInfo.GetSkillInfo(i);
					if(skillInfo == null)
						continue;

					var skillData = GameData.Instance.GetSkillData(skillInfo.SkillID);
					if(skillData.SkillType == SkillType.LeaderSkill)
					{
						leaderSkillSlot = skillInfo;
					}
					else
					{
						if(normalSkillIndex < m_skillSlotUIs.Length)
						{
							m_skillSlotUIs[normalSkillIndex].SetSkillInfo(skillInfo.Index, skillInfo.SkillID, skillInfo.Level, CharacterInfo.ModelData.Elemental);
							normalSkillIndex++;
						}
					}
				}

				// Slots left over after packing are cleared, so a previous character's skills do
				// not remain.
				for(; normalSkillIndex < m_skillSlotUIs.Length; ++normalSkillIndex)
					m_skillSlotUIs[normalSkillIndex].ResetUI();

				// The leader skill goes into the last slot only if packing left that slot empty.
				// If several leader skills exist, the last one found is used; if normal skills
				// fill every slot, the leader skill is not shown.
				var leaderSkillUI = m_skillSlotUIs[m_skillSlotUIs.Length - 1];
				if(leaderSkillSlot != null && leaderSkillUI.SkillID == 0)
					leaderSkillUI.SetSkillInfo(leaderSkillSlot.Index, leaderSkillSlot.SkillID, leaderSkillSlot.Level, CharacterInfo.ModelData.Elemental);
			}
			else
			{
				foreach(var slotUI in m_skillSlotUIs)
					slotUI.ResetUI();
			}
		}

		private void SelectSkillSlot(CharacterSkillSlotUI slotUI)
		{
			// Clicking a slot whose skill is not already shown opens the panel for it; passing
			// null, or clicking the shown skill again, closes the panel.
			if(slotUI != null && m_skillInfoUI.ActiveSkillID != slotUI.SkillID)
			{
				// The model is hidden before the panel opens. In the else branch the panel is
				// disabled before unhiding, because OnUnHideModelAndSfxInUI does nothing while the
				// panel is active.
				OnHideModelAndSfxInUI();
				m_skillInfoUI.EnableUI(slotUI);
			}
			else
			{
				m_skillInfoUI.DisableUI();
				OnUnHideModelAndSfxInUI();
			}

			// Only the clicked slot can become selected, and only if it was not selected already,
			// so a second click deselects it; all other slots are deselected.
			foreach(var otherSlotUI in m_skillSlotUIs)
				otherSlotUI.Select(slotUI != null && otherSlotUI == slotUI && !slotUI.IsSelected);
		}
	}
}
