/*
 * Drives the equipment tab of the character box: when enabled for a character, it fills the slot
 * group, the stat panel and, outside visit mode, the equipment list panel, and it keeps the
 * unequipped-count text current. Clicking a slot or a list item opens up to two info popups, one
 * for an equipped item and one for an unequipped item, each placed under its own transform. The
 * popup buttons send equip, unequip, strengthen and sell requests to the EquipmentController
 * singleton, mostly behind confirmation dialogs. Results come back through OnEquipItem,
 * OnUnequipItem, OnResultEquipmentStrengthenSuccess and OnResultEquipmentSell, which update each
 * child panel and close or refresh any popup whose item changed. m_characterInfo is the shared
 * selected character: it is set on selection and cleared on close.
 */
#region Using

using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

#endregion

namespace ProjectRpg.CharacterBoxUI
{
    // 장비 탭 ui
    public class CharacterEquipmentUI : BaseUI, IBoxStateUI
    {
        #region Inspector

        /// <summary>
        /// Shown by SetupUI only outside visit mode, and rechecked whenever viewing a list item
        /// clears a new flag.
        /// </summary>
        [SerializeField] GameObject m_newEquipmentMark;

        [SerializeField] CharacterEquipmentSlotGroupUI m_equipmentSlotGroupUI;
        [SerializeField] CharacterEquipmentCharacterStatUI m_characterStatUI;
        [SerializeField] CharacterEquipmentListPanelUI m_equipmentListPanelUI;

        [SerializeField] Transform m_equippedEquipmentInfoPopupPositionTransform;
        [SerializeField] Transform m_unequippedEquipmentInfoPopupPositionTransform;
        [SerializeField] GameObject m_equipmentInfoPopupPrefab;

        [SerializeField] Text m_curEquipmentCount;
        [SerializeField] Text m_maxEquipmentStorageSize;

        #endregion

        #region Members

        /// <summary>
        /// At most one popup of each kind exists at a time. The field is set when a popup is loaded
        /// and nulled when it is destroyed or reports closing, so a non-null value means a live
        /// popup.
        /// </summary>
        CharacterEquipmentInfoPopupUI m_equippedInfoPopupUI;
        CharacterEquipmentInfoPopupUI m_unequippedInfoPopupUI;

        /// <summary>
        /// True while the strengthen UI opened from this tab is open. That UI calls
        /// OnEquipmentStrengthen through its own success action, so the external strengthen result
        /// is skipped while this is set.
        /// </summary>
        bool m_isOpenEquipmentStrengthenUI = false;

        GameCharacterInfo m_characterInfo;

        #endregion

        #region Properties

        /// <summary>
        /// Opening and closing are both refused while the controller reports it is waiting for a
        /// response.
        /// </summary>
        public bool IsCanOpen => !Singleton<EquipmentController>.Instance.IsWaitResponse;
        public bool IsCanClose => !Singleton<EquipmentController>.Instance.IsWaitResponse;
        /// <summary>
        /// Set by SetupUI. In visit mode the list panel stays hidden, popups get no request
        /// handlers, and the count texts read 0 and /0.
        /// </summary>
        public bool IsVisitMode { get; private set; }

        #endregion

        #region Functions

        /// <summary>
        /// Resets the three child panels and clears the selected character and the strengthen flag.
        /// Existing popups are not touched here.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_equipmentSlotGroupUI.Initialize();
            m_characterStatUI.Initialize();
            m_equipmentListPanelUI.Initialize();

            m_characterInfo = null;
            m_isOpenEquipmentStrengthenUI = false;
        }

        /// <summary>
        /// Call this before EnableStateUI, because EnableStateUI reads IsVisitMode to decide
        /// whether the list panel is shown and set up.
        /// </summary>
        public void SetupUI(bool isVisitMode)
        {
            IsVisitMode = isVisitMode;
            m_newEquipmentMark.SetActive(!IsVisitMode && Singleton<EquipmentController>.Instance.IsExistNewEquipment());
        }

