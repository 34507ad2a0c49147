/*
 * Displays a character slot: icon, elemental frame, level, strengthen level and rank, plus
 * decoration objects that are shown only while a character is set. SetCharacterInfo stores the
 * values in the public properties first, then refreshes each widget from them, so the text helpers
 * read the stored Rank and Level. A null character goes to ResetUI, which clears the properties
 * and hides or empties the widgets. Most widgets are optional and null-checked, but the icon and
 * the decoration array must be assigned because they are used without a check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class CharacterBaseSlotUI : BaseUI
	{
		[SerializeField]
		private RawImage m_characterIcon;

		[SerializeField]
		private Image m_frameImage;

		[SerializeField]
		private Text m_levelText;

		[SerializeField]
		private Text m_strengthenLevelText;

		[SerializeField]
		private RankIconUI m_rankUI;

		[SerializeField]
		private GameObject[] m_decoObjects;

		public CharacterData CharacterData { get; private set; }

		public int Rank { get; private set; }

		public int Level { get; private set; }

		public int StrengthenLevel { get; private set; }

		public bool IsAwaken { get; private set; }

		public bool IsShowMaxLevel { get; private set; }

		public virtual void ResetUI()
		{
			CharacterData = null;
			Rank = 0;
			Level = 0;
			StrengthenLevel = 0;
			IsAwaken = false;
			IsShowMaxLevel = false;
			if (m_frameImage != null)
			{
				// Resets to the frame for ElementalType.None rather than hiding the frame.
				m_frameImage.sprite = ElementalType.None.GetCharacterSlotElementalFrame();
			}
			SetCharacterIcon(null);

			if (m_levelText != null)
			{
				m_levelText.text = string.Empty;
			}

			if (m_strengthenLevelText != null)
			{
				m_strengthenLevelText.text = string.Empty;
			}

			if (m_rankUI != null)
			{
				m_rankUI.ResetUI();
			}

			foreach(var deco in m_decoObjects)
			{
				deco.SetActive(false);
			}
		}

		public void SetCharacterInfo(CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken, bool isShowMaxLevel = false)
		{
			if (characterData == null)
			{
				ResetUI();
				return;
			}

			CharacterData = characterData;
			Rank = rank;
			Level = level;
			StrengthenLevel = strengthenLevel;
			IsAwaken = isAwaken;
			IsShowMaxLevel = isShowMaxLevel;

			// The properties are assigned above before these refreshes because SetLevelText,
			// SetStrengthenText and the rank icon read Rank, Level, StrengthenLevel and
			// IsShowMaxLevel from them.
			SetCharacterIcon(GameData.GetCharacterIcon(this.CharacterData));
			if (m_frameImage != null)
			{
				m_frameImage.sprite = GameData.GetElementType(characterData).GetCharacterSlotElementalFrame();
			}
			SetLevelText();
			SetStrengthenText();
			if (m_rankUI != null)
			{
				m_rankUI.RefreshCharRank(IsAwaken, Rank);
			}

			foreach (var deco in m_decoObjects)
			{
				deco.SetActive(true);
			}
		}

		public void SetCharacterInfo(ChrID chrID)
		{
			// If the lookup yields null, the next overload sends it to ResetUI.
			SetCharacterInfo(Singleton<GameData>.Instance.GetCharacterData(chrID));
		}

		public void SetCharacterInfo(CharacterData characterData)
		{
			if (characterData == null)
			{
				ResetUI();
				return;
			}

			// Shows the character at its birth rank with level and strengthen both 0, so both
			// texts come out empty and the max level text is not shown.
			SetCharacterInfo(characterData, characterData.BirthRank, 0, 0, GameData.IsAwaken(characterData));
		}

		public void SetCharacterIcon(Texture2D iconTexture)
		{
			// A null texture hides the icon object as well as clearing it.
			m_characterIcon.gameObject.SetActive(iconTexture != null);
			m_characterIcon.texture = iconTexture;
		}

		public void SetLevel(int level)
		{
			// Only Level changes; Rank and IsShowMaxLevel keep their values from the last
			// SetCharacterInfo.
			Level = level;
			SetLevelText();
		}

		private void SetLevelText()
		{
			if (m_levelText != null)
			{
				// The max string needs both IsShowMaxLevel and a max-level check against the
				// current Rank; otherwise level 7 shows as 7, and level 0 or below shows nothing.
				if (Singleton<GameData>.Instance.IsMaxLevel(Level, Rank) && IsShowMaxLevel)
				{
					m_levelText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonMax);
				}
				else
				{
					m_levelText.text = Level > 0 ? Level.ToString() : string.Empty;
				}
			}
		}

		private void SetStrengthenText()
		{
			if (m_strengthenLevelText != null)
			{
				// The color depends on both strengthen level and rank; the text is +3 for level 3
				// and empty for 0.
				m_strengthenLevelText.color = GameConstant.CharacterStrengthenColor.GetColor(StrengthenLevel, Rank);
				m_strengthenLevelText.text = StrengthenLevel > 0 ? string.Format("+{0}", StrengthenLevel) : string.Empty;
			}
		}
	}
}
