/*
 * Shows the single change awakening brings to a character: a skill gained, a skill strengthened,
 * or a stat raised. EnableUI resolves both the normal and the awakened form from whichever one is
 * passed. It sorts each form's model skills, Skill1 to Skill5, into lists by skill type, and
 * BuildSkillAbilityInfo then shows the first difference found in one of three panels. DisableUI
 * hides the panel and clears both forms and both dictionaries; it also runs when either form
 * cannot be found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    class CharacterAwakeningAbilityInfoUI : BaseUI
    {
        [SerializeField]
        private GameObject m_getSkillAbilityInfoObject;

        [SerializeField]
        private GameObject m_strengthenSkillAbilityInfoObject;

        [SerializeField]
        private GameObject m_statAbilityInfoObject;

        [SerializeField]
        private RawImage m_getSkillIcon;

        [SerializeField]
        private Text m_getSkillText;

        [SerializeField]
        private RawImage m_strengthenSkillIcon1;

        [SerializeField]
        private RawImage m_strengthenSkillIcon2;

        [SerializeField]
        private Text m_strengthenSkillText;

        [SerializeField]
        private Text m_statAbilityText;

        /// <summary>
        /// The normal form; it is set together with the awakened form in EnableUI and cleared with
        /// it in DisableUI.
        /// </summary>
        private CharacterData m_normalCharacterData = null;
        private CharacterData m_awakenCharacterData = null;
        /// <summary>
        /// Element of the normal form's model; it tints every skill icon and keeps its previous
        /// value when that model is missing.
        /// </summary>
        private ElementalType m_elementalType;
        /// <summary>
        /// Skill IDs per skill type for each form, in model slot order; the position matters
        /// because strengthened skills are compared index by index.
        /// </summary>
        private readonly Dictionary<SkillType, List<SkillID>> m_normalSkillDictionary = new Dictionary<SkillType, List<SkillID>>();
        private readonly Dictionary<SkillType, List<SkillID>> m_awakenSkillDictionary = new Dictionary<SkillType, List<SkillID>>();


        /// <summary>
        /// Works from either form: an awakened character supplies its OriginChr as the normal form,
        /// and a normal one supplies its AwakenChr as the awakened form.
        /// </summary>
        public void EnableUI(CharacterData characterData)
        {
            // The panel is activated first; DisableUI below turns it off again when either form is
            // missing.
            SetActive(true);

            if (GameData.IsAwaken(characterData))
            {
                m_normalCharacterData = Singleton<GameData>.Instance.GetCharacterData(characterData.OriginChr);
                m_awakenCharacterData = characterData;
            }
            else
            {
                m_normalCharacterData = characterData;
                m_awakenCharacterData = Singleton<GameData>.Instance.GetCharacterData(m_normalCharacterData.AwakenChr);
            }

            if (m_normalCharacterData == null || m_awakenCharacterData == null)
            {
                DisableUI();
                return;
            }

            var modelData = Singleton<GameData>.Instance.GetModelData(m_normalCharacterData.ModelDataID);
            if (modelData != null)
            {
                m_elementalType = modelData.Elemental;
            }

            BuildSkillDictionary(m_normalCharacterData, m_normalSkillDictionary);
            BuildSkillDictionary(m_awakenCharacterData, m_awakenSkillDictionary);
            BuildSkillAbilityInfo();
        }

        public void DisableUI()
        {
            SetActive(false);
            m_normalCharacterData = null;
            m_awakenCharacterData = null;
            m_normalSkillDictionary.Clear();
            m_awakenSkillDictionary.Clear();
        }

        /// <summary>
        /// Clears the target dictionary and then adds each non-None skill of the form's model; with
        /// no model data the dictionary stays empty.
        /// </summary>
        private void BuildSkillDictionary(CharacterData characterData, Dictionary<SkillType, List<SkillID>> skillDictionary)
        {
            if (skillDictionary.Count > 0)
            {
                skillDictionary.Clear();
            }

            var modelData = Singleton<GameData>.Instance.GetModelData(characterData.ModelDataID);
            if (modelData != null)
            {
                AddToSkillDictionary(modelData.Skill1, skillDictionary);
                AddToSkillDictionary(modelData.Skill2, skillDictionary);
                AddToSkillDictionary(modelData.Skill3, skillDictionary);
                AddToSkillDictionary(modelData.Skill4, skillDictionary);
                AddToSkillDictionary(modelData.Skill5, skillDictionary);
            }
        }

        /// <summary>
        /// Skills are grouped by the type in their skill data; an ID with no skill data is skipped
        /// and takes no position.
        /// </summary>
        private void AddToSkillDictionary(SkillID skillID, Dictionary<SkillType, List<SkillID>> skillDictionary)
        {
            if (skillID == SkillID.None)
                return;

            var skillData = Singleton<GameData>.Instance.GetSkillData(skillID);

            if (skillData != null)
            {
                List<SkillID> skillIds;

                // Appending keeps slot order within a type: if Skill1 and Skill3 are both passive,
                // the passive list is [Skill1, Skill3].
                if (skillDictionary.TryGetValue(skillData.SkillType, out skillIds))
                {
                    skillIds.Add(skillData.Id);
                }
                else
                {
                    skillDictionary.Add(skillData.SkillType, new List<SkillID>() { skillData.Id });
                }
            }
        }

        private void BuildSkillAbilityInfo()
        {
            // 액티브 스킬 -> 패시브 스킬 -> 리더 스킬 -> 능력치 순으로 정보가 있나 확인해서 표시
            if (BuildSkillTypeAbilityInfo(SkillType.ActiveSkill))
            {
                return;
            }
            if (BuildSkillTypeAbilityInfo(SkillType.PassiveSkill))
            {
                return;
            }
            if (BuildSkillTypeAbilityInfo(SkillType.LeaderSkill))
            {
                return;
            }
            if (BuildStatAbilityInfo())
            {
                return;
            }

            // Reached only when no skill type and no stat shows a difference, and then all three
            // panels are hidden.
            m_getSkillAbilityInfoObject.SetActive(false);
            m_strengthenSkillAbilityInfoObject.SetActive(false);
            m_statAbilityInfoObject.SetActive(false);
        }

        /// <summary>
        /// A gained skill is looked for first, and only when the awakened form has more skills of
        /// this type; each awakened ID missing from the normal list is tried. If none is shown, the
        /// first differing pair by position is shown as strengthened. Example: normal [A,B] and
        /// awakened [A,C,D] show C as gained; normal [A,B] and awakened [A,C] have equal counts, so
        /// position 1 gives B strengthened into C.
        /// </summary>
        private bool BuildSkillTypeAbilityInfo(SkillType skillType)
        {
            List<SkillID> normalSkillIDs, awakenSkillIDs;

            if (!m_normalSkillDictionary.TryGetValue(skillType, out normalSkillIDs))
            {
                normalSkillIDs = new List<SkillID>();
            }
            if (!m_awakenSkillDictionary.TryGetValue(skillType, out awakenSkillIDs))
            {
                awakenSkillIDs = new List<SkillID>();
            }

            // A type that neither form has returns false, so the caller moves on to the next type.
            if (normalSkillIDs.Count == 0 && awakenSkillIDs.Count == 0)
            {
                return false;
            }

            if (normalSkillIDs.Count < awakenSkillIDs.Count)
            {
                foreach (var awakenSkillID in awakenSkillIDs)
                {
                    if (normalSkillIDs.Contains(awakenSkillID))
                        continue;
                    if (BuildGetSkillAbilityInfo(awakenSkillID))
                    {
                        return true;
                    }
                }
            }

            // Compares by slot position, up to the length of the shorter list.
            for (var i = 0; i < normalSkillIDs.Count && i < awakenSkillIDs.Count; i++)
            {
                if (normalSkillIDs[i] != awakenSkillIDs[i] && BuildStrengthenSkillAbilityInfo(normalSkillIDs[i], awakenSkillIDs[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The tooltip is set before the data check, so a failed lookup still leaves this skill's
        /// tooltip on the icon. Leader skills get their own label; other skill types share one.
        /// </summary>
        private bool BuildGetSkillAbilityInfo(SkillID skillID)
        {
            TooltipUtil.SetTooltip(m_getSkillIcon.gameObject, skillID, 0);
            var skillData = Singleton<GameData>.Instance.GetSkillData(skillID);
            if (skillData == null)
            {
                return false;
            }

            m_getSkillAbilityInfoObject.SetActive(true);
            m_strengthenSkillAbilityInfoObject.SetActive(false);
            m_statAbilityInfoObject.SetActive(false);

            m_getSkillIcon.texture = Singleton<GameData>.Instance.GetSkillIcon(skillID, m_elementalType);
            if (skillData.SkillType == SkillType.LeaderSkill)
            {
                m_getSkillText.text = Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideSkill03);
            }
            else
            {
                m_getSkillText.text = Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideSkill02);
            }
            return true;
        }

        /// <summary>
        /// Always returns true; it shows the old and new skill icons side by side, each with its
        /// tooltip.
        /// </summary>
        private bool BuildStrengthenSkillAbilityInfo(SkillID normalSkillID, SkillID awakenSkillID)
        {
            m_strengthenSkillAbilityInfoObject.SetActive(true);
            m_getSkillAbilityInfoObject.SetActive(false);
            m_statAbilityInfoObject.SetActive(false);

            m_strengthenSkillIcon1.texture = Singleton<GameData>.Instance.GetSkillIcon(normalSkillID, m_elementalType);
            m_strengthenSkillIcon2.texture = Singleton<GameData>.Instance.GetSkillIcon(awakenSkillID, m_elementalType);
            m_strengthenSkillText.text = Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideSkill04);

            TooltipUtil.SetTooltip(m_strengthenSkillIcon1.gameObject, normalSkillID, 0);
            TooltipUtil.SetTooltip(m_strengthenSkillIcon2.gameObject, awakenSkillID, 0);

            return true;
        }

        /// <summary>
        /// Stats are checked in this order: attack speed, critical probability, resistance,
        /// accuracy. Only an increase counts, and the first one found has its gain formatted into
        /// the text. For example, attack speeds of 10 and 12 format 2. The stat panel is turned on
        /// before the checks; if no stat rises, BuildSkillAbilityInfo hides it again.
        /// </summary>
        private bool BuildStatAbilityInfo()
        {
            m_statAbilityInfoObject.SetActive(true);
            m_getSkillAbilityInfoObject.SetActive(false);
            m_strengthenSkillAbilityInfoObject.SetActive(false);

            if (m_normalCharacterData.AtkSpd < m_awakenCharacterData.AtkSpd)
            {
                m_statAbilityText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideSkill08), m_awakenCharacterData.AtkSpd - m_normalCharacterData.AtkSpd);
                return true;
            }
            if (m_normalCharacterData.CriticalProbability < m_awakenCharacterData.CriticalProbability)
            {
                m_statAbilityText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideSkill07), m_awakenCharacterData.CriticalProbability - m_normalCharacterData.CriticalProbability);
                return true;
            }
            if (m_normalCharacterData.Resistance < m_awakenCharacterData.Resistance)
            {
                m_statAbilityText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideSkill06), m_awakenCharacterData.Resistance - m_normalCharacterData.Resistance);
                return true;
            }
            if (m_normalCharacterData.Accuracy < m_awakenCharacterData.Accuracy)
            {
                m_statAbilityText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideSkill05), m_awakenCharacterData.Accuracy - m_normalCharacterData.Accuracy);
                return true;
            }
            return false;
        }
    }
}
