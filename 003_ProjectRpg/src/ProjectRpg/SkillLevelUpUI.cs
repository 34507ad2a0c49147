/*
 * Pops up a skill level-up notice with the skill icon and a localized level-and-name line, and
 * raises OnActionClickUI when the player taps it to dismiss it. Taps are ignored until
 * OnCompleteOpen has been called, unless the notice was already visible when EnableUI showed it
 * again.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SkillLevelUpUI : BaseUI
    {
        [SerializeField]
        private RawImage m_icon;

        [SerializeField]
        private Text m_nameText;

        public event System.Action OnActionClickUI;

        private bool m_isCompleteOpen = false;

        public override void Initialize()
        {
            base.Initialize();
            m_isCompleteOpen = false;

            SetActive(false);
        }

        public bool EnableUI(SkillID skillID, int level, ElementalType elementalType)
        {
            SkillResourceData skillResourceData = GameData.Instance.GetSkillResourceData(skillID);
            // Without resource data nothing is shown, and false tells the caller that the notice
            // did not open.
            if(null == skillResourceData)
            {
                return false;
            }
            // Read before SetActive(true). A notice that was already on screen accepts taps at
            // once, while a newly shown one waits for OnCompleteOpen.
            m_isCompleteOpen = IsActive();
            SetActive(true);

            m_icon.texture = GameData.Instance.GetSkillIcon(skillResourceData, elementalType);
            m_nameText.text = string.Format("{0}{1} {2}", GameData.Instance.GetString(StringID.UiCommonLv), level, GameData.Instance.GetString(skillResourceData.Name));

            return true;
        }

        public void OnClickUI()
        {
            if(false == m_isCompleteOpen)
            {
                return;
            }

            SetActive(false);

            if(null != OnActionClickUI)
            {
                OnActionClickUI();
            }
        }

        public void OnCompleteOpen()
        {
            m_isCompleteOpen = true;
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Dropping all subscribers keeps a closed notice from calling handlers that were
            // attached for an earlier use.
            OnActionClickUI = null;
        }
    }
}
