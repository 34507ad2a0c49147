/*
 * Runs the pre-battle popup where the player builds a deck, sees the enemies and starts a dungeon,
 * guild dungeon or arena battle. SetupUI stores the dungeon, battle type and arena match type,
 * then prepares the deck view, the character list, the start buttons and the auto-restart toggle.
 * When the popup finishes opening, OnCompleteOpenUI loads the shared deck chosen by
 * BattleInfo.DeckType, fills the titles and enemy previews, and may request friend or guild helper
 * characters. The responses arrive through GameRequest events subscribed in OnEnable. List and
 * slot clicks change that same CharacterDeckInfo and then mirror the change in both views. Closing
 * clears the friend slot, drops the static Instance and releases every subscriber of the start,
 * cancel and friend events.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SelectBattleCharacterUI : PopupBaseUI
    {
        /// <summary>
        /// Distinguishes the kinds of battle this popup prepares; the type decides the title, the
        /// start buttons, whether the summon picker shows and how enemies are previewed.
        /// </summary>
        public enum BattleType
        {
            Battle_None = 0,
            Battle_Dungeon = 1,
            Battle_Arena,
            Battle_GuildDungeon,
        }

        /// <summary>
        /// Holds the views of one start button: its root, the energy cost text, the label and the
        /// energy icon.
        /// </summary>
        [Serializable]
        public class BattleStartButtonUI
        {
            [SerializeField]    private GameObject      m_root = null;
            [SerializeField]    private Text            m_consumeApText = null;
            [SerializeField]    private Text            m_battleButtonText = null;
            [SerializeField]    private RawImage        m_battleButtonIcon = null;

            public void Disable()
            {
                // Hiding the root hides the whole button, which is how the arena-only auto button
                // is removed for other battle types.
                m_root.SetActive(false);
            }

            public void Setup(int consumeEnergy, string btnText, Texture2D btnTexture)
            {
                m_root.SetActive(true);

                // Writes the bare number with no prefix or unit, so a cost of 8 shows as "8".
                m_consumeApText.text = string.Format("{0}", consumeEnergy);
                m_battleButtonText.text = btnText;
                m_battleButtonIcon.texture = btnTexture;
            }
        };

        /// <summary>
        /// Drives the auto-restart toggle, whose state lives in BattleInfo.BattleAutoRestart rather
        /// than in this object.
        /// </summary>
        [Serializable]
        public class BattleAutoRestartUI
        {
            [SerializeField]
            public GameObject    RootObject = null;
            [SerializeField]
            public Button        ToggleButton = null;
            [SerializeField]
            public GameObject    ActiveMark = null;

            /// <summary>
            /// CanActive is whether the current dungeon allows auto-restart and CanActiveWorld is
            /// whether its world does; both are filled by Setup and read by OnClickButton.
            /// </summary>
            public bool                 CanActive;
            public bool                 CanActiveWorld;

            public void Setup(DungeonID dungeonID)
            {
                // Resets the shared auto-restart state on every setup, so each new preparation
                // starts with the toggle off.
                Singleton<BattleInfo>.Instance.BattleAutoRestart.Reset();

                bool isTutorial = Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial;

                // One call yields both flags: the return value goes to CanActive and the out
                // parameter to CanActiveWorld.
                CanActive = Singleton<BattleInfo>.Instance.BattleAutoRestart.CanActive(dungeonID, out CanActiveWorld);

                // The toggle is shown only when the world permits auto-restart and the basic
                // tutorial isn't running; a dungeon that itself can't use it still shows the
                // toggle so a click can explain why.
                RootObject.SetActive(CanActiveWorld && !isTutorial);
                // The mark starts hidden, which matches the Reset above.
                ActiveMark.SetActive(false);
            }

            public void RefreshAcitveMark()
            {
                // Copies the current shared IsActive flag onto the mark; this is also called after
                // a failed server request so the mark follows whatever state BattleInfo now holds.
                ActiveMark.SetActive(Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive);
            }
            public void OnClickButton()
            {
                // A click while the world forbids auto-restart does nothing; the root should be
                // hidden in that case anyway.
                if (!CanActiveWorld)
                    return;

                if (!CanActive)
                {
                    // The world allows auto-restart but this dungeon doesn't, so the player gets a
                    // dialog and the state stays unchanged.
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAutoBattleNonClearDungeonAlertPopUpDesc));
                    return;
                }


                // Flips the shared state and then redraws the mark from it.
                Singleton<BattleInfo>.Instance.BattleAutoRestart.SetActive(!Singleton<BattleInfo>.Instance.BattleAutoRestart.IsActive);
                RefreshAcitveMark();
            }
        };

        /// <summary>
        /// Set by SetupUI; it is used for data lookups, the start event argument, the friend list
        /// and the enemy preview.
        /// </summary>
        private DungeonID                       m_dungeonID;

        [SerializeField]    private Text                    m_title = null;
        [SerializeField]    private Text                    m_worldNameText = null;
        [SerializeField]    private Text                    m_dungeonNameText = null;
        [SerializeField]    private SelectBattleCharacterDeckUI         m_characterDeckUI = null;
        [SerializeField]    private SelectBattleCharacterListUI         m_characterListUI = null;
        [SerializeField]    private BattleStartButtonUI                 m_battleStartButton = null;
        [SerializeField]    private BattleStartButtonUI                 m_arenaAutoBattleStartButton = null;
        /// <summary>
        /// Root of the summon selection area, shown only for dungeon and guild dungeon battles.
        /// </summary>
        [SerializeField]    private GameObject                          m_smonSelectRootObject = null;
        /// <summary>
        /// Notice text shown when friend or guild helpers are unavailable or missing; it is hidden
        /// again once a non-empty valid helper list arrives.
        /// </summary>
        [SerializeField]    private Text                                m_friendNotice = null;
        /// <summary>
        /// Invite button shown only after a friend helper response arrives, and hidden again when
        /// that response yields valid helpers.
        /// </summary>
        [SerializeField]    private GameObject                          m_friendInviteBtn = null;
        [SerializeField]    private BattleAutoRestartUI                 m_autoRestartUI = null;
        
        private BattleType      m_battleType;
        private ArenaMatchType  m_arenaMatchType;
        
        /// <summary>
        /// Points at the open popup from Initialize until OnWillBeClosed sets it to null.
        /// </summary>
        public static SelectBattleCharacterUI Instance { get; private set; }
        
        /// <summary>
        /// Raised with m_dungeonID when either start button is pressed; the listeners are cleared
        /// when the popup closes.
        /// </summary>
        public event Action<DungeonID>	OnActionBattleStart;
        public event Action				OnActionBattleCancel;
        public event Action				OnActionOpenFriendUI;

        /// <summary>
        /// Prepares both child views and sets defaults before SetupUI runs.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            Instance = this;

            m_characterDeckUI.Initialize();
            m_characterListUI.Initialize();

            //MUST
            m_battleType        = BattleType.Battle_Dungeon;

            // The helper notice and invite button stay hidden until OnCompleteOpenUI or a helper
            // response decides what to show.
            m_friendNotice.gameObject.SetActive(false);

            m_friendInviteBtn.SetActive(false);
        }

        /// <summary>
        /// Must run before the popup finishes opening, because OnCompleteOpenUI reads the fields
        /// stored here; arenaMatchType only matters for arena battles.
        /// </summary>
        public void SetupUI(DungeonID dungeonID, BattleType battleType = BattleType.Battle_Dungeon, ArenaMatchType arenaMatchType = ArenaMatchType.Basic)
        {
            // These fields are stored first because SetBattleStartButtons and the auto-restart
            // setup below read them.
            m_dungeonID         = dungeonID;
            m_battleType        = battleType;
            m_arenaMatchType    = arenaMatchType;

            m_characterDeckUI.SetupUI(battleType, dungeonID);
            m_characterListUI.SetupUI(battleType);

            // Arena battles have no summon slot, so the picker is hidden for them.
            m_smonSelectRootObject.SetActive(m_battleType == BattleType.Battle_Dungeon || m_battleType == BattleType.Battle_GuildDungeon);

            // Arena uses its own title; every other type, guild dungeon included, uses the
            // exploration title.
            if (m_battleType == BattleType.Battle_Arena)
            {
                m_title.text = Singleton<GameData>.Instance.GetString(StringID.UiArenaReadyTitle);
            }
            else
            {
                m_title.text = Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyTitle);
            }

            SetBattleStartButtons();

            // Runs for every battle type, arena included; whether the toggle appears depends only
            // on what BattleAutoRestart.CanActive reports for this dungeon.
            m_autoRestartUI.Setup(m_dungeonID);
        }

        /// <summary>
        /// Fills the views with live data once the popup has opened, and requests helper characters
        /// when the battle type needs them.
        /// </summary>
        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            // A preloaded instance is built ahead of use, so it skips data loading and network
            // requests until it is really opened.
            if (m_isPreloadUI)
                return;

            //deck
            CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
            // The list gets the deck so it can mark characters that are already placed; the deck
            // view then draws the same deck's slots.
            SetupCharacterListUI(deckInfo);
            SetupCharacterDeckUI(deckInfo);

            SetupEnemyListUI();

            // When the dungeon or world data is missing, the error is logged and the name texts
            // and helper request are skipped, while the deck and enemies above are already set up.
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(m_dungeonID);
            if (dungeonData != null)
            {
                WorldData worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
                if (worldData != null)
                {
                    //text
                    switch (worldData.WorldType)
                    {
                        case WorldType.Arena:
                            SetArenaBattleName();
                            break;

                        case WorldType.Secret:
                            SetSecretBattleName();
                            break;

                        case WorldType.Scenario:
                            SetScenarioBattleName(worldData, dungeonData);
                            break;

                        case WorldType.Event:
                            SetEventBattleName(dungeonData);
                            break;

                        case WorldType.Trial:
                            SetTrialBattleName(dungeonData);
                            break;

                        case WorldType.GuildDungeon:
                            SetGuildBattleName(dungeonData);
                            break;

                        default:
                            SetDefaultBattleName(worldData, dungeonData);
                            break;
                    }

                    // Only the dungeon and guild dungeon types ask for helpers; arena battles
                    // don't request any.
                    switch (m_battleType)
                    {
                        case BattleType.Battle_Dungeon:
                            if (worldData.WorldType == WorldType.Trial)
                            {
                                // 테스트 #15633: 시련의 던전에선 친구소환이 불가능하다는 문구 띄우고, 버튼 숨김
                                m_friendNotice.gameObject.SetActive(true);
                                m_friendNotice.text = Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyFriendUnserviceability);
                            }
                            else
                            {
                                // The friend reply arrives later through
                                // OnResFriendRepresentativeCharacterList, which was subscribed in
                                // OnEnable.
                                Singleton<GameRequest>.Instance.GetFriendRepresentativeCharacterList();
                            }
                            break;

                        case BattleType.Battle_GuildDungeon:
                            // The guild reply arrives through
                            // OnResGuildRepresentativeCharacterList and fills the same friend list
                            // view.
                            Singleton<GameRequest>.Instance.GetGuildRepresentativeCharacterList();
                            break;
                    }
                }
                else
                {
                    DalnoTix.LogError("not found world data : " + dungeonData.WorldID);
                }
            }
            else
            {
                DalnoTix.LogError("not found dungeon data : " + m_dungeonID);
            }
        }

        /// <summary>
        /// Handles a failed auto-restart request; isProcessed tells the caller whether this popup
        /// dealt with the result code, and any code not listed here returns false.
        /// </summary>
        public void FaildBattleAutoRestart(PacketResultCode resultCode, out bool isProcessed)
        {
            isProcessed = false;
            // The mark is refreshed before anything else, so it matches the shared state even for
            // codes left to the caller.
            m_autoRestartUI.RefreshAcitveMark();

            switch (resultCode)
            {
                // The restart was already cancelled, so the code counts as handled and no dialog
                // is shown.
                case PacketResultCode.BATTLE_AUTO_RESTART_CANCELLED_ALREADY:
                    isProcessed = true;
                    break;

                // A lack of gold is handled here with a dialog; the caller should not report it
                // again.
                case PacketResultCode.NOT_ENOUGH_GOLD:
                    isProcessed = true;
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAutoBattleGoldLackAlertPopUpDesc));
                    break;
            }
        }

        #region action

        /// <summary>
        /// Tells listeners the battle was cancelled and then destroys the popup; the back button
        /// destroys the popup without raising the cancel event.
        /// </summary>
        public void OnClickCloseButton()
        {
            if (OnActionBattleCancel != null)
                OnActionBattleCancel();

			DestroyUI();
        }

        /// <summary>
        /// The manual start button; in an arena battle it first switches auto mode off on the arena
        /// battle info, then raises the start event.
        /// </summary>
        public void OnClickStartButton()
        {
            if (m_battleType == BattleType.Battle_Arena)
            {
                Singleton<BattleInfo>.Instance.GetArenaBattleInfo().SetStartAutoMode(false);
            }

            InvokeActionBattleStart();
        }

        /// <summary>
        /// The arena auto button sets auto mode on before starting; outside arena it starts the
        /// battle like the normal button.
        /// </summary>
        public void OnClickArenaAutoBattleStartButton()
        {
            if (m_battleType == BattleType.Battle_Arena)
            {
                Singleton<BattleInfo>.Instance.GetArenaBattleInfo().SetStartAutoMode(true);
            }

            InvokeActionBattleStart();
        }

        public void OnClickInviteFriend()
        {
            if (OnActionOpenFriendUI != null)
                OnActionOpenFriendUI();
        }

        /// <summary>
        /// Forwards to the auto-restart helper, which keeps its own checks and dialogs.
        /// </summary>
        public void OnClickBattleAutoRestartButton()
        {
            m_autoRestartUI.OnClickButton();
        }

        #endregion

        #region PopupBaseUI

        /// <summary>
        /// Cleans up shared state as the popup closes: clears Instance, removes the friend helper
        /// from the deck, closes the child views and drops every external subscriber.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            Instance = null;

            // When the application is quitting, the character manager isn't touched, so the friend
            // slot isn't cleared then.
            if (Singleton<GameCharacterManager>.IsApplicationIsQuitting == false)
            {
                var deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
                if (deckInfo != null)
                {
                    // The deck object outlives the popup, so a borrowed friend character is taken
                    // out of it and won't remain in the saved deck.
                    deckInfo.ClearFriendSlot();
                }
                else
                {
                    DalnoTix.LogError("deckInfo is null" + Singleton<BattleInfo>.Instance.DeckType);
                }
            }

            m_characterDeckUI.CloseUI();
            m_characterListUI.CloseUI();

            // Setting the events to null releases all subscribers, so a reused popup won't raise
            // events to listeners from an earlier opening.
            OnActionBattleStart     = null;
            OnActionBattleCancel    = null;
            OnActionOpenFriendUI    = null;
        }

        /// <summary>
        /// Wires the child views and BattleInfo to this popup's handlers; OnUnchainActions removes
        /// exactly the same set.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_characterListUI.OnActionCharacterSelect       += OnEventCharacterSelect;
            m_characterListUI.OnActionFriendCharacterSelect += OnEventFriendCharacterSelect;
            m_characterListUI.OnActionSmonSelect            += OnEventSmonSelect;
            m_characterDeckUI.OnActionSlotClick             += OnEventDeckSlotClick;

            // In arena battles the enemy deck can arrive after opening; this subscription redraws
            // the enemy preview when it does.
            Singleton<BattleInfo>.Instance.OnActionResArenaEnemyDeckInfo += SetArenaEnemyListUI;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_characterListUI.OnActionCharacterSelect       -= OnEventCharacterSelect;
            m_characterListUI.OnActionFriendCharacterSelect -= OnEventFriendCharacterSelect;
            m_characterListUI.OnActionSmonSelect            -= OnEventSmonSelect;
            m_characterDeckUI.OnActionSlotClick             -= OnEventDeckSlotClick;

            // During application quit the BattleInfo singleton is left alone, so that one handler
            // isn't removed then.
            if (!Singleton<BattleInfo>.IsApplicationIsQuitting)
                Singleton<BattleInfo>.Instance.OnActionResArenaEnemyDeckInfo -= SetArenaEnemyListUI;
        }

        /// <summary>
        /// Back closes the popup without raising OnActionBattleCancel, unlike the close button.
        /// </summary>
        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        #endregion

        #region deck,list

        /// <summary>
        /// Shows the whole inventory in the manager's sort order; the deck and dungeon let the list
        /// view mark placed characters and apply dungeon-specific display.
        /// </summary>
        private void SetupCharacterListUI(CharacterDeckInfo characterDeckInfo)
        {
            IEnumerable<GameCharacterInfo> gameCharacterInfos = Singleton<GameCharacterManager>.Instance.GetInventorySortedCharacterInfos();
            m_characterListUI.SetupCharacterList(gameCharacterInfos, characterDeckInfo, m_dungeonID);
        }

        private void SetupCharacterDeckUI(CharacterDeckInfo characterDeckInfo)
        {
            m_characterDeckUI.SetupDeckSlotUI(characterDeckInfo);
        }

        /// <summary>
        /// Picks the enemy source by battle type: table data for dungeons, and the arena battle
        /// info for arena.
        /// </summary>
        private void SetupEnemyListUI()
        {
            switch (m_battleType)
            {
                case BattleType.Battle_Dungeon:
                case BattleType.Battle_GuildDungeon:
                    SetDungeonEnemyListUI();
                    break;
                case BattleType.Battle_Arena:
                    // For a rival match the enemy list may already be present, so it is drawn now;
                    // otherwise the preview waits for OnActionResArenaEnemyDeckInfo.
                    if (Singleton<BattleInfo>.Instance.IsRivalMatch())
                        SetArenaEnemyListUI();
                    break;
            }
        }

        /// <summary>
        /// Shows the enemies of the dungeon's last stage and starts preloading the models the
        /// battle will need.
        /// </summary>
        private void SetDungeonEnemyListUI()
        {
            DungeonLevelData dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(m_dungeonID);
            if (dungeonLevelData == null)
            {
                DalnoTix.LogError("not found dungeonLevelData : " + m_dungeonID);
                return;
            }

            // Only the last stage's spawns are previewed; with three stages that is StageDatas[2].
            // With zero stages the preview is skipped but the preload below still runs.
            int stageCount = dungeonLevelData.StageDatas.Length;
            if (stageCount > 0)
            {
                StageData stageData = dungeonLevelData.StageDatas[stageCount - 1];
                if (stageData != null && stageData.RespawnDatas != null)
                {
                    m_characterDeckUI.SetupEnemyUI(stageData.RespawnDatas);
                }
            }

            // Secret dungeons preload by dungeon owner and secret dungeon id instead of from the
            // table stages.
            WorldType dungeonWorldType = Singleton<GameData>.Instance.GetWorldType(m_dungeonID);
            if (dungeonWorldType == WorldType.Secret)
            {
                Singleton<ResourceManager>.Instance.PredictPreloadSecretWorldModelAsset(Singleton<BattleInfo>.Instance.DungeonOwnerUid, (SecretDungeonID)Singleton<BattleInfo>.Instance.SecretDungeonId);
            }
            else
            {
                // Every stage is preloaded, not only the previewed last one.
                foreach (StageData stageData in dungeonLevelData.StageDatas)
                {
                    Singleton<ResourceManager>.Instance.PredictPreloadModelAsset(stageData.RespawnDatas);
                }
            }
        }

        /// <summary>
        /// Draws the arena opponents and preloads their models; it is called directly and from the
        /// BattleInfo enemy deck event.
        /// </summary>
        private void SetArenaEnemyListUI()
        {
            List<GameCharacterInfo> enemyCharacterInfoList = Singleton<BattleInfo>.Instance.GetArenaBattleInfo().GetEnemyGameCharacterInfoList();
            // A null list means the opponent data hasn't arrived yet, so nothing is drawn.
            if (enemyCharacterInfoList == null)
                return;

            m_characterDeckUI.SetupArenaEnemyUI(enemyCharacterInfoList);

            foreach (GameCharacterInfo gameCharacterInfo in enemyCharacterInfoList)
            {
                Singleton<ResourceManager>.Instance.PredictPreloadModelAsset(gameCharacterInfo);
            }
        }

        //action////////////

        private void OnEventCharacterSelect(long uid)
        {
            // A click on a list character toggles it: a placed character is removed, and an
            // unplaced one is added to the first slot the deck gives back.
            CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
            int slotIdx = deckInfo.GetSlotIndex(uid);

            //이미 deck에 존재
            if (slotIdx >= 0)
            {
                //세팅시에만 스킵
                if (ScenarioManager.IsScenarioActivated == false)
                {
                    //리스트에서 지움
                    deckInfo.ClearSlot(slotIdx);

                    //슬롯에서 지움
                    m_characterDeckUI.SetSlot(slotIdx, null);

                    //리스트 선택 상태 변경
                    m_characterListUI.Select(uid, false);
                }
            }
            //새로 추가
            else
            {
                //캐릭정보
                GameCharacterInfo gameCharacterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uid);
                // An unknown uid is ignored without a dialog.
                if (gameCharacterInfo == null)
                    return;

                //슬롯 풀이면 스킵
                if (deckInfo.IsFullUserSlot())
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupBattleSlotFull));
                    return;
                }

                //같은 캐릭정보 안됨
                if (deckInfo.IsAllowSameHero == false)
                {
                    // Duplicates are judged by the kind in CharacterData, not by uid, so two
                    // different copies of one hero kind are still refused.
                    if (deckInfo.IsExistHeroOfSameKind(gameCharacterInfo.CharacterData) == true)
                    {
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertImpossibleSameHero));
                        return;
                    }
                }

                // A negative index means the deck didn't insert the character, and the views are
                // then left unchanged.
                slotIdx = deckInfo.InsertCharacter(uid);
                if (slotIdx >= 0)
                {
                    //슬롯에서 추가
                    m_characterDeckUI.SetSlot(slotIdx, Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uid));

                    //리스트 선택 상태 변경
                    m_characterListUI.Select(uid, true);
                }
            }
        }

        /// <summary>
        /// Handles a click on a helper; the deck holds at most one, so a click on the placed helper
        /// removes it and a click on any other helper only shows a dialog.
        /// </summary>
        private void OnEventFriendCharacterSelect(long friendid, GameCharacterInfo characterInfo)
        {
            CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
            // FriendSlotIdx is zero or more only when a helper is already placed.
            int slotIdx = deckInfo.FriendSlotIdx;

            //이미 deck에 존재
            if (slotIdx >= 0)
            {
                // The slot is cleared only when the click is on the same helper (matched by friend
                // id) that is already placed.
                if (deckInfo.FriendId == friendid)
                {
                    //세팅시에만 스킵
                    if (ScenarioManager.IsScenarioActivated == false)
                    {
                        //리스트에서 지움
                        deckInfo.ClearFriendSlot();

                        //슬롯에서 지움
                        m_characterDeckUI.SetSlot(slotIdx, null);

                        //리스트 선택 상태 변경
                        m_characterListUI.SelectFriend(friendid, false);
                    }
                }
                else
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyAlertOnlyOneFriend));
                }
            }
            //새로 추가
            else
            {
                //슬롯 풀이면 스킵
                if (deckInfo.IsFullFriendSlot())
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupBattleSlotFull));
                    return;
                }

                // Only the friend id and character id go into the deck; the full characterInfo is
                // used just to draw the slot.
                slotIdx = deckInfo.InsertFriendCharacter(friendid, characterInfo.CharacterID);
                if (slotIdx >= 0)
                {
                    //슬롯에서 추가
                    m_characterDeckUI.SetSlot(slotIdx, characterInfo);

                    //리스트 선택 상태 변경
                    m_characterListUI.SelectFriend(friendid, true);
                }
            }
        }

        /// <summary>
        /// The new summon id goes into the deck only when it differs from the current one, while
        /// the slot view is redrawn on every click.
        /// </summary>
        private void OnEventSmonSelect(SummonedCreatureID smonId)
        {
            var deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
            var currentSelectSmonID = (SummonedCreatureID)deckInfo.SmonId;
            if (smonId != currentSelectSmonID)
            {
                deckInfo.SetSmonId((int)smonId);
            }

            m_characterDeckUI.SetSmonSlotUI(smonId);
        }

        /// <summary>
        /// A click on a filled deck slot empties it; friend and own slots are cleared through
        /// different deck calls.
        /// </summary>
        private void OnEventDeckSlotClick(int slotIndex)
        {
            CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(Singleton<BattleInfo>.Instance.DeckType);
            if (deckInfo.IsFriendSlot(slotIndex))
            {
                //리스트에서 지움
                deckInfo.ClearFriendSlot();

                //리스트 선택 상태 변경
                m_characterListUI.SelectFriend(deckInfo.FriendId, false);

                //슬롯에서 지움
                m_characterDeckUI.SetSlot(slotIndex, null);
            }
            else
            {
                // A uid of zero or less means the slot is empty, so nothing changes.
                long uid = deckInfo.GetSlot(slotIndex);
                if (uid > 0)
                {
                    //리스트에서 지움
                    deckInfo.ClearSlot(slotIndex);

                    //슬롯에서 지움
                    m_characterDeckUI.SetSlot(slotIndex, null);

                    //리스트 선택 상태 변경
                    m_characterListUI.Select(uid, false);
                }
            }
        }

        #endregion

        /// <summary>
        /// Fills the helper list for both friend and guild replies and hides the notice and invite
        /// button.
        /// </summary>
        private void SetFriendCharacterList(List<RepresentativeCharacterInfo> representativeChrInfoList, DungeonID dungeonId)
        {
            // An empty list returns early and keeps the notice the response handler just showed,
            // so a reply whose entries all fail validation still shows the empty notice.
            if (representativeChrInfoList == null || representativeChrInfoList.Count <= 0)
                return;

            m_characterListUI.SetFriendList(representativeChrInfoList, dungeonId);
            m_friendNotice.gameObject.SetActive(false);
            m_friendInviteBtn.SetActive(false);
        }

        #region proctocl

        /// <summary>
        /// Shows the empty-list notice and the invite button first; both stay visible unless the
        /// reply passes the result check and holds at least one valid helper.
        /// </summary>
        private void OnResFriendRepresentativeCharacterList(PkResFriendRepresentativeCharacterList pkResFriendRepresentativeCharacterList)
        {
            m_friendInviteBtn.SetActive(true);
            m_friendNotice.gameObject.SetActive(true);
            m_friendNotice.text = Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyFriendListEmpty);

            // The packet type name is passed for the error handler's use; a failed result leaves
            // the empty notice showing.
            if (NetEventErrorHandler.CheckPacketResult(pkResFriendRepresentativeCharacterList.Result, typeof(PkResFriendRepresentativeCharacterList).ToString()))
            {
                if (pkResFriendRepresentativeCharacterList.RepresentativeInfoList != null && pkResFriendRepresentativeCharacterList.RepresentativeInfoList.Count > 0)
                {
                    // Capacity is the raw count; skipped entries leave the list shorter, never
                    // longer.
                    List<RepresentativeCharacterInfo> pkInfolist = new List<RepresentativeCharacterInfo>(pkResFriendRepresentativeCharacterList.RepresentativeInfoList.Count);
                    foreach (PkFriendRepresentativeCharacterInfo pkRepresentativeChrInfo in pkResFriendRepresentativeCharacterList.RepresentativeInfoList)
                    {
                        // Entries with no character payload are skipped before any object is
                        // built.
                        if (pkRepresentativeChrInfo.RepresentativeCharacterInfo == null)
                            continue;

                        // 버그 #15708: 유효하지 않은 대표 캐릭터가 들어오는 버그라 로그 및 스킵 처리.
                        RepresentativeCharacterInfo repChrInfo = new RepresentativeCharacterInfo(pkRepresentativeChrInfo);
                        // Invalid or missing character info is logged by nickname and skipped, so
                        // it never reaches the list view.
                        if (repChrInfo.CharacterInfo == null || repChrInfo.CharacterInfo.IsValid == false)
                        {
                            // 로그의 가시성을 위해서.
                            if (repChrInfo.CharacterInfo != null)
                                DalnoTix.Log("Invalid Friend Rep Chr : " + repChrInfo.Nickname + ", " + repChrInfo.CharacterInfo.UID + ", " + repChrInfo.CharacterInfo.CharacterID);
                            else
                                DalnoTix.Log("Invalid Friend Rep Chr : " + repChrInfo.Nickname + ", character info null.");
                            
                            continue;
                        }
                        pkInfolist.Add(repChrInfo);
                    }

                    SetFriendCharacterList(pkInfolist, m_dungeonID);
                }
            }

        }

        /// <summary>
        /// Works like the friend reply but shows the guild shortage notice and never shows the
        /// invite button.
        /// </summary>
        private void OnResGuildRepresentativeCharacterList(PkResGuildRepresentativeCharacterList pkResGuildRepresentativeCharacterList)
        {
            m_friendNotice.gameObject.SetActive(true);
            m_friendNotice.text = Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyGuildMemberLackDesc);

            // Failure or an empty list keeps the guild shortage notice visible.
            if (NetEventErrorHandler.CheckPacketResult(pkResGuildRepresentativeCharacterList.Result, typeof(PkResGuildRepresentativeCharacterList).ToString()))
            {
                if (pkResGuildRepresentativeCharacterList.RepresentativeInfoList != null && pkResGuildRepresentativeCharacterList.RepresentativeInfoList.Count > 0)
                {
                    List<RepresentativeCharacterInfo> pkInfolist = new List<RepresentativeCharacterInfo>(pkResGuildRepresentativeCharacterList.RepresentativeInfoList.Count);
                    // Guild entries come in the same packet type as friend entries and go through
                    // the same checks.
                    foreach (PkFriendRepresentativeCharacterInfo pkRepresentativeChrInfo in pkResGuildRepresentativeCharacterList.RepresentativeInfoList)
                    {
                        if (pkRepresentativeChrInfo.RepresentativeCharacterInfo == null)
                            continue;

                        // 버그 #15708: 유효하지 않은 대표 캐릭터가 들어오는 버그라 로그 및 스킵 처리.
                        RepresentativeCharacterInfo repChrInfo = new RepresentativeCharacterInfo(pkRepresentativeChrInfo);
                        if (repChrInfo.CharacterInfo == null || repChrInfo.CharacterInfo.IsValid == false)
                        {
                            if (repChrInfo.CharacterInfo != null)
                                DalnoTix.Log("Invalid Guild Rep Chr : " + repChrInfo.Nickname + ", " + repChrInfo.CharacterInfo.UID + ", " + repChrInfo.CharacterInfo.CharacterID);
                            else
                                DalnoTix.Log("Invalid Guild Rep Chr : " + repChrInfo.Nickname + ", character info null.");
                            continue;
                        }
                        pkInfolist.Add(repChrInfo);
                    }

                    SetFriendCharacterList(pkInfolist, m_dungeonID);
                }
            }
        }

        #endregion

        #region battle start button texts, worldname, dungeonName

        /// <summary>
        /// Used for world types without their own case: both names come straight from the string
        /// table.
        /// </summary>
        private void SetDefaultBattleName(WorldData worldData, DungeonData dungeonData)
        {
            m_worldNameText.text = Singleton<GameData>.Instance.GetString(worldData.Name);
            m_dungeonNameText.text = Singleton<GameData>.Instance.GetString(dungeonData.Name);
        }

        private void SetScenarioBattleName(WorldData worldData, DungeonData dungeonData)
        {
            // Adds the level string in parentheses after the world name, so world name W with
            // level text L shows as "W(L)".
            m_worldNameText.text = string.Format("{0}({1})", Singleton<GameData>.Instance.GetString(worldData.Name), Singleton<GameData>.Instance.GetDungeonLevelString(dungeonData.Level));
            m_dungeonNameText.text = Singleton<GameData>.Instance.GetString(dungeonData.Name);
        }

        /// <summary>
        /// Arena has no dungeon name, so the world line carries the match type label and the
        /// dungeon line is emptied.
        /// </summary>
        private void SetArenaBattleName()
        {
            string battleString = string.Empty;
            // A match type not listed here leaves the world name empty.
            switch(m_arenaMatchType)
            {
                case ArenaMatchType.Basic:
                    battleString = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaTapBattle);
                    break;
                case ArenaMatchType.Challenger:
                    battleString = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaTapChallenger);
                    break;
                case ArenaMatchType.Friendship:
                    battleString = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaTapFriendBattle);
                    break;
                case ArenaMatchType.Revenge:
                    battleString = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaButtonRevenge);
                    break;

            }

            m_worldNameText.text = battleString;
            m_dungeonNameText.text = string.Empty;
        }

        /// <summary>
        /// Names a secret dungeon after its character and shows the spawner value on the dungeon
        /// line.
        /// </summary>
        private void SetSecretBattleName()
        {
            SecretDungeonStateInfo secretDungeonInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetSecretDungeonStateInfo(Singleton<BattleInfo>.Instance.DungeonOwnerUid, (SecretDungeonID)Singleton<BattleInfo>.Instance.SecretDungeonId);
            // With no state info, the error is logged and both texts keep whatever they showed
            // before.
            if (secretDungeonInfo == null)
            {
                DalnoTix.LogError("failed secret dungeon name : not found SecretDungeonInfo - OwnerUid : " + Singleton<BattleInfo>.Instance.DungeonOwnerUid);
            }
            else
            {
                CharacterData chrData = Singleton<GameData>.Instance.GetCharacterData(secretDungeonInfo.SecretDungeonChrID);
                if (chrData == null)
                {
                    // With no character data, the world name is emptied and the return skips the
                    // spawner line, leaving it unchanged.
                    m_worldNameText.text = string.Empty;
                    return;
                }
                else
                {
                    m_worldNameText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateSecretDungeonInfo), Singleton<GameData>.Instance.GetString(chrData.Name));
                }

                m_dungeonNameText.text = secretDungeonInfo.Spawner;
            }
        }

        /// <summary>
        /// Names an event dungeon after the boss of its last stage and falls back to the last
        /// stage's first spawn when no boss entry is found.
        /// </summary>
        private void SetEventBattleName(DungeonData dungeonData)
        {
            DungeonLevelData dungeonLevelData = Singleton<GameData>.Instance.GetDungeonLevelData(dungeonData.ID);
            if (dungeonLevelData == null)
            {
                DalnoTix.LogError("not found dungeonLevelData : " + dungeonData.ID);
            }
            else
            {
                RespawnData respawnData = Singleton<GameData>.Instance.GetLastStageBossRespawnData(dungeonLevelData);
                if (respawnData == null)
                {
                    DalnoTix.LogError("error not found boss respawn data : " + dungeonData.ID);
                    respawnData = Singleton<GameData>.Instance.GetLastStageFirstRespawnData(dungeonLevelData);
                    if (respawnData == null)
                    {
                        // With no boss and no first spawn, both texts are left unchanged.
                        return;
                    }

                }
                CharacterData chrData = Singleton<GameData>.Instance.GetCharacterData(respawnData.ChrId);
                // Missing character data leaves the world name untouched, while the dungeon name
                // is still set.
                if (chrData != null)
                {
                    m_worldNameText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateSecretDungeonInfo), Singleton<GameData>.Instance.GetString(chrData.Name));
                }
                m_dungeonNameText.text = Singleton<GameData>.Instance.GetString(dungeonData.Name);
            }
        }

        /// <summary>
        /// Trial worlds show the floor through a format string; without trial info the world line
        /// keeps its previous text.
        /// </summary>
        private void SetTrialBattleName(DungeonData dungeonData)
        {
            TrialWorldInfo trialWorldInfo = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialWorldInfo(dungeonData);

            if (trialWorldInfo != null)
                m_worldNameText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.NameTrialWorld), trialWorldInfo.Floor);

            m_dungeonNameText.text = Singleton<GameData>.Instance.GetString(dungeonData.Name);
        }

        /// <summary>
        /// Guild dungeons put the dungeon's own name on the world line and empty the dungeon line.
        /// </summary>
        private void SetGuildBattleName(DungeonData dungeonData)
        {
            m_worldNameText.text = Singleton<GameData>.Instance.GetString(dungeonData.Name);
            m_dungeonNameText.text = string.Empty;
        }

        /// <summary>
        /// Works out the energy cost and icon from the world's battle mode, then sets up the
        /// buttons for the current battle type.
        /// </summary>
        private void SetBattleStartButtons()
        {
            // If the dungeon or world data is missing, the buttons still appear, with cost 0 and
            // no icon.
            int cost = 0;
            Texture2D icon = null;

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(m_dungeonID);
            if (dungeonData != null)
            {
                WorldData worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
                if (worldData != null)
                {
                    GameLogic.BattleMode battleMode = GameData.GetBattleMode(worldData.WorldType);
                    // The arena match type is part of the cost lookup, which is why SetupUI stores
                    // it before this call.
                    cost = GameData.GetNeedEnergyForBattle(battleMode, m_dungeonID, m_arenaMatchType);
                    icon = GameData.GetBattleEnergyIcon(battleMode);
                }
            }

            switch (m_battleType)
            {
                // Arena shows a manual and an auto button with the same cost and icon; the
                // handlers differ only in the auto mode flag they set.
                case BattleType.Battle_Arena:
                    m_battleStartButton.Setup(cost, Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaManualBattle), icon);
                    m_arenaAutoBattleStartButton.Setup(cost, Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaAutoBattle), icon);
                    break;
                default:
                    m_battleStartButton.Setup(cost, Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyButtonStart), icon);
                    // Other battle types hide the auto button and keep only the single start
                    // button.
                    m_arenaAutoBattleStartButton.Disable();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Shared by both start buttons; NoPopBgm is set on the UI manager before any listener
        /// runs.
        /// </summary>
        private void InvokeActionBattleStart()
        {
            UIManager.Instance.NoPopBgm = true;

            if (OnActionBattleStart != null)
				OnActionBattleStart(m_dungeonID);
        }

        /// <summary>
        /// The helper reply handlers are tied to the enabled state, so replies that arrive while
        /// the popup is disabled are not handled here.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            Singleton<GameRequest>.Instance.OnResFriendRepresentativeCharacterList += OnResFriendRepresentativeCharacterList;
            Singleton<GameRequest>.Instance.OnResGuildRepresentativeCharacterList += OnResGuildRepresentativeCharacterList;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // During application quit the GameRequest singleton is left alone and the handlers
            // aren't removed.
            if (!Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResFriendRepresentativeCharacterList -= OnResFriendRepresentativeCharacterList;
                Singleton<GameRequest>.Instance.OnResGuildRepresentativeCharacterList -= OnResGuildRepresentativeCharacterList;
            }
        }
    }
}
