/*
 * Spins a wheel transform while m_rouletteStart is set and brings it to rest on a chosen segment.
 * RouletteStart resets the rotation and speed. SetSelectIdx records the 1-based result and, after
 * two seconds, starts ReduceSpeed, which lowers the speed linearly to m_minSpeed. StopToSelectIdx
 * then waits until the wheel's angle comes near the target and snaps it there. Landing raises
 * OnActionWheelEnd, after which IsRouletteEventEnd reports true.
 */
namespace ProjectRpg
{
    using System;
    using System.Collections;

    using UnityEngine;

    public class RouletteWheel : MonoBehaviour
    {
        [SerializeField]
        private Transform m_wheelTransform;

        [SerializeField]
        private float m_reduceSpeedTime = 3.0f; 

        [SerializeField]
        private float m_maxSpeed = 500.0f;

        [SerializeField]
        private float m_minSpeed = 50.0f;

        private float m_speed;

        private float m_reduceElapseTime = 0.0f;

        private float m_reduceBeginTime = 0.0f;

        private float m_beginTime = 0.0f;

        private int m_selectIdx;

        private bool m_rouletteStart = false;

        private bool m_rouletteStop = true;

        public event Action OnActionWheelEnd;

        /// <summary>
        /// True before the first RouletteStart, because the fields start as false and true, and
        /// again after StopToSelectIdx lands; false from the start of a spin until it lands.
        /// </summary>
        public bool IsRouletteEventEnd
        {
            get
            {
                const bool stopIsTrue = true;
                return m_rouletteStart == false && m_rouletteStop == stopIsTrue;
            }
        }

        public void RouletteStart()
        {
            m_rouletteStart = true;
            m_rouletteStop = false;
            m_speed = m_maxSpeed;
            m_wheelTransform.localRotation = Quaternion.identity;

            m_beginTime = Time.time;
        }

        public void SetSelectIdx(int selectIdx)
        {
            // Converts a 1-based index to a 0-based segment; for example, 3 becomes segment 2,
            // with a target of 48 degrees. This call is what starts the slowdown, since
            // RouletteStart only begins the spin.
            m_selectIdx = selectIdx - 1;
            StartCoroutine(DelayAndReduce());
        }

        private IEnumerator DelayAndReduce()
        {
            yield return new WaitForSeconds(2.0f);
            StartCoroutine(ReduceSpeed());
            yield return null;
        }

        private IEnumerator ReduceSpeed()
        {
            m_reduceElapseTime = 0.0f;
            m_reduceBeginTime = Time.time;
            // With the defaults of 500, 50 and 3 seconds, after 1.5 s the speed is 500 - 450 * 0.5
            // = 275 degrees per second.
            float reduceSpeed = m_maxSpeed - m_minSpeed;
            m_rouletteStop = false;
            while (m_speed > m_minSpeed)
            {
                m_reduceElapseTime = Mathf.Clamp(Time.time - m_reduceBeginTime, 0.0f, m_reduceSpeedTime);
                float newSpeed = reduceSpeed * (m_reduceElapseTime / m_reduceSpeedTime);
                m_speed = m_maxSpeed - newSpeed;
                yield return null;
            }

            m_rouletteStop = true;
            StartCoroutine(StopToSelectIdx());
            yield return true;
        }

        private IEnumerator StopToSelectIdx()
        {
            // The target is in degrees, as Quaternion.Euler expects; each segment spans 24
            // degrees, so indexes 0 to 14 cover one full turn.
            float targetRad = (24.0f) * m_selectIdx;
            // The wheel keeps turning at minimum speed until its z angle, which Unity reports in
            // the range 0 to 360, is within 2 degrees of the target; the next line then snaps it
            // exactly.
            while (Mathf.Abs(m_wheelTransform.localEulerAngles.z - targetRad) > 2.0f)
            {
                yield return null;
            }

            m_wheelTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, targetRad);
            m_rouletteStart = false;
            if (OnActionWheelEnd != null)
            {
                OnActionWheelEnd();
            }
        }

        private void Start()
        {
            m_wheelTransform.localRotation = Quaternion.identity;
            m_speed = m_maxSpeed;
            m_selectIdx = 0;
        }

        private void Update()
        {
            if (m_rouletteStart == false)
            {
                return;
            }

            // Turns by m_speed degrees per second about the negative z axis.
            m_wheelTransform.Rotate(Vector3.back, m_speed * Time.deltaTime);
        }
    }
}
