/*
 * One buff icon with its remaining-time text, sized by the width and height its container passes
 * in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BuffSignUI : BaseUI
    {
        [SerializeField] private RawImage m_icon;
        [SerializeField] private Text m_remainTime;
        [SerializeField] private LayoutElement m_LayoutElement;

        public int Handle { get; private set; }
        public BuffID BuffID { get; private set; }
        public int RemainTime { get; private set; }

        public void SetData(int buffHandle, BuffID buffID, int buffLevel, int remainTime, float width, float height)
        {
            Handle = buffHandle;
            BuffID = buffID;
            RemainTime = remainTime;

            // Min and preferred sizes are set equal, so a layout group gives every sign exactly
            // the container's m_layoutElementSize.
            m_LayoutElement.minWidth = width;
            m_LayoutElement.minHeight = height;
            m_LayoutElement.preferredWidth = width;
            m_LayoutElement.preferredHeight = height;

            m_icon.texture = Singleton<GameData>.Instance.GetBuffIcon(buffID);
            m_remainTime.text = remainTime.ToString();
        }

        public void RefreshBuff(int remainTime)
        {
            // Only the text changes; the RemainTime property keeps the value from SetData.
            m_remainTime.text = remainTime.ToString();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // The icon's texture reference is dropped when the sign closes.
            m_icon.texture = null;
        }
    }
}
