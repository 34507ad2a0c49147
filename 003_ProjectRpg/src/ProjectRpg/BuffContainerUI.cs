/*
 * Keeps one BuffSignUI per timed buff under this object. Each sign is found by its buff handle for
 * removal or countdown refresh, and all of them are destroyed on close.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class BuffContainerUI : BaseUI
    {
        [SerializeField] private GameObject m_buffUiPrefab;
        [SerializeField] private Vector2 m_layoutElementSize;

        private readonly List<BuffSignUI> m_buffList = new List<BuffSignUI>();

        public void AddBuff(int buffHandle, BuffID buffID, int buffLevel, bool isPermanent, int remainTime)
        {
            // Permanent buffs get no sign, so later remove or refresh calls for their handle find
            // nothing and return.
            if (isPermanent)
            {
                return;
            }

            BuffSignUI buffSign = UIManager.Instance.LoadUI<BuffSignUI>(m_buffUiPrefab, gameObject);
            buffSign.SetData(buffHandle, buffID, buffLevel, remainTime, m_layoutElementSize.x, m_layoutElementSize.y);
            m_buffList.Add(buffSign);
        }

        public void RemoveBuff(int buffHandle)
        {
            // Only the first sign with a matching handle is destroyed and removed from the list.
            int removeIndex = m_buffList.FindIndex((BuffSignUI buff) => {
                return buff.Handle == buffHandle;
            });

            if (removeIndex < 0)
            {
                return;
            }

            m_buffList[removeIndex].DestroyUI();
            m_buffList.RemoveAt(removeIndex);
        }

        public void RefreshBuff(int buffHandle, int remainTime)
        {
            BuffSignUI target = m_buffList.Find((BuffSignUI buff) => {
                return buff.Handle == buffHandle;
            });

            if (target != null)
            {
                target.RefreshBuff(remainTime);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Each sign is destroyed before the list is cleared, so none stays in the scene
            // without a list entry.
            foreach (BuffSignUI buffSign in m_buffList)
            {
                buffSign.DestroyUI();
            }

            m_buffList.Clear();
        }
    }
}
