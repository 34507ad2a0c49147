/*
 * Text input box that uses a Unity InputField in the editor and, on other platforms, a button that
 * opens the touch-screen keyboard. Initialize shows one of the two based on Application.isEditor.
 * Both paths end in OnEventTouchScreenKeyboardDone, which stores InputText, swaps which of the
 * placeholder and input labels is visible, and raises OnActionDone with the input type and text.
 * Initialize resets the input type to None, so SetupUI must follow it to set the type and clear
 * the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CustomInputFieldUI : BaseUI
    {
        [SerializeField] private InputField m_inputFieldForEditor;
        [SerializeField] private Button m_inputButton;
        [SerializeField] private Text m_placeholderText;
        [SerializeField] private Text m_inputText;
        [SerializeField] private GameObject m_touchScreenKeyboardBgObject;

        /// <summary>
        /// Input kind passed to the keyboard controller; reset to None by Initialize and
        /// OnWillBeClosed.
        /// </summary>
        private TouchInputType m_touchInputType = TouchInputType.None;

        public string InputText
        {
            get;
            private set;
        }

        /// <summary>
        /// Raised on every edit end or keyboard close, cancels included; the text is empty when the
        /// input was cancelled or left blank.
        /// </summary>
        public event Action<TouchInputType, string> OnActionDone;

        public override void Initialize()
        {
            base.Initialize();

            m_inputFieldForEditor.gameObject.SetActive(Application.isEditor);
            m_inputButton.gameObject.SetActive(!Application.isEditor);

            if (Application.isEditor)
            {
                // Only the editor path listens for edit end; OnWillBeClosed removes every listener
                // from it again.
                m_inputFieldForEditor.onEndEdit.AddListener(OnEventEndInputFieldEdit);
            }

            m_touchScreenKeyboardBgObject.SetActive(false);
            m_touchInputType = TouchInputType.None;
        }

        public void SetupUI(TouchInputType touchInputType)
        {
            m_touchInputType = touchInputType;
            ClearText();
        }

        public void SetPlaceholderText(string placeholder)
        {
            if (m_placeholderText != null)
            {
                m_placeholderText.text = placeholder;
            }
        }

        public void SetFocus()
        {
            if (Application.isEditor)
                m_inputFieldForEditor.Select();
        }

        public void ClearText()
        {
            InputText = string.Empty;

            // Outside the editor the shown value is a plain Text, so the placeholder is brought
            // back and the input label hidden by hand.
            if (Application.isEditor)
            {
                m_inputFieldForEditor.text = string.Empty;
            }
            else
            {
                if (m_placeholderText != null)
                {
                    m_placeholderText.gameObject.SetActive(true);
                }
                if (m_inputText != null)
                {
                    m_inputText.text = string.Empty;
                    m_inputText.gameObject.SetActive(false);
                }
            }
        }

        public void ForcedCancel()
        {
            // In the editor no device keyboard is opened, so there is nothing to cancel.
            if (Application.isEditor == true)
                return;

            TouchScreenKeyboardController.ForcedCancel();
            m_touchScreenKeyboardBgObject.SetActive(false);
        }

        public void OnClickInputButton()
        {
            // Clicks are ignored while the loading manager reports it is working, and in the
            // editor, where the InputField is used instead.
            if (Singleton<LoadingManager>.Instance.IsWorking == true)
                return;

            if (Application.isEditor == true)
                return;

            string placeHolder = string.Empty;
            if (m_placeholderText != null)
            {
                placeHolder = m_placeholderText.text;
            }

            // The background appears only when the controller reports that the keyboard opened;
            // OnEventTouchScreenKeyboardDone hides it again.
            if (TouchScreenKeyboardController.OpenTouchScreenKeyboard(m_touchInputType, placeHolder, OnEventTouchScreenKeyboardDone))
            {
                m_touchScreenKeyboardBgObject.SetActive(true);
            }
        }

        private void OnEventEndInputFieldEdit(string text)
        {
            // Routes editor edits into the same handler as the device keyboard, using the field's
            // own cancel flag.
            OnEventTouchScreenKeyboardDone(m_inputFieldForEditor.wasCanceled, m_touchInputType, text);
        }

        private void OnEventTouchScreenKeyboardDone(bool wasCanceled, TouchInputType inputType, string text)
        {
            m_touchScreenKeyboardBgObject.SetActive(false);

            if (wasCanceled == true)
            {
                text = string.Empty;
            }

            // A cancelled or empty result clears everything, so InputText is empty. For example,
            // typing "abc" and then cancelling raises OnActionDone(type, "").
            if (wasCanceled == true || string.IsNullOrEmpty(text) == true)
            {
                ClearText();
            }
            else
            {
                InputText = text;

                if (m_placeholderText != null)
                {
                    m_placeholderText.gameObject.SetActive(false);
                }
                if (m_inputText != null)
                {
                    m_inputText.gameObject.SetActive(true);
                    m_inputText.text = text;
                }
            }

            if (OnActionDone != null)
            {
                OnActionDone(inputType, InputText);
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_inputFieldForEditor.onEndEdit.RemoveAllListeners();
            m_touchInputType = TouchInputType.None;
        }
    }
}
