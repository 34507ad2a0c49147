// Stand-in for DOTween's DG.Tweening.Core.DOTweenComponent: the hidden object that steps every
// playing tween once a frame. This is a stand-in, not the real library.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent s_instance;
        private static readonly List<Tween> s_tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (s_instance == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_instance = go.AddComponent<DOTweenComponent>();
            }
            if (!s_tweens.Contains(tween))
            {
                s_tweens.Add(tween);
            }
        }

        internal static void Remove(Tween tween)
        {
            s_tweens.Remove(tween);
        }

        private void Update()
        {
            // Every tween steps here in Update on Time.deltaTime; real DOTween also steps tweens
            // in LateUpdate or FixedUpdate, or on unscaled time.
            float dt = Time.deltaTime;
            foreach (Tween tween in s_tweens.ToArray())
            {
                tween.Step(dt);
                if (tween.isKilled || tween.isComplete)
                {
                    s_tweens.Remove(tween);
                }
            }
        }
    }

    public enum VisualManagerPreset
    {
        Custom,
        PoolingSystem
    }

    public enum OnEnableBehaviour
    {
        None,
        RestartFromSpawnPoint
    }

    public enum OnDisableBehaviour
    {
        None,
        Rewind
    }
}
