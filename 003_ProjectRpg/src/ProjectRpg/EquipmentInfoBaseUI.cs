/*
 * Fills an equipment detail panel: the slot, a name line with strengthen level and rarity, the
 * equip type, attribute lines and set-bonus descriptions. SetEquipmentInfo runs SetBaseInfo, then
 * RefreshOptionInfo, then RefreshSetItemInfo. Set-bonus blocks and their lines are filled by
 * looking for the first Text whose text is empty. For that reason RefreshSetItemInfo clears them
 * all before adding. Subclasses can override SetEquipmentInfo and reuse the protected steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ProjectRpg
{
	public class EquipmentInfoBaseUI : BaseUI
	{
		/// <summary>
		/// One set-bonus block set up in the inspector. Title shows the required piece count, and
		/// DescList lines are filled in order from the first empty one.
		/// </summary>
		[System.Serializable]
		public class SetEffectDesc
		{
			public Text Title;
			public Text[] DescList;
		}

		[SerializeField] private EquipmentInfoBaseSlotUI m_slotUI;
		[SerializeField] private Text m_itemName;
		[SerializeField] private Text m_equipTypeName;
		[SerializeField] private Text m_basicAttributeText;
		[SerializeField] private Text[] m_optionTextList;
		[SerializeField] private Color m_equippedSetColor;
        [SerializeField] private Color m_unequippedSetColor;
        [SerializeField] private SetEffectDesc[] m_setEffectDescList;
        [SerializeField] private Color m_activatedSetEffectTitleColor;
        [SerializeField] private Color m_activatedSetEffectColor;
        [SerializeField] private Color m_deactivatedSetEffectColor;

        //--------------------------------------------------------------------------
        public virtual void SetEquipmentInfo(EquipmentInfo equipmentInfo, GameCharacterInfo ownerCharacterInfo = null)
        {
            // 상세정보가 비워지는 타이밍에 UI초기화를 시도하고 있다.
            if (equipmentInfo == null)
            {
                // Only the slot, the name and the type are reset here. Attribute and set-bonus
                // texts keep their earlier values.
                ClearInfo();
                return;
            }

            SetBaseInfo(equipmentInfo, ownerCharacterInfo);
            RefreshOptionInfo(equipmentInfo);
            RefreshSetItemInfo(equipmentInfo.Data, ownerCharacterInfo);
        }

        //--------------------------------------------------------------------------
        public void RefreshSetItemMark(GameCharacterInfo ownerCharacterInfo)
        {
            // Only items that belong to a set need their set mark refreshed for the given owner.
            if (m_slotUI.Data == null || m_slotUI.Data.SetItemID == SetItemID.None)
                return;

            m_slotUI.RefreshSetItemMark(ownerCharacterInfo);
        }

        //--------------------------------------------------------------------------
        protected void SetBaseInfo(EquipmentInfo equipmentInfo, GameCharacterInfo ownerCharacterInfo)
        {
            // 상세정보가 비워지는 타이밍에 UI초기화를 시도하고 있다.
            if (equipmentInfo == null)
            {
                ClearInfo();
                return;
            }

            m_slotUI.SetEquipmentInfo(equipmentInfo, ownerCharacterInfo);

            string nameText = Singleton<GameData>.Instance.GetString(equipmentInfo.Data.Name);
            string rarityText = Singleton<GameData>.Instance.GetRarityTypeString(equipmentInfo.Rarity,equipmentInfo.Data.IsUnique);
            string equipTypeText = Singleton<GameData>.Instance.GetEquipTypeString(equipmentInfo.Data.EquipType);

            // For example, StrengthenLevel 3 shows "+3 Name (Rarity)", while level 0 shows "Name
            // (Rarity)" with no prefix.
            if (equipmentInfo.StrengthenLevel > 0)
            {
                m_itemName.text = string.Format("+{0} {1} ({2})", equipmentInfo.StrengthenLevel, nameText, rarityText);
            }
            else
            {
                m_itemName.text = string.Format("{0} ({1})", nameText, rarityText);
            }

            // The name color comes from the rarity and the unique flag, the same inputs as the
            // rarity text.
            m_itemName.color = GameConstant.EquipmentSlotRarityColor.GetColor(equipmentInfo.Rarity, equipmentInfo.Data.IsUnique);
            m_equipTypeName.text = equipTypeText;
        }

        //--------------------------------------------------------------------------
        protected void RefreshOptionInfo(EquipmentInfo equipmentInfo)
        {
            // The equipment is turned into CharacterEquipmentData so the overload below can build
            // the attribute lines.
            RefreshOptionInfo(equipmentInfo.GetCharacterEquipmentData());
        }

        protected void RefreshOptionInfo(GameLogic.CharacterEquipmentData charEquipData)
        {
            // Entry 0 is the basic attribute. Later entries go into the option texts in order.
            List<string> attrInfoTextList = Singleton<GameData>.Instance.GetAttributeInfoTextList(charEquipData);

            int optionIndex = 0;
            for (int i = 0; i < attrInfoTextList.Count; ++i)
            {
                if (i == 0)
                {
                    // 기본 속성
                    m_basicAttributeText.text = attrInfoTextList[i];
                    continue;
                }

                // Entries beyond the number of option texts are dropped. For example, 4 entries
                // with 5 option texts puts entry 0 in the basic text and entries 1 to 3 in options
                // 0 to 2. Options 3 and 4 are emptied below.
                if (optionIndex < m_optionTextList.Length)
                {
                    m_optionTextList[optionIndex].text = attrInfoTextList[i];
                    ++optionIndex;
                }
            }

            // 남아도는 옵션 텍스트는 초기화해준다.
            for (; optionIndex < m_optionTextList.Length; ++optionIndex)
            {
                m_optionTextList[optionIndex].text = string.Empty;
            }
        }

        //--------------------------------------------------------------------------
        protected void RefreshSetItemInfo(EquipmentData equipmentData, GameCharacterInfo ownerCharacterInfo)
        {
            // A failed lookup or an item with no set clears every set-bonus block.
            SetItemData setItemData = Singleton<GameData>.Instance.GetSetItemData(equipmentData.SetItemID);
            if(setItemData == null || equipmentData.SetItemID == SetItemID.None)
            {
                ClearSetItemInfoText();
                return;
            }

            // Without an owner the count stays 0, so every set tier is drawn as not activated.
            int equippedSetItemNum = 0;
            if (ownerCharacterInfo != null)
            {
                List<EquipmentInfo> equippedEquipmentInfoList = ownerCharacterInfo.GetSetEquippedInfoList(setItemData.ID);
                equippedSetItemNum = equippedEquipmentInfoList.Count;
            }

            // All blocks must be empty before adding, because AddSetEffectInfo takes the first
            // block with an empty title.
            ClearSetEffectDescList();
            if (setItemData.RequirePieceNumber1 > 0)
            {
                // A tier whose required piece count is 0 is skipped. With 2 and 4 required and 3
                // pieces worn, the first tier is active and the second is not. Only the second
                // tier passes isPlus, so its lines get the "add" prefix.
                AddSetEffectInfo(setItemData.RequirePieceNumber1, setItemData.AttributeType1, setItemData.AttributeValue1, setItemData.DescBuffId1, (equippedSetItemNum >= setItemData.RequirePieceNumber1), false);
            }

            if (setItemData.RequirePieceNumber2 > 0)
            {
                AddSetEffectInfo(setItemData.RequirePieceNumber2, setItemData.AttributeType2, setItemData.AttributeValue2, setItemData.DescBuffId2, (equippedSetItemNum >= setItemData.RequirePieceNumber2), true);
            }
        }

        private void ClearSetItemInfoText()
        {
            ClearSetEffectDescList();
        }

        private void ClearSetEffectDescList()
        {
            foreach(SetEffectDesc effectDesc in m_setEffectDescList)
            {
                effectDesc.Title.text = string.Empty;

                foreach(Text desc in effectDesc.DescList)
                {
                    desc.text = string.Empty;
                }
            }
        }

        private void AddSetEffectInfo(int reqNum, AttributeType attrType, int value, StringID buffDesc, bool isActivate, bool isPlus)
        {
            // Inactive titles reuse the inactive description color, since there is no separate
            // inactive title color.
            Color titleColor = isActivate ? m_activatedSetEffectTitleColor : m_deactivatedSetEffectColor;
            Color descColor = (isActivate ? m_activatedSetEffectColor : m_deactivatedSetEffectColor);

            foreach(SetEffectDesc effectDesc in m_setEffectDescList)
            {
                // A non-empty title marks a block as taken. If every block is taken, the tier is
                // left out without notice.
                if (effectDesc.Title.text.Length > 0)
                    continue;

                // Title
                effectDesc.Title.text = string.Format("{0} {1}", reqNum, Singleton<GameData>.Instance.GetString(StringID.UiChaManageEquipmentInfoPopupSetEffect));
                effectDesc.Title.color = titleColor;

                // Effect
                string effectDescText = Singleton<GameData>.Instance.GetAttributeInfoText(attrType, value );
                // An empty attribute text is skipped so no blank line takes a slot.
                if(effectDescText != string.Empty)
                {
                    if(isPlus == true)
                    {
                        effectDescText = string.Format("{0} {1}",
                            Singleton<GameData>.Instance.GetString(StringID.UiChaManageEquipmentSetDescAdd), effectDescText);
                    }

                    AddSetEffectDescText(effectDesc.DescList, effectDescText, descColor);
                }

                // Buff
                if(buffDesc != StringID.None)
                {
                    string buffDescText = Singleton<GameData>.Instance.GetString(buffDesc);
                    if(buffDescText != string.Empty)
                    {
                        if(isPlus == true)
                        {
                            buffDescText = string.Format("{0} {1}",
                            Singleton<GameData>.Instance.GetString(StringID.UiChaManageEquipmentSetDescAdd), buffDescText);
                        }
                        AddSetEffectDescText(effectDesc.DescList, buffDescText, descColor);
                    }
                }

                // Each call fills exactly one block.
                break;
            }
        }

        private void AddSetEffectDescText(Text[] descTexts, string desc, Color color)
        {
            // The first empty line gets the text. If all lines are in use, the text is dropped.
            foreach(Text text in descTexts)
            {
                if(text.text.Length > 0)
                    continue;

                text.text = desc;
                text.color = color;
                break;
            }
        }

        private void ClearInfo()
        {
            m_slotUI.ResetUI();
            m_itemName.text = string.Empty;
            // The name color goes back to white, because SetBaseInfo had colored it by rarity.
            m_itemName.color = Color.white;
            m_equipTypeName.text = string.Empty;
        }
	}
}
