/*
 * Runs the emblem editor popup. A basic-emblem list and a pattern-emblem list each report picks to
 * OnSelectEmblem, which keeps the latest id and color index per type and redraws the combined
 * preview. Initialize must run before use: it initializes the preview and both lists, then calls
 * Setup on each list, which at once reports a default selection. OnClickComplete passes the four
 * stored values to the listener and destroys the popup; the back button destroys it without
 * reporting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildEmblemUI : PopupBaseUI
	{
        public enum GuildEmblemType
        {
            Basic,
            Pattern,
        }

        [SerializeField]
        private GuildEmblemIconUI m_emblemIconUI;

        [SerializeField]
        private GuildEmblemListUI m_emblemBasicListUI;

        [SerializeField]
        private GuildEmblemListUI m_emblemPatternListUI;

        /// <summary>
        /// These ids and color indexes start at their defaults and are filled in by the lists'
        /// first reports during Initialize.
        /// </summary>
        private GuildEmblemBasicID m_emblemBasicID;
        private GuildEmblemPatternID m_emblemPatternID;
        private Int32 m_basicEmblemColorIdx;
        private Int32 m_patternEmblemColorIdx;
        public event Action<GuildEmblemBasicID, GuildEmblemPatternID, Int32, Int32> OnActionSelectEmblem;
		
		
		public override void Initialize()
		{
			base.Initialize();

            m_emblemIconUI.Initialize();
            m_emblemBasicListUI.Initialize();
            m_emblemPatternListUI.Initialize();
			
			m_emblemBasicListUI.Setup(GuildEmblemUI.GuildEmblemType.Basic, OnSelectEmblem);
            m_emblemPatternListUI.Setup(GuildEmblemUI.GuildEmblemType.Pattern, OnSelectEmblem);
		}
        public void OnClickComplete()
        {
            if (OnActionSelectEmblem != null)
				OnActionSelectEmblem(m_emblemBasicID, m_emblemPatternID, m_basicEmblemColorIdx, m_patternEmblemColorIdx);
            DestroyUI();
        }
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_emblemIconUI.CloseUI();
            m_emblemBasicListUI.CloseUI();
            m_emblemPatternListUI.CloseUI();
            OnActionSelectEmblem = null;
        }
        protected override void OnEventBackButton()
        {
            DestroyUI();
        }
        /// <summary>
        /// Only the fields for the reporting list's type change. The preview is redrawn with the
        /// other type's last values, so picking a pattern keeps the chosen basic emblem and its
        /// color.
        /// </summary>
        private void OnSelectEmblem(Int32 emblemId, GuildEmblemUI.GuildEmblemType type, Int32 selectColorIdx)
        {
            switch (type)
            {
                case GuildEmblemUI.GuildEmblemType.Basic:
                    m_emblemBasicID = (GuildEmblemBasicID)emblemId;
                    m_basicEmblemColorIdx = selectColorIdx;
                    break;
                case GuildEmblemUI.GuildEmblemType.Pattern:
                    m_emblemPatternID = (GuildEmblemPatternID)emblemId;
                    m_patternEmblemColorIdx = selectColorIdx;
                    break;
            }

            m_emblemIconUI.SetGuildEmblem(m_emblemBasicID, m_emblemPatternID, m_basicEmblemColorIdx, m_patternEmblemColorIdx);
        }
    }
}
