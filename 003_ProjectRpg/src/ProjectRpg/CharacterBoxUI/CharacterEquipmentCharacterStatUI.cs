/*
 * Fills the character stat panel of the equipment screen: base values from the character's own
 * rank and levels, each equipment bonus beside them as a "(+n)" label, and one line per active set
 * bonus. Refresh computes the base attributes first and passes them to the equipment calculation.
 * It then always rebuilds the set-effect lines, even when the character is missing. When the
 * passed item belongs to a set whose equipped pieces fill whole bonuses exactly, RefreshSetEffect
 * shows a highlight object and plays a sound. EnableStateUI is the method here that hides that
 * highlight again.
 */
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterEquipmentCharacterStatUI : BaseUI
    {
        #region [ Member methods and variables ]

        [SerializeField]
        private Text m_hpText;

        [SerializeField]
        private Text m_hpAddText;

        [SerializeField]
        private Text m_atkText;

        [SerializeField]
        private Text m_atkAddText;

        [SerializeField]
        private Text m_defText;

        [SerializeField]
        private Text m_defAddText;

        [SerializeField]
        private Text m_atkSpdText;

        [SerializeField]
        private Text m_atkSpdAddText;

        [SerializeField]
        private Text m_criticalRateText;

        [SerializeField]
        private Text m_criticalRateAddText;

        [SerializeField]
        private Text m_criticalDamageText;

        [SerializeField]
        private Text m_criticalDamageAddText;

        [SerializeField]
        private Text m_resistanceText;

        [SerializeField]
        private Text m_resistanceAddText;

        [SerializeField]
        private Text m_accuracyText;

        [SerializeField]
        private Text m_accuracyAddText;

        /// <summary>
        /// Colours for the critical-rate bonus label; the max colour is used once base plus bonus
        /// reaches 100.
        /// </summary>
        [SerializeField]
        private Color m_addTextNormalColor;

        [SerializeField]
        private Color m_addTextMaxColor;

        /// <summary>
        /// Fixed pool of set-effect lines; an empty text marks a free slot.
        /// </summary>
        [SerializeField]
        private Text[] m_setEffectDescs;

        [SerializeField]
        private GameObject m_setActiveEffectObject;

        #endregion

        /// <summary>
        /// Only RefreshSetEffect switches the highlight on, so callers hide it here before the next
        /// refresh.
        /// </summary>
        public void EnableStateUI()
        {
            this.m_setActiveEffectObject.SetActive(false);
        }

        /// <summary>
        /// A null character, or one with no CharacterData, resets every stat to zero and clears the
        /// bonus labels; equipItem only decides whether the set-complete highlight appears.
        /// </summary>
        public void Refresh(GameCharacterInfo characterInfo, EquipmentInfo equipItem = null)
        {
            if(characterInfo != null && characterInfo.CharacterData != null)
            {
                var characterData = characterInfo.CharacterData;

                // 캐릭터 자체
                var attribute = CharacterAttributeCalculator.CalcCharacterAttribute(characterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel);
                this.m_hpText.text = attribute.MaxHp.ToString();
                this.m_atkText.text = attribute.Atk.ToString();
                this.m_defText.text = attribute.Def.ToString();
                this.m_atkSpdText.text = attribute.AttackSpeed.ToString();
                this.m_criticalRateText.text = string.Format("{0}%", attribute.CriticalChance);
                this.m_criticalDamageText.text = string.Format("{0}%", attribute.CriticalDamage);
                this.m_resistanceText.text = string.Format("{0}", attribute.Resistence);
                this.m_accuracyText.text = string.Format("{0}", attribute.Accuracy);

                // 장비 추가
                var equipAttr = CharacterAttributeCalculator.CalcEquipmentCharacterAttribute(attribute, characterInfo.GetCharacterEquipmentDatas());
                // A bonus label is shown only when the bonus, truncated to int, is above zero, so
                // a bonus of 0.5 leaves the label empty.
                this.m_hpAddText.text = (int)equipAttr.MaxHp > 0 ? string.Format("(+{0})", equipAttr.MaxHp) : string.Empty;
                this.m_atkAddText.text = (int)equipAttr.Atk > 0 ? string.Format("(+{0})", equipAttr.Atk) : string.Empty;
                this.m_defAddText.text = (int)equipAttr.Def > 0 ? string.Format("(+{0})", equipAttr.Def) : string.Empty;
                this.m_atkSpdAddText.text = (int)equipAttr.AttackSpeed > 0 ? string.Format("(+{0})", equipAttr.AttackSpeed) : string.Empty;

                // Critical chance is capped at 100 for display. With 80 base and 30 from equipment
                // the total is 110, so the label shows "(+20%)" in the max colour. With 80 and 20
                // it also shows "(+20%)" in the max colour, since the total reaches 100.
                var totalCriticalChance = (int)attribute.CriticalChance + (int)equipAttr.CriticalChance;
                var addCriticalChance = totalCriticalChance <= 100 ? (int)equipAttr.CriticalChance : 100 - (int)attribute.CriticalChance;
                this.m_criticalRateAddText.color = totalCriticalChance >= 100 ? this.m_addTextMaxColor : this.m_addTextNormalColor;
                this.m_criticalRateAddText.text = addCriticalChance > 0 ? string.Format("(+{0}%)", addCriticalChance) : string.Empty;
                this.m_criticalDamageAddText.text = (int)equipAttr.CriticalDamage > 0 ? string.Format("(+{0}%)", equipAttr.CriticalDamage) : string.Empty;
                this.m_resistanceAddText.text = (int)equipAttr.Resistence > 0 ? string.Format("(+{0})", equipAttr.Resistence) : string.Empty;
                this.m_accuracyAddText.text = (int)equipAttr.Accuracy > 0 ? string.Format("(+{0})", equipAttr.Accuracy) : string.Empty;
            }
            else
            {
                this.m_hpText.text = 0.ToString();
                this.m_atkText.text = 0.ToString();
                this.m_defText.text = 0.ToString();
                this.m_atkSpdText.text = 0.ToString();
                this.m_criticalRateText.text = string.Format("{0}%", 0);
                this.m_criticalDamageText.text = string.Format("{0}%", 0);
                this.m_resistanceText.text = string.Format("{0}", 0);
                this.m_accuracyText.text = string.Format("{0}", 0);
                this.m_hpAddText.text = string.Empty;
                this.m_atkAddText.text = string.Empty;
                this.m_defAddText.text = string.Empty;
                this.m_atkSpdAddText.text = string.Empty;
                this.m_criticalRateAddText.text = string.Empty;
                this.m_criticalDamageAddText.text = string.Empty;
                this.m_resistanceAddText.text = string.Empty;
                this.m_accuracyAddText.text = string.Empty;
            }

            // 세트 정보.
            RefreshSetEffect(characterInfo, equipItem);
        }

        /// <summary>
        /// Every line is cleared first because AddSetEffectDescText writes only into empty slots.
        /// </summary>
        private void RefreshSetEffect(GameCharacterInfo characterInfo, EquipmentInfo equipItem = null)
        {
            // 초기화
            foreach (var setDescText in this.m_setEffectDescs)
            {
                setDescText.text = string.Empty;
            }

            // 정보 채우기
            if (characterInfo != null)
            {
                bool setActiveCompleted = false; // 풀장착 여부.

                // Keys are set IDs and values are the equipped pieces of that set; sets that
                // GameData does not know are skipped.
                var setEquipListList = characterInfo.GetSetEquippedInfoListList();
                foreach (var setEquipList in setEquipListList)
                {
                    var setData = Singleton<GameData>.Instance.GetSetItemData(setEquipList.Key);
                    if (setData == null)
                        continue;

                    var equippedCount = setEquipList.Value.Count;
                    // The positive check also keeps the division below from dividing by zero.
                    if (setData.RequirePieceNumber1 > 0 && equippedCount >= setData.RequirePieceNumber1)
                    {
                        // How many times the bonus applies: 5 pieces of a 2-piece set give 2, and
                        // the bonus is listed twice.
                        var setCount = equippedCount / setData.RequirePieceNumber1;

                        // 풀장착 여부.
                        if (equipItem != null && equipItem.Data.SetItemID == setData.ID)
                        {
                            // Counts as complete only when the pieces fill whole bonuses exactly:
                            // 4 pieces of a 2-piece set pass, 5 do not; only the set of equipItem
                            // is checked.
                            if (setActiveCompleted == false && equippedCount == (setCount * setData.RequirePieceNumber1))
                                setActiveCompleted = true;
                        }

                        for (int i = 0; i < setCount; i++)
                            AddSetEffectInfo(setData.AttributeType1, setData.AttributeValue1, setData.DescBuffId1);
                    }
                }

                // The highlight is never turned off here; see EnableStateUI.
                if (setActiveCompleted)
                {
                    this.m_setActiveEffectObject.SetActive(true);
                    SoundManager.PlaySFX("SE_Common_Equipment_Set");
                }

            }
        }

        /// <summary>
        /// Adds the attribute line, then the buff line if one is set; either line is skipped when
        /// GameData returns an empty string.
        /// </summary>
        private void AddSetEffectInfo(AttributeType attrType, int value, StringID buffDesc)
        {
            var attrText = Singleton<GameData>.Instance.GetAttributeInfoText(attrType, value);
            if (attrText != string.Empty)
            {
                this.AddSetEffectDescText(m_setEffectDescs, attrText);
            }

            if (buffDesc != StringID.None)
            {
                var buffText = Singleton<GameData>.Instance.GetString(buffDesc);
                if (buffText != string.Empty)
                {
                    this.AddSetEffectDescText(m_setEffectDescs, buffText);
                }
            }
        }

        /// <summary>
        /// Writes into the first empty slot; when every slot is filled, the text is dropped.
        /// </summary>
        private void AddSetEffectDescText(Text[] descTexts, string desc)
        {
            foreach (var each in descTexts)
            {
                if (each.text.Length == 0)
                {
                    each.text = desc;
                    break;
                }
            }
        }
    }
}
