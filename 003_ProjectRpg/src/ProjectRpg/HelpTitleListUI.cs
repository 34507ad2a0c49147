/*
 * Builds the help title list from GameData, one toggle item per entry keyed by help id, and then
 * selects the HelpData01 item so its content shows at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class HelpTitleListUI : ScrollListBoxUI<HelpDataType, HelpTitleListItemUI>
    {
        [SerializeField] ToggleGroup m_toggleGroup;

        public event Action<HelpDataType> OnActionSelect;

        public void SetList(Action<HelpDataType> onSelectTitle)
        {
            // Items receive the delegate held now; later changes to this event do not reach items
            // already built.
            OnActionSelect = onSelectTitle;
            ClearListItems();

            foreach (var helpData in GameData.Instance.HelpDataList)
            {
                // None entries are skipped and get no item.
                if (helpData.ID == HelpDataType.None)
                    continue;

                var item = AddListItem<HelpTitleListItemUI>(helpData.ID, m_listRoot);

                if (item != null)
                {
                    item.SetUp(helpData, OnActionSelect, m_toggleGroup);
                }
            }

            // 0번째를 클릭한 효과
            var firstItem = GetListItem(HelpDataType.HelpData01);

            // If HelpData01 has no item, nothing starts selected.
            if (firstItem != null)
            {
                firstItem.OnSelect(true);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            OnActionSelect = null;
        }
    }
}
