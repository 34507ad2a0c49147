/*
 * Model pool held under a UIModelPool object. After each successful return it trims every other
 * pool through ReducePoolAndRemove, so those shrink to their TargetPoolCount or disappear when
 * empty; IsDontDestroy pools are spared.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Linq;

namespace ProjectRpg {
    [Serializable]
    public class UIModelObjectPool : ModelObjectPool {
        public override void Initialize() {
            GameObject poolObject = new GameObject("UIModelPool");
            m_poolTransform = poolObject.transform;
            m_poolTransform.SetParent(ResourceManager.Instance.transform);
        }

        public override bool ReturnToPool(string id, GameObject poolObject) {
            var result = base.ReturnToPool(id, poolObject);
            if (result) {
                var keys = m_poolDictionary.Keys.ToList();
                // With an empty id no key matches, so the pool just returned to is trimmed as
                // well.
                id = id.ToLower();
                foreach (var key in keys) {
                    if (!id.Equals(key)) {
                        ReducePoolAndRemove(key);
                    }
                }
            }
            return result;
        }
    }
}
