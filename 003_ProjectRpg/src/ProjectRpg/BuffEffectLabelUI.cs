/*
 * A BattleLabelUI variant that colours its text with a two-colour gradient, picked by whether the
 * effect is a buff or a debuff. Initialize fetches the UIGradient component once. Play picks the
 * matching ColorInfo, writes its two colours to the gradient's vertices, and then calls the base
 * Play.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BuffEffectLabelUI : BattleLabelUI
    {
        [SerializeField] private ColorInfo m_colorInfoBuff;
        [SerializeField] private ColorInfo m_colorInfoDebuff;

        private UIGradient m_uiGradient;

        [Serializable]
        public class ColorInfo
        {
            [SerializeField]
            public Color GradientColor1;
            [SerializeField]
            public Color GradientColor2;
        }

        public override void Initialize()
        {
            base.Initialize();

            if(m_uiGradient == null)
            {
                m_uiGradient = GetComponent<UIGradient>();
            }
        }

        public void Play(string text, Vector3 startPos, bool isDebuff)
        {
            // A null ColorInfo makes the label fall back to plain white text with no gradient
            // change.
            var colorInfo = isDebuff ? m_colorInfoDebuff : m_colorInfoBuff;
            if(colorInfo == null)
            {
                Play(text, startPos, Color.white);
                return;
            }

            // Without a UIGradient the text keeps its current colour and gradient settings.
            if(m_uiGradient != null)
            {
                m_uiGradient.vertex1 = colorInfo.GradientColor1;
                m_uiGradient.vertex2 = colorInfo.GradientColor2;
            }
            Play(text, startPos);
        }
    }
}
