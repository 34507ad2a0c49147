/*
 * Plays the staged on-screen effect that follows a character growth result (awaken, pass-down,
 * strengthen or evolution). A direction method records the target, and SetupUI resets the view and
 * hands StartDirection to model view 1 as its callback. From there a looping effect runs until a 3
 * second timer or a skip tap calls StartCompletion. That spawns the completion effect, success
 * text and, for evolution, rank stars. Timed steps then move through EndCompletionEffect to the
 * growth popup, and the queued skill level-ups are shown one per click. Closing the popup calls
 * DoneDirection, which resets everything and raises OnActionDone, while State tracks each stage
 * and decides what a skip tap does.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;



namespace ProjectRpg.CharacterBoxUI {
    public class CharacterGrowthDirectionEffectUI : BaseUI {
        /// <summary>
        /// Selects the effect assets: Awaken picks its looping and completion effects by element,
        /// the other three share the strengthen effects picked by the great-success flag. Only
        /// Evolution also lights rank stars.
        /// </summary>
        public enum EffectType {
            Awaken,
            PassDown,
            Strengthen,
            Evolution,
        }

        /// <summary>
        /// Advances in declared order during one run: SetupUI sets Ready, and each stage method
        /// sets its own value up to Done in DoneDirection. OnClickSkipPanel reacts only in
        /// ProcessEffect and GrowthPopupProcess.
        /// </summary>
        public enum EffectState {
            None,
            Ready,
            ProcessEffect,
            BeginCompletionEffect,
            EndCompletionEffect,
            GrowthPopupProcess,
            Done,
        }

        #region .. Static variable
        /// <summary>
        /// Timings in seconds. Without a skip, completion starts 3.0 after StartDirection,
        /// EndCompletionEffect runs 0.7 later, and the growth popup opens 0.5 after that, so 4.2
        /// seconds in total.
        /// </summary>
        private const float ProcessEffectTime = 3.0f;
        private const float CompletionEffectTime = 0.7f;
        private const float DelayCompletionEffect = 0.5f;
        #endregion

        #region .. Private variable
        [SerializeField] private Transform m_modelPosCenter;
        [SerializeField] private Transform m_modelPosLeft;
        [SerializeField] private GameObject m_modelInfoRoot;
        [SerializeField] private CharacterModelViewUI m_modelViewUi1;
        [SerializeField] private CharacterModelViewUI m_modelViewUi2;

        [SerializeField] private SuccessPopupPrefabGroup m_successPopupPrefabs;

        [SerializeField] private GameObject m_growthPopupPos;
        [SerializeField] private GameObject m_skillLevelUpPos;

        [SerializeField] private Transform m_sfxRoot;

        [SerializeField] private GameObject m_skipPanel;

        [SerializeField] private RankEffect m_rankEffect;

        /// <summary>
        /// Snapshot of the character before growth; it is shown by model view 1 and passed to the
        /// growth popup. SetData is called on this field directly, so the stored value itself
        /// changes. ResetData does not clear it, so for pass-down, strengthen and evolution it must
        /// be set through SetPrevCharacterInfo before the direction call.
        /// </summary>
        private GrowthChrInfo m_prevChrInfo;

        /// <summary>
        /// Only AwakenDirection sets this; its model and effects stay hidden for the run and are
        /// unhidden in DoneDirection.
        /// </summary>
        private IBoxStateUI m_boxStateUI;

        private GameCharacterInfo m_targetInfo;

        private bool m_isGreatSuccess;

        /// <summary>
        /// Holds only the looping process effect so ResetProcessSfx can destroy it; the completion
        /// effect is not kept here.
        /// </summary>
        private GameObject m_sfxObject;

        /// <summary>
        /// Handle of the pending 3 second auto-advance. It is nulled when the timer fires or is
        /// stopped, so StartCompletion stops only a timer that is still waiting.
        /// </summary>
        private Coroutine m_processtCoroutine;

        private CharacterGrowthSuccessEffectUI m_successPopupTextUI;

        private CharacterGrowthPopupUI m_growthPopupUI;

        private SkillLevelUpUI m_skillLevelUpUI;
        /// <summary>
        /// Filled by SetupUI from the caller's list and passed to the growth popup as the same
        /// instance. Afterwards it is drained one entry per RefreshSkillLevelUpdatePopup call.
        /// </summary>
        private readonly Queue<SkillLevelUpdateInfo> m_skillLevelUpdateInfos = new Queue<SkillLevelUpdateInfo>();
        #endregion

        #region .. Public property
        public EffectType Type {
            get; private set;
        }

        public EffectState State {
            get; private set;
        }
        #endregion

        #region .. Event
        /// <summary>
        /// Raised at the end of DoneDirection; all subscribers are dropped when the UI closes.
        /// </summary>
        public event Action OnActionDone;
        #endregion


        #region .. Public - BaseUI
        /// <summary>
        /// The two child popups are loaded and wired only while their fields are null, so a
        /// repeated call neither reloads them nor subscribes twice. After OnWillBeClosed nulls
        /// them, the next call recreates them.
        /// </summary>
        public override void Initialize() {
            base.Initialize();

            if (m_growthPopupUI == null) {
                m_growthPopupUI = UIManager.Instance.LoadBaseUIToParent<CharacterGrowthPopupUI>(m_growthPopupPos);
                // Closing the growth popup ends the whole direction.
                m_growthPopupUI.OnActionCloseButton += DoneDirection;
                m_growthPopupUI.OnActionFinishedDirection += OnEventFinishedGrowthPopupUiDirection;
            }

            if (m_skillLevelUpUI == null) {
                m_skillLevelUpUI = UIManager.Instance.LoadBaseUIToParent<SkillLevelUpUI>(m_skillLevelUpPos);
                // Each click on the skill level-up popup advances to the next queued entry.
                m_skillLevelUpUI.OnActionClickUI += RefreshSkillLevelUpdatePopup;
            }

            m_rankEffect.Reset();

            SetActive(false);
        }
        #endregion


        #region .. Public
        /// <summary>
        /// Null or invalid input is ignored and leaves the earlier snapshot in place.
        /// </summary>
        public void SetPrevCharacterInfo(GameCharacterInfo characterInfo) {
            if (characterInfo == null || !characterInfo.IsValid) { return; }

            m_prevChrInfo.SetData(characterInfo.CharacterData,
                                    characterInfo.Rank,
                                    characterInfo.Level,
                                    characterInfo.Exp,
                                    characterInfo.StrengthenLevel,
                                    characterInfo.IsAwaken);
        }


        #region .. Process

        /// <summary>
        /// The before-snapshot uses the origin character's data with the target's rank, level, exp
        /// and strengthen level and awaken false. Model view 1 therefore shows the pre-awaken form,
        /// while model view 2 receives the target and is revealed in EndCompletionEffect.
        /// </summary>
        public void AwakenDirection(IBoxStateUI boxStateUI, GameCharacterInfo targetCharacterInfo) {
            CharacterData originChrData = Singleton<GameData>.Instance.GetCharacterData(targetCharacterInfo.CharacterData.OriginChr);

            m_prevChrInfo.SetData(originChrData,
                                    targetCharacterInfo.Rank,
                                    targetCharacterInfo.Level,
                                    targetCharacterInfo.Exp,
                                    targetCharacterInfo.StrengthenLevel,
                                    false);

            SetupUI(EffectType.Awaken, targetCharacterInfo, null, false);

            m_modelViewUi2.SetTargetInfo(m_targetInfo.CharacterData, null, false);


            // Assigned after SetupUI because SetupUI's ResetData nulls this field.
            m_boxStateUI = boxStateUI;
            if (m_boxStateUI != null) {
                m_boxStateUI.OnHideModelAndSfxInUI();
            }
        }

        // 전승 - 방향성
        public void PassDownDirection(GameCharacterInfo targetCharacterInfo, List<SkillLevelUpdateInfo> skillLevelUpdateInfos, bool isGreatSuccess) {
            // Only pass-down forwards a great-success flag; strengthen and evolution always pass
            // false.
            SetupUI(EffectType.PassDown, targetCharacterInfo, skillLevelUpdateInfos, isGreatSuccess);
        }

        // 육성 - 방향성
        public void StrengthenDirection(GameCharacterInfo targetCharacterInfo, List<SkillLevelUpdateInfo> skillLevelUpdateInfos) {
            SetupUI(EffectType.Strengthen, targetCharacterInfo, skillLevelUpdateInfos, false);
        }

        // 진화 - 방향성
        public void EvolutionDirection(GameCharacterInfo targetCharacterInfo, List<SkillLevelUpdateInfo> skillLevelUpdateInfos) {
            SetupUI(EffectType.Evolution, targetCharacterInfo, skillLevelUpdateInfos, false);
        }

        public void OnEventBackButton() {
            // The back button is ignored while hidden and acts only once the growth popup is open;
            // earlier stages cannot be backed out of.
            if (!IsActive()) { return; }
            if (m_growthPopupUI.IsActive()) { m_growthPopupUI.OnEventBackButton(); }
        }

        public void OnClickSkipPanel() {
            // A tap during the looping effect jumps straight to completion, and a tap during the
            // popup stage is handed to the popup; taps in other states do nothing.
            switch (State) {
                case EffectState.ProcessEffect: {
                        // 완수 연출로 변경
                        StartCompletion();
                    }
                    break;
                case EffectState.GrowthPopupProcess: {
                        m_growthPopupUI.SkipSkipPassDownDirection();
                    }
                    break;
            }
        }
        #endregion
        #endregion


        #region .. BaseUI Override
        // 활성창 닫힐 때 처리할 상황 구현
        protected override void OnWillBeClosed() {
            // Runs ResetData, drops OnActionDone subscribers, then unsubscribes and destroys both
            // child popups and nulls their fields so Initialize can rebuild them.
            base.OnWillBeClosed();
            ResetData();
            OnActionDone = null;

            m_modelViewUi1.CloseUI();
            m_modelViewUi2.CloseUI();

            if (m_growthPopupUI != null) {
                m_growthPopupUI.OnActionCloseButton -= DoneDirection;
                m_growthPopupUI.OnActionFinishedDirection -= OnEventFinishedGrowthPopupUiDirection;
                m_growthPopupUI.DestroyUI();
                m_growthPopupUI = null;
            }

            if(m_skillLevelUpUI != null) {
                m_skillLevelUpUI.OnActionClickUI -= RefreshSkillLevelUpdatePopup;
                m_skillLevelUpUI.DestroyUI();
                m_skillLevelUpUI = null;
            }

        }
        #endregion

        #region .. Private
        /// <summary>
        /// Shared by SetupUI, DoneDirection and closing. It destroys the loop effect and success
        /// text, stops every coroutine including pending completion steps, and clears the queue and
        /// both model views. Type, State and the before-snapshot are kept.
        /// </summary>
        private void ResetData() {
            ResetProcessSfx();
            DestroySuccessPopupTextUI(null);

            m_rankEffect.Reset();

            // The handle is nulled here because StopAllCoroutines ends that coroutine as well.
            m_processtCoroutine = null;
            StopAllCoroutines();

            m_boxStateUI = null;

            m_targetInfo = null;

            m_skillLevelUpdateInfos.Clear();

            m_isGreatSuccess = false;

            m_modelViewUi1.ResetUI();
            m_modelViewUi2.ResetUI();
        }

        // 연출 UI 초기화 함수
        private void SetupUI(EffectType type, GameCharacterInfo characterInfo, List<SkillLevelUpdateInfo> skillLevelUpdateInfos, bool isGreatSuccess) {
            // Resetting first means a new run started during another discards that run's pending
            // timers and effects.
            ResetData();

            SetActive(true);
            // The skip panel stays hidden until the looping effect actually starts.
            m_skipPanel.SetActive(false);

            Type = type;
            State = EffectState.Ready;

            m_targetInfo = characterInfo;
            if(skillLevelUpdateInfos != null) {
                foreach (var info in skillLevelUpdateInfos) {
                    m_skillLevelUpdateInfos.Enqueue(info);
                }
            }

            m_isGreatSuccess = isGreatSuccess;

            // 캐릭터 정보 Position 위치 변경
            m_modelInfoRoot.transform.position = m_modelPosCenter.position;
            m_modelInfoRoot.SetActive(true);

            // StartDirection is handed to model view 1 as its callback, so the sequence moves on
            // only when that view calls it.
            m_modelViewUi1.SetTargetInfo(m_prevChrInfo.Data, StartDirection, true);
        }

        // 타겟 진행 중 연출 - 연출 진행 - 모델링 숨김 - 연출 프리팹 생성 - 완수 연출 코루틴 호출
        private void StartDirection() {
            State = EffectState.ProcessEffect;

            ElementalType elemental = GameData.GetElementType(m_targetInfo.CharacterData);
            // Awaken uses the element's looping effect, all other types use the strengthen loop
            // chosen by the great-success flag.
            m_sfxObject = SfxFactory.LoadSfx(
                                (int)Type == (int)EffectType.Awaken ? GetAwakenProcessEffectName(elemental) : GetGrowthProcessEffectName(m_isGreatSuccess),
                                m_sfxRoot, null);
            GameLayerUtil.CheckAndSetLayerRecursively(m_sfxObject, GameLayer.UI);
            PlayProcessEffectSound(Type, m_isGreatSuccess);

            // The handle is cleared before StartCompletion runs, so StartCompletion does not try
            // to stop the coroutine that is calling it.
            m_processtCoroutine = StartCoroutine(CoroutineUtil.DelayStart(ProcessEffectTime, () => {
                m_processtCoroutine = null;
                StartCompletion();
            }));

            m_skipPanel.SetActive(true);
        }

        // 완수 연출
        private void StartCompletion() {
            // Reached either from the 3 second timer or from a skip tap. Stopping the pending
            // timer keeps a skip from triggering completion a second time.
            State = EffectState.BeginCompletionEffect;
            m_skipPanel.SetActive(false);

            // 타겟 진행 중 연출 코루틴 대기 중이라면 종료
            if (m_processtCoroutine != null) {
                StopCoroutine(m_processtCoroutine);
                m_processtCoroutine = null;
            }

            ElementalType elemental = GameData.GetElementType(m_targetInfo.CharacterData);
            GameObject successSfx = SfxFactory.LoadSfx(
                                            (int)Type == (int)EffectType.Awaken ? GetAwakenCompletionEffectName(elemental) : GetGrowthCompletionEffectName(m_isGreatSuccess),
                                            m_sfxRoot, null);
            GameLayerUtil.CheckAndSetLayerRecursively(successSfx, GameLayer.UI);

            // Both delayed calls fire 0.7 seconds later: the first destroys the looping effect,
            // the second moves on to EndCompletionEffect.
            StartCoroutine(CoroutineUtil.DelayStart(CompletionEffectTime, ResetProcessSfx));
            StartCoroutine(CoroutineUtil.DelayStart(CompletionEffectTime, EndCompletionEffect));


            // Lights the stars for the new rank; ResetData has already hidden any left from
            // earlier.
            if (Type == EffectType.Evolution) {
                m_rankEffect.Play(m_targetInfo.IsAwaken, m_targetInfo.Rank);
            }

            // Load returns null when its prefab is unassigned or its message is empty, so the
            // tween is played only for a real popup.
            m_successPopupTextUI = m_successPopupPrefabs.Load(Type, m_isGreatSuccess, m_targetInfo.StrengthenLevel);
            if(m_successPopupTextUI != null) {
                m_successPopupTextUI.PlayTween();
            }
        }

        // 완수 연출
        private void EndCompletionEffect() {
            State = EffectState.EndCompletionEffect;

            // For awaken the pre-awaken model in view 1 is cleared and the awakened model in view
            // 2 is shown in its place.
            if ((int)Type == (int)EffectType.Awaken) {
                m_modelViewUi1.ResetUI();
                m_modelViewUi2.SetShowModel(true);
            }  

            StartCoroutine(CoroutineUtil.DelayStart(DelayCompletionEffect, StartGrowthPopupProcess));
        }


        // 성장 팝업 연출 - 모델링 좌측으로 이동 - 팝업 UI 생성
        private void StartGrowthPopupProcess() {
            // The skip panel is shown again so taps reach the popup, and the model block moves
            // from the center to the left position.
            State = EffectState.GrowthPopupProcess;
            m_skipPanel.SetActive(true);

            // 캐릭터 정보 Position 위치 변경
            m_modelInfoRoot.transform.position = m_modelPosLeft.position;

            m_growthPopupUI.OpenUI(Type, m_isGreatSuccess, m_targetInfo, m_prevChrInfo, m_skillLevelUpdateInfos);
        }

        /// <summary>
        /// Once the popup's own animation ends, skipping is no longer offered and the skill
        /// level-up queue starts draining.
        /// </summary>
        private void OnEventFinishedGrowthPopupUiDirection() {
            m_skipPanel.SetActive(false);
            RefreshSkillLevelUpdatePopup();
        }

        /// <summary>
        /// Shows one queued entry per call, and an empty queue enables the popup's close button.
        /// With two entries, for example, the first shows when the popup finishes, a click shows
        /// the second, and the next click enables close.
        /// </summary>
        private void RefreshSkillLevelUpdatePopup() {
            if(m_skillLevelUpdateInfos.Count <= 0) {
                OnEndSkillLevelUpdate();
                return;
            }

            var updateInfo = m_skillLevelUpdateInfos.Dequeue();

            m_skillLevelUpUI.EnableUI(updateInfo.SkillID, updateInfo.UpdateLevel, m_targetInfo.ModelData.Elemental);
        }

        private void OnEndSkillLevelUpdate() {
            m_growthPopupUI.EnableCloseButton();
        }

        // 연출 종료 - 몰고 있던 대상에게 승계
        private void DoneDirection() {
            // Hides the UI, restores the box UI's model and effects, and resets. OnActionDone is
            // raised last, so listeners see the UI already cleared.
            State = EffectState.Done;
            SetActive(false);
            if (m_boxStateUI != null) {
                m_boxStateUI.OnUnHideModelAndSfxInUI();
                m_boxStateUI = null;
            }

            ResetData();

            if (OnActionDone != null) {
                OnActionDone();
            }
        }

        private void ResetProcessSfx() {
            if (m_sfxObject != null) {
                SfxFactory.DestroySfx(m_sfxObject);
                m_sfxObject = null;
            }
        }

        private void DestroySuccessPopupTextUI(TimeoutTweenEffectUI ui) {
            if (m_successPopupTextUI != null) {
                m_successPopupTextUI.DestroyUI();
                m_successPopupTextUI = null;
            }
        }

        /// <summary>
        /// Both awaken name maps cover the five elements and return an empty name for any other
        /// value.
        /// </summary>
        private string GetAwakenProcessEffectName(ElementalType elementalType) {
            switch(elementalType) {
    			case ElementalType.Dark: return "Sfx_Ui_Character_Awaken_Dark_Loop";
	    		case ElementalType.Light: return "Sfx_Ui_Character_Awaken_Light_Loop";
	    		case ElementalType.Fire: return "Sfx_Ui_Character_Awaken_Fire_Loop";
		    	case ElementalType.Water: return "Sfx_Ui_Character_Awaken_Water_Loop";
		    	case ElementalType.Wind: return "Sfx_Ui_Character_Awaken_Wind_Loop";
		    	default:
		    	    return string.Empty;
            }
        }

        private string GetAwakenCompletionEffectName(ElementalType elementalType) {
            switch (elementalType) {
                case ElementalType.Dark: return "Sfx_Ui_Character_Awaken_Dark";
                case ElementalType.Light: return "Sfx_Ui_Character_Awaken_Light";
                case ElementalType.Fire: return "Sfx_Ui_Character_Awaken_Fire";
                case ElementalType.Water: return "Sfx_Ui_Character_Awaken_Water";
                case ElementalType.Wind: return "Sfx_Ui_Character_Awaken_Wind";
                default:
                    return string.Empty;
            }
        }

        private string GetGrowthProcessEffectName(bool isGreatSuccess) {
            return isGreatSuccess ? "Sfx_Ui_Strengthen_Loop_01" : "Sfx_Ui_Strengthen_Loop";
        }

        private string GetGrowthCompletionEffectName(bool isGreatSuccess) {
            return isGreatSuccess ? "Sfx_Ui_Strengthen_01" : "Sfx_Ui_Strengthen";
        }

        /// <summary>
        /// Strengthen and Evolution share one sound.
        /// </summary>
        private void PlayProcessEffectSound(EffectType type, bool isGreat) {
            switch (type) {
                case EffectType.Awaken: {
                        SoundManager.PlaySFX("SE_Chr_Management_Waken");
                        break;
                    }
                case EffectType.PassDown: {
                        SoundManager.PlaySFX("SE_Chr_Management_PassDown");
                        break;
                    }
                case EffectType.Strengthen:
                case EffectType.Evolution: {
                        SoundManager.PlaySFX("SE_Chr_Management_Strengthen");
                        break;
                    }
            }
        }
        #endregion


        #region .. Struct
        /// <summary>
        /// Value type whose fields can only be filled through SetData, always all six together.
        /// </summary>
        public struct GrowthChrInfo {
            public CharacterData Data { get; private set; }
            public int Rank { get; private set; }
            public int Level { get; private set; }
            public int Exp { get; private set; }
            public int StrengthenLevel { get; private set; }
            public bool IsAwaken { get; private set; }

            public void SetData(CharacterData data, int rank, int lv, int exp, int strengthenLv, bool isAwaken) {
                Data = data;
                Rank = rank;
                Level = lv;
                Exp = exp;
                StrengthenLevel = strengthenLv;
                IsAwaken = isAwaken;
            }
        }

        [Serializable]
        public struct SuccessPopupPrefabGroup {
            public GameObject PosObject;
            public GameObject NormalPrefab;
            public GameObject GreatPrefab;

            /// <summary>
            /// Chooses the Great or Normal prefab from the flag and the message from the type; only
            /// Strengthen formats the strengthen level into its text. Returns null when the chosen
            /// prefab is unassigned or the message is empty.
            /// </summary>
            public CharacterGrowthSuccessEffectUI Load(EffectType type, bool isGreat, int strengthenLv) {
                GameObject prefabInfo = isGreat ? GreatPrefab : NormalPrefab;
                string msg = string.Empty;

                switch (type) {
                    case EffectType.Awaken: {
                            msg = Singleton<GameData>.Instance.GetString(StringID.UiCommonChaAwakenSuccess);
                        }
                        break;
                    case EffectType.PassDown: {
                            msg = Singleton<GameData>.Instance.GetString(isGreat ? StringID.UiCommonChaPassDownGreatSuccess : StringID.UiCommonChaPassDownNormalSuccess);
                        }
                        break;
                    case EffectType.Strengthen: {
                            msg = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonStrengthenSuccess), strengthenLv);
                        }
                        break;
                    case EffectType.Evolution: {
                            msg = Singleton<GameData>.Instance.GetString(StringID.UiCommonChaEvolutionSuccess);
                        }
                        break;
                }

                if(prefabInfo == null || string.IsNullOrEmpty(msg)) {
                    return null;
                }

                var popup = UIManager.Instance.LoadUI<CharacterGrowthSuccessEffectUI>(prefabInfo, PosObject);

                popup.SetupUI(msg);
                return popup;
            }
        }

        [System.Serializable]
        public class RankEffect {
            [SerializeField] private RankIconUI m_rankIconUI;
            [SerializeField] private GameObject[] m_normalStarEffects;
            [SerializeField] private GameObject[] m_awakenStarEffects;

            public void Reset() {
                m_rankIconUI.ResetUI();

                foreach (var obj in m_normalStarEffects) {
                    obj.SetActive(false);
                }

                foreach (var obj in m_awakenStarEffects) {
                    obj.SetActive(false);
                }
            }

            public void Play(bool isAwaken, int rank) {
                m_rankIconUI.RefreshCharRank(isAwaken, rank);

                var effects = isAwaken ? m_awakenStarEffects : m_normalStarEffects;
                for (int i = 0; i < rank; i++) {
                    effects[i].SetActive(true);
                }
            }
        }
        #endregion
    }
}
