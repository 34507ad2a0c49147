/*
 * Effect that plays the DOTween animations on itself and its children and calls back after a fixed
 * Duration. Play stores the callback and starts the timer, and Update ticks it with the frame
 * time. Closing clears the callback and cancels a running timer, so no timeout is reported after
 * closing.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace ProjectRpg
{
    public class TimeoutTweenEffectUI : BaseUI
    {
        private readonly Timer m_timer = new Timer();
        [SerializeField] private float Duration = 0f;

        private Action<TimeoutTweenEffectUI> OnActionTimeout = null;

        public void Play(Action<TimeoutTweenEffectUI> onTimeout)
        {
            OnActionTimeout = onTimeout;
            m_timer.Start(Duration);
            m_timer.SetFinishDelegate(OnEventTimeout);

            var dotweens = GetComponents<DOTweenAnimation>();
            foreach (var dotween in dotweens)
            {
                dotween.DOPlay();
            }
            dotweens = GetComponentsInChildren<DOTweenAnimation>();
            foreach (var dotween in dotweens)
            {
                dotween.DOPlay();
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionTimeout = null;
            if (m_timer.IsStart)
            {
                m_timer.Cancel();
            }
        }

        private void OnEventTimeout()
        {
            if (OnActionTimeout != null)
            {
                // Passes itself so the handler can tell which effect timed out.
                OnActionTimeout(this);
            }
        }

        private void Update()
        {
            m_timer.Update(Time.deltaTime);
        }
    }
}
