/*
 * Runs a popup that strengthens one piece of equipment, either one step or a batch of steps per
 * request, and shows a result animation for each outcome the server returns. A click checks the
 * busy state, the maximum level and the gold, sends the request through the equipment controller
 * and starts a timed ready effect. The controller's result events fill a queue, and processing
 * starts when both the ready timer has finished and a response has arrived, whichever of the two
 * comes last. Each queued outcome is applied to the target equipment, shows a success or fail text
 * effect and plays a sound, then after a timed delay the view is refreshed and the next outcome is
 * shown. When the queue is empty, the cost and gold are redrawn, listeners are told if any step
 * succeeded, and the popup accepts input again.
 */
namespace ProjectRpg
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Protocol;
    using GameLogic;
    using UnityEngine;
    using UnityEngine.UI;

    internal class EquipmentStrengthenUI : PopupBaseUI
    {
        /// <summary>
        /// Delay between showing one outcome and refreshing to the next. It uses the same units as
        /// the Time.deltaTime values passed to the timers in Update.
        /// </summary>
        private const float ResultRefreshTime = 1;
        /// <summary>
        /// Highest strengthen level. Clicks at or above this level are rejected, the next-level
        /// preview is clamped to it, and the cost becomes 0 at this level.
        /// </summary>
        private const int MaxStrengthenLevel = 15;

        [SerializeField]
        private EquipmentInfoBaseSlotUI m_slotUI = null;
        [SerializeField]
        private Text m_nameText = null;
        [SerializeField]
        private Text m_mainAttrTypeText = null;
        [SerializeField]
        private Text m_curMainAttrValueText = null;
        [SerializeField]
        private Text m_nextMainAttrValueText = null;
        [SerializeField]
        private Text[] m_optionTypeTexts;
        [SerializeField]
        private Text[] m_optionValueTexts;

        [SerializeField]
        private Color m_optionTextColor;
        [SerializeField]
        private Color m_strengthenOptionTextColor;

        [SerializeField]
        private Text m_strengthenOptionGuideText = null;

        [SerializeField]
        private Text m_userGoldText = null;
        [SerializeField]
        private Text m_costGoldText = null;
        [SerializeField]
        private Text m_multiCostGoldButtonText = null;
        [SerializeField]
        private Text m_multiCostGoldText = null;
        [SerializeField]
        private Color m_costNormalColor;
        [SerializeField]
        private Color m_costNotEnoughColor;

        /// <summary>
        /// Holds the result text effects that are still alive. While any of them exists, IsWait is
        /// true and input is blocked.
        /// </summary>
        [SerializeField]
        public StrengthenResult m_resultObject = null;

        [SerializeField]
        private Transform m_sfxRoot = null;
        /// <summary>
        /// How long the ready effect plays before a result can be shown, even if the response
        /// arrives sooner.
        /// </summary>
        [SerializeField]
        private float m_readySlotEffectKeepTime;
        private StrengthenReadySlotEffectUI m_readySlotEffectUI = null;


        private readonly Timer m_readySlotEffectTimer = new Timer();
        private readonly Timer m_resultRefreshTimer = new Timer();

        /// <summary>
        /// Built in OpenUI from the info passed in. Each outcome is applied to this object, and its
        /// UID is compared with the UID in every response.
        /// </summary>
        private EquipmentInfo m_targetCopyInfo = null;
        /// <summary>
        /// Set only after a successful outcome and cleared in OnStrengthenResultInfoRefresh. It
        /// works as a busy flag for IsWait during the result delay.
        /// </summary>
        private GameObject m_sfxObject = null;
        /// <summary>
        /// Number of attempts in one multi request. It is read in Initialize and also multiplies
        /// the displayed multi cost.
        /// </summary>
        private int m_multiStrengthenCount = 0;
        /// <summary>
        /// True from a valid successful response until the queue has been drained. It blocks new
        /// requests and lets StrengthenResultProcess go ahead.
        /// </summary>
        private bool m_isReceivedResult = false;
        /// <summary>
        /// Outcomes waiting to be shown. A single request adds one entry; a multi request adds only
        /// the entries whose result code is Success.
        /// </summary>
        private readonly Queue<PkResEnchantEquipment> m_resultEnchantEquipmentQueue = new Queue<PkResEnchantEquipment>();
        /// <summary>
        /// Counts successful steps in the current batch. If it is above 0 when the batch ends, the
        /// success event is raised once.
        /// </summary>
        private int m_strengthenSuccessCount = 0;
        private bool m_isStrengthenSuccess = false;
        /// <summary>
        /// Attribute added by the outcome most recently shown. A sub-option row whose type matches
        /// it gets the highlight colour; None means no row is highlighted.
        /// </summary>
        private AttributeType m_resultAttrType = AttributeType.None;
        /// <summary>
        /// Cost of the next single step. RefreshCostGold sets it, so it must run before any click
        /// is checked.
        /// </summary>
        private int m_strengthenCost = 0;

        private GameCharacterInfo m_characterInfo = null;

        /// <summary>
        /// Raised at most once per batch, with the equipment UID. It is cleared in OnWillBeClosed.
        /// </summary>
        public event System.Action<long> OnActionEquipmentStrengthenSuccess;

        /// <summary>
        /// True while a request is pending, the ready effect is playing, a result text is alive or
        /// the success effect is still marked. While it is true, close, back, both strengthen
        /// clicks and gold refreshes are ignored.
        /// </summary>
        private bool IsWait
        {
            get
            {
                return Singleton<EquipmentController>.Instance.IsWaitResponse ||
                       m_readySlotEffectUI.IsActive() ||
                       m_resultObject.IsActive ||
                       m_sfxObject != null;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // The float constant is truncated to int, so for example 10.0 becomes 10. That count
            // is then formatted into the multi button label.
            m_multiStrengthenCount = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.EquipmentStrengthenMany);
            m_multiCostGoldButtonText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChaManageEquipmentInfoPopupButtonStrengthenMany), m_multiStrengthenCount);

            // The ready effect is loaded once under the slot object and stopped at once, so it
            // stays hidden until a request is sent.
            m_readySlotEffectUI = UIManager.Instance.LoadBaseUIToParent<StrengthenReadySlotEffectUI>(m_slotUI.gameObject);
            m_readySlotEffectUI.Stop();
        }

        /// <summary>
        /// Clears result texts and the highlight left from any earlier use. It then refreshes,
        /// which also computes the cost the click checks depend on.
        /// </summary>
        public void OpenUI(EquipmentInfo targetInfo, GameCharacterInfo characterInfo)
        {
            m_targetCopyInfo = new EquipmentInfo(targetInfo);
            m_characterInfo = characterInfo;
            m_resultObject.Destroy();
            m_resultAttrType = AttributeType.None;
            Refresh();
            RefreshUserGold();
        }

        public void OnClickCloseButton()
        {
            if (IsWait)
            {
                return;
            }

            DestroyUI();
        }

        public void OnClickStrengthenButton()
        {
            if (IsWait)
            {
                return;
            }

            // Ignores the click while an earlier batch is still being shown.
            if (m_isReceivedResult)
            {
                return;
            }

            if (m_targetCopyInfo.StrengthenLevel >= MaxStrengthenLevel)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemEnchantMax));
                return;
            }

            // Compares against the cost computed by the last RefreshCostGold. On a shortage,
            // confirming the dialog opens the cash shop.
            if (Singleton<PlayerInfo>.Instance.Gold < m_strengthenCost)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGoldLack), () =>
                {
                    UIManager.Instance.OpenShopUI(ShopType.CashShop);
                });
                return;
            }

            // The ready effect starts only if the controller accepted the request. It then plays
            // while the response is awaited.
            if (Singleton<EquipmentController>.Instance.ReqEquipmentStrengthen(m_targetCopyInfo.UID))
            {
                m_isReceivedResult = false;
                StartStrengthenReadyEffect();
            }
        }

        /// <summary>
        /// Passes the same checks as the single click, then asks for m_multiStrengthenCount
        /// attempts in one request.
        /// </summary>
        public void OnClickMultiStrengthenButton()
        {
            if (IsWait)
            {
                return;
            }

            if (m_isReceivedResult)
            {
                return;
            }

            if (m_targetCopyInfo.StrengthenLevel >= MaxStrengthenLevel)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemEnchantMax));
                return;
            }

            if (Singleton<PlayerInfo>.Instance.Gold < m_strengthenCost)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGoldLack), () =>
                {
                    UIManager.Instance.OpenShopUI(ShopType.CashShop);
                });
                return;
            }

            if (Singleton<EquipmentController>.Instance.ReqEquipmentStrengthenMulti(m_targetCopyInfo.UID, m_multiStrengthenCount))
            {
                m_isReceivedResult = false;
                StartStrengthenReadyEffect();
            }
        }

        /// <summary>
        /// Batch state is reset first, so nothing from an earlier batch is mixed into this
        /// response.
        /// </summary>
        private void OnResultEquipmentStrengthen(PkResEnchantEquipment pkResEnchantEquipment, bool isStrengthenSuccess)
        {
            m_resultEnchantEquipmentQueue.Clear();
            m_strengthenSuccessCount = 0;
            m_isStrengthenSuccess = false;
            m_resultAttrType = AttributeType.None;

            // On a failure code the queue is empty and no success is recorded. The refresh
            // therefore only redraws cost and gold and clears m_isReceivedResult; when the ready
            // timer fires later, StrengthenResultProcess returns at once.
            if (pkResEnchantEquipment.Result != PacketResultCode.Success)
            {
                ResetStrengthenReadyEffect();

                // 강화레벨 등으로 인한 리프레쉬
                OnStrengthenResultInfoRefresh();
                return;
            }
            

            // A response for a different item, or one arriving with no target, closes the popup
            // after logging both UIDs.
            if ((null == m_targetCopyInfo) || (m_targetCopyInfo.UID != pkResEnchantEquipment.ItemUid))
            {
                // 딴거 받았는데;;
                DalnoTix.LogError("invalid equipment strengthen ui.");
                if(m_targetCopyInfo != null)
                {
                    DalnoTix.LogError("invalid target info uid : ResultUid(" + pkResEnchantEquipment.ItemUid + ") != TargetUid(" + m_targetCopyInfo.UID + ")");
                }
                DestroyUI();

                return;
            }

            m_isReceivedResult = true;

            m_resultEnchantEquipmentQueue.Enqueue(pkResEnchantEquipment);

            // If the ready timer has already finished, the result is processed now. Otherwise the
            // timer's finish callback processes it.
            if (m_readySlotEffectTimer.IsFinish)
            {
                StrengthenResultProcess();
            }
        }

        /// <summary>
        /// Follows the same flow as the single handler. Failed entries in the list are dropped, so
        /// if every entry fails the queue stays empty and processing goes straight to the final
        /// refresh.
        /// </summary>
        private void OnResultEquipmentStrengthenMulti(PacketResultCode result, List<PkResEnchantEquipment> pkResEnchantEquipmentList, long itemUid, bool isStrengthenSuccess)
        {
            m_resultEnchantEquipmentQueue.Clear();
            m_strengthenSuccessCount = 0;
            m_isStrengthenSuccess = false;
            m_resultAttrType = AttributeType.None;

            if (result != PacketResultCode.Success)
            {
                // 강화레벨 등으로 인한 리프레쉬
                ResetStrengthenReadyEffect();
                OnStrengthenResultInfoRefresh();
                return;
            }

            
            if ((null == m_targetCopyInfo) || (m_targetCopyInfo.UID != itemUid))
            {
                // 딴거 받았는데;;
                DalnoTix.LogError("invalid equipment strengthen ui.");

                if (m_targetCopyInfo != null)
                {
                    DalnoTix.LogError("invalid target info uid : ResultUid(" + itemUid + ") != TargetUid(" + m_targetCopyInfo.UID + ")");
                }

                DestroyUI();

                return;
            }

            m_isReceivedResult = true;

            m_resultEnchantEquipmentQueue.Clear();
            foreach (var pkResEnchantEquipment in pkResEnchantEquipmentList)
            {
                if (pkResEnchantEquipment.Result != PacketResultCode.Success)
                {
                    continue;
                }

                m_resultEnchantEquipmentQueue.Enqueue(pkResEnchantEquipment);
            }

            if (m_readySlotEffectTimer.IsFinish)
            {
                StrengthenResultProcess();
            }
        }

        /// <summary>
        /// Drops queued outcomes and result texts, destroys the ready effect and removes all
        /// success subscribers before the popup closes.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_resultEnchantEquipmentQueue.Clear();

            m_resultObject.Destroy();
            m_targetCopyInfo = null;
            m_characterInfo = null;

            if (m_readySlotEffectUI != null)
            {
                m_readySlotEffectUI.DestroyUI();
                m_readySlotEffectUI = null;
            }

            OnActionEquipmentStrengthenSuccess = null;
        }

        /// <summary>
        /// These handlers are active only between the chain and unchain hooks, so responses that
        /// arrive while the popup is unchained are not seen.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<EquipmentController>.Instance.OnActionResultEquipmentStrengthen += OnResultEquipmentStrengthen;
            Singleton<EquipmentController>.Instance.OnActionResultEquipmentStrengthenMulti += OnResultEquipmentStrengthenMulti;
            Singleton<PlayerInfo>.Instance.OnActionSetGold += OnEventRefreshUserGold;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Unsubscribes only when the singleton does not report that the application is
            // quitting.
            if (!Singleton<EquipmentController>.IsApplicationIsQuitting)
            {
                Singleton<EquipmentController>.Instance.OnActionResultEquipmentStrengthen -= OnResultEquipmentStrengthen;
                Singleton<EquipmentController>.Instance.OnActionResultEquipmentStrengthenMulti -= OnResultEquipmentStrengthenMulti;
            }

            if (!Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetGold -= OnEventRefreshUserGold;
            }
        }

        protected override void OnEventBackButton()
        {
            if (IsWait)
            {
                return;
            }

            DestroyUI();
        }

        /// <summary>
        /// Redraws everything derived from the target equipment, including m_strengthenCost through
        /// RefreshCostGold.
        /// </summary>
        private void Refresh()
        {
            // 카드 슬롯 UI 갱신.
            m_slotUI.SetEquipmentInfo(m_targetCopyInfo, m_characterInfo);

            RefreshEquipmentName();
            RefreshOptionTexts();
            RefreshStrengthenOptionGuideText();
            RefreshCostGold();
        }

        private void RefreshEquipmentName()
        {
            var equipmentName = Singleton<GameData>.Instance.GetString(m_targetCopyInfo.Data.Name);
            var rarityString = Singleton<GameData>.Instance.GetRarityTypeString(m_targetCopyInfo.Rarity, m_targetCopyInfo.Data.IsUnique);

            // A level above 0 adds a prefix; for example, level 3 produces "+3 <name> (<rarity>)".
            if (m_targetCopyInfo.StrengthenLevel > 0)
            {
                m_nameText.text = string.Format("+{0} {1} ({2})", m_targetCopyInfo.StrengthenLevel, equipmentName, rarityString);
            }
            else
            {
                m_nameText.text = string.Format("{0} ({1})", equipmentName, rarityString);
            }

            m_nameText.color = GameConstant.EquipmentSlotRarityColor.GetColor(m_targetCopyInfo.Rarity, m_targetCopyInfo.Data.IsUnique);
        }

        /// <summary>
        /// Entry 0 of the calculated options feeds the main attribute row. Entry i+1 feeds
        /// sub-option row i, so the value texts array must be at least as long as the type texts
        /// array.
        /// </summary>
        private void RefreshOptionTexts()
        {
            // Example: level 14 gives 15. At level 15 the result stays 15, so the preview shows
            // the max-level value.
            var nextOptionLevel = Mathf.Min(m_targetCopyInfo.StrengthenLevel + 1, MaxStrengthenLevel);
            var equipmentData = m_targetCopyInfo.GetCharacterEquipmentData();
            var options = CharacterAttributeCalculator.CalcEquipmentAttribute(equipmentData);

            // With no options at all, the main attribute row is blanked.
            if (options.Length > 0)
            {
                var myoption = options[0];
                m_mainAttrTypeText.text = Singleton<GameData>.Instance.GetAttributeTypeString(equipmentData.MainOptionType);
                m_curMainAttrValueText.text = Singleton<GameData>.Instance.GetAttributeInfoValueText(myoption);

                var nextMainOption = CharacterAttributeCalculator.CalcMainAttributeInfo(m_targetCopyInfo.ID, equipmentData.Rank, equipmentData.MainOptionType, nextOptionLevel);
                if (nextMainOption != null)
                {
                    m_nextMainAttrValueText.text = Singleton<GameData>.Instance.GetAttributeInfoValueText(nextMainOption);
                }
                else
                {
                    m_nextMainAttrValueText.text = string.Empty;
                }
            }
            else
            {
                m_mainAttrTypeText.text = string.Empty;
                m_curMainAttrValueText.text = string.Empty;
                m_nextMainAttrValueText.text = string.Empty;
            }

            // 옵션 바꾼다.
            for (int i = 0; i < m_optionTypeTexts.Length; ++i)
            {
                // Example: with 3 options, rows 0 and 1 are filled and any later rows are blanked.
                if (i + 1 < options.Length)
                {
                    m_optionTypeTexts[i].color = (m_resultAttrType != AttributeType.None && m_resultAttrType == options[i + 1].AttributeType) ? m_strengthenOptionTextColor : m_optionTextColor;
                    m_optionValueTexts[i].color = (m_resultAttrType != AttributeType.None && m_resultAttrType == options[i + 1].AttributeType) ? m_strengthenOptionTextColor : m_optionTextColor;
                    m_optionTypeTexts[i].text = Singleton<GameData>.Instance.GetAttributeTypeString(options[i + 1].AttributeType);
                    m_optionValueTexts[i].text = Singleton<GameData>.Instance.GetAttributeInfoValueText(options[i + 1]);
                }
                else
                {
                    m_optionTypeTexts[i].text = string.Empty;
                    m_optionValueTexts[i].text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Picks the guide for the next step. It is empty at max, shows the max-stat string when
        /// the next level is the maximum, and is empty for levels not listed in the enchant-option
        /// table. For a listed level, it shows the strengthen or the addition string.
        /// </summary>
        private void RefreshStrengthenOptionGuideText()
        {
            if (m_targetCopyInfo.StrengthenLevel >= MaxStrengthenLevel)
            {
                m_strengthenOptionGuideText.text = string.Empty;
                return;
            }

            var strengthenTargetLv = m_targetCopyInfo.StrengthenLevel + 1;

            if (strengthenTargetLv == MaxStrengthenLevel)
            {
                m_strengthenOptionGuideText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupItemMaxEnchantStat);
                return;
            }

            // The position of the next level in the table is used as the sub-option slot. For
            // example, if the next level is the table's second entry, slot 1 is inspected.
            var targetIndex = Array.FindIndex(GameConstant.EquipmentStrengthenLevelsForEnchantOption, lv => lv == strengthenTargetLv);

            if(targetIndex < 0)
            {
                m_strengthenOptionGuideText.text = string.Empty;
                return;
            }

            // A slot with an attribute means this step strengthens an existing option; an empty
            // slot means it adds a new one.
            var optionData = m_targetCopyInfo.GetSubOptionData(targetIndex);

            if (optionData != null && optionData.AttributeType != AttributeType.None)
            {
                m_strengthenOptionGuideText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupItemEnchantOptionStrengthen);
            }
            else
            {
                m_strengthenOptionGuideText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupItemEnchantOptionAddition);
            }
        }

        /// <summary>
        /// The cost is for the next level at the item's rank; for example, level 4 is priced as
        /// level 5.
        /// </summary>
        private void RefreshCostGold()
        {
            m_strengthenCost = (m_targetCopyInfo.StrengthenLevel < MaxStrengthenLevel) ? Singleton<VillageInfoManager>.Instance.GetEnchantEquipCost(m_targetCopyInfo.StrengthenLevel + 1, m_targetCopyInfo.Rank) : 0;

            m_costGoldText.text = string.Format("{0:N0}", m_strengthenCost);
            m_costGoldText.color = (Singleton<PlayerInfo>.Instance.Gold >= m_strengthenCost) ? m_costNormalColor : m_costNotEnoughColor;

            // Example: a cost of 1000 and a count of 10 show "10,000", grouped by the N0 format.
            m_multiCostGoldText.text = string.Format("{0:N0}", m_strengthenCost * m_multiStrengthenCount);
            m_multiCostGoldText.color = (Singleton<PlayerInfo>.Instance.Gold >= m_strengthenCost) ? m_costNormalColor : m_costNotEnoughColor;
        }

        private void RefreshUserGold()
        {
            m_userGoldText.text = string.Format("{0:N0}", Singleton<PlayerInfo>.Instance.Gold);
        }

        /// <summary>
        /// Ignored while busy. The end of a batch redraws gold and cost by itself.
        /// </summary>
        private void OnEventRefreshUserGold(int gold)
        {
            if (IsWait)
            {
                return;
            }

            RefreshCostGold();
            RefreshUserGold();
        }

        /// <summary>
        /// Reached from both the ready timer and a response handler, and continues only once a
        /// response has been stored.
        /// </summary>
        private void StrengthenResultProcess()
        {
            if (!m_isReceivedResult)
            {
                return;
            }

            ResetStrengthenReadyEffect();
            StartStrengthenResultEffect();
        }

        private void StartStrengthenReadyEffect()
        {
            // 시작 연출 초록 번쩍번쩍
            m_readySlotEffectUI.Play();
            m_readySlotEffectTimer.Start(m_readySlotEffectKeepTime);
            // The callback runs StrengthenResultProcess when the timer completes. If no response
            // has arrived by then, that call returns and the response handler takes over.
            m_readySlotEffectTimer.SetFinishDelegate(() => StrengthenResultProcess());
        }

        private void ResetStrengthenReadyEffect()
        {
            // 시작 연출 초록 번쩍번쩍 종료
            m_readySlotEffectUI.Stop();
        }

        /// <summary>
        /// Shows one queued outcome. If the queue is empty, it goes straight to the final refresh.
        /// </summary>
        private void StartStrengthenResultEffect()
        {
            if (m_resultEnchantEquipmentQueue.Count == 0)
            {
                OnStrengthenResultInfoRefresh();
                return;
            }

            var pkResEnchantEquipment = m_resultEnchantEquipmentQueue.Dequeue();
            // The controller applies the outcome to the target equipment and returns whether the
            // step succeeded.
            m_isStrengthenSuccess = Singleton<EquipmentController>.Instance.EquipmentStrengthen(pkResEnchantEquipment, m_targetCopyInfo);
            m_resultAttrType = (AttributeType)pkResEnchantEquipment.AddedOptionAttributeType;



            if (m_isStrengthenSuccess)
            {
                m_strengthenSuccessCount++;
            }

            // A result text is created for every outcome, successful or not, and keeps IsWait true
            // until it times out.
            m_resultObject.Activate(m_isStrengthenSuccess);

            if (m_isStrengthenSuccess)
            {
                // The effect object is kept only as a busy marker until the next refresh clears
                // the field.
                m_sfxObject = SfxFactory.LoadSfxToParent("Sfx_Ui_Item_Strangethen", m_sfxRoot);
                GameLayerUtil.CheckAndSetLayerRecursively(m_sfxObject, GameLayer.UI);
                SoundManager.PlaySFX("SE_Common_Item_Strengthen");
            }
            else
            {
                SoundManager.PlaySFX("SE_Common_Item_StrengthenFail");
            }

            // The refresh calls back into this method while outcomes remain, so for example 3
            // queued outcomes are shown one ResultRefreshTime apart.
            m_resultRefreshTimer.Start(ResultRefreshTime);
            m_resultRefreshTimer.SetFinishDelegate(() => OnStrengthenResultInfoRefresh());
        }

        /// <summary>
        /// Runs after each outcome's delay and once more at the end of a batch.
        /// </summary>
        private void OnStrengthenResultInfoRefresh()
        {
            m_sfxObject = null;

            // Only a success changes the level or options, so the full redraw is skipped after a
            // failure.
            if (m_isStrengthenSuccess)
            {
                Refresh();
            }

            if (m_resultEnchantEquipmentQueue.Count > 0)
            {
                StartStrengthenResultEffect();
            }
            else
            {
                RefreshCostGold();
                RefreshUserGold();
                // Fired once per batch, and only if at least one step succeeded.
                if(m_strengthenSuccessCount > 0 && OnActionEquipmentStrengthenSuccess != null)
                {
                    OnActionEquipmentStrengthenSuccess(m_targetCopyInfo.UID);
                }

                // Clearing this flag is what lets a new request start.
                m_isReceivedResult = false;
                
            }
        }

        /// <summary>
        /// Both timers advance only here, by frame time, so their finish callbacks depend on this
        /// component being updated.
        /// </summary>
        private void Update()
        {
            m_readySlotEffectTimer.Update(Time.deltaTime);
            m_resultRefreshTimer.Update(Time.deltaTime);
        }

        /// <summary>
        /// Tracks the result text effects that are alive. Each effect removes itself from the set
        /// when it times out.
        /// </summary>
        [Serializable]
        public class StrengthenResult
        {
            [SerializeField]
            private GameObject m_successPrefab = null;
            [SerializeField]
            private GameObject m_failPrefab = null;
            [SerializeField]
            private GameObject m_resultRoot = null;

            private HashSet<EquipmentStrengthenTextEffect> m_resultSet = new HashSet<EquipmentStrengthenTextEffect>();

            public bool IsActive
            {
                get
                {
                    return m_resultSet.Count > 0;
                }
            }

            /// <summary>
            /// Destroys every effect that is not already closed, then empties the set so IsActive
            /// becomes false.
            /// </summary>
            public void Destroy()
            {
                foreach (var uiComp in m_resultSet)
                {
                    if (uiComp.IsClosedUI)
                    {
                        continue;
                    }

                    uiComp.DestroyUI();
                }

                m_resultSet.Clear();
            }

            /// <summary>
            /// Chooses the success or fail prefab and loads it under the result root.
            /// </summary>
            public void Activate(bool isSuccess)
            {
                var prefab = isSuccess ? m_successPrefab : m_failPrefab;
                var createUIComp = UIManager.Instance.LoadUI<EquipmentStrengthenTextEffect>(prefab, m_resultRoot);

                // An effect that fails to load is never added, so it cannot hold IsActive true.
                if (createUIComp != null)
                {
                    createUIComp.Play(OnEventTimeout);
                    m_resultSet.Add(createUIComp);
                }
            }

            /// <summary>
            /// The effect is removed from the set before it is destroyed; when the last one goes,
            /// IsActive turns false.
            /// </summary>
            private void OnEventTimeout(EquipmentStrengthenTextEffect uiComp)
            {
                m_resultSet.Remove(uiComp);

                if (!uiComp.IsClosedUI)
                {
                    uiComp.DestroyUI();
                }
            }
        }
    }
}
