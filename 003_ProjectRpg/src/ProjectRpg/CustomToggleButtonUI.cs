/*
 * Two-state toggle button that shows one of two mark objects for on and off and carries a text
 * label. Setting isOn, clicking, Initialize and Awake all redraw the marks from m_isOn, so the
 * inspector value shows from the start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CustomToggleButtonUI : MonoBehaviour
    {
        [SerializeField] private GameObject m_markOn;
        [SerializeField] private GameObject m_markOff;
        [SerializeField] private Text m_text;
        [SerializeField] private bool m_isOn;

        public bool isOn
        {
            get
            {
                return m_isOn;
            }

            set
            {
                m_isOn = value;
                RefreshOnOff();
            }
        }

        public string text
        {
            get
            {
                return m_text.text;
            }

            set
            {
                m_text.text = value;
            }
        }

        public void Initialize()
        {
            RefreshOnOff();
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void OnClickButton()
        {
            isOn = !isOn;
        }

        /// <summary>
        /// The two marks are always set to opposite states, so one shows while the other hides.
        /// </summary>
        private void RefreshOnOff()
        {
            m_markOn.SetActive(m_isOn);
            m_markOff.SetActive(!m_isOn);
        }

        private void Awake()
        {
            Initialize();
        }
    }
}
