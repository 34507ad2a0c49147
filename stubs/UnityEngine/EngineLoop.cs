// Stand-in for Unity's player loop (UnityEngine): the stand-in's own EngineLoop runs frames; Time holds the frame clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime;
        internal static int s_FrameCount;
        public static float time => s_Time;
        public static float deltaTime => s_DeltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static int frameCount => s_FrameCount;
        public static float timeScale { get; set; } = 1f;
        /// <summary>Real seconds since start; with EngineLoop.FixedStep set, the simulated unscaled time instead.</summary>
        public static float realtimeSinceStartup => EngineLoop.FixedStep > 0f ? s_UnscaledTime : (float)EngineLoop.s_Clock.Elapsed.TotalSeconds;
    }

    // A built-in component the loop moves on each frame (after Update).
    internal interface IEngineTick { void Tick(); }

    /// <summary>
    /// The stand-in's own frame loop (not part of Unity's API).
    /// RunFrame(): advances Time (by the real clock, or by FixedStep seconds when FixedStep &gt; 0), runs pending Starts,
    /// Update, due Invokes, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, then pending destroys and a pending scene load.
    /// Reset(): destroys every object and clears all engine state and the clock (for tests); the scene table is kept.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Seconds per frame when &gt; 0 (tests); 0 uses the real clock.</summary>
        public static float FixedStep;

        internal static Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrameClock;
        static float s_FixedAccumulator;
        const float FixedDeltaTime = 0.02f;
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Component> s_Ticks = new List<Component>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static Action s_PendingSceneLoad;
        static bool s_InFrame;

        public static void RunFrame()
        {
            if (s_InFrame) throw new InvalidOperationException("RunFrame called from inside a frame");
            s_InFrame = true;
            try
            {
                AdvanceTime();
                RunStarts();
                RunFixedUpdates();
                foreach (var mb in s_Behaviours.ToArray())
                    if (mb.m_EnabledState && mb.m_Started && !mb.m_Destroyed) Messages.Call(mb, "Update");
                foreach (var c in s_Ticks.ToArray())
                    if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) ((IEngineTick)c).Tick();
                RunInvokes();
                StepCoroutines(false);
                foreach (var mb in s_Behaviours.ToArray())
                    if (mb.m_EnabledState && mb.m_Started && !mb.m_Destroyed) Messages.Call(mb, "LateUpdate");
                // OnGUI is sent once per frame here. Unity sends it once per GUI event, which is
                // at least a layout and a repaint pass each frame.
                foreach (var mb in s_Behaviours.ToArray())
                    if (mb.m_EnabledState && mb.m_Started && !mb.m_Destroyed) Messages.Call(mb, "OnGUI");
                GUI.EndFrame();
                StepCoroutines(true);
                RunDestroys();
                if (s_PendingSceneLoad != null) { var load = s_PendingSceneLoad; s_PendingSceneLoad = null; load(); }
            }
            finally { s_InFrame = false; }
        }

        public static void Reset()
        {
            // Objects made while others are torn down (an OnDisable reaching for a singleton) go too.
            for (int pass = 0; pass < 8 && GameObject.s_Live.Any(go => go.m_Transform.m_Parent == null && !go.m_Destroyed); pass++)
                foreach (var go in GameObject.s_Live.ToArray())
                    if (go.m_Transform.m_Parent == null && !go.m_Destroyed) DestroyNow(go);
            GameObject.s_Live.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Ticks.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            s_PendingSceneLoad = null;
            Time.s_Time = Time.s_DeltaTime = Time.s_UnscaledTime = Time.s_UnscaledDeltaTime = 0f;
            Time.s_FrameCount = 0;
            Time.timeScale = 1f;
            s_Clock = Stopwatch.StartNew();
            s_LastFrameClock = 0;
            s_FixedAccumulator = 0f;
            Application.QuitRequested = false;
            Resources.ClearCache();
            SceneManager.ResetState();
            TouchScreenKeyboard.s_Open = null;
            GUI.EndFrame();
        }

        static void AdvanceTime()
        {
            float dt;
            if (FixedStep > 0f) dt = FixedStep;
            else
            {
                double now = s_Clock.Elapsed.TotalSeconds;
                dt = Time.s_FrameCount == 0 ? 0.02f : (float)(now - s_LastFrameClock);
                s_LastFrameClock = now;
                dt = Math.Min(dt, 1f / 3f); // Unity's default maximum delta time
            }
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = dt;
            Time.s_UnscaledTime += dt;
            Time.s_DeltaTime = dt * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
        }

        // FixedUpdate as many times as whole fixed steps fit in the scaled time passed (Time.deltaTime is the fixed step meanwhile).
        static void RunFixedUpdates()
        {
            s_FixedAccumulator += Time.s_DeltaTime;
            float frameDelta = Time.s_DeltaTime;
            // Only deltaTime is swapped for the fixed step. Time.time keeps the frame's value
            // inside FixedUpdate, whereas in Unity it returns the fixed time there. No physics
            // simulation runs after each fixed step.
            Time.s_DeltaTime = FixedDeltaTime;
            while (s_FixedAccumulator >= FixedDeltaTime)
            {
                s_FixedAccumulator -= FixedDeltaTime;
                foreach (var mb in s_Behaviours.ToArray())
                    if (mb.m_EnabledState && mb.m_Started && !mb.m_Destroyed) Messages.Call(mb, "FixedUpdate");
            }
            Time.s_DeltaTime = frameDelta;
        }

        static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                var batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (var mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_EnabledState) continue;
                    mb.m_Started = true;
                    if (Messages.Call(mb, "Start") is IEnumerator routine && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(routine);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Invokes.Count == 0 || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
                foreach (var inv in mb.m_Invokes.ToArray())
                {
                    if (Time.time < inv.due || !mb.m_Invokes.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.due += inv.repeat; else mb.m_Invokes.Remove(inv);
                    Messages.Call(mb, inv.method);
                    if (mb.m_Destroyed) break;
                }
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            int frame = Time.frameCount;
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.WaitsForEndOfFrame != endOfFrame) continue;
                if (co.Ready(frame)) co.Step();
            }
            // a coroutine waiting for another one goes on in the frame that one ends, as in Unity
            for (bool again = !endOfFrame; again;)
            {
                again = false;
                foreach (var co in s_Coroutines.ToArray())
                    if (co.WaitsForCoroutine && co.Ready(frame)) { co.Step(); again = true; }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static void RunDestroys()
        {
            var due = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (var o in due) DestroyNow(o);
        }

        internal static void ScheduleDestroy(Object obj) => s_PendingDestroy.Add(obj);

        // ---- lifecycle ----
        internal static void OnComponentAdded(Component c)
        {
            if (c is IEngineTick) s_Ticks.Add(c);
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
                Refresh(mb);
            }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            mb.m_Awoken = true;
            Messages.Call(mb, "Awake");
        }

        internal static void RefreshEnabled(MonoBehaviour mb) => Refresh(mb);

        internal static void RefreshActive(GameObject go)
        {
            if (go.activeInHierarchy) go.m_WasActive = true;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var child in go.m_Transform.m_Children.ToArray()) RefreshActive(child.gameObject);
        }

        static void Refresh(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject == null) return;
            bool active = mb.m_GameObject.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                Awaken(mb);
                if (mb.m_Destroyed) return;
                active = mb.m_GameObject.activeInHierarchy;
            }
            bool want = active && mb.m_Enabled;
            if (want && !mb.m_EnabledState)
            {
                mb.m_EnabledState = true;
                if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_PendingStart.Add(mb); }
                Messages.Call(mb, "OnEnable");
            }
            else if (!want && mb.m_EnabledState)
            {
                mb.m_EnabledState = false;
                Messages.Call(mb, "OnDisable");
            }
            if (!active && mb.m_Coroutines.Count > 0) mb.StopAllCoroutines();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                if (obj is ScriptableObject) Messages.Call(obj, "OnDestroy");
                obj.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            foreach (var child in go.m_Transform.m_Children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (var c in go.m_Components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            go.m_Transform.m_Destroyed = true;
            go.m_Destroyed = true;
            GameObject.s_Live.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_EnabledState) { mb.m_EnabledState = false; Messages.Call(mb, "OnDisable"); }
                mb.StopAllCoroutines();
                mb.m_Invokes.Clear();
                if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
            s_Ticks.Remove(c);
            c.m_GameObject?.m_Components.Remove(c);
        }

        internal static IEnumerable<MonoBehaviour> LiveBehaviours() => s_Behaviours.Where(b => !b.m_Destroyed).ToArray();
    }
}
