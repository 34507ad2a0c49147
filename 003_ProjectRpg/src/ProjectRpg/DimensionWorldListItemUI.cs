/*
 * Draws one dimension world row: an icon, a localized name, an optional remaining-time countdown
 * and a selection mark. A click is reported to the callback the owning list passes in. SetupUI
 * first clears the row, then stores the world info and the callback. If the info or its WorldData
 * is null, the row stays empty and clicks do nothing. When IsUseRemainTime is set, a repeating
 * invoke refreshes the countdown text every second. OnWillBeClosed stops that repeat and clears
 * the row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    internal class DimensionWorldListItemUI : BaseUI
    {
        [SerializeField] private RawImage m_worldIcon;
        [SerializeField] private Text m_worldNameText;
        [SerializeField] private GameObject m_staRemainTimeObj;
        [SerializeField] private Text m_remainTimeText;
        [SerializeField] private GameObject m_selectMark;

        //--------------------------------------------------------------------------
        private DimensionWorldInfo m_worldInfo;
        /// <summary>
        /// An empty row reports WorldID.None, so the list's selection comparison matches it only
        /// when None is passed.
        /// </summary>
        public WorldID WorldID
        {
            get
            {
                return (m_worldInfo != null) ? m_worldInfo.WorldID : WorldID.None;
            }
        }

        //--------------------------------------------------------------------------
        private event System.Action<WorldID> OnActionSelectWorld;

        //--------------------------------------------------------------------------
        public void SetupUI(DimensionWorldInfo worldInfo, bool isSelected, System.Action<WorldID> actionSelectWorld)
        {
            // Clear also drops the previous callback, so a reused row cannot call a handler from
            // an earlier setup.
            Clear();

            // This early return leaves the row cleared, with no callback, so OnClickUI ignores it.
            if (worldInfo == null || worldInfo.WorldData == null)
                return;

            OnActionSelectWorld = actionSelectWorld;

            m_worldInfo = worldInfo;

            m_worldIcon.texture = Singleton<GameData>.Instance.GetWorldIcon(worldInfo.WorldData);
            m_worldNameText.text = Singleton<GameData>.Instance.GetString(worldInfo.WorldData.Name);

            // The countdown object is shown only for worlds that use a remaining time. Otherwise
            // its text stays empty.
            m_staRemainTimeObj.SetActive(m_worldInfo.IsUseRemainTime);

            SetSelectMark(isSelected);

            // With a start delay of 0, the first text appears at once and then updates once a
            // second.
            if(m_worldInfo.IsUseRemainTime)
                InvokeRepeating("OnInvokeUpdateRemainTime", 0f, 1f);
        }

        //--------------------------------------------------------------------------
        public void SetSelectMark(bool isActive)
        {
            m_selectMark.SetActive(isActive);
        }

        //--------------------------------------------------------------------------
        public void OnClickUI()
        {
            if (m_worldInfo == null)
                return;

            if (OnActionSelectWorld != null)
            {
                OnActionSelectWorld(m_worldInfo.WorldID);
            }
        }

        //--------------------------------------------------------------------------
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // The repeat is stopped before Clear nulls the info. The callback's own null check
            // also covers any tick that still fires.
            CancelInvoke("OnInvokeUpdateRemainTime");

            Clear();
        }

        private void Clear()
        {
            m_worldInfo = null;
            m_worldIcon.texture = null;
            m_worldNameText.text = string.Empty;
            m_remainTimeText.text = string.Empty;

            OnActionSelectWorld = null;
        }

        private void OnInvokeUpdateRemainTime()
        {
            // The info can be null after Clear, and worlds without a remaining time never update
            // the text.
            if(m_worldInfo == null || m_worldInfo.IsUseRemainTime == false)
                return;

            m_remainTimeText.text = Singleton<GameData>.Instance.GetTimeSpanString(m_worldInfo.RemainTime);
        }
    }
}
