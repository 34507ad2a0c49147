/*
 * Provides the shared lifecycle for UI components. Initialize resets the state flags, optionally
 * restores a serialized RectTransform layout, and then lets subclasses subscribe through
 * OnChainActions. CloseUI fires and drops the close event, unsubscribes, and runs OnWillBeClosed.
 * DestroyUI closes first when needed and then hands the object to UIManager. Awake, Start and
 * OnDestroy are sealed, so subclasses hook in through MakeOpenTweener and the other virtual
 * methods.
 */
using System;
using JetBrains.Annotations;
using ProjectRpg;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseUI : UIBehaviour
{
	/// <summary>
	/// True only while CloseUI is running, so callbacks and sibling scans can tell that a UI is
	/// mid-close.
	/// </summary>
	public bool IsClosing
	{
		get; 
		private set;
	}

	[SerializeField]
	private bool m_isSerializeTransform;
	[SerializeField] 
	private RectTransformSerializer m_rectTransformSerializer;

	private bool m_isClosedUI;

	public bool IsClosedUI
	{
		get
		{
			return m_isClosedUI;
		}
	}

	//RuntimeMode에 따라 Model및 sfx출력 등에서 처리해야하는것 체크
	public bool IsHideModelAndSfx { get; private set; }

	public bool IsDestroyUIbyCreateOtherUI { get; private set; }

	public string PrefabName { get; set; }
	
	protected bool m_isFirstLoad = true;

	protected bool m_isPreloadUI;

	public event Action OnActionCloseUI;


	protected UILayer m_uiLayer;


	public virtual void Initialize()
	{
		IsClosing = false;
		m_isClosedUI = false;

		IsHideModelAndSfx = false;
		IsDestroyUIbyCreateOtherUI = false;
		m_uiLayer = UILayer.None;

		// The layout is restored only when flagged, and m_rectTransformSerializer must then be
		// assigned.
		if (m_isSerializeTransform)
		{
			m_rectTransformSerializer.Deserialize(transform as RectTransform);
		}

		OnChainActions();
	}

	public void CloseUI()
	{
		IsClosing = true;

		// Close listeners run once and are then dropped, so subscribers must register again for
		// each open.
		if (OnActionCloseUI != null)
		{
			OnActionCloseUI();
			OnActionCloseUI = null;
		}
		OnUnchainActions();

		// Subscriptions are removed before OnWillBeClosed runs, and IsClosing is still true during
		// that override.
		OnWillBeClosed();

		IsClosing = false;
		m_isClosedUI = true;

		// Clearing this means a later open counts as a normal open unless PreloadInitialize is
		// used again.
		m_isPreloadUI = false;
	}

	public void DestroyUI()
	{
		// Skips the close steps when the UI has already been closed, so they do not run twice.
		if (m_isClosedUI == false)
		{
			CloseUI();
		}

		m_isPreloadUI = false;

		UIManager.Instance.DestroyUI(this);
	}

	public void DestroyUIbyCreateOtherUI()
	{
		// The flag is set before destroying, so close overrides can read it; DarkBgUI.Disable uses
		// it to keep the backdrop up.
		IsDestroyUIbyCreateOtherUI = true;
		DestroyUI();
	}


	public void PreloadInitialize()
	{
		// The flag is set before Initialize so that subclass setup can skip the open wait and
		// manager notifications.
		m_isPreloadUI = true;
		Initialize();
	}

	public virtual void SetActive(bool isActive)
	{
		if (IsDestroyed())
		{
			return;
		}
		gameObject.SetActive(isActive);
	}

	public void SetActiveByUiOverDraw(bool isActive)
	{
		// Showing goes object, then tweens, then models; hiding reverses that order.
		if (isActive)
		{
			SetActive(true);
			SetActiveTweenManager(true);
			OnUnHideModelAndSfxInUI();
		}
		else
		{
			OnHideModelAndSfxInUI();
			SetActiveTweenManager(false);

			SetActive(false);
		}
	}

	public virtual void OnHideModelAndSfxInUI()
	{
		IsHideModelAndSfx = true;
	}

	public virtual void OnUnHideModelAndSfxInUI()
	{
		IsHideModelAndSfx = false;
	}

	public void SetUiLayer(UILayer uiLayer)
	{
		m_uiLayer = uiLayer;
	}

	/// <summary>
	/// 최상위 UI인 BaseUI 부터 LayerUI(Popup DungeonEntryUI, IngameUI...)인 UILayer and that return layer of UiRoot object
	/// </summary>
	/// <returns></returns>
	public UILayer GetRootUILayer()
	{
		// An explicitly set layer wins. Otherwise the walk up the parents delegates to the nearest
		// BaseUI ancestor, or stops at an object that UIManager reports as a root layer. With
		// neither, it warns and falls back to RuntimeLayer.
		if (m_uiLayer != UILayer.None)
		{
			return m_uiLayer;
		}

		for (Transform target = transform.parent; target != null; target = target.parent)
		{
			BaseUI targetPopupUI = target.GetComponent<BaseUI>();
			if (targetPopupUI != null)
			{
				return targetPopupUI.GetRootUILayer();
			}

			UILayer uiLayer;
			if (UIManager.Instance.TryIsRootUiLayerObject(target.gameObject, out uiLayer))
			{
				return uiLayer;
			}
		}

		DalnoTix.LogWarning("not found root ui layer(" + gameObject.name + ")", true);

		return UILayer.RuntimeLayer;
	}

	protected virtual void OnWillBeClosed()
	{
		IsHideModelAndSfx = false;
	}


	protected virtual void OnChainActions()
	{
	}


	protected virtual void OnUnchainActions()
	{
	}

	protected virtual void MakeOpenTweener()
	{
	}

	protected virtual void SetActiveTweenManager(bool isEnable)
	{
	}

	#region 

	/// <summary>
	/// Sealed so the open tween is always prepared at Awake, before any Initialize call.
	/// </summary>
	protected sealed override void Awake()
	{
		base.Awake();
		MakeOpenTweener();
	}

	protected sealed override void Start()
	{
		base.Start();
	}

	protected sealed override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion
}