        /// <summary>
        /// Makes the tab visible, then sends the character through the same path as a selection
        /// change, so the slot group, the stats and any open popups all show it.
        /// </summary>
        public void EnableStateUI(GameCharacterInfo characterInfo)
        {
            SetActive(true);
            OnUnHideModelAndSfxInUI();

            m_characterStatUI.EnableStateUI();
            OnEventCharacterSelected(characterInfo);

            m_equipmentListPanelUI.SetActive(!IsVisitMode);
            if (!IsVisitMode)
                m_equipmentListPanelUI.SetupUI();
            RefreshTotalEquipmentCountText();
        }

        /// <summary>
        /// Popups are destroyed before the tab is deactivated, so none outlive the hidden tab.
        /// </summary>
        public void DisableStateUI()
        {
            OnHideModelAndSfxInUI();
            CloseAllEquipmentInfoPopupUIs();

            SetActive(false);
        }

        /// <summary>
        /// Stats are refreshed with null as the second argument, while OnEquipItem passes the item
        /// that was just equipped.
        /// </summary>
        public void OnEventCharacterSelected(GameCharacterInfo characterInfo)
        {
            m_characterInfo = characterInfo;

            m_equipmentSlotGroupUI.SetupUI(m_characterInfo);
            m_characterStatUI.Refresh(m_characterInfo, null);

            // Open popups stay open but are recomputed against the newly selected character.
            if (m_equippedInfoPopupUI != null)
                m_equippedInfoPopupUI.RefreshEquipmentInfo(m_characterInfo);

            if (m_unequippedInfoPopupUI != null)
                m_unequippedInfoPopupUI.RefreshEquipmentInfo(m_characterInfo);
        }

        public void OnEventEffectCover()
        {
        }

        /// <summary>
        /// Handles a completed equip; removeItemUid is not read. Nothing happens until a character
        /// is selected, and the handler logs and stops if the controller no longer knows the item.
        /// </summary>
        public void OnEquipItem(long characterUid, long itemUid, long removeItemUid)
        {
            if (m_characterInfo == null)
                return;

            var equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(itemUid);
            if (equipmentInfo == null)
            {
                DalnoTix.LogError("failed on equip item : not found equipment : " + itemUid);
                return;
            }

            m_equipmentSlotGroupUI.OnEquipItem(characterUid, equipmentInfo);
            m_equipmentListPanelUI.OnEquipItem(equipmentInfo);
            RefreshTotalEquipmentCountText();

            m_characterStatUI.Refresh(m_characterInfo, equipmentInfo);

            // The equipped popup shows whatever sat in this equip type's slot, which was just
            // replaced, so it is closed on a type match. The unequipped popup is closed only if it
            // showed the item that was just equipped.
            if (m_equippedInfoPopupUI != null && m_equippedInfoPopupUI.EquipType == equipmentInfo.Type)
                CloseEquippedEquipmentInfoPopupUI();

            if (m_unequippedInfoPopupUI != null && m_unequippedInfoPopupUI.UID == equipmentInfo.UID)
                CloseUnequippedEquipmentInfoPopupUI();
        }

        /// <summary>
        /// Mirrors OnEquipItem: the slot of the item's type is emptied, the item goes back into the
        /// list, and only an equipped popup showing this exact uid is closed.
        /// </summary>
        public void OnUnequipItem(long characterUid, long itemUid)
        {
            if (m_characterInfo == null)
                return;

            var equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(itemUid);
            if (equipmentInfo == null)
            {
                DalnoTix.LogError("failed on equip item : not found equipment : " + itemUid);
                return;
            }

            m_equipmentSlotGroupUI.OnUnequipItem(characterUid, equipmentInfo.Type);
            m_equipmentListPanelUI.OnUnequipItem(equipmentInfo);
            RefreshTotalEquipmentCountText();

            m_characterStatUI.Refresh(m_characterInfo, null);

            if (m_equippedInfoPopupUI != null && m_equippedInfoPopupUI.UID == equipmentInfo.UID)
                CloseEquippedEquipmentInfoPopupUI();
        }

