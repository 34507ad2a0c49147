/*
 * Shakes a client object for a fixed duration after Play by adding per-frame offsets to its local
 * position or rotation, from a set of jitters with one per option. Each frame, Update first
 * removes the previous frame's offset and then, until the end time, adds a fresh one. This leaves
 * the client's own animated values intact once the offsets stop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class SfxJitterComponent : MonoBehaviour
    {
        [SerializeField]
        private float m_duration = 1;
        [SerializeField]
        private GameObject m_client = null;

        /// <summary>
        /// Play builds one entry per option in the same order; UpdateJitters relies on that order
        /// to pair each jitter with its option by index.
        /// </summary>
        private readonly List<Jitter> m_jitters = new List<Jitter>();
        [SerializeField]
        private List<Option> m_jitterOptions = null;

        private Vector3 m_deltaPosition = Vector3.zero;
        private Vector3 m_deltaRotation = Vector3.zero;

        private float m_endTime;
        
        bool IsDone
        {
            get
            {
                return m_endTime < Time.time;
            }
        }

        /// <summary>
        /// Runs from 0 at Play to 1 at the end time and is used to sample RadiusCurve. For example,
        /// with a 2 second duration played at time 10, it is 0.5 at time 11.
        /// </summary>
        float NormalizedElapsedTime
        {
            get
            {
                return 1f - ((m_endTime - Time.time) / m_duration);
            }
        }

        /// <summary>
        /// Moving the end time into the past makes IsDone true, and the last applied offset is
        /// removed right away.
        /// </summary>
        public void Stop()
        {
            m_endTime = Time.time - 1;
            m_jitters.Clear();
            if (m_client != null)
            {
                m_client.transform.localPosition -= m_deltaPosition;
                m_client.transform.localRotation = Quaternion.Euler(m_client.transform.localRotation.eulerAngles - m_deltaRotation);
            }
            SetDeltaZero();
        }

        public void Play()
        {
            if (m_client == null)
            {
                DalnoTix.LogError("SfxJitterComponent Inspector의 Client에 흔들 오브젝트를 넣어주세요.", true);
                return;
            }
            m_endTime = Time.time + m_duration;
            m_jitters.Clear();
            for (int i = 0; i != m_jitterOptions.Count; ++i)
            {
                var jitter = new Jitter();
                var radius = m_jitterOptions[i].Radius;
                // The radius is copied into a local, so each closure keeps its own option's
                // radius. Offsets are random points in a circle of that radius, turned by this
                // object's local rotation.
                jitter.Initialize(m_jitterOptions[i].Speed, () => { return this.transform.localRotation * (Vector3) Random.insideUnitCircle * radius; });
                m_jitters.Add(jitter);
            }
        }

        void SetDeltaZero()
        {
            m_deltaPosition = Vector3.zero;
            m_deltaRotation = Vector3.zero;
        }

        void UpdateJitters()
        {
            Vector3 tempModelLocalPosition = Vector3.zero;
            Vector3 tempModelRotation = Vector3.zero;

            for (int i = 0; i != m_jitters.Count; ++i)
            {
                // Disabled options still have a jitter, but it is neither updated nor applied.
                if (!m_jitterOptions[i].IsUse)
                {
                    continue;
                }

                m_jitters[i].Update();
                var temp = m_jitters[i].Value * m_jitterOptions[i].RadiusCurve.Evaluate(NormalizedElapsedTime);
                if (m_jitterOptions[i].IsRotation)
                {
                    tempModelRotation += temp;
                }
                else
                {
                    tempModelLocalPosition += temp;
                }
            }

            m_deltaPosition += tempModelLocalPosition;
            m_deltaRotation += tempModelRotation;
        }
        
        void Update()
        {
            // Undoing last frame's offset before anything else keeps offsets from accumulating on
            // the client.
            m_client.transform.localPosition -= m_deltaPosition;
            m_client.transform.localRotation = Quaternion.Euler(m_client.transform.localRotation.eulerAngles - m_deltaRotation);
            SetDeltaZero();
            
            if (IsDone)
            {
                return;
            }

            UpdateJitters();
            //Delta값 저장해서 애니메이션 값 원복
            m_client.transform.localPosition += m_deltaPosition;
            m_client.transform.localRotation = Quaternion.Euler(m_client.transform.localRotation.eulerAngles + m_deltaRotation);
        }
        
        [System.Serializable]
        public struct Option
        {
            public bool IsUse;
            public bool IsRotation;
            public float Speed;
            public float Radius;
            public AnimationCurve RadiusCurve;
        }
    }
}
