/*
 * Drives a pooled particle effect through its pool lifecycle. Taking it from the pool runs
 * Initialize, which gathers the child particle systems, applies the sorting layer and prepares the
 * optional auto-destruct, fade-out and max-particle helpers that Update then ticks each frame.
 * Callers place it with SetTransformInfo, and LateUpdate keeps it attached to a lead transform
 * while follow state is set. SetDeactivate ends it either at once or after a delay with an alpha
 * fade. Deactivate clears the follow state and particles before reporting the object back to
 * SfxFactory.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ProjectRpg
{
    public class SfxComponent : PoolObjectComponent
    {
        /// <summary>
        /// Helper objects are created lazily and kept across pool reuse; a null reference means the
        /// feature is off, and every call site checks for null.
        /// </summary>
        private SfxAutoDestruct m_autoDestruct;
        private SfxChangeAlpha m_changeAlpha;
        private SfxChangeMaxParticles m_changeMaxParticles;

        [SerializeField]
        private ParticleSystem m_particleSystem;

        [Header("AutoDestruct (SetupLifeTime == 0 : Particle Duration + Delay + Lifetime)")]
        [SerializeField]
        private bool m_isAutoDestruct = false;
        [SerializeField]
        private float m_setupLifeTime = 0f;

        [Header("Deactivate")]
        [SerializeField]
        private bool m_isFadeOutAlpha = false;
        [SerializeField]
        private float m_deactivateDelayTime = 0f;

        [Header("Renderer")]
        [SerializeField]
        private bool m_isIgnoreRotation = false;
        [SerializeField]
        private bool m_isIgnoreMirroring = false;
        [SerializeField]
        public bool UseRendererSortingLayer = false;
        /// <summary>
        /// Applied to the child renderers only while UseRendererSortingLayer is true;
        /// SetRenderLayer and the Enable/Disable methods rewrite both fields together.
        /// </summary>
        [HideInInspector]
        public string RendererSortingLayerName = "Default";
        
        /// <summary>
        /// Scale handed to the ParticleScaling helpers: InitParticleScalings resets it to one, and
        /// SetTransformInfo then overwrites it from the invoker.
        /// </summary>
        [NonSerialized]
        public Vector3 LocalScale;

        #region 상속자 설정
        /// <summary>
        /// Follow state set by SetTransformInfo and cleared by Deactivate; CommonLateUpdate moves
        /// the effect only while m_isFollow is true and both transforms are non-null.
        /// </summary>
        private Transform m_invokerTransform = null;
        private bool m_isFollow = false;
        private Vector3 m_followOffset;
        private bool m_isOnGround = false;
        private bool m_isTurn = false;
        private Transform m_leadTransform = null;
        #endregion

        #region public
        public string SfxID { get; set; }

        public ParticleSystem[] ParticleSystems { get; private set; }
        public bool IsLoopParticle { get; private set; }

        public bool IsDeactivating { get; private set; }

        /// <summary>
        /// A positive m_setupLifeTime wins. Otherwise the span comes from the root particle system:
        /// for example, duration 2 + start delay 0.5 + start lifetime 1 gives 3.5 seconds. With no
        /// root particle system it is 0.
        /// </summary>
        public float LifeTime
        {
            get
            {
                if (m_particleSystem == null)
                {
                    return 0f;
                }

                if (m_setupLifeTime > 0f)
                {
                    return m_setupLifeTime;
                }

                return (m_particleSystem.duration + m_particleSystem.startDelay + m_particleSystem.startLifetime);
            }
        }
        #endregion

        #region 초기화
        /// <summary>
        /// Runs on each take from the pool, so the child list and loop flag are rebuilt every time.
        /// ParticleSystems must be filled before InitParticleScalings and any later sorting-layer
        /// change, because both iterate it.
        /// </summary>
        private void Initialize()
        {
            ParticleSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            IsLoopParticle = RecursiveCheckupParticleLoop(this.transform);

            for (int i = 0; i < ParticleSystems.Length; ++i)
            {
                // The sorting layer is applied only when it is enabled and named; otherwise
                // renderers keep whatever layer they already have.
                if (UseRendererSortingLayer == false ||
                    string.IsNullOrEmpty(RendererSortingLayerName))
                {
                    continue;
                }
                Renderer rend = ParticleSystems[i].GetComponent<Renderer>();
                if (rend != null)
                {
                    rend.sortingLayerName = RendererSortingLayerName;
                }
            }

            InitAutoDestruct();
            InitChangeAlpha();
            InitParticleScalings();
        }

        /// <summary>
        /// Lets editor tooling set up ParticleScaling without running the full pool initialization.
        /// </summary>
        public void InitParticleScalingsForEditor()
        {
            ParticleSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            InitParticleScalings();
        }

        private void InitParticleScalings()
        {
            LocalScale = Vector3.one;
            
            foreach (var ps in ParticleSystems)
            {
                // Particles simulated in world space are skipped and get no ParticleScaling
                // helper; only local-space systems are tied to this component's LocalScale.
                if (ps.simulationSpace == ParticleSystemSimulationSpace.World)
                {
                    continue;
                }
                
                var ps_scale = ps.gameObject.GetComponent<ParticleScaling>();
                if (ps_scale == null)
                {
                    // Existing helpers are reused, so repeated initialization does not stack extra
                    // components.
                    ps_scale = ps.gameObject.AddComponent<ParticleScaling>();
                }
                ps_scale.SetTransform(this);
            }
        }

        /// <summary>
        /// Passing true creates the helper if needed and turns on time-scale limiting. Passing
        /// false restores the original rate first and then drops the helper, so a later true starts
        /// from a fresh helper.
        /// </summary>
        public void LimitMaxParticlesByTimeScale(bool value = true)
        {
            if (value)
            {
                if (m_changeMaxParticles == null)
                {
                    m_changeMaxParticles = new SfxChangeMaxParticles(this);
                }

                m_changeMaxParticles.AutoLimitByTimeScale = true;
            }
            else
            {
                if (m_changeMaxParticles != null)
                {
                    m_changeMaxParticles.ResetRate();
                }

                m_changeMaxParticles = null;
            }
        }

        public bool IsLimitMaxParticlesByTimeScale()
        {
            // Reports true only while limiting is on and the helper has actually moved the value
            // away from its original.
            return (null != m_changeMaxParticles &&
                     m_changeMaxParticles.AutoLimitByTimeScale &&
                    !m_changeMaxParticles.IsOriginalValue);
        }

        private void InitChangeAlpha()
        {
            if (m_isFadeOutAlpha)
            {
                if (m_changeAlpha == null)
                {
                    m_changeAlpha = new SfxChangeAlpha(this);
                }
            }
            else
            {
                m_changeAlpha = null;
            }
        }

        /// <summary>
        /// The helper is built once and keeps the LifeTime captured at that moment. Turning the
        /// flag off discards it, and turning it back on builds a new one with the current LifeTime.
        /// </summary>
        private void InitAutoDestruct()
        {
            if (m_isAutoDestruct)
            {
                if (m_autoDestruct == null)
                {
                    m_autoDestruct = new SfxAutoDestruct(this)
                    {
                        LifeTime = LifeTime,
                    };
                }
            }
            else
            {
                m_autoDestruct = null;
            }
        }
        #endregion

        #region 활성화/비활성화
        /// <summary>
        /// Restarts each existing helper, then clears any IsDeactivating left over from a delayed
        /// deactivation.
        /// </summary>
        public void SetActivate()
        {
            Restart();
            IsDeactivating = false;
        }

        /// <summary>
        /// invokerTransform is dereferenced for its scale, so it must not be null even when
        /// following is off.
        /// </summary>
        public void SetTransformInfo(Transform invokerTransform,  // 발사체 시전자
                                     Transform leadTransform,     //이펙트를 따라가 줄 타겟
                                     bool isFollow,               //타겟을 따라 갈 것인가
                                     bool isOnGround,             //땅에 위치하는가
                                     bool isTurn,                 
                                     Vector3 followOffset)
        {
            m_invokerTransform = invokerTransform;
            m_leadTransform = leadTransform;
            m_isFollow = isFollow;
            m_isOnGround = isOnGround;
            m_isTurn = isTurn;
            m_followOffset = followOffset;

            LocalScale = invokerTransform.localScale;
            // Mirroring is dropped by taking absolute values; for example, an invoker scale of
            // (-1, 1, 1) becomes (1, 1, 1).
            if (m_isIgnoreMirroring)
            {
                LocalScale.x = Mathf.Abs(LocalScale.x);
                LocalScale.y = Mathf.Abs(LocalScale.y);
                LocalScale.z = Mathf.Abs(LocalScale.z);
            }
            if (m_isIgnoreRotation)
            {
                this.transform.rotation = Quaternion.identity;
            }
            // Running the follow step now snaps the effect to its target on the same frame instead
            // of waiting for LateUpdate.
            CommonLateUpdate();
        }

        //return true : 비활성화 완료
        //return false : 비활성화 예약 상태
        public bool SetDeactivate(bool isImmediate = false)
        {
            // A delayed deactivation needs both a non-immediate call and a positive delay;
            // OnValidate gives fade-out effects a 0.5 second default so they take this path.
            if (isImmediate == false &&
                m_deactivateDelayTime > 0f)
            {
                IsDeactivating = true;
                // The fade runs over the same delay as the scheduled Deactivate, so alpha reaches
                // 0 when the effect is returned.
                this.StartCoroutine(CoroutineUtil.DelayStart(m_deactivateDelayTime, OnCallbackDelayDeactivate));

                if (m_changeAlpha != null)
                {
                    m_changeAlpha.FadeTo(0f, m_deactivateDelayTime);
                }
                return false;
            }
            else
            {
                Deactivate();
                return true;
            }
        }

        /// <summary>
        /// Clearing the follow state first stops CommonLateUpdate from moving an object that is
        /// going back to the pool. IsDeactivating is reset before the factory callback.
        /// </summary>
        private void Deactivate()
        {
            m_invokerTransform = null;
            m_leadTransform = null;
            m_isFollow = false;
            m_isOnGround = false;

            if (m_particleSystem != null)
            {
                // Clearing with children removes particles still alive, so none show when the
                // object is reused.
                m_particleSystem.Clear(withChildren: true);
            }
            if (m_changeAlpha != null)
            {
                m_changeAlpha.Stop();
            }
            if (m_autoDestruct != null)
            {
                m_autoDestruct.Deactivate();
            }

            IsDeactivating = false;
            SfxFactory.OnCollbackDeactivatedSfx(this.gameObject);
        }

        private void Restart()
        {
            if(m_changeAlpha != null)
            {
                m_changeAlpha.Restart();
            }
            if (m_changeMaxParticles != null)
            {
                m_changeMaxParticles.Restart();
            }
            if (m_autoDestruct != null)
            {
                m_autoDestruct.Restart();
            }
        }

        #endregion

        #region Delay-Deactivate
        private void OnCallbackDelayDeactivate()
        {
            Deactivate();
        }
        #endregion

        #region 유틸성 함수
        /// <summary>
        /// Depth-first search: enumerating a Transform yields its direct children, and Any stops at
        /// the first looping system found. The result is true if any system in the hierarchy loops.
        /// </summary>
        private static bool RecursiveCheckupParticleLoop(Transform tm)
        {
            var ps = tm.GetComponent<ParticleSystem>();

            if (ps != null &&
                ps.loop)
            {
                return true;
            }
            return tm.Cast<Transform>().Any(RecursiveCheckupParticleLoop);
        }

        /// <summary>
        /// Does nothing when the layer is unchanged. Otherwise it sets the layer on the whole
        /// hierarchy; for layer 5 it moves renderers to the UIParticles sorting layer, and for any
        /// other layer back to Default.
        /// </summary>
        public void SetRenderLayer(int layer)
        {
            if (this.gameObject.layer != layer)
            {
                GameLayerUtil.SetLayerRecursively(this.gameObject, layer);

                if (layer == 5)
                {
                    EnableRendererSortingLayer("UIParticles");
                }
                else
                {
                    DisableRendererSortingLayer();
                }
            }
        }

        /// <summary>
        /// On failure it logs an error and leaves the current sorting layer untouched.
        /// </summary>
        public void EnableRendererSortingLayer(string sortingLayerName)
        {
            if (RendererSortingLayer.Layers.Contains(sortingLayerName) == false ||
                string.IsNullOrEmpty(RendererSortingLayerName))
            {
                DalnoTix.LogError("failed enable renderer sorting layer : " + sortingLayerName, true);
                return;
            }

            this.UseRendererSortingLayer = true;
            SetRendererSortingLayer(sortingLayerName);
        }

        public void DisableRendererSortingLayer()
        {
            this.UseRendererSortingLayer = false;
            SetRendererSortingLayer("Default");
        }

        /// <summary>
        /// Iterates ParticleSystems, so Initialize or InitParticleScalingsForEditor must have run
        /// first.
        /// </summary>
        private void SetRendererSortingLayer(string sortingLayerName)
        {
            RendererSortingLayerName = sortingLayerName;

            for (int i = 0; i < ParticleSystems.Length; ++i)
            {
                Renderer rend = ParticleSystems[i].GetComponent<Renderer>();
                if (rend != null)
                {
                    rend.sortingLayerName = RendererSortingLayerName;
                }
            }
        }
        #endregion

        #region PoolObject
        public override void OnGetInPool()
        {
            Initialize();
        }

        public override void OnReturnToPool()
        {

        }
        #endregion

        #region Unity Update
        /// <summary>
        /// Ticks each enabled helper once per frame, in the order auto-destruct, alpha, max
        /// particles.
        /// </summary>
        void Update()
        {
            if (m_autoDestruct != null)
            {
                m_autoDestruct.Update();
            }
            if (m_changeAlpha != null)
            {
                m_changeAlpha.Update();
            }
            if (m_changeMaxParticles != null)
            {
                m_changeMaxParticles.Update();
            }
        }

        void LateUpdate()
        {
            CommonLateUpdate();
        }

        /// <summary>
        /// Follow logic shared by LateUpdate and SetTransformInfo; running in LateUpdate places the
        /// effect after the lead has moved this frame.
        /// </summary>
        void CommonLateUpdate()
        {
            if (m_isFollow &&
                m_invokerTransform != null &&
                m_leadTransform != null)
            {
                // On-ground effects use the lead's ground position; the offset is added in both
                // cases.
                transform.position = m_isOnGround ?
                                     BattleGroundUtil.GroundPosition(m_leadTransform.position) + m_followOffset :
                                     m_leadTransform.position + m_followOffset;

                if (m_isIgnoreRotation == false)
                {
                    // A negative x in the invoker's world scale means it is mirrored. The lead's
                    // forward and up are then reflected across the plane whose normal is the
                    // invoker's right; for example, forward (1, 0, 0) with right (1, 0, 0) becomes
                    // (-1, 0, 0).
                    if (m_invokerTransform.lossyScale.x < 0f)
                    {
                        Vector3 forward = Vector3.Reflect(m_leadTransform.forward, m_invokerTransform.right);
                        Vector3 up = Vector3.Reflect(m_leadTransform.up, m_invokerTransform.right);
                        transform.rotation = Quaternion.LookRotation(forward, up);
                    }
                    else
                    {
                        transform.rotation = Quaternion.LookRotation(m_leadTransform.forward, m_leadTransform.up);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Editor validation fills the root particle system from the same object if it is unset. It
        /// also ties the deactivate delay to fade-out: the delay defaults to 0.5 seconds when
        /// fading is on and is zeroed when fading is off, so deactivation is immediate.
        /// </summary>
        public void OnValidate()
        {
            if (m_particleSystem == null)
            {
                m_particleSystem = this.GetComponent<ParticleSystem>();
            }
            if (m_isFadeOutAlpha)
            {
                if (Mathf.Approximately(m_deactivateDelayTime, 0f))
                {
                    m_deactivateDelayTime = 0.5f;
                }
            }
            else
            {
                m_deactivateDelayTime = 0f;
            }
        }

        /// <summary>
        /// Compiled only in the editor. The count includes this object, so any value above 1 means
        /// another SfxComponent sits in the hierarchy.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void OnValidateChildren()
        {
            int num = this.gameObject.GetComponentsInChildren<SfxComponent>().Length;
            if (num > 1)
            {
                DalnoTix.LogErrorFormat(true, "SfxComponent 가 Child Object 에 있으면 안됩니다. 제거해주세요: {0}(x{1})",
                    this.gameObject.name, num);
            }
        }
    }
}
