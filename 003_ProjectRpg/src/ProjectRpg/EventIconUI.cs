/*
 * One icon in the event list, standing for either a buff item or a shop event; the id in Setup is
 * read as a BuffItemID or a ShopEventDataID depending on the buff flag. For most buffs, a
 * one-second timer writes the remaining time into the name text and, once the time reaches zero,
 * asks GameEventManager to remove the buff. A click passes the id and uid to whatever callback
 * Setup was given. Closing the icon stops the timer and drops the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class EventIconUI : BaseUI
	{
		public event Action<int, long> OnActionSelectEvent;
		
		/// <summary>
		/// Name used by InvokeRepeating and CancelInvoke; it must match InvokeUpdateRemainTime.
		/// </summary>
		private const string InvokeFuncName = "InvokeUpdateRemainTime";
		[SerializeField]
		private RawImage m_eventIcon = null;
		
		[SerializeField]
		private Text m_iconName = null;

		private int m_eventId;
		private bool m_isBuffEvent;
		private long m_uId;
		private WeakReference<BuffItemInfo> m_weakBuffItem = new WeakReference<BuffItemInfo>(null);


		/// <summary>
		/// Assigning the callback replaces any earlier one. Event icons keep uid 0 from the
		/// default.
		/// </summary>
		public void Setup(int eventId, bool isBuffItem, Action<int,long> onSelectEvent, long uId = 0)
		{
			m_eventId = eventId;
			m_uId = uId;
			OnActionSelectEvent = onSelectEvent;
			m_isBuffEvent = isBuffItem;

			if (m_isBuffEvent)
			{
				m_weakBuffItem.Target = GameEventManager.Instance.GetBuffItem(uId);
				// Id 102 shows its item name and gets no countdown. Every other buff id starts the
				// timer at once, repeating each second.
				if(eventId != 102)
				{
					InvokeRepeating(InvokeFuncName, 0.0f, 1.0f);
				}
				else
				{
					// 노출 시간이 없는건 name 찍어주자
					var itemData = GameData.Instance.GetBuffItemData((BuffItemID)eventId);
					if(itemData != null)
					{
						m_iconName.text = GameData.Instance.GetString(itemData.Name);
					}
					else
					{
						m_iconName.text = string.Empty;
					}
				}				
			}
			
			SetIcon();
		}

		public void OnClickEventIcon()
		{
			if (OnActionSelectEvent != null)
			{
				OnActionSelectEvent(m_eventId, m_uId);
			}
		}
		
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			CancelInvoke(InvokeFuncName);
			OnActionSelectEvent = null;
		}

		private void SetIcon()
		{
			if (m_isBuffEvent)
			{
				// 버프 이벤트중 downcast로 바꿔야 하는게 있으면 여기에 쓰자.
				switch ((BuffItemID) m_eventId)
				{
					case BuffItemID.ChrExp200BoostFor6Hours:
					case BuffItemID.ChrExp200BoostFor12Hours:
					case BuffItemID.ChrExp200BoostForDay:
					case BuffItemID.ChrExp200BoostFor3Day:
						m_eventIcon.texture = GameData.Instance.GetExpBuffItemIcon();
						break;
					default:
						m_eventIcon.texture = GameData.Instance.GetBuffItemIcon((BuffItemID)m_eventId);
						break;
				}				
			}
			else
			{
				m_eventIcon.texture = GameData.Instance.GetShopEventItemIcon((ShopEventDataID)m_eventId);

				var data = GameData.Instance.GetShopEventData((ShopEventDataID) m_eventId);
				if (data != null)
				{
					m_iconName.text = GameData.Instance.GetString(data.Name);					
				}
			}
		}

		/// <summary>
		/// Stops itself and removes the buff once the remaining time is zero or below. Otherwise it
		/// shows the time with a three-day cutoff: 4 days uses the day format, 10 hours the regular
		/// one.
		/// </summary>
		private void InvokeUpdateRemainTime()
		{
			if (!m_isBuffEvent) { return; }
			if (m_weakBuffItem.Target == null) { return; }

			if (m_weakBuffItem.Target.RemainTime <= TimeSpan.Zero)
			{
				CancelInvoke(InvokeFuncName);
				GameEventManager.Instance.RemoveBuffItem(m_weakBuffItem.Target.Uid);
			}
			else
			{
				if (m_weakBuffItem.Target.RemainTime.Ticks >= TimeSpan.TicksPerDay * 3)
				{
					m_iconName.text = GameData.Instance.GetTimeSpanDayString(m_weakBuffItem.Target.RemainTime, false);
				}
				else
				{
					m_iconName.text = GameData.Instance.GetTimeSpanString(m_weakBuffItem.Target.RemainTime, false);
				}					
			}
		}
	}
}
