/*
 * Scroll list of guild member damage rows, tied to one ListType set in the inspector. The owner
 * hands it the member list through SetMemberDungeonInfoList. Rows are built lazily: SetEnableUI
 * builds them the first time the list is shown while it is still empty. Rows are sorted by the
 * score that the type names, highest first, and keyed by member uid.
 */
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ProjectRpg
{
	public class GuildDungeonSituationListUI : ScrollListBoxUI<long,GuildDungeonSituationListItemUI>
	{
		#region Field

		[Serializable]
		public enum ListType
		{
			YesterdayScore,
			AccruedScore,
		}

		[SerializeField]
		private ListType m_listType;
		/// <summary>
		/// Holds the owner's list reference, not a copy, so sorting here also reorders the list the
		/// other tab holds.
		/// </summary>
		private List<PkGuildMemberDungeonInfo> m_pkMemberDungeonInfoList;
		#endregion
		#region Property

		public ListType Type { get{ return m_listType; } }
		#endregion
		#region Method
		
		public override void Initialize()
		{
			base.Initialize();
			
			m_pkMemberDungeonInfoList = null;

			ClearListItems();
			
			SetEnableUI(false);
		}

		public void SetEnableUI( bool isEnable )
		{
			SetActive(isEnable);
			
			// Rows are built only while the list has none, so later shows keep the existing rows.
			// A new member list appears only after the rows have been cleared.
			if( isEnable && ItemCount <= 0 )
				SetupList();
		}

		public void SetMemberDungeonInfoList( List<PkGuildMemberDungeonInfo> pkMemberDungeonInfoList )
		{
			m_pkMemberDungeonInfoList = pkMemberDungeonInfoList;
		}
		#endregion
		#region Local Method

		protected override void OnWillBeClosed ()
		{
			base.OnWillBeClosed ();
			
			m_pkMemberDungeonInfoList = null;
		}

		private void SetupList()
		{
			ClearListItems();

			// An empty or missing list leaves the box cleared with no rows.
			if( null == m_pkMemberDungeonInfoList  || m_pkMemberDungeonInfoList.Count == 0)
				return;

			switch( Type )
			{
			case ListType.YesterdayScore:
				// Compares y against x to sort descending, so damages 500, 900, 100 come out as
				// 900, 500, 100.
				m_pkMemberDungeonInfoList.Sort((PkGuildMemberDungeonInfo x, PkGuildMemberDungeonInfo y) => { return y.YesterdayDamage.CompareTo(x.YesterdayDamage);});
				break;
				
			case ListType.AccruedScore:
				m_pkMemberDungeonInfoList.Sort((PkGuildMemberDungeonInfo x, PkGuildMemberDungeonInfo y) => { return y.WeeklyTotalDamage.CompareTo(x.WeeklyTotalDamage);});
				break;
			}

			foreach( PkGuildMemberDungeonInfo pkInfo in m_pkMemberDungeonInfoList )
			{
				GuildDungeonSituationListItemUI itemUI = AddListItem( pkInfo.MemberUid, m_listRoot );
				
				// A member for whom AddListItem returns null gets no row.
				if( null != itemUI )
				{
					itemUI.SetupUI( pkInfo, Type );
				}
			}
		}
		#endregion 
	}
}
