/*
 * Floating battle text that shows a value and an optional caption, restarts its DOTween animation,
 * and removes itself once its lifetime timer finishes. Each Play overload adds one setting
 * (colour, then position, then caption) and passes on to Play(text, labelText), which does the
 * actual display. SetBattleLabelDummy can link the label to a BattleLabelDummy that
 * FollowTransformUI tracks. When the timer finishes, OnFinishedLifeTime stops the following,
 * returns the dummy to its pool and destroys the UI. Initialize must run first so the timer has
 * its finish callback, and Update advances the timer each frame.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleLabelUI : BaseUI
    {
        [SerializeField] private Text m_labelText;
        [SerializeField] private Text m_text;
        [SerializeField] private float m_lifeTime;

        private readonly Timer m_lifeTimer = new Timer();
        /// <summary>
        /// Holds the linked dummy without a strong reference; cleared after the dummy is returned.
        /// </summary>
        private readonly WeakReference<BattleLabelDummy> m_weakBattleLabelDummy = new WeakReference<BattleLabelDummy>(null);

        /// <summary>
        /// Reset to false in Initialize.
        /// </summary>
        protected bool isFollowTarget;

        public override void Initialize()
        {
            base.Initialize();
            m_lifeTimer.SetFinishDelegate(OnFinishedLifeTime);
            isFollowTarget = false;
        }

        public void Play(string text, Vector3 startPos, Color color)
        {
            m_text.color = color;
            Play(text, startPos);
        }

        public void Play(string text, Vector3 startPos)
        {
            // Passes an empty caption so a reused label does not keep a caption from an earlier
            // play.
            Play(text, string.Empty, startPos);
        }

        public void Play(string text, string labelText, Vector3 startPos)
        {
            this.transform.position = startPos;
            Play(text, labelText);
        }

        public void Play(string text, string labelText)
        {
            if(m_labelText != null)
            {
                m_labelText.text = labelText;
            }
            
            m_text.text = text;

            // The lifetime begins here; OnFinishedLifeTime runs when the timer, advanced in
            // Update, reaches m_lifeTime.
            m_lifeTimer.Start(m_lifeTime);

            var tween = GetComponent<DOTweenAnimation>();
            if (tween != null)
                tween.DORestart(true);
        }

        public void SetBattleLabelDummy(GameObject target)
        {
            // A target without a BattleLabelDummy is ignored, leaving any earlier link and follow
            // target unchanged.
            if (target == null || target.GetComponent<BattleLabelDummy>() == null)
                return;

            m_weakBattleLabelDummy.Target = target.GetComponent<BattleLabelDummy>();

            var followUI = GetComponent<FollowTransformUI>();
            if (followUI != null)
                followUI.SetFollowTarget(target, 0f);
        }

        private void OnFinishedLifeTime()
        {
            // Following is stopped before the dummy goes back to the pool, so the label does not
            // keep tracking a pooled object.
            var followUI = GetComponent<FollowTransformUI>();
            if(followUI != null)
                followUI.SetFollowTarget(null, 0f);

            if(m_weakBattleLabelDummy.Target != null)
            {
                m_weakBattleLabelDummy.Target.DestroyDummy();
                // Cleared so the same dummy is not returned to the pool twice.
                m_weakBattleLabelDummy.Target = null;
            }

            DestroyUI();
        }

        private void Update()
        {
            m_lifeTimer.Update();
        }
    }
}
