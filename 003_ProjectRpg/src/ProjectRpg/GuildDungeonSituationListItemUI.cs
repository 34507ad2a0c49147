/*
 * Shows one guild member's row in the dungeon situation list: representative character icon,
 * nickname, level and a damage score. The list's type picks which score is shown, either
 * yesterday's damage or the weekly total. A null packet blanks the row and shows the empty-user
 * icon.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildDungeonSituationListItemUI : BaseUI
	{
		#region Field
		
		[SerializeField]
		private RawImage m_userIcon;
		
		[SerializeField]
		private Text m_nickName;
		
		[SerializeField]
		private Text m_level;
		
		[SerializeField]
		private Text m_damageScore;

		#endregion
		#region Method

		public void SetupUI( PkGuildMemberDungeonInfo pkInfo, GuildDungeonSituationListUI.ListType type )
		{
			if( null == pkInfo )
			{
				ClearUI();

				return;
			}

			// A missing representative character is passed on as id 0, which SetRepresentativeChr
			// shows as the empty-user icon.
			SetRepresentativeChr((int)(pkInfo.RepresentativeCharacterInfo != null ? pkInfo.RepresentativeCharacterInfo.CharacterId : 0));

			m_nickName.text = pkInfo.Nickname;
			// Joins the localized level label and the level number with a space between them.
			m_level.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), pkInfo.Lv );

			// Any other type leaves the previous score text as it was.
			switch( type )
			{
			case GuildDungeonSituationListUI.ListType.YesterdayScore:
				m_damageScore.text = string.Format("{0:N0}", pkInfo.YesterdayDamage);
				break;
			
			case GuildDungeonSituationListUI.ListType.AccruedScore:
				m_damageScore.text = string.Format("{0:N0}", pkInfo.WeeklyTotalDamage);
				break;
			}
		}
		#endregion
		#region Local Method
		
		private void SetRepresentativeChr( int representativeChrId )
		{
			// Id 0 means no character, so a fixed empty-user texture is used instead of a
			// character icon lookup.
			if( 0 == representativeChrId )
			{
				m_userIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
			}
			else
			{
				m_userIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon((ChrID)representativeChrId);
			}
		}

		private void ClearUI()
		{
			m_userIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
			m_nickName.text = string.Empty;
			m_level.text = string.Empty;
			m_damageScore.text = string.Empty;
		}
		#endregion
	}
}
