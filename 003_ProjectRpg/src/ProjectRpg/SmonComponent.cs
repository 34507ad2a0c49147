/*
 * Drives a summoned creature's animated skill. Initialize clears old listeners, links the
 * SmonCamera, counts effect events and loads sounds from the first animation clip, and readies the
 * animator's SmonBehaviours. Animation clip events call the private ClipEvent methods by name to
 * spawn weapon effects, play loaded sounds and raise OnEventEffect. The enter, update and exit
 * state calls raise the skill events and forward to the camera. An exit, a skip or a failed
 * PlayAction each end in FinishObjectProcess, which fades the object out and then raises the
 * finish callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ProjectRpg
{
    /// <summary>
    /// RequireComponent makes sure a SmonCamera exists, so the GetComponent call in Initialize
    /// finds one.
    /// </summary>
    [RequireComponent(typeof(SmonCamera))]
    public class SmonComponent : MecanimObjectComponent
    {
        //==========================================================================================
        // Ïù¥Î≤§Ìä∏ ÏÑ†Ïñ∏!
        //==========================================================================================
        public event Action OnEventEffect;
        public event Action OnEventEnterSkill;
        public event Action OnEventExitSkill;
        /// <summary>
        /// PlayAction assigns this event instead of adding to it, so it holds only the last
        /// callback given there.
        /// </summary>
        public event Action OnCallbackFinishPlay;
        public event Action OnEventFinishObject;

        //==========================================================================================
        // Î≥ÄÏàò ÏÑ†Ïñ∏!
        //==========================================================================================
        // Í¥ÄÎ¶¨ Ïπ¥Î©îÎùºÏù∏
        private SmonCamera m_smonCamera;

        // Î¨¥Í∏∞ ÎçîÎØ∏
        [SerializeField]
        private List<Transform> m_weaponDummy;

        /// <summary>
        /// Effect prefabs selected by the int parameter of the WeaponSfx clip events; only their
        /// names are passed to SfxFactory.
        /// </summary>
        [SerializeField]
        public List<GameObject> SfxObjects = new List<GameObject>();

        [SerializeField]
        public Animator m_animator;

        /// <summary>
        /// Serialized, so a prefab can start with effect events ignored; SetIgnoreEffectEvent
        /// changes the value at run time.
        /// </summary>
        [SerializeField]
        private bool m_isIgnoreEffectEvent;

        /// <summary>
        /// Created in Awake and used by Clear and the fade-out in FinishObjectProcess.
        /// </summary>
        private ObjectRenderState m_renderState;

        /// <summary>
        /// Clips looked up by the string parameter of sound events; LoadEventSoundClip fills it
        /// once.
        /// </summary>
        private readonly Dictionary<string, AudioClip> m_soundDictionary = new Dictionary<string, AudioClip>();

        //==========================================================================================
        // Public ÌîÑÎ°úÌçºÌã∞ Ï†ïÏùò!
        //==========================================================================================
        /// <summary>
        /// Í≥µÍ≤© Timeline Ï†ÅÏö© Ï†ÑÌåêÎã® ÏùºÏ†ï ÏÉÅÏÑ∏ Î≥ÄÍ≤Ω Ïãú Ìö®Í≥º ÏÜçÏÑ±ÏÑ§Ï†ï Ïä§ÌÇµ Ï≤òÎ¶¨
        /// </summary>
        public bool IsIgnoreEffectEvent 
        {
            get { return m_isIgnoreEffectEvent; }
        }

        public SummonedCreatureID SummonedCreatureID { get; private set; }

        public int SkillEffectNum { get; private set; }

        public bool IsMirrored { get; private set; }

        public BattleObjectComponent TargetObject { get; set; }

        // ÏõêÏ†ê ÏúÑÏπò Ï†ÄÏû•
        public Vector3 OriginPos { get; set; }

        //==========================================================================================
        // Public Î©îÏÜåÎìú ÏÑ†Ïñ∏!
        //==========================================================================================
        // Ï¥àÍ∏∞Ìôî
        public void Initialize(SummonedCreatureID summonedCreatureID, Camera battleCamera, Action actionFinishObject = null)
        {
            // Listeners from an earlier use are dropped first, so actionFinishObject becomes the
            // only finish listener.
            ResetActions();

            SummonedCreatureID = summonedCreatureID;
            OnEventFinishObject += actionFinishObject;

            // Ïä§Î™¨ Ïπ¥Î©îÎùº
            m_smonCamera = gameObject.GetComponent<SmonCamera>();

            m_smonCamera.SetCamera(battleCamera);

            // Counts effect events in the first clip of the controller only.
            SkillEffectNum = GetSkillEffectEventNum();

            LoadEventSoundClip();

            // ÏÑ§Ï†ïÎêú Smon Behaviour ÏóêÏÑú SmonComponentÎ•º Ï†ÑÎã¨ÌïúÎã§.
            SmonBehaviour[] smonBehaviourArray = m_animator.GetBehaviours<SmonBehaviour>();
            foreach (SmonBehaviour compo in smonBehaviourArray)
            {
                // Each SmonBehaviour found on the animator is initialized.
                compo.Init();
            }
        }

        public void Clear()
        {
            m_renderState.ResetRendererState();
        }

        public void SetIgnoreEffectEvent(bool isIgnoreEffectEvent)
        {
            m_isIgnoreEffectEvent = isIgnoreEffectEvent;
        }

        // Ï¢åÏö∞ Î∞©Ìñ• Î∞òÏ†Ñ ÏÑ§Ï†ï
        public void SetObjectMirror(bool isMirror)
        {
            // Only the sign of localScale.x changes, and only when it disagrees with the requested
            // side, so repeated calls keep the same facing. Example: x = 1.5 with isMirror true
            // becomes -1.5; true again leaves -1.5, and false turns it back to 1.5.
            IsMirrored = isMirror;

            // Ïö∞Ï∏°ÏùÑ Î∞îÎùºÎ≥¥Í≥† ÏûàÎäî ÏÉÅÌÉúÎùºÎ©¥
            if ((IsMirrored == true && 0.0f < transform.localScale.x) ||
                (IsMirrored == false && transform.localScale.x < 0.0f))
            {
                // x Ï∂ï ÎåÄÏπ≠ÏúºÎ°ú Ï¢åÏö∞ Î∞òÏ†Ñ
                Vector3 newScale = transform.localScale;
                newScale.x = newScale.x * -1.0f;
                transform.localScale = newScale;
            }
        }

        public void SetShowObject(bool isShow)
        {
            // Deactivates the whole object. Unity cannot start coroutines on an inactive object,
            // so FinishObjectProcess needs the object shown.
            gameObject.SetActive(isShow);   
        }

        // Ïï°ÏÖò Ïã§Ìñâ
        public void PlayAction(Action actionFinished = null)
        {
            // The callback is stored before the checks, so a failed start still reports back
            // through FinishObjectProcess. When a clip is found, nothing more happens here; the
            // callback fires later, after OnSkillStateExit.
            OnCallbackFinishPlay = actionFinished;

            // Ïï†ÎãàÎ©îÏù¥ÌÑ∞ Í∞ùÏ≤¥Í∞Ä ÏóÜÏùÑ Í≤ΩÏö∞
            if (m_animator == null)
            {
                DalnoTix.LogError("failed smon component play action : animator is null.");

                FinishObjectProcess();
                return;
            }

            // Ïï†ÎãàÎ©îÏù¥ÌÑ∞ Ïû¨ÏÉù clipÏù¥ ÏóÜÏùÑ Í≤ΩÏö∞
            AnimatorClipInfo[] animatorClipInfoArray = m_animator.GetCurrentAnimatorClipInfo(0);
            // Only layer 0 is checked, and an empty clip list counts as failure.
            if (animatorClipInfoArray == null || animatorClipInfoArray.Length == 0)
            {
                DalnoTix.LogError("failed smon component play action : not found animator clip info.");

                FinishObjectProcess();
                return;
            }
        }

        public bool SkipAction()
        {
            m_smonCamera.SkipSmonOpenning();
            // 10.13 smon Ïä§ÌÇµÎê†Îïå ÌÉÄÏûÑÎùºÏù∏ Ïù¥Î≤§Ìä∏ Ïã§ÌñâÏã§Ìå®ÌïòÍ∏∞ Îïå Î¨∏Ï†ú Î∞úÏÉù
            // Í∑∏ÎûòÏÑú Ï†úÏûë, skipActionÏó¨ÏÑú Ïä§ÌÇµ Ìï† Îïå ÏΩôÎ∞± Ìï®ÏàòÍ∞Ä ÏûáÌòÄÏïº Îê®
            // doTween ÏÜå mecanimÏúºÎ°ú ÏõêÏ†ê Î≥µÏõê Ìï† Îïå Î∂àÌïÑÏöîÌïòÍ≤å ÏΩúÎ∞±ÏãúÌÇ¥. Î∂àÌïÑÏöî Îê†Îïå Î≥ÄÍ≤ΩÎêòÏïº Ìï®.
            OnSkillStateExit();
            // Exit handling runs right away, raising OnEventExitSkill and starting the fade; the
            // camera's skip flag is returned afterwards.
            return m_smonCamera.IsSkillSkip;
        }

        public void AnimationNormalizedTimeTo(float newNormalizedFrame)
        {
            DalnoTix.Log(Time.time + ". AnimationNormalizedTimeTo : " + newNormalizedFrame);
            // Restarts the current layer 0 state at the given normalized time, where 0 is the
            // start and 1 the end.
            m_animator.Play(m_animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, newNormalizedFrame);
        }

        //==========================================================================================
        // ÎåÄÌé∏ÏßëÏö© Eevent Ìï®Ïàò Ìò∏Ï∂ú ÌöüÏàò Ï†êÍ≤ÄÌïòÍ∏∞ ÏúÑÌïú 
        public int GetSkillEffectEventNum()
        {
            RuntimeAnimatorController ac = m_animator.runtimeAnimatorController;
            // Expects the controller to have at least one clip; only clip 0 is read.
            AnimationClip ani = ac.animationClips[0];
            int num = 0;
            foreach (AnimationEvent ev in ani.events)
            {
                // Exact name match, so only ClipEventEffect events are counted.
                if (ev.functionName == "ClipEventEffect")
                {
                    num++;
                }
            }

            return num;
        }

        public void GetSkillSfxEventNum(Dictionary<int, int> dictionary)
        {
            RuntimeAnimatorController ac = m_animator.runtimeAnimatorController;
            AnimationClip ani = ac.animationClips[0];

            foreach (AnimationEvent ev in ani.events)
            {
                // Contains matches both the plain and the Inherit weapon handlers; each passes its
                // int parameter to CollectionsUtil.AddCount.
                if (ev.functionName.Contains("WeaponSfx"))
                {
                    CollectionsUtil.AddCount(dictionary, ev.intParameter);
                }
            }
        }

        public void LoadEventSoundClip()
        {
            // Ïûò Î™ªÎêú ÌÇ§ Í∞íÏù¥ ÎÇ®ÏïÑÏûàÏùÑ Ïàò ÏûàÏúºÎØÄÎ°ú Î¨¥Ï°∞Í±¥ ÏÉàÎ°ú Îßå Îì†Îã§.
            if (m_soundDictionary.Count > 0)
            {
                return;
            }

            RuntimeAnimatorController ac = m_animator.runtimeAnimatorController;
            AnimationClip ani = ac.animationClips[0];
            foreach (AnimationEvent ev in ani.events)
            {
                if (!ev.functionName.Contains("ClipEventSound"))
                {
                    continue;
                }

                // Ïù¥ÎØ∏ Ïû¨ÏÉù Ï§ëÏù∏ Í±¥ Ï∂îÍ∞ÄÍ∞Ä ÌïÑÏöîÏóÜÎã§.
                if (m_soundDictionary.ContainsKey(ev.stringParameter))
                {
                    continue;
                }

                AudioClip clip = SoundUtil.Load(ev.stringParameter);
                // Clips that fail to load are skipped, so ClipEventSound with that name plays
                // nothing.
                if (clip != null)
                {
                    m_soundDictionary.Add(ev.stringParameter, clip);
                }
            }
        }

        //==========================================================================================
        // private Î©îÏÜåÎìú ÏÑ†Ïñ∏!
        //==========================================================================================
        private void ResetActions()
        {
            // Assigning null clears every subscriber, which is allowed because these events are
            // declared in this class.
            OnEventEffect = null;
            OnEventEnterSkill = null;
            OnEventExitSkill = null;
            OnCallbackFinishPlay = null;
            OnEventFinishObject = null;
        }

        private void FinishObjectProcess()
        {
            // Two coroutines start together. After 0.5 seconds the play callback runs, while
            // Disappear runs with its own timing and then raises OnEventFinishObject. Each
            // callback is read when it fires, so any listener changed in between is the one that
            // gets called.
            StartCoroutine(CoroutineUtil.DelayStart(0.5f, () =>
            {
                if (OnCallbackFinishPlay != null)
                {
                    OnCallbackFinishPlay();
                }
            }));

            StartCoroutine(m_renderState.Disappear(0.5f, 0.5f, () =>
            {
                if (OnEventFinishObject != null)
                {
                    OnEventFinishObject();
                }
            }));
        }

        private void InvokeEventEffect()
        {
            // Ïª®Ìä∏Î°§Îü¨Ïóê ÏÑ§Ï†ï Îêú Í∞íÏù¥ ÏûàÏùÑ Í≤ΩÏö∞ ÎªÑÎì§Ïñ¥ Ïù¥Î≤§Ìä∏Í∞Ä ÏùºÏñ¥ÎÇ¨Ïùå.
            // Îç∞Ïù¥ÌÑ∞ÏÉÅ Ïù¥Î≤§Ìä∏Í∞Ä ÏùºÏñ¥ÎÇòÏïºÌïòÏßÄÎßå, ÏùºÎ∞ò Ìè∞ ÌôòÍ≤ΩÏóêÏÑú ÏàúÍ∞ÑÏ†ÅÏúºÎ°ú Ìö®Í≥º Ïª®Ìä∏Î°§Ïù¥ ÎÑòÏñ¥Ïò¨Í≤ΩÏö∞
            // Ïù¥Î≤§Ìä∏Î•º Ï∂©Î∂ÑÌûà Ï≤òÎ¶¨Ìï† Ïàò ÏóÜÏùå. Í∑∏Î¶¨Í≥† ÎèôÏãúÏóê Ïù¥Î≤§Ìä∏Í∞Ä ÌùòÎü¨ÎÇòÎ©∞ Ìö®Í≥º Ïª®Ìä∏Î°§Ïù¥ Ï≤òÎ¶¨Îê®.
            // Îî∞ÎùºÏÑú, Í∏¥ ÏßÄÏÜçÏãúÍ∞ÑÏùò Ïù¥Î≤§Ìä∏ Ïª¥Ìè¨ÎÑåÌä∏ÏóêÏÑú Ìë∏Ïâ¨ Ìö®Í≥º ÌîÑÎ¶¨Ìå© ÌÉùÏûêÍµ≠ Í∏∏Í≤å ÌëúÏãúÎêòÎäî ÌòÑÏÉÅ Î∞úÏÉù
            // Ïù¥Î•º Î∞©ÏßÄÌïòÍ∏∞ ÏúÑÌï¥ÏÑúÎäî ÏÑ§Ï†ïÏ°∞Ï†ïÏúºÎ°ú Ïù¥Î≤§Ìä∏Î•º Ïà®Í≤®Ïïº ÌïòÎÇò,
            // Ïù¥Î≤§Ìä∏Í∞Ä ÎÑàÎ¨¥ ÌÅ¨Í≤å ÏßÄÏÜçÏãúÍ∞Ñ Ï†ïÎ≥¥Í∞Ä Í≥ÑÏÜç Í∞±Ïã†ÎêòÎØÄÎ°ú Ïù¥Î≤§Ìä∏ ÏßÄÏÜçÏãúÍ∞Ñ ÌÅ¥ÎùºÏù¥Ïñ∏Ìä∏ Í≥ÑÏÇ∞ÌïòÎäî ÏãúÏä§ÌÖúÏúºÎ°ú ÏàòÏ†ïÌïòÏûê.

            if (IsIgnoreEffectEvent == true) return;

            // With the ignore flag set, effect events from the clip are dropped before they reach
            // listeners.
            if (OnEventEffect != null)
            {
                OnEventEffect();
            }
        }

        //==========================================================================================
        // Ïú†ÎãàÌã∞ Ïù¥Î≤§Ìä∏ Ìï®Ïàò Ï†ïÏùò!
        //==========================================================================================
        public void OnSkillStateEnter()
        {
            if (OnEventEnterSkill != null)
            {
                OnEventEnterSkill();
            }

            // Listeners get the enter event before the camera is told.
            m_smonCamera.OnEnterSummon(this);
        }

        public void OnSkillStateExit()
        {
            if (OnEventExitSkill != null)
            {
                OnEventExitSkill();
            }

            m_smonCamera.OnSkillStateExit();

            // Every exit, including one forced by SkipAction, ends in the fade-out and finish
            // callbacks.
            FinishObjectProcess();
        }

        public void OnSkillStateUpdate(Animator animator, AnimatorStateInfo stateInfo)
        {
            // The camera receives the animator and state info unchanged.
            m_smonCamera.OnSkillStateUpdate(animator, stateInfo);
        }

        //==========================================================================================
        // Ïï†ÎãàÎ©îÏù¥ÏÖò Ïù¥Î≤§Ìä∏ Ìï®Ïàò Ï†ïÏùò!
        //==========================================================================================
        private void ClipEventWeaponSfx00(int sfxIndex)
        {
            // Unity calls these by name from clip events. sfxIndex selects an entry in SfxObjects,
            // and the effect is spawned at the current world position of weapon dummy 0; the 01 to
            // 04 versions use dummies 1 to 4.
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, m_weaponDummy[0].position);
        }

        private void ClipEventWeaponSfx01(int sfxIndex)
        {
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, m_weaponDummy[1].position);
        }

        private void ClipEventWeaponSfx02(int sfxIndex)
        {
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, m_weaponDummy[2].position);
        }

        private void ClipEventWeaponSfx03(int sfxIndex)
        {
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, m_weaponDummy[3].position);
        }

        private void ClipEventWeaponSfx04(int sfxIndex)
        {
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, m_weaponDummy[4].position);
        }

        private void ClipEventWeaponSfx00Inherit(int sfxIndex)
        {
            // The Inherit versions pass this transform and the dummy instead of a fixed world
            // position.
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, transform, m_weaponDummy[0]);
        }

        private void ClipEventWeaponSfx01Inherit(int sfxIndex)
        {
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, transform, m_weaponDummy[1]);
        }

        private void ClipEventWeaponSfx02Inherit(int sfxIndex)
        {
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, transform, m_weaponDummy[2]);
        }

        private void ClipEventWeaponSfx03Inherit(int sfxIndex)
        {
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, transform, m_weaponDummy[3]);
        }

        private void ClipEventWeaponSfx04Inherit(int sfxIndex)
        {
            SfxFactory.LoadSfx(SfxObjects[sfxIndex].name, transform, m_weaponDummy[4]);
        }
        private void ClipEventSound(string clipName)
        {
            // Names that are not in the dictionary are silently ignored.
            if (m_soundDictionary.ContainsKey(clipName) == true)
            {
                SoundManager.PlaySFX(m_soundDictionary[clipName]);
            }
        }

        private void ClipEventEffect()
        {
            // Subject to the ignore flag checked in InvokeEventEffect.
            InvokeEventEffect();
        }

        private void Awake()
        {
            // Î†åÎçîÎü¨ ÎòêÎäî SkinnedMeshRenderer Ïª¥Ìè¨ÎÑåÌä∏ Î¶¨Ïä§Ìä∏ ÌôïÏù∏
            m_renderState = new ObjectRenderState(gameObject, AssetBundleShaderFinder.ShaderType.CharacterFade);
            // Built in Awake, so Clear and FinishObjectProcess have a render state even if
            // Initialize never ran.
            m_renderState.SetCharacterInfo(false);
        }

        private void OnEnable()
        {
            // Gives each SmonBehaviour this component every time the object is enabled. It is
            // skipped when no animator is assigned, whereas Initialize reads m_animator without
            // such a check.
            if (m_animator != null)
            {
                SmonBehaviour[] smonBehaviourArray = m_animator.GetBehaviours<SmonBehaviour>();
                foreach (SmonBehaviour compo in smonBehaviourArray)
                {
                    compo.SmonComp = this;
                }
            }
        }
    }
}
