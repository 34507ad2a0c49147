/*
 * Singleton facade that passes login, UI, push, market and config calls to one IPlatformManager
 * component, which it creates the first time it is used. The component is added to a new
 * GameObject named EGLSManager. Before creating it, any object already found under that name is
 * destroyed. The event accessors forward add and remove straight to the component, so a handler
 * attaches to the component's own event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlatformManager : Singleton<PlatformManager> 
{
	private IPlatformManager platformManager;

	public PlatformManager()
	{

	}

	private IPlatformManager m_platformManager
	{
		get
		{
			// The comparison is on the interface reference, not on Unity's overloaded object
			// equality, so once the field is assigned this getter never creates the component
			// again.
			if (null == platformManager)
			{
				var obj = GameObject.Find("EGLSManager");
				if (null != obj)
				{
					// Removes an EGLSManager object found by name, so the object created below
					// does not sit beside an earlier one.
					GameObject.DestroyImmediate(obj);
				}
				obj = new GameObject("EGLSManager");
				platformManager = obj.AddComponent<EGLSManager>() as IPlatformManager;
			}
			return platformManager;	
		}
		
	}

	public void Init()
	{
		m_platformManager.Init();
	}

	public bool IsDebugModeMember(string no)
	{
		return m_platformManager.IsDebugModeMember(no);
	}

	public string GetConfigInfo(string key)
	{
		return m_platformManager.GetConfigInfo(key);
	}
	

	public void InvokeRequestLogin(Action onActionSuccessLogin)
	{
		m_platformManager.InvokeRequestLogin(onActionSuccessLogin);
	}

	public void InvokeRequestLogOut()
	{
		m_platformManager.InvokeRequestLogOut();
	}

	public void InvokeRequestLaunchUi(StoveSDK.StoveLaunchUI type)
	{
		m_platformManager.InvokeRequestLaunchUi(type);
	}

	public void InvokeRequestLaunchUiPopUpNoticeManual(DaStoveManager.NoticeType noticeIndex)
	{
		m_platformManager.InvokeRequestLaunchUiPopUpNoticeManual(noticeIndex);
	}

	public void InvokeRequestSetCharacter(long characterNo)
	{
		m_platformManager.InvokeRequestSetCharacter(characterNo);
	}

	public void InvokeRequestGetPushInfo(Action<bool> onResult)
	{
		m_platformManager.InvokeRequestGetPushInfo(onResult);
	}

	public void InvokeRequestSetPushInfo(bool isActive, Action<bool> onResult)
	{
		m_platformManager.InvokeRequestSetPushInfo(isActive, onResult);
	}
	
	public void InvokeRequestGetMarketItemList()
	{
		m_platformManager.InvokeRequestGetMarketItemList();
	}
	
	/// <summary>
	/// Subscribing or unsubscribing creates the component if needed; the handler is stored on the
	/// component's event, not in this class.
	/// </summary>
	public event Action<List<MarketItemInfo>> OnActionSuccessStoveGetMarketItemList
	{
		add
		{
			m_platformManager.OnActionSuccessStoveGetMarketItemList += value;
		}
		remove
		{
			m_platformManager.OnActionSuccessStoveGetMarketItemList -= value;
		}
	}

	public event Action OnActionSuccessStoveSetCharacter
	{
		add
		{
			m_platformManager.OnActionSuccessStoveSetCharacter += value;
		}
		remove
		{
			m_platformManager.OnActionSuccessStoveSetCharacter -= value;
		}
	}

	#region properties
	/// <summary>
	/// Reads the backing field directly rather than the lazy getter, so it returns null until
	/// another member has created the component.
	/// </summary>
	public EGLSManager eglsManager => platformManager as EGLSManager;

	public event Action<DaStoveManager.AccountType> OnActionSetAccountType
	{
		add
		{
			m_platformManager.OnActionSetAccountType += value;
		}
		remove
		{
			m_platformManager.OnActionSetAccountType -= value;
		}
	}

	/// <summary>
	/// Exposed as a plain delegate property rather than an event, so callers can read, overwrite or
	/// combine it; each access goes through the lazily created component.
	/// </summary>
	public Action OnActionSetConfigInfos
	{
		get
		{
			return m_platformManager.OnActionSetConfigInfos;
		}

		set
		{
			m_platformManager.OnActionSetConfigInfos = value;
		}
		
	}

	public DaStoveManager.AccountType LoginAccountType
	{
		get
		{
			return m_platformManager.LoginAccountType;
		}
	}


	public bool IsValidServerList
	{
		get
		{
			return m_platformManager.IsValidServerList;
		}
	}

	public bool IsEnableStovePush
	{
		get
		{
			return m_platformManager.IsEnableStovePush;
		}
	}

	public Dictionary<string, string> ConfigInfos
	{
		get
		{
			return m_platformManager.ConfigInfos;
		}

		
	}
	#endregion

}
