/*
 * Language toggle entry. It hides itself when its language is not active, and when switched on it
 * raises OnActionSelectLanguege with its language.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class LanguegeToggle : MonoBehaviour
	{
		[SerializeField] private Toggle m_toggle;
		[SerializeField] private GameLanguageType m_gameLanguageType;

		public GameLanguageType GameLanguageType { get { return m_gameLanguageType; } }

		public event Action<GameLanguageType> OnActionSelectLanguege;

		public void Initialize()
		{
			gameObject.SetActive(LanguageInfo.IsActiveLanguageType(GameLanguageType));
		}

		public void OnSelectLanguage(bool isOn)
		{
			if (isOn)
			{
				// Assigning isOn fires onValueChanged, which re-enters this method through the
				// listener added in Awake.
				if (!m_toggle.isOn)
				{
					m_toggle.isOn = true;
				}

				if (OnActionSelectLanguege != null)
				{
					OnActionSelectLanguege(m_gameLanguageType);
				}
			}
		}

		private void Awake()
		{
			if (m_toggle == null)
			{
				return;
			}

			// The listener is added only when a toggle is assigned.
			m_toggle.onValueChanged.AddListener(OnSelectLanguage);

		}
	}
}
