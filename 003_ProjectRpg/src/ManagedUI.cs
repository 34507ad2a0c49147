/*
 * Adds open-completion tracking on top of BaseUI. At Awake it picks up a DOTweenAnimation on a
 * direct child named "Main" and a DOTweenVisualManager under "OpenEffect". On Initialize it
 * rescales for the camera aspect and arranges for OnCompleteOpenUI to run: immediately for
 * preloaded UI, at the end of the frame when there is no tween, or when the open tween completes.
 * OnCompleteOpenUI marks the UI open, notifies UIManager unless preloaded, and raises
 * OnActionCompleteOpen. While open, the UI follows language changes; closing restores the tween
 * managers, notifies UIManager and removes the tween's runtime listeners.
 */
using System;
using DG.Tweening;
using ProjectRpg;
using UnityEngine;
using UnityEngine.Events;

public abstract class ManagedUI : BaseUI
{
	public bool IsCompleteOpen
	{
		get
		{
			return m_isCompleteOpenUI;
		}
	}

	public event Action OnActionCompleteOpen;

	private DOTweenAnimation m_openTween;
	private Coroutine m_openCoroutine;

	//UI Open Tween 완료 여부
	private bool m_isCompleteOpenUI;
	private DOTweenVisualManager m_openTweenVisualManager;
	[SerializeField] 
	protected CameraAspectUIScaleRevert m_cameraAspectUIScaleRevert;
	private DOTweenVisualManager m_openEffectTweenVisualManager;

	public override void Initialize()
	{
		base.Initialize();
		// base.Initialize runs first, so any serialized layout is restored before rescaling;
		// m_cameraAspectUIScaleRevert must be assigned in the inspector.
		m_cameraAspectUIScaleRevert.RefreshScale(GetComponent<RectTransform>(), UIManager.Instance.UICamera);


		m_isCompleteOpenUI = false;

		// Runs after the flag reset, because the preload path sets it back to true at once.
		InitData();
	}

	protected virtual void OnCompleteOpenUI()
	{
		m_isCompleteOpenUI = true;
		if (m_isPreloadUI == false)
		{
			UIManager.Instance.NotifyCompleteOpenManagedUI(this);
		}

		if(OnActionCompleteOpen != null)
		{
			OnActionCompleteOpen();
		}
	}

	protected override void MakeOpenTweener()
	{
		base.MakeOpenTweener();
		InitOpenTween();
		InitOpenEffectTween();
	}

	protected override void OnWillBeClosed()
	{
		base.OnWillBeClosed();
		// Putting the managers back to the pooling preset makes the next activation restart the
		// open tween from its start.
		SetActiveTweenManager(true);

		// Closes of preloaded UI are not reported, matching the skipped open notification.
		if (m_isPreloadUI == false)
		{
			UIManager.Instance.NotifyWillBeClosedManagedUI(this);
		}

		if (m_openTween != null && m_openTween.onComplete != null)
		{
			// Drops the runtime completion listener so a closed UI is not notified when its tween
			// finishes; persistent inspector listeners are left in place.
			m_openTween.onComplete.RemoveAllListeners();
		}
	}


	protected override void OnChainActions()
	{
		base.OnChainActions();
		LanguageInfo.OnActionChangedLanguage += OnEventChangedLanguage;
	}


	protected override void OnUnchainActions()
	{
		base.OnUnchainActions();
		LanguageInfo.OnActionChangedLanguage -= OnEventChangedLanguage;
	}

	protected override void SetActiveTweenManager(bool isActive)
	{
		SetTweenManager(m_openTweenVisualManager, isActive);
		SetTweenManager(m_openEffectTweenVisualManager, isActive);
	}


	protected virtual void OnEventChangedLanguage()
	{
	}

