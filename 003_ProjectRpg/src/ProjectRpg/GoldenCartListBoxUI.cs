/*
 * Renders one product slot of the golden cart list and reports when the player selects it. SetUp
 * maps the product's state onto overlays: SlodOut and Open show the item as a character, equipment
 * or plain icon, other states show a locked placeholder, and only Open and Lock slots can be
 * toggled. The owning list sets SlotNum, the toggle group and the OnActionSelectSlot subscription,
 * and gets the slot number back through that event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Protocol;
using Debug = UnityEngine.Debug;


namespace ProjectRpg {
    public class GoldenCartListBoxUI : BaseUI {
        [SerializeField] private RawImage                 m_icon;
        [SerializeField] private CharacterBaseSlotUI      m_chrBaseSlotUI;
        [SerializeField] private EquipmentInfoBaseSlotUI  m_equipmentInfoBaseSlotUI;
        [SerializeField] private Text                     m_itemCount;
        [SerializeField] private Text                     m_itemName;
        [SerializeField] private RawImage                 m_costIcon;
        [SerializeField] private Text                     m_costText;
        [SerializeField] private Toggle                   m_toggle;
        [SerializeField] private GameObject               m_soldOut;
        [SerializeField] private GameObject               m_lock;
        [SerializeField] private GameObject               m_deactive;
        [SerializeField] private DOTweenAnimation         m_tween;
        [SerializeField] private GameObject               m_mainObject;
        /// <summary>
        /// Index assigned by the owning list; it is the value passed to OnActionSelectSlot.
        /// </summary>
        public int                      SlotNum { get; private set; }
        public event Action<int> OnActionSelectSlot;

        /// <summary>
        /// Sets the toggle and raises the selection event directly; Select(false) only clears the
        /// toggle, because OnClickItem ignores false.
        /// </summary>
        public void Select(bool isSelect) {
            m_toggle.isOn = isSelect;
            OnClickItem(isSelect);
        }

        public void SetSlotIdx(int idx) {
            SlotNum = idx;
        }
        
        public void SetToggleGroup(ToggleGroup group) {
            m_toggle.group = group;
        }
        
        /// <summary>
        /// A null info leaves the slot as it was, which the list relies on when it creates its
        /// empty slots.
        /// </summary>
        public void SetUp(GoldenCartProductInfo info) {
            if (null == info) {
                return;
            }

            m_toggle.interactable = info.ProductState == GoldenCartProductInfo.GoldenCartProductState.Open ||
                                    info.ProductState == GoldenCartProductInfo.GoldenCartProductState.Lock;
            m_soldOut.SetActive(info.ProductState == GoldenCartProductInfo.GoldenCartProductState.SlodOut);
            m_mainObject.SetActive(info.ProductState != GoldenCartProductInfo.GoldenCartProductState.SlodOut);
            m_itemName.text = Singleton<GameData>.Instance.GetItemName(info.ItemType, info.ItemId);
            // The price icon is looked up with id 0 for the price type, and the price gets group
            // separators, so 12500 reads as 12,500 in an English culture.
            m_costIcon.texture = Singleton<GameData>.Instance.GetItemIcon(info.PriceType, 0);
            m_costText.text = $"{info.Price:N0}";

            // All three content views are hidden first, so only the one chosen below stays visible
            // when the item type differs from the previous call.
            m_icon.gameObject.SetActive(false);
            m_chrBaseSlotUI.SetActive(false);
            m_equipmentInfoBaseSlotUI.SetActive(false);
            
            if (info.ProductState == GoldenCartProductInfo.GoldenCartProductState.SlodOut ||
                info.ProductState == GoldenCartProductInfo.GoldenCartProductState.Open) {
                switch (info.ItemType) {
                    case ItemType.Character : SetCharacterSlot((ChrID)info.ItemId); break;
                    case ItemType.Equipment : SetEquipSlot(info.EquipmentInfo); break;
                    default : SetItemSlot(info.ItemType, info.ItemId); break;
                }
                // m_lock still reflects the previous SetUp here, so the tween plays only when a
                // slot that was shown locked becomes Open or SlodOut; this check must come before
                // m_lock is hidden below.
                if (m_lock.activeSelf) {
                    m_tween.gameObject.SetActive(true);
                    m_tween.DORestart(true);
                }
                
                m_lock.SetActive(false);
                m_deactive.SetActive(false);
            } else {
                m_itemName.text = "Locked";
                m_lock.SetActive(true);
                m_deactive.SetActive(info.ProductState == GoldenCartProductInfo.GoldenCartProductState.Disable);
            }
        }
        
        /// <summary>
        /// Only a toggle turning on reports the slot; turning off stays silent.
        /// </summary>
        public void OnClickItem(bool isOn) {
            if (!isOn) {
                return;
            }

            OnActionSelectSlot?.Invoke(SlotNum);
        }
    
        private void SetCharacterSlot(ChrID chrID) {
            m_chrBaseSlotUI.SetActive(true);
            m_chrBaseSlotUI.SetCharacterInfo(chrID);
        }
        
        /// <summary>
        /// Missing equipment info or data leaves the equipment view hidden instead of passing nulls
        /// on.
        /// </summary>
        private void SetEquipSlot(EquipmentInfo equipmentInfo) {
            if (null == equipmentInfo || null == equipmentInfo.Data) {
                m_equipmentInfoBaseSlotUI.SetActive(false);
                return;
            }
            
            m_equipmentInfoBaseSlotUI.SetActive(true);
            m_equipmentInfoBaseSlotUI.SetEquipmentInfo(equipmentInfo, null);
        }
        
        private void SetItemSlot(ItemType itemType, int itemId) {
            m_icon.gameObject.SetActive(true);
            m_icon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemId);
            if (itemType == ItemType.MoonStone) {
                SetMoonStoneAmount(itemId);
            }
            else {
                m_itemCount.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Same amount rule as the item info panel: ids from 1000 up show "5", lower ids show "1".
        /// </summary>
        private void SetMoonStoneAmount(int itemId) {
            m_itemCount.gameObject.SetActive(true);
            m_itemCount.text = itemId >= 1000 ? "5" : "1";
        }
    }
}
