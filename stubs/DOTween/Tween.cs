// Stand-in for DOTween (DG.Tweening): a tween that runs over the frames on Time.deltaTime, reaches
// its end value and then calls its OnComplete callback. This is a stand-in, not the real library.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal Action<float> apply;

        internal bool isPlaying;
        internal bool isComplete;
        internal bool isKilled;
        private float elapsed;
        private float delayElapsed;
        private int completedLoops;

        internal void Play()
        {
            if (isKilled || isComplete)
            {
                return;
            }
            isPlaying = true;
            DOTweenComponent.Add(this);
        }

        internal void Pause()
        {
            isPlaying = false;
        }

        internal void Rewind()
        {
            if (isKilled)
            {
                return;
            }
            Reset(true);
            isPlaying = false;
        }

        internal void Restart(bool includeDelay)
        {
            if (isKilled)
            {
                return;
            }
            Reset(includeDelay);
            Play();
        }

        internal void Complete()
        {
            if (isKilled || isComplete)
            {
                return;
            }
            Apply(1f);
            isPlaying = false;
            isComplete = true;
            if (onComplete != null)
            {
                onComplete();
            }
            if (autoKill)
            {
                Kill();
            }
        }

        internal void Kill()
        {
            isKilled = true;
            isPlaying = false;
            DOTweenComponent.Remove(this);
        }

        /// <summary>Advances the tween by dt seconds; a duration of zero ends on the first step.</summary>
        internal void Step(float dt)
        {
            if (!isPlaying || isKilled)
            {
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            elapsed += dt;
            bool infinite = loops == -1;
            while (elapsed >= duration)
            {
                if (!infinite && completedLoops + 1 >= loops)
                {
                    Complete();
                    return;
                }
                completedLoops++;
                if (duration <= 0f)
                {
                    elapsed = 0f;
                    break;
                }
                // Each loop here starts again from the start value; real DOTween can also loop as
                // Yoyo or Incremental, as SetLoops sets.
                elapsed -= duration;
            }
            Apply(duration <= 0f ? 1f : elapsed / duration);
        }

        private void Reset(bool includeDelay)
        {
            elapsed = 0f;
            completedLoops = 0;
            delayElapsed = includeDelay ? 0f : delay;
            isComplete = false;
            Apply(0f);
        }

        private void Apply(float t)
        {
            if (apply != null)
            {
                apply(t);
            }
        }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t)
        {
            return t.isPlaying && !t.isKilled;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            t.Restart(includeDelay);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.Pause();
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Sets the callback run when the tween ends; a later call replaces an earlier one.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
