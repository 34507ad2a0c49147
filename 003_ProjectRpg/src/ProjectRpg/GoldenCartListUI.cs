/*
 * Builds a fixed list of twelve golden cart slots on the first Initialize and relays each slot's
 * selection upward as OnActionSelectSlot. The slot index serves as the list key and as the product
 * slot number passed to GoldenCartManager when a slot is refreshed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg {
    public class GoldenCartListUI : ScrollListBoxUI<int, GoldenCartListBoxUI> {
        [SerializeField] private ToggleGroup m_toggleGroup;

        public event Action<int> OnActionSelectSlot;

        public override void Initialize() {
            base.Initialize();

            if (m_isFirstLoad) {
                // Slots start empty because SetUp(null) returns at once; their content arrives
                // later through RefreshItemData.
                for (int i = 0; i < 12; ++i) {
                    var listBox = AddListItem(i, m_listRoot);
                    listBox.SetUp(null);
                    listBox.SetSlotIdx(i);
                    listBox.SetToggleGroup(m_toggleGroup);
                    listBox.OnActionSelectSlot += SelectSlot;
                }
                m_isFirstLoad = false;
            }
            
            // Stops any leftover scroll momentum every time the list is initialized.
            m_scrollRect.StopMovement();
        }


        public void RefreshItemData(int slotNum) {
            GoldenCartListBoxUI slot = GetListItem(slotNum);
            if (null == slot) {
                return;
            }
            slot.SetUp(Singleton<GoldenCartManager>.Instance.GetCartProductInfo(slotNum));
        }


        public void SelectItem(int slotNum, bool isSelect = true) {
            GoldenCartListBoxUI slot = GetListItem(slotNum);
            if (null == slot) {
                return;
            }

            slot.Select(isSelect);
        }

        private void SelectSlot(int slotNum) {
            OnActionSelectSlot?.Invoke(slotNum);
        }
    }
}
