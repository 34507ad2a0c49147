/*
 * Shows an equipment rank as stars under a single root, lit from the right in the same way as the
 * character rank icon but with no awakened variant. Refresh activates the root before toggling its
 * children, and ResetUI hides the whole root, so no stars show until the next Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class EquipmentRankIconUI : BaseUI
    {
        [SerializeField]
        private GameObject m_starRoot;

        [SerializeField]
        private float m_minWidth;
        [SerializeField]
        private float m_maxWidth;

        [SerializeField]
        private Alignment m_alignment;

        private enum Alignment
        {
            Left,
            Right,
            Center
        }

        public void ResetUI()
        {
            m_starRoot.SetActive(false);
        }

        /// <summary>
        /// The star count comes from the root's child count, so adding or removing star objects
        /// under the root changes the highest rank that can be shown.
        /// </summary>
        public void Refresh(int rank)
        {
            m_starRoot.SetActive(true);

            Transform starRoot = m_starRoot.transform;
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
        /// Counts from the last child backward: with 4 stars and rank 1, only child 3 is shown. A
        /// zero child count returns before the layout is touched.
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

            LayoutElement layoutElement = GetComponent<LayoutElement>();
            // Preferred width becomes m_maxWidth only when a LayoutElement is present with a
            // positive preferred width; otherwise the width is left as it is.
            if (layoutElement != null && layoutElement.preferredWidth > 0)
            {
                layoutElement.preferredWidth = m_maxWidth;
            }
        }
    }
}
