/*
 * Runs a horizontal roulette strip. After OnClickRouletteStart, Update scrolls every item left
 * each frame at m_speed, wraps items that pass the centre marker to the far end, and enlarges
 * whichever item sits within one unit of the centre. OnClickRouletteStop starts ReduceSpeed, which
 * lowers m_speed linearly from maximum to minimum and then sets m_rouletteStop. From then on
 * Update tests the item at m_selectIdx, which subclasses set through SetSelectIdx. Once that
 * item's anchored x falls between -100 and -50, LerpToSelectItem eases the panel to land it and
 * OnStopSelectItem plays the result sound. Start must run first, because it sizes the arrays and
 * measures the item spacing.
 */
namespace ProjectRpg
{
    using System.Collections;

    using UnityEngine;

    public class RouletteScroll : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_panel;

        [SerializeField]
        protected GameObject[] m_items;

        [SerializeField]
        private RectTransform m_center;

        /// <summary>
        /// Seconds the slowdown takes to go from m_maxSpeed to m_minSpeed; ReduceSpeed divides by
        /// it.
        /// </summary>
        [SerializeField]
        private float m_reduceSpeedTime; 

        [SerializeField]
        private float m_maxSpeed;

        [SerializeField]
        private float m_minSpeed;

        private float[] m_distance;

        /// <summary>
        /// Each item's signed world-x gap to the centre, computed as centre minus item, so it turns
        /// positive once the item has passed left of the centre; m_distance holds the absolute
        /// values.
        /// </summary>
        private float[] m_distReposition;

        private bool m_rouletteStart;

        private bool m_rouletteStop;

        /// <summary>
        /// Spacing between neighbouring items, measured once in Start and truncated to an int;
        /// multiplied by m_itemLength it gives the full strip width used for wrapping.
        /// </summary>
        private int m_itemsDistance;

        private int m_itemLength;

        private Vector2 m_newAnchoredPos;

        private Vector2 m_newPos;

        private float m_reduceElapseTime = 0.0f;

        private float m_reduceBeginTime = 0.0f;

        private float m_beginTime = 0.0f;

        /// <summary>
        /// Length of the start sound clip; count ticks stay silent until this many seconds have
        /// passed since the spin began.
        /// </summary>
        private float m_startSoundTime = 0.0f;

        private AudioSource m_startSoundAudioSource;

        private float m_speed;

        /// <summary>
        /// Index into m_items of the item that must come to rest; it stays 0 until a subclass calls
        /// SetSelectIdx.
        /// </summary>
        private int m_selectIdx;

        public void OnClickRouletteStart()
        {
            m_rouletteStart = true;
            m_rouletteStop = false;
            m_speed = m_maxSpeed;
            // Resets the panel to the origin, clearing the offset added by the previous landing
            // before the next spin.
            m_panel.anchoredPosition = Vector2.zero;

            m_startSoundAudioSource = SoundManager.PlaySFX("SE_WishSpring_Wish");
            if (m_startSoundAudioSource != null && m_startSoundAudioSource.clip != null)
            {
                // When no clip comes back, the previous spin's length is kept.
                m_startSoundTime = m_startSoundAudioSource.clip.length;
            }
            m_beginTime = Time.time;
        }

        /// <summary>
        /// Ignored unless spinning, and stops any running slowdown first so that repeated taps
        /// never run two speed ramps at once.
        /// </summary>
        public void OnClickRouletteStop()
        {
            if (m_rouletteStart == false)
            {
                return;
            }

            StopAllCoroutines();
            StartCoroutine(ReduceSpeed());
        }

        protected void SetSelectIdx(int selectIdx)
        {
            m_selectIdx = selectIdx;
        }

        /// <summary>
        /// Worked example: with max 10, min 2 and 4 seconds, after 1 s the speed is 10 - 8 * 0.25 =
        /// 8, and it reaches 2 at 4 s because the clamp holds the elapsed time at 4. If the speed
        /// is already at or below the minimum, the loop is skipped and the stop flag is set at
        /// once.
        /// </summary>
        private IEnumerator ReduceSpeed()
        {
            m_reduceElapseTime = 0.0f;
            m_reduceBeginTime = Time.time;
            float reduceSpeed = m_maxSpeed - m_minSpeed;
            m_rouletteStop = false;
            while (m_speed > m_minSpeed)
            {
                m_reduceElapseTime = Mathf.Clamp(Time.time - m_reduceBeginTime, 0.0f, m_reduceSpeedTime);
                float speedval = reduceSpeed * (m_reduceElapseTime / m_reduceSpeedTime);
                m_speed = m_maxSpeed - speedval;
                yield return true;
            }

            // Setting this flag hands control back to Update, which from now on tests the selected
            // item every frame.
            m_rouletteStop = true;
            yield return true;
        }

