/*
 * Shows a character's awakening outcome: element icon, level, name, rank, strengthen level, 3D
 * model, and a message chosen by whether the character is awakened. EnableUI first brings this
 * panel's model-and-effects hidden state in line with the parent UI and then fills the fields.
 * DisableUI hides the model and effects before deactivating the panel. Both hide overrides also
 * forward to the model view, which closes along with the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    class CharacterAwakeningCompletionUI : BaseUI
    {
        [SerializeField]
        private Image m_elementalTypeImage;

        [SerializeField]
        private Text m_levelText;

        [SerializeField]
        private Text m_nameText;

        [SerializeField]
        private RankIconUI m_rankIconUI;

        [SerializeField]
        private Text m_strengthenLevel;

        [SerializeField]
        private CharacterModelViewUI m_modelViewUI;

        [SerializeField]
        private Text m_completionText;
        

        public void EnableUI(GameCharacterInfo targetInfo, BaseUI parentUi)
        {
            SetActive(true);

            // Only a mismatch triggers a hide or unhide call, so a panel already in the parent's
            // state is left as it is.
            if (parentUi.IsHideModelAndSfx != IsHideModelAndSfx)
            {
                if (parentUi.IsHideModelAndSfx)
                {
                    OnHideModelAndSfxInUI();
                }
                else
                {
                    OnUnHideModelAndSfxInUI();
                }
            }

            m_elementalTypeImage.gameObject.SetActive(true);
            m_elementalTypeImage.sprite = GameData.GetElementalIcon(GameData.GetElementType(targetInfo.CharacterData));
            m_levelText.text = targetInfo.Level.ToString();
            m_nameText.text = Singleton<GameData>.Instance.GetString(targetInfo.CharacterData.Name);
            m_rankIconUI.RefreshCharRank(targetInfo.IsAwaken, targetInfo.Rank);
            // A strengthen level of 3 shows as "+3"; 0 or less shows nothing.
            m_strengthenLevel.text = targetInfo.StrengthenLevel > 0 ? string.Format("+{0}", targetInfo.StrengthenLevel) : string.Empty;
            m_modelViewUI.SetTargetInfo(targetInfo.CharacterData, null, true);

            if (targetInfo.IsAwaken)
            {
                m_completionText.text = Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideComplete);
            }
            else
            {
                m_completionText.text = Singleton<GameData>.Instance.GetString(StringID.UiChaManageAwakenGuideNone);
            }
        }

        public void DisableUI()
        {
            OnHideModelAndSfxInUI();
            SetActive(false);
        }

        public override void OnHideModelAndSfxInUI()
        {
            base.OnHideModelAndSfxInUI();
            m_modelViewUI.OnHideModelAndSfxInUI();
        }

        public override void OnUnHideModelAndSfxInUI()
        {
            base.OnUnHideModelAndSfxInUI();
            m_modelViewUI.OnUnHideModelAndSfxInUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_modelViewUI.CloseUI();
        }
    }
}
