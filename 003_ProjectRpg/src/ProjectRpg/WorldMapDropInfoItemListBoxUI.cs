/*
 * Fills one entry of a world map equipment drop list: the name with its rarity, coloured by
 * rarity, a one-line attribute description, the equipment slot, and a tooltip for unique items.
 */
using UnityEngine;
using TouchScript.Gestures;
using UnityEngine.UI;
using Protocol;
using GameLogic;

namespace ProjectRpg
{
    public class WorldMapDropInfoItemListBoxUI : BaseUI
    {
        [SerializeField]
        EquipmentInfoBaseSlotUI m_slotUI;

        [SerializeField]
        Text m_itemName;

        [SerializeField]
        Text m_itemDesc;

        public void SetData(ScenarioWorldEquipDropData equipDropData)
        {
            EquipmentData equipmentData = Singleton<GameData>.Instance.GetEquipmentData(equipDropData.EquipmentID);
            // Unknown equipment is logged and the entry is left unchanged.
            if(equipmentData == null)
            {
                DalnoTix.LogError("not found EquipmentData : " + equipDropData.EquipmentID, true);
                return;
            }

            m_itemName.text = string.Format("{0}({1})", Singleton<GameData>.Instance.GetString(equipmentData.Name), Singleton<GameData>.Instance.GetRarityTypeString(equipDropData.Rarity, equipmentData.IsUnique));
            m_itemName.color = GameConstant.EquipmentSlotRarityColor.GetColor(equipDropData.Rarity, equipmentData.IsUnique);
            // Unique items compute attributes from a new equipment record at strengthen level 0
            // with no sub or strengthen options, and only the first attribute is shown; if none
            // come back, the description keeps its earlier text. Other items show the main
            // attribute for their equipment type at the dropped rank.
            if(equipmentData.IsUnique)
            {
                CharacterEquipmentData characterEquipmentData = new CharacterEquipmentData()
                {
                    id = equipDropData.EquipmentID,
                    Rank = equipDropData.Rank,
                    Rarity = equipDropData.Rarity,
                    StrengthenLevel = 0,
                    SubOptionDatas = null, 
                    StrengthenOptionDatas = null,
                };
                GameLogic.AttributeInfo[] attrInfos = CharacterAttributeCalculator.CalcEquipmentAttribute(characterEquipmentData);
                if(attrInfos.Length > 0)
                {
                    m_itemDesc.text = Singleton<GameData>.Instance.GetAttributeInfoText(attrInfos[0]);
                }
            }
            else
            {
                GameLogic.AttributeInfo info = CharacterAttributeCalculator.CalcMainAttributeInfo(equipmentData.EquipType, equipDropData.Rank);
                m_itemDesc.text = Singleton<GameData>.Instance.GetAttributeInfoText(info);
            }
            
            m_slotUI.SetEquipmentInfo(equipmentData, equipDropData.Rank, equipDropData.Rarity, 0, null);
            // Only unique items get a tooltip; for the others it is cleared so none remains on
            // this object.
            if (equipmentData.IsUnique)
                TooltipUtil.SetTooltip(gameObject, new EquipmentInfo(equipmentData, equipDropData.Rank, equipDropData.Rarity, 0), null);
            else
                TooltipUtil.ClearTooltip(gameObject);
        }
    }
}
