/*
 * Shows a buff item's description and a remaining-time text that updates every 0.1 seconds while
 * the tooltip is enabled. SetUp picks the buff by uid, and until a record is found the timer tick
 * leaves the time text alone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class EventIconTooltip : BaseUI
	{
		[SerializeField]
		private Text m_desc = null;

		[SerializeField]
		private Text m_remainTime = null;

		private readonly WeakReference<BuffItemInfo> m_weakBuffItemInfo = new WeakReference<BuffItemInfo>(null);

		public void SetUp(long uId)
		{
			m_weakBuffItemInfo.Target = GameEventManager.Instance.GetBuffItem(uId);
			
			// With no record or no item data, both texts are blanked and the method returns.
			if(m_weakBuffItemInfo.Target == null || m_weakBuffItemInfo.Target.BuffItemData == null)
			{
				m_desc.text = string.Empty;
				m_remainTime.text = string.Empty;
				return;
			}

			m_desc.text = GameData.Instance.GetString(m_weakBuffItemInfo.Target.BuffItemData.Desc);
		}
		
		private void InvokeUpdateRemainTimeText()
		{
			if (m_weakBuffItemInfo.Target == null)
			{
				return;
			}

			m_remainTime.text = GameData.Instance.GetTimeSpanString(m_weakBuffItemInfo.Target.RemainTime, true);
		}
		
		protected override void OnEnable()
		{
			// InvokeRepeating finds the method by its name, so renaming InvokeUpdateRemainTimeText
			// stops the updates without any error.
			InvokeRepeating("InvokeUpdateRemainTimeText", 0f, 0.1f);
		}

		protected override void OnDisable()
		{
			CancelInvoke("InvokeUpdateRemainTimeText");
		}
	}
}
