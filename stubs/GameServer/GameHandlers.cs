// Stand-in for the game's server: one handler per controller/method that the client's GameRequest sends.
// Methods whose state is not kept here answer their response packet with Result = Success (its default).
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace GameServer
{
    /// <summary>What a handler sees of one request: the state, the caller's account (null without header) and a notify to append.</summary>
    public sealed class Call
    {
        public GameState State;
        public Account Account;
        public int ChatPort;
        public PkNotifyInfo Notify;
        public Player Player { get { return Account == null ? null : Account.Player; } }
    }

    public sealed class Route
    {
        public string Name;
        public Type RequestType;
        public bool IsHeader;
        public Func<Call, object, object> Handle;
    }

    public static class GameHandlers
    {
        static readonly Dictionary<string, Route> s_routes = new Dictionary<string, Route>(StringComparer.Ordinal);

        public static Route Find(string name)
        {
            Route route;
            return s_routes.TryGetValue(name, out route) ? route : null;
        }

        static GameHandlers()
        {
            Open<PkResCreateAccount>("account/create", CreateAccount);
            Open<PkReqCreateAccount, PkResCreateAccount>("account/testcreate", TestCreateAccount);
            Add<PkResDeleteAccount>("player/DeleteAccount", DeleteAccount);
            Open<PkReqLogin, PkResLogin>("account/login", Login);
            Open<PkResChatServerList>("account/getchatserverlist", GetChatServerList);
            Add<PkReqRegisterPlayer, PkResRegisterPlayer>("player/register", RegisterPlayer);
            Add<PkReqPlayerInfo, PkResPlayerInfo>("player/getplayerinfo", GetPlayerInfo);
            Played<PkReqUpdateDeck, PkResUpdateDeck>("player/updatedeck", UpdateDeck);
            Played<PkReqEnterDungeon, PkResEnterDungeon>("dungeon/EnterDungeon", EnterDungeon);
            Played<PkReqLeaveDungeon, PkResLeaveDungeon>("dungeon/LeaveDungeon", LeaveDungeon);
            Played<PkReqCharacterLevelUp, PkResCharacterLevelUp>("character/LevelUpCharacter", LevelUpCharacter);
            Played<PkReqCharacterStrengthen, PkResCharacterStrengthen>("character/StrengthenCharacter", StrengthenCharacter);
            Played<PkReqCharacterEvolution, PkResCharacterEvolution>("character/EvolutionCharacter", EvolutionCharacter);
            Plain<PkResCharacterAwakening>("character/AwakeCharacter");
            Played<PkReqCharacterSynthesis, PkResCharacterSynthesis>("character/SynthesisCharacter", SynthesisCharacter);
            Played<PkReqLockCharacter, PkResLockCharacter>("character/LockCharacter", LockCharacter);
            Played<PkReqSetRepresentativeCharacter, PkResSetRepresentativeCharacter>("character/SetRepresentativeCharacter", SetRepresentativeCharacter);
            Played<PkReqSetGuildRepresentativeCharacter, PkResSetGuildRepresentativeCharacter>("character/SetGuildRepresentativeCharacter", SetGuildRepresentativeCharacter);
            Played<PkReqUnlockCharacterSlot, PkResUnlockCharacterSlot>("player/UnlockCharacterSlot", UnlockCharacterSlot);
            Played<PkReqEquipItem, PkResEquipItem>("character/EquipItem", EquipItem);
            Played<PkReqUnequipItem, PkResUnequipItem>("character/UnequipItem", UnequipItem);
            Plain<PkResAcceptQuest>("quest/AcceptQuest");
            Plain<PkResCompleteQuest>("quest/CompleteQuest");
            Plain<PkResGiveUpQuest>("quest/GiveUpQuest");
            Plain<PkResRefreshQuest>("quest/RefreshQuest");
            Plain<PkResRefreshMissionDetail>("quest/RefreshMissionDetail");
            Plain<PkResFriendList>("friend/GetFriendList");
            Plain<PkResRecommendFriendList>("friend/GetRecommendFriendList");
            Plain<PkResRequestFriend>("friend/RequestFriend");
            Plain<PkResDeleteFriend>("friend/DeleteFriend");
            Plain<PkResAcceptFriend>("friend/AcceptFriend");
            Plain<PkResFindFriend>("friend/FindFriend");
            Plain<PkResVisitFriend>("friend/VisitFriend");
            Plain<PkResSendFriendGift>("friend/SendFriendGift");
            Plain<PkResShopBuy>("shop/buy");
            Plain<PkResPurchaseNumber>("shop/GetPurchaseNumber");
            Played<PkResSyncCharge>("player/SyncCharge", SyncCharge);
            Plain<PkResGacha>("shop/Gacha");
            Plain<PkResSuccessiveGacha>("shop/SuccessiveGacha");
            Plain<PkResSpecialDungeon>("dungeon/GetSpecialDungeon");
            Played<PkReqEnchantEquipment, PkResEnchantEquipment>("item/EnchantEquipment", EnchantEquipment);
            Plain<PkResEnchantEquipmentMulti>("item/EnchantEquipmentMulti");
            Plain<PkResModificationEquipment>("item/ModifyEquipment");
            Plain<PkResDisassembleEquipment>("item/DisassembleEquipment");
            Played<PkReqCharacterCollection, PkResCharacterCollection>("character/GetCharacterCollection", GetCharacterCollection);
            Plain<PkResArenaEnemyList>("arena/GetArenaEnemyList");
            Plain<PkResRefreshArenaEnemyList>("arena/RefreshArenaEnemyList");
            Plain<PkResArenaEnemyDeckInfo>("arena/GetArenaEnemyDeckInfo");
            Plain<PkResStartArenaMatch>("arena/StartArenaMatch");
            Plain<PkResEndArenaMatch>("arena/EndArenaMatch");
            Plain<PkResArenaRankerList>("arena/GetArenaRankerList");
            Plain<PkResArenaRanking>("arena/GetArenaRanking");
            Plain<PkResArenaDefenceList>("arena/GetArenaDefenceList");
            Plain<PkResArenaFriendList>("arena/GetArenaFriendList");
            Plain<PkResArenaTournament>("arena/GetArenaTournament");
            Plain<PkResJoinArenaTournament>("arena/JoinArenaTournament");
            Plain<PkResArenaWinReward>("arena/RecvArenaWinReward");
            Plain<PkResArenaReplayData>("arena/GetArenaReplayData");
            Plain<PkResMailList>("mail/GetMailList");
            Plain<PkResRecvMailGift>("mail/RecvMailGift");
            Plain<PkResRecvAllSocialPointMail>("mail/RecvAllSocialPointMail");
            Plain<PkResTrialDungeonInfo>("dungeon/GetTrialDungeonInfo");
            Plain<PkResTrialDungeonFloorRankerList>("dungeon/GetTrialDungeonFloorRankerList");
            Plain<PkResTrialDungeonRankerList>("dungeon/GetTrialDungeonRankerList");
            Plain<PkResTrialDungeonAllClearRankerList>("dungeon/GetTrialDungeonAllClearRankerList");
            Played<PkResPlayerRefreshInfo>("player/GetPlayerRefreshInfo", GetPlayerRefreshInfo);
            Plain<PkResFriendRepresentativeCharacterList>("friend/GetFriendRepresentativeCharacterList");
            Plain<PkResCharacterBoardRecommend>("board/RecommendCharacterBoard");
            Plain<PkResCharacterBoardWrite>("board/WriteCharacterBoard");
            Plain<PkResCharacterBoardList>("board/GetCharacterBoardList");
            Plain<PkResCharacterBoardCharacterInfo>("board/GetCharacterBoardCharacterInfo");
            Played<PkReqChangeNickname, PkResChangeNickname>("player/ChangeNickname", ChangeNickname);
            Plain<PkResUpgradeBuilding>("building/UpgradeBuilding");
            Plain<PkResUpgradeBuildingTechnique>("building/UpgradeBuildingTechnique");
            Plain<PkResLearnBuildingTechnique>("building/LearnBuildingTechnique");
            Plain<PkResInitializeSp>("building/InitializeSp");
            Plain<PkResRecvFreeChargeCash>("building/RecvFreeChargeCash");
            Plain<PkResRecvFreeChargeGold>("building/RecvFreeChargeGold");
            Plain<PkResRefineAwakenMaterial>("item/RefineAwakenMaterial");
            Plain<PkResCartShop>("shop/GetCartShop");
            Plain<PkResRefreshCartShop>("shop/RefreshCartShop");
            Plain<PkResOpenCartShopSlot>("shop/OpenCartShopSlot");
            Plain<PkResBuyCartShop>("shop/BuyCartShop");
            Plain<PkResCheckGuildName>("guild/CheckGuildName");
            Plain<PkResCreateGuild>("guild/CreateGuild");
            Plain<PkResDeleteGuild>("guild/DeleteGuild");
            Plain<PkResRecommendGuildList>("guild/GetRecommendGuildList");
            Plain<PkResGuildInfo>("guild/GetGuildInfo");
            Plain<PkResJoinGuild>("guild/JoinGuild");
            Plain<PkResCancelJoinGuild>("guild/CancelJoinGuild");
            Plain<PkResLeaveGuild>("guild/LeaveGuild");
            Plain<PkResAcceptJoinGuild>("guild/AcceptJoinGuild");
            Plain<PkResRejectJoinGuild>("guild/RejectJoinGuild");
            Plain<PkResChangeGuildMemberClass>("guild/ChangeGuildMemberClass");
            Plain<PkResBanishGuildMember>("guild/BanishGuildMember");
            Plain<PkResUpdateGuild>("guild/UpdateGuild");
            Plain<PkResJoinRequestGuildList>("guild/GetJoinRequestGuildList");
            Plain<PkResGuildSkillLevelUp>("guild/LevelUpGuildSkill");
            Plain<PkResGuildAttendance>("guild/AttendanceGuild");
            Plain<PkResGuildAttendanceReward>("guild/RecvGuildAttendanceReward");
            Plain<PkResTopGuildList>("guild/GetTopGuildList");
            Played<PkReqSellCharacter, PkResSellCharacter>("character/SellCharacter", SellCharacter);
            Played<PkReqSellEquipment, PkResSellEquipment>("item/SellEquipment", SellEquipment);
            Played<PkReqEndscenario, PkResEndScenario>("player/EndScenario", EndScenario);
            Played<PkReqUnlockCharacterStorageSlot, PkResUnlockCharacterStorageSlot>("player/UnlockCharacterStorageSlot", UnlockCharacterStorageSlot);
            Played<PkReqUpdateCharacterStorage, PkResUpdateCharacterStorage>("character/UpdateCharacterStorage", UpdateCharacterStorage);
            Plain<PkResEvolutionSummonedCreature>("character/EvolveSummonedCreature");
            Plain<PkResEventList>("player/GetEventList");
            Plain<PkResUpdateTrainingCharacter>("character/UpdateTrainingCharacter");
            Plain<PkResRecvTrainingExp>("character/RecvTrainingExp");
            Plain<PkResDungeonRevive>("dungeon/Revive");
            Plain<PkResRecvBillingItem>("shop/RecvBillingItem");
            Plain<PkResWishSpringInfo>("shop/GetWishSpringInfo");
            Plain<PkResUseWishSpring>("shop/UseWishSpring");
            Played<PkReqEndContentTutorial, PkResEndContentTutorial>("player/EndContentTutorial", EndContentTutorial);
            Plain<PkResUseHeroPiece>("item/UseHeroPiece");
            Plain<PkResPurchasableShopProduct>("shop/CheckPurchasableShopProduct");
            Plain<PkResInviteFriend>("friend/InviteFriend");
            Played<PkReqUpdateReviewState, PkResUpdateReviewState>("player/UpdateReviewState", UpdateReviewState);
            Plain<PkResEquipmentInfo>("item/GetEquipmentInfo");
            Plain<PkResBillingList>("shop/GetBillingList");
            Plain<PkResTopDungeonUseCharacterInfo>("dungeon/GetTopDungeonUseCharacterInfo");
            Plain<PkResAttendanceReward>("player/GetAttendanceReward");
            Plain<PkResSpecialGachaData>("shop/GetSpecialGachaData");
            Plain<PkResGuildDungeonInfo>("guild/GetGuildDungeonInfo");
            Plain<PkResGuildRepresentativeCharacterList>("guild/GetGuildRepresentativeCharacterList");
            Plain<PkResGuildDungeonMemberInfoList>("guild/GetGuildDungeonMemberInfoList");
            Plain<PkResStartGuildDungeon>("guild/StartGuildDungeon");
            Plain<PkResEndGuildDungeon>("guild/EndGuildDungeon");
            Plain<PkResGuildDungeonRankingList>("guild/GetGuildDungeonRankingList");
            Plain<PkResGuildDungeonIndividualRankingList>("guild/GetGuildDungeonIndividualRankingList");
            Plain<PkResSeasonEventRandomBox>("shop/UseSeasonEventRandomBox");
            Plain<PkResPopularCharacterList>("character/GetPopularCharacterList");
            Plain<PkResRouletteEventInfo>("shop/GetRouletteEventInfo");
            Plain<PkResUseRoulette>("shop/UseRoulette");
            Plain<PkResStartPelrilioBilling>("shop/StartPelrilioBilling");
        }

        #region Route table helpers
        // No header (before login): Open. With header: Add. With header and a registered player: Played. Not modelled: Plain.
        static void Open<TRes>(string name, Func<Call, TRes> handle) { Put(name, null, false, (c, r) => handle(c)); }
        static void Open<TReq, TRes>(string name, Func<Call, TReq, TRes> handle) { Put(name, typeof(TReq), false, (c, r) => handle(c, (TReq)r)); }
        static void Add<TRes>(string name, Func<Call, TRes> handle) { Put(name, null, true, (c, r) => handle(c)); }
        static void Add<TReq, TRes>(string name, Func<Call, TReq, TRes> handle) { Put(name, typeof(TReq), true, (c, r) => handle(c, (TReq)r)); }
        static void Played<TRes>(string name, Func<Call, TRes> handle) where TRes : new() { Put(name, null, true, (c, r) => c.Player == null ? Fail<TRes>(PacketResultCode.NoData) : handle(c)); }
        static void Played<TReq, TRes>(string name, Func<Call, TReq, TRes> handle) where TRes : new() { Put(name, typeof(TReq), true, (c, r) => c.Player == null ? Fail<TRes>(PacketResultCode.NoData) : handle(c, (TReq)r)); }
        static void Plain<TRes>(string name) where TRes : new() { Put(name, null, true, (c, r) => new TRes()); }

        static void Put(string name, Type requestType, bool isHeader, Func<Call, object, object> handle)
        {
            s_routes.Add(name, new Route { Name = name, RequestType = requestType, IsHeader = isHeader, Handle = handle });
        }

        /// <summary>The response packet with only its Result set.</summary>
        static TRes Fail<TRes>(PacketResultCode code) where TRes : new()
        {
            var res = new TRes();
            var field = typeof(TRes).GetField("Result");
            if (field != null) field.SetValue(res, code);
            return res;
        }
        #endregion

        #region account
        static PkResCreateAccount CreateAccount(Call c)
        {
            long n = c.State.NextUid();
            var account = c.State.CreateAccount("guest" + n, Guid.NewGuid().ToString("N"));
            return new PkResCreateAccount { AccountId = account.Id, AccountKey = account.Key };
        }

        static PkResCreateAccount TestCreateAccount(Call c, PkReqCreateAccount req)
        {
            if (string.IsNullOrEmpty(req.AccountId)) return CreateAccount(c);
            var account = c.State.FindById(req.AccountId);
            if (account != null && account.Key != req.AccountKey) return new PkResCreateAccount { Result = PacketResultCode.AlreadyAction };
            if (account == null) account = c.State.CreateAccount(req.AccountId, string.IsNullOrEmpty(req.AccountKey) ? Guid.NewGuid().ToString("N") : req.AccountKey);
            return new PkResCreateAccount { AccountId = account.Id, AccountKey = account.Key };
        }

        /// <summary>An id the server does not know, or a wrong key, answers NoData; a deleted account answers WithdrawalAccount.</summary>
        static PkResLogin Login(Call c, PkReqLogin req)
        {
            var account = c.State.FindById(req.Id);
            if (account == null || account.Key != req.AccountKey) return new PkResLogin { Result = PacketResultCode.NoData };
            if (account.IsWithdrawn) return new PkResLogin { Result = PacketResultCode.WithdrawalAccount };
            account.LastSeq = -1;
            return new PkResLogin { Uid = account.Uid };
        }

        static PkResChatServerList GetChatServerList(Call c)
        {
            var res = new PkResChatServerList();
            if (c.ChatPort > 0) res.ServerList.Add(new PkServerInfo { Ip = "127.0.0.1", Port = c.ChatPort });
            return res;
        }

        static PkResDeleteAccount DeleteAccount(Call c)
        {
            c.Account.IsWithdrawn = true;
            return new PkResDeleteAccount();
        }
        #endregion

        #region player
        static PkResRegisterPlayer RegisterPlayer(Call c, PkReqRegisterPlayer req)
        {
            if (c.Player != null || string.IsNullOrEmpty(req.Nickname) || c.State.IsNicknameTaken(req.Nickname))
                return new PkResRegisterPlayer { Result = PacketResultCode.AlreadyAction };
            c.Account.Player = c.State.CreatePlayer(req.Nickname);
            return new PkResRegisterPlayer { PlayerUid = c.Account.Player.PlayerUid };
        }

        /// <summary>NoData until a player is registered on the account.</summary>
        static PkResPlayerInfo GetPlayerInfo(Call c, PkReqPlayerInfo req)
        {
            var p = c.Player;
            if (p == null) return new PkResPlayerInfo { Result = PacketResultCode.NoData };
            var res = new PkResPlayerInfo
            {
                PlayerInfo = p.Info,
                Nickname = p.Nickname,
                CreateTime = p.CreateTime,
                ServerTime = DateTime.UtcNow,
                BaseUtcOffset = TimeSpan.Zero,
                ReviewState = p.ReviewState,
                PlayerUid = p.PlayerUid,
                CharacterSlotNum = p.CharacterSlotNum,
                RepresentativeCharacterUid = p.RepresentativeCharacterUid,
                GuildRepresentativeCharacterUid = p.GuildRepresentativeCharacterUid,
                CharacterStorageSlotNum = p.CharacterStorageSlotNum,
                ScenarioId = p.ScenarioId,
                LastClearDungeon = p.LastClearDungeon,
                AttendanceDay = 1,
            };
            res.CharacterList.AddRange(p.Characters.Values);
            res.DeckList.AddRange(p.Decks.Values);
            res.ItemList.AddRange(p.Items);
            res.EquipItemList.AddRange(p.Equipments.Values);
            res.StorageCharacterList.AddRange(p.StorageCharacters);
            res.EndContentTutorialIdList.AddRange(p.EndContentTutorials);
            return res;
        }

        /// <summary>Every slot must be empty (0) or a character of the player.</summary>
        static PkResUpdateDeck UpdateDeck(Call c, PkReqUpdateDeck req)
        {
            var deck = req.DeckInfo;
            if (deck == null || DeckSlots(deck).Any(uid => uid != 0 && !c.Player.Characters.ContainsKey(uid)))
                return new PkResUpdateDeck { Result = PacketResultCode.NoData };
            c.Player.Decks[deck.Type] = deck;
            return new PkResUpdateDeck();
        }

        static PkResChangeNickname ChangeNickname(Call c, PkReqChangeNickname req)
        {
            if (string.IsNullOrEmpty(req.Nickname) || c.State.IsNicknameTaken(req.Nickname))
                return new PkResChangeNickname { Result = PacketResultCode.AlreadyAction, Nickname = c.Player.Nickname, Cash = c.Player.Info.Cash };
            c.Player.Nickname = req.Nickname;
            return new PkResChangeNickname { Nickname = req.Nickname, Cash = c.Player.Info.Cash };
        }

        static PkResUnlockCharacterSlot UnlockCharacterSlot(Call c, PkReqUnlockCharacterSlot req)
        {
            var info = c.Player.Info;
            if (!Pay(info, 0, SlotCash)) return new PkResUnlockCharacterSlot { Result = PacketResultCode.NotEnoughCash, Gold = info.Gold, Cash = info.Cash, SlotNum = c.Player.CharacterSlotNum };
            c.Player.CharacterSlotNum += 5;
            return new PkResUnlockCharacterSlot { Gold = info.Gold, Cash = info.Cash, SlotNum = c.Player.CharacterSlotNum };
        }

        static PkResUnlockCharacterStorageSlot UnlockCharacterStorageSlot(Call c, PkReqUnlockCharacterStorageSlot req)
        {
            var info = c.Player.Info;
            if (!Pay(info, 0, SlotCash)) return new PkResUnlockCharacterStorageSlot { Result = PacketResultCode.NotEnoughCash, Gold = info.Gold, Cash = info.Cash, SlotNum = c.Player.CharacterStorageSlotNum };
            c.Player.CharacterStorageSlotNum += 5;
            return new PkResUnlockCharacterStorageSlot { Gold = info.Gold, Cash = info.Cash, SlotNum = c.Player.CharacterStorageSlotNum };
        }

        static PkResSyncCharge SyncCharge(Call c)
        {
            return new PkResSyncCharge { ServerTime = DateTime.UtcNow, Ap = c.Player.Info.Ap, ArenaTicket = c.Player.Info.ArenaTicket };
        }

        static PkResPlayerRefreshInfo GetPlayerRefreshInfo(Call c)
        {
            return new PkResPlayerRefreshInfo { ServerTime = DateTime.UtcNow };
        }

        /// <summary>The player goes on to the next scenario of ScenarioID; a skip of the basic tutorial goes past all of it.</summary>
        static PkResEndScenario EndScenario(Call c, PkReqEndscenario req)
        {
            int from = req.IsTutorialSkip && c.Player.ScenarioId <= (int)ScenarioID.TutorialScenario09 ? (int)ScenarioID.TutorialScenario09 : c.Player.ScenarioId;
            int[] later = ((ScenarioID[])Enum.GetValues(typeof(ScenarioID))).Select(id => (int)id).Where(id => id > from).ToArray();
            if (later.Length > 0) c.Player.ScenarioId = later.Min();
            return new PkResEndScenario { IsTutorialSkip = req.IsTutorialSkip, NextScenarioId = c.Player.ScenarioId };
        }

        static PkResEndContentTutorial EndContentTutorial(Call c, PkReqEndContentTutorial req)
        {
            if (!c.Player.EndContentTutorials.Contains(req.ContentTutorialId)) c.Player.EndContentTutorials.Add(req.ContentTutorialId);
            return new PkResEndContentTutorial();
        }

        static PkResUpdateReviewState UpdateReviewState(Call c, PkReqUpdateReviewState req)
        {
            c.Player.ReviewState = req.State;
            return new PkResUpdateReviewState { State = req.State };
        }
        #endregion

        #region dungeon
        /// <summary>The deck sent (or the first deck) goes in; the key names this entry until it is left.</summary>
        static PkResEnterDungeon EnterDungeon(Call c, PkReqEnterDungeon req)
        {
            var p = c.Player;
            var deck = req.DeckInfo ?? p.Decks.Values.FirstOrDefault();
            var uids = deck == null ? new List<long>() : DeckSlots(deck).Where(uid => uid != 0).ToList();
            if (uids.Count == 0 || uids.Any(uid => !p.Characters.ContainsKey(uid)))
                return new PkResEnterDungeon { Result = PacketResultCode.PACKET_RESULT_INVALID_DUNGEON_ENTRANCE };
            p.DungeonKey = Guid.NewGuid().ToString("N");
            p.DungeonId = req.DungeonId;
            p.DungeonDeck = uids;
            var res = new PkResEnterDungeon { DungeonKey = p.DungeonKey, DungeonId = req.DungeonId, Gold = p.Info.Gold, Ap = p.Info.Ap };
            res.DeckCharacterInfoList.AddRange(uids.Select(uid => p.Characters[uid]));
            return res;
        }

        /// <summary>A clear adds gold (100 + 10 a kill) and exp to the player and exp to the deck's characters; the money comes back as a notify too.</summary>
        static PkResLeaveDungeon LeaveDungeon(Call c, PkReqLeaveDungeon req)
        {
            var p = c.Player;
            if (p.DungeonKey == null || p.DungeonKey != req.DungeonKey || p.DungeonId != req.DungeonId)
                return new PkResLeaveDungeon { Result = PacketResultCode.PACKET_RESULT_INVALID_DUNGEON };
            p.DungeonKey = null;
            var res = new PkResLeaveDungeon();
            if (req.IsClear)
            {
                res.RewardGold = 100 + 10 * Math.Max(0, req.KillCount);
                res.RewardPlayerExp = 10;
                res.RewardCharacterExp = 20;
                p.Info.Gold += res.RewardGold;
                p.Info.Exp += res.RewardPlayerExp;
                while (p.Info.Exp >= 100 * p.Info.Lv) { p.Info.Exp -= 100 * p.Info.Lv; p.Info.Lv++; }
                p.LastClearDungeon = Math.Max(p.LastClearDungeon, req.DungeonId);
                foreach (var uid in p.DungeonDeck)
                {
                    PkCharacterInfo character;
                    if (!p.Characters.TryGetValue(uid, out character)) continue;
                    AddExp(character, res.RewardCharacterExp);
                    res.CharacterUpdateInfoList.Add(UpdateInfo(character));
                }
            }
            res.RewardResultInfo = new PkRewardResultInfo { UpdatePlayerInfo = p.Info };
            c.Notify = new PkNotifyInfo { MoneyInfo = new PkMoneyInfo { Gold = p.Info.Gold, Cash = p.Info.Cash } };
            return res;
        }
        #endregion

        #region character
        const int GoldPerVictim = 100;
        const int SlotCash = 10;

        static PkResCharacterLevelUp LevelUpCharacter(Call c, PkReqCharacterLevelUp req)
        {
            var p = c.Player;
            var code = CheckVictims(p, req.CharacterUid, req.VictimUidList, GoldPerVictim * req.VictimUidList.Count);
            if (code != PacketResultCode.Success) return new PkResCharacterLevelUp { Result = code, Gold = p.Info.Gold };
            var character = p.Characters[req.CharacterUid];
            Consume(p, req.VictimUidList, GoldPerVictim * req.VictimUidList.Count);
            AddExp(character, 50 * req.VictimUidList.Count);
            var res = new PkResCharacterLevelUp { CharacterUpdateInfo = UpdateInfo(character), Gold = p.Info.Gold };
            res.VictimUidList.AddRange(req.VictimUidList);
            return res;
        }

        static PkResCharacterStrengthen StrengthenCharacter(Call c, PkReqCharacterStrengthen req)
        {
            var p = c.Player;
            var code = CheckVictims(p, req.CharacterUid, req.VictimUidList, GoldPerVictim * req.VictimUidList.Count);
            if (code != PacketResultCode.Success) return new PkResCharacterStrengthen { Result = code, Gold = p.Info.Gold };
            var character = p.Characters[req.CharacterUid];
            Consume(p, req.VictimUidList, GoldPerVictim * req.VictimUidList.Count);
            character.StrengthenLv += req.VictimUidList.Count;
            var res = new PkResCharacterStrengthen { Gold = p.Info.Gold, CharacterUid = character.Uid, StrengthenLv = character.StrengthenLv };
            res.VictimUidList.AddRange(req.VictimUidList);
            return res;
        }

        static PkResCharacterEvolution EvolutionCharacter(Call c, PkReqCharacterEvolution req)
        {
            var p = c.Player;
            var victims = new List<long> { req.VictimUid };
            var code = CheckVictims(p, req.CharacterUid, victims, 10 * GoldPerVictim);
            if (code != PacketResultCode.Success) return new PkResCharacterEvolution { Result = code, Gold = p.Info.Gold };
            var character = p.Characters[req.CharacterUid];
            Consume(p, victims, 10 * GoldPerVictim);
            character.Rank++;
            return new PkResCharacterEvolution { Gold = p.Info.Gold, CharacterUid = character.Uid, Rank = character.Rank, VictimUid = req.VictimUid };
        }

        static PkResCharacterSynthesis SynthesisCharacter(Call c, PkReqCharacterSynthesis req)
        {
            var p = c.Player;
            var code = CheckVictims(p, 0, req.VictimUidList, 10 * GoldPerVictim);
            if (code == PacketResultCode.Success && req.VictimUidList.Count == 0) code = PacketResultCode.NoData;
            if (code != PacketResultCode.Success) return new PkResCharacterSynthesis { Result = code, Gold = p.Info.Gold };
            Consume(p, req.VictimUidList, 10 * GoldPerVictim);
            var character = new PkCharacterInfo { CharacterId = req.CharacterId, Rank = 1, Lv = 1, Uid = c.State.NextUid() };
            p.Characters.Add(character.Uid, character);
            var res = new PkResCharacterSynthesis { Gold = p.Info.Gold, NewCharacterInfo = character };
            res.VictimUidList.AddRange(req.VictimUidList);
            return res;
        }

        static PkResLockCharacter LockCharacter(Call c, PkReqLockCharacter req)
        {
            PkCharacterInfo character;
            if (!c.Player.Characters.TryGetValue(req.CharacterUid, out character)) return new PkResLockCharacter { Result = PacketResultCode.NoData };
            character.IsLock = req.IsLock;
            return new PkResLockCharacter { CharacterUid = character.Uid, IsLock = character.IsLock };
        }

        static PkResSetRepresentativeCharacter SetRepresentativeCharacter(Call c, PkReqSetRepresentativeCharacter req)
        {
            if (!c.Player.Characters.ContainsKey(req.CharacterUid)) return new PkResSetRepresentativeCharacter { Result = PacketResultCode.NoData };
            c.Player.RepresentativeCharacterUid = req.CharacterUid;
            return new PkResSetRepresentativeCharacter { CharacterUid = req.CharacterUid };
        }

        static PkResSetGuildRepresentativeCharacter SetGuildRepresentativeCharacter(Call c, PkReqSetGuildRepresentativeCharacter req)
        {
            if (!c.Player.Characters.ContainsKey(req.CharacterUid)) return new PkResSetGuildRepresentativeCharacter { Result = PacketResultCode.NoData };
            c.Player.GuildRepresentativeCharacterUid = req.CharacterUid;
            return new PkResSetGuildRepresentativeCharacter { CharacterUid = req.CharacterUid };
        }

        /// <summary>An item worn by another character moves to this one.</summary>
        static PkResEquipItem EquipItem(Call c, PkReqEquipItem req)
        {
            var p = c.Player;
            PkCharacterInfo character;
            PkEquipItemInfo item;
            if (!p.Characters.TryGetValue(req.CharacterUid, out character) || !p.Equipments.TryGetValue(req.ItemUid, out item))
                return new PkResEquipItem { Result = PacketResultCode.NoData };
            foreach (var other in p.Characters.Values) other.EquipItemList.RemoveAll(e => e.Uid == item.Uid);
            item.IsEquipped = true;
            character.EquipItemList.Add(item);
            return new PkResEquipItem { CharacterUid = character.Uid, ItemUid = item.Uid };
        }

        static PkResUnequipItem UnequipItem(Call c, PkReqUnequipItem req)
        {
            var p = c.Player;
            PkCharacterInfo character;
            if (!p.Characters.TryGetValue(req.CharacterUid, out character) || character.EquipItemList.RemoveAll(e => e.Uid == req.ItemUid) == 0)
                return new PkResUnequipItem { Result = PacketResultCode.NoData, Gold = p.Info.Gold };
            p.Equipments[req.ItemUid].IsEquipped = false;
            return new PkResUnequipItem { Gold = p.Info.Gold, CharacterUid = character.Uid, ItemUid = req.ItemUid };
        }

        static PkResSellCharacter SellCharacter(Call c, PkReqSellCharacter req)
        {
            var p = c.Player;
            var code = CheckVictims(p, 0, new List<long> { req.CharacterUid }, 0);
            if (code != PacketResultCode.Success) return new PkResSellCharacter { Result = code, Gold = p.Info.Gold };
            Consume(p, new List<long> { req.CharacterUid }, -GoldPerVictim);
            return new PkResSellCharacter { Gold = p.Info.Gold, CharacterUid = req.CharacterUid };
        }

        static PkResUpdateCharacterStorage UpdateCharacterStorage(Call c, PkReqUpdateCharacterStorage req)
        {
            var p = c.Player;
            if (req.AddList.Any(uid => !p.Characters.ContainsKey(uid)) || p.StorageCharacters.Count + req.AddList.Count - req.RemoveList.Count > p.CharacterStorageSlotNum)
                return new PkResUpdateCharacterStorage { Result = PacketResultCode.SHORT_OF_STORAGE };
            p.StorageCharacters.RemoveAll(uid => req.RemoveList.Contains(uid));
            p.StorageCharacters.AddRange(req.AddList.Where(uid => !p.StorageCharacters.Contains(uid)));
            var res = new PkResUpdateCharacterStorage();
            res.RemoveList.AddRange(req.RemoveList);
            res.AddList.AddRange(req.AddList);
            return res;
        }

        static PkResCharacterCollection GetCharacterCollection(Call c, PkReqCharacterCollection req)
        {
            var res = new PkResCharacterCollection();
            res.CharacterIdList.AddRange(c.Player.Characters.Values.Select(ch => ch.CharacterId).Distinct().OrderBy(id => id));
            res.TotalCount = res.CharacterIdList.Count;
            return res;
        }
        #endregion

        #region item
        static PkResEnchantEquipment EnchantEquipment(Call c, PkReqEnchantEquipment req)
        {
            var p = c.Player;
            PkEquipItemInfo item;
            if (!p.Equipments.TryGetValue(req.ItemUid, out item)) return new PkResEnchantEquipment { Result = PacketResultCode.NoData, Gold = p.Info.Gold };
            if (!Pay(p.Info, 2 * GoldPerVictim, 0)) return new PkResEnchantEquipment { Result = PacketResultCode.NotEnoughGold, ItemUid = item.Uid, EnchantNum = item.EnchantNum, Gold = p.Info.Gold };
            item.EnchantNum++;
            return new PkResEnchantEquipment { ItemUid = item.Uid, EnchantNum = item.EnchantNum, Gold = p.Info.Gold };
        }

        static PkResSellEquipment SellEquipment(Call c, PkReqSellEquipment req)
        {
            var p = c.Player;
            if (req.EquipmentUidList.Any(uid => !p.Equipments.ContainsKey(uid) || p.Equipments[uid].IsEquipped))
                return new PkResSellEquipment { Result = PacketResultCode.NoData, Gold = p.Info.Gold };
            foreach (var uid in req.EquipmentUidList) p.Equipments.Remove(uid);
            p.Info.Gold += 50 * req.EquipmentUidList.Count;
            var res = new PkResSellEquipment { Gold = p.Info.Gold };
            res.EquipmentUidList.AddRange(req.EquipmentUidList);
            return res;
        }
        #endregion

        #region helpers
        static IEnumerable<long> DeckSlots(PkDeckInfo deck)
        {
            return new[] { deck.Slot1, deck.Slot2, deck.Slot3, deck.Slot4, deck.Slot5, deck.Slot6 };
        }

        static bool Pay(PkPlayerInfo info, int gold, int cash)
        {
            if (info.Gold < gold || info.Cash < cash) return false;
            info.Gold -= gold;
            info.Cash -= cash;
            return true;
        }

        /// <summary>Victims must be the player's, unlocked, not the target and not in a deck; the gold must be there.</summary>
        static PacketResultCode CheckVictims(Player p, long targetUid, List<long> victims, int gold)
        {
            if (targetUid != 0 && !p.Characters.ContainsKey(targetUid)) return PacketResultCode.NoData;
            foreach (var uid in victims)
            {
                PkCharacterInfo victim;
                if (uid == targetUid || !p.Characters.TryGetValue(uid, out victim) || victim.IsLock) return PacketResultCode.NoData;
                if (p.Decks.Values.Any(d => DeckSlots(d).Contains(uid)) || uid == p.RepresentativeCharacterUid) return PacketResultCode.AlreadyAction;
            }
            if (p.Info.Gold < gold) return PacketResultCode.NotEnoughGold;
            return PacketResultCode.Success;
        }

        /// <summary>Removes the victims (their items come off) and takes the gold (a negative amount pays the player).</summary>
        static void Consume(Player p, List<long> victims, int gold)
        {
            foreach (var uid in victims)
            {
                foreach (var item in p.Characters[uid].EquipItemList) item.IsEquipped = false;
                p.Characters.Remove(uid);
                p.StorageCharacters.Remove(uid);
            }
            p.Info.Gold -= gold;
        }

        static void AddExp(PkCharacterInfo character, int exp)
        {
            character.Exp += exp;
            while (character.Exp >= 100) { character.Exp -= 100; character.Lv++; }
        }

        static PkCharacterUpdateInfo UpdateInfo(PkCharacterInfo character)
        {
            return new PkCharacterUpdateInfo { Uid = character.Uid, Lv = character.Lv, Exp = character.Exp };
        }
        #endregion
    }
}
