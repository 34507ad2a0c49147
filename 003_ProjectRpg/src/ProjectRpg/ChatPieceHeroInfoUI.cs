/*
 * Clickable chat piece showing a hero's element icon, rank icon and localized name. Its preferred
 * width comes from the name width, and the owning row reads it back through GetWidth.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ChatPieceHeroInfoUI : BaseUI
    {
        private const float MinWidth = 150.0f;
        private const float ElementImageSize = 50.0f;
        private const float Margin = 10.0f;

        [SerializeField]
        private Image m_iconElemental;
        [SerializeField]
        private RankIconUI m_rankIconUI;
        [SerializeField]
        private Text m_heroNameText;
        [SerializeField]
        private Button m_button;
        [SerializeField]
        private LayoutElement m_layoutElement;

        public event Action OnActionClick;

        public override void Initialize()
        {
            base.Initialize();

            // Overflow stops the name from wrapping, so preferredWidth measures the full name on
            // one line.
            m_heroNameText.horizontalOverflow = HorizontalWrapMode.Overflow;
        }

        public void SetHeroInfo(CharacterData chrData, int rank)
        {
            // Without model data, the icon and rank keep whatever they showed before, while the
            // name still updates.
            ModelData modelData = Singleton<GameData>.Instance.GetModelData(chrData.ModelDataID);
            if (modelData != null)
            {
                m_iconElemental.sprite = GameData.GetElementalIcon(modelData.Elemental);
                m_rankIconUI.RefreshCharRank(modelData.IsAwaken, rank);
            }

            m_heroNameText.text = Singleton<GameData>.Instance.GetString(chrData.Name);
            // Name width plus 50 for the element image plus a 10 margin, at least 150. For
            // example, a name of 60 gives 120, raised to 150; a name of 120 gives 180.
            m_layoutElement.preferredWidth = Mathf.Max(MinWidth, m_heroNameText.preferredWidth + ElementImageSize + Margin);
        }

        public float GetWidth()
        {
            return m_layoutElement.preferredWidth;
        }

        /// <summary>
        /// Does nothing if no one subscribed; the owning row subscribes when it loads this piece.
        /// </summary>
        public void OnClickUI()
        {
            if (OnActionClick != null)
                OnActionClick();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClick = null;
        }
    }
}
