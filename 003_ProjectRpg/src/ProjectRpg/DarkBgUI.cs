/*
 * Manages a dimming or blur backdrop that sits as a sibling of popups under the same parent.
 * Enable fades it in, or pushes the blur texture stack when it is already visible, and then
 * reports to UIManager and applies the colour. Disable and Refresh scan the siblings from the last
 * child backwards for the topmost open Blur popup and re-enable for it; when none remains, the
 * backdrop fades out or hides. Fade coroutines end when m_currentFadeState changes. A completed
 * fade-in clears IsEnableBackground so UIManager can switch the background off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace ProjectRpg
{
	[RequireComponent(typeof(RawImage))]
	public class DarkBgUI : MonoBehaviour
	{
		private enum FadeState
		{
			In,
			Normal,
			Out
		}

		public enum BgType
		{
			Blur = 0,
			None = 1
		}

		/// <summary>
		/// Opaque light grey; its alpha of 1 is the fade-in target.
		/// </summary>
		private static readonly Color s_defaultColorBlur = new Color(0.74f, 0.74f, 0.74f, 1);

		[Range(0f, 2f)]
		public float FadeInTime;
		[Range(0f, 2f)]
		public float FadeOutTime;
		/// <summary>
		/// When false, EnableBackground returns early, so this backdrop never changes UIManager's
		/// background state.
		/// </summary>
		public bool UseBackgroundDisable = true;

		private Color m_bgColor;
		private Coroutine m_coroutineSetSibling;
		private FadeState m_currentFadeState = FadeState.Normal;

		private RawImage m_rawImage;
		private BackgroundBlurRenderTexture m_backgroundBlurRenderTexture;
		private UILayer m_uiLayer;
		public UILayer UiLayer { get { return m_uiLayer; } }


		public bool IsEnableBackground { get; private set; }

		public void SetUILayer(UILayer uiLayer)
		{
			m_uiLayer = uiLayer;
		}

		public void Reset()
		{
			DisableGameObject();
		}

		private void Awake()
		{
			m_backgroundBlurRenderTexture = GetComponent<BackgroundBlurRenderTexture>();
			m_rawImage = GetComponent<RawImage>();
		}

		private Color GetDarkBgColor(BgType type)
		{
			switch (type)
			{
				// Only Blur has a colour; any other type logs an error and returns red.
				case BgType.Blur:
					return s_defaultColorBlur;
				default:
					DalnoTix.LogError("GetDarkBgColor Error Type(: " + type + "), UILayer(" + m_uiLayer + ")");
					return Color.red;
			}
		}

		public void Enable(PopupBaseUI targetUI, bool isNewPopup = true)
		{
			m_bgColor = GetDarkBgColor(targetUI.DarkBgType);
			if (m_backgroundBlurRenderTexture != null)
			{
				// Colour mode is switched on exactly when the popup's type is not Blur.
				m_backgroundBlurRenderTexture.IsColorMode = (targetUI.DarkBgType == BgType.Blur) == false;
			}

			// Fades in when hidden or while fading out; the new state makes a running fade-out
			// coroutine stop, and the fade-in starts from zero alpha.
			if (gameObject.activeSelf == false || m_currentFadeState == FadeState.Out)
			{
				FadeActive(FadeState.In);
			}
			else if (m_backgroundBlurRenderTexture != null)
			{
				m_backgroundBlurRenderTexture.TextureStackUpdate(isNewPopup);
			}

			// The fade has already started at this point; a non-sibling target only logs and skips
			// PostEnable.
			if (targetUI.transform.parent != transform.parent)
			{
				DalnoTix.LogError("targetUI is not sibliing.");
				return;
			}

			// For a new popup, PostEnable waits until the end of the frame, and any earlier
			// pending wait is cancelled so only the latest target applies. Re-enabling for an
			// existing popup from Disable or Refresh applies at once.
			if (isNewPopup)
			{
				if (m_coroutineSetSibling != null)
				{
					StopCoroutine(m_coroutineSetSibling);
					m_coroutineSetSibling = null;
				}

				m_coroutineSetSibling = StartCoroutine(CoroutineUtil.AfterEndOfFrame(
					() =>
					{
						m_coroutineSetSibling = null;
						PostEnable(targetUI);
					}));
			}
			else
			{
				PostEnable(targetUI);
			}
		}


		private void PostEnable(PopupBaseUI targetUI)
		{
			UIManager.Instance.OnRuntimeDarkBgEnable(m_uiLayer, targetUI);
			m_rawImage.color = m_bgColor;
		}

		public void Disable(PopupBaseUI disableUi)
		{
			// A popup replaced by another UI leaves the backdrop as it is for the next popup.
			if (disableUi.IsDestroyUIbyCreateOtherUI)
			{
				return;
			}

			Transform siblingParent = transform.parent;
			// Without any children under the parent, the backdrop is hidden immediately, with no
			// fade.
			if (siblingParent.childCount <= 0)
			{
				DisableGameObject();
				return;
			}

			PopupBaseUI lastBgTypePopupUi = null;
			// Walks from the highest sibling index, the topmost in draw order, and skips the
			// closing popup, the backdrop, non-popups, closed or closing popups and non-Blur
			// popups. For example, with children [A Blur, B None, closing C], A is chosen.
			for (int i = siblingParent.childCount - 1; i >= 0; i--)
			{
				Transform sibling = siblingParent.GetChild(i);
				if (disableUi.transform == sibling || transform == sibling)
				{
					continue;
				}

				PopupBaseUI tempPopupUi = sibling.GetComponent<PopupBaseUI>();
				if (tempPopupUi == null)
				{
					continue;
				}

				if (tempPopupUi.IsClosedUI || tempPopupUi.IsClosing)
				{
					continue;
				}

				if (tempPopupUi.DarkBgType != BgType.Blur)
				{
					continue;
				}

				lastBgTypePopupUi = tempPopupUi;
				break;
			}

			if (lastBgTypePopupUi != null)
			{
				// Passing false applies PostEnable at once and leaves the blur texture stack as it
				// is.
				Enable(lastBgTypePopupUi, false);
			}
			else
			{
				FadeActive(FadeState.Out);
				UIManager.Instance.OnRuntimeDarkBgDisable(UiLayer);
			}
		}
		/// <summary>
		/// targetUI isActive refresh
		/// </summary>
		public void Refresh()
		{
			Transform siblingParent = transform.parent;
			PopupBaseUI bgPopupUi = null;
			for (int i = siblingParent.childCount - 1; i >= 0; i--)
			{
				Transform sibling = siblingParent.GetChild(i);
				// Unlike Disable, this scan judges popups by activeSelf instead of close flags,
				// and it hides without fading when none is found.
				if (transform == sibling || sibling.gameObject.activeSelf == false)
				{
					continue;
				}

				PopupBaseUI tempPopupUi = sibling.GetComponent<PopupBaseUI>();
				if (tempPopupUi == null)
				{
					continue;
				}

				if (tempPopupUi.DarkBgType != BgType.Blur)
				{
					continue;
				}

				bgPopupUi = tempPopupUi;
				break;
			}

			if (bgPopupUi != null)
			{
				Enable(bgPopupUi, false);
			}
			else
			{
				DisableGameObject();
			}
		}

		public void SetActive(bool bActive)
		{
			if (bActive)
			{
				gameObject.SetActive(bActive);
				EnableBackground(true);
			}
			else
			{
				DisableGameObject();
			}
		}

		private void DisableGameObject()
		{
			// Marks the background enabled and refreshes UIManager before deactivating, so the
			// scene background comes back when the backdrop goes.
			EnableBackground(true);
			gameObject.SetActive(false);
		}

		private void EnableBackground(bool isEnable)
		{
			if (UseBackgroundDisable == false)
			{
				return;
			}

			IsEnableBackground = isEnable;
			UIManager.Instance.RefreshEnableBackground();
		}

		private void FadeActive(FadeState state)
		{
			m_currentFadeState = state;
			if (state == FadeState.In)
			{
				gameObject.SetActive(true);
				// The object is activated first, because a coroutine can only be started on an
				// active object.
				StartCoroutine(FadeActiveStart(FadeState.In, FadeInTime));
			}
			else if (state == FadeState.Out)
			{
				EnableBackground(true);
				StartCoroutine(FadeActiveStart(FadeState.Out, FadeOutTime));
			}
		}

		private IEnumerator FadeActiveStart(FadeState state, float duration)
		{
			Color newColor = m_bgColor;

			float startTime = Time.time;
			float elapsedTime = 0;
			// With a duration of 0.5 s, 0.25 s in gives a fade of 0.5, so alpha is 0.5 either way;
			// 0.1 s into a fade-out gives alpha 0.8. A duration of 0 skips the loop.
			while (elapsedTime < duration)
			{
				elapsedTime = (Time.time - startTime);
				float fade = Mathf.Clamp01(elapsedTime / duration);
				if (state == FadeState.Out)
				{
					fade = 1 - fade;
				}
				newColor.a = m_bgColor.a * fade;
				m_rawImage.color = newColor;

				yield return new WaitForEndOfFrame();
				if (m_currentFadeState != state)
				{
					yield break;
				}
			}

			if (state == FadeState.In)
			{
				//페이드인 동작 후 EnableBackground false도 같이 동작할 경우에 background가 블렌딩될 시간이 없고 배경이 흑백처리됨.
				m_rawImage.color = m_bgColor;
				// Background disable happens only when the colour is effectively opaque, after one
				// more frame, and only if no fade-out has started since.
				if (m_rawImage.color.a > 0.999f)
				{
					yield return new WaitForEndOfFrame();
					if (m_currentFadeState == state)
					{
						EnableBackground(false);
					}
				}
			}
			else
			{
				// A completed fade-out ends with the backdrop deactivated.
				gameObject.SetActive(false);
			}
		}

		private void OnDisable()
		{
			// Deactivation ends the sibling coroutine, so the handle is dropped rather than
			// stopped later.
			m_coroutineSetSibling = null;
		}

		private void OnDestroy()
		{
			m_coroutineSetSibling = null;
		}
	}
}