        /// <summary>
        /// Acts only when the position lies inside -100 to -50 inclusive. For example, -73 passes
        /// and the panel is moved to x = 73. A value of -120 or -40 does nothing, so Update keeps
        /// scrolling at minimum speed and retries on later frames. Clearing both flags stops Update
        /// from moving items and from calling this method again.
        /// </summary>
        private void StopAndSelectItem(float anchoredPos)
        {
            const float rangeMin = -100.0f;
            const float rangeMax = -50.0f;
            float clampPos = Mathf.Clamp(anchoredPos, rangeMin, rangeMax);
            if (clampPos == anchoredPos)
            {
                m_rouletteStart = false;
                m_rouletteStop = false;
                StartCoroutine(LerpToSelectItem(Mathf.Abs(anchoredPos)));
            }
        }

        /// <summary>
        /// Each frame lerps from the panel's current x rather than its starting x, with a rate that
        /// grows to 1 over one second, so the motion eases out and reaches the target exactly at
        /// rate 1. The loop ends once the panel is within 0.5 units of the target.
        /// </summary>
        private IEnumerator LerpToSelectItem(float position)
        {
            const float endTime = 1.0f;
            float beginTime = Time.time;
            while (true)
            {
                float elapseTime = Mathf.Clamp(Time.time - beginTime, 0.0f, endTime);
                float rate = elapseTime / endTime;
                float newX = Mathf.Lerp(m_panel.anchoredPosition.x, position, rate);
                m_newPos = m_panel.anchoredPosition;
                m_newPos.x = newX;
                m_panel.anchoredPosition = m_newPos;
                if (Mathf.Abs(newX - position) <= 0.5f)
                {
                    m_newPos = m_panel.anchoredPosition;
                    m_newPos.x = newX;
                    m_panel.anchoredPosition = m_newPos;
                    break;
                }

                yield return null;
            }

            OnStopSelectItem();
            yield return null;
        }

        /// <summary>
        /// Virtual hook that runs after the panel settles; overrides must call base to keep the
        /// start sound stopped and the result sound played.
        /// </summary>
        protected virtual void OnStopSelectItem()
        {
            SoundManager.StopSFXObject(m_startSoundAudioSource);
            SoundManager.PlaySFX("SE_WishSpring_Wish_Result");
        }

        private void Start()
        {
            m_itemLength = m_items.Length;
            m_distance = new float[m_itemLength];
            m_distReposition = new float[m_itemLength];
            // Requires at least two items; for example, items at anchored x 0 and 150 give a
            // spacing of 150.
            m_itemsDistance = (int)Mathf.Abs(m_items[1].GetComponent<RectTransform>().anchoredPosition.x - m_items[0].GetComponent<RectTransform>().anchoredPosition.x);

            m_speed = m_maxSpeed;
            m_selectIdx = 0;
        }

        private void Update()
        {
            if (m_rouletteStart == false)
            {
                return;
            }

            for (int i = 0; i < m_items.Length; ++i)
            {
                // A positive value means the item has moved left of the centre.
                m_distReposition[i] = m_center.GetComponent<RectTransform>().position.x - m_items[i].GetComponent<RectTransform>().position.x;
                m_distance[i] = Mathf.Abs(m_distReposition[i]);
                m_newAnchoredPos.x = m_items[i].GetComponent<RectTransform>().anchoredPosition.x;
                m_newAnchoredPos.y = m_items[i].GetComponent<RectTransform>().anchoredPosition.y;
                // Once an item is more than 12 units left of the centre, it jumps right by the
                // whole strip width, so the strip loops without end; for example, 5 items spaced
                // 150 apart jump by 750.
                if (m_distReposition[i] > 12.0f)
                {
                    m_newAnchoredPos.x = m_newAnchoredPos.x + (m_itemLength * m_itemsDistance);
                    m_items[i].GetComponent<RectTransform>().anchoredPosition = m_newAnchoredPos;
                }

                // Each unit of m_speed moves items 1000 units per second, scaled by frame time so
                // the scroll speed does not depend on frame rate.
                m_newAnchoredPos.x = m_newAnchoredPos.x + (-1000.0f * Time.deltaTime * m_speed);
                m_items[i].GetComponent<RectTransform>().anchoredPosition = m_newAnchoredPos;
                const float distRangeMax = 1.0f;
                const float distRangeMin = -1.0f;
                // The clamp-equality test checks whether the item is within one unit of the centre
                // on either side; such an item is enlarged to 1.2.
                float distVal = Mathf.Clamp(m_distReposition[i], distRangeMin, distRangeMax);
                if (distVal == m_distReposition[i])
                {
                    m_items[i].transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
                }
                else if (m_items[i].transform.localScale != Vector3.one)
                {
                    // An item leaving that band returns to normal scale and plays one count tick,
                    // but only after the start sound has finished; the scale check limits this to
                    // one tick per pass.
                    m_items[i].transform.localScale = Vector3.one;
                    if ((Time.time - m_beginTime) > m_startSoundTime)
                    {
                        SoundManager.PlaySFX("SE_WishSpring_Wish_Count");
                    }
                }

                if (m_rouletteStop == true && i == m_selectIdx)
                {
                    // Passes the selected item's newly moved x, and only once the slowdown has
                    // finished.
                    StopAndSelectItem(m_newAnchoredPos.x);
                }
            }
        }
    }
}
