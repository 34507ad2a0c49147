/*
 * One row of the popular character ranking. It shows a character slot, name, type and rank, a top
 * frame for first place, and a marker for a new entry or a rank change. A null info or an unknown
 * character id clears the row instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class FavoriteRankingListItemUI : BaseUI
	{
		[SerializeField] private Text m_charName = null;
		[SerializeField] private Text m_charType = null;
		[SerializeField] private CharacterBaseSlotUI m_characterSlotUI = null;
		
		[SerializeField] private GameObject m_top1Frame = null;
		
		[SerializeField] private Text m_rankText = null;
		
		[SerializeField] private GameObject m_upArrow = null;
		[SerializeField] private GameObject m_downArrow = null;
		[SerializeField] private GameObject m_tieArrow = null;
		
		[SerializeField] private GameObject m_newGO = null;
		[SerializeField] private Text m_upRank = null;
		[SerializeField] private Text m_downRank = null;
		
		public void Setup(Protocol.PkPopularCharacterInfo info)
		{
			if(info == null)
			{
				ClearUI();
				return;
			}
			
			var chrData = GameData.Instance.GetCharacterData((ChrID)info.CharacterId);
			// The slot is filled before the null check, so it receives a null character for an
			// unknown id before ClearUI resets it.
			m_characterSlotUI.SetCharacterInfo(chrData);
			
			if(chrData == null)
			{
				ClearUI();
				return;
			}
			
			m_charName.text = GameData.Instance.GetString(chrData.Name);
			m_charType.text = GameData.Instance.GetCharacterTypeString(GameData.GetCharacterType(chrData));						
			
			SetRank(info.Ranking);
			SetChangedInfo(info.PositionChange, info.IsNew);
		}

		private void ClearUI()
		{
			m_charName.text = string.Empty;
			m_charType.text = string.Empty;
			m_upRank.text = string.Empty;
			m_downRank.text = string.Empty;
			m_characterSlotUI.ResetUI();
			m_top1Frame.SetActive(false);
			
			ClearChangedInfo();
		}

		private void ClearChangedInfo()
		{
			m_upArrow.SetActive(false);
			m_downArrow.SetActive(false);
			m_tieArrow.SetActive(false);
			m_newGO.SetActive(false);
		}
		
		private void SetRank(int rank)
		{
			// N0 adds group separators and no decimals, so 1234 shows as 1,234 in a culture that
			// uses commas.
			m_rankText.text = $"{rank:N0}";
			m_top1Frame.SetActive(rank == 1);
		}

		/// <summary>
		/// A new entry shows only the new marker, whatever the change. Otherwise 0 shows the tie
		/// arrow, 5 shows the up arrow with +5, and -3 shows the down arrow with -3, since N0 keeps
		/// the minus sign.
		/// </summary>
		private void SetChangedInfo(int positionChange, bool isNew)
		{
			// All markers are hidden first, so a reused row never shows two at once.
			ClearChangedInfo();
			
			if(isNew)
			{
				m_newGO.SetActive(true);
			}
			else
			{
				if(positionChange == 0)
				{
					m_tieArrow.SetActive(true);
				}
				else if(positionChange > 0)
				{
					m_upArrow.SetActive(true);
					m_upRank.text = $"+{positionChange:N0}";
				}
				else if(positionChange < 0)
				{
					m_downArrow.SetActive(true);
					m_downRank.text = $"{positionChange:N0}";
				}
			}
		}

		public void OnClickCharInfo()
		{
			// Opens character info for the slot's character with its birth rank, 0 for the next
			// two values, and its awaken flag. With no character, the info is opened with null.
			var instance = UIManager.Instance.LoadUI<CommonCharacterInfoUI>();

			if(m_characterSlotUI.CharacterData == null)
				instance.Setup(null);
			else
				instance.Setup(m_characterSlotUI.CharacterData, m_characterSlotUI.CharacterData.BirthRank, 0, 0, GameData.IsAwaken(m_characterSlotUI.CharacterData), null);
		}
	}
}
