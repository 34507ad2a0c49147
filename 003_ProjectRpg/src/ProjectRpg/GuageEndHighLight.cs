// file: GuageEndHighLight.cs
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ProjectRpg
{
    [RequireComponent(typeof(Image))]
    public class GuageEndHighLight : UIBehaviour
    {
        [SerializeField] private Image m_parentImage;
        [SerializeField] private Image m_highLightImage;
        private RectTransform m_parentRectTransform;
        private RectTransform m_highLightRectTransform;
        private float m_preFillAmount;
        private bool m_isvalid;
        
        /// <summary>
        /// Horizontal and vertical fills are both accepted. Any other fill method, or a missing
        /// image, makes Start mark the component invalid, and the highlight then never moves.
        /// </summary>
        private bool IsVaild()
        {
            if (m_parentImage == null)
                return false;

            if (m_highLightImage == null)
                return false;

            if (m_parentImage.type != Image.Type.Filled)
                return false;

            if (m_parentImage.fillMethod != Image.FillMethod.Horizontal && m_parentImage.fillMethod != Image.FillMethod.Vertical)
                return false;

            return true;
        }

        /// <summary>
        /// The parent's width (or height) times fillAmount becomes the highlight's anchored x (or
        /// y), and the other axis is kept. For a bar 200 wide at fill 0.25, x becomes 50. This
        /// lines up with the fill edge when the highlight is anchored at the parent's left or
        /// bottom edge.
        /// </summary>
        private void SetHighLightPos()
        {
            float posValue = 0;
            Vector2 prePos = Vector2.zero;

            // x축이 달라지는 가로타입의 위치변경
            if (m_parentImage.fillMethod == Image.FillMethod.Horizontal)
            {
                posValue = m_parentRectTransform.rect.width * m_parentImage.fillAmount;
                prePos = m_highLightRectTransform.anchoredPosition;
                prePos.x = posValue;
                m_highLightImage.rectTransform.anchoredPosition = prePos;
            }
            else
            {   // y축이 달라지는 세로타입의 위치변경
                posValue = m_parentRectTransform.rect.height * m_parentImage.fillAmount;
                prePos = m_highLightRectTransform.anchoredPosition;
                prePos.y = posValue;
                m_highLightImage.rectTransform.anchoredPosition = prePos;
            }

            // Stores the fill that was just applied, so Update can skip repositioning while the
            // fill stays the same.
            m_preFillAmount = m_parentImage.fillAmount;
        }

        protected override void Start()
        {
            base.Start();
            m_isvalid = IsVaild();

            if (m_isvalid == false)
                return;

            // The RectTransforms are cached only after validation, since both images are then
            // known to exist. SetHighLightPos needs them to be set before it is first called.
            m_highLightRectTransform = m_highLightImage.rectTransform;
            m_parentRectTransform = m_parentImage.rectTransform;

            SetHighLightPos();
        }

        private void Update()
        {
            if (m_isvalid == false)
                return;
            if (m_preFillAmount == m_parentImage.fillAmount)
                return;

            SetHighLightPos();
        }
    }
}
