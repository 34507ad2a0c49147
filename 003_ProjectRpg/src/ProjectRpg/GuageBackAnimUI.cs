// file: GuageBackAnimUI.cs
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ProjectRpg
{
    [RequireComponent(typeof(Image))]
    public class GuageBackAnimUI : UIBehaviour
    {
        [SerializeField] private Image m_baseImage;
        [SerializeField] private Image m_backImage;
        [SerializeField] private float m_speed;
        private bool m_isvalid;
        
        /// <summary>
        /// The back-gauge animation runs only when both images are assigned and the base image is
        /// filled horizontally. Start checks this once, so a setup that fails leaves the component
        /// idle for good.
        /// </summary>
        private bool IsVaild()
        {
            if (m_baseImage == null)
                return false;

            if (m_backImage == null)
                return false;

            if (m_baseImage.type != Image.Type.Filled)
                return false;
            
            // m_baseImage의 FillMethod가 Horizontal이 아닐경우 return false
            if (m_baseImage.fillMethod != Image.FillMethod.Horizontal)
                return false;

            return true;
        }

        private void SetFillAmount(float fillAmount)
        {
            m_backImage.fillAmount = fillAmount;
        }

        protected override void Start()
        {
            base.Start();
            m_isvalid = IsVaild();

            if (m_isvalid == false)
                return;

            // Starts the back image at the base fill, so no shrink animation plays at startup.
            SetFillAmount(m_baseImage.fillAmount);
        }

        // 뒷배경 증감 애니메이션
        private void Update()
        {
            if (m_isvalid == false)
                return;
            // The exact float comparison works because, when the back is not above the base, the
            // else branch copies the base value into the back, making the two equal.
            if (m_baseImage.fillAmount == m_backImage.fillAmount)
                return;

            // 뒷배경이 기본배경보다 클 때 감소 애니메이션
            if (m_baseImage.fillAmount < m_backImage.fillAmount)
            {
                // With speed 0.5 at 60 fps, the back drops about 0.0083 per frame, so going from
                // 0.8 to 0.5 takes about 36 frames. The last step can dip below the base, and the
                // next frame's else branch snaps it back up.
                m_backImage.fillAmount -= m_speed * Time.deltaTime;
            }
            else
            {
                // Increases are not animated. When the base rises above the back, the back jumps
                // straight to the base value.
                SetFillAmount(m_baseImage.fillAmount);
            }
        }
    }
}
