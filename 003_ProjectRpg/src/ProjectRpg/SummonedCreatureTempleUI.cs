/*
 * Popup for the summoned creature temple: Initialize also initializes its creature list, which
 * creates or refreshes the slots, and the back button destroys the popup.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class SummonedCreatureTempleUI : PopupBaseUI
    {
        [SerializeField]
        private SummonedCreatureListUI m_creatureListUI = null;

        #region PopupBaseUI override function
        public override void Initialize()
        {
            base.Initialize();
            m_creatureListUI.Initialize();
        }
        protected override void OnEventBackButton()
        {
            DestroyUI();
        }
        #endregion
    }
}
