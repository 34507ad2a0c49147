/*
 * Keeps the client's copy of village state: building levels, technique levels, a queue of newly
 * opened buildings, and the free cash charge count with its timer. Gold charging is delegated to a
 * TownHallInfo component on the same GameObject, so Initialize must run first, since the gold and
 * town hall paths dereference it. Server data enters through the Setup methods and through the
 * response handlers subscribed in OnEnable; each handler checks the packet result, updates state
 * and player money, then raises the matching event. Req methods only send requests, and their
 * effects arrive later through those handlers. Technique levels also feed the cost, experience, AP
 * and charge-time calculations.
 */
using Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProjectRpg
{
    public class VillageInfoManager : Singleton<VillageInfoManager>
    {
        #region Shopping Street 최대 레벨
        /// <summary>
        /// Public building level cap of 10; being const, it is read through the type without an
        /// instance.
        /// </summary>
        public const int BuildingMaxLevel = 10;
        #endregion

        /// <summary>
        /// Advanced every frame from Update.
        /// </summary>
        readonly Timer m_freeChargeCashTimer = new Timer();
        /// <summary>
        /// Absolute server time at which the server-reported maximum charge span runs out;
        /// MaxFreeChargeCashRemainTime and ChargeFreeCash turn it back into a remaining span
        /// against current server time.
        /// </summary>
        DateTime m_maxFreeChargeCashTime;
        /// <summary>
        /// Free cash charges available now: set from server packets, raised by one per
        /// ChargeFreeCash up to 6, and reset to 0 after a successful claim.
        /// </summary>
        int m_freeChargeCashNum;
        int m_freeChargeGoldNum;
        /// <summary>
        /// Handle of the running CheckChargeFreeCash coroutine, kept so SetFreeChargeCash can stop
        /// it before starting another; cleared when the count reaches 6.
        /// </summary>
        Coroutine m_chargeCashCoroutine;
        Coroutine m_chargeGoldCoroutine;
        /// <summary>
        /// Holds gold charge state and the town hall level; found or added in Initialize and needed
        /// by every gold, town hall, TownHallGoldAdd and ApCreationSpdAdd path.
        /// </summary>
        TownHallInfo m_townHallInfo;
        /// <summary>
        /// Building level by ID; a missing key reads as level 0 and also makes IsBuildingOpen
        /// return false.
        /// </summary>
        readonly Dictionary<BuildingID, int> m_buildingDictionary = new Dictionary<BuildingID, int>();
        /// <summary>
        /// Technique level by ID; 0, whether stored or missing, means not learned and makes
        /// ReqLearnOrUpgradeBuildingTechnique send a learn request.
        /// </summary>
        readonly Dictionary<TechniqueID, int> m_techniqueDictionary = new Dictionary<TechniqueID, int>();
        /// <summary>
        /// Buildings opened by server notifications, in arrival order, waiting to be taken by
        /// PopNewOpenBuildingID.
        /// </summary>
        readonly Queue<BuildingID> m_newOpenBuidingIdQueue = new Queue<BuildingID>();

        /// <summary>
        /// Raised after a successful claim with the amount of cash received, not the new total.
        /// </summary>
        public event Action<int> OnActionRecvFreeChargeCash;
        /// <summary>
        /// Raised with the new count each time the local timer adds a charge.
        /// </summary>
        public event Action<int> OnActionRefreshFreeChargeCash;
        public event Action<int> OnActionRecvFreeChargeGold;
        /// <summary>
        /// Forwarded from TownHallInfo through the callback passed in Initialize.
        /// </summary>
        public event Action<int> OnActionRefreshFreeChargeGold;
        public event Action OnActionSuccessResInitializeSp;
        /// <summary>
        /// Raised for every building change, including each entry loaded by SetupBuildingInfos and
        /// each notified opening.
        /// </summary>
        public event Action<BuildingID, int> OnActionRefreshBuilding;
        /// <summary>
        /// Raised for every RefreshTechnique call, including setup, but not for the academy resets
        /// done by ResetAcademyTechniqueAll.
        /// </summary>
        public event Action<TechniqueID, int> OnActionRefreshTechnique;

        public TownHallInfo TownHallInfo
        {
            get { return m_townHallInfo; }
        }

        public int FreeChargeCashNum
        {
            get { return m_freeChargeCashNum; }
        }

        public int FreeChargeGoldNum
        {
            // Read from TownHallInfo rather than from a field of this class.
            get { return m_townHallInfo.FreeChargeGoldAmount; }
        }

        public TimeSpan MaxFreeChargeCashRemainTime
        {
            // Converts the stored absolute end time back into a span left from the current server
            // time.
            get { return Singleton<ServerTime>.Instance.GetRemainTime(m_maxFreeChargeCashTime, true); }
        }

        public TimeSpan MaxFreeChargeGoldRemainTime
        {
            get { return m_townHallInfo.MaxFreeChargeGoldRemainTime; }
        }

        public bool IsExistNewOpenBuilding
        {
            get { return m_newOpenBuidingIdQueue.Count > 0; }
        }

        /// <summary>
        /// Reuses a TownHallInfo already on this GameObject or adds one, then hands it
        /// OnRefreshFreeChargeGold so its gold refreshes surface as OnActionRefreshFreeChargeGold.
        /// The cash coroutine handle is only cleared here; no coroutine is stopped.
        /// </summary>
        public void Initialize()
        {
            m_townHallInfo = gameObject.GetComponent<TownHallInfo>();
            if (m_townHallInfo == null)
            {
                m_townHallInfo = gameObject.AddComponent<TownHallInfo>();
            }

            m_townHallInfo.Initialize(OnRefreshFreeChargeGold);
            m_chargeCashCoroutine = null;
        }

        /// <summary>
        /// Each ID is queued for PopNewOpenBuildingID and stored at level 1 with isInit false, so
        /// an ID already present is overwritten to 1, a town hall gets a non-initial level change
        /// and OnActionRefreshBuilding fires once per ID. A null list does nothing.
        /// </summary>
        public void OnHandleResNotifyOpenBuildingInfo(List<int> openBuildingIDs)
        {
            if (openBuildingIDs == null)
            {
                return;
            }

            foreach (int buildingID in openBuildingIDs)
            {
                m_newOpenBuidingIdQueue.Enqueue((BuildingID)buildingID);
                // Building 리프레시
                RefreshBuildingInfo((BuildingID)buildingID, 1, false);
            }
        }

        public void SetupBuildingInfos(List<PkBuildingInfo> buildingInfos)
        {
            // Clearing first makes the list a full replacement; a null list leaves no buildings,
            // so every level reads 0 and IsBuildingOpen is false for all.
            m_buildingDictionary.Clear();

            if (buildingInfos == null)
            {
                return;
            }

            foreach (PkBuildingInfo buildingInfo in buildingInfos)
            {
                // isInit true is passed on to TownHallInfo.SetTownHallLevel; because the
                // dictionary was just cleared, the training school notification fires only if the
                // list repeats an ID.
                RefreshBuildingInfo((BuildingID)buildingInfo.BuildingId, buildingInfo.Lv, true);
            }
        }

        public void SetupTechniqueInfos(List<PkTechniqueInfo> techniqueInfos)
        {
            // Same full replacement as SetupBuildingInfos, for techniques.
            m_techniqueDictionary.Clear();

            if (techniqueInfos == null)
            {
                return;
            }

            foreach (PkTechniqueInfo techniqueInfo in techniqueInfos)
            {
                // isInit true skips the training slot refresh for TrainingEXPAdd and is passed on
                // to SetAddGoldTechLevel.
                RefreshTechnique((TechniqueID)techniqueInfo.TechniqueId, techniqueInfo.Lv, true);
            }
        }

        /// <summary>
        /// Open needs both a stored entry and a player level at or above the data's OpenUserLevel;
        /// a stored building with OpenUserLevel 15 and player level 14 gives false. Missing
        /// building data also gives false.
        /// </summary>
        public bool IsBuildingOpen(BuildingID buildingID)
        {
            if (m_buildingDictionary.ContainsKey(buildingID))
            {
                BuildingData data = Singleton<GameData>.Instance.GetBuildingData(buildingID);
                if (data == null)
                {
                    return false;
                }
                return Singleton<PlayerInfo>.Instance.Level >= data.OpenUserLevel;
            }

            return false;
        }

        /// <summary>
        /// Null data counts as closed; otherwise the check runs on the data's ID.
        /// </summary>
        public bool IsBuildingOpen(BuildingData buildingData)
        {
            if (buildingData == null)
            {
                return false;
            }

            return IsBuildingOpen(buildingData.ID);
        }

        public int GetBuildingLv(BuildingID buildingID)
        {
            // Returns 0 for buildings never loaded or opened.
            return m_buildingDictionary.ContainsKey(buildingID) ? m_buildingDictionary[buildingID] : 0;
        }

        public int GetTechniqueLv(TechniqueID techniqueID)
        {
            // Returns 0 both for techniques never learned and for academy techniques reset to 0.
            return m_techniqueDictionary.ContainsKey(techniqueID) ? m_techniqueDictionary[techniqueID] : 0;
        }

        /// <summary>
        /// Subscribes the six response handlers; called from OnEnable, so responses are handled
        /// only while this component is enabled.
        /// </summary>
        private void OnEnableNetEventAction()
        {
            Singleton<GameRequest>.Instance.OnResRecvFreeChargeCash += OnResRecvFreeChargeCash;
            Singleton<GameRequest>.Instance.OnResRecvFreeChargeGold += OnResRecvFreeChargeGold;
            Singleton<GameRequest>.Instance.OnResUpgradeBuilding += OnResUpgradeBuilding;
            Singleton<GameRequest>.Instance.OnResUpgradeBuildingTechnique += OnResUpgradeBuildingTechnique;
            Singleton<GameRequest>.Instance.OnResLearnBuildingTechnique += OnResLearnBuildingTechnique;
            Singleton<GameRequest>.Instance.OnResInitializeSp += OnResInitializeSp;
        }

        private void OnDisableNetEventAction()
        {
            // When GameRequest reports that the application is quitting, unsubscribing is skipped,
            // so its Instance is not touched during shutdown.
            if (!Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResRecvFreeChargeCash -= OnResRecvFreeChargeCash;
                Singleton<GameRequest>.Instance.OnResRecvFreeChargeGold -= OnResRecvFreeChargeGold;
                Singleton<GameRequest>.Instance.OnResUpgradeBuilding -= OnResUpgradeBuilding;
                Singleton<GameRequest>.Instance.OnResUpgradeBuildingTechnique -= OnResUpgradeBuildingTechnique;
                Singleton<GameRequest>.Instance.OnResLearnBuildingTechnique -= OnResLearnBuildingTechnique;
                Singleton<GameRequest>.Instance.OnResInitializeSp -= OnResInitializeSp;
            }
        }

        /// <summary>
        /// On success, the server's total cash replaces the player's, the charge count drops to 0
        /// with the timer restarted from the server's remaining time, and listeners get the
        /// received amount. A failed result changes nothing here.
        /// </summary>
        private void OnResRecvFreeChargeCash(PkResRecvFreeChargeCash pkResRecvFreeChargeCash)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResRecvFreeChargeCash.Result, typeof(PkResRecvFreeChargeCash).ToString()))
            {
                Singleton<PlayerInfo>.Instance.SetCash(pkResRecvFreeChargeCash.TotalCash);
                SetFreeChargeCash(0, pkResRecvFreeChargeCash.MaxChargeRemainTime);

                if (OnActionRecvFreeChargeCash != null)
                {
                    OnActionRecvFreeChargeCash.Invoke(pkResRecvFreeChargeCash.RecvCash);
                }
            }
        }

        /// <summary>
        /// Same flow as the cash claim, with TownHallInfo holding the gold count and timer.
        /// </summary>
        private void OnResRecvFreeChargeGold(PkResRecvFreeChargeGold pkResRecvFreeChargeGold)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResRecvFreeChargeGold.Result, typeof(PkResRecvFreeChargeGold).ToString()))
            {
                Singleton<PlayerInfo>.Instance.SetGold(pkResRecvFreeChargeGold.TotalGold);
                SetFreeChargeGold(0, pkResRecvFreeChargeGold.MaxChargeRemainTime);

                if (OnActionRecvFreeChargeGold != null)
                {
                    OnActionRecvFreeChargeGold.Invoke(pkResRecvFreeChargeGold.RecvGold);
                }
            }
        }

        /// <summary>
        /// Gold charge state is applied before the level refresh, so TownHallInfo already holds the
        /// server's count and timer when SetTownHallLevel runs for a town hall upgrade.
        /// </summary>
        private void OnResUpgradeBuilding(PkResUpgradeBuilding pkResUpgradeBuilding)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResUpgradeBuilding.Result, typeof(PkResUpgradeBuilding).ToString()))
            {
                SetFreeChargeGold(pkResUpgradeBuilding.FreeChargeGoldNum, pkResUpgradeBuilding.MaxFreeChargeGoldRemainTime);
                UpgradeBuilding(pkResUpgradeBuilding);
                Singleton<PlayerInfo>.Instance.SetPlayerMoney((ItemType)pkResUpgradeBuilding.MoneyType, pkResUpgradeBuilding.MoneyValue);
            }
        }

        /// <summary>
        /// A success takes the cash charge state, technique level, money, and AP with its charge
        /// time from the packet. Of the failures, only NotEnoughAcademySp opens a dialog here.
        /// </summary>
        private void OnResUpgradeBuildingTechnique(PkResUpgradeBuildingTechnique pkResUpgradeBuildingTechnique)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResUpgradeBuildingTechnique.Result, typeof(PkResUpgradeBuildingTechnique).ToString()))
            {
                SetFreeChargeCash(pkResUpgradeBuildingTechnique.FreeChargeCashNum, pkResUpgradeBuildingTechnique.MaxFreeChargeCashRemainTime);
                UpgradeBuildingTechnique(pkResUpgradeBuildingTechnique);
                Singleton<PlayerInfo>.Instance.SetPlayerMoney((ItemType)pkResUpgradeBuildingTechnique.MoneyType, pkResUpgradeBuildingTechnique.MoneyValue);
                Singleton<PlayerInfo>.Instance.SetupApFreeChargeTime(pkResUpgradeBuildingTechnique.Ap, pkResUpgradeBuildingTechnique.ApFreeChargeRemainTime);
            }
            else
            {
                if (pkResUpgradeBuildingTechnique.Result == PacketResultCode.NotEnoughAcademySp)
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSpLack), null, UILayer.None);
                }
            }
        }

        /// <summary>
        /// Same as the upgrade handler, except that a learned technique is always stored at level
        /// 1.
        /// </summary>
        private void OnResLearnBuildingTechnique(PkResLearnBuildingTechnique pkResLearnBuildingTechnique)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResLearnBuildingTechnique.Result, typeof(PkResLearnBuildingTechnique).ToString()))
            {
                SetFreeChargeCash(pkResLearnBuildingTechnique.FreeChargeCashNum, pkResLearnBuildingTechnique.MaxFreeChargeCashRemainTime);
                LearnBuildingTechnique(pkResLearnBuildingTechnique);
                Singleton<PlayerInfo>.Instance.SetPlayerMoney((ItemType)pkResLearnBuildingTechnique.MoneyType, pkResLearnBuildingTechnique.MoneyValue);
                Singleton<PlayerInfo>.Instance.SetupApFreeChargeTime(pkResLearnBuildingTechnique.Ap, pkResLearnBuildingTechnique.ApFreeChargeRemainTime);
            }
            else
            {
                if (pkResLearnBuildingTechnique.Result == PacketResultCode.NotEnoughAcademySp)
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSpLack), null, UILayer.None);
                }
            }
        }

        /// <summary>
        /// On success, SP and cash come from the packet and every academy technique drops to level
        /// 0. The reset bypasses RefreshTechnique, so none of its side effects or per-technique
        /// events run; listeners get OnActionSuccessResInitializeSp instead.
        /// </summary>
        private void OnResInitializeSp(PkResInitializeSp pkResInitializeSp)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResInitializeSp.Result, typeof(PkResInitializeSp).ToString()))
            {
                Singleton<PlayerInfo>.Instance.SetAcademySp(pkResInitializeSp.Sp);
                Singleton<PlayerInfo>.Instance.SetCash(pkResInitializeSp.Cash);

                // 관트 테크닉 초기화
                ResetAcademyTechniqueAll();

                if (OnActionSuccessResInitializeSp != null)
                {
                    OnActionSuccessResInitializeSp.Invoke();
                }
            }
        }

        /// <summary>
        /// Stores the count, converts the remaining span to an absolute end time, and replaces any
        /// running charge coroutine. With a zero or negative span no new coroutine starts, so the
        /// count stays as given until the next server update.
        /// </summary>
        public void SetFreeChargeCash(int count, TimeSpan maxRemainTime)
        {
            m_freeChargeCashNum = count;
            m_maxFreeChargeCashTime = Singleton<ServerTime>.Instance.GetEndTime(maxRemainTime);

            if (m_chargeCashCoroutine != null)
            {
                StopCoroutine(m_chargeCashCoroutine);
            }

            if (maxRemainTime > TimeSpan.Zero)
            {
                m_chargeCashCoroutine = StartCoroutine(CheckChargeFreeCash(maxRemainTime));
            }
        }

        public void SetFreeChargeGold(int count, TimeSpan maxRemainTime)
        {
            // Gold counting and timing are handled entirely by TownHallInfo.
            m_townHallInfo.SetFreeChargeGold(count, maxRemainTime);
        }

        public bool IsRubyFountainEmpty()
        {
            // True only at exactly 0 charges.
            return m_freeChargeCashNum == 0;
        }

        public bool IsTownHallTaxMinimum()
        {
            // True when the town hall's current gold amount is below 150.
            return m_townHallInfo.FreeChargeGoldAmount < 150;
        }

        /// <summary>
        /// Only sends the request; the result arrives in OnResRecvFreeChargeCash.
        /// </summary>
        public void ReqGetFreeChargeCash()
        {
            Singleton<GameRequest>.Instance.RecvFreeChargeCash();
        }

        public void ReqGetFreeChargeGold()
        {
            Singleton<GameRequest>.Instance.RecvFreeChargeGold();
        }

        /// <summary>
        /// The local level does not change here; it waits for OnResUpgradeBuilding.
        /// </summary>
        public void ReqUpgradeBuilding(BuildingID buildingID)
        {
            PkReqUpgradeBuilding pkReqUpgradeBuilding = new PkReqUpgradeBuilding();
            pkReqUpgradeBuilding.BuildingId = (int)buildingID;

            Singleton<GameRequest>.Instance.UpgradeBuilding(pkReqUpgradeBuilding);
        }

        /// <summary>
        /// Level 0 sends a learn request and any higher level an upgrade, so after
        /// ResetAcademyTechniqueAll an academy technique goes back to the learn path.
        /// </summary>
        public void ReqLearnOrUpgradeBuildingTechnique(TechniqueID techniqueID)
        {
            int techniqueLv = GetTechniqueLv(techniqueID);
            if (techniqueLv == 0)
            {
                ReqLearnBuildingTechnique(techniqueID);
            }
            else
            {
                ReqUpgradeBuildingTechnique(techniqueID);
            }
        }

        public void ReqInitializeSp()
        {
            Singleton<GameRequest>.Instance.InitializeSp();
        }

        /// <summary>
        /// Returns BuildingID.None on an empty queue instead of letting Queue.Dequeue throw, so
        /// callers can loop until None.
        /// </summary>
        public BuildingID PopNewOpenBuildingID()
        {
            if (m_newOpenBuidingIdQueue.Count == 0)
            {
                return BuildingID.None;
            }

            return m_newOpenBuidingIdQueue.Dequeue();
        }

        /// <summary>
        /// Looks up the MaxApAdd data at the current level, with level 0 included, and returns its
        /// value, or 0 when no data exists for that level.
        /// </summary>
        public int GetAddMaxFreeAp()
        {
            int addMaxFreeApLv = GetTechniqueLv(TechniqueID.MaxApAdd);
            TechniqueLevelData addMaxFreeApData = Singleton<GameData>.Instance.GetTechniqueLevelData(TechniqueID.MaxApAdd, addMaxFreeApLv);

            return addMaxFreeApData == null ? 0 : addMaxFreeApData.InLevelApplyTechniqueValue;
        }

        /// <summary>
        /// Returns only the bonus, a percentage of the default per-training experience, not default
        /// plus bonus. For a default of 200 and a technique value of 50: 50 / 100f = 0.5, and 200 *
        /// 0.5 = 100. Returns 0 when no level data exists; the result is truncated toward zero.
        /// </summary>
        public int GetTrainingExpAdd()
        {
            // 기본 훈련 경험치
            int defaultPerExp = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.TrainingSchoolDefaultPerExp);

            int trainingEXPAddTechLv = GetTechniqueLv(TechniqueID.TrainingEXPAdd);
            TechniqueLevelData trainingEXPAddTechData = Singleton<GameData>.Instance.GetTechniqueLevelData(TechniqueID.TrainingEXPAdd, trainingEXPAddTechLv);

            if (trainingEXPAddTechData == null)
            {
                return 0;
            }

            double trainingEXPAddPer = trainingEXPAddTechData.InLevelApplyTechniqueValue / 100f;

            return (int)(defaultPerExp * trainingEXPAddPer);
        }

        /// <summary>
        /// The base cost comes from a per-rank constant (ranks 1 and 2 only; any other rank gives
        /// 0), is multiplied by amount, then reduced by the RefineryCostSale percentage and
        /// truncated. For a base of 500, amount 3 and value 25: 1500 * (1 - 0.25) = 1125.
        /// </summary>
        public int GetRefineryCost(int rank, int amount)
        {
            int defaultCost = 0;
            switch (rank)
            {
                case 1:
                    defaultCost = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.Refinery1to2Cost);
                    break;
                case 2:
                    defaultCost = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.Refinery2to3Cost);
                    break;
            }

            defaultCost *= amount;

            int refineryCostTechLv = GetTechniqueLv(TechniqueID.RefineryCostSale);
            TechniqueLevelData refineryCostTechData = Singleton<GameData>.Instance.GetTechniqueLevelData(TechniqueID.RefineryCostSale, refineryCostTechLv);

            if (refineryCostTechData == null)
            {
                return defaultCost;
            }
            double refineryCostAdjustPer = 1d - refineryCostTechData.InLevelApplyTechniqueValue / 100d;
            int refineryCost = (int)(defaultCost * refineryCostAdjustPer);

            return refineryCost;
        }

        /// <summary>
        /// Applies the same discount as GetRefineryCost to the GameData enchant cost: a base of
        /// 1200 with value 25 gives 1200 * 0.75 = 900. With no level data, the base cost is
        /// returned unchanged.
        /// </summary>
        public int GetEnchantEquipCost(int strengthenLevel, int rank)
        {
            int defaultCost = Singleton<GameData>.Instance.GetEnchantCost(strengthenLevel, rank);

            int equipCostTechLv = GetTechniqueLv(TechniqueID.EnchantCostSale);
            TechniqueLevelData equipCostTechData = Singleton<GameData>.Instance.GetTechniqueLevelData(TechniqueID.EnchantCostSale, equipCostTechLv);

            if (equipCostTechData == null)
            {
                return defaultCost;
            }
            double enchantCostAdjustPer = 1d - equipCostTechData.InLevelApplyTechniqueValue / 100d;
            int enchantCost = (int)(defaultCost * enchantCostAdjustPer);

            return enchantCost;
        }

        /// <summary>
        /// Returns the charge interval that CheckChargeFreeCash treats as minutes, shortened by the
        /// RubySpringProduceTimeDown percentage.
        /// </summary>
        public int GetRubySpringProduceTime()
        {
            // 기본 충전 시간(분)
            int defaultProduceTime = (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.RubySpringProduceTime) * 60;

            int rubySpringProduceTimeDownTechLv = GetTechniqueLv(TechniqueID.RubySpringProduceTimeDown);
            TechniqueLevelData produceTimeTechData = Singleton<GameData>.Instance.GetTechniqueLevelData(TechniqueID.RubySpringProduceTimeDown, rubySpringProduceTimeDownTechLv);

            if (produceTimeTechData == null)
            {
                return defaultProduceTime;
            }

            // For 120 with value 25: 120 * (1 - 0.25) = 90.
            double produceTimeAdjustPer = 1f - produceTimeTechData.InLevelApplyTechniqueValue / 100f;

            return (int)(defaultProduceTime * produceTimeAdjustPer);
        }

        /// <summary>
        /// Runs when a wait in CheckChargeFreeCash ends. It adds one charge; at 6 it clamps the
        /// count and stops scheduling, and below 6 it starts the next wait from the time left until
        /// m_maxFreeChargeCashTime. Listeners get the new count either way.
        /// </summary>
        private void ChargeFreeCash()
        {
            ++m_freeChargeCashNum;
            if (m_freeChargeCashNum >= 6)
            {
                m_freeChargeCashNum = 6;
                m_chargeCashCoroutine = null;
            }
            else
            {
                m_chargeCashCoroutine = StartCoroutine(CheckChargeFreeCash(Singleton<ServerTime>.Instance.GetRemainTime(m_maxFreeChargeCashTime, true)));
            }

            if (OnActionRefreshFreeChargeCash != null)
            {
                OnActionRefreshFreeChargeCash.Invoke(m_freeChargeCashNum);
            }
        }

        /// <summary>
        /// Stores the new level, then sets player money from the packet.
        /// </summary>
        private void UpgradeBuilding(PkResUpgradeBuilding pkRes)
        {
            RefreshBuildingInfo((BuildingID)pkRes.BuildingId, pkRes.lv);
            Singleton<PlayerInfo>.Instance.SetPlayerMoney((ItemType)pkRes.MoneyType, pkRes.MoneyValue);
        }

        /// <summary>
        /// A new ID is added without side effects; updating an existing training school also
        /// notifies TrainingCenterManager. The town hall level goes to TownHallInfo on every call
        /// with isInit passed through, and OnActionRefreshBuilding always fires.
        /// </summary>
        private void RefreshBuildingInfo(BuildingID buildingID, int buildingLv, bool isInit = false)
        {
            if (m_buildingDictionary.ContainsKey(buildingID))
            {
                m_buildingDictionary[buildingID] = buildingLv;
                if (buildingID == BuildingID.VillageTrainingSchool)
                {
                    Singleton<TrainingCenterManager>.Instance.OnTrainingCenterBuildingLevelUp(buildingLv);
                }
            }
            else
            {
                m_buildingDictionary.Add(buildingID, buildingLv);
            }

            if (buildingID == BuildingID.VillageTownHall)
            {
                m_townHallInfo.SetTownHallLevel(buildingLv, isInit);
            }

            if (OnActionRefreshBuilding != null)
            {
                OnActionRefreshBuilding.Invoke(buildingID, buildingLv);
            }
        }

        private void UpgradeBuildingTechnique(PkResUpgradeBuildingTechnique pkRes)
        {
            RefreshTechnique((TechniqueID)pkRes.TechniqueId, pkRes.Lv);
        }

        private void LearnBuildingTechnique(PkResLearnBuildingTechnique pkRes)
        {
            RefreshTechnique((TechniqueID)pkRes.TechniqueId, 1);
        }

        /// <summary>
        /// Stores the level, then applies the technique's side effect: town hall gold or AP speed
        /// in TownHallInfo, the player's max AP, or, outside initial setup, the training slots.
        /// Other techniques only raise OnActionRefreshTechnique.
        /// </summary>
        private void RefreshTechnique(TechniqueID techniqueID, int techniqueLv, bool isInit = false)
        {
            if (m_techniqueDictionary.ContainsKey(techniqueID))
            {
                m_techniqueDictionary[techniqueID] = techniqueLv;
            }
            else
            {
                m_techniqueDictionary.Add(techniqueID, techniqueLv);
            }

            switch (techniqueID)
            {
                case TechniqueID.TownHallGoldAdd:
                    m_townHallInfo.SetAddGoldTechLevel(techniqueLv, isInit);
                    break;
                case TechniqueID.ApCreationSpdAdd:
                    m_townHallInfo.SetApCreationSpdAdd(techniqueLv);
                    break;
                case TechniqueID.MaxApAdd:
                    Singleton<PlayerInfo>.Instance.RefreshMaxAp();
                    break;
                case TechniqueID.TrainingEXPAdd:
                    if (isInit == false)
                    {
                        Singleton<TrainingCenterManager>.Instance.RefreshTrainingSlotInfoByTechLvUp();
                    }
                    break;
            }

            if (OnActionRefreshTechnique != null)
            {
                OnActionRefreshTechnique.Invoke(techniqueID, techniqueLv);
            }
        }

        /// <summary>
        /// Waits until the next charge and then calls ChargeFreeCash. The first wait is the
        /// remainder of the span left over one interval, so charges line up with the end time: an
        /// interval of 120 minutes with 300 minutes left waits 60 minutes; then 240 minutes left is
        /// an exact multiple and waits a full 120.
        /// </summary>
        private IEnumerator CheckChargeFreeCash(TimeSpan maxRemainTimeSpan)
        {
            // The interval is read from the current technique level each time a wait starts, so a
            // level change applies from the next charge.
            long chargeTime = TimeSpan.TicksPerMinute * GetRubySpringProduceTime();
            TimeSpan remainTimeSpan = TimeSpan.Zero;

            // 나누어 떨어졌을 때 Ticks가 0이 되는 현상에 대한 예외처리
            if (maxRemainTimeSpan.Ticks % chargeTime == 0)
            {
                remainTimeSpan = new TimeSpan(chargeTime);
            }
            else
            {
                remainTimeSpan = new TimeSpan(maxRemainTimeSpan.Ticks % chargeTime);
            }

            DateTime remainTime = Singleton<ServerTime>.Instance.CurServerTime + remainTimeSpan;
            TimeSpan oneMinute = new TimeSpan(TimeSpan.TicksPerMinute);

            // Checks every 60 seconds while more than a minute is left against server time, then
            // every 5 seconds.
            while (remainTime > Singleton<ServerTime>.Instance.CurServerTime)
            {
                if (remainTime - Singleton<ServerTime>.Instance.CurServerTime > oneMinute)
                {
                    yield return new WaitForSeconds(60f);
                }
                else
                {
                    yield return new WaitForSeconds(5f);
                }
            }
            ChargeFreeCash();
        }

        /// <summary>
        /// Send-only; the response is handled in OnResUpgradeBuildingTechnique.
        /// </summary>
        private void ReqUpgradeBuildingTechnique(TechniqueID techniqueID)
        {
            PkReqUpgradeBuildingTechnique pkReqUpgradeBuildingTechnique = new PkReqUpgradeBuildingTechnique();
            pkReqUpgradeBuildingTechnique.TechniqueId = (int)techniqueID;
            Singleton<GameRequest>.Instance.UpgradeBuildingTechnique(pkReqUpgradeBuildingTechnique);
        }

        /// <summary>
        /// Send-only; the response is handled in OnResLearnBuildingTechnique.
        /// </summary>
        private void ReqLearnBuildingTechnique(TechniqueID techniqueID)
        {
            PkReqLearnBuildingTechnique pkReqLearnBuildingTechnique = new PkReqLearnBuildingTechnique();
            pkReqLearnBuildingTechnique.TechniqueId = (int)techniqueID;
            Singleton<GameRequest>.Instance.LearnBuildingTechnique(pkReqLearnBuildingTechnique);
        }

        /// <summary>
        /// Sets every technique whose TechniqueData.UseBuilding is the academy to 0, keeping the
        /// key; techniques with no data are skipped.
        /// </summary>
        private void ResetAcademyTechniqueAll()
        {
            // The keys are copied with ToList first because the loop writes to the dictionary it
            // would otherwise be enumerating.
            foreach (TechniqueID techniqueID in m_techniqueDictionary.Keys.ToList())
            {
                TechniqueData techniqueData = Singleton<GameData>.Instance.GetTechniqueData(techniqueID);
                if (techniqueData == null)
                {
                    continue;
                }

                if (techniqueData.UseBuilding == BuildingID.VillageAcademy)
                {
                    m_techniqueDictionary[techniqueID] = 0;
                }
            }
        }

        /// <summary>
        /// Callback given to TownHallInfo in Initialize; re-raises the amount as
        /// OnActionRefreshFreeChargeGold.
        /// </summary>
        private void OnRefreshFreeChargeGold(int amount)
        {
            if (OnActionRefreshFreeChargeGold != null)
            {
                OnActionRefreshFreeChargeGold.Invoke(amount);
            }
        }

        #region Private Method

        /// <summary>
        /// Handlers are attached on enable and detached on disable, so a disabled manager ignores
        /// responses.
        /// </summary>
        private void OnEnable()
        {
            OnEnableNetEventAction();
        }

        private void OnDisable()
        {
            OnDisableNetEventAction();
        }

        private void Update()
        {
            // Advances the free cash timer once per frame.
            m_freeChargeCashTimer.Update();
        }

        #endregion
    }
}
