/*
 * Lets the player pick a summon entry from a scroll list, ask the server for a hero summon, play
 * the summon presentation and then show the result. Initialize builds the list once, with one row
 * per GachaDataID plus one row per hero piece stack that is large enough, and shows or hides
 * moonstone entries by inventory. OnClickSummon and OnClick10TimesSummon send requests through
 * GameRequest and set m_isWaitRes. The OnRes* handlers, subscribed in OnChainActions, apply the
 * returned gold, cash, items and characters, create a hidden result panel, start
 * m_summonGachaDirectionUI and clear m_isWaitRes. When the presentation ends, GachaDirectionEnd
 * reveals the panel, and closing the panel restores the main frame.
 */
using Firebase.Analytics;
using Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SummonHeroUI : PopupBaseUI
    {
        /// <summary>
        /// Hidden while a summon result is on screen (see SetActiveGachaEvent); its active state
        /// also gates the back button and OnEnable's handling of the village canvas.
        /// </summary>
        [SerializeField] GameObject m_mainFrame;
        /// <summary>
        /// Holds the current selection as GachaID and HeroPieceID; OnClickSummon and ReqGacha read
        /// it to decide which request to send.
        /// </summary>
        [SerializeField] SummonInfo m_summonInfo;
        [SerializeField] SummonElementalUI m_summonElementalUI;
        [SerializeField] SummonMoonstoneUI m_summonMoonstoneUI;
        [SerializeField] GameObject m_summonHeroListBoxPrefab;
        [SerializeField] Text m_cashText;
        [SerializeField] Text m_goldText;
        [SerializeField] ScrollRect m_scrollRect;

        /// <summary>
        /// Single-summon result panel. It is created hidden for each response, revealed in
        /// GachaDirectionEnd and set back to null by its own close handler.
        /// </summary>
        CommonCharacterInfoUI m_summonResultUI;
        /// <summary>
        /// Ten-summon result panel. A new successive response destroys the previous one before
        /// building its own.
        /// </summary>
        SummonHero10TimesResultUI m_summonHero10TimesResultUI;
        [SerializeField] GameObject m_characterInfoUIprefab;
        [SerializeField] GameObject m_summonResultUITr;

        [SerializeField] SummonGachaDirectionUI m_summonGachaDirectionUI;
        [SerializeField] Text m_heroCount;// 캐릭터 카운트

        /// <summary>
        /// Every row, whether for a gacha or a hero piece, so RefreshItemCount and ClearAll reach
        /// all of them. The two dictionaries below index the same row objects by gacha ID and by
        /// hero piece ID, so removing a piece row must update both this list and the piece
        /// dictionary.
        /// </summary>
        List<SummonHeroListBoxUI> m_summonHeroItemList = new List<SummonHeroListBoxUI>();
        Dictionary<GachaDataID, SummonHeroListBoxUI> m_summonHeroItemDictionary = new Dictionary<GachaDataID, SummonHeroListBoxUI>();
        Dictionary<HeroPieceID, SummonHeroListBoxUI> m_heroPieceSummonListDictionary = new Dictionary<HeroPieceID, SummonHeroListBoxUI>();
        ExSummonUI m_exSummonUI;
        /// <summary>
        /// Listeners are attached by other code; OnWillBeClosed sets every event back to null.
        /// </summary>
        public event Action<bool> OnActionSetActiveGachaEvent;
        public event Action OnActionSkipGachaEvent;
        public event Action OnActionFinishGachaEvent;
        public event Action<Vector2> OnActionGachaRectDragEvent;
        public event Action<GameCharacterInfo> OnActionLoadModel;

        ToggleGroup m_toggleGroup;

        /// <summary>
        /// True from the moment a request is sent, or a cash confirmation is opened, until its
        /// response arrives or the dialog is cancelled. While it is true, the summon buttons do
        /// nothing.
        /// </summary>
        bool m_isWaitRes;
        /// <summary>
        /// Last successful special-gacha response, or null until one arrives. Its ExpireTime goes
        /// into non-cash gacha requests, and its character list feeds ExSummonUI.
        /// </summary>
        PkResSpecialGachaData m_pkResSpecialGachaData;

        /// <summary>
        /// Resets both result panels, builds or refreshes the list, hides the elemental and
        /// moonstone sub-panels, and fills the currency texts from the current PlayerInfo values.
        /// The change events only cover updates that happen later.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_summonGachaDirectionUI.Initialize();

            m_toggleGroup = GetComponent<ToggleGroup>();

            m_summonResultUI = null;
            m_summonHero10TimesResultUI = null;

            InitScrollList();

            m_summonElementalUI.SetActive(false);
            m_summonMoonstoneUI.SetActive(false);
            OnRefreshGold(Singleton<PlayerInfo>.Instance.Gold);
            OnRefreshCash(Singleton<PlayerInfo>.Instance.Cash);

            RefreshHeroCount();

            m_isWaitRes = false;
        }

        public override void OnHideModelAndSfxInUI()
        {
            base.OnHideModelAndSfxInUI();
            m_summonGachaDirectionUI.OnHideModelAndSfxInUI();
        }

        public override void OnUnHideModelAndSfxInUI()
        {
            base.OnUnHideModelAndSfxInUI();
            m_summonGachaDirectionUI.OnUnHideModelAndSfxInUI();
        }

        /// <summary>
        /// Preloaded instances stop here. Outside the basic tutorial, if the stored special expiry
        /// has been reached (IsRenewSpecialGachaHeros), a dialog offers to open the special hero
        /// list.
        /// </summary>
        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            if (m_isPreloadUI) return;
            if (!Singleton<ScenarioManager>.Instance.IsCurrentBasicTutorial)
            {
                // 스페셜 소환 체크 : 데이터 로딩 후에 실행
                if (IsRenewSpecialGachaHeros())
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiGachaFantasyRenewDesc),
                    OnClickSpecialHeroList, UILayer.None);
                }
            }
        }

        /// <summary>
        /// Drops every outside listener and any pending wait. Hero piece rows are destroyed on
        /// every close because RefreshPieceSummonList adds them again with Dictionary.Add on the
        /// next Initialize, and a leftover key would make that Add throw. Gacha rows are kept, so
        /// the next InitScrollList only refreshes their counts.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionSetActiveGachaEvent = null;
            OnActionSkipGachaEvent = null;
            OnActionFinishGachaEvent = null;
            OnActionLoadModel = null;
            OnActionGachaRectDragEvent = null;

            m_summonResultUI = null;
            m_summonHero10TimesResultUI = null;
            m_isWaitRes = false;

            foreach (var item in m_heroPieceSummonListDictionary.Values)
            {
                item.DestroyUI();
                m_summonHeroItemList.Remove(item);
            }
            m_heroPieceSummonListDictionary.Clear();
            if (m_exSummonUI != null)
            {
                m_exSummonUI.DestroyUI();
                m_exSummonUI = null;
            }
            // ClearAll and closing the direction UI run only while m_isFirstLoad is still true.
            if (!m_isFirstLoad) return;

            ClearAll();
            m_summonGachaDirectionUI.CloseUI();
        }

        protected override void OnEventBackButton()
        {
            // Ignored while a result is showing (the main frame is hidden) or while GameRequest is
            // still waiting on a reply.
            if (!m_mainFrame.activeSelf || Singleton<GameRequest>.Instance.IsWait) return;
            OnClose();
        }

        /// <summary>
        /// Every subscription made here has a matching removal in OnUnchainActions; the response
        /// handlers only run while the popup is chained.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();
            m_summonGachaDirectionUI.OnActionGachaDirectionEnd += GachaDirectionEnd;
            m_summonGachaDirectionUI.OnActionRectDrag += GachaRectDrag;

            Singleton<PlayerInfo>.Instance.OnActionSetGold += OnRefreshGold;
            Singleton<PlayerInfo>.Instance.OnActionSetCash += OnRefreshCash;
            Singleton<ItemInventory>.Instance.HeroPieceInventory.OnActionHeroPieceAmountUpdate += OnHeroPieceAmountUpdate;
            Singleton<ItemInventory>.Instance.MoonStoneInventory.OnActionMoonStoneAmountUpdate += RefreshSpecialSummonList;
            Singleton<GameRequest>.Instance.OnResGacha += OnResGacha;
            Singleton<GameRequest>.Instance.OnResUseHeroPiece += OnResUseHeroPiece;
            Singleton<GameRequest>.Instance.OnResSpecialGachaData += OnResSpecialGachaData;
            Singleton<GameRequest>.Instance.OnResSuccessiveGacha += OnResSuccessiveGacha;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Each singleton's Instance is skipped once its application is quitting, so no
            // singleton is touched during shutdown.
            if (!Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetGold -= OnRefreshGold;
                Singleton<PlayerInfo>.Instance.OnActionSetCash -= OnRefreshCash;
            }

            if (!Singleton<ItemInventory>.IsApplicationIsQuitting)
            {
                Singleton<ItemInventory>.Instance.HeroPieceInventory.OnActionHeroPieceAmountUpdate -= OnHeroPieceAmountUpdate;
                Singleton<ItemInventory>.Instance.MoonStoneInventory.OnActionMoonStoneAmountUpdate -= RefreshSpecialSummonList;
            }
            if (!Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResGacha -= OnResGacha;
                Singleton<GameRequest>.Instance.OnResUseHeroPiece -= OnResUseHeroPiece;
                Singleton<GameRequest>.Instance.OnResSpecialGachaData -= OnResSpecialGachaData;
                Singleton<GameRequest>.Instance.OnResSuccessiveGacha -= OnResSuccessiveGacha;
            }
            m_summonGachaDirectionUI.OnActionGachaDirectionEnd -= GachaDirectionEnd;
            m_summonGachaDirectionUI.OnActionRectDrag -= GachaRectDrag;
        }

        void OnClose()
        {
            DestroyUI();
        }

        /// <summary>
        /// On first load, creates one row per GachaDataID except None, Gacha100 and Gacha101. Later
        /// loads only refresh the counts on existing rows. In both cases piece rows are rebuilt,
        /// moonstone visibility is recomputed, the scroll jumps back to the start and the Gacha01
        /// row is selected.
        /// </summary>
        void InitScrollList()
        {
            if (m_isFirstLoad)
            {
                Array gachaTypeValues = Enum.GetValues(typeof(GachaDataID));
                foreach (GachaDataID gachaDataID in gachaTypeValues)
                {
                    switch (gachaDataID)
                    {
                        case GachaDataID.None:
                        case GachaDataID.Gacha100:
                        case GachaDataID.Gacha101:
                            continue;
                    }
                    SummonHeroListBoxUI item = UIManager.Instance.LoadUI<SummonHeroListBoxUI>(m_summonHeroListBoxPrefab, m_scrollRect.content.gameObject);
                    item.SetData(gachaDataID, m_toggleGroup, HeroPieceID.None);
                    item.OnActionClickTab += OnClickListItem;

                    m_summonHeroItemList.Add(item);

                    m_summonHeroItemDictionary.Add(gachaDataID, item);

                    // Rows with IDs above 50 are special entries: each is moved to the top and
                    // hidden until RefreshSpecialSummonList shows it. Enum.GetValues returns
                    // values in ascending order, so each later special row is placed above the
                    // previous one; IDs 51 and 60 end up with 60 first.
                    if ((int)gachaDataID > 50)
                    {
                        item.transform.SetAsFirstSibling();
                        item.SetActive(false);
                    }
                }
                m_isFirstLoad = false;
            }
            else
            {
                RefreshItemCount();
            }

            RefreshPieceSummonList();
            RefreshSpecialSummonList();

            m_scrollRect.content.anchoredPosition = Vector2.zero;
            m_scrollRect.StopMovement();
            SummonHeroListBoxUI firstTab;
            if (m_summonHeroItemDictionary.TryGetValue(GachaDataID.Gacha01, out firstTab))
                firstTab.SetSelect();
        }

        /// <summary>
        /// Adds a row for each hero piece whose amount has reached its HeroGetCount. With
        /// HeroGetCount 30, an amount of 29 is skipped and 30 is listed. Rows are given
        /// GachaDataID.None plus the piece ID, and that is how m_summonInfo later tells them apart
        /// from gacha rows.
        /// </summary>
        void RefreshPieceSummonList()
        {
            foreach (HeroPieceInfo heroPiece in Singleton<ItemInventory>.Instance.HeroPieceInventory.GetHeroPieces())
            {
                // 영웅조각 소환 처리
                if (heroPiece.HeroPieceData == null) continue;
                if (heroPiece.HeroPieceData.HeroGetCount > heroPiece.Amount) continue;

                SummonHeroListBoxUI item = UIManager.Instance.LoadUI<SummonHeroListBoxUI>(m_summonHeroListBoxPrefab, m_scrollRect.content.gameObject);
                item.SetData(GachaDataID.None, m_toggleGroup, heroPiece.ID);
                item.OnActionClickTab += OnClickListItem;

                m_summonHeroItemList.Add(item);

                m_heroPieceSummonListDictionary.Add(heroPiece.ID, item);
            }
        }

        /// <summary>
        /// Also runs on every moonstone amount change. Only special IDs (above 50) that cost
        /// moonstones are looked at, and only rows that already exist are toggled.
        /// </summary>
        void RefreshSpecialSummonList()
        {
            Array gachaTypeValues = Enum.GetValues(typeof(GachaDataID));
            foreach (GachaDataID gachaDataID in gachaTypeValues)
            {
                if ((int)gachaDataID <= 50) continue;

                GachaData gachaData = Singleton<GameData>.Instance.GetGachaData(gachaDataID);
                if (gachaData.RequierItemType != ItemType.MoonStone)
                    continue;

                SummonHeroListBoxUI item;
                if (m_summonHeroItemDictionary.TryGetValue(gachaDataID, out item))
                {
                    int moonstoneCount = Singleton<ItemInventory>.Instance.MoonStoneInventory.GetAmount((MoonStoneID)gachaData.RequierItemID);
                    bool canSummon = moonstoneCount >= gachaData.RequierItemValue;
                    // IDs 200 to 300 need just one stone to be listed. With RequierItemValue 10
                    // and 3 stones owned, ID 120 stays hidden while ID 250 is shown.
                    if ((int)gachaDataID >= 200 && (int)gachaDataID <= 300)
                        canSummon = moonstoneCount >= 1;
                    item.SetActive(canSummon);
                }
            }
        }

        /// <summary>
        /// Destroys every row, including piece rows still in the list, and empties the list and the
        /// gacha dictionary; the piece dictionary is emptied separately in OnWillBeClosed.
        /// </summary>
        void ClearAll()
        {
            foreach (SummonHeroListBoxUI item in m_summonHeroItemList)
            {
                item.DestroyUI();
            }

            m_summonHeroItemList.Clear();

            m_summonHeroItemDictionary.Clear();
        }

        void OnRefreshGold(int gold)
        {
            // N0 adds the current culture's group separators and no decimals, so 1234567 shows as
            // 1,234,567 under an English culture.
            m_goldText.text = string.Format("{0:N0}", gold);
        }

        void OnRefreshCash(int cash)
        {
            m_cashText.text = string.Format("{0:N0}", cash);
        }

        /// <summary>
        /// Tab click handler for every row. The moonstone-fragment entry only opens its sub-panel
        /// and leaves m_summonInfo unchanged, so a later summon click still uses the previous
        /// selection.
        /// </summary>
        void OnClickListItem(GachaDataID gachaDataID, HeroPieceID heroPieceID)
        {
            OnRefreshPopup(gachaDataID);
            if (gachaDataID == GachaDataID.GachaHeroMoonStoneFragment)
            {
                return;
            }
            m_summonInfo.SetData(gachaDataID, heroPieceID);
        }

        /// <summary>
        /// Both sub-panels are hidden first. Only GachaHeroMoonStoneFragment opens one; every other
        /// ID, Gacha01 included, leaves both hidden.
        /// </summary>
        void OnRefreshPopup(GachaDataID gachaDataID)
        {
            m_summonElementalUI.SetActive(false);
            m_summonMoonstoneUI.SetActive(false);
            switch (gachaDataID)
            {
                case GachaDataID.Gacha01:
                    break;

                case GachaDataID.GachaHeroMoonStoneFragment:
                    m_summonMoonstoneUI.SetActive(true);
                    m_summonMoonstoneUI.RefreshPieceList();
                    break;
            }
        }

        /// <summary>
        /// In a scenario whose end condition is a gacha, the cost check is skipped. Only moonstone
        /// costs are checked here; any other currency passes and is left to the server. A shortage
        /// returns false even for a stone type with no matching dialog.
        /// </summary>
        bool CheckCanReqGacha(GachaData gachaData)
        {
            if (ScenarioManager.IsScenarioActivated && (Singleton<ScenarioManager>.Instance.CurrentScenarioData.EndConditionID == ScenarioEndConditionID.Gacha))
                return true;

            // 재화 체크
            if (gachaData.RequierItemType == ItemType.MoonStone &&
                gachaData.RequierItemValue > Singleton<ItemInventory>.Instance.MoonStoneInventory.GetAmount((MoonStoneID)gachaData.RequierItemID))
            {
                switch ((MoonStoneID)gachaData.RequierItemID)
                {
                    case MoonStoneID.GloryMoonStone:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGloryMoonStoneLack), null, UILayer.None);
                        break;
                    case MoonStoneID.MysteryMoonStone:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupMysteryMoonStoneLack), null, UILayer.None);
                        break;
                    case MoonStoneID.LegendMoonStonePiece:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupLegendMoonStonePieceLack), null, UILayer.None);
                        break;
                    case MoonStoneID.LightDarkMoonStonePiece:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupLightDarkMoonStonePieceLack), null, UILayer.None);
                        break;
                    case MoonStoneID.GuildHeroPiece:
                        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupHighelfSummoningPieceLack), null, UILayer.None);
                        break;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// An amount of 0 removes the piece row from both collections. Any other amount only
        /// refreshes the count, so a piece that reaches HeroGetCount while the popup is open gets
        /// no new row until the next Initialize.
        /// </summary>
        void OnHeroPieceAmountUpdate(HeroPieceID heroPieceID, int amount)
        {
            if (m_heroPieceSummonListDictionary.ContainsKey(heroPieceID))
            {
                SummonHeroListBoxUI item = m_heroPieceSummonListDictionary[heroPieceID];
                if (amount == 0)
                {
                    item.DestroyUI();
                    m_heroPieceSummonListDictionary.Remove(heroPieceID);
                    m_summonHeroItemList.Remove(item);
                }
                else
                {
                    item.RefreshCount();
                }
            }
        }
        /// <summary>
        /// Responses that arrive after the popup closed are ignored; OnWillBeClosed has already
        /// cleared m_isWaitRes.
        /// </summary>
        void OnResGacha(PkResGacha pkResGacha)
        {
            if (IsClosedUI) return;

            // On success, the server's gold, cash, friendship points, item changes and new
            // character replace the local values.
            if (NetEventErrorHandler.CheckPacketResult(pkResGacha.Result, typeof(PkResGacha).ToString()))
            {
                Singleton<PlayerInfo>.Instance.SetGold(pkResGacha.Gold);
                Singleton<PlayerInfo>.Instance.SetCash(pkResGacha.Cash);
                Singleton<PlayerInfo>.Instance.SetFriendShipPoint(pkResGacha.FriendshipPoint);

                if (pkResGacha.UpdateItemInfoList != null)
                {
                    Singleton<ItemInventory>.Instance.UpdateItems(pkResGacha.UpdateItemInfoList);
                }
                if (pkResGacha.NewCharacterInfo != null)
                {
                    Singleton<GameCharacterManager>.Instance.AddToInventory(pkResGacha.NewCharacterInfo, true);

                    FirebaseAnalytics.LogEvent("SUMMON_HERO_GACHA",
                    new Parameter[]{
                        new Parameter("HERO_NAME", ((ChrID)pkResGacha.NewCharacterInfo.CharacterId).ToString())
                    });
                    
                    // Hides the main frame before NotifyResGacha creates the hidden result panel
                    // and starts the presentation.
                    SetActiveGachaEvent(true);
                    NotifyResGacha(pkResGacha.NewCharacterInfo);
                }
                RefreshItemCount();
                RefreshSelectSlotbyGachaResult(pkResGacha.GachaId);
            }
            else if (pkResGacha.Result == PacketResultCode.SpecialGachaIsDisable)
            {
                // The server reported the special gacha as disabled, so fresh special data is
                // requested. OnResSpecialGachaData then stores it and updates the saved expiry.
                Singleton<GameRequest>.Instance.GetSpecialGachaData();
            }
            // Hero count and the wait flag are updated whether the request succeeded or failed.
            RefreshHeroCount();
            m_isWaitRes = false;
        }

        /// <summary>
        /// Same flow as OnResGacha for a hero piece summon, except there is no closed-popup check
        /// and only gold and the single piece count are applied.
        /// </summary>
        void OnResUseHeroPiece(PkResUseHeroPiece pkResUseHeroPiece)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResUseHeroPiece.Result, pkResUseHeroPiece.GetType().Name))
            {
                Singleton<PlayerInfo>.Instance.SetGold(pkResUseHeroPiece.Gold);
                Singleton<ItemInventory>.Instance.UpdateItem(ItemType.Piece, pkResUseHeroPiece.HeroPieceId, pkResUseHeroPiece.HeroPieceNum);

                if (pkResUseHeroPiece.NewCharacterInfo != null)
                {
                    Singleton<GameCharacterManager>.Instance.AddToInventory(pkResUseHeroPiece.NewCharacterInfo, true);

					FirebaseAnalytics.LogEvent("SUMMON_HERO_PIECE", 
                        new Parameter[]{
                        new Parameter("HERO_NAME", ((ChrID)pkResUseHeroPiece.NewCharacterInfo.CharacterId).ToString())
                        });
                    SetActiveGachaEvent(true);
                    NotifyResGacha(pkResUseHeroPiece.NewCharacterInfo);
                }
                RefreshItemCount();
                // The constant 1 is handled as a gacha ID. If it is not a defined GachaDataID
                // nothing happens; otherwise the switch in RefreshSelectSlotbyGachaResult decides
                // whether the selection moves to Gacha01.
                RefreshSelectSlotbyGachaResult(1);
            }
            RefreshHeroCount();
            m_isWaitRes = false;
        }

        /// <summary>
        /// Stores the response for later requests and for the special list. The saved day and year
        /// are rewritten when either differs from the response's ExpireTime, so a new expiry on day
        /// 45, with day 38 stored, saves 45 for IsRenewSpecialGachaHeros.
        /// </summary>
        void OnResSpecialGachaData(PkResSpecialGachaData pkResSpecialGachaData)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResSpecialGachaData.Result, pkResSpecialGachaData.GetType().Name))
            {
                m_pkResSpecialGachaData = pkResSpecialGachaData;

                // 스페셜 소환 만료 시간 저장
                if (m_pkResSpecialGachaData != null)
                {
                    // 만료일 기록 및 갱신
                    if (m_pkResSpecialGachaData.ExpireTime.DayOfYear != Singleton<GameOptionInfo>.Instance.SpecialGachaNextExpireDay ||
                        m_pkResSpecialGachaData.ExpireTime.Year != Singleton<GameOptionInfo>.Instance.SpecialGachaCurrentYear)
                    {
                        // 스페셜 소환 만료날 기록
                        Singleton<GameOptionInfo>.Instance.SaveSpecialGachaNextExpireDay(
                            m_pkResSpecialGachaData.ExpireTime.DayOfYear,
                            m_pkResSpecialGachaData.ExpireTime.Year);
                    }
                }
            }
            RefreshHeroCount();
            m_isWaitRes = false;
        }

        /// <summary>
        /// Successive summon response. It is usually triggered from the ten-summon panel's own
        /// repeat button, so the old panel is destroyed before the new results build a fresh one.
        /// </summary>
        void OnResSuccessiveGacha(PkResSuccessiveGacha pkResSuccessiveGacha)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResSuccessiveGacha.Result, pkResSuccessiveGacha.GetType().Name))
            {
                Singleton<PlayerInfo>.Instance.SetGold(pkResSuccessiveGacha.Gold);

                if (m_summonHero10TimesResultUI)
                {
                    m_summonHero10TimesResultUI.DestroyUI();
                    m_summonHero10TimesResultUI = null;
                }

                if (pkResSuccessiveGacha.UpdateItemInfoList != null)
                {
                    Singleton<ItemInventory>.Instance.UpdateItems(pkResSuccessiveGacha.UpdateItemInfoList);
                }
                if (pkResSuccessiveGacha.NewCharacterInfoList != null)
                {
                    Singleton<GameCharacterManager>.Instance.AddToInventory(pkResSuccessiveGacha.NewCharacterInfoList, true);

                    SetActiveGachaEvent(true);
                    NotifyRes10TimesGacha(pkResSuccessiveGacha.NewCharacterInfoList);
                }
            }
            else if (pkResSuccessiveGacha.Result == PacketResultCode.GloryMoonStone)
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGloryMoonStoneLack), null, UILayer.None);
            }
            // Item counts, hero count and the wait flag are refreshed even when the request
            // failed.
            RefreshItemCount();
            RefreshHeroCount();
            m_isWaitRes = false;
        }

        /// <summary>
        /// After a summon, keeps the current tab if it is a basic entry (Gacha01 to Gacha04), or a
        /// special entry whose row still has a count above zero. Otherwise, including an ID that
        /// has no row, Gacha01 is selected. A special row whose count drops to 0 sends the
        /// selection back to Gacha01. Undefined IDs change nothing.
        /// </summary>
        void RefreshSelectSlotbyGachaResult(int gachaId)
        {
            if (!Enum.IsDefined(typeof(GachaDataID), gachaId))
                return;
            GachaDataID resGachaID = (GachaDataID)gachaId;

            switch (resGachaID)
            {
                case GachaDataID.Gacha01:
                case GachaDataID.Gacha02:
                case GachaDataID.Gacha03:
                case GachaDataID.Gacha04:
                    break;
                default:
                    // 스페셜 슬롯의 획득량이 0인 경우 기본 슬롯 선택함
                    SummonHeroListBoxUI selectItem;
                    if (m_summonHeroItemDictionary.TryGetValue(resGachaID, out selectItem))
                    {
                        if (selectItem.Count <= 0)
                            selectItem = null;
                    }
                    if (selectItem == null)
                    {
                        if (m_summonHeroItemDictionary.TryGetValue(GachaDataID.Gacha01, out selectItem))
                            selectItem.SetSelect();
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a GameCharacterInfo from the packet, creates the hidden result panel, starts the
        /// presentation and passes the same info to OnActionLoadModel listeners.
        /// </summary>
        void NotifyResGacha(PkCharacterInfo newCharacterInfo)
        {
            GameCharacterInfo characterInfo = new GameCharacterInfo(newCharacterInfo);
            if (characterInfo != null)
            {
                CreateGachaResultUI(characterInfo);
            }
            m_summonGachaDirectionUI.StartGachaDirection();

            if (OnActionLoadModel != null)
            {
                OnActionLoadModel(characterInfo);
            }
        }

        /// <summary>
        /// Ten-summon version: listeners receive null as the model, since no single character is
        /// shown.
        /// </summary>
        void NotifyRes10TimesGacha(IEnumerable<PkCharacterInfo> characterInfos)
        {
            Create10TimesGachaResultUI(characterInfos);
            m_summonGachaDirectionUI.StartGachaDirection();

            if (OnActionLoadModel != null)
            {
                OnActionLoadModel(null);
            }
        }

        void RefreshItemCount()
        {
            foreach (SummonHeroListBoxUI item in m_summonHeroItemList)
            {
                item.RefreshCount();
            }
        }

        /// <summary>
        /// Called by the direction UI when the presentation ends. It reveals whichever result panel
        /// exists, then notifies the finish listeners.
        /// </summary>
        void GachaDirectionEnd()
        {
            if (m_summonResultUI != null)
            {
                m_summonResultUI.gameObject.SetActive(true);
            }
            if (m_summonHero10TimesResultUI != null)
            {
                m_summonHero10TimesResultUI.SetActive(true);
            }
            if (OnActionFinishGachaEvent != null)
            {
                OnActionFinishGachaEvent();
            }
        }

        void GachaRectDrag(Vector2 delta)
        {
            if (OnActionGachaRectDragEvent != null)
            {
                OnActionGachaRectDragEvent(delta);
            }
        }

        /// <summary>
        /// true hides the main frame and the village fixed canvas while a result is on screen;
        /// false shows both again. Listeners hear the flag before either change.
        /// </summary>
        void SetActiveGachaEvent(bool bActive)
        {
            if (OnActionSetActiveGachaEvent != null)
            {
                OnActionSetActiveGachaEvent(bActive);
            }

            bool prevActive = !bActive;
            m_mainFrame.SetActive(prevActive);
            UIManager.Instance.SetVillageFixedCanvasActive(prevActive);
        }

        /// <summary>
        /// Runs from both result panels' close handlers: restores the main frame and canvas and
        /// hides the presentation.
        /// </summary>
        void OnClickGachaResultOk()
        {
            SetActiveGachaEvent(false);
            m_summonGachaDirectionUI.SetActive(false);
        }

        /// <summary>
        /// The panel starts inactive with its close button hidden, and GachaDirectionEnd activates
        /// it. Its close handler restores the popup and clears the field so the next response
        /// creates a new panel.
        /// </summary>
        void CreateGachaResultUI(GameCharacterInfo info)
        {
            m_summonResultUI = UIManager.Instance.LoadUI<CommonCharacterInfoUI>(m_characterInfoUIprefab, m_summonResultUITr);

            m_summonResultUI.SetCloseBtnActive(false);
            m_summonResultUI.gameObject.SetActive(false);
            m_summonResultUI.Setup(info.CharacterData, info.Rank, info.Level, info.StrengthenLevel, info.IsAwaken, info.GetCharacterEquipmentDatas());
            m_summonResultUI.OnActionCloseUI += () => { OnClickGachaResultOk(); m_summonResultUI = null; };
        }

        void Create10TimesGachaResultUI(IEnumerable<PkCharacterInfo> characterInfos)
        {
            m_summonHero10TimesResultUI = UIManager.Instance.LoadUI<SummonHero10TimesResultUI>();
            // Req10TimesGacha is handed to the panel so the player can repeat the ten-summon from
            // the result screen.
            m_summonHero10TimesResultUI.SetUp(characterInfos.ToList(), Req10TimesGacha);
            m_summonHero10TimesResultUI.SetActive(false);
            m_summonHero10TimesResultUI.OnActionCloseUI += () => { OnClickGachaResultOk(); m_summonHero10TimesResultUI = null; };
        }

        /// <summary>
        /// Sends a single gacha for the selected ID. Missing gacha data or a failed moonstone check
        /// stops here.
        /// </summary>
        void ReqGacha()
        {
            GachaData gachaData = Singleton<GameData>.Instance.GetGachaData(m_summonInfo.GachaID);
            if (gachaData == null)
                return;

            if (!CheckCanReqGacha(gachaData))
                return;

            // Cash costs ask for confirmation, except in the scenario step that ends on a gacha.
            // m_isWaitRes is set before the dialog opens so further clicks are blocked; confirming
            // sends the request and cancelling clears the flag.
            if (gachaData.RequierItemType == ItemType.Cash)
            {
                if (ScenarioManager.IsScenarioActivated && (Singleton<ScenarioManager>.Instance.CurrentScenarioData.EndConditionID == ScenarioEndConditionID.Gacha))
                {
                    m_isWaitRes = Singleton<GameRequest>.Instance.Gacha(new PkReqGacha() { GachaId = (int)m_summonInfo.GachaID });
                }
                else
                {
                    m_isWaitRes = true;
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSummonCash),
                            ()
                            =>
                    {
                        m_isWaitRes = Singleton<GameRequest>.Instance.Gacha(new PkReqGacha() { GachaId = (int)m_summonInfo.GachaID });
                    },
                            ()
                            =>
                    {
                        m_isWaitRes = false;
                    }, UILayer.None);
                }
            }
            else
            {
                // Non-cash requests carry the special expiry, or DateTime.MaxValue when no special
                // data has been received yet.
                m_isWaitRes = Singleton<GameRequest>.Instance.Gacha(new PkReqGacha()
                {
                    GachaId = (int)m_summonInfo.GachaID,
                    ExpireTime = m_pkResSpecialGachaData == null ? DateTime.MaxValue : m_pkResSpecialGachaData.ExpireTime
                });
            }
        }

        /// <summary>
        /// No client-side cost check; the server's result decides.
        /// </summary>
        void ReqUseHeroPiece()
        {
            m_isWaitRes = Singleton<GameRequest>.Instance.UseHeroPiece(new PkReqUseHeroPiece() { HeroPieceId = (int)m_summonInfo.HeroPieceID });
        }

        void Req10TimesGacha()
        {
            m_isWaitRes = Singleton<GameRequest>.Instance.SuccessiveGacha();
        }

        /// <summary>
        /// True when the year from the server clock differs from the saved year; otherwise true
        /// once the server day of year reaches the saved expiry day. With day 40 saved, day 40
        /// returns true and day 39 returns false.
        /// </summary>
        bool IsRenewSpecialGachaHeros()
        {
            int nextExpireDay = Singleton<GameOptionInfo>.Instance.SpecialGachaNextExpireDay;
            int currentYear = Singleton<GameOptionInfo>.Instance.SpecialGachaCurrentYear;

            int todayDay = Singleton<ServerTime>.Instance.CurServerTime.DayOfYear;
            int todayYear = Singleton<ServerTime>.Instance.CurServerTime.Year;

            // 연도가 바뀌면 갱신
            if (currentYear != todayYear)
            {
                return true;
            }

            // 만료일 경과되면 갱신
            if (todayDay >= nextExpireDay)
            {
                return true;
            }

            return false;
        }

        void RefreshHeroCount()
        {
            // Owned characters over unlocked slots, for example "12 / 50".
            m_heroCount.text = string.Format("{0} / {1}", Singleton<GameCharacterManager>.Instance.InventoryCharacterCount, Singleton<GameCharacterManager>.Instance.UnlockInventorySlotCount);
        }

        /// <summary>
        /// If the popup is re-enabled while a result is showing (main frame hidden), the village
        /// canvas stays hidden.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!m_mainFrame.activeSelf)
                UIManager.Instance.SetVillageFixedCanvasActive(false);

            RefreshHeroCount();
        }

        /******************************************************************************
         ** Public
         *****************************************************************************/
        public void OnClickSummon()
        {
            if (m_isWaitRes) return;

            if (m_summonInfo.HeroPieceID == HeroPieceID.None)
            {
                ReqGacha();
            }
            else
            {
                ReqUseHeroPiece();
            }
        }

        public void OnClick10TimesSummon()
        {
            if (m_isWaitRes) return;
            Req10TimesGacha();
        }

        public void OnClickClose()
        {
            OnClose();
        }

        /// <summary>
        /// Skips the presentation first, then notifies skip listeners.
        /// </summary>
        public void OnClickSkip()
        {
            m_summonGachaDirectionUI.Skip();

            if (OnActionSkipGachaEvent != null)
            {
                OnActionSkipGachaEvent();
            }
        }

        /// <summary>
        /// Without special data, this only requests it; the response is stored and the player must
        /// click again to open the list. The ExSummonUI is reused while it exists. Each call adds a
        /// close handler, and that handler clears the field so the next call loads a new one.
        /// </summary>
        public void OnClickSpecialHeroList()
        {
            if (m_pkResSpecialGachaData == null)
            {
                Singleton<GameRequest>.Instance.GetSpecialGachaData();
                return;
            }

            if (m_exSummonUI == null)
            {
                m_exSummonUI = UIManager.Instance.LoadUI<ExSummonUI>();
            }

            m_exSummonUI.SetUp(m_pkResSpecialGachaData.CharacterIdList, m_pkResSpecialGachaData.ExpireTime);
            m_exSummonUI.OnActionCloseUI += () => { m_exSummonUI = null; };
        }
    }
}
