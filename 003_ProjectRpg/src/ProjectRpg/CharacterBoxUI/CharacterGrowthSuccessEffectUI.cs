/*
 * Shows a success message and plays its timeout tween with no completion callback.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ProjectRpg.CharacterBoxUI {
    public class CharacterGrowthSuccessEffectUI : BaseUI {
        [SerializeField] private Text m_successText;
        [SerializeField] private TimeoutTweenEffectUI m_tweenEffectUI;

        public void SetupUI(string successMessage) {
            m_successText.text = successMessage;
        }
        
        public void PlayTween() {
            m_tweenEffectUI.Play(null);
        }
    }
}
