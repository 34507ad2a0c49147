/*
 * A toggle for one world. It is hidden and locked when that world's data is missing or disabled.
 * When switched on it raises OnActionWorldSelect with its WorldID, and it can open an info popup
 * for that world.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class DayOfWeekDungeonSelectToggleUI : BaseUI	
	{
		public event Action<WorldID> OnActionWorldSelect;


		// field
		[SerializeField]
		private Toggle			m_toggle;

		[SerializeField]
		private GameObject		m_openMark;
		
		[SerializeField]
		private WorldID			m_worldID;

		[SerializeField]
		private GameObject		m_InfoPanel;


		// property
		public WorldID WorldID { get { return m_worldID; } }

		public bool IsOn
		{
			get { return m_toggle.isOn; }
			set { m_toggle.isOn = value; }
		}

		public bool IsEnable
		{
			get { return m_toggle.interactable; }
			set
			{
				// A disabled world keeps the locked state set in Initialize. Otherwise, enabling
				// shows the open mark and hides the info panel, and disabling does the reverse.
				if (IsWorldDisable == true)
					return;

				m_toggle.interactable = value;
				m_openMark.SetActive(value);
				m_InfoPanel.SetActive(!value);
			}
		}
		
		public bool IsWorldDisable { get; private set; }


		public override void Initialize()
		{
			base.Initialize();


			WorldData worldData = Singleton<GameData>.Instance.GetWorldData(WorldID);

			IsWorldDisable = (worldData == null || worldData.IsDisable);
			gameObject.SetActive(!IsWorldDisable);

			if (IsWorldDisable == true)
			{
				m_toggle.interactable = false;
				m_openMark.SetActive(false);
				m_InfoPanel.SetActive(false);
			}
		}

		public void OnToggleValueChanged(bool isOn)
		{
			// Only a switch to on is reported; switching off raises nothing.
			if (isOn == true && OnActionWorldSelect != null)
				OnActionWorldSelect(WorldID);
		}

		public void OnClickInfo()
		{
			CommonItemInfoUI infoUI = UIManager.Instance.LoadUI<CommonItemInfoUI>();
			if (infoUI != null)
			{
				infoUI.SetUpDayofWeekDungeonInfo(WorldID);
			}
		}
	} 
}
