// Stand-in for Unity's platform services (UnityEngine, UnityEngine.Profiling, UnityEngine.Assertions): Random, SystemInfo,
// QualitySettings, Profiler, Android Java bridge (reaches the stand-in class named as the Java class; none: calls answer defaults). Plain values, no device behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();
        public static float value => (float)s_Random.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
        public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
        public static Vector3 insideUnitSphere
        {
            get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed values here, not read from the device, except the identifier, which is the machine
        /// name.
        /// </summary>
        public static string deviceModel => "PC";
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static int systemMemorySize => 4096;
        public static bool supportsImageEffects => true;
        public static bool supportsRenderTextures => true;
        /// <summary>
        /// Always true here, unlike Unity, which checks whether the graphics device supports the
        /// format.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public static class QualitySettings
    {
        static int s_Level = 1;
        public static string[] names => new[] { "Low", "High" };
        public static int GetQualityLevel() => s_Level;
        /// <summary>
        /// Only stores the index in this stub; Unity also applies that level's quality settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class Handheld
    {
        /// <summary>
        /// Empty here; Unity vibrates the device on handheld platforms.
        /// </summary>
        public static void Vibrate() { }
    }

    // The Java side is the stand-in .NET class named as the Java class (e.g. com.unity3d.player.UnityPlayer), reached by
    // reflection; a Java class with no stand-in answers defaults.
    public class AndroidJavaObject : IDisposable
    {
        readonly Type m_Type;
        readonly object m_Instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
            m_Type = FindJavaType(className);
            if (m_Type != null && !(this is AndroidJavaClass) && !(m_Type.IsAbstract && m_Type.IsSealed))
                m_Instance = Activator.CreateInstance(m_Type, args);
        }

        AndroidJavaObject(object instance)
        {
            m_Instance = instance;
            m_Type = instance.GetType();
            ClassName = m_Type.FullName;
        }

        internal string ClassName { get; }
        public void Call(string methodName, params object[] args) => Invoke(m_Instance, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(m_Instance, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(null, methodName, args));
        public T Get<T>(string fieldName) => Wrap<T>(GetMember(m_Instance, fieldName));
        public void Set<T>(string fieldName, T val) => SetMember(m_Instance, fieldName, val);
        public T GetStatic<T>(string fieldName) => Wrap<T>(GetMember(null, fieldName));
        public void SetStatic<T>(string fieldName, T val) => SetMember(null, fieldName, val);
        public void Dispose() { }

        const System.Reflection.BindingFlags Public = System.Reflection.BindingFlags.Public;

        static Type FindJavaType(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(className, false);
                if (t != null) return t;
            }
            return null;
        }

        static System.Reflection.BindingFlags Flags(object target) => Public | (target == null ? System.Reflection.BindingFlags.Static : System.Reflection.BindingFlags.Instance);

        object Invoke(object target, string methodName, object[] args)
        {
            if (m_Type == null) return null;
            args = args ?? new object[0];
            // A method is matched by name and argument count only, and no match gives null, unlike
            // Unity, which matches argument types and throws AndroidJavaException.
            foreach (var m in m_Type.GetMethods(Flags(target)))
            {
                if (m.Name != methodName || m.GetParameters().Length != args.Length) continue;
                return m.Invoke(target, args);
            }
            return null;
        }

        object GetMember(object target, string name)
        {
            if (m_Type == null) return null;
            var f = m_Type.GetField(name, Flags(target));
            if (f != null) return f.GetValue(target);
            var p = m_Type.GetProperty(name, Flags(target));
            return p?.GetValue(target);
        }

        void SetMember(object target, string name, object value)
        {
            if (m_Type == null) return;
            var f = m_Type.GetField(name, Flags(target));
            if (f != null) { f.SetValue(target, value); return; }
            m_Type.GetProperty(name, Flags(target))?.SetValue(target, value);
        }

        static T Wrap<T>(object value)
        {
            if (value == null) return default(T);
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) && !(value is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static uint usedHeapSize => (uint)GC.GetTotalMemory(false);
        public static long GetMonoUsedSize() => GC.GetTotalMemory(false);
        public static long GetMonoHeapSize() => GC.GetGCMemoryInfo().HeapSizeBytes;
        /// <summary>
        /// Only textures are measured, as 4 bytes per pixel; every other object gives 0, unlike
        /// Unity, which reports each object's native memory.
        /// </summary>
        public static long GetRuntimeMemorySize(Object o) => o is Texture t ? (long)t.width * t.height * 4 : 0;
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Empty here, unlike Unity's Assert with IsTrue, AreEqual and the like.
    /// </summary>
    public static class Assert
    {
    }
}

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    // Walks straight to its destination at its speed, moved each frame by the engine loop.
    public class NavMeshAgent : Behaviour, IEngineTick
    {
        Vector3 m_Destination;
        bool m_HasPath;
        float m_LastMove = -1f;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool autoBraking { get; set; } = true;
        public bool isStopped { get; set; }
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 destination { get => m_Destination; set => SetDestination(value); }
        public Vector3 velocity { get; set; }
        public float remainingDistance { get { Advance(); return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }
        // The path is found at once when the destination is set, so it is never pending.
        public bool pathPending => false;
        public bool SetDestination(Vector3 target) { Advance(); m_Destination = target; m_HasPath = true; isStopped = false; return true; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_HasPath = false; m_LastMove = Time.time; return true; }

        // Moves by the time passed since the last look.
        void Advance()
        {
            float now = Time.time;
            float dt = m_LastMove < 0f ? 0f : now - m_LastMove;
            m_LastMove = now;
            if (!m_HasPath || isStopped || !enabled || dt <= 0f || !updatePosition) return;
            Vector3 pos = transform.position;
            Vector3 next = Vector3.MoveTowards(pos, m_Destination, speed * dt);
            // Rotation snaps to the move direction and full speed is reached at once: angularSpeed
            // and acceleration go unused here, unlike Unity.
            if (updateRotation && (next - pos).sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(next - pos);
            transform.position = next;
            velocity = (next - pos) / dt;
            if (Vector3.Distance(next, m_Destination) <= Mathf.Max(stoppingDistance, 1e-4f)) velocity = Vector3.zero;
        }

        void IEngineTick.Tick() => Advance();
    }
}
