/*
 * Keeps instances under an SfxPool object. When one is handed out, it applies the base reset, then
 * restores the prefab's captured local position, rotation and scale, the same as ModelObjectPool,
 * though it derives from BaseObjectPool directly.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace ProjectRpg {
    [Serializable]
    public class SfxObjectPool : BaseObjectPool {
        public override void Initialize() {
            GameObject poolObject = new GameObject("SfxPool");
            m_poolTransform = poolObject.transform;
            m_poolTransform.SetParent(ResourceManager.Instance.transform);
        }

        protected override void SetPoolObject(GameObject poolObject, GameObjectPool objectPool) {
            base.SetPoolObject(poolObject, objectPool);

            poolObject.transform.localPosition = objectPool.StartLocalPosition;
            poolObject.transform.localRotation = objectPool.StartLocalRotation;
            poolObject.transform.localScale = objectPool.StartLocalScale;
        }
    }
}
