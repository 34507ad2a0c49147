/*
 * Creates, reuses and closes the tooltip windows that TooltipEventTrigger asks for. Four kinds are
 * supported: skill text, item text, character info, and equipment or item info. Each window is
 * loaded through UIManager on the requested layer the first time it is shown, then cached in a
 * field and reused. Each Show method returns early on a None layer or empty input, fills the
 * window, shows it and resets its depth. A window that closes itself clears its field through its
 * OnActionCloseUI handler. The Hide methods destroy the window and clear the field themselves, so
 * the next show loads a new one.
 */
using GameLogic;

using UnityEngine; 

namespace ProjectRpg
{
    public class TooltipManager : Singleton<TooltipManager>
    {
        // 툴팁
        private TooltipUI m_tooltipObject;
        /// <summary>
        /// Each cached UI is created on first show and reused afterwards. Its close handler sets
        /// the field back to null. The skill and item-text tooltips share m_tooltipObject above.
        /// </summary>
        private CommonCharacterInfoUI m_chrTooltipUI;
        private CommonEquipInfoUI m_equipInfoTooltipUI;
        private CommonItemInfoUI m_itemInfoTooltipUI;

        public void Initialize()
        {
        }

        // 스킬 툴팁 관련
        public void ShowSkillTooltip(UILayer uiLayer, GameObject baseGameObject, SkillID skillID, int level, bool isClickEvent = true)
        {
            if (uiLayer == UILayer.None)
            {
                return;
            }

            if (skillID == SkillID.None)
            {
                return;
            }

            // The layer matters only on the first load. Later calls reuse the existing window
            // whatever uiLayer is passed. The close handler is subscribed only here, once per
            // created instance.
            if (m_tooltipObject == null)
            {
                m_tooltipObject = UIManager.Instance.LoadUI<TooltipUI>(uiLayer);
                m_tooltipObject.OnActionCloseUI += ClearSkillTooltip;
            }

            if (m_tooltipObject != null)
            {
                m_tooltipObject.SetSkillData(skillID, level);
                m_tooltipObject.ShowTooltip(baseGameObject);

                SetTooltipDepth(m_tooltipObject.gameObject);
            }
        }

        /// <summary>
        /// This destroys the shared TooltipUI, so it also closes an item-text tooltip that has
        /// replaced the skill content.
        /// </summary>
        public void HideSkillTooltip()
        {
            if (m_tooltipObject != null)
            {
                m_tooltipObject.DestroyUI();
                m_tooltipObject = null;
            }
        }

        // 일반 텍스트 툴팁 관련
        public void ShowItemTextTooltip(UILayer uiLayer, GameObject baseGameObject, ItemType itemType, int itemID, bool isClickEvent = true)
        {
            if (uiLayer == UILayer.None)
            {
                return;
            }

            // An item ID of 0 is treated as no item, and nothing is shown.
            if (itemID == 0)
            {
                return;
            }

            if (m_tooltipObject == null)
            {
                m_tooltipObject = UIManager.Instance.LoadUI<TooltipUI>(uiLayer);
                // Item-text tooltips reuse the skill tooltip's instance and close handler, so
                // showing one replaces the other's text.
                m_tooltipObject.OnActionCloseUI += ClearSkillTooltip;
            }

            if (m_tooltipObject != null)
            {
                m_tooltipObject.SetItemData(itemType, itemID);
                m_tooltipObject.ShowTooltip(baseGameObject);

                SetTooltipDepth(m_tooltipObject.gameObject);
            }
        }

        public void HideItemTextTooltip()
        {
            if (m_tooltipObject != null)
            {
                m_tooltipObject.DestroyUI();
                m_tooltipObject = null;
            }
        }


