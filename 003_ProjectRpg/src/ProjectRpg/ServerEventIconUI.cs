/*
 * Shows an icon for a running server event, with a countdown refreshed every second and a tooltip
 * that shows the buff's description on click. SetupUI stores the event, sets the sprite, hides the
 * tooltip and starts a repeating call to InvokeUpdateRemainTime by name. Each tick recolours and
 * reformats the remaining time. When the time is used up, the tick stops the repeat and asks
 * GameEventManager to remove the event. OnWillBeClosed cancels the repeat and clears the stored
 * event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ServerEventIconUI : BaseUI
    {
        [SerializeField]
        private Image m_eventIcon;

        [SerializeField]
        private Text m_text;

        [SerializeField]
        private Color m_textColor1;

        [SerializeField]
        private Color m_textColor2;

        [SerializeField]
        private EventIconTooltip m_tooltip;

        /// <summary>
        /// InvokeRepeating and CancelInvoke locate the method by this string, so it must match
        /// InvokeUpdateRemainTime exactly; renaming the method alone would silently stop the
        /// countdown.
        /// </summary>
        private const string InvokeFuncName = @"InvokeUpdateRemainTime";

        /// <summary>
        /// Being Serializable lets Unity fill the tooltip's root object and text from the
        /// inspector.
        /// </summary>
        [Serializable]
        private class EventIconTooltip
        {
            public GameObject RootObject;
            public Text Text;

            public void ShowTooltip(string message)
            {
                RootObject.SetActive(true);
                Text.text = message;
            }

            public void HideTooltip()
            {
                RootObject.SetActive(false);
            }
        }

        private WeakReference<ServerEventInfo> m_weakEventInfo = new WeakReference<ServerEventInfo>(null);

        /// <summary>
        /// Null before SetupUI runs and again after the UI closes, because OnWillBeClosed clears
        /// the target.
        /// </summary>
        public ServerEventInfo EventInfo
        {
            get
            {
                return m_weakEventInfo.Target;
            }
        }

        /// <summary>
        /// eventInfo must be non-null, since its BuffData is read at once. The first tick runs
        /// immediately (delay 0) and then repeats every 1 second.
        /// </summary>
        public void SetupUI(ServerEventInfo eventInfo)
        {
            m_weakEventInfo.Target = eventInfo;
            SetIcon(eventInfo.BuffData);
            m_tooltip.HideTooltip();

            // 매초마다 갱신
            InvokeRepeating(InvokeFuncName, 0.0f, 1.0f);
        }

        public void OnClickIconUI()
        {
            // Clicks are ignored until an event is set up, and after close.
            if (m_weakEventInfo.Target == null)
            {
                return;
            }

            // A click while the tooltip is already visible does nothing. The tooltip is hidden
            // only by OnFinishTooltipFadeOut, by a new SetupUI, or through its root object.
            if (m_tooltip.RootObject.activeSelf == true)
            {
                return;
            }

            var buffData = m_weakEventInfo.Target.BuffData;
            if (buffData != null)
            {
                m_tooltip.ShowTooltip(GameData.Instance.GetString(buffData.Desc));
            }
        }

        public void OnFinishTooltipFadeOut()
        {
            m_tooltip.HideTooltip();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            CancelInvoke(InvokeFuncName);
            m_weakEventInfo.Target = null;
        }

        private void SetIcon(ServerBuffData buffData)
        {
            // With no buff data or an empty icon name, the image keeps whatever sprite it already
            // had.
            if (buffData == null || string.IsNullOrEmpty(buffData.Icon))
            {
                return;
            }

            m_eventIcon.sprite = ResourceManager.LoadSpritePool(buffData.Icon);
        }

        private void InvokeUpdateRemainTime()
        {
            if (m_weakEventInfo.Target == null)
            {
                return;
            }

            // At zero or below, the repeat is cancelled before the removal request, so no later
            // tick runs for the removed event.
            if (m_weakEventInfo.Target.RemainTime <= TimeSpan.Zero)
            {
                CancelInvoke(InvokeFuncName);
                GameEventManager.Instance.RemoveServerEventInfo(m_weakEventInfo.Target.EventType, m_weakEventInfo.Target.Param);
                return;
            }

            var ticks = m_weakEventInfo.Target.RemainTime.Ticks;

            // The colour switches at 10 hours inclusive and the format at 3 days inclusive. For
            // example, 9 hours left uses the second colour and the time-span string, 2 days uses
            // the first colour and the time-span string, and 4 days uses the first colour and the
            // day string.
            m_text.color = ticks <= TimeSpan.TicksPerHour * 10 ? m_textColor2 : m_textColor1;
            if (ticks >= TimeSpan.TicksPerDay * 3)
            {
                m_text.text = GameData.Instance.GetTimeSpanDayString(m_weakEventInfo.Target.RemainTime, false);
            }
            else
            {
                m_text.text = GameData.Instance.GetTimeSpanString(m_weakEventInfo.Target.RemainTime, false);
            }
        }
    }
}
