/*
 * Caps the maxParticles of an effect's particle systems while the game runs faster, keeping each
 * system's starting value so the cap can be undone. m_rate tracks the state: 1 means original
 * values, and a fixed cap from SetValue is stored as its negative so it never reads as 1. Each
 * Update call acts only when AutoLimitByTimeScale is set and Time.timeScale has changed since the
 * last check.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class SfxChangeMaxParticles
    {
        readonly ParticleSystem[] m_particleSystems;

        float m_rate; // 튕겨 나갈 경우 설정 값 과 실제 계산 값이 다르기 때문에 모두 처음 값으로 돌림
        float m_prevTimeScale;
        readonly int[] m_originalValue;
        public bool AutoLimitByTimeScale = false;

        public SfxChangeMaxParticles(SfxComponent sfxComponent)
        {
            m_particleSystems = sfxComponent.ParticleSystems;
            m_originalValue = new int[m_particleSystems.Length];
            for (int i = 0; i < m_particleSystems.Length; ++i)
            {
                m_originalValue[i] = m_particleSystems[i].maxParticles;
            }

            m_rate = 1.0f;
        }

        public bool IsOriginalValue
        {
            get { return (m_rate == 1f); }
        }

        public void Restart()
        {
            ResetRate();
            AutoLimitByTimeScale = false;
        }

        private void SetRate(float rate)
        {
            if (Mathf.Approximately(m_rate, rate))
            {
                return;
            }

            m_rate = rate;
            for (int i = 0; i < m_particleSystems.Length; ++i)
            {
                m_particleSystems[i].maxParticles = (int)(m_originalValue[i] * m_rate);
            }
        }

        public void ResetRate()
        {
            if (m_rate == 1f)
            {
                return;
            }

            m_rate = 1.0f;
            for (int i = 0; i < m_particleSystems.Length; ++i)
            {
                m_particleSystems[i].maxParticles = m_originalValue[i];
            }
        }

        private void SetValue(int value)
        {
            value = Mathf.Max(0, value);
            // SetValue(0) stores 0 and SetValue(2) stores -2; both differ from 1, so ResetRate and
            // IsOriginalValue still see the values as changed.
            m_rate = -value; // 고정 값 넣음으로 SetRate나 ResetRate 사용 불가
            foreach (var ps in m_particleSystems)
            {
                ps.maxParticles = value;
            }
        }

        public void Update()
        {
            if (AutoLimitByTimeScale == false)
            {
                return;
            }

            if (m_prevTimeScale != Time.timeScale)
            {
                // For example, timeScale 2 caps every system at 1 particle, 1.2 caps them at 2,
                // and 1 or below restores the originals; m_prevTimeScale starts at 0, so the first
                // check runs unless timeScale is 0.
                if ( 1.5 < Time.timeScale)
                {
                    SetValue(1);
                }
                else if ( 1f < Time.timeScale)
                {
                    SetValue(2);
                }
                else
                {
                    ResetRate();
                }

                m_prevTimeScale = Time.timeScale;
            }
        }
    }
}
