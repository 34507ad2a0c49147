/*
 * Village notice button that toggles a menu panel and shows the server clock. The panel is closed
 * on both enable and disable. While the object is enabled, the clock is written at once and then
 * refreshed every 30 seconds, and disabling cancels that timer.
 */
namespace ProjectRpg
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class VillageNoticeMenuUI : BaseUI
    {
        [SerializeField]
        private Text m_serverTimeText;

        [SerializeField]
        private GameObject m_menuPanelObject;

        /// <summary>
        /// The panel's own active flag is the only open or closed state.
        /// </summary>
        public bool IsOpenMenuPanel { get { return m_menuPanelObject.activeSelf; } }

        public override void Initialize()
        {
            base.Initialize();
            m_menuPanelObject.SetActive(false);
        }

        public void OnClickUI()
        {
            OpenMenuPanel(!IsOpenMenuPanel);
        }

        public void OnClickPopupPanelUI()
        {
            // A tap on the popup area only ever closes the panel and never opens it.
            if (IsOpenMenuPanel)
            { 
                OpenMenuPanel(false);
            }
        }

        private void OpenMenuPanel(bool isOpen)
        {
            if (IsOpenMenuPanel != isOpen)
            { 
                m_menuPanelObject.SetActive(isOpen);
            }
        }

        private void UpdateServerTime()
        {
            // Server time is UTC plus the player's BaseUtcOffset; for example, 03:05 UTC with a +9
            // hour offset gives 12:05, formatted as the AM/PM designator followed by 12-hour time.
            DateTime dateTime = DateTime.UtcNow.Add(Singleton<PlayerInfo>.Instance.BaseUtcOffset);
            m_serverTimeText.text = string.Format("{0:tt hh:mm}", dateTime);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            OpenMenuPanel(false);
            UpdateServerTime();
            // Invoked by name; the first repeat comes 30 seconds later because the line above has
            // already written the time.
            InvokeRepeating("UpdateServerTime", 30.0f, 30.0f);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            CancelInvoke();
            OpenMenuPanel(false);
        }
    }
}
