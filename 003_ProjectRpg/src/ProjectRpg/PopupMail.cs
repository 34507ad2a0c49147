/*
 * Popup showing a friend's level and name next to an input field. SetData records the friend's ID,
 * and both the send and close buttons just hide the popup.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class PopupMail : BaseUI
    {
        public long FriendID { get; private set; }

        [SerializeField] private Text m_txtLv = null;
        [SerializeField] private Text m_txtName = null;
        [SerializeField] private InputField m_inputField = null;

        public void OnClickSend()
        {
            SetActive(false);
        }

        public void OnClickClose()
        {
            SetActive(false);
        }

        public void SetData(FriendInfo info)
        {
            m_txtLv.text = info.Lv.ToString();
            m_txtName.text = info.Name;
            FriendID = info.FriendUid;
        }
    }
}
