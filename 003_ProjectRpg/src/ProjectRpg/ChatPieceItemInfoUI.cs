/*
 * Clickable chat piece showing an equipment name and rank icon, sized from the name width. The
 * owning row reads the width back and listens for clicks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ChatPieceItemInfoUI : BaseUI
    {
        private const float MinWidth = 110.0f;
        private const float Margin = 20.0f;

        [SerializeField]
        private RankIconUI m_rankIconUI;
        [SerializeField]
        private Text m_itemNameText;
        [SerializeField]
        private Button m_button;
        [SerializeField]
        private LayoutElement m_layoutElement;

        public event Action OnActionClick;

        public override void Initialize()
        {
            base.Initialize();

            // Overflow keeps the name on one line, so its preferred width is the full name length.
            m_itemNameText.horizontalOverflow = HorizontalWrapMode.Overflow;
        }

        public void SetEquipmentInfo(EquipmentData equipData, int rank, RarityType rarity)
        {
            m_itemNameText.text = Singleton<GameData>.Instance.GetString(equipData.Name);
            // Name width plus a 20 margin, at least 110. For example, a name of 70 gives 90,
            // raised to 110; a name of 100 gives 120.
            m_layoutElement.preferredWidth = Mathf.Max(MinWidth, m_itemNameText.preferredWidth + Margin);
            m_rankIconUI.RefreshEquipRank(rank);
        }

        public float GetWidth()
        {
            return m_layoutElement.preferredWidth;
        }

        public void OnClickUI()
        {
            if (OnActionClick != null)
                OnActionClick();
        }

        /// <summary>
        /// Dropping subscribers means a closed piece no longer calls back into its former row.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClick = null;
        }
    }
}
