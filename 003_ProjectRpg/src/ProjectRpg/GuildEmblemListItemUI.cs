/*
 * Shows one emblem choice in a scrolling list. SetEmblemId loads the icon texture from GameData
 * for a basic or pattern id, and stores that id and a callback. OnClickSelect hands the stored id
 * back through that callback. Select toggles the highlight mark and SetColor tints the icon.
 * Closing drops the callback, so the item stops calling its owner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildEmblemListItemUI : BaseUI
	{		
		[SerializeField]
		private RawImage m_emblemIcon;

        [SerializeField]
        private GameObject m_selectMark;

        private Int32 m_emblemId;
        public event Action<Int32> OnActionSelect;

        public override void Initialize()
		{
			base.Initialize();

            m_selectMark.SetActive(false);
		}
		/// <summary>
		/// A type other than Basic or Pattern leaves the old texture in place, but the id and
		/// callback are still replaced. Assigning the callback overwrites any handler added earlier
		/// with +=.
		/// </summary>
		public void SetEmblemId(Int32 emblemId, GuildEmblemUI.GuildEmblemType type, Action<Int32> onSelect)
        {
            switch(type)
            {
                case GuildEmblemUI.GuildEmblemType.Basic:
                    m_emblemIcon.texture = Singleton<GameData>.Instance.GetGuildEmblemBasicIcon((GuildEmblemBasicID)emblemId);
                    break;
                case GuildEmblemUI.GuildEmblemType.Pattern:
                    m_emblemIcon.texture = Singleton<GameData>.Instance.GetGuildEmblemPatternIcon((GuildEmblemPatternID)emblemId);
                    break;
            }
            
            m_emblemId = emblemId;
            OnActionSelect = onSelect;
        }
        public void Select(Boolean isSelect)
        {
            m_selectMark.SetActive(isSelect);
        }
        public void OnClickSelect()
        {
            if (OnActionSelect != null)
                OnActionSelect(m_emblemId);
        }
        public void SetColor(Color color)
        {
            m_emblemIcon.color = color;
        }
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            OnActionSelect = null;
        }
    }
}
