/*
 * Draws a guild emblem from two stacked images: a basic background and a pattern. Each image takes
 * its texture from GameData by ID and its tint from GameConstant.GetEmblemColor by color index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildEmblemIconUI : BaseUI
	{
		[SerializeField]
		private RawImage	m_emblemBasic;
		[SerializeField]
		private RawImage	m_emblem;

		public void	SetGuildEmblem(GuildEmblemBasicID basicID, GuildEmblemPatternID patternID, int basicColorIdx, int patternColorIdx)
		{
			m_emblemBasic.texture = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon(basicID);
			m_emblemBasic.color = GameConstant.GetEmblemColor(basicColorIdx);
			m_emblem.texture = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon(patternID);
			m_emblem.color = GameConstant.GetEmblemColor(patternColorIdx);
		}

		public void	ReSetUI()
		{
			Texture2D basic = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon(GuildEmblemBasicID.None);
			Texture2D emblem = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon(GuildEmblemPatternID.None);
		}
	}
}
