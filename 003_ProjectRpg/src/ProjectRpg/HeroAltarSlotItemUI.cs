/*
 * A character slot that shows a character, or resets when given null, and starts with its selected
 * marker off. On click it lights the marker and reports the character's ID; its subscribers are
 * cleared on close.
 */
namespace ProjectRpg
{
    public class HeroAltarSlotItemUI : CharacterBaseSlotUI
    {
        [UnityEngine.SerializeField]
        UnityEngine.GameObject m_selectObject;

        public event System.Action<ChrID> OnActionClicSlot;

        public override void ResetUI()
        {
            base.ResetUI();
            m_selectObject.SetActive(false);
        }

        public void SetUp(CharacterData characterData)
        {
            if (characterData != null)
            {
                SetCharacterInfo(characterData);
            }
            else
            {
                ResetUI();
            }
            
            m_selectObject.SetActive(false);
            TooltipUtil.SetTooltip(gameObject, characterData);
        }

        public void SetSelect(bool select)
        {
            m_selectObject.SetActive(select);
        }

        public void OnClickItem()
        {
            // The marker lights before the event fires, so a listener can still turn it off with
            // SetSelect(false).
            m_selectObject.SetActive(true);
            OnActionClicSlot?.Invoke(CharacterData.ID);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            OnActionClicSlot = null;
        }
    }
}
