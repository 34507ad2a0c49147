/*
 * Shows a character's rank as a row of star objects, choosing between a normal and an awakened
 * star group and switching single stars on or off. Refresh shows exactly one of the two groups,
 * counts that group's children and lights stars from the last child backward, so the lit stars sit
 * at the end of the row. ResetUI hides both groups until the next Refresh shows one again.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg
{
    public class CharacterRankIconUI : BaseUI
    {
        [SerializeField]
        private GameObject m_normalStarRoot;
        [SerializeField]
        private GameObject m_awakenStarRoot;
        [SerializeField]
        private float      m_minWidth;
        [SerializeField]
        private float      m_maxWidth;

        [SerializeField]
        private Alignment m_alignment;


        public enum Alignment
        {
            Left,
            Right,
            Center
        }

        public void ResetUI()
        {
            m_normalStarRoot.SetActive(false);
            m_awakenStarRoot.SetActive(false);
        }

        /// <summary>
        /// isAwaken decides both which root is visible and whose children get toggled; the other
        /// root stays hidden.
        /// </summary>
        public void Refresh(bool isAwaken, int rank)
        {
            m_normalStarRoot.SetActive(!isAwaken);
            m_awakenStarRoot.SetActive(isAwaken);

            Transform starRoot = isAwaken ? m_awakenStarRoot.transform : m_normalStarRoot.transform;
            int count = starRoot.transform.childCount;

            SetAlignmentRight(rank, starRoot, count);
        }

        private void SetAlignmentLeft(int rank, Transform starRoot, int starCount)
        {
            if (starCount <= 0)
            {
                return;
            }

            for (int i = 0; i < starCount; i++)
            {
                Transform star = starRoot.GetChild(i);
                star.gameObject.SetActive(i < rank);
            }

            LayoutElement layoutElement = GetComponent<LayoutElement>();
            if (layoutElement != null &&
                layoutElement.preferredWidth > 0 &&
                starCount > 0)
            {
                layoutElement.preferredWidth = Mathf.Lerp(m_minWidth, m_maxWidth, (float)rank / starCount);
            }
        }

        /// <summary>
        /// Walks the children from last to first and turns on the first rank of them it meets. With
        /// 5 stars and rank 3, children 4, 3 and 2 are on and children 1 and 0 are off; a rank of 0
        /// or less hides every star, and a rank above the child count shows every star.
        /// </summary>
        private void SetAlignmentRight(int rank, Transform starRoot, int starCount)
        {
            if (starCount <= 0)
            {
                return;
            }

            int spawnStarCount = 0;
            for (int i = starCount - 1; i >= 0; i--)
            {
                Transform star = starRoot.GetChild(i);
                star.gameObject.SetActive(spawnStarCount < rank);
                spawnStarCount++;
            }

            // Width changes only when a LayoutElement exists and already has a positive preferred
            // width, and then it is set to the full m_maxWidth whatever the rank is.
            LayoutElement layoutElement = GetComponent<LayoutElement>();
            if (layoutElement != null && layoutElement.preferredWidth > 0)
            {
                layoutElement.preferredWidth = m_maxWidth;
            }
        }
    }
}
