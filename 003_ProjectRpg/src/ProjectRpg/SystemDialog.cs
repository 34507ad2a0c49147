/*
 * Shows a modal message with either Yes and No buttons or a single OK button, runs the caller's
 * action for the button pressed and then destroys itself. Each open call stores three actions, for
 * OK, cancel and escape. The back button runs the escape action once the popup has finished
 * opening, and closing clears all three. With isSystemError set, fonts that report invalid are
 * swapped for a temporary OS font and the static OnActionOpenSystemError event is raised. The
 * class also holds helpers that toggle a button object and build a letter string on the UI
 * manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SystemDialog : PopupBaseUI
    {
        /// <summary>
        /// The event is static, so listeners subscribe without a dialog instance and are told of
        /// every system-error dialog opened.
        /// </summary>
        public static event Action OnActionOpenSystemError;

        [SerializeField]
        private Text m_message;
        [SerializeField]
        private Button m_buttonYes;
        [SerializeField]
        private LocalizationFontComponent m_buttonYesLocalFontComp;
        [SerializeField]
        private Button m_buttonNo;
        [SerializeField]
        private LocalizationFontComponent m_buttonNoLocalFontComp;
        [SerializeField]
        private Button m_buttonOk;
        [SerializeField]
        private LocalizationFontComponent m_buttonOkLocalFontComp;
        //--
        private LocalizationFontComponent m_messageLocalFontComp;

        public GameObject objSysBtn;

        #region init
        public override void Initialize()
        {
            base.Initialize();
            m_messageLocalFontComp = m_message.GetComponent<LocalizationFontComponent>();
        }
        #endregion

        #region user command
        public void ActiveSystemBtnEvent(bool _isActive)
        {
            // The letter string is emptied each time the button object is shown or hidden, and
            // AddStringA to AddStringD each append one letter, giving for example AB after A then
            // B.
            UIManager.Instance.currString = string.Empty;
            objSysBtn.SetActive(_isActive);
        }

        public void AddStringA()
        {
            UIManager.Instance.currString = UIManager.Instance.currString + "A";
        }

        public void AddStringB()
        {
            UIManager.Instance.currString = UIManager.Instance.currString + "B";
        }
        public void AddStringC()
        {
            UIManager.Instance.currString = UIManager.Instance.currString + "C";

        }
        public void AddStringD()
        {
            UIManager.Instance.currString = UIManager.Instance.currString + "D";

        }
        #endregion
        private event Action m_actionOk;
        private event Action m_actionCancel;
        private event Action m_actionEscape;

        #region Open (Set) Dialog
        public void OpenOkCancelDialog(string message, Action actionOk, Action actionCancel, bool isSystemError)
        {
            if (isSystemError)
                CheckFontValidation();

            m_message.text = message;

            m_buttonYes.gameObject.SetActive(true);
            m_buttonNo.gameObject.SetActive(true);
            m_buttonOk.gameObject.SetActive(false);

            m_actionOk = actionOk;
            m_actionCancel = actionCancel;
            // Back or escape counts as cancel in this dialog.
            m_actionEscape = actionCancel;

            if (isSystemError)
                InvokeActionOpenSystemError();
        }

        public void OpenOkDialog(string message, Action actionOk, bool isSystemError)
        {
            if (isSystemError)
                CheckFontValidation();

            m_message.text = message;

            m_buttonYes.gameObject.SetActive(false);
            m_buttonNo.gameObject.SetActive(false);
            m_buttonOk.gameObject.SetActive(true);

            m_actionOk = actionOk;
            m_actionCancel = null;
            // With a single button, back or escape runs the OK action.
            m_actionEscape = actionOk;

            if (isSystemError)
                InvokeActionOpenSystemError();
        }
        #endregion

        public void OnClickOkButton()
        {
            // The action runs before DestroyUI, so it executes while the dialog still exists.
            if (m_actionOk != null)
                m_actionOk();

            DestroyUI();
        }
        public void OnClickCancelButton()
        {
            if (m_actionCancel != null)
                m_actionCancel();

            DestroyUI();
        }

        private void OnEscape()
        {
            if (m_actionEscape != null)
                m_actionEscape();

            DestroyUI();
        }

        protected override void OnEventBackButton()
        {
            // Back presses before IsCompleteOpen is set are ignored.
            if (false == IsCompleteOpen)
                return;

            OnEscape();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // The actions are dropped on close so that none outlives the dialog.
            m_actionOk = null;
            m_actionCancel = null;
            m_actionEscape = null;
        }

        private static void InvokeActionOpenSystemError()
        {
            if (OnActionOpenSystemError != null)
                OnActionOpenSystemError();
        }

        private void CheckFontValidation()
        {
            if (false == m_messageLocalFontComp.IsValidFont)
                m_messageLocalFontComp.SetTempOSFont();

            if (false == m_buttonYesLocalFontComp.IsValidFont)
                m_buttonYesLocalFontComp.SetTempOSFont();

            if (false == m_buttonNoLocalFontComp.IsValidFont)
                m_buttonNoLocalFontComp.SetTempOSFont();

            if (false == m_buttonOkLocalFontComp.IsValidFont)
                m_buttonOkLocalFontComp.SetTempOSFont();
        }

        private void Update()
        {
            // Only in the editor, the Return key presses OK.
            if (Application.isEditor)
            {
                if (Input.GetKeyDown(KeyCode.Return))
                    OnClickOkButton();
            }
        }
    }
}
