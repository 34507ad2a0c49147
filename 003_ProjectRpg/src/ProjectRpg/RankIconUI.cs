/*
 * Shows a rank as a single sprite instead of separate star objects. Both public refresh methods go
 * through RefreshRank, which turns the rank, the awakened flag and the inspector alignment into a
 * RankIconType and asks RankIconExtention for the matching sprite. Equipment ranks always use the
 * non-awakened icons. ResetUI hides the image and clears its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class RankIconUI : BaseUI
    {
        [SerializeField]
        private Image m_rankImage;

        [SerializeField]
        private RankAlignment m_alignment;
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
            RefreshRank(rank, false, m_alignment);
        }

        public void ResetUI()
        {
            m_rankImage.gameObject.SetActive(false);
            m_rankImage.sprite = null;
        }

        /// <summary>
        /// The image is activated whatever sprite comes back, including when the type is
        /// RankIconType.None.
        /// </summary>
        private void RefreshRank(int rank, bool isAwaken, RankAlignment alignment)
        {
            RankIconType rankIconType = GetRankIconType(rank, isAwaken, alignment);
            Sprite sprite = RankIconExtention.GetRankIcon(rankIconType);

            m_rankImage.gameObject.SetActive(true);
            m_rankImage.sprite = sprite;
        }

        /// <summary>
        /// The alignment picks the lookup table: Center uses the plain icon types and Left uses the
        /// types ending in L. Any other alignment value gives None.
        /// </summary>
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
        /// Ranks 1 to 6 map one to one onto icon types, and isAwaken chooses the awakened set; for
        /// example, rank 4 not awakened gives StarNormal04. Zero, negative ranks and ranks above 6
        /// give None.
        /// </summary>
        private RankIconType GetMiddleAlignRankIconType(int rank, bool isAwaken)
        {
            switch (rank)
            {
                case 1:
                    return isAwaken ? RankIconType.StarAwaken01 : RankIconType.StarNormal01;
                case 2:
                    return isAwaken ? RankIconType.StarAwaken02 : RankIconType.StarNormal02;
                case 3:
                    return isAwaken ? RankIconType.StarAwaken03 : RankIconType.StarNormal03;
                case 4:
                    return isAwaken ? RankIconType.StarAwaken04 : RankIconType.StarNormal04;
                case 5:
                    return isAwaken ? RankIconType.StarAwaken05 : RankIconType.StarNormal05;
                case 6:
                    return isAwaken ? RankIconType.StarAwaken06 : RankIconType.StarNormal06;

                default:
                    return RankIconType.None;
            }
        }

        /// <summary>
        /// Mirrors the centered table using the L variants, so rank 3 awakened gives StarAwaken03L.
        /// </summary>
        private RankIconType GetLeftAlignRankIconType(int rank, bool isAwaken)
        {
            switch (rank)
            {
                case 1:
                    return isAwaken ? RankIconType.StarAwaken01L : RankIconType.StarNormal01L;
                case 2:
                    return isAwaken ? RankIconType.StarAwaken02L : RankIconType.StarNormal02L;
                case 3:
                    return isAwaken ? RankIconType.StarAwaken03L : RankIconType.StarNormal03L;
                case 4:
                    return isAwaken ? RankIconType.StarAwaken04L : RankIconType.StarNormal04L;
                case 5:
                    return isAwaken ? RankIconType.StarAwaken05L : RankIconType.StarNormal05L;
                case 6:
                    return isAwaken ? RankIconType.StarAwaken06L : RankIconType.StarNormal06L;

                default:
                    return RankIconType.None;
            }
        }
    }
}