        // 캐릭터 툴팁 관련
        public void ShowChracterTooltip(UILayer uiLayer, CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken, CharacterEquipmentData[] characterEquipmentDatas)
        {
            if (uiLayer == UILayer.None)
            {
                return;
            }

            if (characterData == null)
            {
                return;
            }

            // Character, equipment and item-info windows are made visible with SetActive rather
            // than positioned next to the source object the way TooltipUI.ShowTooltip does it.
            if (m_chrTooltipUI == null)
            {
                m_chrTooltipUI = UIManager.Instance.LoadUI<CommonCharacterInfoUI>(uiLayer);
                m_chrTooltipUI.OnActionCloseUI += ClearChrTooltip;
            }

            if (m_chrTooltipUI != null)
            {
                m_chrTooltipUI.Setup(characterData, rank, level, strengthenLevel, isAwaken, characterEquipmentDatas);
                m_chrTooltipUI.SetActive(true);
                

                SetTooltipDepth(m_chrTooltipUI.gameObject);
            }
        }

        public void HideChracterTooltip()
        {
            if (m_chrTooltipUI != null)
            {
                m_chrTooltipUI.DestroyUI();
                m_chrTooltipUI = null;
            }
        }


        // 장비 정보 툴팁 관련
        public void ShowEquipmentInfoTooltip(UILayer uiLayer, EquipmentInfo equipmentInfo, GameCharacterInfo ownerGameCharacterInfo, bool isClickEvent = true)
        {
            if (uiLayer == UILayer.None)
            {
                return;
            }

            if (equipmentInfo == null)
            {
                return;
            }

            if (m_equipInfoTooltipUI == null)
            {
                m_equipInfoTooltipUI = UIManager.Instance.LoadUI<CommonEquipInfoUI>(uiLayer);
                m_equipInfoTooltipUI.OnActionCloseUI += ClearEquipInfoTooltip;
            }

            if (m_equipInfoTooltipUI != null)
            {
                m_equipInfoTooltipUI.SetEquipmentInfo(equipmentInfo, ownerGameCharacterInfo);
                m_equipInfoTooltipUI.SetActive(true);                

                SetTooltipDepth(m_equipInfoTooltipUI.gameObject);
            }
        }

        // 아이템  정보 툴팁 관련
        public void ShowItemInfoTooltip(UILayer uiLayer, ItemType itemType, int itemID, bool isClickEvent = true)
        {
            if (uiLayer == UILayer.None)
            {
                return;
            }

            if (itemType == ItemType.None)
            {
                return;
            }

            if (m_itemInfoTooltipUI == null)
            {
                m_itemInfoTooltipUI = UIManager.Instance.LoadUI<CommonItemInfoUI>(uiLayer);
                m_itemInfoTooltipUI.OnActionCloseUI += ClearItemInfoTooltip;
            }

            if (m_itemInfoTooltipUI != null)
            {
                m_itemInfoTooltipUI.Setup(itemType, itemID);
                m_itemInfoTooltipUI.SetActive(true);

                // Only non-click shows change the button, turning it off. Click shows leave it as
                // it is.
                if (!isClickEvent)
                {
                    m_itemInfoTooltipUI.SetBtnActive(false);
                }

                SetTooltipDepth(m_itemInfoTooltipUI.gameObject);
            }
        }

        public void HideEquipmentInfoTooltip()
        {
            if (m_equipInfoTooltipUI != null)
            {
                m_equipInfoTooltipUI.DestroyUI();
                m_equipInfoTooltipUI = null;
            }
        }

        public void HideItemInfoTooltip()
        {
            if (m_itemInfoTooltipUI != null)
            {
                m_itemInfoTooltipUI.DestroyUI();
                m_itemInfoTooltipUI = null;
            }
        }

        #region private 메서드
        /// <summary>
        /// These run on each window's OnActionCloseUI. They only drop the reference and destroy
        /// nothing.
        /// </summary>
        private void ClearChrTooltip()
        {
            m_chrTooltipUI = null;
        }

        private void ClearEquipInfoTooltip()
        {
            m_equipInfoTooltipUI = null;
        }

        private void ClearSkillTooltip()
        {
            m_tooltipObject = null;
        }

        private void ClearItemInfoTooltip()
        {
            m_itemInfoTooltipUI = null;
        }

        // 툴팁끼리 겹치지 않도록 깊이 조절
        private void SetTooltipDepth(GameObject tooltipObject)
        {
            // Every show sets the window's local z to the fixed value -1500 and keeps x and y.
            Vector3 pos = tooltipObject.transform.localPosition;
            pos.z = -1500;
            tooltipObject.transform.localPosition = pos;
        }
        #endregion

    }
}