        /// <summary>
        /// Handles strengthen results that come from outside this tab. They are skipped while this
        /// tab's strengthen UI is open, because that UI already calls OnEquipmentStrengthen.
        /// </summary>
        public void OnResultEquipmentStrengthenSuccess(long itemUid)
        {
            if (m_isOpenEquipmentStrengthenUI)
                return;

            OnEquipmentStrengthen(itemUid);
        }

        /// <summary>
        /// A null or empty list does nothing. Only the unequipped popup is compared against each
        /// sold uid.
        /// </summary>
        public void OnResultEquipmentSell(List<long> sellEquipUidList)
        {
            if (sellEquipUidList == null || sellEquipUidList.Count == 0)
                return;

            m_equipmentListPanelUI.OnResultEquipmentSell(sellEquipUidList);
            RefreshTotalEquipmentCountText();

            foreach (long sellEquipUid in sellEquipUidList)
            {
                if (m_unequippedInfoPopupUI != null && m_unequippedInfoPopupUI.UID == sellEquipUid)
                    CloseUnequippedEquipmentInfoPopupUI();
            }
        }
        
        /// <summary>
        /// 장비 일괄 판매 버튼 누르면 장비 일괄 판매 UI 열기
        /// </summary>
        public void OnClickEquipmentSellButton()
        {
            // Ignored while a response is pending. Popups are closed before the sell UI opens on
            // top of the tab.
            if (Singleton<EquipmentController>.Instance.IsWaitResponse)
                return;

            CloseAllEquipmentInfoPopupUIs();

            var charEquipSellUI = UIManager.Instance.LoadUI<CharacterEquipmentSellUI>();
            if (charEquipSellUI != null)
                charEquipSellUI.OpenUI(m_characterInfo, EquipType.Necklace);
        }
        
