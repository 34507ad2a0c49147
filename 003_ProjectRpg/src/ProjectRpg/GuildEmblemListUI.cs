/*
 * Builds and drives the scrolling list of emblem choices for one emblem type, plus the color
 * toggles that tint every item in it. Setup stores the type and the owner's callback, fills the
 * list from GameData on the first call only, then resets to a default color and selects emblem 1.
 * Each color toggle sets m_selectColorIdx and repaints all items. Every repaint or click goes
 * through OnSelect, which moves the highlight and reports id, type and color index to the owner,
 * so the owner hears about a change several times during one Setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class GuildEmblemListUI : ScrollListBoxUI<Int32, GuildEmblemListItemUI>
    {
		[SerializeField]
        private Toggle m_redToggle;
		
		[SerializeField]
        private Toggle m_orangeToggle;

        private GuildEmblemUI.GuildEmblemType m_emblemType;
        /// <summary>
        /// Index passed to GameConstant.GetEmblemColor; the toggle handlers below set it from 0 to
        /// 9.
        /// </summary>
        private Int32 m_selectColorIdx;
        /// <summary>
        /// Last id given to OnSelect. It starts at 0, which no list item has, because ids of 0 are
        /// skipped when the list is built.
        /// </summary>
        private Int32 m_selectEmblemId;
        public event Action<Int32, GuildEmblemUI.GuildEmblemType, Int32> OnActionSelectEmblem;
		
        public override void Initialize()
        {
			base.Initialize();
        }
        /// <summary>
        /// The callback is assigned, not added, so each call replaces the owner's handler. Items
        /// are built only once, for the type stored on the first call.
        /// </summary>
        public void Setup(GuildEmblemUI.GuildEmblemType emblemType, Action<Int32, GuildEmblemUI.GuildEmblemType, Int32> onSelectEmblem)
        {
            m_emblemType = emblemType;
            OnActionSelectEmblem = onSelectEmblem;
			
			// m_isFirstLoad comes from the base class. Clearing it here keeps a second Setup from
			// adding the same ids to the list again.
			if (m_isFirstLoad)
			{
				// 리스트 초기화
				InitList();
				m_isFirstLoad = false;
			}

			// 리스트 갱신
			Refresh();
        }
		/// <summary>
		/// A type other than Basic or Pattern builds nothing, leaving the list empty.
		/// </summary>
		void InitList()
        {
			switch(m_emblemType)
			{
				case GuildEmblemUI.GuildEmblemType.Basic:
					InitBasicList();
					break;
				case GuildEmblemUI.GuildEmblemType.Pattern:
					InitPatternList();
					break;
			}
        }
        /// <summary>
        /// Each emblem row becomes an item keyed by its id cast to Int32, and every item reports
        /// clicks to OnSelect. Id 0 is skipped, so only non-zero ids from the table appear.
        /// </summary>
        private void InitBasicList()
        {
            IEnumerable<GuildEmblemBasic> basicEmblmList = Singleton<GameData>.Instance.GuildEmblemBasicList;
            foreach (GuildEmblemBasic basicEach in basicEmblmList)
            {
                if ((Int32)basicEach.ID == 0)
					continue;
				
                Int32 iIndex = (Int32)basicEach.ID;
                GuildEmblemListItemUI emblemItem = AddListItem(iIndex, m_listRoot);
                emblemItem.SetEmblemId(iIndex, GuildEmblemUI.GuildEmblemType.Basic, OnSelect);
            }
        }
        private void InitPatternList()
        {
            IEnumerable<GuildEmblemPattern> basicEmblmList = Singleton<GameData>.Instance.GuildEmblemPatternList;
            foreach (GuildEmblemPattern basicEach in basicEmblmList)
            {
                if ((Int32)basicEach.ID == 0)
					continue;
				
                Int32 iIndex = (Int32)basicEach.ID;
                GuildEmblemListItemUI emblemItem = AddListItem(iIndex, m_listRoot);
                emblemItem.SetEmblemId(iIndex, GuildEmblemUI.GuildEmblemType.Pattern, OnSelect);
            }
        }
        /// <summary>
        /// Order matters: the default color is applied and the items tinted before emblem 1 is
        /// selected, so the owner's last report carries the default color index with id 1. If no
        /// item has key 1, none is highlighted, but id 1 is still reported.
        /// </summary>
        private void Refresh()
        {
            SelectDefaultColor();
            RefreshEmblemColor();
            OnSelect(1);
        }
        /// <summary>
        /// Highlights only the item whose key equals emblemId and clears the rest, then reports the
        /// id with the current type and color index. For example, emblemId 3 with color index 2
        /// reaches the owner as (3, type, 2).
        /// </summary>
        private void OnSelect(Int32 emblemId)
        {
			m_selectEmblemId = emblemId;

            foreach (KeyValuePair<Int32, GuildEmblemListItemUI> kvp in m_itemDictionary)
            {
				Boolean isSelect = kvp.Key == emblemId;
				kvp.Value.Select(isSelect);
            }
			
            if (OnActionSelectEmblem != null)
				OnActionSelectEmblem(m_selectEmblemId, m_emblemType, m_selectColorIdx);
        }
        /// <summary>
        /// Setting isOn keeps the toggle's display in step. The handler is also called directly, so
        /// the color index changes even if setting isOn raises no event.
        /// </summary>
        private void SelectDefaultColor()
        {
            switch (m_emblemType)
            {
                case GuildEmblemUI.GuildEmblemType.Basic:
                    m_redToggle.isOn = true;
                    OnClickRed(true);
                    break;
                case GuildEmblemUI.GuildEmblemType.Pattern:
                    m_orangeToggle.isOn = true;
                    OnClickOrange(true);
                    break;
            }
        }
        /// <summary>
        /// Tints every item with the color for m_selectColorIdx, then re-reports the current
        /// selection so the owner learns the new color. Before any selection, the reported id is 0.
        /// </summary>
        private void RefreshEmblemColor()
        {
            foreach (GuildEmblemListItemUI each in m_itemList)
                each.SetColor(GameConstant.GetEmblemColor(m_selectColorIdx));

			OnSelect(m_selectEmblemId);
        }
        /// <summary>
        /// The call with isOn false is ignored, so only the color being switched on changes the
        /// index.
        /// </summary>
        public void OnClickRed(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 0;
                RefreshEmblemColor();
            }
        }
        public void OnClickOrange(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 1;
                RefreshEmblemColor();
            }
        }
        public void OnClickYellow(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 2;
                RefreshEmblemColor();
            }
        }
        public void OnClickGreen(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 3;
                RefreshEmblemColor();
            }
        }
        public void OnClickBlue(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 4;
                RefreshEmblemColor();
            }
        }
        public void OnClickIndigo(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 5;
                RefreshEmblemColor();
            }
        }
        public void OnClickViolet(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 6;
                RefreshEmblemColor();
            }
        }
        public void OnClickWhite(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 7;
                RefreshEmblemColor();
            }
        }
        public void OnClickGray(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 8;
                RefreshEmblemColor();
            }
        }
        public void OnClickBlack(Boolean isOn)
        {
            if (isOn)
            {
                m_selectColorIdx = 9;
                RefreshEmblemColor();
            }
        }
    }
}
