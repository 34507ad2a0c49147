/*
 * Holds one prefab, the queue of its inactive instances, and the prefab's local position, rotation
 * and scale captured at construction, which ModelObjectPool and SfxObjectPool apply to the
 * instances they hand out.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ProjectRpg {
    
    public class GameObjectPool {
        public readonly GameObject OriginalGameObject;
        public readonly Queue<GameObject> Pool = new Queue<GameObject>();

        public Vector3 StartLocalPosition;
        public Quaternion StartLocalRotation;
        public Vector3 StartLocalScale;

        public GameObjectPool(GameObject originalObject) {
            OriginalGameObject = originalObject;
            StartLocalPosition = originalObject.transform.localPosition;
            StartLocalRotation = originalObject.transform.localRotation;
            StartLocalScale = originalObject.transform.localScale;
        }

        /// <summary>
        /// Sum of the preload counts requested; ClearDefer trims the queue down to this.
        /// </summary>
        public int TargetPoolCount { get; set; }
        public bool IsDontDestroy { get; set; }
    }
}
