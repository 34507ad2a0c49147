/*
 * Runs the character box popup, which holds a character list beside four tabbed panels (info,
 * growth, awakening, equipment) and routes server results and list selections to whichever panel
 * is active. Initialize picks the character source (own roster or a visited player's), sets up
 * every sub-UI, fills the panel table indexed by BoxState, and only then publishes the static
 * instance. Tab toggles and OpenUI funnel into SetChangeBoxState, which disables the old panel,
 * enables the new one with the selected character, and raises OnActionChangeBoxState for the list.
 * OnChainActions and OnUnchainActions attach and detach the same singleton handlers outside visit
 * mode, and OnWillBeClosed clears the instance, "new" badges and sub-UIs.
 */
using DG.Tweening;
using ProjectRpg;
using Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterBoxUI : PopupBaseUI
    {
        /// <summary>
        /// Set as the last step of Initialize and cleared first in OnWillBeClosed, so it stays null
        /// while sub-UIs are still being set up.
        /// </summary>
        private static CharacterBoxUI s_instance = null;
        /// <summary>
        /// Returns null while the popup is closing or already closed, even though the static field
        /// may still hold it. Callers must null-check before use.
        /// </summary>
        public static CharacterBoxUI Instance
        {
            get
            {
                if (s_instance == null || s_instance.IsClosing || s_instance.IsClosedUI)
                {
                    return null;
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Checks only that the static field is set, so it can be true while Instance already
        /// returns null during closing.
        /// </summary>
        public static bool IsOpen
        {
            get
            {
                return s_instance != null;
            }
        }

        [SerializeField]
        private WealthInfoUI m_wealthInfoUI = null;

        public BoxState BoxState { get; private set; }

        [Serializable]
        private class TabInfo
        {
            public Toggle InfoToggle;
            public Toggle GrowthToggle;
            public Toggle AwakenToggle;
            public Toggle EquipToggle;

            /// <summary>
            /// Any state other than Growth, Awakening or Equipment falls through to the info
            /// toggle, so an unexpected value opens the info tab's toggle.
            /// </summary>
            public Toggle GetToggle(BoxState boxState)
            {
                switch (boxState)
                {
                    case BoxState.Growth:
                        return GrowthToggle;
                    case BoxState.Awakening:
                        return AwakenToggle;
                    case BoxState.Equipment:
                        return EquipToggle;
                    default:
                        return InfoToggle;
                }
            }
        }
        [SerializeField]
        private TabInfo m_tabInfo = null;
        [SerializeField]
        private CharacterInfoUI m_infoUI = null;
        [SerializeField]
        private CharacterGrowthUI m_growthUI = null;
        [SerializeField]
        private CharacterAwakeningUI m_awakeningUI = null;
        [SerializeField]
        private CharacterEquipmentUI m_equipmentUI = null;
        [SerializeField]
        private CharacterBoxCharacterListUI m_characterListUI = null;

        [SerializeField]
        private GameObject m_effectCoverObject = null;

        /// <summary>
        /// Indexed by (int)BoxState, so every BoxState value that is used must cast to 0–3.
        /// Initialize fills all four slots, and SetChangeBoxState reads the next slot without a
        /// null check.
        /// </summary>
        private readonly IBoxStateUI[] m_boxStateUis = new IBoxStateUI[4];

        /// <summary>
        /// Loaded at runtime in Initialize and may stay null if loading fails. Every use below
        /// checks for null first.
        /// </summary>
        private CharacterGrowthDirectionEffectUI m_growthDirectionEffectUI = null;

        /// <summary>
        /// Fixed once in Initialize. It decides the character source, hides wealth info, blocks the
        /// growth tab, and skips all singleton event wiring and new-badge clearing.
        /// </summary>
        public bool IsVisitMode { get; private set; }

        /// <summary>
        /// Holds either the player's own manager or the visited player's info behind the same
        /// interface, so the panels and the list read characters without knowing which one it is.
        /// It is nulled on close.
        /// </summary>
        private IGameCharacterManager m_characterManager = null;

        /// <summary>
        /// A list selection id of 0 means nothing is selected and yields null. Any other id is
        /// looked up in the current manager, so the result follows sells and consumptions after the
        /// list updates.
        /// </summary>
        private GameCharacterInfo SelectedCharacterInfo
        {
            get
            {
                return m_characterListUI.SelectedCharID == 0 ? null : m_characterManager.GetCharacterInfo(m_characterListUI.SelectedCharID);
            }
        }

        /// <summary>
        /// Reads the panel for the current BoxState. Before any tab change this is the slot for the
        /// enum's default value.
        /// </summary>
        private IBoxStateUI CurrentBoxStateUI
        {
            get
            {
                return m_boxStateUis[(int)BoxState];
            }
        }

        public event Action<BoxState> OnActionChangeBoxState = null;
        public event Action OnActionFinishedGrowthDirection = null;
        public event Action OnActionClearAllNewInfo;

        private bool m_isCheckNewEquipment = false; // 장비 상자 취득 뱃지 갱신을 위해 


        /// <summary>
        /// The mode and manager are chosen before base.Initialize and before any sub-UI setup,
        /// because the setup calls below receive them.
        /// </summary>
        public override void Initialize()
        {
            IsVisitMode = Singleton<VisitPlayerInfo>.Instance.IsVisiting;
            // In visit mode the visited player's info acts as the manager. Otherwise the player's
            // own GameCharacterManager is used.
            m_characterManager = !IsVisitMode ?
                (IGameCharacterManager)Singleton<GameCharacterManager>.Instance : (IGameCharacterManager)Singleton<VisitPlayerInfo>.Instance;

            base.Initialize();

            // 조합 효과 어둡게
            m_effectCoverObject.SetActive(false);

            // 하위 UI들 초기화
            m_wealthInfoUI.Initialize();
            // Each panel is initialized here and then configured by SetupUI further down. SetupUI
            // runs after Initialize for every panel.
            m_infoUI.Initialize();
            m_growthUI.Initialize();
            m_awakeningUI.Initialize();
            m_equipmentUI.Initialize();
            m_characterListUI.Initialize();

            // 강화/각성/전승 방향성 UI
            m_growthDirectionEffectUI = UIManager.Instance.LoadBaseUIToParent<CharacterGrowthDirectionEffectUI>(gameObject);
            // The direction effect is optional. If it loads it starts hidden, and its completion
            // is relayed through OnActionFinishedGrowthDirection.
            if (m_growthDirectionEffectUI != null)
            {
                m_growthDirectionEffectUI.SetActive(false);
                m_growthDirectionEffectUI.OnActionDone += OnEventFinishedGrowthDirection;
            }

            // 설정
            m_wealthInfoUI.SetActive(!IsVisitMode);

            // When visiting, all three growth controllers are passed as null, so the growth and
            // awakening panels get no controller to send requests through.
            CharacterAwaken awakenController = !IsVisitMode ? Singleton<GameCharacterManager>.Instance.AwakenController : null;
            CharacterPassDown passDownController = !IsVisitMode ? Singleton<GameCharacterManager>.Instance.PassDownController : null;
            CharacterStrengthen strengthenController = !IsVisitMode ? Singleton<GameCharacterManager>.Instance.StrengthenController : null;
            m_infoUI.SetupUI(m_characterManager, IsVisitMode);
            m_growthUI.SetupUI(m_characterManager, passDownController, strengthenController, m_growthDirectionEffectUI);
            m_awakeningUI.SetupUI(awakenController, IsVisitMode);
            m_equipmentUI.SetupUI(IsVisitMode);

            // Registers each panel under its state index so CurrentBoxStateUI and
            // SetChangeBoxState can switch between them by enum value.
            m_boxStateUis[(int)BoxState.Info] = m_infoUI;
            m_boxStateUis[(int)BoxState.Growth] = m_growthUI;
            m_boxStateUis[(int)BoxState.Awakening] = m_awakeningUI;
            m_boxStateUis[(int)BoxState.Equipment] = m_equipmentUI;

            // Every registered panel starts disabled. A panel becomes active only when
            // SetChangeBoxState enables it.
            foreach (IBoxStateUI boxStateUi in m_boxStateUis)
            {
                if (boxStateUi == null)
                    continue;

                boxStateUi.DisableStateUI();
            }

            // 전승은 방문 시 막음
            m_tabInfo.GrowthToggle.interactable = !IsVisitMode;

            // Reset on every Initialize so the equipment badge is cleared only if the equipment
            // tab is visited during this opening.
            m_isCheckNewEquipment = false;

            // The list opens with the current BoxState and reports slot taps to
            // OnEventSelectCharacterListSlot, which is where character selection enters this
            // class.
            m_characterListUI.OpenUI(BoxState, OnEventSelectCharacterListSlot, m_characterManager, IsVisitMode);

            // Published last, so Instance returns null until every sub-UI is ready.
            s_instance = this;
        }

        /// <summary>
        /// Entry point for opening on a given tab. In visit mode a Growth request is redirected to
        /// Info, because the growth toggle is not interactable there.
        /// </summary>
        public void OpenUI(BoxState openState)
        {
            if (IsVisitMode && openState == BoxState.Growth)
            {
                openState = BoxState.Info;
            }

            // Turning on a toggle that is off raises its onValueChanged, which reaches the
            // OnToggleChanged* handlers when they are bound to it. A toggle that is already on
            // raises nothing, so the state is switched directly. For example, OpenUI(Info) while
            // Info is showing disables and re-enables the info panel, which refreshes it.
            var toggle = m_tabInfo.GetToggle(openState);
            if (toggle.isOn == false)
            {
                toggle.isOn = true;
            }
            else
            {
                SetChangeBoxState(openState);
            }
        }

        /// <summary>
        /// Forwards hiding of models and effects to the active panel only, since inactive panels
        /// are disabled.
        /// </summary>
        public override void OnHideModelAndSfxInUI()
        {
            base.OnHideModelAndSfxInUI();

            if (CurrentBoxStateUI != null)
            {
                CurrentBoxStateUI.OnHideModelAndSfxInUI();
            }
        }

        public override void OnUnHideModelAndSfxInUI()
        {
            base.OnUnHideModelAndSfxInUI();

            if (CurrentBoxStateUI != null)
            {
                CurrentBoxStateUI.OnUnHideModelAndSfxInUI();
            }
        }

        /// <summary>
        /// Refreshes the character list each time the popup is shown again, so changes made while
        /// it was hidden appear.
        /// </summary>
        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);

            if (isActive)
            {
                m_characterListUI.RefreshScrollList();
            }
        }

        public void OnClickCloseButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// Calls with isOn false are ignored. When another tab is picked, only the newly enabled
        /// toggle switches the state.
        /// </summary>
        public void OnToggleChangedInfoUI(bool isOn)
        {
            if (isOn)
            {
                SetChangeBoxState(BoxState.Info);
            }
        }

        public void OnToggleChangedGrowthUI(bool isOn)
        {
            if (isOn)
            {
                SetChangeBoxState(BoxState.Growth);
            }
        }

        public void OnToggleChangedAwakeningUI(bool isOn)
        {
            if (isOn)
            {
                SetChangeBoxState(BoxState.Awakening);
            }
        }

        public void OnToggleChangedEquipmentUI(bool isOn)
        {
            if (isOn)
            {
                SetChangeBoxState(BoxState.Equipment);
            }
        }

        /// <summary>
        /// Visit mode cannot open the collection book.
        /// </summary>
        public void OnClickCollectionButton()
        {
            if (IsVisitMode)
            {
                return;
            }

            UIManager.Instance.LoadUI<CharacterBookUI>();
        }

        /// <summary>
        /// The cover tap has no meaning of its own here. The active panel decides what it does.
        /// </summary>
        public void OnClickEffectCover()
        {
            CurrentBoxStateUI.OnEventEffectCover();
        }

        // 캐릭터 슬롯 확장 요청/응답
        private void OnEventResultUnlockCharacterSlot(PacketResultCode result, int slotNum)
        {
            // On success the list adds the new slot. The max-count code shows a dialog, and any
            // other failure code is ignored.
            if (result == PacketResultCode.Success)
            {
                m_characterListUI.OnEventUnlockCharacterSlot();
            }
            else if (result == PacketResultCode.AchieveMaxCharacterListCount)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupMonsterMaxKeepCantExpand));
            }
        }

        // 대표 영웅 변경 이벤트
        private void OnEventChangeRepresentativeCharacter(long prevUid, long newUid)
        {
            // 정보
            if (BoxState == BoxState.Info)
            {
                m_infoUI.OnEventRepresentativeCharacter(newUid);
            }

            // 캐릭터 리스트
            m_characterListUI.OnEventChangeRepresentativeCharacter(prevUid, newUid);
        }

        // 길드 대표 영웅 변경 이벤트
        private void OnEventChangeGuildRepresentativeCharacter(long prevUid, long newUid)
        {
            // 정보
            if (BoxState == BoxState.Info)
            {
                m_infoUI.OnEventGuildRepresentativeCharacter(newUid);
            }

            // 캐릭터 리스트
            m_characterListUI.OnEventChangeRepresentativeCharacter(prevUid, newUid);
        }

        /// <summary>
        /// Lock state is mirrored in the info panel when it is visible and always in the list.
        /// </summary>
        private void OnEventLockCharacter(long characterUid, bool isLock)
        {
            // 정보
            if (BoxState == BoxState.Info)
            {
                m_infoUI.OnEventLockCharacter(characterUid, isLock);
            }

            // 캐릭터 리스트
            m_characterListUI.OnEventLockCharacter(characterUid, isLock);
        }

        /// <summary>
        /// A null character means an empty slot was tapped. Only the extend slot does anything, by
        /// trying to open slot expansion.
        /// </summary>
        private void OnEventSelectCharacterListSlot(GameCharacterInfo characterInfo, bool isExtendSlot)
        {
            if (characterInfo == null)
            {
                if (isExtendSlot)
                {
                    TryOpenSlotExtendUI();
                }

                return;
            }

            // On these tabs the list highlights the tapped slot right away. On Growth the
            // highlight waits until the growth panel has taken the character.
            switch (BoxState)
            {
                case BoxState.Info:
                case BoxState.Awakening:
                case BoxState.Equipment:
                    m_characterListUI.SelectCharacterSlot(characterInfo.UID);
                    break;
            }

            // The growth panel must process the selection before IsGrowthTarget is asked, so the
            // check below sees the character it just received.
            CurrentBoxStateUI.OnEventCharacterSelected(characterInfo);

            if (BoxState == BoxState.Growth && m_growthUI.IsGrowthTarget(characterInfo))
            {
                m_characterListUI.SelectCharacterSlot(characterInfo.UID);
            }
        }

        /// <summary>
        /// After a sale the list drops the character, and the active panel is re-fed the current
        /// selection. That selection may now be null if the sold character was selected.
        /// </summary>
        private void OnResultSellCharacter(PacketResultCode result, long targetUID)
        {
            if (result == PacketResultCode.Success)
            {
                m_characterListUI.OnEventSellCharacter(targetUID);

                CurrentBoxStateUI.OnEventCharacterSelected(SelectedCharacterInfo);
            }
        }

        /// <summary>
        /// On success the consumed characters leave the list and the target is redrawn. The target
        /// becomes selected if the old selection is gone, invalid or one of the consumed
        /// characters.
        /// </summary>
        private void OnResultPassDown(PacketResultCode result, long targetUID, List<long> victimUIDs, List<SkillLevelUpdateInfo> skillLevelUpdateInfos, bool isGreatSuccess)
        {
            if (result == PacketResultCode.Success)
            {
                m_characterListUI.RemoveCharacters(victimUIDs);
                m_characterListUI.RefreshCharacter(targetUID);

                if (SelectedCharacterInfo == null || !SelectedCharacterInfo.IsValid || victimUIDs.Contains(SelectedCharacterInfo.UID))
                {
                    m_characterListUI.SelectCharacterSlot(targetUID);
                }
            }

            // On the growth tab the target mark is restored after the list update, and the panel
            // receives the result even on failure so it can reset its own state.
            if (BoxState == BoxState.Growth)
            {
                if (result == PacketResultCode.Success && m_growthUI.TargetCharacterInfo != null)
                {
                    m_characterListUI.OnEventGrowthTarget(m_growthUI.TargetCharacterInfo.UID, true);
                }

                m_growthUI.OnResultPassDown(result, targetUID);

            }

            // The direction effect plays only on success, with the target read back from the
            // manager after the update.
            if (result == PacketResultCode.Success)
            {
                GameCharacterInfo targetCharacterInfo = m_characterManager.GetCharacterInfo(targetUID);

                if (m_growthDirectionEffectUI != null)
                {
                    m_growthDirectionEffectUI.PassDownDirection(targetCharacterInfo, skillLevelUpdateInfos, isGreatSuccess);
                }
            }
        }

        /// <summary>
        /// Same flow as pass-down: list update and reselection, growth panel notice, then the
        /// direction effect. The only difference is the controller event and the effect called.
        /// </summary>
        private void OnResultStrengthen(PacketResultCode result, long targetUID, int strengthenLv, List<long> victimUIDs, List<SkillLevelUpdateInfo> skillLevelUpdateInfos)
        {
            if (result == PacketResultCode.Success)
            {
                m_characterListUI.RemoveCharacters(victimUIDs);
                m_characterListUI.RefreshCharacter(targetUID);

                if (SelectedCharacterInfo == null || !SelectedCharacterInfo.IsValid || victimUIDs.Contains(SelectedCharacterInfo.UID))
                {
                    m_characterListUI.SelectCharacterSlot(targetUID);
                }
            }

            if (BoxState == BoxState.Growth)
            {
                if (result == PacketResultCode.Success && m_growthUI.TargetCharacterInfo != null)
                {
                    m_characterListUI.OnEventGrowthTarget(m_growthUI.TargetCharacterInfo.UID, true);
                }

                m_growthUI.OnResultStrengthen(result, targetUID);
            }

            if (result == PacketResultCode.Success)
            {
                GameCharacterInfo targetCharacterInfo = m_characterManager.GetCharacterInfo(targetUID);

                if (m_growthDirectionEffectUI != null)
                {
                    m_growthDirectionEffectUI.StrengthenDirection(targetCharacterInfo, skillLevelUpdateInfos);
                }
            }
        }

        /// <summary>
        /// Works like strengthen but with a single consumed character, so the selection check
        /// compares one uid instead of searching a list.
        /// </summary>
        private void OnResultEvolution(PacketResultCode result, long targetUID, int rank, long victimUID, List<SkillLevelUpdateInfo> skillLevelUpdateInfos)
        {
            if (result == PacketResultCode.Success)
            {
                m_characterListUI.RemoveCharacter(victimUID);
                m_characterListUI.RefreshCharacter(targetUID);

                if (SelectedCharacterInfo == null || !SelectedCharacterInfo.IsValid || victimUID == SelectedCharacterInfo.UID)
                {
                    m_characterListUI.SelectCharacterSlot(targetUID);
                }

                switch (rank)
                {
                    case 2:
                        break;

                    case 3:
                        break;

                    case 4:
                        break;

                    case 5:
                        break;

                    case 6:
                        break;
                }
            }

            // On the growth tab the target mark is restored on success, and the panel receives the
            // evolution result whatever the outcome.
            if (BoxState == BoxState.Growth)
            {
                if (result == PacketResultCode.Success && m_growthUI.TargetCharacterInfo != null)
                {
                    m_characterListUI.OnEventGrowthTarget(m_growthUI.TargetCharacterInfo.UID, true);
                }

                m_growthUI.OnResultEvolution(result, targetUID);
            }

            if (result == PacketResultCode.Success)
            {
                GameCharacterInfo targetCharacterInfo = m_characterManager.GetCharacterInfo(targetUID);

                if (m_growthDirectionEffectUI != null)
                {
                    m_growthDirectionEffectUI.EvolutionDirection(targetCharacterInfo, skillLevelUpdateInfos);
                }
            }
        }

        /// <summary>
        /// Failures are dropped before any UI change. On success the list is always refreshed, but
        /// the awakening panel only when its tab is active.
        /// </summary>
        private void OnResultAwakening(PacketResultCode result, GameCharacterInfo targetCharacterInfo)
        {
            if (result != PacketResultCode.Success)
            {
                return;
            }

            m_characterListUI.RefreshCharacter(targetCharacterInfo.UID);

            if (BoxState == BoxState.Awakening)
            {
                m_awakeningUI.OnResultAwakening(targetCharacterInfo);
            }

            // The direction effect receives the active panel as well as the awakened character.
            if (m_growthDirectionEffectUI != null)
            {
                m_growthDirectionEffectUI.AwakenDirection(CurrentBoxStateUI, targetCharacterInfo);
            }
        }

        /// <summary>
        /// Only the panel whose tab is active is told about the equip. A panel that is not active
        /// receives nothing here.
        /// </summary>
        private void OnResultEquipItem(PacketResultCode result, long characterUid, long itemUid, long removeItemUid)
        {
            if (result == PacketResultCode.Success)
            {
                if (BoxState == BoxState.Info)
                {
                    m_infoUI.OnEquipItem(characterUid, itemUid, removeItemUid);
                }

                if (BoxState == BoxState.Equipment)
                {
                    m_equipmentUI.OnEquipItem(characterUid, itemUid, removeItemUid);
                }
            }
        }

        private void OnResultUnequipItem(PacketResultCode result, long characterUid, long itemUid)
        {
            if (result == PacketResultCode.Success)
            {
                if (BoxState == BoxState.Info)
                {
                    m_infoUI.OnUnequipItem(characterUid, itemUid);
                }

                if (BoxState == BoxState.Equipment)
                {
                    m_equipmentUI.OnUnequipItem(characterUid, itemUid);
                }
            }
        }

        /// <summary>
        /// A successful request whose enchant did not succeed changes nothing here. Of the failure
        /// codes, only the max-enchant code shows a dialog.
        /// </summary>
        private void OnResultEquipmentStrengthen(PkResEnchantEquipment pkResEnchantEquipment, bool isStrengthenSuccess)
        {
            if (pkResEnchantEquipment.Result == PacketResultCode.Success)
            {
                if (BoxState == BoxState.Info && isStrengthenSuccess)
                {
                    m_infoUI.OnResultEquipmentStrengthenSuccess(pkResEnchantEquipment.ItemUid);
                }

                if (BoxState == BoxState.Equipment && isStrengthenSuccess)
                {
                    m_equipmentUI.OnResultEquipmentStrengthenSuccess(pkResEnchantEquipment.ItemUid);
                }
            }
            else
            {
                switch (pkResEnchantEquipment.Result)
                {
                    case PacketResultCode.MaxEquipItemEnchant:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemEnchantMax));
                        return;
                }
            }
        }

        /// <summary>
        /// The success path also needs a positive item uid. A success with uid 0 or below falls
        /// into the else branch, where the switch matches nothing.
        /// </summary>
        private void OnResultEquipmentStrengthenMulti(PacketResultCode result, List<PkResEnchantEquipment> pkResEnchantEquipmentList, long itemUid, bool isStrengthenSuccess)
        {
            if (result == PacketResultCode.Success && itemUid > 0)
            {
                if (BoxState == BoxState.Info && isStrengthenSuccess)
                {
                    m_infoUI.OnResultEquipmentStrengthenSuccess(itemUid);
                }

                if (BoxState == BoxState.Equipment && isStrengthenSuccess)
                {
                    m_equipmentUI.OnResultEquipmentStrengthenSuccess(itemUid);
                }
            }
            else
            {
                switch (result)
                {
                    case PacketResultCode.MaxEquipItemEnchant:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupItemEnchantMax));
                        return;
                }
            }
        }

        /// <summary>
        /// Sold equipment only matters to the equipment panel, so other tabs ignore the result.
        /// </summary>
        private void OnResultEquipmentSell(PacketResultCode result, List<long> sellEquipUidList)
        {
            if (result == PacketResultCode.Success && BoxState == BoxState.Equipment)
            {
                m_equipmentUI.OnResultEquipmentSell(sellEquipUidList);
            }
        }

        /// <summary>
        /// Relays the direction effect's completion to outside listeners. The event is cleared on
        /// close.
        /// </summary>
        private void OnEventFinishedGrowthDirection()
        {
            if (OnActionFinishedGrowthDirection != null)
            {
                OnActionFinishedGrowthDirection();
            }
        }

        /// <summary>
        /// While a growth direction is playing, back goes to the effect instead of closing the
        /// popup.
        /// </summary>
        protected override void OnEventBackButton()
        {
            if (m_growthDirectionEffectUI != null && m_growthDirectionEffectUI.IsActive())
            {
                m_growthDirectionEffectUI.OnEventBackButton();
            }
            else
            {
                DestroyUI();
            }
        }

        /// <summary>
        /// The static field is cleared before teardown, so Instance and IsOpen stop reporting this
        /// popup while sub-UIs are being closed.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            s_instance = null;

            // Badge clearing is skipped in visit mode and while the application quits, so that
            // shutdown does not touch the singleton.
            if (!IsVisitMode && !Singleton<EquipmentController>.IsApplicationIsQuitting)
            {
                if (m_isCheckNewEquipment)
                {
                    Singleton<EquipmentController>.Instance.ClearNewEquipCheckSet();
                }

                // Characters are always treated as seen on close. Equipment is treated as seen
                // only if its tab was visited, which m_isCheckNewEquipment tracks.
                m_characterManager.ClearNewCharacterCheckSet();

                if (OnActionClearAllNewInfo != null)
                {
                    OnActionClearAllNewInfo();
                }
            }

            m_wealthInfoUI.CloseUI();
            m_infoUI.CloseUI();
            m_growthUI.CloseUI();
            m_awakeningUI.CloseUI();
            m_equipmentUI.CloseUI();
            // The list's entries are removed before the list itself is closed.
            m_characterListUI.RemoveAll();
            m_characterListUI.CloseUI();

            if (m_growthDirectionEffectUI != null)
            {
                m_growthDirectionEffectUI.DestroyUI();
            }

            m_characterManager = null;

            // External subscribers to these two events are dropped, so a popup opened later starts
            // with none.
            OnActionFinishedGrowthDirection = null;
            OnActionClearAllNewInfo = null;
        }

        /// <summary>
        /// Handlers go on the long-lived singletons only outside visit mode, since visiting has no
        /// requests of its own to report.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            if (!IsVisitMode)
            {
                Singleton<GameCharacterManager>.Instance.OnActionResultUnlockCharacterSlot += OnEventResultUnlockCharacterSlot;
                Singleton<GameCharacterManager>.Instance.OnActionChangeRepresentativeCharacter += OnEventChangeRepresentativeCharacter;
                Singleton<GameCharacterManager>.Instance.OnActionChangeGuildRepresentativeCharacter += OnEventChangeGuildRepresentativeCharacter;
                Singleton<GameCharacterManager>.Instance.OnActionLockCharacter += OnEventLockCharacter;

                Singleton<GameCharacterManager>.Instance.OnActionSellCharacter += OnResultSellCharacter;

                Singleton<GameCharacterManager>.Instance.PassDownController.OnActionResultPassDown += OnResultPassDown;
                Singleton<GameCharacterManager>.Instance.StrengthenController.OnActionResultStrengthen += OnResultStrengthen;
                Singleton<GameCharacterManager>.Instance.StrengthenController.OnActionResultEvolution += OnResultEvolution;
                Singleton<GameCharacterManager>.Instance.AwakenController.OnActionResultAwakening += OnResultAwakening;

                // The list subscribes directly to the target and victim events, so growth markings
                // update without passing through this class.
                Singleton<GameCharacterManager>.Instance.PassDownController.OnActionPassDownTarget += m_characterListUI.OnEventGrowthTarget;
                Singleton<GameCharacterManager>.Instance.PassDownController.OnActionPassDownVictim += m_characterListUI.OnEventGrowthVictim;
                Singleton<GameCharacterManager>.Instance.StrengthenController.OnActionStrengthenTarget += m_characterListUI.OnEventGrowthTarget;
                Singleton<GameCharacterManager>.Instance.StrengthenController.OnActionStrengthenVictim += m_characterListUI.OnEventGrowthVictim;

                Singleton<EquipmentController>.Instance.OnActionResultEquipItem += OnResultEquipItem;
                Singleton<EquipmentController>.Instance.OnActionResultUnequipItem += OnResultUnequipItem;
                Singleton<EquipmentController>.Instance.OnActionResultEquipmentStrengthen += OnResultEquipmentStrengthen;
                Singleton<EquipmentController>.Instance.OnActionResultEquipmentStrengthenMulti += OnResultEquipmentStrengthenMulti;
                Singleton<EquipmentController>.Instance.OnActionResultEquipmentSell += OnResultEquipmentSell;
            }

            // Attached in both modes, so the list always follows tab changes.
            OnActionChangeBoxState += m_characterListUI.OnChangeBoxState;
        }

        /// <summary>
        /// Each removal mirrors an addition in OnChainActions, so no handler of a closed popup
        /// stays on the singletons. Each singleton is skipped while the application is quitting.
        /// </summary>
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            if (!IsVisitMode)
            {
                if (!Singleton<GameCharacterManager>.IsApplicationIsQuitting)
                {
                    Singleton<GameCharacterManager>.Instance.OnActionResultUnlockCharacterSlot -= OnEventResultUnlockCharacterSlot;
                    Singleton<GameCharacterManager>.Instance.OnActionChangeRepresentativeCharacter -= OnEventChangeRepresentativeCharacter;
                    Singleton<GameCharacterManager>.Instance.OnActionChangeGuildRepresentativeCharacter -= OnEventChangeGuildRepresentativeCharacter;
                    Singleton<GameCharacterManager>.Instance.OnActionLockCharacter -= OnEventLockCharacter;

                    Singleton<GameCharacterManager>.Instance.OnActionSellCharacter -= OnResultSellCharacter;

                    Singleton<GameCharacterManager>.Instance.PassDownController.OnActionResultPassDown -= OnResultPassDown;
                    Singleton<GameCharacterManager>.Instance.StrengthenController.OnActionResultStrengthen -= OnResultStrengthen;
                    Singleton<GameCharacterManager>.Instance.StrengthenController.OnActionResultEvolution -= OnResultEvolution;
                    Singleton<GameCharacterManager>.Instance.AwakenController.OnActionResultAwakening -= OnResultAwakening;

                    Singleton<GameCharacterManager>.Instance.PassDownController.OnActionPassDownTarget -= m_characterListUI.OnEventGrowthTarget;
                    Singleton<GameCharacterManager>.Instance.PassDownController.OnActionPassDownVictim -= m_characterListUI.OnEventGrowthVictim;
                    Singleton<GameCharacterManager>.Instance.StrengthenController.OnActionStrengthenTarget -= m_characterListUI.OnEventGrowthTarget;
                    Singleton<GameCharacterManager>.Instance.StrengthenController.OnActionStrengthenVictim -= m_characterListUI.OnEventGrowthVictim;
                }

                if (!Singleton<EquipmentController>.IsApplicationIsQuitting)
                {
                    Singleton<EquipmentController>.Instance.OnActionResultEquipItem -= OnResultEquipItem;
                    Singleton<EquipmentController>.Instance.OnActionResultUnequipItem -= OnResultUnequipItem;
                    Singleton<EquipmentController>.Instance.OnActionResultEquipmentStrengthen -= OnResultEquipmentStrengthen;
                    Singleton<EquipmentController>.Instance.OnActionResultEquipmentStrengthenMulti -= OnResultEquipmentStrengthenMulti;
                    Singleton<EquipmentController>.Instance.OnActionResultEquipmentSell -= OnResultEquipmentSell;
                }
            }

            OnActionChangeBoxState -= m_characterListUI.OnChangeBoxState;
        }


        /// <summary>
        /// The switch is refused if the current panel cannot close, the target panel cannot open,
        /// or a growth direction is playing. In those cases BoxState stays unchanged.
        /// </summary>
        private void SetChangeBoxState(BoxState state)
        {
            var curBoxStateUi = CurrentBoxStateUI;
            var nextBoxStateUi = m_boxStateUis[(int)state];
            if (curBoxStateUi.IsCanClose == false
                || nextBoxStateUi.IsCanOpen == false
                || (m_growthDirectionEffectUI != null && m_growthDirectionEffectUI.IsActive()))
                return;


            // The old panel is disabled before BoxState changes, because CurrentBoxStateUI reads
            // BoxState. Swapping these lines would disable the new panel instead.
            CurrentBoxStateUI.DisableStateUI();
            BoxState = state;
            CurrentBoxStateUI.EnableStateUI(SelectedCharacterInfo);
            

            // Only the first visit to the equipment tab in this opening sets the flag. Later
            // visits and visit mode leave it unchanged.
            if (!IsVisitMode && !m_isCheckNewEquipment)
            {
                if (BoxState == BoxState.Equipment)
                {
                    m_isCheckNewEquipment = true; // 장비 상자 취득 뱃지 갱신을 위해 한번만 장비상자를 방문해도 false 취급
                }
            }

            // Raised after the new panel is enabled, so listeners such as the character list see
            // the final state.
            if (OnActionChangeBoxState != null)
            {
                OnActionChangeBoxState.Invoke(state);
            }
        }

        /// <summary>
        /// Slot expansion is refused on the growth tab with a dialog. Elsewhere it opens only when
        /// no request is pending.
        /// </summary>
        private void TryOpenSlotExtendUI()
        {
            if (BoxState == BoxState.Growth)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGrowthTapHeroSlotNotExtend));
                return;
            }

            if (Singleton<GameRequest>.Instance.IsWait == false) // 블로킹 연출시, 투명해지는 등 보기 안좋기 때문에 대기 처리 새로 추가
            {
                SlotExtendUI slotExtendUI = UIManager.Instance.LoadUI<SlotExtendUI>();
                if (slotExtendUI != null)
                {
                    // Effects are hidden while the expansion popup is open and shown again by its
                    // close callback. The popup's local z is set to -1500 with x and y kept.
                    Singleton<ResourceManager>.Instance.SetActiveSfxRoot(false);
                    var pos = slotExtendUI.gameObject.transform.localPosition;
                    pos.z = -1500f;
                    slotExtendUI.gameObject.transform.localPosition = pos;
                    slotExtendUI.SetupUI(SlotExtendUI.SlotExtendType.CharacterBox);
                    slotExtendUI.OnActionCloseUI += () => { Singleton<ResourceManager>.Instance.SetActiveSfxRoot(true); };
                }
            }
        }
    }


}
