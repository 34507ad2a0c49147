// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button, Toggle, ToggleGroup,
// Slider, InputField and Dropdown. Each holds its value and fires its event when the value
// changes; a click given to OnPointerClick acts as a tap would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            // Only stores the flag here; Unity's setter also updates the control's visual
            // transition.
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
        }

        // Selection only steers keyboard and pad navigation, which the stand-in has none of.
        public virtual void Select()
        {
        }

        protected bool IsActiveAndInteractable()
        {
            return IsActive() && interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        /// <summary>
        /// eventData is ignored, so a click of any pointer button presses it, unlike Unity, which
        /// acts only on the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActiveAndInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        // Not marked serialized, so that a blank placeholder toggle belongs to no group.
        ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                    m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive())
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn)
                        m_Group.NotifyToggleOn(this);
                }
            }
        }

        // In an active group that allows no switching off, the last toggle on stays on.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;

                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null)
                m_Group.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        /// <summary>
        /// As with Button, the pointer button is not checked here; Unity toggles only on a left
        /// click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActiveAndInteractable())
                isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff = false;
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        internal bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        // Switches every other toggle of the group off.
        internal void NotifyToggleOn(Toggle toggle)
        {
            // There is no check that the toggle belongs to the group, unlike Unity, which throws
            // ArgumentException for a toggle outside it.
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (other != toggle)
                    other.isOn = false;
            }
        }

        internal bool AnyTogglesOn()
        {
            return m_Toggles.Any(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.Where(t => t.isOn);
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] protected float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText)
                    return;
                m_Text = newText;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
        }

        // Editing is never cancelled: there is no on-screen keyboard to cancel it from.
        public bool wasCanceled
        {
            get { return false; }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // With no options a write is ignored; otherwise it is clamped to an option's index.
        public int value
        {
            get { return m_Value; }
            set
            {
                int oldValue = m_Value;
                SetValueWithoutNotify(value);
                if (m_Value != oldValue)
                    m_OnValueChanged.Invoke(m_Value);
            }
        }

        // A write to value without the change event.
        public void SetValueWithoutNotify(int input)
        {
            if (options.Count == 0)
                return;
            // No caption is refreshed here; Unity's Dropdown also shows the chosen option's text
            // and image.
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
        }
    }
}
