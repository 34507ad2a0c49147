/*
 * Fills one row of a best-player list from a DungeonRankerInfo: rank, a mark for top ranks,
 * character icon, level, nickname and clear time. A null entry shows placeholders instead: a "-"
 * rank, level 0, an empty name, zero time and the empty icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ProjectRpg
{

	public class TrialBestPlayerInfoListItemUI : BaseUI
	{
		[SerializeField]
		private RawImage m_icon = null;

		[SerializeField]
		private GameObject m_bestMarkObject = null;

		[SerializeField]
		private Text m_rankingText = null;

		[SerializeField]
		private Text m_levelText = null;

		[SerializeField]
		private Text m_nameText = null;

		[SerializeField]
		private Text m_clearTimeText = null;


		public void SetupUI(DungeonRankerInfo info)
		{
			if (null == info)
			{
				ClearUI();
				return;
			}

			m_rankingText.text = info.Ranking.ToString();
			// Ranks 1 to 3 get the mark; rank 4 and above do not.
			m_bestMarkObject.SetActive(info.Ranking <= 3);
			SetIcon(info);
			// The localized level prefix is followed directly by the number with no separator, for
			// example prefix then 25.
			m_levelText.text = string.Format("{0}{1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), info.Level);
			m_nameText.text = info.Nickname;
			m_clearTimeText.text = Singleton<GameData>.Instance.GetDungeonClearTimeString(info.ClearTime);
		}

		private void ClearUI()
		{
			SetIcon(null);
			m_bestMarkObject.SetActive(false);
			m_rankingText.text = "-";
			m_levelText.text = string.Format("{0}{1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), 0);
			m_nameText.text = string.Empty;
			m_clearTimeText.text = Singleton<GameData>.Instance.GetDungeonClearTimeString(TimeSpan.Zero);
		}

		private void SetIcon(DungeonRankerInfo info)
		{
			// A missing ranker and a missing representative character both fall back to the pooled
			// empty icon.
			if (null == info || null == info.RepresentativeCharacterInfo)
			{
				m_icon.texture = ResourceManager.LoadTexturePool("EmptyIcon");
				return;
			}

			m_icon.texture = Singleton<GameData>.Instance.GetCharacterIcon(info.RepresentativeCharacterInfo.CharacterID);
		}
	}

}
