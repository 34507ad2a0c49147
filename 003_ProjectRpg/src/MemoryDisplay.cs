/*
 * Shows the Mono used size and heap size in megabytes, refreshed every UpdateInterval seconds.
 * Start deactivates the object at once, and Update writes only when a Text reference is present.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[RequireComponent(typeof(Outline))]
public class MemoryDisplay : MonoBehaviour
{
    private const float Divisor = 1048576f;     // MB by Byte

    public float UpdateInterval = 1.0f;
    private Text m_memoryText;

    private float m_timeleft;

    long GetMonoUsedSize()
    {
        return Profiler.GetMonoUsedSize();
    }

    long GetMonoHeapSize()
    {
        return Profiler.GetMonoHeapSize();
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (m_memoryText == null)
            return;

        m_timeleft -= Time.deltaTime;

        // m_timeleft starts at 0, so the first Update that passes the text check writes at once; a
        // used size of 52428800 bytes prints as 50.00.
        if (m_timeleft <= 0.0)
        {
            // 수치는 byte임 mb로 변경, monousedsize가 heapsize보다 크지는 않음
            float usedMono = GetMonoUsedSize() / Divisor;
            float heapsize = GetMonoHeapSize() / Divisor;

            m_memoryText.text = string.Format("({0:N2}/{1:N2})mb", usedMono, heapsize);
            m_timeleft = UpdateInterval;
        }
    }
}
