using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// Shows a rank as a single sprite instead of separate stars. The sprite is chosen from rank,
    /// awaken state and alignment.
    /// </summary>
    public class RankIconUI : BaseUI
    {
        [SerializeField]
        private Image m_rankImage;

        [SerializeField]
        private RankAlignment m_alignment;
        /// <summary>
        /// Left is 0, so a serialized field that was never set in the inspector picks the
        /// left-aligned sprites.
        /// </summary>
        public enum RankAlignment
        {
            Left = 0,
            Center
        }


        public void RefreshCharRank(bool isAwaken, int rank)
        {
            RefreshRank(rank, isAwaken, m_alignment);
        }

        public void RefreshEquipRank(int rank)
        {
            // Equipment reuses the character's non-awakened sprites for the same rank.
            RefreshRank(rank, false, m_alignment);
        }

        public void ResetUI()
        {
            m_rankImage.gameObject.SetActive(false);
            m_rankImage.sprite = null;
        }

        /// <summary>
        /// The image is activated even when the lookup gives RankIconType.None, so what appears
        /// then depends on GetRankIcon's result for None.
        /// </summary>
        private void RefreshRank(int rank, bool isAwaken, RankAlignment alignment)
        {
            RankIconType rankIconType = GetRankIconType(rank, isAwaken, alignment);
            Sprite sprite = RankIconExtention.GetRankIcon(rankIconType);

            m_rankImage.gameObject.SetActive(true);
            m_rankImage.sprite = sprite;
        }

        private RankIconType GetRankIconType(int rank, bool isAwaken, RankAlignment alignment)
        {
            switch (alignment)
            {
                case RankAlignment.Center:
                    return GetMiddleAlignRankIconType(rank, isAwaken);
                case RankAlignment.Left:
                    return GetLeftAlignRankIconType(rank, isAwaken);
                default:
                    return RankIconType.None;
            }
        }

        /// <summary>
        /// Only ranks 1 to 6 have sprites. Any other rank, including 0 and negative values, maps to
        /// None.
        /// </summary>
        private RankIconType GetMiddleAlignRankIconType(int rank, bool isAwaken)
        {
            switch (rank)
            {
                case 1:
                    return isAwaken ? RankIconType.Awaken1 : RankIconType.CharRank1;
                case 2:
                    return isAwaken ? RankIconType.Awaken2 : RankIconType.CharRank2;
                case 3:
                    return isAwaken ? RankIconType.Awaken3 : RankIconType.CharRank3;
                case 4:
                    return isAwaken ? RankIconType.Awaken4 : RankIconType.CharRank4;
                case 5:
                    return isAwaken ? RankIconType.Awaken5 : RankIconType.CharRank5;
                case 6:
                    return isAwaken ? RankIconType.Awaken6 : RankIconType.CharRank6;

                default:
                    return RankIconType.None;
            }
        }

        /// <summary>
        /// Same mapping as the centered variant, but uses the L sprite set.
        /// </summary>
        private RankIconType GetLeftAlignRankIconType(int rank, bool isAwaken)
        {
            switch (rank)
            {
                case 1:
                    return isAwaken ? RankIconType.Awaken1L : RankIconType.CharRank1L;
                case 2:
                    return isAwaken ? RankIconType.Awaken2L : RankIconType.CharRank2L;
                case 3:
                    return isAwaken ? RankIconType.Awaken3L : RankIconType.CharRank3L;
                case 4:
                    return isAwaken ? RankIconType.Awaken4L : RankIconType.CharRank4L;
                case 5:
                    return isAwaken ? RankIconType.Awaken5L : RankIconType.CharRank5L;
                case 6:
                    return isAwaken ? RankIconType.Awaken6L : RankIconType.CharRank6L;

                default:
                    return RankIconType.None;
            }
        }
    }
}
