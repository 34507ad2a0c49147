/*
 * Fills an item detail panel with the icon, name and description that GameData returns for an item
 * type and id, and shows the amount label only for MoonStone items.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocol;


namespace ProjectRpg {
    public class GoldenCartItemInfoUI : BaseUI {
        [SerializeField] private RawImage m_icon;
        [SerializeField] private Text m_itemName;
        [SerializeField] private Text m_itenDesc;
        [SerializeField] private Text m_itemAmount;

        public void Setup(ItemType itemType, int itemId) {
            m_icon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemId);
            m_itemName.text = Singleton<GameData>.Instance.GetItemName(itemType, itemId);
            m_itenDesc.text = Singleton<GameData>.Instance.GetItemDesc(itemType, itemId);
            if (itemType == ItemType.MoonStone) {
                SetMoonStoneAmount(itemId);
            }
            else {
                m_itemAmount.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ids of 1000 or more show "5" and lower ids show "1"; for example id 1000 gives "5" and
        /// id 999 gives "1".
        /// </summary>
        private void SetMoonStoneAmount(int itemId) {
            m_itemAmount.gameObject.SetActive(true);
            m_itemAmount.text = itemId >= 1000 ? "5" : "1";
        }
    }
}
