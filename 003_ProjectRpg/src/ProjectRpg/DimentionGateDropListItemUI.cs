/*
 * Row in the floor drop list showing one equipment item. SetEquipInfo fills the slot, the name
 * coloured by rarity and the basic attribute text, and keeps the EquipmentID. Clicking looks the
 * item up again by that id and opens the common equipment info popup for unique items.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class DimentionGateDropListItemUI : BaseUI
    {
        [SerializeField] EquipmentInfoBaseSlotUI m_slotUI;
        [SerializeField] Text m_itemName;
        [SerializeField] Text m_optionText;

        public EquipmentID EquipmentID { get; private set; }

        public void SetEquipInfo(EquipmentData equipData)
        {
            // Null data leaves the row and its EquipmentID unchanged.
            if (equipData == null)
                return;

            EquipmentID = equipData.ID;
            // Passes the item's own rank and rarity and no character, so the slot shows the item
            // without an owner.
            m_slotUI.SetEquipmentInfo(equipData, equipData.Rank, equipData.Rarity, 0, (GameCharacterInfo)null);
            m_itemName.text = Singleton<GameData>.Instance.GetString(equipData.Name);
            // Colour comes from rarity and the unique flag together.
            m_itemName.color = GameConstant.EquipmentSlotRarityColor.GetColor(equipData.Rarity, equipData.IsUnique);
            m_optionText.text = Singleton<GameData>.Instance.GetAttributeInfoText(equipData.BasicAttributeType, equipData.BasicAttributeValue);
        }

        public void OnClickItem()
        {
            var equipData = Singleton<GameData>.Instance.GetEquipmentData(EquipmentID);
            if (equipData == null)
                return;

            // A click on a non-unique item does nothing.
            if(equipData.IsUnique)
            {
                var equipInfoUI = UIManager.Instance.LoadUI<CommonEquipInfoUI>();
                equipInfoUI.SetEquipmentInfo(new EquipmentInfo(equipData), null, false);
            }
        }

    }
}
