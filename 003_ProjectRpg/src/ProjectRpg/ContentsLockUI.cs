/*
 * Lock overlay whose click shows an unlock description text. Setting the overlay's active state
 * hides that text again, and so does the tween completion handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ContentsLockUI : BaseUI
    {
        [SerializeField] private Text m_unlockDescText;

        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);

            m_unlockDescText.gameObject.SetActive(false);
        }

        public void OnClickLockBtn()
        {
            if (m_unlockDescText.gameObject.activeSelf == false)
            {
                m_unlockDescText.gameObject.SetActive(true);
            }
        }

        public void SetTooltipDesc(string desc)
        {
            m_unlockDescText.text = desc;
        }

        /// <summary>
        /// Hides the description again so a later click on the lock can show it once more.
        /// </summary>
        public void OnCompletedUnlockDescTween()
        {
            m_unlockDescText.gameObject.SetActive(false);
        }
    }
}
