/*
 * Fades the disappear value of every particle renderer in an effect between two levels over time.
 * FadeTo either applies a value at once or sets up a fade that each Update call advances by
 * Time.deltaTime, and SetValue writes the float under ObjectRenderState.DisappearID to each
 * collected material. A negative m_duration means no fade is running.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class SfxChangeAlpha
    {
        float m_rate;
        float m_begin, m_end, m_duration, m_elapse;
        readonly List<Renderer> m_particleRenderers = new List<Renderer>();

        public SfxChangeAlpha(SfxComponent sfxComponent)
        {
            foreach (var particle in sfxComponent.ParticleSystems)
            {
                var rend = particle.GetComponent<Renderer>();
                // Particle systems without a Renderer are skipped.
                if (rend)
                {
                    m_particleRenderers.Add(rend);
                }
            }

            m_rate = 1;
            m_duration = -1;
        }

        public void Restart()
        {
            m_duration = -1;
            SetValue(1);
        }

        public void Stop()
        {
            m_duration = -1;
        }

        public void FadeTo(float rate, float duration)
        {
            if (Mathf.Approximately(m_rate, rate))
            {
                return;
            }

            if (duration <= 0)
            {
                m_duration = -1;
                SetValue(rate);
            }
            else
            {
                // The fade starts from the current value, so a fade that is cut off midway
                // continues from where it stands.
                m_begin = m_rate;
                m_end = rate;
                m_duration = duration;
                m_elapse = 0;
            }
        }

        private void SetValue(float rate)
        {
            if( Mathf.Approximately(m_rate, rate))
            {
                return;
            }

            m_rate = rate;
            foreach (var particleRenderer in m_particleRenderers)
            {
                particleRenderer.material.SetFloat(ObjectRenderState.DisappearID, m_rate);
            }
        }

        public void Update()
        {
            if (m_duration <= 0)
            {
                return;
            }

            m_elapse += Time.deltaTime;
            // Clamp01 keeps the last step on m_end; fading from 1 to 0 over 0.5 seconds gives 0.5
            // after 0.25 seconds have elapsed.
            var rate = Mathf.Lerp(m_begin, m_end, Mathf.Clamp01(m_elapse/m_duration));
            SetValue(rate);

            if (m_elapse >= m_duration)
            {
                m_duration = -1;
            }
        }
    }
}
