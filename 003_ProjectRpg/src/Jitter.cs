/*
 * Produces a smoothly wandering offset. Four points in a ring are interpolated with a Catmull-Rom
 * spline, and each time the parameter passes 1 the oldest point is replaced with a new one from
 * the supplied generator. Initialize must run before Update, since Update calls the generator that
 * Initialize stores.
 */
using UnityEngine;

public class Jitter
{
    public delegate Vector3 RandomVector();

    private const int MaxIndex = 4;
    
    public float Radius;
    public float Speed;

    Vector3 m_value = Vector3.zero;

    /// <summary>
    /// Ring buffer: m_targetIndex is the point before the current segment, and the segment runs
    /// from index+1 to index+2.
    /// </summary>
    readonly Vector3[] m_targetPoints = new Vector3[4];

    float m_f = 0.0f;
    int m_targetIndex = 0;
    RandomVector m_randomVector = null;

    /// <summary>
    /// At t=0 the polynomial reduces to start, and at t=1 its coefficients sum to end, so
    /// consecutive segments join without a jump.
    /// </summary>
    private static float CatmulRom(float previous, float start, float end, float next, float t)
    {
        var a = -0.5f * previous + 1.5f * start + -1.5f * end + 0.5f * next;
        var b = previous + -2.5f * start + 2.0f * end + -0.5f * next;
        var c = -0.5f * previous + 0.5f * end;
        var d = start;
        return ((a * t + b) * t + c) * t + d;
    }

    public Vector3 Value
    {
        get
        {
            m_value.x = CatmulRom(
                    m_targetPoints[m_targetIndex % MaxIndex].x,
                    m_targetPoints[(m_targetIndex + 1) % MaxIndex].x,
                    m_targetPoints[(m_targetIndex + 2) % MaxIndex].x,
                    m_targetPoints[(m_targetIndex + 3) % MaxIndex].x,
                    m_f);

            m_value.y = CatmulRom(
                    m_targetPoints[m_targetIndex % MaxIndex].y,
                    m_targetPoints[(m_targetIndex + 1) % MaxIndex].y,
                    m_targetPoints[(m_targetIndex + 2) % MaxIndex].y,
                    m_targetPoints[(m_targetIndex + 3) % MaxIndex].y,
                    m_f);

            m_value.z = CatmulRom(
                    m_targetPoints[m_targetIndex % MaxIndex].z,
                    m_targetPoints[(m_targetIndex + 1) % MaxIndex].z,
                    m_targetPoints[(m_targetIndex + 2) % MaxIndex].z,
                    m_targetPoints[(m_targetIndex + 3) % MaxIndex].z,
                    m_f);

            return m_value;
        }
    }

    public void Initialize(float speed, RandomVector randomVector)
    {
        m_randomVector = randomVector;

        this.Speed = speed;
        m_f = 0;

        m_targetPoints[0] = m_randomVector();
        // Point 1 is the start of the first segment, so Value begins at zero.
        m_targetPoints[1] = Vector3.zero;
        m_targetPoints[2] = m_randomVector();
        m_targetPoints[3] = m_randomVector();
    }

    public void Update()
    {
        m_f += Time.deltaTime * Speed;

        // Any amount above 1 is dropped. With Speed 2, each segment lasts about half a second.
        if (1.0f < m_f)
        {
            m_targetPoints[m_targetIndex] = m_randomVector();
            m_targetIndex = (m_targetIndex + 1) % MaxIndex;
            m_f = 0;
        }
    }
}
