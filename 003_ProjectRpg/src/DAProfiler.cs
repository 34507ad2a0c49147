/*
 * Measures nested wall-clock timings and texture memory for profiling. BeginTime pushes a
 * DATimeLog onto a shared stack and EndTime pops it, passing the finished entry to one shared
 * LogBuilder along with the remaining stack depth; LogTimes then writes everything collected as
 * one report and resets it. Each logging entry point carries Conditional("ENABLE_PROFILER"), so
 * without that symbol the compiler drops the calls and their argument evaluation, while
 * GetCurrentTime and GetCurrentMemory always run. Calls must be balanced, with each BeginTime
 * matched by one EndTime before LogTimes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System;
using UnityEngine.Profiling;
using System.Linq;


//**DA App 에서 특정 함수 실행속도 프로파일 하기위해 작성한 클래스
public class DAProfiler
{
    private class DATimeLog
    {
        private readonly string m_name;
        private readonly float m_startTime;

        public DATimeLog(string name)
        {
            m_name = name;
            // realtimeSinceStartup ignores Time.timeScale, so a sample measures real elapsed time
            // even while the game is slowed or paused.
            m_startTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// depth is how many timings are still open when this one ends, so the outermost timing
        /// reports depth 0.
        /// </summary>
        public void End(LogBuilder lb, int depth)
        {
            float elapsedTime = Time.realtimeSinceStartup - m_startTime;
            lb.Append(m_name, elapsedTime * 1000f, depth);
        }
    }

    //처리시간 로깅 메서드를 최대한 간결하게 하기 위한 내부 클래스
    private class LogBuilder
    {
        private readonly Stack<StringBuilder> m_sb;
        private float m_totalTime;

        public LogBuilder()
        {
            m_sb = new Stack<StringBuilder>();
            m_sb.Push(new StringBuilder(1000));
            m_totalTime = 0f;
        }

        public void Append(string name, float timeInMs, int depth)
        {
            // Each stack level holds the text of one depth, so Count - 1 is the depth of the last
            // entry written. Children end before their parent: after BeginTime A, BeginTime B and
            // two EndTime calls, B arrives at depth 1 and goes into a newly pushed builder. Then A
            // arrives at depth 0, that builder is popped, A's line goes to the root and B's lines
            // are appended after it, so the report lists A above B.
            int prevDepth = m_sb.Count - 1;
            StringBuilder tempString = null;

            if (prevDepth < depth)
            {
                m_sb.Push(new StringBuilder(1000));
            }
            else if (prevDepth > depth)
            {
                tempString = m_sb.Pop();
            }

            if (depth == 0)
            {
                // Only depth-0 entries add to the total, so nested timings are not counted twice
                // inside their parent.
                m_totalTime += timeInMs;
                m_sb.Peek().AppendFormat("{0,-70} : {1,7:F1}ms\n", name, timeInMs); // 폭 70 총반환 7.1f
            }
            else
            {
                for (int i = 0; i < depth; i++)
                {
                    m_sb.Peek().Append(" - ");
                }
                m_sb.Peek().AppendFormat("{0} ({1:F1}ms)\n", name, timeInMs);
            }

            if (tempString != null)
            {
                m_sb.Peek().Append(tempString);
            }
        }

        public void LogAndReset(string name)
        {
            // A count above one means a nested timing ended while its parent is still open; the
            // report is refused and the collected text is kept.
            if (m_sb.Count != 1)
            {
                UnityEngine.Debug.LogErrorFormat("LogAndReset Error - sb count is {0}", m_sb.Count);
                return;
            }

            var builder = m_sb.Peek();
            builder.Insert(0, string.Format("============== [DAProfiler] {0} (Total: {1:F1}ms) ==============\n", name, m_totalTime));
            LogSplit(builder.ToString());
            builder.Remove(0, builder.Length);

            m_totalTime = 0f;
        }

        private void LogSplit(string text)
        {
            var hasNextSplit = (text.Length > 1024);

            // Each pass writes at most 1024 characters, cut at the last newline found searching
            // back from index 1024 and dropping that newline; a chunk with no newline is cut hard
            // at 1024. For example, 2500 characters with newlines at 1000 and 2000 are logged as
            // 1000, then 999, then the remaining 499.
            while (0 < text.Length && text.Length > 1024)
            {
                var indexOfChar = text.LastIndexOf('\n', 1024);
                var writeLen = indexOfChar < 0 ? Math.Min(1024, text.Length) : indexOfChar;
                var writeText = text.Substring(0, writeLen);
                UnityEngine.Debug.Log(writeText);

                if (indexOfChar != -1)
                {
                    text = text.Substring(writeLen + 1);
                }
                else
                {
                    text = text.Substring(writeLen);
                }
            }

            if (0 < text.Length)
            {
                UnityEngine.Debug.Log(text);
            }
        }
    }

    /// <summary>
    /// Open timings, innermost on top, shared by every caller of BeginTime and EndTime.
    /// </summary>
    private static readonly Stack<DATimeLog> s_profilers = new Stack<DATimeLog>();
    private static readonly LogBuilder s_logBuilder = new LogBuilder();


    //Texture List의 메모리를 측정
    [Conditional("ENABLE_PROFILER")]
    public static void LogTextureMemory(IEnumerable<Texture2D> textureList, string text)
    {
        // Each texture's size is divided by 1024 with integer division before summing, so any
        // texture under 1 KB adds 0.
        int totalMemSizeKB = textureList.Sum(texture => (int)(Profiler.GetRuntimeMemorySize(texture) / 1024));

        UnityEngine.Debug.LogFormat("[DAProfiler] Texture Memory - {0} : {1}", text, FormatSizeString(totalMemSizeKB));
    }

    //gameObject(자식 포함)의 전체 이미지 메모리를 측정
    [Conditional("ENABLE_PROFILER")]
    public static void LogTextureMemory(GameObject o, string text)
    {
        int totalMemSizeKB = 0;

        // GetComponentsInChildren without an argument includes the object itself but skips
        // inactive children, so hidden Images and RawImages are not counted.
        totalMemSizeKB +=
            o.GetComponentsInChildren<Image>()
            .Sum(image =>
            {
                return (int)(Profiler.GetRuntimeMemorySize(image.mainTexture) / 1024);
            });

        totalMemSizeKB +=
            o.GetComponentsInChildren<RawImage>()
            .Sum(image =>
            {
                return (int)(Profiler.GetRuntimeMemorySize(image.mainTexture) / 1024);
            });

        UnityEngine.Debug.LogFormat("[DAProfiler] LogTextureMemory - {0} : {1}", text, FormatSizeString(totalMemSizeKB));
    }

    private static string FormatSizeString(int memSizeKB)
    {
        // Below 1024 KB the size prints as whole kilobytes, such as 512KB; otherwise it prints
        // megabytes with two decimals, so 1536 prints as 1.50MB.
        return (memSizeKB < 1024) ? string.Empty + memSizeKB + "KB" : (memSizeKB / 1024f).ToString("0.00") + "MB";
    }

    public static float GetCurrentTime()
    {
        return Time.realtimeSinceStartup;
    }

    [Conditional("ENABLE_PROFILER")]
    public static void LogElapsedTime(string name, float startTime)
    {
        float diffSec = Time.realtimeSinceStartup - startTime;
    }


    //-------------------------------------------------------------

    [Conditional("ENABLE_PROFILER")]
    public static void Log(string name)
    {
    }

    [Conditional("ENABLE_PROFILER")]
    public static void BeginSample(string name)
    {
    }

    [Conditional("ENABLE_PROFILER")]
    public static void EndSample()
    {
    }

    //-------------------------------------------------------------

    [Conditional("ENABLE_PROFILER")]
    public static void BeginTime(string name)
    {
        s_profilers.Push(new DATimeLog(name));
    }

    [Conditional("ENABLE_PROFILER")]
    public static void EndTime()
    {
        // Pop throws InvalidOperationException when no BeginTime is open; the count after popping
        // is the depth of the timing that just ended.
        s_profilers.Pop().End(s_logBuilder, s_profilers.Count);
    }

    [Conditional("ENABLE_PROFILER")]
    public static void LogTimes(string name)
    {
        s_logBuilder.LogAndReset(name);
    }

    //-------------------------------------------------------------

    public static uint GetCurrentMemory()
    {
        // Not conditional, so the start value is read even in builds where LogMemoryDiff is
        // compiled out.
        return Profiler.usedHeapSize;
    }

    [Conditional("ENABLE_PROFILER")]
    public static void LogMemoryDiff(string name, uint startSize)
    {
        uint usedMemory = Profiler.usedHeapSize;
        uint diffSize = usedMemory - startSize;
    }
}
