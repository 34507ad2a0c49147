/*
 * Popup that holds the academy info panel and the technique list, switched by two toggles.
 * Initialize initialises both children and makes sure the info toggle is on. Closing the popup
 * closes both children. Building refresh events for the academy are forwarded to both children,
 * and events for other buildings are ignored. The back button destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class AcademyUI : PopupBaseUI
	{
		[SerializeField] AcademyInfoUI   m_academyInfoUI   	   = null;
		[SerializeField] AcademyTechListUI m_academyTechListUI = null;
		[SerializeField] Toggle          m_infoToggle          = null;

		public override void Initialize()
		{
			base.Initialize();

			m_academyInfoUI.Initialize();
			m_academyTechListUI.Initialize();

            if (m_infoToggle.isOn == false)
            {
                // The value is assigned only when it is off, so the info section is the one
                // showing after every Initialize.
                m_infoToggle.isOn = true;
            }
		}
		
		
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			m_academyInfoUI.CloseUI();
			m_academyTechListUI.CloseUI();
		}
		
		
		
		
		protected override void OnChainActions()
		{
			base.OnChainActions();

			Singleton<VillageInfoManager>.Instance.OnActionRefreshBuilding += RefreshBuildingInfo;
		}
		
		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			if(Singleton<VillageInfoManager>.IsApplicationIsQuitting == false)
			{
				Singleton<VillageInfoManager>.Instance.OnActionRefreshBuilding -= RefreshBuildingInfo;
			}
		}

		
		protected override void OnEventBackButton()
		{
            DestroyUI();
		}
		
		void RefreshBuildingInfo(BuildingID buildingID, int buildingLevel)
		{
			// Events for buildings other than the academy are ignored.
			if (buildingID == BuildingID.VillageAcademy)
			{
				m_academyInfoUI.RefreshBuildingInfo(buildingLevel);
				// The info panel takes the pushed level, while the list re-reads its levels from
				// VillageInfoManager.
				m_academyTechListUI.RefreshBuildingInfo();
			}
		}


		public void OnToggleInfoSection(bool isOn)
		{
			// The toggle that turns off reports false, and that call is ignored, so only the newly
			// selected section changes visibility.
			if(isOn == false) return;
			m_academyInfoUI.SetActive(true);
			m_academyTechListUI.SetActive(false);
		}
		
		public void OnToggleTechSection(bool isOn)
		{
            if (isOn == false) return;
            m_academyTechListUI.SetActive(true);
			m_academyInfoUI.SetActive(false);
		}
	}
}
