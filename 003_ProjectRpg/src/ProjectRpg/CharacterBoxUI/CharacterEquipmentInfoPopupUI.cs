/*
 * Popup that shows one equipment item and offers equip, unequip, strengthen and sell actions,
 * passing the item's UID to listeners through events. SetupUI fixes visit mode first.
 * SetEquipmentInfo then shows either the equip or the unequip button from the item's state, but
 * only outside visit mode, so SetupUI has to come before it. Closing clears every action listener
 * and runs the close handler once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 장비 정보팝업
namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterEquipmentInfoPopupUI : EquipmentInfoBaseUI
    {
        #region [ Member methods and variables ]

        public event Action<long> OnActionClickStrengthenButton;

        public event Action<long> OnActionClickModificationButton;

        public event Action<bool, long> OnActionClickEquipButton;

        public event Action<long> OnActionClickSellButton;

        private event Action OnActionCloseInfoPopup;

        [SerializeField]
        private Text m_equipButtonText;

        [SerializeField]
        private GameObject m_equipButtonObject;

        [SerializeField]
        private GameObject m_unequipButtonObject;

        [SerializeField]
        private GameObject m_strengthenButtonObject;

        [SerializeField]
        private GameObject m_modificationButtonObject;

        [SerializeField]
        private GameObject m_sellButtonObject;

        [SerializeField]
        private GameObject m_equipMarkFrameObject;

        /// <summary>
        /// The last non-null item passed to SetEquipmentInfo; while it is null, the properties
        /// below return defaults.
        /// </summary>
        private EquipmentInfo m_equipmentInfo;

        /// <summary>
        /// -1 when no item is set, so a click before any item is shown sends -1 to listeners.
        /// </summary>
        public long UID
        {
            get
            {
                if (m_equipmentInfo == null)
                {
                    return -1;
                }

                return m_equipmentInfo.UID;
            }
        }

        public bool IsEquipped
        {
            get
            {
                if (m_equipmentInfo == null)
                {
                    return false;
                }

                return m_equipmentInfo.IsEquipped;
            }
        }

        public EquipType EquipType
        {
            get
            {
                if (m_equipmentInfo == null)
                {
                    return global::EquipType.None;
                }

                return m_equipmentInfo.Type;
            }
        }

        public bool IsVisitMode { get; private set; }

        /// <summary>
        /// In visit mode every action button is hidden, and the modification button is hidden in
        /// both modes. Outside visit mode, SetEquipmentInfo later resets the equip, unequip and
        /// sell buttons, while the strengthen button keeps this setting.
        /// </summary>
        public void SetupUI(bool isVisitMode)
        {
            IsVisitMode = isVisitMode;

            m_equipButtonObject.SetActive(!IsVisitMode);
            m_unequipButtonObject.SetActive(!IsVisitMode);
            m_strengthenButtonObject.SetActive(!IsVisitMode);
            m_modificationButtonObject.SetActive(false);
            m_sellButtonObject.SetActive(!IsVisitMode);
        }

        /// <summary>
        /// A null item still reaches the base class but leaves the stored item and the buttons
        /// unchanged.
        /// </summary>
        public override void SetEquipmentInfo(EquipmentInfo equipmentInfo, GameCharacterInfo ownerCharacterInfo = null)
        {
            base.SetEquipmentInfo(equipmentInfo, ownerCharacterInfo);

            if (equipmentInfo == null)
            {
                return;
            }

            m_equipmentInfo = equipmentInfo;

            m_equipMarkFrameObject.SetActive(m_equipmentInfo.IsEquipped);

            if (IsVisitMode == false)
            {
                m_equipButtonObject.SetActive(!m_equipmentInfo.IsEquipped);
                m_unequipButtonObject.SetActive(m_equipmentInfo.IsEquipped);
                m_sellButtonObject.SetActive(!m_equipmentInfo.IsEquipped);
            }
        }

        /// <summary>
        /// Re-applies the stored item with a different owner character.
        /// </summary>
        public void RefreshEquipmentInfo(GameCharacterInfo curCharacterInfo)
        {
            this.SetEquipmentInfo(m_equipmentInfo, curCharacterInfo);
        }

        /// <summary>
        /// Replaces any earlier handler instead of adding to it.
        /// </summary>
        public void SetCloseInfoPopupActionHandler(Action onActionCloseInfoPopup)
        {
            this.OnActionCloseInfoPopup = onActionCloseInfoPopup;
        }

        #region Events

        private void OnEventBackButton()
        {
            this.DestroyUI();
        }

        public void OnClickCloseButton()
        {
            this.DestroyUI();
        }

        public void OnClickStrengthenButton()
        {
            if (this.OnActionClickStrengthenButton != null)
            {
                this.OnActionClickStrengthenButton(UID);
            }
        }

        public void OnClickModificationButton()
        {
            if (this.OnActionClickModificationButton != null)
            {
                this.OnActionClickModificationButton(UID);
            }
        }

        /// <summary>
        /// Passes the opposite of the current state, so true asks to equip and false asks to
        /// unequip.
        /// </summary>
        public void OnClickEquipButton()
        {
            if (this.OnActionClickEquipButton != null)
            {
                this.OnActionClickEquipButton(!IsEquipped, UID);
            }
        }

        public void OnClickSellButton()
        {
            if (this.OnActionClickSellButton != null)
            {
                this.OnActionClickSellButton(UID);
            }
        }

        /// <summary>
        /// Drops the stored item and every listener so a closed popup raises nothing more; the
        /// close handler is cleared after it runs, so it fires only once.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_equipmentInfo = null;

            this.OnActionClickStrengthenButton = null;
            this.OnActionClickModificationButton = null;
            this.OnActionClickEquipButton = null;
            this.OnActionClickSellButton = null;

            if (this.OnActionCloseInfoPopup != null)
            {
                this.OnActionCloseInfoPopup();
                this.OnActionCloseInfoPopup = null;
            }
        }

        #endregion

        #region Unity Standard Methods

        /// <summary>
        /// The back-button subscription lasts only while the popup is enabled, so a disabled popup
        /// does not react to it.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            UIManager.BackButtonEvent += this.OnEventBackButton;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            UIManager.BackButtonEvent -= this.OnEventBackButton;
        }

        #endregion

        #endregion
    }
}
