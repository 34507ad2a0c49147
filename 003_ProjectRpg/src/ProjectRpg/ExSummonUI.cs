/*
 * Popup shell for the bonus-hero list that forwards its setup, initialization and closing to the
 * inner list.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

namespace ProjectRpg
{
    /// <summary>
    /// 추가 증정 UI
    /// </summary>
    public class ExSummonUI : PopupBaseUI
    {
        [SerializeField]
        private ExSummonListUI m_exSummonListUI;

        public override void Initialize()
        {
            base.Initialize();

            m_exSummonListUI.Initialize();
        }

        public void SetUp(List<int> chrIdList, DateTime expireTime)
        {
            m_exSummonListUI.SetUp(chrIdList, expireTime);
        }

        /// <summary>
        /// OnWillBeClosed
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_exSummonListUI.CloseUI();
        }

        protected override void OnEventBackButton()
        {
            // The back button destroys the popup directly instead of closing it.
            DestroyUI();
        }
    }
}
