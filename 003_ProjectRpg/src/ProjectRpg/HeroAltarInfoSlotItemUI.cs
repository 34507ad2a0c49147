/*
 * One slot of the altar recipe panel. It shows a character at a given rank, level and strengthen
 * level, and has a selected marker and a dimming overlay. It reports clicks and tooltip hover as
 * the character's ID, and its owner decides what selected and disabled mean.
 */
namespace ProjectRpg
{ 
    public class HeroAltarInfoSlotItemUI : CharacterBaseSlotUI
    {
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_selectObject;
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_disableObject;
        
        public event System.Action<ChrID> OnActionShowTooltip;
        public event System.Action OnActionHideTooltip;
        public event System.Action<ChrID> OnActionSelectSlot;

        /// <summary>
        /// Both markers are hidden on reset, and each one is only touched when it is assigned in
        /// the inspector.
        /// </summary>
        public override void ResetUI()
        {
            base.ResetUI();
            
            if (m_selectObject != null)
            {
                m_selectObject.SetActive(false);
            }

            if (m_disableObject != null)
            {
                m_disableObject.SetActive(false);
            }
        }

        public void SetUp(CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken)
        {
            SetCharacterInfo(characterData, rank, level, strengthenLevel, isAwaken, false);
        }

        public void Select(bool isSelect)
        {
            m_selectObject.SetActive(isSelect);
        }

        public void SetDisable(bool disable)
        {
            m_disableObject.SetActive(disable);
        }
        
        public void OnClickItem()
        {
            OnActionSelectSlot?.Invoke(CharacterData.ID);
        }
        
        public void OnShowTooltip()
        {
            OnActionShowTooltip?.Invoke(CharacterData.ID);
        }

        public void OnHideTooltip()
        {
            OnActionHideTooltip?.Invoke();
        }
    }
}
