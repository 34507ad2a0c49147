/*
 * Shows short notices one at a time. Each queued message stays for m_keepTime seconds, measured by
 * a timer that Update advances, and when the timer finishes with the queue empty the notice
 * destroys itself. IsOpen is static and stays true from Initialize until close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SystemNoticeUI : ManagedUI
    {
        [SerializeField]
        private Text m_message;
        [SerializeField]
        private float m_keepTime;

        private readonly Queue<string> m_messageQueue = new Queue<string>();
        private readonly Timer m_messageTimer = new Timer();

        public static bool IsOpen { get; private set; }

        #region override function
        public override void Initialize()
        {
            base.Initialize();
            m_messageTimer.SetFinishDelegate(TrySetNextMessage);
            m_message.text = string.Empty;
            IsOpen = true;
        }
        #endregion

        #region Set Functions
        public void AddMessage(string message)
        {
                m_messageQueue.Enqueue(message);

            // A message added while another is showing waits in the queue; otherwise it shows at
            // once.
            if (m_messageTimer.IsStart == false)
                TrySetNextMessage();
        }

        public void SetMessage(string message)
        {
            // SetMessage drops all pending messages and cancels the running timer before queuing,
            // so the new message replaces what is shown.
            if (m_messageQueue.Count > 0)
                m_messageQueue.Clear();

            if (m_messageTimer.IsStart)
                m_messageTimer.Cancel();

            AddMessage(message);
        }
        #endregion

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            IsOpen = false;
        }

        private void TrySetNextMessage()
        {
            if (m_messageQueue.Count <= 0)
            {
                DestroyUI();
                return;
            }

            var nextMsg = m_messageQueue.Dequeue();
            m_message.text = nextMsg;
            m_messageTimer.Start(m_keepTime);
        }

        private void Update()
        {
            m_messageTimer.Update(Time.deltaTime);
        }
    }
}
