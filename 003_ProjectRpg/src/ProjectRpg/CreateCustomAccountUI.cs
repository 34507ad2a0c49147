/*
 * A popup that passes the input field's current text to its subscribers when the enter button is
 * pressed, clears them on close and destroys itself on back.
 */
namespace ProjectRpg
{
    public class CreateCustomAccountUI : PopupBaseUI
    {
        [UnityEngine.SerializeField]
        UnityEngine.UI.InputField m_inputField;

        public event System.Action<string> OnActionClickEnterButton;

        public void OnClickEnterButton()
        {
            OnActionClickEnterButton?.Invoke(m_inputField.text);
        }
        
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClickEnterButton = null;
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }
    }
}
