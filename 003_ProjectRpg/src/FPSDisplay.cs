/*
 * Shows a frame-rate counter in a UI Text, refreshed every UpdateInterval seconds and tinted from
 * ZeroFPSColor through LowLimitColor to TargetFPSColor as the rate rises. Start hides the object
 * when BuildFlag.IsShowFPS is false; Update adds up per-frame rates and averages them at the end
 * of each interval.
 */
using UnityEngine;
using UnityEngine.UI;

/// ------------------------------------------------------------------------------------------------
[RequireComponent(typeof(Text))]
[RequireComponent(typeof(Outline))]
public class FPSDisplay : MonoBehaviour
{
	/// ------------------------------------------------------------------------------------------------
	/// <summary>
	/// 현재 FPS 표시를 업데이트 시키는 주기
	/// </summary>
	/// ------------------------------------------------------------------------------------------------
	public float UpdateInterval = 1.0f;
	public float TargetFPS = 60.0f;
	public float LowLimitFPS = 30.0f;


	private float m_accum; // FPS accumulated over the interval
	private int m_frames; // Frames drawn over the interval
	private float m_timeleft; // Left time for current interval

	private Text m_fpsText;

	public Color TargetFPSColor = new Color(0.3f, 1.0f, 0.3f);
	public Color LowLimitColor = new Color(1.0f, 1.0f, 0.3f);
	public Color ZeroFPSColor = new Color(1.0f, 0.3f, 0.3f);

	/// ------------------------------------------------------------------------------------------------
	void Start()
    {
        if (BuildFlag.IsShowFPS == false)
            this.gameObject.SetActive(false);

        m_timeleft = UpdateInterval;

        m_fpsText = GetComponent<Text>();
        if (m_fpsText != null)
            m_fpsText.color = TargetFPSColor;

        m_frames = 0;
	}

	void Update ()
	{
        if (m_fpsText == null)
            return;

		m_timeleft -= Time.deltaTime;
		// Each frame adds timeScale / deltaTime, its instantaneous rate scaled by game speed. For
		// example, 60 frames of 1/60 s at scale 1 sum to 3600 and average 60, while a paused game
		// at scale 0 reads 0.
		m_accum += Time.timeScale / Time.deltaTime;
		m_frames++;

		// Interval ended - update GUI text and start new interval
		if (m_timeleft <= 0.0)
		{
			float currentFPS =  m_accum / m_frames;
			m_fpsText.text = string.Format("{0:F2}", currentFPS);
			if( currentFPS < LowLimitFPS )
			{
				// Below LowLimitFPS the colour blends by fps / LowLimitFPS, so 15 fps with the
				// default limit of 30 sits halfway between ZeroFPSColor and LowLimitColor.
				m_fpsText.color = Color.Lerp( ZeroFPSColor, LowLimitColor, currentFPS / LowLimitFPS);
			}
			else if( currentFPS < TargetFPS )
			{
				// Between the limits, 45 fps with the defaults 30 and 60 gives (45-30)/(60-30) =
				// 0.5, halfway toward TargetFPSColor.
				m_fpsText.color = Color.Lerp( LowLimitColor, TargetFPSColor, Mathf.Clamp((currentFPS - LowLimitFPS) / (TargetFPS - LowLimitFPS), 0f, 1f) );
			}
			else
			{
				m_fpsText.color = TargetFPSColor;
			}

			m_timeleft = UpdateInterval;
			m_accum = 0.0f;
			m_frames = 0;
		}
	}
}
