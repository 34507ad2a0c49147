/*
 * Shows a short text popup with a settable font color that removes itself after a set lifetime.
 * Awake hands OnFinishedLifeTime, which calls DestroyUI, to the timer as its finish delegate. Play
 * sets the text and starts the timer with the current lifetime. Update ticks the timer each frame,
 * so SetLifeTime must come before Play to take effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ConsumeActionPointUI : PopupBaseUI
    {
        [SerializeField] private Text m_text;
        [SerializeField] private float m_lifeTime;

        private readonly Timer m_lifeTimer = new Timer();

        public float LifeTime
        {
            get
            {
                return m_lifeTime;
            }
        }

        public void SetFontColor(Color color)
        {
            m_text.color = color;
        }

        public void SetLifeTime(float lifeTime)
        {
            m_lifeTime = lifeTime;
        }

        public void Play(string text)
        {
            m_text.text = text;

            m_lifeTimer.Start(m_lifeTime);
        }

        /// <summary>
        /// Empty override, so the base back-button handling does not run for this popup.
        /// </summary>
        protected override void OnEventBackButton()
        {
        }

        private void OnFinishedLifeTime()
        {
            DestroyUI();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        private void Awake()
        {
            m_lifeTimer.SetFinishDelegate(OnFinishedLifeTime);
        }

        private void Update()
        {
            m_lifeTimer.Update();
        }
    }
}
