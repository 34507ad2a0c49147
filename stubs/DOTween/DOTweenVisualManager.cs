// Stand-in for DOTween Pro's DOTweenVisualManager: restarts the DOTweenAnimation beside it when the
// object is enabled and rewinds it when disabled, as its behaviours say. This is a stand-in, not
// the real library.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenVisualManager : MonoBehaviour
    {
        public VisualManagerPreset preset = VisualManagerPreset.Custom;
        public OnEnableBehaviour onEnableBehaviour = OnEnableBehaviour.None;
        public OnDisableBehaviour onDisableBehaviour = OnDisableBehaviour.None;

        private bool m_requiresRestart;

        private void OnEnable()
        {
            if (onEnableBehaviour == OnEnableBehaviour.RestartFromSpawnPoint)
            {
                m_requiresRestart = true;
            }
        }

        private void Update()
        {
            if (!m_requiresRestart)
            {
                return;
            }
            m_requiresRestart = false;
            DOTweenAnimation anim = GetComponent<DOTweenAnimation>();
            if (anim != null)
            {
                anim.DORestart(true);
            }
        }

        private void OnDisable()
        {
            m_requiresRestart = false;
            if (onDisableBehaviour == OnDisableBehaviour.Rewind)
            {
                DOTweenAnimation anim = GetComponent<DOTweenAnimation>();
                if (anim != null)
                {
                    anim.DORewind();
                }
            }
        }
    }
}
