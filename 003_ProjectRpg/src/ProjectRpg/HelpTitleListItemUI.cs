/*
 * One selectable help title inside a toggle group; selecting it reports its help id to the
 * callback the list passed in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class HelpTitleListItemUI : BaseUI
    {
        [SerializeField] Toggle m_toggle;
        [SerializeField] Text m_title;

        private HelpDataType m_helpDataId;
        public event Action<HelpDataType> OnActionSelect;


        public void SetUp(HelpData helpData, Action<HelpDataType> onSelect, ToggleGroup toggleGroup)
        {
            // A null help data gives id None and an empty title.
            m_helpDataId = helpData == null ? HelpDataType.None : helpData.ID;
            m_toggle.group = toggleGroup;
            OnActionSelect = onSelect;
            m_title.text = helpData == null ? string.Empty : GameData.Instance.GetString(helpData.HelpTitleID);
        }

        /// <summary>
        /// Switching off does nothing; only the item being selected reports.
        /// </summary>
        public void OnSelect(bool isOn)
        {
            if (isOn)
            {
                // Lets the list select an item from code: the toggle is switched on so the group
                // turns the others off.
                if(!m_toggle.isOn)
                    m_toggle.isOn = true;
                        
                if(OnActionSelect != null)
                    OnActionSelect(m_helpDataId);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Cleared on close so no callback fires afterwards.
            OnActionSelect = null;
        }
    }
}
