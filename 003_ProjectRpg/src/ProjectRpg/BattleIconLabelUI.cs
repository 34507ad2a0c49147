/*
 * Plays a battle label that shows an icon texture beside its text, then restarts the optional
 * DOTween text animation if one is assigned. The three Play overloads differ only in which base
 * Play they forward to, and only the color overload also turns off target following.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	class BattleIconLabelUI : BattleLabelUI
	{
		[SerializeField]
		private RawImage m_icon;

		[SerializeField]
		private DG.Tweening.DOTweenAnimation m_textTween;

		public void Play(Texture icon, string text, Vector3 startPos, Color color)
		{
			isFollowTarget = false;

			SetIcon(icon);
			Play(text, startPos, color);

			if (m_textTween != null)
			{
				m_textTween.DORestart(true);
			}
		}

		public void Play(Texture icon, string text, Vector3 startPos)
		{
			SetIcon(icon);
			Play(text, startPos);

			if (m_textTween != null)
			{
				m_textTween.DORestart(true);
			}
		}

		public void Play(Texture icon, string text)
		{
			SetIcon(icon);
			Play(text, string.Empty);

			if (m_textTween != null)
			{
				m_textTween.DORestart(true);
			}
		}

		private void SetIcon(Texture iconTexture)
		{
			m_icon.texture = iconTexture;
		}
	}
}
