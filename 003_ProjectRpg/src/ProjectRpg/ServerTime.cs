/*
 * Keeps a clock anchored to the last server timestamp. Until RefreshServerTime is first called,
 * CurServerTime returns the local clock; afterwards it returns the stored timestamp plus the
 * stopwatch's elapsed time. GetEndTime and GetRemainTime build on that clock and clamp at the
 * DateTime and TimeSpan limits instead of overflowing.
 */
using System;
using System.Diagnostics;

namespace ProjectRpg
{
    public class ServerTime : Singleton<ServerTime>
    {
        private Stopwatch m_stopwatch;
        private DateTime m_serverTime;
        private bool m_isValid = false;

        /// <summary>
        /// 현재 시간(로컬)
        /// </summary>
        public DateTime CurServerTime
        {
            get
            {
                // Before any timestamp arrives the local clock is used, so the value can jump when
                // the first server time is applied.
                if (!m_isValid)
                {
                    return DateTime.Now;
                }
                else
                {
                    // The current time is the last server timestamp plus the time elapsed since it
                    // arrived, as a span (stopwatch ticks are not DateTime ticks on every platform).
                    return m_serverTime.Add(m_stopwatch.Elapsed);
                }
            }
        }

        /// <summary>
        /// 타임스탬프로 현재 시간 갱신
        /// </summary>
        /// <param name="serverTime"></param>
        public void RefreshServerTime(DateTime serverTime)
        {
            m_serverTime = serverTime;

            if (m_stopwatch == null)
            {
                m_stopwatch = Stopwatch.StartNew();
            }
            else
            {
                m_stopwatch.Reset();
                m_stopwatch.Start();
            }

            m_isValid = true;
        }

        public DateTime GetEndTime(TimeSpan timeSpan)
        {
            // The extreme TimeSpan values map straight to the matching DateTime limits.
            if (timeSpan >= TimeSpan.MaxValue)
            {
                return DateTime.MaxValue;
            }
            else if (timeSpan <= TimeSpan.MinValue)
            {
                return DateTime.MinValue;
            }

            DateTime nowTime = CurServerTime;
            if (nowTime >= DateTime.MaxValue)
            {
                return DateTime.MaxValue;
            }

            DateTime maxValue = DateTime.MaxValue;
            // Adding a span longer than the room left before DateTime.MaxValue would throw, so
            // such results are clamped to DateTime.MaxValue.
            if (maxValue.Subtract(nowTime) <= timeSpan)
            {
                return DateTime.MaxValue;
            }

            return nowTime + timeSpan;
        }

        public TimeSpan GetRemainTime(DateTime endTime, bool isPositive = true)
        {
            // An end time at DateTime.MinValue yields zero, or TimeSpan.MinValue when negative
            // results are allowed.
            if (endTime <= DateTime.MinValue)
            {
                return isPositive ? TimeSpan.Zero : TimeSpan.MinValue;
            }

            TimeSpan remainTime = endTime - CurServerTime;
            // Example: end 10:00 and now 10:05 gives minus five minutes, returned as zero when
            // isPositive is true.
            if (isPositive && remainTime < TimeSpan.Zero)
            {
                remainTime = TimeSpan.Zero;
            }

            return remainTime;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // The charge sync runs only when pauseStatus is false and the village scene is active,
            // and it is queued rather than sent at once.
            if (!pauseStatus && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString())
            {
                GameRequest.Instance.EnqueueRequest(GameRequest.Instance.SyncCharge);
            }
        }
    }
}
