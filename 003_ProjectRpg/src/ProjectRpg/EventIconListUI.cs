/*
 * Keeps one scroll list of icons that mixes timed buff items with shop events, both taken from
 * GameEventManager. Buff icons are tracked in a private list and a uid-keyed dictionary and
 * rebuilt as one block. Event icons go through the base class's keyed list and are rebuilt
 * separately, so each refresh clears only its own kind. Initialize builds both once, and after
 * that the manager's refresh and removal events drive the rebuilds. A click on an icon comes back
 * through the callback passed to EventIconUI.Setup and opens either a buff description dialog or
 * the popup for that event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
	public class EventIconListUI : ScrollListBoxUI<int, EventIconUI>
	{
		/// <summary>
		/// Finds a buff icon by its record's Uid so removals can reach it. It is kept in step with
		/// m_buffItemList, which holds the same icons in insertion order for clearing.
		/// </summary>
		private readonly Dictionary<long, EventIconUI> m_buffItemDictionary = new Dictionary<long, EventIconUI>();
		private readonly List<EventIconUI> m_buffItemList = new List<EventIconUI>();

		public override void Initialize()
		{
			base.Initialize();
			InitList();
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();
			GameEventManager.Instance.OnActionRefreshBuffItem += RefreshBuffItemList;
			GameEventManager.Instance.OnActionRefreshEventItem += RefreshEventItemList;
			GameEventManager.Instance.OnActionRemoveBuffItems += RemoveBuffItemList;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			// Unsubscribing is skipped while the application is quitting, so Instance is not
			// touched during shutdown.
			if (GameEventManager.IsApplicationIsQuitting == false)
			{
				GameEventManager.Instance.OnActionRefreshBuffItem -= RefreshBuffItemList;
				GameEventManager.Instance.OnActionRefreshEventItem -= RefreshEventItemList;
				GameEventManager.Instance.OnActionRemoveBuffItems -= RemoveBuffItemList;
			}
		}

		private void InitList()
		{
			RefreshBuffItemList();
			RefreshEventItemList();
		}
		
		/// <summary>
		/// Destroys every buff icon, then loads one icon per record and pins it to sibling index
		/// idx. idx counts only icons that loaded, so with two records they take indices 0 and 1,
		/// ahead of any event icons already under m_listRoot. Add throws on a repeated Uid, so each
		/// record needs a distinct Uid.
		/// </summary>
		private void RefreshBuffItemList()
		{
			ClearBuffListItems();

			var idx = 0;
			foreach (var buffItemInfo in GameEventManager.Instance.GetBuffItems())
			{
				var uI = UIManager.Instance.LoadBaseUIToParent<EventIconUI>(m_listRoot);
				if (uI == null)
				{
					continue;
				}

				uI.transform.SetSiblingIndex(idx);
				uI.Setup(buffItemInfo.BuffItemID, true, SelectBuffItem, buffItemInfo.Uid);
				m_buffItemDictionary.Add(buffItemInfo.Uid, uI);
				m_buffItemList.Add(uI);
				idx++;
			}
		}

		private void RefreshEventItemList()
		{
			// Only the base class's keyed items are cleared here, so buff icons survive an event
			// refresh.
			ClearListItems();
			// EventList 는 매번 만둘어줌.

			foreach (var eventNoticeInfo in GameEventManager.Instance.GetGameEventList())
			{
				var uI = AddListItem<EventIconUI>(eventNoticeInfo.EventId, m_listRoot);
				if (uI == null) continue;

				uI.Setup(eventNoticeInfo.EventId, false, SelectEvent);

				// Each of these four events is moved to index 0 as it is processed. Among them,
				// the last one in GetGameEventList ends up first, ahead of the buff icons too.
				switch ((ShopEventDataID) eventNoticeInfo.EventId)
				{
					case ShopEventDataID.HalloweenEventGoodsShop:
					case ShopEventDataID.RouletteEvent:
					case ShopEventDataID.PanelEvent:
					case ShopEventDataID.WinterEvent:
					{
						// Instance Event 는 제일 앞으로 끌어오자.
						uI.transform.SetAsFirstSibling();
							
					} break;
				}
			}
		}	
		/// <summary>
		/// Uids with no icon are ignored. Both collections drop the icon before it is destroyed.
		/// </summary>
		private void RemoveBuffItemList(List<long> removeBuffItemList)
		{
			foreach (var uId in removeBuffItemList)
			{
				EventIconUI uI;
				if (m_buffItemDictionary.TryGetValue(uId, out uI))
				{
					m_buffItemList.Remove(uI);
					m_buffItemDictionary.Remove(uId);
					DestoryItemUI(uI);
				}
			}
		}

		/// <summary>
		/// Receives the uid given to EventIconUI.Setup and returns quietly if the manager no longer
		/// has that record.
		/// </summary>
		private void SelectBuffItem(int buffId, long uId)
		{
			var buffItemInfo = GameEventManager.Instance.GetBuffItem(uId);
			if (buffItemInfo == null || buffItemInfo.BuffItemData == null)
			{
				return;
			}
			// This buff shows its popup text as it is; every other buff formats the text with the
			// remaining time.
			if (buffItemInfo.BuffItemData.ID == BuffItemID.StarterGrowthPackage)
			{
				UIManager.Instance.OpenSystemDialog
				(
					GameData.Instance.GetString(buffItemInfo.BuffItemData.PopupDesc),
					null,
					UILayer.None
				);
			}
			else
			{
				var timeSpan = string.Empty;
				// Three days or more uses the day format. Exactly 3 days gives the day string,
				// while 2 days 23 hours gives the regular time string.
				if (buffItemInfo.RemainTime.Ticks >= TimeSpan.TicksPerDay * 3)
				{
					timeSpan = GameData.Instance.GetTimeSpanDayString(buffItemInfo.RemainTime, false);
				}
				else
				{
					timeSpan = GameData.Instance.GetTimeSpanString(buffItemInfo.RemainTime, false);
				}

				UIManager.Instance.OpenSystemDialog
				(
					string.Format(GameData.Instance.GetString(buffItemInfo.BuffItemData.PopupDesc), timeSpan),
					null,
					UILayer.None
				);
			}
		}

		/// <summary>
		/// Maps an event id to the popup it opens; ids not listed do nothing. The panel event opens
		/// only when the village scene's UI is a VillageSceneUI.
		/// </summary>
		private void SelectEvent(int eventId, long uId)
		{
			switch ((ShopEventDataID) eventId)
			{
				case ShopEventDataID.PanelEvent:
				{
					var instance = UIManager.Instance.GetSceneUI(SceneName.VillageScene) as VillageSceneUI;
					if(instance != null)
					{					
						instance.OpenPanelEventPopupUI();
					}
				} break;
				case ShopEventDataID.MonthlyPackage:
				{
					UIManager.Instance.LoadUI<EventPopupUI01>();
				} break;
				case ShopEventDataID.StarterPackage:
				{
					UIManager.Instance.LoadUI<EventPopupUI02>();
				} break;
				case ShopEventDataID.LightDarkMoonStonePackage:
				{
					UIManager.Instance.LoadUI<EventPopupUI03>();
				} break;
				case ShopEventDataID.ElementSummonPackage:
				{
					UIManager.Instance.LoadUI<EventPopupUI04>();
				} break;
				case ShopEventDataID.EquipmentPackage:
				{
					UIManager.Instance.LoadUI<EventPopupUI05>();
				} break;
				case ShopEventDataID.SkillPackage:
				{
					UIManager.Instance.LoadUI<EventPopupUI06>();
				} break;
				case ShopEventDataID.LegendMoonStonePackage:
				{
					UIManager.Instance.LoadUI<EventPopupUI07>();
				} break;	
				case ShopEventDataID.HalloweenEventGoodsShop:
				{
					UIManager.Instance.LoadUI<SeasonEventPopupUI>();
				} break;	
				case ShopEventDataID.WinterEvent:
				{
					UIManager.Instance.LoadUI<SeasonEventPopupUI2>();
				} break;
				case ShopEventDataID.RouletteEvent:
				{
					UIManager.Instance.LoadUI<RouletteEventPopupUI>();
				} break;
				case ShopEventDataID.SpecialPackage1:
				{
					UIManager.Instance.LoadUI<EventPopupUISpecial01>();
				} break;
				case ShopEventDataID.SpecialPackage2:
				{
					UIManager.Instance.LoadUI<EventPopupUISpecial02>();
				} break;
				case ShopEventDataID.FiveStarPackage:
				{
					UIManager.Instance.LoadUI<EventPopupUIStar5>();
				} break;
				case ShopEventDataID.GrowthPackage:
				{
					UIManager.Instance.LoadUI<EventPopupUIGrowth>();
				} break;
				case ShopEventDataID.RubyGoldPackage:
				{
					UIManager.Instance.LoadUI<EventPopupUIRubyGold>();
				} break;
			}
		}

		/// <summary>
		/// Destroys every tracked buff icon and empties both collections, so neither keeps a
		/// destroyed icon.
		/// </summary>
		private void ClearBuffListItems()
		{
			foreach (var buffItem in m_buffItemList)
			{
				DestoryItemUI(buffItem);
			}

			m_buffItemList.Clear();
			m_buffItemDictionary.Clear();
		}
	}
}
