/*
 * Start-screen UI. The touch area, the touch prompt and the dev-mode root all start hidden, and
 * SetEnableTouch shows the touch area and prompt together. A click is forwarded to OnActionClickUI
 * subscribers, which are dropped when the UI closes.
 */
using System;
using UnityEngine;

namespace ProjectRpg
{
	public class InitSceneMainUI : ManagedUI
	{
		[SerializeField] private GameObject m_touchToStartObject;
		[SerializeField] private GameObject m_touchAreaObject;
		[SerializeField] private GameObject m_devModeButtonRoot;

		public event Action OnActionClickUI;	//터치시 동작

		public override void Initialize()
		{
			base.Initialize();
			m_touchAreaObject.SetActive(false);
			m_touchToStartObject.SetActive(false);
			m_devModeButtonRoot.SetActive(false);
		}

		/// <summary>
		/// The touch area and its prompt are always shown or hidden as a pair.
		/// </summary>
		public void SetEnableTouch(bool isActive)
		{
			m_touchAreaObject.SetActive(isActive);
			m_touchToStartObject.SetActive(isActive);
		}

		public void OnClickChangeAccount()
		{
			Singleton<PlatformManager>.Instance.eglsManager.ShowLoginPanel();
		}

		public void OnClickUI()
		{
			if (OnActionClickUI != null)
			{
				OnActionClickUI();
			}
		}

		public void OnClickInputAccountButton()
		{
		}

		public void OnClickCreateAccountButton()
		{
		}

		public void OnClickCreateCustomAccountButton()
		{
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			// Subscribers are released on close, so a reopened screen starts with none.
			OnActionClickUI = null;
		}
	}
}
