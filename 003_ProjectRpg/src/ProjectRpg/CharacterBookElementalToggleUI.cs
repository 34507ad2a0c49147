/*
 * A character book toggle bound to one element, which is set in the inspector. SetUp makes it
 * clickable and hides its "none" background when the element has characters. ToggleOn selects it
 * from code. OnClickToggle reports the element to subscribers only when the toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ProjectRpg;

namespace ProjectRpg
{
    public class CharacterBookElementalToggleUI : BaseUI
    {
        [SerializeField]
        private Toggle m_toggle;
        [SerializeField]
        private GameObject m_noneBg;

        [SerializeField]
        private ElementalType m_elementalType;

        /// Events ==========================================================
        
        public event Action<ElementalType> OnActionClickElementalToggle;

        /// Properties ======================================================

        public ElementalType ElementalType { get { return m_elementalType; } }

        /// Methods =========================================================

        public override void Initialize()
        {
            base.Initialize();
        }

        public void SetUp(bool isExist)
        {
            // When isExist is false, the toggle cannot be clicked and the empty-state background
            // is shown instead.
            m_toggle.interactable = isExist;
            m_noneBg.SetActive(!isExist);
        }

        public void ToggleOn()
        {
            m_toggle.isOn = true;
        }

        /// Event link Method ===============================================

        public void OnClickToggle(bool isOn)
        {
            // Turning a toggle off raises nothing, so only the toggle that was switched on reports
            // its element, once.
            if(!isOn)
            {
                return;
            }

            if (OnActionClickElementalToggle != null)
            {
                OnActionClickElementalToggle(this.ElementalType);
            }
        }
    }
}
