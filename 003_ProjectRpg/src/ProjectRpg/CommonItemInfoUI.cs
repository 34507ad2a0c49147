/*
 * Generic info popup with a name, a description and a row of item slots, filled by one of several
 * setup methods: a plain item, a day-of-week dungeon world, guild attendance rewards or guild
 * dungeon daily rewards. Each writes the name and description from string tables, then activates
 * the slots it needs through the SetItemSlot helpers. Slots start deactivated in Initialize and
 * are deactivated again on close. Guild attendance amounts are also scaled by the guild's bonus
 * before display.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class CommonItemInfoUI : PopupBaseUI
	{
		#region Serialize Variable

		[SerializeField]
		private	Text		m_itemName;
		[SerializeField]
		private Text		m_itemDesc;
		[SerializeField]
		private GameObject	m_btnOk;
		[SerializeField]
		private ItemSlotUI[] m_itemSlotUis;

		#endregion

		#region Public Function

		public CommonItemInfoUI()
		: base()
		{

		}

		public override void Initialize()
		{
			base.Initialize();

			DeactiveSlotAll();
		}

		public void Setup(ItemType itemType, int itemID, int amount = 0)
		{
			// Every branch of the switch below sets the name again, so this value is always
			// replaced.
			m_itemName.text = Singleton<GameData>.Instance.GetItemName(itemType, itemID);
			switch (itemType)
			{
				case ItemType.SecretDungeonOpenTicket:
				{
					m_itemName.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateDungeonSecretOpenTicketTitle);
					m_itemDesc.text	= Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateDungeonSecretOpenTicketDesc);
					break;
				}
				case ItemType.Piece:
				{
					m_itemName.text = Singleton<GameData>.Instance.GetString(StringID.UiDropInfoSecretWorldName01);
					// For Piece items, itemID is read as a HeroPieceID, and the description also
					// includes how many pieces are owned.
					m_itemDesc.text = GetHeroPieceDesc((HeroPieceID)itemID);
					break;
				}

				default:
				{
					m_itemName.text = Singleton<GameData>.Instance.GetItemName(itemType, itemID);
					m_itemDesc.text = Singleton<GameData>.Instance.GetItemDesc(itemType, itemID);
					break;
				}
					
			}

			if (m_itemSlotUis != null && m_itemSlotUis.Length > 0)
			{
				// Only the first slot is used here; an amount of 0 hides the count text.
				SetItemSlot(m_itemSlotUis[0], itemType, itemID, amount);
			}
		}

		public void SetUpDayofWeekDungeonInfo(WorldID worldId)
		{
			// worldData만 들고 있어도 아이콘과 텍스트는 가능
			var worldData = Singleton<GameData>.Instance.GetWorldData(worldId);
			if (worldData == null)
			{
				ResetUI();
				return;
			}

			m_itemName.text = Singleton<GameData>.Instance.GetString(worldData.Name);
			m_itemDesc.text = Singleton<GameData>.Instance.GetString(worldData.WorldDesc);

			if (m_itemSlotUis != null && m_itemSlotUis.Length > 0)
			{
				// The world icon has no amount, so the texture overload is used, which hides the
				// count.
				SetItemSlot(m_itemSlotUis[0], Singleton<GameData>.Instance.GetImage(worldData.WorldIcon, false));
			}
		}

		// Guild Attendance.
		public void SetUpGuildRewardInfo(GuildAttendanceID guildAttendanceID)
		{
			GuildAttendanceData attendanceData = Singleton<GameData>.Instance.GetGuildAttendanceData(guildAttendanceID);

			m_itemName.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildSkillAttendanceRewardTitle);
			m_itemDesc.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupLoginRewardGuide2);

			if (attendanceData == null)
			{
				return;
			}

			// Reward columns 01 to 03 map to slots 0 to 2. A column of type None leaves its slot
			// untouched.
			if( attendanceData.RewardType01 != ItemType.None )
			{
				SetItemSlotByGuildReward(m_itemSlotUis[0], attendanceData.RewardType01, attendanceData.RewardId01, attendanceData.RewardNum01);
			}

			if (attendanceData.RewardType02 != ItemType.None)
			{
				SetItemSlotByGuildReward(m_itemSlotUis[1], attendanceData.RewardType02, attendanceData.RewardId02, attendanceData.RewardNum02);
			}

			if (attendanceData.RewardType03 != ItemType.None)
			{
				SetItemSlotByGuildReward(m_itemSlotUis[2], attendanceData.RewardType03, attendanceData.RewardId03, attendanceData.RewardNum03);
			}
		}

		public void SetupGuildDungeonDailyRewardInfo(GuildDungeonDailyRewardID damageRewardID, GuildDungeonDailyRewardID rankRewardID)
		{
			m_itemName.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonDailyReward);
			m_itemDesc.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupGuildDungeonRewardGuide);

			// Rewards are packed into consecutive slots. If the damage reward id is None or has no
			// data, the rank reward goes to slot 0 instead of slot 1. Both slots show guild shop
			// points with item id 0.
			int rewardIndex = 0;
			if (damageRewardID != GuildDungeonDailyRewardID.None)
			{
				GuildDungeonDailyRewardData rewardData = Singleton<GameData>.Instance.GetGuildDungeonDailyRewardData(damageRewardID);
				if (rewardData != null)
				{
					SetItemSlot(m_itemSlotUis[rewardIndex], ItemType.GuildShopPoint, 0, rewardData.RewardGuildShopPoint);
					++rewardIndex;
				}
			}

			if (rankRewardID != GuildDungeonDailyRewardID.None)
			{
				GuildDungeonDailyRewardData rewardData = Singleton<GameData>.Instance.GetGuildDungeonDailyRewardData(rankRewardID);
				if (rewardData != null)
				{
					SetItemSlot(m_itemSlotUis[rewardIndex], ItemType.GuildShopPoint, 0, rewardData.RewardGuildShopPoint);
					++rewardIndex;
				}
			}
		}

		public void SetBtnActive(bool bActive)
		{
			m_btnOk.SetActive(bActive);
		}

		#endregion

		#region EventHandler

		#endregion

		#region Private Function

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			SetBtnActive(true);

			// Deactivates every slot on close so the next setup starts from an empty row.
			foreach(var slot in m_itemSlotUis)
			{
				slot.SetActive(false);
			}
		}

		private void SetItemSlot(ItemSlotUI slotUI, ItemType itemType, int itemID, int amount)
		{
			if (slotUI == null)
			{
				return;
			}
			
			slotUI.SetActive(true);
			slotUI.ItemIcon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemID);
			slotUI.ItemCount.text = Singleton<GameData>.Instance.GetItemCountString(itemType, itemID, amount, false);
			// The count text is hidden for an amount of zero or less.
			slotUI.ItemCount.gameObject.SetActive(amount > 0);
		}

		private void SetItemSlot(ItemSlotUI slotUI, Texture2D texture2D)
		{
			if (slotUI == null)
			{
				return;
			}

			slotUI.SetActive(true);
			slotUI.ItemIcon.texture = texture2D;
			slotUI.ItemCount.gameObject.SetActive(false);
		}

		private void SetItemSlotByGuildReward(ItemSlotUI slotUI, ItemType itemType, int itemID, int amount)
		{
			if (slotUI == null)
			{
				return;
			}

			slotUI.SetActive(true);
			slotUI.ItemIcon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemID);

			// The bonus is a percentage. A bonus of 20 gives a multiplier of 1.2, so amount 5
			// becomes 6, and amount 3 becomes 3 because the int cast truncates 3.6. For
			// ActionPoint the multiplier is applied to itemID instead of amount before formatting.
			// A bonus of 0 leaves the values as given.
			int addValue = Singleton<GuildManager>.Instance.GetGuildAttendanceRewardAddValue();
			if( addValue != 0 )
			{
				double addValue2 = 1.0 + ( Singleton<GuildManager>.Instance.GetGuildAttendanceRewardAddValue() / 100.0 );
				if( itemType == ItemType.ActionPoint )
				{
					itemID = (int)(itemID * addValue2);
				}
				else
				{
					amount = (int)(amount * addValue2);
				}
			}

			slotUI.ItemCount.text = Singleton<GameData>.Instance.GetItemCountString(itemType, itemID, amount, false);
			slotUI.ItemCount.gameObject.SetActive(amount > 0);
		}

		private string GetHeroPieceDesc(HeroPieceID heroPieceID)
		{
			// Any exception in the lookup chain or in formatting, for example missing piece or
			// character data, yields an empty string. On success the text has two lines: the piece
			// content with the hero's name, then the owned amount against HeroGetCount.
			try
			{
				HeroPieceData heroPieceData = Singleton<GameData>.Instance.GetHeroPieceData(heroPieceID);
				CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(heroPieceData.HeroID);
				string charName		= Singleton<GameData>.Instance.GetString(characterData.Name);
				string desc1		= string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroPieceContent), charName);
				string desc2		= string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroPieceAmount),
															Singleton<ItemInventory>.Instance.HeroPieceInventory.GetAmount(heroPieceData.ID),
															heroPieceData.HeroGetCount);

				return string.Format("{0}\n{1}",desc1 , desc2);
			}
			catch (Exception)
			{

			}

			return string.Empty;
		}

		private void ResetUI()
		{
			m_itemName.text = string.Empty;
			m_itemDesc.text = string.Empty;

			DeactiveSlotAll();
		}

		private void DeactiveSlotAll()
		{
			foreach(var slot in m_itemSlotUis)
			{
				slot.SetActive(false);
			}
		}

		#endregion

		#region Serialize Class

		/// <summary>
		/// Serializable so each slot's parts can be assigned in the inspector. SetActive toggles
		/// only the slot's root object.
		/// </summary>
		[Serializable]
		public class ItemSlotUI
		{
			#region Serialize Variable

			[SerializeField]
			public GameObject	SlotGameObject;
			[SerializeField]
			public RawImage		ItemIcon;
			[SerializeField]
			public Text			ItemCount;

			#endregion

			#region Public Function

			public void SetActive(bool bActive)
			{
				SlotGameObject.SetActive(bActive);
			}

			#endregion
		}

		#endregion
	}
}
