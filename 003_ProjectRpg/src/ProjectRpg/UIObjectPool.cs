/*
 * Keeps instances under a UIPool object and replaces preloading. Each new instance that has a
 * BaseUI gets PreloadInitialize and then CloseUI before it is reparented, deactivated and queued;
 * other instances are pooled as in the base.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace ProjectRpg {
    [Serializable]
    public class UIObjectPool : BaseObjectPool {
        public override void Initialize() {
            GameObject poolObject = new GameObject("UIPool");
            m_poolTransform = poolObject.transform;
            m_poolTransform.SetParent(ResourceManager.Instance.transform);
        }

        protected override GameObject MakePreLoadPooledObject(GameObjectPool objectPool) {
            var poolObject = ResourceLoader.InstantiatePrefab(objectPool.OriginalGameObject, null, true);
            if (poolObject == null) {
                DalnoTix.LogErrorFormat(false, "Preload Instaiate GameObject is null {0}", objectPool.OriginalGameObject.name);
                return null;
            }

            var ui = poolObject.GetComponent<BaseUI>();
            if (ui != null) {
                // Runs before this method reparents and deactivates the instance.
                ui.PreloadInitialize();
                ui.CloseUI();
            }

            poolObject.transform.SetParent(m_poolTransform);
            poolObject.SetActive(false);

            objectPool.Pool.Enqueue(poolObject);

            return poolObject;
        }
    }
}
