/*
 * Places a pooled placeholder object where a battle label should appear and, when a
 * DOTweenAnimation is attached, animates it using settings chosen by label kind. A caller passes a
 * world position and a BattleLabelEnum. GetTweenInfo maps the kind to one inspector-configured
 * DummyTweenInfo, whose StartOffsetPos shifts the start position, and PlayTween copies its EndPos
 * and Duration onto the animation before building the tween. DestroyDummy hands the object back to
 * the etc pool under PrefabName, so the same instance can serve later Play calls.
 */
using DG.Tweening;
using UnityEngine;

namespace ProjectRpg
{
    /// <summary> 전투 중에 창에 표시되는 라벨들의 시작 위치 조정 스크립트 </summary>
    public class BattleLabelDummy : MonoBehaviour
    {
        /// <summary>
        /// Key under which DestroyDummy returns this object to the etc pool.
        /// </summary>
        public const string PrefabName = "BattleLabelDummy";

        /// <summary>
        /// Looked up again on every Play rather than cached once.
        /// </summary>
        private DOTweenAnimation m_doTweenAnimation;

        /// <summary>
        /// One entry per BattleLabelEnum value; GetTweenInfo maps each enum case to exactly one of
        /// these eight fields.
        /// </summary>
        [SerializeField] private DummyTweenInfo m_damageTweenInfo;
        [SerializeField] private DummyTweenInfo m_recoveryTweenInfo;
        [SerializeField] private DummyTweenInfo m_battleEventTweenInfo;
        [SerializeField] private DummyTweenInfo m_missTweenInfo;
        [SerializeField] private DummyTweenInfo m_criticalTweenInfo;
        [SerializeField] private DummyTweenInfo m_fatalBlowTweenInfo;
        [SerializeField] private DummyTweenInfo m_buffEffectTweenInfo;
        [SerializeField] private DummyTweenInfo m_dropTweenInfo;

        public enum BattleLabelEnum
        {
            Damage,
            Recovery,
            BattleEvent,
            BattleEventMiss,
            BattleEventCritical,
            BattleEventFatalBlow,
            BuffEffect,
            Drop,
        }

        /// <summary>
        /// Serializable so the inspector can edit each kind's start offset, tween end value and
        /// tween duration.
        /// </summary>
        [System.Serializable]
        public class DummyTweenInfo
        {
            [SerializeField]
            public Vector3 StartOffsetPos;
            [SerializeField]
            public Vector3 EndPos;
            [SerializeField]
            public float Duration;
        }

        /// <summary> 오브젝트를 원하는 종류로 변경 </summary>
        public void Play(Vector3 startPos, BattleLabelEnum labelEnum)
        {
            // Stays zero when the kind has no settings, so the object sits exactly at startPos.
            Vector3 offsetPos = Vector3.zero;
            DummyTweenInfo tweenInfo = GetTweenInfo(labelEnum);
            if(tweenInfo != null)
            {
                offsetPos = tweenInfo.StartOffsetPos;
            }

            // Example: startPos (1, 2, 0) with StartOffsetPos (0, 0.5, 0) puts the object at (1,
            // 2.5, 0).
            transform.position = startPos + offsetPos;
            m_doTweenAnimation = GetComponent<DOTweenAnimation>();
            if (m_doTweenAnimation != null)
            {
                PlayTween(tweenInfo);
            }
        }

        /// <summary> 풀에 반납하기 </summary>
        public void DestroyDummy()
        {
            ResourceManager.ReturnToEtcPool(PrefabName, gameObject);
        }

        private void PlayTween(DummyTweenInfo tweenInfo)
        {
            // The values are written before CreateTween so the tween is built with this kind's end
            // value and duration.
            m_doTweenAnimation.endValueV3 = tweenInfo.EndPos;
            m_doTweenAnimation.duration = tweenInfo.Duration;
            // autoPlay starts the tween as soon as it is created, autoKill disposes it after it
            // completes, and loops 0 plays it once.
            m_doTweenAnimation.autoPlay = true;
            m_doTweenAnimation.autoKill = true;
            m_doTweenAnimation.loops = 0;
            m_doTweenAnimation.CreateTween();
        }

        private DummyTweenInfo GetTweenInfo(BattleLabelEnum type)
        {
            switch(type)
            {
                case BattleLabelEnum.Damage:
                    return m_damageTweenInfo;
                case BattleLabelEnum.Recovery:
                    return m_recoveryTweenInfo;
                case BattleLabelEnum.BattleEvent:
                    return m_battleEventTweenInfo;
                case BattleLabelEnum.BattleEventMiss:
                    return m_missTweenInfo;
                case BattleLabelEnum.BattleEventCritical:
                    return m_criticalTweenInfo;
                case BattleLabelEnum.BattleEventFatalBlow:
                    return m_fatalBlowTweenInfo;
                case BattleLabelEnum.BuffEffect:
                    return m_buffEffectTweenInfo;
                case BattleLabelEnum.Drop:
                    return m_dropTweenInfo;
            }

            // Reached only for a value outside the listed cases; Play then keeps a zero offset.
            return null;
        }
    }
}
