/*
 * Runs the summon presentation. StartGachaDirection shows the skip control, starts a 5-second
 * timer and plays the summon sound. When the timer ends, or on Skip, GachaDirectionEnd hides the
 * skip control, enables the drag area and raises OnActionGachaDirectionEnd. Drag deltas from the
 * drag area are relayed through OnActionRectDrag. Initialize must run first so that the drag area
 * and skip control start hidden.
 */
using UnityEngine;

namespace ProjectRpg
{
    internal class SummonGachaDirectionUI : BaseUI
    {
        [SerializeField]
        private DragRect m_dragRect;

        [SerializeField]
        private GameObject m_skip;

        [SerializeField]
        private string m_gachaSoundName;
        /// <summary>
        /// Kept from PlaySFX so that Skip can stop the sound; it is null until the first start.
        /// </summary>
        private AudioSource m_audioSource = null;

        public event System.Action OnActionGachaDirectionEnd;
        public event System.Action<Vector2> OnActionRectDrag;

        public override void Initialize()
        {
            base.Initialize();

            m_dragRect.Initialize();

            m_dragRect.SetActive(false);
            m_skip.SetActive(false);
        }

        public void StartGachaDirection()
        {
            m_skip.SetActive(true);
            this.SetActive(true);

            StartCoroutine(CoroutineUtil.DelayStart(5f, GachaDirectionEnd));

            m_audioSource = SoundManager.PlaySFX(m_gachaSoundName);
        }

        public void Skip()
        {
            // Cancels the pending 5-second timer so the natural ending does not fire after a skip.
            StopAllCoroutines();

            GachaDirectionEnd();
            // The sound is stopped only on skip; when the timer ends on its own, this code leaves
            // it playing.
            if (m_audioSource != null)
                SoundManager.StopSFXObject(m_audioSource);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_dragRect.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_dragRect.OnActionDrag += OnDragRect;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_dragRect.OnActionDrag -= OnDragRect;
        }


        private void GachaDirectionEnd()
        {
            m_skip.SetActive(false);
            m_dragRect.SetActive(true);

            if (null != OnActionGachaDirectionEnd)
                OnActionGachaDirectionEnd();
        }

        private void OnDragRect(Vector2 delta)
        {
            if (OnActionRectDrag != null)
                OnActionRectDrag(delta);
        }
    }
}
