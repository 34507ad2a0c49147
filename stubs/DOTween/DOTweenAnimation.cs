// Stand-in for DOTween Pro's DOTweenAnimation component: builds one tween from its settings (move,
// local move or scale of its transform to endValueV3) and plays, rewinds, restarts or completes it.
// This is a stand-in, not the real library.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    /// <summary>
    /// Each DOTweenAnimation builds its tween in Awake and rebuilds it when a killed tween must
    /// play again; the DO methods pass to that tween, and the ById and RewindAndPlayNext ones reach
    /// the object's other DOTweenAnimation components.
    /// </summary>
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Scale
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public bool autoPlay = true;
        public bool autoKill = true;
        public Vector3 endValueV3;
        public UnityEvent onComplete;

        public Tween tween;

        private void Awake()
        {
            CreateTween();
        }

        private void OnDestroy()
        {
            if (tween != null)
            {
                tween.Kill();
                tween = null;
            }
        }

        /// <summary>Builds the tween anew from the current settings, killing the one before it.</summary>
        public void CreateTween()
        {
            if (tween != null)
            {
                tween.Kill();
            }
            tween = new Tween();
            tween.duration = duration;
            tween.delay = delay;
            tween.loops = loops;
            tween.autoKill = autoKill;
            tween.apply = MakeSetter();
            if (onComplete != null)
            {
                tween.onComplete = onComplete.Invoke;
            }
            if (autoPlay)
            {
                tween.Play();
            }
        }

        private System.Action<float> MakeSetter()
        {
            Transform target = transform;
            Vector3 end = endValueV3;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                {
                    Vector3 start = target.position;
                    return t => target.position = Vector3.Lerp(start, end, t);
                }
                case DOTweenAnimationType.LocalMove:
                {
                    Vector3 start = target.localPosition;
                    return t => target.localPosition = Vector3.Lerp(start, end, t);
                }
                case DOTweenAnimationType.Scale:
                {
                    Vector3 start = target.localScale;
                    return t => target.localScale = Vector3.Lerp(start, end, t);
                }
                default:
                    return null;
            }
        }

        /// <summary>A tween killed after it ended is built again so that it can be played once more.</summary>
        private Tween LiveTween()
        {
            if (tween != null && tween.isKilled)
            {
                bool wasAutoPlay = autoPlay;
                autoPlay = false;
                CreateTween();
                autoPlay = wasAutoPlay;
            }
            return tween;
        }

        public void DOPlay()
        {
            if (LiveTween() != null)
            {
                tween.Play();
            }
        }

        public void DOPause()
        {
            if (tween != null)
            {
                tween.Pause();
            }
        }

        public void DORewind()
        {
            if (tween != null)
            {
                tween.Rewind();
            }
        }

        /// <summary>
        /// fromHere is ignored in this stub, unlike DOTween Pro, where true rebuilds the tween from
        /// the transform's current values.
        /// </summary>
        public void DORestart(bool fromHere = false)
        {
            if (LiveTween() != null)
            {
                tween.Restart(true);
            }
        }

        public void DOComplete()
        {
            if (tween != null)
            {
                tween.Complete();
            }
        }

        public void DOPlayById(string id)
        {
            foreach (DOTweenAnimation anim in GetComponents<DOTweenAnimation>())
            {
                if (anim.id == id)
                {
                    anim.DOPlay();
                }
            }
        }

        public void DORestartById(string id)
        {
            foreach (DOTweenAnimation anim in GetComponents<DOTweenAnimation>())
            {
                if (anim.id == id)
                {
                    anim.DORestart();
                }
            }
        }

        /// <summary>Rewinds the tweens of the object's animations and, its count of those played starting over, plays the first of them.</summary>
        public void DORewindAndPlayNext()
        {
            DOTweenAnimation[] anims = GetComponents<DOTweenAnimation>();
            foreach (DOTweenAnimation anim in anims)
            {
                anim.DORewind();
            }
            // This stub always plays the first animation, unlike DOTween Pro, which plays the next
            // one in turn on each call.
            anims[0].DOPlay();
        }
    }
}
