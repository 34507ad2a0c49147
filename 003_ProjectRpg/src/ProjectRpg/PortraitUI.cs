/*
 * Drives one cutscene portrait image. SetPortrait loads a texture and starts at most one effect: a
 * fade coroutine that animates the image's alpha over DefaultFadeTime, or a shake coroutine that
 * jitters the transform around a stored position. Fade and shake share the timing fields, and each
 * entry point stops all coroutines first, so only the newest effect runs. RefreshUI either dims a
 * portrait flagged to stay visible or clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace ProjectRpg
{
    public class PortraitUI : BaseUI
    {
        public enum FadeType { FadeOut, FadeIn }
        
        public const float DefaultFadeTime = 0.5f;
        [SerializeField]
        private RawImage m_portraitImage;

        private float m_beginTime;
        private float m_elapseTime;
        private float m_fadeTime;
        private Vector3 m_pos;
        private bool m_isShaking;
        /// <summary>
        /// Set on every SetPortrait call; when true, RefreshUI keeps the portrait shown but tinted
        /// with m_notAttentionColor instead of hiding it.
        /// </summary>
        private bool m_isAlphaOnEnd;

        public FadeType Type { get; private set; }
        private Color m_color = Color.white;

        private float m_shakeTime = 2.0f;
        private float m_shakePower = 0.3f;
        /// <summary>
        /// Opaque dark grey tint with alpha 1, so a portrait is darkened rather than faded.
        /// </summary>
        private Color m_notAttentionColor = new Color( 0.2f, 0.2f, 0.2f, 1.0f);
        public void SetPortrait(string portraitName, NpcEffect npcEffect, bool isAlphaOnEnd)
        {
            // A null or empty name, or the literal "None", hides the portrait; the previous
            // texture and color are then left as they were.
            bool bActive =
                !(string.IsNullOrEmpty(portraitName) || portraitName == "None");
            m_isAlphaOnEnd = isAlphaOnEnd;
            if (bActive)
            {
                m_portraitImage.texture = Singleton<GameData>.Instance.GetImage(portraitName, true);
                m_portraitImage.color = Color.white;
                m_color = m_portraitImage.color;
            }
            SetActive(bActive);
            // Coroutines are stopped before the position is restored, so a shake cut off mid-way
            // cannot move the transform again after it has been put back.
            StopAllCoroutines();
            RestoreShakePosition();
            // Any other effect value leaves the image as set above, with no animation.
            switch (npcEffect)
            {
                case NpcEffect.FadeIn:
                    FadeIn();
                    break;
                case NpcEffect.FadeOut:
                    FadeOut();
                    break;
                case NpcEffect.Vibration_Short:
                case NpcEffect.Vibration_Normal:
                case NpcEffect.Vibration_Long:
                    StartCoroutine(ShakeProcess());
                    break;
            }
        }

        /// <summary>
        /// Puts back the position a shake stopped early left offset.
        /// </summary>
        private void RestoreShakePosition()
        {
            if (m_isShaking)
            {
                transform.position = m_pos;
                m_isShaking = false;
            }
        }

        public void ClearUI()
        {
            SetActive(false);
            StopAllCoroutines();
            // Only alpha is reset, so the RGB of m_color, possibly the dim tint, stays until a
            // later SetPortrait with a visible name sets white.
            m_color.a = 1.0f;
            m_portraitImage.color = m_color;
            m_isAlphaOnEnd = false;
        }

        public void RefreshUI()
        {
            if (m_isAlphaOnEnd)
            {
                StopAllCoroutines();
                RestoreShakePosition();
                SetActive(true);
                m_color = m_notAttentionColor;
                m_portraitImage.color = m_color;
            }
            else
            {
                ClearUI();
            }
        }
        private void FadeOut()
        {
            if (!gameObject.activeSelf)
            {
                // A coroutine cannot start on an inactive GameObject, so the object is enabled
                // before StartCoroutine.
                gameObject.SetActive(true);
            }
            Type = FadeType.FadeOut;
            m_color.a = 1.0f;
            m_portraitImage.color = m_color;
            m_fadeTime = DefaultFadeTime;
            StartCoroutine(FadeProcess());
        }

        private void FadeIn()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            Type = FadeType.FadeIn;
            m_color.a = 0.0f;
            m_portraitImage.color = m_color;
            m_fadeTime = DefaultFadeTime;
            StartCoroutine(FadeProcess());
        }

        private IEnumerator FadeProcess()
        {
            // Starts from the alpha that FadeIn or FadeOut just wrote, so a fade in begins fully
            // transparent and a fade out fully opaque.
            m_color = m_portraitImage.color;
            m_elapseTime = 0.0f;
            m_beginTime = Time.time;

            if (m_fadeTime > 0.0f)
            {
                while (true)
                {
                    m_elapseTime = Mathf.Clamp(Time.time - m_beginTime,
                        0.0f, m_fadeTime);
                    // Example with m_fadeTime 0.5: at 0.2 s, a fade in gives alpha 0.2/0.5 = 0.4
                    // and a fade out gives (0.5-0.2)/0.5 = 0.6.
                    float elapse = (Type == FadeType.FadeIn) ?
                        m_elapseTime : m_fadeTime - m_elapseTime;
                    m_color.a = Mathf.Clamp01(elapse / m_fadeTime);
                    m_portraitImage.color = m_color;
                    if (m_elapseTime >= m_fadeTime)
                    {
                        break;
                    }
                    yield return null;
                }
            }

            // Also covers a zero or negative fade time, which skips the loop and snaps to the end
            // alpha.
            m_color.a = Type == FadeType.FadeIn ? 1.0f : 0.0f;
            m_portraitImage.color = m_color;
        }

        private IEnumerator ShakeProcess()
        {
            m_elapseTime = 0.0f;
            m_beginTime = Time.time;
            // Each frame offsets from this saved start rather than from the last jittered spot, so
            // the jitter never drifts beyond m_shakePower.
            m_pos = transform.position;
            m_isShaking = true;

            if (m_shakeTime > 0.0f)
            {
                while (true)
                {
                    m_elapseTime = Mathf.Clamp(Time.time - m_beginTime, 0.0f,
                        m_shakeTime);
                    // insideUnitSphere scaled by 0.3 moves the portrait up to 0.3 world units in
                    // any direction, including z.
                    transform.position = m_pos + Random.insideUnitSphere * m_shakePower;
                    if (m_elapseTime >= m_shakeTime)
                    {
                        break;
                    }
                    yield return null;
                }
            }

            // Returns to the stored position; if the coroutine is stopped early, SetPortrait or
            // RefreshUI puts the portrait back there.
            transform.position = m_pos;
            m_isShaking = false;
        }
    }

}
