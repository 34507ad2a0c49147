/*
 * Creates an EtcPool object under ResourceManager's transform to hold queued instances; every
 * other behaviour comes from BaseObjectPool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace ProjectRpg {
    [Serializable]
    public class EtcObjectPool : BaseObjectPool {
        public override void Initialize() {
            GameObject poolObject = new GameObject("EtcPool");
            m_poolTransform = poolObject.transform;
            m_poolTransform.SetParent(ResourceManager.Instance.transform);
        }
    }
}
