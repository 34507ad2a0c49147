/*
 * Ends a spawned effect after a fixed lifetime, or earlier when a collision condition is met, by
 * raising OnEventSfxAutoDestory with the effect's ID and then handing its GameObject to
 * SfxFactory.DestroySfx. It is a plain class built from an SfxComponent, so nothing runs until its
 * owner calls Activate and then calls Update repeatedly. Update checks the lifetime first, and
 * only while time remains does it run the collision test in FixedUpdate.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class SfxAutoDestruct
    {
        public enum COLLISION_TYPE
        {
            NONE,
            COLLISION,
            WORLD_Y,
        }

        public event System.Action<string> OnEventSfxAutoDestory;

        public COLLISION_TYPE CollisionType;
        public float LifeTime = 2.0f;
        /// <summary>
        /// -1 sets every bit of the mask, so the sphere check in FixedUpdate hits colliders on all
        /// layers until the mask is narrowed.
        /// </summary>
        public LayerMask CollisionLayer = -1;
        public float CollisionRadius = 0.3f;
        public float DestructPosY = 0.2f;

        GameObject m_gameObject;
        string m_sfxID;
        float m_fStartTime;

        public SfxAutoDestruct(SfxComponent sfxComponent)
        {
            m_gameObject = sfxComponent.gameObject;
            m_sfxID = sfxComponent.SfxID;

            m_fStartTime = 0.0f;
        }

        public void Restart()
        {
            Activate();
        }

        public void Activate()
        {
            // EngineTime is never below 0.000001, so this always stores a positive start time;
            // Update reads a value of zero or less as inactive.
            m_fStartTime = EngineTime;
        }

        public void Deactivate()
        {
            m_fStartTime = 0f;
        }

        private static float EngineTime
        {
            get
            {
                float time = Time.time;
                // timeScale:0일경우 0으로 나누기 불가, 실행전 0.0을 넣어도 0으로 변환됩니다.
                return time < 0.000001f ? 0.000001f : time;
            }
        }

        void StartDestroy()
        {
            if (OnEventSfxAutoDestory != null)
            {
                OnEventSfxAutoDestory(this.m_sfxID);
            }

            SfxFactory.DestroySfx(m_gameObject, false);
        }

        void Awake()
        {
            m_fStartTime = 0.0f;
        }

        public void Update()
        {
            if (m_fStartTime <= 0.0f)
                return;

            // For example, if the effect is activated at time 5 with LifeTime 2, the first Update
            // at time 7 or later destroys it.
            if (m_fStartTime + LifeTime <= EngineTime)
            {
                StartDestroy();
            }
            else
            {
                FixedUpdate();
            }
        }

        void FixedUpdate()
        {
            if (CollisionType == COLLISION_TYPE.NONE)
                return;

            bool isDestroy = false;
            if (CollisionType == COLLISION_TYPE.COLLISION)
            {
                if (Physics.CheckSphere(m_gameObject.transform.position, CollisionRadius, CollisionLayer))
                {
                    isDestroy = true;
                }
            }
            else if (CollisionType == COLLISION_TYPE.WORLD_Y)
            {
                if (m_gameObject.transform.position.y <= DestructPosY)
                {
                    isDestroy = true;
                }
            }

            if (isDestroy)
            {
                StartDestroy();
            }
        }
    }; // class SfxAutoDestruct
}; // namespace ProjectRpg
