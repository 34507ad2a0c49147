/*
 * Popup for the guild dungeon rules that holds no data of its own. It registers a static instance
 * on Initialize, clears it when closing, and closes itself from the close button or the back
 * button.
 */
using UnityEngine;

namespace ProjectRpg
{
	public class GuildDungeonRuleInfoUI : PopupBaseUI
	{
		#region Field
		private static GuildDungeonRuleInfoUI s_instance;
		#endregion
		#region Property
		
		/// <summary>
		/// Null while closing or closed, which lets GuildDungeonUI open the popup again.
		/// </summary>
		public static GuildDungeonRuleInfoUI Instance 
		{
			get
			{
				if( null == s_instance || s_instance.IsClosing || s_instance.IsClosedUI )
					return null;
				
				return s_instance;
			}
		}
		#endregion
		#region Method
		
		public override void Initialize ()
		{
			base.Initialize ();
			
			s_instance = this;
		}

		public void OnClickCloseButton()
		{
			DestroyUI();
		}
		#endregion
		#region Local Method
		
		protected override void OnWillBeClosed ()
		{
			base.OnWillBeClosed ();
			
			s_instance = null;
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}
		#endregion 
	}
}
