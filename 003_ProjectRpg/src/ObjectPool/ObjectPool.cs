/*
 * Keeps reusable PooledObject instances in a FIFO queue. On construction and on every limit
 * change, the queue is filled up to the minimum size and trimmed down to the maximum size. Each
 * created object is handed the shared ReturnObjectToPool delegate so it can give itself back.
 * GetObject dequeues an object, or builds a new one when the queue is empty. The nested
 * diagnostics object counts hits, misses, creations, destructions and overflows with atomic
 * increments.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace ObjectPool
{
    public class ObjectPool<T> where T : PooledObject
    {
        private const int DefaultPoolMinimumSize = 5;
        private const int DefaultPoolMaximumSize = 100;

        /// <summary>
        /// Assigned once in InitializePool, so every object created by this pool shares the same
        /// delegate instance.
        /// </summary>
        private System.Action<PooledObject, bool> ReturnToPoolAction;
        private int _MinimumPoolSize;
        private int _MaximumPoolSize;
        private System.Func<T> _FactoryMethod;

        /// <summary>
        /// Because this is FIFO, trimming removes the oldest idle objects first; enqueue and
        /// dequeue take a lock on the queue itself.
        /// </summary>
        private Queue<T> PooledObjects { get; set; }

        public ObjectPoolDiagnostics Diagnostics { get; private set; }

        public int ObjectsInPoolCount { get { return PooledObjects.Count; } }

        /// <summary>
        /// The new minimum is validated against the current maximum before it is stored. The pool
        /// then grows at once; for example, raising the minimum from 5 to 8 with 5 objects queued
        /// creates 3 more.
        /// </summary>
        public int MinimumPoolSize
        {
            set
            {
                ValidatePoolLimits(value, _MaximumPoolSize);
                _MinimumPoolSize = value;
                AdjustPoolSizeToBounds();
            }
            get
            {
                return _MinimumPoolSize;
            }
        }

        /// <summary>
        /// A maximum below the current minimum throws. A lower valid maximum immediately destroys
        /// the oldest queued objects until the count fits.
        /// </summary>
        public int MaximumPoolSize
        {
            get
            {
                return _MaximumPoolSize;
            }
            set
            {
                ValidatePoolLimits(_MinimumPoolSize, value);
                _MaximumPoolSize = value;
                AdjustPoolSizeToBounds();
            }
        }

        public System.Func<T> FactoryMethod
        {
            get { return _FactoryMethod; }
            private set { _FactoryMethod = value; }
        }

        public ObjectPool()
        {
            InitializePool(DefaultPoolMinimumSize, DefaultPoolMaximumSize, null);
        }

        public ObjectPool(int minimumPoolSize, int maximumPoolSize)
        {
            InitializePool(minimumPoolSize, maximumPoolSize, null);
        }

        /// <summary>
        /// Minimum and maximum are equal here, so the pool starts with exactly poolSize objects.
        /// </summary>
        public ObjectPool(int poolSize) 
        {
            InitializePool(poolSize, poolSize, null);
        }

        public ObjectPool(System.Func<T> factoryMethod)
        {
            InitializePool(DefaultPoolMinimumSize, DefaultPoolMaximumSize, factoryMethod);
        }

        public ObjectPool(int minimumPoolSize, int maximumPoolSize, System.Func<T> factoryMethod)
        {
            InitializePool(minimumPoolSize, maximumPoolSize, factoryMethod);
        }

        /// <summary>
        /// Validation comes first so a bad call throws before any field changes. Diagnostics and
        /// ReturnToPoolAction must be set before AdjustPoolSizeToBounds, because CreatePooledObject
        /// uses both.
        /// </summary>
        private void InitializePool(int minimumPoolSize, int maximumPoolSize, System.Func<T> factoryMethod)
        {
            ValidatePoolLimits(minimumPoolSize, maximumPoolSize);
            FactoryMethod = factoryMethod;
            _MaximumPoolSize = maximumPoolSize;
            _MinimumPoolSize = minimumPoolSize;
            PooledObjects = new Queue<T>();
            Diagnostics = new ObjectPoolDiagnostics();
            ReturnToPoolAction = ReturnObjectToPool;

            AdjustPoolSizeToBounds();
        }

        /// <summary>
        /// Accepted limits are min &gt;= 0, max &gt;= 1 and min &lt;= max; for example (0, 1)
        /// passes and (3, 2) throws ArgumentException.
        /// </summary>
        private void ValidatePoolLimits(int minimumPoolSize, int maximumPoolSize)
        {
            if (minimumPoolSize < 0)
            {
                throw new ArgumentException("Minimum pool size must be greater or equals to zero.");
            }

            if (maximumPoolSize < 1)
            {
                throw new ArgumentException("Maximum pool size must be greater than zero.");
            }

            if (minimumPoolSize > maximumPoolSize)
            {
                throw new ArgumentException("Maximum pool size must be greater than the maximum pool size.");
            }
        }

        /// <summary>
        /// Ensures the number of objects in the pooled stays within the allowed max and min capacity
        /// </summary>
        private void AdjustPoolSizeToBounds()
        {
            //Scale up if we are below the limit;
            while ( ObjectsInPoolCount < MinimumPoolSize)
            {
                // New objects go straight into the queue without a hit or miss being counted; only
                // the created count rises.
                T createdObject = CreatePooledObject();
                lock (PooledObjects) PooledObjects.Enqueue(createdObject);
            }

            //Scale down if we overflow;
            while (ObjectsInPoolCount > MaximumPoolSize)
            {
                //Remove the oldest object in our pool and destroy it!
                if (PooledObjects.Count > 0)
                {
                    T oldObject;
                    // Each trimmed object counts as an overflow before it is destroyed.
                    lock (PooledObjects) oldObject = PooledObjects.Dequeue();
                    Diagnostics.IncrementPoolOverflowCount();
                    DestroyPooledObject(oldObject);
                }
            }
        }

        /// <summary>
        /// Without a factory, Activator.CreateInstance needs a public parameterless constructor on
        /// T, otherwise it throws. Every object built here, including objects created on a miss, is
        /// counted and wired to ReturnToPoolAction.
        /// </summary>
        private T CreatePooledObject()
        {
            T createdObject;
            if (FactoryMethod != null)
            {
                createdObject = FactoryMethod();
            }
            else
            {
                createdObject = (T)Activator.CreateInstance(typeof(T));
            }
            Diagnostics.IncrementObjectsCreatedCount();
            createdObject.ReturnToPool = ReturnToPoolAction;
            return createdObject;
        }

        /// <summary>
        /// The Disposed flag makes ReleaseResources and the destroyed count happen at most once per
        /// object. The object's finalizer is suppressed in either case.
        /// </summary>
        private void DestroyPooledObject(PooledObject objectToDestroy)
        {
            if (!objectToDestroy.Disposed)
            {
                objectToDestroy.ReleaseResources();
                objectToDestroy.Disposed = true;
                Diagnostics.IncrementObjectsDestroyedCount();
            }
            GC.SuppressFinalize(objectToDestroy);
        }

        /// <summary>
        /// Gets a pooled object, creating a new one if none are available
        /// </summary>
        public T GetObject()
        {
            // The emptiness check is made outside the lock; only the dequeue itself is locked.
            T pooledObject = default(T);

            if (PooledObjects.Count > 0)
            {
                lock (PooledObjects) pooledObject = PooledObjects.Dequeue();
                Diagnostics.IncrementPoolObjectHitCount();
                return pooledObject;
            }
            else
            {
                // On a miss, the new object is built on demand and never passes through the queue.
                DalnoTix.Log("Object pool failed to return a pooled object. pool is empty. consider increasing the number of minimum pooled objects.", false);
                Diagnostics.IncrementPoolObjectMissCount();
            }

            //Create a new object!
            return CreatePooledObject();
        }

        /// <summary>
        /// Capacity is checked first, so a full pool destroys the object without calling
        /// ResetState. For example, with max 100 and 100 queued, the overflow count rises and the
        /// object is released.
        /// </summary>
        internal void ReturnObjectToPool(PooledObject objectToReturnToPool, bool reRegisterForFinalization)
        {
            T poolableObject = (T)objectToReturnToPool;

            if (reRegisterForFinalization)
                Diagnostics.IncrementObjectRessurectionCount();

            //Enqueue the object if we have room, otherwise destroy it!
            if (ObjectsInPoolCount < MaximumPoolSize)
            {
                // An object whose reset fails is destroyed instead of being queued, so only
                // objects that reset successfully are handed out again.
                if (!poolableObject.ResetState())
                {
                    Diagnostics.IncrementResetStateFailedCount();
                    DestroyPooledObject(poolableObject);

                    return;
                }

                if (reRegisterForFinalization)
                {
                    // Re-registration happens only after a successful reset, which lets the
                    // object's finalizer run again later.
                    GC.ReRegisterForFinalize(poolableObject);
                }
                Diagnostics.IncrementReturnedToPoolCount();
                lock (PooledObjects) PooledObjects.Enqueue(poolableObject);
            }
            else
            {
                Diagnostics.IncrementPoolOverflowCount();
                DestroyPooledObject(poolableObject);
            }
        }

        //Clean up any remaining resources
        ~ObjectPool()
        {
            // When the pool itself is finalized, releases the resources of every object still
            // queued; objects out on loan are left alone.
            foreach (T remainingObject in PooledObjects)
            {
                DestroyPooledObject(remainingObject);
            }
        }

        /// <summary>
        /// All counters change only through Interlocked increments, so updates from different
        /// threads are not lost; reads are plain field reads.
        /// </summary>
        public class ObjectPoolDiagnostics
        {
            internal int _ObjectResetFailedCount = 0;
            internal int _ReturnedToPoolByRessurectionCount = 0;
            internal int _PoolObjectHitCount = 0;
            internal int _PoolObjectMissCount = 0;
            internal int _TotalInstancesCreated = 0;
            internal int _TotalInstancesDestroyed = 0;
            internal int _PoolOverflowCount = 0;
            internal int _ReturnedToPoolCount = 0;

            /// <summary>
            /// Covers queued objects and objects out on loan alike; for example, 12 created and 2
            /// destroyed gives 10.
            /// </summary>
            public int TotalLiveInstancesCount { get { return _TotalInstancesCreated - _TotalInstancesDestroyed; } }
            public int ObjectResetFailedCount { get { return _ObjectResetFailedCount; } }
            public int ReturnedToPoolByRessurectionCount { get { return _ReturnedToPoolByRessurectionCount; } }
            public int PoolObjectHitCount { get { return _PoolObjectHitCount; } }
            public int PoolObjectMissCount { get { return _PoolObjectMissCount; } }
            public int TotalInstancesCreated { get { return _TotalInstancesCreated; } }
            public int TotalInstancesDestroyed { get { return _TotalInstancesDestroyed; } }
            public int PoolOverflowCount { get { return _PoolOverflowCount; } }
            public int ReturnedToPoolCount { get { return _ReturnedToPoolCount; } }

            internal void IncrementObjectsCreatedCount() { System.Threading.Interlocked.Increment(ref _TotalInstancesCreated); }
            internal void IncrementObjectsDestroyedCount() { System.Threading.Interlocked.Increment(ref _TotalInstancesDestroyed); }
            internal void IncrementPoolObjectHitCount() { System.Threading.Interlocked.Increment(ref _PoolObjectHitCount); }
            internal void IncrementPoolObjectMissCount() { System.Threading.Interlocked.Increment(ref _PoolObjectMissCount); }
            internal void IncrementPoolOverflowCount() { System.Threading.Interlocked.Increment(ref _PoolOverflowCount); }
            internal void IncrementResetStateFailedCount() { System.Threading.Interlocked.Increment(ref _ObjectResetFailedCount); }
            internal void IncrementObjectRessurectionCount() { System.Threading.Interlocked.Increment(ref _ReturnedToPoolByRessurectionCount); }
            internal void IncrementReturnedToPoolCount() { System.Threading.Interlocked.Increment(ref _ReturnedToPoolCount); }
        }
    }
}
