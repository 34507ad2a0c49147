/*
 * Scrolling server list keyed by name strings, with ServerListBoxItemUI rows and a shared
 * ToggleGroup. It exposes the selected server name. Initialize resets that selection to empty
 * before refreshing the list, and SelectServer only records the name it is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ServerListBoxUI : ScrollListBoxUI<string, ServerListBoxItemUI>
    {
        [SerializeField]
        private ToggleGroup m_toggleGroup;

        public string SelectedServerName { get; private set; }

        public override void Initialize()
        {
            base.Initialize();

            SelectedServerName = string.Empty;
            RefreshServerList();
        }


        private void RefreshServerList()
        {
        }

        private void SelectServer(string serverName)
        {
            SelectedServerName = serverName;
        }
    }
}
