/*
 * A popup that shows guild dungeon individual rankings: the total damage of all users, the
 * player's own rank, damage and role marks, and the ranker list. Initialize registers the static
 * instance, clears the view and, unless the popup is preloading, queues the ranking request. The
 * response is stored in a field. SetupUI runs both from OnCompleteOpenUI and from the response
 * handler, and it draws only once the popup is fully open and the data has arrived, so either may
 * happen first.
 */
using DG.Tweening;


using UnityEngine;
using Protocol;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildDungeonUserRankingUI : PopupBaseUI
	{
		/// <summary>
		/// Set in Initialize and cleared in OnWillBeClosed.
		/// </summary>
		private static GuildDungeonUserRankingUI	s_instance = null;

		[SerializeField]
		private Text	m_totalDamageScoreText;
		[SerializeField]
		private RawImage	m_myRepresentationChrIcon;
		[SerializeField]
		private GameObject	m_guildMasterMark;
		[SerializeField]
		private GameObject	m_guildSubMasterMark;
		[SerializeField]
		private Text	m_myRankingText;
		[SerializeField]
		private Text	m_myLevelText;
		[SerializeField]
		private Text	m_myNickText;
		[SerializeField]
		private Text	m_myDamageScoreText;

		[SerializeField]
		private GuildDungeonUserRankingListUI	m_userRaingListUI;

		private PkResGuildDungeonIndividualRankingList		m_pkResGuildDungeonIndividualRankingList = null;


		public static GuildDungeonUserRankingUI	Instance
		{
			get	
			{ 
				// Returns null while the popup is closing or closed, so callers only reach a popup
				// that is still open.
				if (s_instance == null || s_instance.IsClosing || s_instance.IsClosedUI)
					return null;
				
				return s_instance;
			}
		}

		public override void	Initialize()
		{
			base.Initialize();
			s_instance = this;
			m_userRaingListUI.Initialize();
			m_pkResGuildDungeonIndividualRankingList = null;
			ClearUI();

			// A preloaded popup sends no request and, in OnCompleteOpenUI, skips SetupUI.
			if (false == m_isPreloadUI)
			{
				Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetGuildDungeonIndividualRankingList);
			}
		}

		protected override void OnCompleteOpenUI()
		{
			base.OnCompleteOpenUI();

			if (false == m_isPreloadUI)
			{
				SetupUI();
			}
		}

		public void	OnClickCloseButton()
		{
			DestroyUI();
		}

		private void 	OnNetResGuildDungeonIndividualRankingList(PkResGuildDungeonIndividualRankingList pkResGuildDungeonIndividualRankingList)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResGuildDungeonIndividualRankingList.Result, typeof(PkResGuildDungeonIndividualRankingList).ToString()))
			{
				// The packet is kept so that SetupUI can still draw it if the popup finishes
				// opening after the response arrives.
				m_pkResGuildDungeonIndividualRankingList = pkResGuildDungeonIndividualRankingList;
				SetupUI();
			}
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			// Both the static instance and the stored packet are cleared, so a later popup starts
			// without the old data.
			s_instance = null;
			m_pkResGuildDungeonIndividualRankingList = null;
			m_userRaingListUI.CloseUI();
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();
			Singleton<GameRequest>.Instance.OnResGuildDungeonIndividualRankingList += OnNetResGuildDungeonIndividualRankingList;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			if (!Singleton<GameRequest>.IsApplicationIsQuitting)
			{
				Singleton<GameRequest>.Instance.OnResGuildDungeonIndividualRankingList -= OnNetResGuildDungeonIndividualRankingList;
			}
		}

		private void SetupUI()
		{
			// Both conditions must hold. Whichever event arrives first returns here, and the
			// second one draws the view.
			if (false == IsCompleteOpen || null == m_pkResGuildDungeonIndividualRankingList)
				return;

			m_totalDamageScoreText.text = string.Format("{0:N0}", m_pkResGuildDungeonIndividualRankingList.AllUserTotalDamage);
			// A MyRanking of 0 or less shows "-". A rank of 1234 shows "1,234".
			if (m_pkResGuildDungeonIndividualRankingList.MyRanking > 0)
				m_myRankingText.text = string.Format("{0:N0}", m_pkResGuildDungeonIndividualRankingList.MyRanking);
			else
				m_myRankingText.text = "-";
			m_myDamageScoreText.text = string.Format("{0:N0}", m_pkResGuildDungeonIndividualRankingList.MyTotalDamage);
			m_myNickText.text = Singleton<PlayerInfo>.Instance.Nickname;
			m_myLevelText.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), Singleton<PlayerInfo>.Instance.Level);

			// The icon comes from the player's guild representative character. The empty-user icon
			// is used when no character info is found.
			var characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(Singleton<GameCharacterManager>.Instance.GuildRepresentativeCharacterUID);
			if (null != characterInfo)
			{
				m_myRepresentationChrIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon(characterInfo.CharacterID);
			}
			else
			{
				m_myRepresentationChrIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
			}

			m_guildMasterMark.SetActive(Singleton<GuildManager>.Instance.IsMasterMemberClass);
			// The sub-master mark shows only for a managed member who is not the master, so a
			// master never shows both marks.
			m_guildSubMasterMark.SetActive(!Singleton<GuildManager>.Instance.IsMasterMemberClass && Singleton<GuildManager>.Instance.IsManagedMemberClass);

			m_userRaingListUI.SetupList(m_pkResGuildDungeonIndividualRankingList.RankerList);
		}

		private void ClearUI()
		{
			m_totalDamageScoreText.text = string.Empty;
			m_myRankingText.text = string.Empty;
			// The empty-user icon is the placeholder until SetupUI can replace it.
			m_myRepresentationChrIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
			m_guildMasterMark.SetActive(false);
			m_guildSubMasterMark.SetActive(false);
			m_myLevelText.text = string.Empty;
			m_myNickText.text = string.Empty;
			m_myDamageScoreText.text = string.Empty;

			m_userRaingListUI.ClearListItems();
		}
	}
}
