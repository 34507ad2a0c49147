/*
 * Fills one row of the guild dungeon individual ranking from a single ranker packet: rank,
 * character icon, level, nickname, guild emblem, guild name and total damage.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildDungeonUserRankingListItemUI : BaseUI
	{
		[SerializeField]
		private Text	m_rankingText;
		[SerializeField]
		private RawImage	m_userIcon;
		[SerializeField]
		private Text	m_level;
		[SerializeField]
		private Text	m_nickName;
		[SerializeField]
		private RawImage	m_emblemBg;
		[SerializeField]
		private RawImage	m_emblemIcon;
		[SerializeField]
		private Text	m_guildName;
		[SerializeField]
		private Text	m_damageScore;

		public void	SetupUI(PkGuildDungeonIndividualRankerInfo info)
		{
			// The "N0" format groups digits, so rank 1234 shows as "1,234".
			m_rankingText.text = string.Format("{0:N0}", info.Ranking);

			// A ranker with no representative character gets the shared empty-user icon instead.
			if (null != info.RepresentativeCharacterInfo)
			{
				m_userIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon((ChrID)info.RepresentativeCharacterInfo.CharacterId);
			}
			else
			{
				m_userIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
			}

			m_level.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), info.Lv);
			m_nickName.text = info.Nickname;
			SetGuildEmblem(info);
			m_guildName.text = info.GuildName;
			m_damageScore.text = string.Format("{0:N0}", info.TotalDamage);
		}

		/// <summary>
		/// EmblemId1 and Color1 drive the background layer. EmblemId2 and Color2 drive the pattern
		/// layer, the same mapping GuildCreateTabUI uses.
		/// </summary>
		private void	SetGuildEmblem(PkGuildDungeonIndividualRankerInfo info)
		{
			m_emblemBg.texture = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon((GuildEmblemBasicID)info.EmblemId1);
			m_emblemIcon.texture = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon((GuildEmblemPatternID)info.EmblemId2);
			m_emblemBg.color = GameConstant.GetEmblemColor(info.Color1);
			m_emblemIcon.color = GameConstant.GetEmblemColor(info.Color2);
		}
	}
}
