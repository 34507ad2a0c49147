/*
 * Hooks for components on pooled objects; BaseObjectPool.ReturnToPool calls OnReturnToPool on each
 * one.
 */
using UnityEngine;

namespace ProjectRpg {
    public abstract class PoolObjectComponent : MonoBehaviour {
        public abstract void OnGetInPool();
        public abstract void OnReturnToPool();
    }
}
