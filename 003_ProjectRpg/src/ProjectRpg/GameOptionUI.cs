/*
 * Options popup with three tabs, each shown by hiding all three and then enabling the chosen one.
 * Toggle callbacks act only when a toggle turns on, so the off event of the previous toggle
 * changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GameOptionUI : PopupBaseUI
	{
		[SerializeField] 
		private GameTabUI m_gameTabUI = null;
		
		[SerializeField] 
		private SubTabUI m_subTabUI = null;
		
		[SerializeField] 
		private InfoTabUI m_infoTabUI = null;
		
		[SerializeField] 
		private Toggle[] m_toggles = null;
		
		public override void Initialize()
		{
			base.Initialize();
			m_gameTabUI.Initialize();
			m_subTabUI.Initialize();
			m_infoTabUI.Initialize();

			DeactiveAll();
			
			// Unity's Toggle fires no change when isOn is already true, so the game tab is also
			// enabled directly.
			m_toggles[0].isOn = true;
			m_gameTabUI.SetActive(true);
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}
		
		private void DeactiveAll()
		{
			m_gameTabUI.SetActive(false);
			m_subTabUI.SetActive(false);
			m_infoTabUI.SetActive(false);
		}

		public void OnClickGameTab(bool isOn)
		{
			if (isOn)
			{
				DeactiveAll();
				m_gameTabUI.SetActive(true);
			}
		}
		
		public void OnClickSubTab(bool isOn)
		{
			if (isOn)
			{
				DeactiveAll();
				m_subTabUI.SetActive(true);
			}
		}
		
		public void OnClickInfoTab(bool isOn)
		{
			if (isOn)
			{
				DeactiveAll();
				m_infoTabUI.SetActive(true);
			}
		}
	}
}
