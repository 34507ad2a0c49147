/*
 * Popup that lets the player unlock more character-box or hero-storage slots for gold or cash.
 * SetupUI reads the current unlocked count, looks up the current and next slot table rows, and
 * fills in the texts and costs; if either row is missing, the popup destroys itself. A button
 * press sends an unlock request that depends on m_type and raises m_isWaitResponse, which blocks
 * closing and further presses. Both unlock-result events from GameCharacterManager are subscribed
 * in OnChainActions. Either result destroys the popup, and on success a dialog shows the old and
 * new counts kept from setup. SetupUI must therefore run before any button press.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 슬롯 확장 UI
    /// </summary>
    public class SlotExtendUI : PopupBaseUI
    {
        /// <summary>
        /// 슬롯 확장 타입
        /// </summary>
        public enum SlotExtendType
        {
            /// <summary>
            /// 영웅 상자
            /// </summary>
            CharacterBox,

            /// <summary>
            /// 창고
            /// </summary>
            HeroStorage,
        }

        [SerializeField]
        private Text m_titleText = null;

        [SerializeField]
        private Text m_slotExtendInfoText = null;

        [SerializeField]
        private Text m_descText = null;

        [SerializeField]
        private Text m_goldButtonText = null;

        [SerializeField]
        private Text m_goldCostText = null;

        [SerializeField]
        private Text m_cashButtonText = null;

        [SerializeField]
        private Text m_cashCostText = null;

        /// <summary>
        /// Chosen in SetupUI; it selects which table and request are used. Before SetupUI it holds
        /// the first enum member, CharacterBox.
        /// </summary>
        private SlotExtendUI.SlotExtendType m_type;
        /// <summary>
        /// Captured at setup and not re-read, so the success message shows the counts as they were
        /// when the popup opened.
        /// </summary>
        private int m_curSlotCount = 0;
        /// <summary>
        /// Taken from the next table row's SlotNum. For example, with current 50 and a next row of
        /// 60, the popup shows 50 to 60 and the buttons offer 10 slots.
        /// </summary>
        private int m_nextSlotCount = 0;
        /// <summary>
        /// Set when a request is sent and reset only by SetupUI. While it is set, close, back, gold
        /// and cash presses are all ignored until a result handler destroys the popup.
        /// </summary>
        private bool m_isWaitResponse = false;


        /// <summary>
        /// SetupUI
        /// </summary>
        /// <param name="type"></param>
        public void SetupUI(SlotExtendUI.SlotExtendType type)
        {
            m_type = type;
            // Cleared so that a popup set up again does not stay locked from an earlier request.
            m_isWaitResponse = false;

            switch (type)
            {
                case SlotExtendType.CharacterBox:
                    {
                        // A missing table row means no valid offer, so the popup is removed
                        // instead of showing half-filled texts.
                        if (false == SetupCharacterBoxType())
                        {
                            DestroyUI();
                            return;
                        }
                    }
                    break;

                case SlotExtendType.HeroStorage:
                    {
                        if (false == SetupCharacterStorageType())
                        {
                            DestroyUI();
                            return;
                        }
                    }
                    break;

                // Reached only by a value outside the two defined members, such as a cast integer.
                // It is logged, and the popup is destroyed.
                default:
                    {
                        DalnoTix.LogError("error : invalid slot extend type : " + type, true);
                        DestroyUI();
                    }
                    return;
            }
        }

        /// <summary>
        /// OnClickCloseButton
        /// </summary>
        public void OnClickCloseButton()
        {
            // Closing is refused while a request is pending, so the popup stays until a result
            // handler removes it.
            if (true == m_isWaitResponse)
            {
                return;
            }

            DestroyUI();
        }

        /// <summary>
        /// OnClickGoldButton
        /// </summary>
        public void OnClickGoldButton()
        {
            // Also checks GameRequest.IsWait, so no second request starts while any other request
            // from the game is still outstanding.
            if (Singleton<GameRequest>.Instance.IsWait || true == m_isWaitResponse)
            {
                return;
            }

            ReqUnlockSlot(false);
        }

        /// <summary>
        /// OnClickCashButton
        /// </summary>
        public void OnClickCashButton()
        {
            if (Singleton<GameRequest>.Instance.IsWait || true == m_isWaitResponse)
            {
                return;
            }

            ReqUnlockSlot(true);
        }

        /// <summary>
        /// OnEventResultUnlockCharacterSlot
        /// </summary>
        /// <param name="result"></param>
        /// <param name="slotNum"></param>
        private void OnEventResultUnlockCharacterSlot(Protocol.PacketResultCode result, int slotNum)
        {
            // The popup is closed whatever the result; only success goes on to show a message.
            DestroyUI();

            ProcessUnlockResult(result, slotNum);
        }

        /// <summary>
        /// OnEventResultUnlockCharacterStorageSlot
        /// </summary>
        /// <param name="result"></param>
        /// <param name="slotNum"></param>
        private void OnEventResultUnlockCharacterStorageSlot(Protocol.PacketResultCode result, int slotNum)
        {
            // Same handling as the character-box result; both handlers are subscribed whatever
            // m_type is.
            DestroyUI();

            ProcessUnlockResult(result, slotNum);
        }

        /// <summary>
        /// ProcessUnlockResult
        /// </summary>
        /// <param name="result"></param>
        /// <param name="slotNum"></param>
        private void ProcessUnlockResult(Protocol.PacketResultCode result, int slotNum)
        {
            // Non-success codes show nothing here.
            if (result == Protocol.PacketResultCode.SUCCESS)
            {
                string message = string.Empty;

                // Both types use the same hero-slot alert string, filled with the counts captured
                // at setup.
                switch (m_type)
                {
                    case SlotExtendType.CharacterBox:
                        message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupHeroSlotExtend), m_curSlotCount, m_nextSlotCount);
                        break;

                    case SlotExtendType.HeroStorage:
                        message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupHeroSlotExtend), m_curSlotCount, m_nextSlotCount);
                        break;
                }
                
                // The message stays empty only when m_type matches neither case.
                if (false == string.IsNullOrEmpty(message))
                {
                    UIManager.Instance.OpenSystemDialog(message);
                }
            }
        }

        /// <summary>
        /// OnEventBackButton
        /// </summary>
        protected override void OnEventBackButton()
        {
            if (true == m_isWaitResponse)
            {
                return;
            }

            DestroyUI();
        }

        /// <summary>
        /// OnChainActions
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            // Subscribed here and removed in OnUnchainActions, so results are only received while
            // the popup's actions are chained.
            Singleton<GameCharacterManager>.Instance.OnActionResultUnlockCharacterSlot += OnEventResultUnlockCharacterSlot;
            Singleton<GameCharacterManager>.Instance.OnActionResultUnlockCharacterStorageSlot += OnEventResultUnlockCharacterStorageSlot;
        }

        /// <summary>
        /// OnUnchainActions
        /// </summary>
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Skips touching the manager's Instance once the application is quitting.
            if (false == Singleton<GameCharacterManager>.IsApplicationIsQuitting)
            {
                Singleton<GameCharacterManager>.Instance.OnActionResultUnlockCharacterSlot -= OnEventResultUnlockCharacterSlot;
                Singleton<GameCharacterManager>.Instance.OnActionResultUnlockCharacterStorageSlot -= OnEventResultUnlockCharacterStorageSlot;
            }
        }

        /// <summary>
        /// SetupCharacterBoxType
        /// </summary>
        /// <returns></returns>
        private bool SetupCharacterBoxType()
        {
            m_titleText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupCharacterSlotExtendTitle);
            m_descText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupCharacterSlotExtendContent);

            // The current unlocked count is the key for both table lookups, and the later message
            // uses it as the old value.
            m_curSlotCount = Singleton<GameCharacterManager>.Instance.UnlockInventorySlotCount;
            // Preset to the current count so the fields hold matching values if the next-row
            // lookup fails.
            m_nextSlotCount = m_curSlotCount;

            CharacterSlotData curSlotData = Singleton<GameData>.Instance.GetCharacterSlotDataBySlotNum(m_curSlotCount);
            if (null == curSlotData)
            {
                DalnoTix.LogError("not found cur character slot data : curSlotCount(" + m_curSlotCount + ")", true);
                return false;
            }

            // No next row means there is no further expansion step, and SetupUI then destroys the
            // popup.
            CharacterSlotData nextSlotData = Singleton<GameData>.Instance.GetNextCharacterSlotDataBySlotNum(m_curSlotCount);
            if (null == nextSlotData)
            {
                DalnoTix.LogError("not found next character slot data : curSlotCount(" + m_curSlotCount + ")", true);
                return false;
            }

            m_nextSlotCount = nextSlotData.SlotNum;

            m_slotExtendInfoText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupCharacterSlotExtendInfo), m_curSlotCount, m_nextSlotCount);

            // The buttons show the slot gain, not the new total. For example, 60 minus 50 gives
            // 10.
            int extendSlotCount = m_nextSlotCount - m_curSlotCount;
            m_goldButtonText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupCharacterSlotExtendSlotValue), extendSlotCount);
            m_cashButtonText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupCharacterSlotExtendSlotValue), extendSlotCount);

            // Costs come from the current slot's row, not the next one, and are shown with plain
            // ToString and no digit grouping.
            m_goldCostText.text = curSlotData.ExtendGoldCost.ToString();
            m_cashCostText.text = curSlotData.ExtendCashCost.ToString();

            return true;
        }

        /// <summary>
        /// SetupCharacterStorageType
        /// </summary>
        private bool SetupCharacterStorageType()
        {
            m_titleText.text = Singleton<GameData>.Instance.GetString(StringID.UiCharacterStorageAddSlotDesc01);
            m_descText.text = Singleton<GameData>.Instance.GetString(StringID.UiCharacterStorageAddSlotDesc02);

            // Storage uses its own unlocked count and storage tables, but shares the info and
            // button strings with the character box. Only the title and description differ.
            m_curSlotCount = Singleton<GameCharacterManager>.Instance.CharacterStorage.UnlockSlotCount;
            m_nextSlotCount = m_curSlotCount;

            CharacterStorageSlotData curSlotData = Singleton<GameData>.Instance.GetCharacterStorageSlotDataBySlotNum(m_curSlotCount);
            if (null == curSlotData)
            {
                DalnoTix.LogError("not found cur characterstorage slot data : curSlotCount(" + m_curSlotCount + ")", true);
                return false;
            }

            CharacterStorageSlotData nextSlotData = Singleton<GameData>.Instance.GetNextCharacterStorageSlotDataBySlotNum(m_curSlotCount);
            if (null == nextSlotData)
            {
                DalnoTix.LogError("not found next characterstorage slot data : curSlotCount(" + m_curSlotCount + ")", true);
                return false;
            }

            m_nextSlotCount = nextSlotData.SlotNum;

            m_slotExtendInfoText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupCharacterSlotExtendInfo), m_curSlotCount, m_nextSlotCount);

            int extendSlotCount = m_nextSlotCount - m_curSlotCount;
            m_goldButtonText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupCharacterSlotExtendSlotValue), extendSlotCount);
            m_cashButtonText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupCharacterSlotExtendSlotValue), extendSlotCount);

            m_goldCostText.text = curSlotData.ExtendGoldCost.ToString();
            m_cashCostText.text = curSlotData.ExtendCashCost.ToString();

            return true;
        }

        /// <summary>
        /// ReqUnlockSlot
        /// </summary>
        private void ReqUnlockSlot(bool isCash)
        {
            switch (m_type)
            {
                case SlotExtendType.CharacterBox:
                    {
                        // Set before sending so that repeated presses are blocked at once.
                        m_isWaitResponse = true;

                        // Cash sends money type 3 and gold sends 1.
                        int state = isCash == true ? 3 : 1;
                        Singleton<GameRequest>.Instance.UnlockCharacterSlot(new Protocol.PkReqUnlockCharacterSlot()
                        {
                            MoneyType = state,
                        });
                    }
                    break;


                case SlotExtendType.HeroStorage:
                    {
                        m_isWaitResponse = true;

                        int state = isCash == true ? 3 : 1;
                        Singleton<GameRequest>.Instance.UnlockCharacterStorageSlot(new Protocol.PkReqUnlockCharacterStorageSlot()
                        {
                            MoneyType = state,
                        });
                    }
                    break;
            }
        }
    }
}
