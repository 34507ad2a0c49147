/*
 * A selectable list row that wraps a Toggle. Joining a ToggleGroup switches it on, and Select and
 * Remove switch it on or off. OnSelect reports the row's SlotIndex through OnActionSelectItem only
 * when the toggle turns on, so the owning list learns which key became current.
 */
namespace ScenarioTool
{
    using System;

    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class BaseItemUI : UIBehaviour
    {
        [SerializeField] protected Text m_title;

        [SerializeField] protected Toggle m_toggle;

        public int SlotIndex { get; private set; }

        public event Action<int> OnActionSelectItem;

        public void SetToggleGroup(ToggleGroup toggleGroup)
        {
            this.m_toggle.group = toggleGroup;
            this.m_toggle.isOn = true;
        }

        public virtual void SetIndex(int index)
        {
            this.SlotIndex = index;
        }
        
        public virtual void Remove()
        {
            this.m_toggle.isOn = false;
        }

        public void Select()
        {
            this.m_toggle.isOn = true;
        }

        public void OnSelect(bool isOn)
        {
            // Turning off is ignored, so only the newly chosen row reports.
            if (isOn)
            {
                if (this.OnActionSelectItem != null)
                {
                    this.OnActionSelectItem(this.SlotIndex);
                }
            }
        }
    }
}
