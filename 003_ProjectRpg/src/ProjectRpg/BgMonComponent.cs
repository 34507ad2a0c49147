/*
 * Drives a background monster's animation and effects. Start optionally overrides the animator
 * speed. When action play is on, Start also starts a timer with a random delay from
 * m_actionPlayTimeRange. Each time the timer ends, the Action trigger fires if the base layer is
 * in Idle, and the timer restarts, so actions repeat at random intervals while Update advances the
 * timer by frame time. SelfPreload counts how often each effect prefab appears in SfxObjects and
 * has ResourceManager pool that many.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class BgMonComponent : MecanimObjectComponent
    {
        public const string State_Idle = "Idle";
        public const string Trigger_Action = "Action";

        /// <summary>
        /// sfx재생시 예약할 더미지점들
        /// </summary>
        [SerializeField]
        private System.Collections.Generic.List<Transform> m_dummys;
        [SerializeField]
        public System.Collections.Generic.List<GameObject> SfxObjects;

        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// Zero or a negative value leaves the animator's own speed unchanged.
        /// </summary>
        [SerializeField]
        private float m_animationSpeed;

        [SerializeField]
        private bool m_isPlayAction;
        
        /// <summary>
        /// x is the shortest and y the longest delay in seconds; the float Random.Range includes
        /// both ends.
        /// </summary>
        [SerializeField] private Vector2 m_actionPlayTimeRange;
        private readonly Timer m_actionTimer = new Timer();

        public void SelfPreload()
        {
            //sfx풀 사전 생성
            System.Collections.Generic.Dictionary<GameObject, int> sfxCountDictionary = new System.Collections.Generic.Dictionary<GameObject, int>();
            // Duplicates add to one count. Example: [A, B, A, null] pools A twice and B once; null
            // entries are skipped.
            foreach (GameObject sfxObject in SfxObjects)
            {
                if (null == sfxObject)
                    continue;

                if (!sfxCountDictionary.ContainsKey(sfxObject))
                {
                    sfxCountDictionary.Add(sfxObject, 1);
                }
                else
                    ++sfxCountDictionary[sfxObject];
            }

            foreach (var pair in sfxCountDictionary)
            {
                Singleton<ResourceManager>.Instance.MakePoolbyPreLoadSfx(pair.Key, pair.Value);
            }
        }

        private void StartActionTimer()
        {
            // The delay is drawn again on every cycle, so intervals vary.
            float time = UnityEngine.Random.Range(this.m_actionPlayTimeRange.x, this.m_actionPlayTimeRange.y);
            this.m_actionTimer.Start(time);
        }

        private void OnFinishedActionTimer()
        {
            // Checks layer 0 only. If an action is still playing when the timer ends, this cycle's
            // trigger is skipped, but the timer restarts anyway.
            if (this.m_animator.GetCurrentAnimatorStateInfo(0).IsName(BgMonComponent.State_Idle))
            {
                this.m_animator.SetTrigger(BgMonComponent.Trigger_Action);
            }
            this.StartActionTimer();
        }

        private void ClipEventDummySfx00Inherit(int sfxIndex)
        {
            // sfxIndex picks a prefab by its position in SfxObjects and loads it by name. It is
            // always attached at the first dummy whatever the index, so m_dummys must not be
            // empty.
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, transform, m_dummys[0], true, false, false);
        }

        void Start()
        {
            if (this.m_animationSpeed > 0f)
            {
                this.m_animator.speed = this.m_animationSpeed;
            }

            if (this.m_isPlayAction)
            {
                // The finish callback is set only when actions are enabled; otherwise Update
                // advances a timer that was never started.
                this.m_actionTimer.SetFinishDelegate(this.OnFinishedActionTimer);
                this.StartActionTimer();
            }
        }

        void Update()
        {
            this.m_actionTimer.Update(Time.deltaTime);
        }
    }
}
