/*
 * Elemental filter toggle. SetUp stores the element type, shows its icon and tints the toggle's
 * target graphic, and a click raises OnActionClickElementalToggle with that stored type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CharacterBoardElementalToggleUI : BaseUI
    {
        [SerializeField]
        private Toggle m_toggle;
        [SerializeField]
        private Image m_elementalImage;
        public ElementalType ElementalType { get; private set; }

        public event System.Action<ElementalType> OnActionClickElementalToggle;

        public void OnClickToggle()
        {
            if (OnActionClickElementalToggle != null)
                OnActionClickElementalToggle.Invoke(ElementalType);
        }

        public void SetUp(ElementalType type, Color clr)        {
            ElementalType = type;
            m_elementalImage.sprite = GameData.GetElementalIcon(type);
            m_toggle.targetGraphic.color = clr;
        }

        public void ToggleOn()
        {
            // OnActionClickElementalToggle is raised only inside OnClickToggle, not by this
            // method.
            m_toggle.isOn = true;
        }
    }
}
