/*
 * Plays the awaken sequence for a character. The origin character is loaded into the first model
 * viewer and the awakened target into the second, and element-specific sound effects mark the
 * process and its completion. AwakenDirection must run first, because it stores the target that
 * StartDirection and StartCompletion read. StartDirection is handed to ModelViewer1.LoadModel as
 * its callback; it starts a looping process effect, keeps it in m_sfxObject and then calls the
 * caller's action. StartCompletion spawns the completion effect and, after CompletionEffectTime,
 * destroys the stored loop effect.
 */
using System;
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterGrowthEffectController : MonoBehaviour
    {
        public enum EffectType
        {
            Awaken = 0,
            PassDown,
            Strengthen,
            Evolution
        }

        /// <summary>
        /// Seconds between spawning the completion effect and removing the loop effect; both
        /// delayed calls in StartCompletion use this value.
        /// </summary>
        private const float CompletionEffectTime = 0.7f;

        [SerializeField]
        private Camera m_growthCamera;

        [SerializeField]
        public VillageGachaCharModelViewer ModelViewer1;
        [SerializeField]
        public VillageGachaCharModelViewer ModelViewer2;

        [SerializeField]
        private Transform m_sfxRoot;

        public CharacterGrowthEffectController.EffectType Type { get; private set; }

        // 진행 중 같은 오브젝트로 Effect 처리
        private GameObject m_sfxObject;

        // 연출 후 타겟 캐릭터를 표시하기 위해 필요
        private GameCharacterInfo m_targetInfo;

        // ModelViewer1로 에셋 로딩 후 처리 액션 필요
        private Action OnActionStartDirection;

        public void AwakenDirection(GameCharacterInfo targetCharacterInfo, Action onActionStartDirection)
        {
            Type = EffectType.Awaken;
            m_targetInfo = targetCharacterInfo;
            OnActionStartDirection = onActionStartDirection;

            // The first viewer shows the pre-awaken form, looked up through the target's
            // OriginChr.
            var characterData = Singleton<GameData>.Instance.GetCharacterData(m_targetInfo.CharacterData.OriginChr);

            // 1구간 원본 캐릭터 보여주고 끝나면 EffectType 재생 후 종료에서 변하는 캐릭터 표시
            ModelViewer1.LoadModel(characterData, StartDirection);
            ModelViewer1.SetActiveModelView(true);
            // Only ModelViewer1's load is given a callback, so this second load plays no part in
            // starting StartDirection.
            ModelViewer2.LoadModel(m_targetInfo.CharacterData, null);
        }

        public void StartCompletion()
        {
            var elementType = GameData.GetElementType(m_targetInfo.CharacterData);

            // The completion effect's object is not kept; only the loop effect held in m_sfxObject
            // is removed later.
            SfxFactory.LoadSfx(GetAwakenCompletionEffectName(elementType), m_sfxRoot);
            StartCoroutine(CoroutineUtil.DelayStart(CompletionEffectTime, ResetProcessSfx));
            StartCoroutine(CoroutineUtil.DelayStart(CompletionEffectTime, EndCompletionEffect));
        }

        private void StartDirection()
        {
            var elementType = GameData.GetElementType(m_targetInfo.CharacterData);

            // Loop 사운드로 진행하고 동기화해서 완료사운드 끝내기
            m_sfxObject = SfxFactory.LoadSfx(GetAwakenProcessEffectName(elementType), m_sfxRoot);
            if (OnActionStartDirection != null)
                OnActionStartDirection();
        }

        private void EndCompletionEffect()
        {
        }

        /// <summary>
        /// The field is cleared after the effect is destroyed, so a second call does nothing.
        /// </summary>
        private void ResetProcessSfx()
        {
            if (m_sfxObject != null)
            {
                SfxFactory.DestroySfx(m_sfxObject);
                m_sfxObject = null;
            }
        }

        /// <summary>
        /// Looping counterpart of the names from GetAwakenCompletionEffectName, chosen by the same
        /// element.
        /// </summary>
        private string GetAwakenProcessEffectName(ElementalType elementalType)
        {
            switch (elementalType)
            {
                case ElementalType.Dark:
                    return "Sfx_Ui_Character_Awaken_Dark_Loop";
                case ElementalType.Light:
                    return "Sfx_Ui_Character_Awaken_Light_Loop";
                case ElementalType.Fire:
                    return "Sfx_Ui_Character_Awaken_Fire_Loop";
                case ElementalType.Water:
                    return "Sfx_Ui_Character_Awaken_Water_Loop";
                case ElementalType.Wind:
                    return "Sfx_Ui_Character_Awaken_Wind_Loop";
            }

            return string.Empty;
        }

        private string GetAwakenCompletionEffectName(ElementalType elementalType)
        {
            switch (elementalType)
            {
                case ElementalType.Dark:
                    return "Sfx_Ui_Character_Awaken_Dark";
                case ElementalType.Light:
                    return "Sfx_Ui_Character_Awaken_Light";
                case ElementalType.Fire:
                    return "Sfx_Ui_Character_Awaken_Fire";
                case ElementalType.Water:
                    return "Sfx_Ui_Character_Awaken_Water";
                case ElementalType.Wind:
                    return "Sfx_Ui_Character_Awaken_Wind";
            }

            return string.Empty;
        }
    }
}
