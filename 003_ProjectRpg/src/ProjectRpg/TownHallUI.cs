/*
 * Popup hosting the town hall info panel and technique list, switched by toggles. OnChainActions
 * subscribes to building, technique and honor-point events and forwards each one to both panels.
 * OnUnchainActions removes those handlers, skipping any singleton whose application is quitting.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TownHallUI : PopupBaseUI
    {
        [SerializeField] TownHallInfoUI m_townHallInfoUI;
        [SerializeField] TownHallSkillListUI m_townHallSkillListUI;
        [SerializeField] Toggle m_infoToggle;

        public override void Initialize()
        {
            base.Initialize();

            // Both child panels are initialized each time the popup is initialized.
            m_townHallInfoUI.Initialize();
            m_townHallSkillListUI.Initialize();

            // 토글은 기본 상태가 어떤건지 알려주어야 한다. 아이콘 상태 등.
            if (!m_infoToggle.isOn) {
                m_infoToggle.isOn = true;
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Closing the popup also closes both child panels.
            m_townHallInfoUI.CloseUI();
            m_townHallSkillListUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions ();
            Singleton<VillageInfoManager>.Instance.OnActionRefreshBuilding += RefreshBuildingInfo;
            Singleton<VillageInfoManager>.Instance.OnActionRefreshTechnique += OnResRefreshTechnique;
            Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint += OnResRefreshHonorPoint;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions ();
            // While the application is quitting, unsubscription is skipped, so Instance is not
            // touched then.
            if (!Singleton<VillageInfoManager>.IsApplicationIsQuitting) {
                Singleton<VillageInfoManager>.Instance.OnActionRefreshBuilding -= RefreshBuildingInfo;
                Singleton<VillageInfoManager>.Instance.OnActionRefreshTechnique -= OnResRefreshTechnique;
            }

            if(!Singleton<PlayerInfo>.IsApplicationIsQuitting) {
                Singleton<PlayerInfo>.Instance.OnActionSetHonorPoint -= OnResRefreshHonorPoint;
            }
        }

        protected override void OnEventBackButton()
        {
            // The back button destroys the popup rather than only hiding it.
            DestroyUI();
        }

        void RefreshBuildingInfo(BuildingID buildingID, int buildingLevel)
        {
            // Level changes of other buildings are ignored.
            if (buildingID == BuildingID.VillageTownHall) {
                m_townHallInfoUI.RefreshBuildingInfo (buildingLevel);
                m_townHallSkillListUI.RefreshBuildingInfo ();
            }
        }

        void OnResRefreshTechnique(TechniqueID id, int lv)
        {
            m_townHallInfoUI.RefreshTechnique (id);
            m_townHallSkillListUI.OnResRefreshTechnique (id, lv);
        }

        void OnResRefreshHonorPoint(int honorPoint)
        {
            m_townHallInfoUI.OnResRefreshHonorPoint ();
            m_townHallSkillListUI.OnResRefreshHonorPoint ();
        }

        public void OnToggleInfoSection(bool isOn) {
            // A toggle also reports being turned off. Ignoring false keeps the deselected toggle's
            // call from hiding the panel the other toggle just showed.
            if (!isOn) {
                return;
            }

            m_townHallInfoUI.SetActive (true);
            m_townHallSkillListUI.SetActive (false);
        }

        public void OnToggleTechSection(bool isOn) {
            if (!isOn) {
                return;
            }

            m_townHallSkillListUI.SetActive (true);
            m_townHallInfoUI.SetActive (false);
        }
    }
}
