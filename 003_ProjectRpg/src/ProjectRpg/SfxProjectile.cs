/*
 * Base for pooled projectile effects; it forwards each frame's delta time to OnUpdateDelta. Taking
 * one from the pool clears IsArrived, and returning it drops the OnArrived callback.
 */
using System;
using UnityEngine;

namespace ProjectRpg
{
    public abstract class SfxProjectile : PoolObjectComponent
    {
        [NonSerialized]
        public Vector3 TargetPosition;
        public float Duration;
        protected bool IsArrived;
        [NonSerialized]
        public Action OnArrived;

        public override void OnGetInPool()
        {
            this.IsArrived = false;
        }

        public override void OnReturnToPool()
        {
            OnArrived = null;
        }

        void Update()
        {
            OnUpdateDelta(Time.deltaTime);
        }

        protected abstract void OnUpdateDelta(float deltaTime);
    }
}
