/*
 * Shows a scenario title with the same flow as the subtitle. Play sets the text and restarts every
 * DOTween animation, and after durationTime the title hides and invokes the stored callback once.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ScenarioTitleUI : ManagedUI
    {
        [SerializeField]
        private Text m_text = null;
        [SerializeField]
        private DOTweenAnimation[] m_doTweens = null;

        private Coroutine m_coroutine = null;

        private Action OnActionFinished = null;

        public override void Initialize()
        {
            base.Initialize();
            SetActive(false);
        }

        public void Play(string text, Action onActionFinish, float durationTime = 3f)
        {
            SetActive(true);
            m_text.text = text;

            if(m_doTweens != null && m_doTweens.Length > 0)
            {
                // CreateTween rebuilds the first tween with the new duration; the other tweens
                // keep their inspector lengths.
                if (!Mathf.Approximately(m_doTweens[0].duration, durationTime))
                {
                    m_doTweens[0].duration = durationTime;
                    m_doTweens[0].CreateTween();
                }

                for (int i = 0; i < m_doTweens.Length; ++i)
                {
                    m_doTweens[i].DORewind();
                    m_doTweens[i].DORestart();
                }
            }

            OnActionFinished = onActionFinish;
            // Cancels any running timer so overlapping plays end on the latest duration and
            // callback.
            ResetCoroutine();
            m_coroutine = StartCoroutine(CoroutineUtil.DelayStart(durationTime, OnEventFinished));
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            ResetCoroutine();
            OnActionFinished = null;
        }

        private void ResetCoroutine()
        {
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
                m_coroutine = null;
            }
        }

        private void OnEventFinished()
        {
            SetActive(false);
            m_coroutine = null;
            if (OnActionFinished != null)
            {
                // The field is emptied before invoking, so a callback that starts another Play
                // does not have its new callback erased.
                Action callback = OnActionFinished;
                OnActionFinished = null;
                callback();
            }
        }
    }
}