	private void InitData()
	{
		// A preloaded UI is treated as open immediately, without waiting for any animation.
		if (m_isPreloadUI)
		{
			OnCompleteOpenUI();
		}
		else
		{
			if (m_openTween == null)
			{
				// The coroutine handle is kept so OnDisable can stop it and complete the open
				// itself.
				m_openCoroutine = StartCoroutine(CoroutineUtil.AfterEndOfFrame(OnCompleteOpenUI));
			}
			else if (m_openTween.onComplete == null)
			{
				m_openTween.onComplete = new UnityEvent();
				m_openTween.onComplete.AddListener(OnCompleteOpenUI);
				// The tween's completion is routed through the event, which now calls
				// OnCompleteOpenUI.
				m_openTween.tween.OnComplete(m_openTween.onComplete.Invoke);
			}
			else if (m_openTween.onComplete.GetPersistentEventCount() == 0)
			{
				m_openTween.onComplete.RemoveListener(OnCompleteOpenUI);
				m_openTween.onComplete.AddListener(OnCompleteOpenUI);
				m_openTween.tween.OnComplete(m_openTween.onComplete.Invoke);
			}
		}
	}

	private void InitOpenTween()
	{
		Transform main = transform.Find("Main");
		if (main == null)
		{
			return;
		}

		m_openTween = main.GetComponent<DOTweenAnimation>();
		if (m_openTween == null)
		{
			return;
		}
		if (m_openTween.onComplete == null)
		{
			m_openTween.onComplete = new UnityEvent();
		}
		// Completion of the tween is forwarded to the onComplete event, which InitData later fills
		// with listeners.
		m_openTween.tween.OnComplete(m_openTween.onComplete.Invoke);

		m_openTweenVisualManager = m_openTween.gameObject.GetComponent<DOTweenVisualManager>();
		if (m_openTweenVisualManager == null)
		{
			// Adds a manager when none exists, so the restart and rewind behaviour always has a
			// component to configure.
			m_openTweenVisualManager = m_openTween.gameObject.AddComponent<DOTweenVisualManager>();
		}
		SetTweenManager(m_openTweenVisualManager, true);
	}

	private void InitOpenEffectTween()
	{
		Transform openEffectTransform = transform.Find("OpenEffect");
		if (openEffectTransform == null)
		{
			return;
		}

		// GetComponentInChildren can return null here; SetTweenManager then does nothing.
		m_openEffectTweenVisualManager = openEffectTransform.GetComponentInChildren<DOTweenVisualManager>();
		SetTweenManager(m_openEffectTweenVisualManager, true);
	}

	protected void SetTweenManager(DOTweenVisualManager tweenVisualManager, bool bActive)
	{
		if (tweenVisualManager == null)
		{
			return;
		}
		// When active, enabling restarts the tween from its spawn point and disabling rewinds it.
		// When inactive, both behaviours are None, so overdraw hide and show
		// (SetActiveByUiOverDraw) does not replay the open animation.
		if (bActive)
		{
			tweenVisualManager.preset = DG.Tweening.Core.VisualManagerPreset.PoolingSystem;
			tweenVisualManager.onEnableBehaviour = DG.Tweening.Core.OnEnableBehaviour.RestartFromSpawnPoint;
			tweenVisualManager.onDisableBehaviour = DG.Tweening.Core.OnDisableBehaviour.Rewind;
		}
		else
		{
			tweenVisualManager.onEnableBehaviour = DG.Tweening.Core.OnEnableBehaviour.None;
			tweenVisualManager.onDisableBehaviour = DG.Tweening.Core.OnDisableBehaviour.None;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Without a tween, completion waits on an end-of-frame coroutine, and coroutines do not
		// continue on a deactivated object. Completing here keeps the open from being left
		// pending.
		if (m_openTween == null && m_isCompleteOpenUI == false) //for miss scene_type UI
		{
			if (m_openCoroutine != null)
			{
				StopCoroutine(m_openCoroutine);
				m_openCoroutine = null;
			}
			OnCompleteOpenUI();
		}
	}
}