        /// <summary>
        /// 장비분해 버튼 클릭시
        /// </summary>
        public void OnClickEquipmentDisassemblyButton()
        {
            // This button only shows the "preparing update" notice; no disassembly request is
            // made.
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupPreparingUpdate));
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// On a slot click, the popups are refreshed only when the slot holds an item, but the list
        /// panel is told the slot's type either way.
        /// </summary>
        void OnEventEquipmentSlotUI(EquipType equipType, EquipmentInfo equipmentInfo)
        {
            if (equipmentInfo != null)
                RefreshEquipmentInfoPopupUIs(equipmentInfo);

            m_equipmentListPanelUI.OnEventEquipmentSlotUI(equipType);
        }

        /// <summary>
        /// Viewing a new item clears its new flag and its list mark first. The tab-level mark is
        /// then recomputed, so it turns off once the last new item has been viewed.
        /// </summary>
        void OnEventEquipmentListItemUI(long equipmentUid)
        {
            var equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(equipmentUid);
            if (equipmentInfo == null)
                return;

            bool isNewEquipment = Singleton<EquipmentController>.Instance.IsNewEquipment(equipmentUid);
            if (isNewEquipment)
            {
                Singleton<EquipmentController>.Instance.ClearNewEquipCheck(equipmentInfo);
                m_equipmentListPanelUI.RefreshNewMark(equipmentInfo);
                m_newEquipmentMark.SetActive(Singleton<EquipmentController>.Instance.IsExistNewEquipment());
            }

            RefreshEquipmentInfoPopupUIs(equipmentInfo);
        }

        /// <summary>
        /// Equip-button handler for the popups; isReqEquip chooses equip or unequip. Asking to
        /// equip an item that is already equipped, or to unequip one that is not, does nothing.
        /// </summary>
        void OnEventReqEquipEquipment(bool isReqEquip, long equipmentUid)
        {
            if (Singleton<EquipmentController>.Instance.IsWaitResponse)
                return;

            var equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(equipmentUid);
            if (equipmentInfo == null)
                return;

            if (isReqEquip)
            {
                // 장착 요청
                if (!equipmentInfo.IsEquipped)
                {
                    // The character's current item of the same type picks the dialog text: the
                    // change text if the slot is occupied, the plain equip text if it is empty. It
                    // is also passed on so ReqEquipItem can warn before replacing it.
                    EquipmentInfo equippedItem = m_characterInfo.GetEquipmentInfo(equipmentInfo.Data.EquipType);
                    string msg = equippedItem != null ? Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemChange) : Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemEquip);
                    UIManager.Instance.OpenSystemDialog(msg, () => { ReqEquipItem(m_characterInfo, equipmentInfo, equippedItem); });
                }
            }
            else
            {
                // 장착 해제 요청
                if (equipmentInfo.IsEquipped)
                {
                    // Unequipping moves the item into the list counted by UnequippedCount, so it
                    // is refused when the controller reports IsFull.
                    if (Singleton<EquipmentController>.Instance.IsFull)
                    {
                        // 보유 가능한 수량 초과, 해제 불가
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEquipmentMaxKeepCantProgress));
                        return;
                    }

                    // The gold cost depends on the item's rank and becomes 0 during the discount
                    // server event or when the free strip build flag is set; the dialog shows that
                    // final amount.
                    int gemAmount = Singleton<GameData>.Instance.GetEquipmentStripCost(equipmentInfo.Rank);

                    // 장비 할인 이벤트
                    var discountOngoingEvt = Singleton<GameEventManager>.Instance.IsOngoingServerEvent(ServerEventType.DiscountUnequipCost);
                    if (discountOngoingEvt || BuildFlag.IsStripEquipmentFree)
                        gemAmount = 0;

                    // The final cost is formatted into the localized strip message, and the
                    // unequip request is sent only from the dialog's callback.
                    string msg = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemStrip), gemAmount);
                    UIManager.Instance.OpenSystemDialog(msg, () => { Singleton<EquipmentController>.Instance.ReqUnequipItem(m_characterInfo, equipmentInfo); });
                }
            }
        }

        /// <summary>
        /// The strengthen button is ignored while a response is pending. An unknown uid is logged
        /// and dropped.
        /// </summary>
        void OnEventReqEquipmentStrengthen(long equipmentUid)
        {
            if (Singleton<EquipmentController>.Instance.IsWaitResponse)
                return;

            var equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(equipmentUid);
            if (equipmentInfo == null)
            {
                DalnoTix.LogError("failed event req equip strengthen : invalid equip uid " + equipmentUid);
                return;
            }

            // Level 15 is treated as the cap. For example, an item at level 15 only gets the
            // max-enchant alert, and the strengthen UI is never loaded.
            if (equipmentInfo.StrengthenLevel >= 15)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemEnchantMax));
                return;
            }

            var equipmentStrengthenUI = UIManager.Instance.LoadUI<EquipmentStrengthenUI>();
            if (equipmentStrengthenUI != null)
            {
                equipmentStrengthenUI.OpenUI(equipmentInfo, m_characterInfo);
                // The flag is cleared by the close action subscribed below. Successes inside the
                // strengthen UI reach OnEquipmentStrengthen directly through its success action.
                m_isOpenEquipmentStrengthenUI = true;

                equipmentStrengthenUI.OnActionCloseUI += () => m_isOpenEquipmentStrengthenUI = false;
                equipmentStrengthenUI.OnActionEquipmentStrengthenSuccess += OnEquipmentStrengthen;
            }
        }

        /// <summary>
        /// Shared refresh after a strengthen. The list entry is always updated; the slot and stats
        /// only when the item is equipped; and any popup showing this uid is given the fresh info.
        /// </summary>
        void OnEquipmentStrengthen(long itemUid)
        {
            var equipmentInfo = Singleton<EquipmentController>.Instance.GetEquipmentInfo(itemUid);
            if (equipmentInfo == null)
            {
                DalnoTix.LogError("failed on equipment strengthen : not found equipment : " + itemUid);
                return;
            }

            m_equipmentListPanelUI.OnEquipmentStrengthen(equipmentInfo);

            if (equipmentInfo.IsEquipped)
            {
                m_equipmentSlotGroupUI.OnEquipmentStrengthen(equipmentInfo);
                m_characterStatUI.Refresh(m_characterInfo, null);
            }

            if (m_equippedInfoPopupUI != null && m_equippedInfoPopupUI.UID == itemUid)
                m_equippedInfoPopupUI.SetEquipmentInfo(equipmentInfo, m_characterInfo);

            if (m_unequippedInfoPopupUI != null &&  m_unequippedInfoPopupUI.UID == itemUid)
                m_unequippedInfoPopupUI.SetEquipmentInfo(equipmentInfo, m_characterInfo);
        }

        /// <summary>
        /// Forwards the sell request to the controller; the outcome arrives through
        /// OnResultEquipmentSell.
        /// </summary>
        void OnEventReqEquipmentSell(long equipmentUid)
        {
            Singleton<EquipmentController>.Instance.ReqEquipmentSell(equipmentUid);
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Popups are torn down first. The selected character is then cleared so the equip and
        /// unequip result handlers return early, and finally the child panels close.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            CloseAllEquipmentInfoPopupUIs();
            
            m_characterInfo = null;

            m_equipmentSlotGroupUI.CloseUI();
            m_characterStatUI.CloseUI();
            m_equipmentListPanelUI.CloseUI();
        }

        /// <summary>
        /// The slot and list click actions are subscribed here and removed in OnUnchainActions. The
        /// two methods must stay matched, or handlers would run twice.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_equipmentSlotGroupUI.OnActionClickEquipmentSlot += OnEventEquipmentSlotUI;
            m_equipmentListPanelUI.OnActionClickListItem += OnEventEquipmentListItemUI;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_equipmentSlotGroupUI.OnActionClickEquipmentSlot -= OnEventEquipmentSlotUI;
            m_equipmentListPanelUI.OnActionClickListItem -= OnEventEquipmentListItemUI;
        }

        /// <summary>
        /// Visit mode shows 0 and /0. Otherwise the text is the controller's unequipped count over
        /// its MaxStorageSize, for example 37 and /200.
        /// </summary>
        void RefreshTotalEquipmentCountText()
        {
            if (IsVisitMode)
            {
                m_curEquipmentCount.text = "0";
                m_maxEquipmentStorageSize.text = "/0";
                return;
            }

            m_curEquipmentCount.text = Singleton<EquipmentController>.Instance.UnequippedCount.ToString();
            m_maxEquipmentStorageSize.text = $"/{Singleton<EquipmentController>.Instance.MaxStorageSize}";
        }

        /// <summary>
        /// IsEquipped picks which popup is used. An existing popup is reused and one is created on
        /// first use. A popup of the other kind showing the same uid is closed, so one item never
        /// appears in both.
        /// </summary>
        void RefreshEquipmentInfoPopupUIs(EquipmentInfo equipmentInfo)
        {
            var parentTransform = GetEquipmentInfoPopupUiParentTransform(equipmentInfo.IsEquipped);
            
            if (equipmentInfo.IsEquipped)
            {
                if (m_equippedInfoPopupUI == null)
                {
                    m_equippedInfoPopupUI = LoadEquipmentInfoPopupUI(parentTransform.gameObject);
                    m_equippedInfoPopupUI.OnActionCloseUI += () => { m_equippedInfoPopupUI = null;  };
                }

                m_equippedInfoPopupUI.SetEquipmentInfo(equipmentInfo, m_characterInfo);

                if (m_unequippedInfoPopupUI != null && m_unequippedInfoPopupUI.UID == equipmentInfo.UID)
                    CloseUnequippedEquipmentInfoPopupUI();
            }
            else
            {
                if (m_unequippedInfoPopupUI == null)
                {
                    m_unequippedInfoPopupUI = LoadEquipmentInfoPopupUI(parentTransform.gameObject);
                    // Closing the unequipped popup also clears the slot target mark by passing
                    // EquipType.None.
                    m_unequippedInfoPopupUI.OnActionCloseUI += () =>
                    {
                        m_unequippedInfoPopupUI = null;
                        m_equipmentSlotGroupUI.EnableEquipTargetMark(EquipType.None);
                    };
                }

                m_unequippedInfoPopupUI.SetEquipmentInfo(equipmentInfo, m_characterInfo);
                // The close handler clears the list target mark for this uid. It is set again on
                // every refresh, so it follows the item that is shown now.
                m_unequippedInfoPopupUI.SetCloseInfoPopupActionHandler(() => { m_equipmentListPanelUI.EnableTargetMark(false, equipmentInfo.UID); });

                // While the unequipped popup shows an item, that item in the list and the slot of
                // its type are both marked as the target.
                m_equipmentListPanelUI.EnableTargetMark(true, equipmentInfo.UID);
                m_equipmentSlotGroupUI.EnableEquipTargetMark(equipmentInfo.Type);

                if (m_equippedInfoPopupUI != null && m_equippedInfoPopupUI.UID == equipmentInfo.UID)
                    CloseEquippedEquipmentInfoPopupUI();
            }
        }

        /// <summary>
        /// Loads the popup prefab under the given parent. The request buttons are wired only
        /// outside visit mode, so a popup opened while visiting sends no requests.
        /// </summary>
        CharacterEquipmentInfoPopupUI LoadEquipmentInfoPopupUI(GameObject parentObject)
        {
            var infoPopupUI = UIManager.Instance.LoadUI<CharacterEquipmentInfoPopupUI>(m_equipmentInfoPopupPrefab, parentObject);

            infoPopupUI.SetupUI(IsVisitMode);

            if (!IsVisitMode)
            {
                infoPopupUI.OnActionClickEquipButton   += OnEventReqEquipEquipment;
                infoPopupUI.OnActionClickStrengthenButton += OnEventReqEquipmentStrengthen;
                infoPopupUI.OnActionClickSellButton    += OnEventReqEquipmentSell;
            }

            return infoPopupUI;
        }

        void CloseAllEquipmentInfoPopupUIs()
        {
            CloseEquippedEquipmentInfoPopupUI();
            CloseUnequippedEquipmentInfoPopupUI();
        }

        /// <summary>
        /// Destroys the popup and nulls the field, so later null checks see that no popup is open.
        /// </summary>
        void CloseEquippedEquipmentInfoPopupUI()
        {
            if (m_equippedInfoPopupUI != null)
            {
                m_equippedInfoPopupUI.DestroyUI();
                m_equippedInfoPopupUI = null;
            }
        }

        void CloseUnequippedEquipmentInfoPopupUI()
        {
            if (m_unequippedInfoPopupUI != null)
            {
                m_unequippedInfoPopupUI.DestroyUI();
                m_unequippedInfoPopupUI = null;
            }
        }

        Transform GetEquipmentInfoPopupUiParentTransform(bool isEquipped)
        {
            Transform parentTransform = isEquipped ? m_equippedEquipmentInfoPopupPositionTransform : m_unequippedEquipmentInfoPopupPositionTransform;
            return parentTransform;
        }

        /// <summary>
        /// If the item being replaced passes IsGoodEquipment, a second warning dialog is shown, and
        /// both the request and the sound run in its callback. Otherwise the request goes out at
        /// once, and the sound plays when ReqEquipItem returns true.
        /// </summary>
        void ReqEquipItem(GameCharacterInfo characterInfo, EquipmentInfo equipmentInfo, EquipmentInfo equippedItem)
        {
            bool isSuccess = false;
            if (equippedItem != null && Singleton<EquipmentController>.Instance.IsGoodEquipment(equippedItem))
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemDisappear),
                    () =>
                    {
                        if (Singleton<EquipmentController>.Instance.ReqEquipItem(characterInfo, equipmentInfo))
                            SoundManager.PlaySFX("SE_Common_Item_Get");
                    });
            }
            else
            {
                isSuccess = Singleton<EquipmentController>.Instance.ReqEquipItem(characterInfo, equipmentInfo);
            }

            if (isSuccess)
                SoundManager.PlaySFX("SE_Common_Item_Get");
        }

        #endregion

        /// <summary>
        /// Serializable so Unity can store it in the Inspector. It groups an equip type with its
        /// tab toggle and count text.
        /// </summary>
        [System.Serializable]
        public class EquipmentTabInfo
        {
            public EquipType Type;
            public Toggle TabToggle;
            public Text CountText;
        }
    }
}
