/*
 * Keeps instances under a ModelPool object. When one is handed out, it applies the base reset,
 * then restores the prefab's captured local position, rotation and scale, which are world values
 * because the object has no parent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace ProjectRpg {
    [Serializable]
    public class ModelObjectPool : BaseObjectPool {
        public override void Initialize() {
            GameObject poolObject = new GameObject("ModelPool");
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
