/*
 * Shows the menu for a visited village and lays out its three buttons according to whether the
 * visited player is a friend. Initialize records the starting world positions of the friend,
 * arena-defence and hero buttons as three slots, so it must run before SetActive(true), which
 * indexes those slots. Friend visits keep the recorded order. Other visits hide the friend button,
 * move the other two buttons one slot forward and park the hidden button in the last slot.
 */
namespace ProjectRpg
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [System.Serializable]
    public class FriendVillageMenuUI
    {
        [SerializeField]
        private GameObject m_menuRootObject;

        [SerializeField]
        private Button m_heroButton;

        [SerializeField]
        private Button m_arenaDefenceButton;

        [SerializeField]
        private Button m_friendButton;

        /// <summary>
        /// Slots 0, 1 and 2 hold the starting positions of the friend, arena-defence and hero
        /// buttons, in that order, as recorded by Initialize.
        /// </summary>
        private readonly List<Vector3> m_buttonPoitionList = new List<Vector3>(3);

        public void Initialize()
        {
            m_buttonPoitionList.Add(m_friendButton.transform.position);
            m_buttonPoitionList.Add(m_arenaDefenceButton.transform.position);
            m_buttonPoitionList.Add(m_heroButton.transform.position);

            // Starts hidden, so a layout is applied only when the menu is shown for a visit.
            SetActive(false);
        }

        public void SetActive(bool isActive)
        {
            m_menuRootObject.SetActive(isActive);
            if (isActive)
            {
                // The friend state is read from VisitPlayerInfo each time the menu is shown, so
                // the layout follows the current visit.
                if (Singleton<VisitPlayerInfo>.Instance.IsFriend)
                {
                    SetupFriendUserVillage();
                }
                else
                {
                    SetupOtherUserVillage();
                }
            }
        }

        private void SetupFriendUserVillage()
        {
            m_menuRootObject.SetActive(true);
            m_friendButton.gameObject.SetActive(true);

            m_friendButton.transform.position = m_buttonPoitionList[0];
            m_arenaDefenceButton.transform.position = m_buttonPoitionList[1];
            m_heroButton.transform.position = m_buttonPoitionList[2];
        }

        private void SetupOtherUserVillage()
        {
            m_menuRootObject.SetActive(true);

            m_arenaDefenceButton.transform.position = m_buttonPoitionList[0];
            m_heroButton.transform.position = m_buttonPoitionList[1];
            m_friendButton.gameObject.SetActive(false);
            m_friendButton.transform.position = m_buttonPoitionList[2];
        }
    }
}
