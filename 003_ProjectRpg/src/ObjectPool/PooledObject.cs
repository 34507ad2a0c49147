using System;

namespace ObjectPool
{
    /// <summary>
    /// Base of the objects an ObjectPool hands out. Dispose gives the object back to its pool; an
    /// object that is collected without being disposed comes back through its finalizer.
    /// </summary>
    public abstract class PooledObject : IDisposable
    {
        /// <summary>
        /// Set by the pool when it creates the object. Null for an object made outside a pool.
        /// </summary>
        internal Action<PooledObject, bool> ReturnToPool { get; set; }

        /// <summary>
        /// True once the pool has released the object's resources; it is never handed out again.
        /// </summary>
        internal bool Disposed { get; set; }

        /// <summary>
        /// Brings the object back to a reusable state. False means it cannot be reused, and the
        /// pool destroys it.
        /// </summary>
        protected internal virtual bool ResetState()
        {
            return true;
        }

        /// <summary>
        /// Frees what the object holds before the pool drops it.
        /// </summary>
        protected internal virtual void ReleaseResources()
        {
        }

        private void HandleReturnToPool(bool reRegisterForFinalization)
        {
            if (Disposed)
            {
                return;
            }

            if (ReturnToPool != null)
            {
                ReturnToPool(this, reRegisterForFinalization);
            }
            else
            {
                // Without a pool there is nowhere to go back to, so the object is released.
                ReleaseResources();
                Disposed = true;
            }
        }

        public void Dispose()
        {
            HandleReturnToPool(false);
        }

        ~PooledObject()
        {
            HandleReturnToPool(true);
        }
    }
}
