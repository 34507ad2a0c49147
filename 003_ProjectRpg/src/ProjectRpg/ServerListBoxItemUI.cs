/*
 * One toggle row in a server list: it shows the server name in upper case and reports selection
 * through a callback. SetupUi puts the toggle into a shared ToggleGroup, so only one row in the
 * group stays on. OnSelectServer forwards the displayed name whenever the toggle turns on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ServerListBoxItemUI : BaseUI
    {
        [SerializeField]
        private Toggle m_toggle = null;

        [SerializeField]
        private Text m_serverName = null;

        public event Action<string> OnActionSelectServer = null;

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Clearing the handler on close means the row holds no reference to its caller's
            // callback afterwards.
            OnActionSelectServer = null;
        }


        public void SetupUi(string serverName, ToggleGroup toggleGroup, Action<string> onSelectServer)
        {
            m_serverName.text = serverName.ToUpper();
            m_toggle.group = toggleGroup;
            OnActionSelectServer = onSelectServer;
        }


        /// <summary>
        /// Only the on transition is reported; turning off is ignored. The name passed to the
        /// callback is the uppercased label text, not the original serverName argument.
        /// </summary>
        public void OnSelectServer(bool isOn)
        {
            if (isOn == true)
            {
                if(m_toggle.isOn == false)
                {
                    m_toggle.isOn = true;
                }

                if(OnActionSelectServer != null)
                {
                    OnActionSelectServer(m_serverName.text);
                }
            }
        }
    }
}
