/*
 * Shows a popup with one character's book details: icon, elemental frame, 3D model, skills,
 * max-level stats and awakening abilities. It also has toggles that switch to the same character
 * in another element, and a button that switches between its normal and awakened forms.
 * SetCharInfo is the entry point: it stores the character and the awakened flag and redraws
 * everything through RefreshChrInfo. It then rebuilds the element-to-character map, enables only
 * the toggles found in that map, and turns on the current element's toggle. A toggle click comes
 * back through SelectElementalType, which swaps m_characterData and redraws but keeps the map, so
 * the toggle set stays that of the character SetCharInfo last received.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CharacterBookInfoUI : PopupBaseUI
    {
        [SerializeField]
        private RawImage m_characterIcon;

        [SerializeField]
        private Image m_frameImage;

        [SerializeField]
        private CharacterBookModelView m_characterModelViewUI;

        [SerializeField]
        private CharacterBookSkillSlotUI[] m_skillSlotUIs;

        [SerializeField]
        private CharacterBookElementalToggleUI[] m_elementalToggleUIs;

        [SerializeField]
        private CharacterBoxUI.CharacterAwakeningAbilityInfoUI m_abilityInfoUI;

        [SerializeField]
        private Text m_type; // 타입

        [SerializeField]
        private Text m_maxLv; // 최대레벨

        [SerializeField]
        private Text m_hp; // 체력

        [SerializeField]
        private Text m_att; // 공격력

        [SerializeField]
        private Text m_def; // 방어력

        [SerializeField]
        private Text m_attSpeed; // 공격속도

        [SerializeField]
        private GameObject m_swapBtn;

        [SerializeField]
        private GameObject m_noneAwaken;

        [SerializeField]
        private Text m_btnText;

        /// <summary>
        /// Maps each element that has a variant of the current character to that variant's ID. An
        /// element with no variant has no key, and that absence is what sets its toggle up as
        /// inactive and makes GetChrData return null.
        /// </summary>
        private readonly Dictionary<ElementalType, ChrID> m_chrIdDictionary = new Dictionary<ElementalType, ChrID>();
        /// <summary>
        /// Element of the character now shown; SelectElementalType ignores clicks on it, and a
        /// failed lookup switches this element's toggle back on.
        /// </summary>
        private ElementalType m_selectElementalType;
        /// <summary>
        /// Whether the awakened form is shown; it picks the swap target, the button label and
        /// whether the ability panel is enabled.
        /// </summary>
        private bool m_isAwaken;
        private CharacterData m_characterData;

        /// <summary>
        /// Child views and each skill slot are initialized here once; the selected element starts
        /// as None until SetCharInfo sets it.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_characterModelViewUI.Initialize();

            foreach (var skillSlot in m_skillSlotUIs)
            {
                skillSlot.Initialize();
            }

            m_abilityInfoUI.Initialize();
            m_selectElementalType = ElementalType.None;
        }

        public override void OnHideModelAndSfxInUI()
        {
            m_characterModelViewUI.OnHideModelAndSfxInUI();
        }

        public override void OnUnHideModelAndSfxInUI()
        {
            m_characterModelViewUI.OnUnHideModelAndSfxInUI();
        }

        /// <summary>
        /// Order matters: the map must be rebuilt before SetElementalToggles reads it, and
        /// ElementalToggleOn runs last. If turning a toggle on raises its click action,
        /// SelectElementalType sees the already-selected element and returns at its first check.
        /// </summary>
        public void SetCharInfo(CharacterData characterData, bool isAwaken)
        {
            m_characterData = characterData;
            m_isAwaken = isAwaken;
            m_selectElementalType = GameData.GetElementType(m_characterData);

            RefreshChrInfo();
            SetCharDictionary();
            SetElementalToggles();
            ElementalToggleOn(m_selectElementalType);
        }

        /// <summary>
        /// Redraws everything that depends on m_characterData and m_isAwaken, but not the toggles.
        /// With no character, rank 0 is passed to the model view, every skill slot is reset and the
        /// swap button is left as it was.
        /// </summary>
        private void RefreshChrInfo()
        {
            m_characterIcon.texture = GameData.GetCharacterIcon(m_characterData);
            m_frameImage.sprite = GameData.GetElementType(m_characterData).GetCharacterSlotElementalFrame();
            // BirthRank drives the model view's rank icon here and the stat calculation in
            // SetChrAbillity; 0 is used when there is no character.
            var rank = m_characterData != null ? m_characterData.BirthRank : 0;
            m_characterModelViewUI.SetTargetInfo(m_characterData, rank, m_isAwaken);
            SetSkillInfos();
            SetChrAbillity();
            SetSwapBtnState(m_isAwaken);

            // The awakening ability panel is enabled only while the awakened form is shown.
            if (m_isAwaken)
            {
                m_abilityInfoUI.EnableUI(m_characterData);
            }
            else
            {
                m_abilityInfoUI.DisableUI();
            }
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// Hooks every elemental toggle's click to SelectElementalType; OnUnchainActions removes
        /// the same handler, so repeated open and close cycles do not stack subscriptions.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            foreach (var toggle in m_elementalToggleUIs)
            {
                toggle.OnActionClickElementalToggle += SelectElementalType;
            }
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            foreach (var toggle in m_elementalToggleUIs)
            {
                toggle.OnActionClickElementalToggle -= SelectElementalType;
            }
        }

        /// <summary>
        /// Each child view, every skill slot and the ability panel gets its own CloseUI before the
        /// popup closes.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_characterModelViewUI.CloseUI();

            foreach (var skillSlot in m_skillSlotUIs)
            {
                skillSlot.CloseUI();
            }

            m_abilityInfoUI.CloseUI();
        }

        /// <summary>
        /// Shows stats at the rank's maximum level rather than at any owned level: the rank row
        /// supplies MaxLevel, and the calculator gets the birth rank, that level and 0.
        /// </summary>
        private void SetChrAbillity()
        {
            // Level, defense, type, attack and attack-speed texts are blanked first, so the early
            // returns below leave them empty.
            m_maxLv.text = string.Empty;
            m_def.text = string.Empty;
            m_type.text = string.Empty;
            m_att.text = string.Empty;
            m_attSpeed.text = string.Empty;

            if (m_characterData == null)
                return;

            // BirthRank's string goes through Enum.Parse, which accepts a numeric string, so a
            // birth rank of 3 becomes the CharacterRankID with value 3.
            var rankData = Singleton<GameData>.Instance.GetCharacterRankData((CharacterRankID) Enum.Parse(typeof(CharacterRankID), m_characterData.BirthRank.ToString()));

            if (rankData == null)
                return;

            m_maxLv.text = rankData.MaxLevel.ToString();

            GameLogic.CharacterAttribute atribute = GameLogic.CharacterAttributeCalculator.CalcCharacterAttribute(m_characterData, m_characterData.BirthRank, rankData.MaxLevel, 0);

            m_hp.text = atribute.MaxHp.ToString();
            m_def.text = atribute.Def.ToString();
            m_type.text = Singleton<GameData>.Instance.GetCharacterTypeString(GameData.GetCharacterType(m_characterData));
            m_att.text = atribute.Atk.ToString();
            m_attSpeed.text = atribute.AttackSpeed.ToString();
        }

        /// <summary>
        /// Slot i gets the model's i-th skill at level 0, tinted by the model's element. A slot
        /// whose skill is None is reset, and every slot is reset when there is no character or
        /// model data.
        /// </summary>
        private void SetSkillInfos()
        {
            ModelData modelData = null;
            if (m_characterData != null)
            {
                modelData = Singleton<GameData>.Instance.GetModelData(m_characterData.ModelDataID);
            }

            for (int i = 0; i < m_skillSlotUIs.Length; i++)
            {
                SkillID skillID = GameData.GetCharacterSkillID(modelData, i);
                if (skillID != SkillID.None && modelData != null)
                {
                    m_skillSlotUIs[i].SetSkillSlotInfo(skillID, 0, modelData.Elemental);
                }
                else
                {
                    m_skillSlotUIs[i].ResetUI();
                }
            }
        }

        /// <summary>
        /// The swap target is the other form: the origin when awakened, the awakened form
        /// otherwise. When that form is None, the button is hidden and the no-awakening marker is
        /// shown, but the label is still set.
        /// </summary>
        private void SetSwapBtnState(bool isAwaken)
        {
            if (m_characterData == null)
                return;

            var chrId = ChrID.None;
            if (isAwaken)
            {
                chrId = m_characterData.OriginChr;
                m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonAwakenBefore);
            }
            else
            {
                chrId = m_characterData.AwakenChr;
                m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonAwakenAfter);
            }

            m_swapBtn.SetActive(chrId != ChrID.None);
            m_noneAwaken.SetActive(chrId == ChrID.None);
        }

        /// <summary>
        /// Looks up this character's variant for each of the five elements and records only those
        /// GameData returns data for.
        /// </summary>
        private void SetCharDictionary()
        {
            var elementalTypes = new[]
            {
                ElementalType.Fire, ElementalType.Water, ElementalType.Wind, ElementalType.Light, ElementalType.Dark
            };

            // Cleared first because Dictionary.Add throws on a duplicate key when SetCharInfo runs
            // again.
            m_chrIdDictionary.Clear();

            foreach (var elementalType in elementalTypes)
            {
                var data = Singleton<GameData>.Instance.GetCharacterDataChangedElemantal(m_characterData.ID, elementalType);
                if (data != null)
                {
                    m_chrIdDictionary.Add(elementalType, data.ID);
                }
            }
        }

        /// <summary>
        /// Each toggle is set up active only if its element has a map entry.
        /// </summary>
        private void SetElementalToggles()
        {
            foreach (var toggle in m_elementalToggleUIs)
            {
                var isActive = m_chrIdDictionary.ContainsKey(toggle.ElementalType);
                toggle.SetUp(isActive);
            }
        }

        /// <summary>
        /// On a failed lookup m_characterData is kept as it was, and the previous toggle
        /// is switched back on.
        /// </summary>
        private void SelectElementalType(ElementalType type)
        {
            // A click on the element already shown does nothing.
            if (type == m_selectElementalType)
                return;

            var chrData = GetChrData(type);

            if (chrData == null)
            {
                ElementalToggleOn(m_selectElementalType);
                return;
            }

            // The map and toggles are left untouched, so every variant found for the character
            // passed to SetCharInfo stays reachable.
            m_characterData = chrData;
            m_selectElementalType = type;
            RefreshChrInfo();
        }

        /// <summary>
        /// Null when the element has no map entry or GameData returns nothing for the stored ID.
        /// </summary>
        private CharacterData GetChrData(ElementalType type)
        {
            ChrID chrID;
            return m_chrIdDictionary.TryGetValue(type, out chrID) ? Singleton<GameData>.Instance.GetCharacterData(chrID) : null;
        }

        /// <summary>
        /// Turns on each toggle whose element matches and touches no other toggle.
        /// </summary>
        private void ElementalToggleOn(ElementalType type)
        {
            foreach (var toggle in m_elementalToggleUIs)
            {
                if (toggle.ElementalType == type)
                {
                    toggle.ToggleOn();
                }
            }
        }

        #region EVENT_METHOD

        /// <summary>
        /// Opens the character board for the shown form, with 0 as the second argument and this
        /// popup's root layer, then destroys this popup.
        /// </summary>
        public void OnClickCharacterUserBoardButton()
        {
            UIManager.Instance.OpenCharacterBoardUI(m_characterData, 0L, GetRootUILayer());
            DestroyUI();
        }

        /// <summary>
        /// Flips m_isAwaken first and then loads the form for the new state: AwakenChr when now
        /// awakened, OriginChr otherwise. SetCharInfo then rebuilds the element map and toggles for
        /// that form. Example: while an awakened form is shown, a click sets m_isAwaken to false,
        /// shows the OriginChr data and labels the swap button with the awaken-after string.
        /// </summary>
        public void OnClickSwitchAwakenState()
        {
            m_isAwaken = !m_isAwaken;

            var chrID = ChrID.None;

            if (m_isAwaken)
            {
                chrID = m_characterData.AwakenChr;
            }
            else
            {
                chrID = m_characterData.OriginChr;
            }

            var chrData = Singleton<GameData>.Instance.GetCharacterData(chrID);
            SetCharInfo(chrData, m_isAwaken);
        }

        #endregion
    }
}
