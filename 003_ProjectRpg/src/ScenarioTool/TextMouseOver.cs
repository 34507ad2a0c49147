/*
 * Logs a label's text on pointer hover. The text is read as a StringID name and resolved through
 * GameData. Pointer exit does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ScenarioTool
{
	public class TextMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private Text m_title;

		[SerializeField]
		private Text m_text;

		#region IPointerEnterHandler 멤버

		public void OnPointerEnter(PointerEventData eventData)
		{
			// Returns when there is no text component or its text is empty.
			if (m_text == null)
			{
				return;
			}

			if (string.IsNullOrEmpty(m_text.text))
			{
				return;
			}

			try
			{
				// Enum.Parse also accepts numeric strings. An undefined name throws, and the catch
				// turns any exception here into a "Not Found" log.
				var stringID = (StringID)System.Enum.Parse(typeof(StringID), m_text.text);
				Debug.Log(string.Format("{0} : {1}", m_title.text, Singleton<GameData>.Instance.GetString(stringID)));
			}
			catch (System.Exception)
			{
				Debug.Log(string.Format("{0} : Not Found [{1}] in StringID Enum", m_title.text, m_text.text));
			}
		}

		#endregion

		#region IPointerExitHandler 멤버

		public void OnPointerExit(PointerEventData eventData)
		{
		}

		#endregion
	}
}
