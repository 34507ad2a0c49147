/*
 * Popup showing one character's details through a CharacterInfoBaseUI, with a button that switches
 * between the original and awakened forms. The full Setup stores rank, level, strengthen level and
 * equipment in fields, so OnClickSwapAwakenState can run Setup again with the other form while
 * keeping those values. The shorter overloads fill in defaults and delegate to it. A null
 * character clears the view through ResetUI instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class CommonCharacterInfoUI : PopupBaseUI
	{
		#region Serialize Variable

		[SerializeField]
		CharacterInfoBaseUI	m_characterInfoBaseUI;
		[SerializeField]
		GameObject			m_btnOk;
		[SerializeField]
		GameObject			m_btnClose;
		[SerializeField]
		GameObject			m_btnSwapAwakenState;
		[SerializeField]
		GameObject			m_noneAwaken;
		[SerializeField]
		Text				m_btnSwapAwakenStateText;

		#endregion

		#region Private Variable

		/// <summary>
		/// These fields hold the last Setup arguments so the awaken swap can reuse them; closing
		/// clears the character and equipment.
		/// </summary>
		CharacterData m_characterData;
		bool m_isAwaken;
		int m_rank;
		int m_level;
		int m_strengthLevel;
		GameLogic.CharacterEquipmentData[] m_characterEquipmentDatas;

		#endregion

		#region Public Function

		public CommonCharacterInfoUI()
			: base()
		{
		}

		public void Setup(CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken, GameLogic.CharacterEquipmentData[] characterEquipmentDatas = null)
		{
			m_characterData = characterData;
			m_isAwaken = isAwaken;

			m_rank = rank;
			m_level = level;
			m_strengthLevel = strengthenLevel;
			m_characterEquipmentDatas = characterEquipmentDatas;

			if (characterData != null)
			{
				// The layer is set before the base UI's Setup so the content uses this popup's
				// root layer.
				m_characterInfoBaseUI.SetUiLayer(GetRootUILayer());
				m_characterInfoBaseUI.Setup(m_characterData, m_rank, m_level, m_strengthLevel, m_isAwaken, m_characterEquipmentDatas);

				SetSwapAwakenBtnState(m_isAwaken);
			}
			else
			{
				ResetUI();
			}
		}

		public void Setup(CharacterData characterData)
		{
			if (characterData != null)
			{
				// Defaults are birth rank, level 1, strengthen level 0, no equipment, and an
				// awaken state taken from GameData.IsAwaken.
				Setup(characterData, characterData.BirthRank, 1, 0, GameData.IsAwaken(characterData), null);
			}
			else
			{
				ResetUI();
			}
		}

		public void Setup(ChrID chrID)
		{
			Setup(Singleton<GameData>.Instance.GetCharacterData(chrID));
		}

		public void SetBtnActive(bool bActive)
		{
			m_btnOk.SetActive(bActive);
			m_btnClose.SetActive(bActive);
		}

		public void SetCloseBtnActive(bool bActive)
		{
			m_btnClose.SetActive(bActive);
		}

		#endregion

		#region EventHandler

		/// <summary>
		/// Going to the awakened form uses AwakenChr; going back uses OriginChr. If there is no
		/// counterpart or the lookup fails, the method returns before m_isAwaken changes, so the
		/// shown form and the stored state stay in step.
		/// </summary>
		public void OnClickSwapAwakenState()
		{
			if (m_characterData == null)
			{
				return;
			}

			// 각각대상 치환
			bool IsAwakenForChange = !m_isAwaken;
			ChrID chrIdForChane = IsAwakenForChange ? m_characterData.AwakenChr : m_characterData.OriginChr;

			if (chrIdForChane == ChrID.None)
			{
				return;
			}

			CharacterData characterDataForchange = Singleton<GameData>.Instance.GetCharacterData(chrIdForChane);

			if (characterDataForchange == null)
			{
				return;
			}

			// 슬롯 갱신
			m_isAwaken = IsAwakenForChange;
			Setup(characterDataForchange, m_rank, m_level, m_strengthLevel, m_isAwaken, m_characterEquipmentDatas);
		}

		#endregion

		#region Private Function

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Reactivates both buttons on close so a SetBtnActive(false) call does not carry into
			// the next showing.
			SetBtnActive(true);

			m_characterData = null;
			m_characterEquipmentDatas = null;
			m_characterInfoBaseUI.CloseUI();
		}

		private void ResetUI()
		{
			m_characterData = null;
			m_characterEquipmentDatas = null;

			m_characterInfoBaseUI.Setup(null);
			m_btnSwapAwakenState.SetActive(false);
			m_noneAwaken.SetActive(false);
		}

		/// <summary>
		/// The swap button appears only when the other form exists, and its label names the form it
		/// switches to. For playable characters without a counterpart, m_noneAwaken appears
		/// instead; non-playable characters without one show neither.
		/// </summary>
		private void SetSwapAwakenBtnState(bool isAwaken)
		{
			if (m_characterData == null)
			{
				m_btnSwapAwakenState.SetActive(false);
				m_noneAwaken.SetActive(false);
				return;
			}

			ChrID chrIDForAwakenChange = ChrID.None;
			if (isAwaken)
			{
				chrIDForAwakenChange = m_characterData.OriginChr;
				m_btnSwapAwakenStateText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonAwakenBefore);
			}
			else
			{
				chrIDForAwakenChange = m_characterData.AwakenChr;
				m_btnSwapAwakenStateText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonAwakenAfter);
			}

			m_btnSwapAwakenState.SetActive(chrIDForAwakenChange != ChrID.None);
			m_noneAwaken.SetActive(m_characterData.IsPlayable && chrIDForAwakenChange == ChrID.None);
		}

		#endregion
	}
}
