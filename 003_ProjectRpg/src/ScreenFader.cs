/*
 * Fades a full-screen image for screen transitions as a singleton. FadeOut raises the alpha toward
 * 1 and FadeIn lowers it toward 0. Both scale the duration by the distance left and run
 * FadeProcess, which blocks UI raycasts through UIManager until the fade ends. Starting a fade
 * while one runs stops the old coroutine and first invokes its pending end callback. FadeIn
 * deactivates the fader when it finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : Singleton<ScreenFader>
{
	// constants

	public const float DefaultFadeTime = 0.50f;


	// definition

	public enum FadeType
	{
		FadeOut,
		FadeIn
	}


	// public

	public FadeType Type { get; private set; }

	public bool IsFading { get; private set; }


	public void FadeOut(float fadeTime = DefaultFadeTime, System.Action actionFadeEnd = null)
	{
		if (IsFading == true)
		{
			if (m_fadeCoroutine != null)
			{
				StopCoroutine(m_fadeCoroutine);
			}

			if (m_actionFadeEnd != null)
			{
				// Callers waiting on the interrupted fade are still notified before the new fade
				// begins.
				m_actionFadeEnd();

				m_actionFadeEnd = null;
			}
		}

		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
		}

		this.Type	  = FadeType.FadeOut;

		// The time is scaled by the distance left: at alpha 0.6 with fadeTime 0.5, the fade-out
		// takes 0.4 × 0.5 = 0.2 s.
		float current = Mathf.Clamp01(1f - m_fadeImage.color.a);

		m_fadeTime    = fadeTime * current;

		m_fadeCoroutine = StartCoroutine(FadeProcess(actionFadeEnd));
	}

	public void FadeIn(float fadeTime = DefaultFadeTime, System.Action actionFadeEnd = null)
	{
		if (IsFading == true)
		{
			if (m_fadeCoroutine != null)
			{
				StopCoroutine(m_fadeCoroutine);
			}

			if (m_actionFadeEnd != null)
			{
				m_actionFadeEnd();

				m_actionFadeEnd = null;
			}
		}

		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
		}

		this.Type     = FadeType.FadeIn;
		
		// At alpha 0.6 with fadeTime 0.5, the fade-in takes 0.3 s; at alpha 0 it takes no time.
		float current = m_fadeImage.color.a;

		m_fadeTime    = fadeTime * current;

		m_fadeCoroutine = StartCoroutine(FadeProcess(() =>
		{
			gameObject.SetActive(false);

			if (actionFadeEnd != null)
			{
				actionFadeEnd();
			}
		}));
	}


	// private

	[SerializeField] private Image m_fadeImage;

	private void Initialize()
	{
		var canvas = this.gameObject.GetComponent<Canvas>();

		if (canvas == null)
		{
			canvas = this.gameObject.AddComponent<Canvas>();

			// Only a newly added Canvas is configured: screen-space overlay with a high sorting
			// order, so the fade draws above other UI.
			canvas.renderMode   = RenderMode.ScreenSpaceOverlay;
			canvas.sortingOrder = 10000;
		}

		if (m_fadeImage == null)
		{
			// Without an assigned image, a black one is added on this object.
			m_fadeImage = this.gameObject.AddComponent<Image>();

			m_fadeImage.color = Color.black;
		}
	}

	private float m_beginTime;
	private float m_fadeTime;

	private Color m_color;
	private float m_elapseTime;

	/// <summary>
	/// Held so an interrupting fade can invoke it.
	/// </summary>
	private System.Action m_actionFadeEnd = null;

	private Coroutine m_fadeCoroutine;

	private IEnumerator FadeProcess(System.Action actionFadeEnd)
	{
		// Raycasts stay disabled for the fade; an interrupting fade disables them again and
		// re-enables them when it ends.
		ProjectRpg.UIManager.Instance.DisableUILayCastAll();

		this.IsFading       = true;
		this.m_actionFadeEnd = actionFadeEnd;

		m_color             = m_fadeImage.color;

		float startAlpha    = m_color.a;

		m_elapseTime        = 0.0f;

		m_beginTime         = Time.time;

		// A zero fade time skips the loop and snaps straight to the target.
		if (m_fadeTime > 0)
		{
			while (true)
			{
				m_elapseTime  = Mathf.Clamp(Time.time - m_beginTime, 0.0f, m_fadeTime);

				// For example, with fade time 0.2 s from a fully clear or opaque start, 0.05 s in,
				// alpha is 0.25 on FadeOut and 0.75 on FadeIn.
				float target  = this.Type == FadeType.FadeOut ? 1.0f : 0.0f;

				m_color.a     = Mathf.Lerp(startAlpha, target, m_elapseTime / m_fadeTime);

				m_fadeImage.color = m_color;

				if (m_elapseTime >= m_fadeTime)
				{
					break;
				}

				yield return new WaitForEndOfFrame();
			}
		}

		// Snaps to the exact target, since the last lerp step may have ended at the clamped time.
		m_color.a     = this.Type == FadeType.FadeOut ? 1.0f : 0.0f;

		m_fadeImage.color = m_color;

		this.IsFading = false;
		// Cleared before the callback, so a fade started from inside the callback does not run it
		// again.
		this.m_actionFadeEnd = null;

		ProjectRpg.UIManager.Instance.EnableUILayCastAll();

		if (actionFadeEnd != null)
		{
			actionFadeEnd();
		}
	}


	// overrides

	private void Awake()
	{
		Initialize();
	}
}
