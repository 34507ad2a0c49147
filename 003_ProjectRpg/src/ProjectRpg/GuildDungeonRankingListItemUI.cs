/*
 * Shows one row of the guild dungeon ranking from a PkGuildDungeonRankingInfo packet: the guild's
 * rank icon and number, its emblem, name and total damage. SetupUI fills the row, or blanks it
 * when given null. It also keeps the guild uid so the info button can ask GuildManager for that
 * guild's details.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildDungeonRankingListItemUI : BaseUI
	{
		#region Field
		
		[SerializeField]
		private RawImage m_rankingIcon;
		
		[SerializeField]
		private Text m_rankingText;
		
		[SerializeField]
		private RawImage m_emblemBg;
		
		[SerializeField]
		private RawImage m_emblemIcon;
		
		[SerializeField]
		private Text m_guildLevelText;
		
		[SerializeField]
		private Text m_guildNameText;
		
		[SerializeField]
		private Text m_scoreText;

		/// <summary>
		/// Uid of the guild shown in this row. Initialize sets it to -1, and the info button
		/// ignores any value of zero or below.
		/// </summary>
		private long m_guildUid;

		#endregion
		#region Method
		
		public override void Initialize()
		{
			base.Initialize();
			
			m_guildUid = -1;
		}
		
		public void SetupUI(PkGuildDungeonRankingInfo pkGuildDungeonRankingInfo)
		{
			if( null == pkGuildDungeonRankingInfo )
			{
				ClearUI();
				
				return;
			}
			
			m_guildUid = pkGuildDungeonRankingInfo.Uid;

			SetGuildEmblem(pkGuildDungeonRankingInfo);
			SetGuildInfo(pkGuildDungeonRankingInfo);
		}

		public void OnClickInfoButton()
		{
			// Skips the request when no guild has been set up, or while GameRequest is still
			// waiting on an earlier response.
			if( m_guildUid <= 0 || Singleton<GameRequest>.Instance.IsWait )
				return;

			Singleton<GuildManager>.Instance.ReqGuildDungeonGuildInfo(m_guildUid);
		}

		#endregion
		#region Local Method
		
		private void ClearUI()
		{
			m_rankingIcon.texture = null;
			m_emblemBg.texture = null;
			m_emblemIcon.texture = null;
			m_guildNameText.text = string.Empty;
			m_guildLevelText.text = string.Empty;
			m_rankingText.text = string.Empty;
			m_scoreText.text = string.Empty;
		}

		private void SetGuildEmblem(PkGuildDungeonRankingInfo pkGuildDungeonRankingInfo)
		{
			// EmblemId1 picks the background shape and EmblemId2 the pattern drawn over it. Color1
			// and Color2 tint them in that same order.
			m_emblemBg.texture = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon((GuildEmblemBasicID)pkGuildDungeonRankingInfo.EmblemId1);
			m_emblemIcon.texture = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon((GuildEmblemPatternID)pkGuildDungeonRankingInfo.EmblemId2);
			m_emblemBg.color = GameConstant.GetEmblemColor(pkGuildDungeonRankingInfo.Color1);
			m_emblemIcon.color = GameConstant.GetEmblemColor(pkGuildDungeonRankingInfo.Color2);
		}

		private void SetGuildInfo(PkGuildDungeonRankingInfo pkGuildDungeonRankingInfo)
		{
			m_guildNameText.text = pkGuildDungeonRankingInfo.Name;
			// The level text is always left blank in this row.
			m_guildLevelText.text = string.Empty;
			m_rankingIcon.texture = ResourceManager.LoadTexturePool(GameConstant.GuildDungeonRankIcon.GetRankIcon(pkGuildDungeonRankingInfo.Ranking));
			// N0 adds group separators and drops decimals, so a ranking of 1234 shows as "1,234"
			// under an English culture.
			m_rankingText.text = string.Format("{0:N0}", pkGuildDungeonRankingInfo.Ranking);
			m_scoreText.text = string.Format("{0:N0}", pkGuildDungeonRankingInfo.TotalDamage);
		}
		#endregion
	}
}
