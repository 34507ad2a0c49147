/*
 * Confirms and sends the sale of one owned character. SetupUI shows the character's slot, name and
 * rank selling price (0 when no rank data exists) and stores its UID. The sell button looks the
 * character up again, asks for confirmation from SellWarningRank upward, and sends the request
 * through GameCharacterManager. While a request is pending, the buttons and back key are ignored.
 * The popup closes on the manager's sell result whatever its code, and a new instance destroys any
 * previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
	public class CharacterSellPopupUI : PopupBaseUI
	{
		/// <summary>
		/// Characters at or above this rank need confirmation in a system dialog before selling.
		/// </summary>
		const int SellWarningRank = 5;

		static CharacterSellPopupUI	s_instance = null;

		[SerializeField]
		CharacterBaseSlotUI	m_slotUI;
		[SerializeField]
		Text				m_nameText;
		[SerializeField]
		Text				m_priceText;

		/// <summary>
		/// Set from the manager's request return value; while true, every button and back press is
		/// ignored.
		/// </summary>
		bool				m_isWaitResult = false;
		long				m_sellTargetUid;

		#region UI

		public override void Initialize()
		{
			if(null != s_instance)
			{
				DalnoTix.LogError("duplicated CharacterSellPopupUI instance.");
				s_instance.DestroyUI();
			}
			s_instance = this;

			base.Initialize();
		}

		public void SetupUI(GameCharacterInfo characterInfo)
		{
			m_isWaitResult = false;

			m_slotUI.SetCharacterInfo(characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel, characterInfo.IsAwaken, false);
			m_nameText.text = Singleton<GameData>.Instance.GetString(characterInfo.CharacterData.Name);

			var price = 0;
			var characterRankData = Singleton<GameData>.Instance.GetCharacterRankData((CharacterRankID)characterInfo.Rank);
			if (null != characterRankData)
			{
				price = characterRankData.SellingPrice;
			}
			m_priceText.text = string.Format("{0} {1}", price, Singleton<GameData>.Instance.GetString(StringID.NameItemTypeGold));

			m_sellTargetUid = characterInfo.UID;
		}

		#endregion

		#region Events

		public void OnClickSellButton()
		{
			if(true == m_isWaitResult)
			{
				return;
			}

			// 상황에 따라 변경될 수 있으므로 사용하는 시점에 정보를 찾아 사용합니다.
			var characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(m_sellTargetUid);
			if(null == characterInfo)
			{
				DalnoTix.LogError("failed sell character : not found character.");
				return;
			}

			if(characterInfo.Rank >= SellWarningRank)
			{
				// 판매하시겠습니까?
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupChaRankSell), delegate { 
					ReqSellCharacter();
				}, 
				delegate {
					DestroyUI();
				});
			}
			else
			{
				ReqSellCharacter();
			}
			return;
		}

		public void OnClickCancelButton()
		{
			if(true == m_isWaitResult)
			{
				return;
			}
			DestroyUI();
		}

		protected override void OnEventBackButton()
		{
			if(true == m_isWaitResult)
			{
				return;
			}
			DestroyUI();
		}

		#endregion

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			s_instance = null;
			m_isWaitResult = false;
			m_sellTargetUid = -1;
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();

			Singleton<GameCharacterManager>.Instance.OnActionSellCharacter += OnResultSellCharacter;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			
			// Skips unsubscribing while the application is quitting, so the manager singleton is
			// not accessed then.
			if(false == Singleton<GameCharacterManager>.IsApplicationIsQuitting)
			{
				Singleton<GameCharacterManager>.Instance.OnActionSellCharacter -= OnResultSellCharacter;
			}
		}

		void ReqSellCharacter()
		{
			// A UID of 0 or below, including the -1 set on close, sends nothing.
			if(m_sellTargetUid > 0)
			{
				m_isWaitResult = Singleton<GameCharacterManager>.Instance.ReqSellCharacter(m_sellTargetUid);
			}

		}

		void OnResultSellCharacter(PacketResultCode result, long targetUID)
		{
			// Closes on any result code; the UID is not compared with the sell target.
			DestroyUI();
		}
	}
}
