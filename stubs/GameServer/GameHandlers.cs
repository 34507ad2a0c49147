// Stand-in for the game's server: one handler per controller/method that the client's GameRequest sends.
// Methods whose state is not kept here answer their response packet with Result = Success (its default).
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;
using ProjectRpg;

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

    public static partial class GameHandlers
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
            Played<PkReqCharacterAwakening, PkResCharacterAwakening>("character/AwakeCharacter", AwakeCharacter);
            Played<PkReqCharacterSynthesis, PkResCharacterSynthesis>("character/SynthesisCharacter", SynthesisCharacter);
            Played<PkReqLockCharacter, PkResLockCharacter>("character/LockCharacter", LockCharacter);
            Played<PkReqSetRepresentativeCharacter, PkResSetRepresentativeCharacter>("character/SetRepresentativeCharacter", SetRepresentativeCharacter);
            Played<PkReqSetGuildRepresentativeCharacter, PkResSetGuildRepresentativeCharacter>("character/SetGuildRepresentativeCharacter", SetGuildRepresentativeCharacter);
            Played<PkReqUnlockCharacterSlot, PkResUnlockCharacterSlot>("player/UnlockCharacterSlot", UnlockCharacterSlot);
            Played<PkReqEquipItem, PkResEquipItem>("character/EquipItem", EquipItem);
            Played<PkReqUnequipItem, PkResUnequipItem>("character/UnequipItem", UnequipItem);
            Played<PkReqAcceptQuest, PkResAcceptQuest>("quest/AcceptQuest", AcceptQuest);
            Played<PkReqCompleteQuest, PkResCompleteQuest>("quest/CompleteQuest", CompleteQuest);
            Played<PkReqGiveUpQuest, PkResGiveUpQuest>("quest/GiveUpQuest", GiveUpQuest);
            Played<PkResRefreshQuest>("quest/RefreshQuest", RefreshQuest);
            Played<PkResRefreshMissionDetail>("quest/RefreshMissionDetail", RefreshMissionDetail);
            Played<PkResFriendList>("friend/GetFriendList", GetFriendList);
            Played<PkResRecommendFriendList>("friend/GetRecommendFriendList", GetRecommendFriendList);
            Played<PkReqRequestFriend, PkResRequestFriend>("friend/RequestFriend", RequestFriend);
            Played<PkReqDeleteFriend, PkResDeleteFriend>("friend/DeleteFriend", DeleteFriend);
            Played<PkReqAcceptFriend, PkResAcceptFriend>("friend/AcceptFriend", AcceptFriend);
            Played<PkReqFindFriend, PkResFindFriend>("friend/FindFriend", FindFriend);
            Played<PkReqVisitFriend, PkResVisitFriend>("friend/VisitFriend", VisitFriend);
            Played<PkReqSendFriendGift, PkResSendFriendGift>("friend/SendFriendGift", SendFriendGift);
            Played<PkReqShopBuy, PkResShopBuy>("shop/buy", ShopBuy);
            Played<PkResPurchaseNumber>("shop/GetPurchaseNumber", GetPurchaseNumber);
            Played<PkResSyncCharge>("player/SyncCharge", SyncCharge);
            Played<PkReqGacha, PkResGacha>("shop/Gacha", Gacha);
            Played<PkResSuccessiveGacha>("shop/SuccessiveGacha", SuccessiveGacha);
            Played<PkResSpecialDungeon>("dungeon/GetSpecialDungeon", GetSpecialDungeon);
            Played<PkReqEnchantEquipment, PkResEnchantEquipment>("item/EnchantEquipment", EnchantEquipment);
            Played<PkReqEnchantEquipmentMulti, PkResEnchantEquipmentMulti>("item/EnchantEquipmentMulti", EnchantEquipmentMulti);
            Played<PkReqModificationEquipment, PkResModificationEquipment>("item/ModifyEquipment", ModifyEquipment);
            Played<PkReqDisassembleEquipment, PkResDisassembleEquipment>("item/DisassembleEquipment", DisassembleEquipment);
            Played<PkReqCharacterCollection, PkResCharacterCollection>("character/GetCharacterCollection", GetCharacterCollection);
            Played<PkResArenaEnemyList>("arena/GetArenaEnemyList", GetArenaEnemyList);
            Played<PkReqRefreshArenaEnemyList, PkResRefreshArenaEnemyList>("arena/RefreshArenaEnemyList", RefreshArenaEnemyList);
            Played<PkReqArenaEnemyDeckInfo, PkResArenaEnemyDeckInfo>("arena/GetArenaEnemyDeckInfo", GetArenaEnemyDeckInfo);
            Played<PkReqStartArenaMatch, PkResStartArenaMatch>("arena/StartArenaMatch", StartArenaMatch);
            Played<PkReqEndArenaMatch, PkResEndArenaMatch>("arena/EndArenaMatch", EndArenaMatch);
            Played<PkResArenaRankerList>("arena/GetArenaRankerList", GetArenaRankerList);
            Played<PkResArenaRanking>("arena/GetArenaRanking", GetArenaRanking);
            Played<PkResArenaDefenceList>("arena/GetArenaDefenceList", GetArenaDefenceList);
            Played<PkResArenaFriendList>("arena/GetArenaFriendList", GetArenaFriendList);
            Played<PkResArenaTournament>("arena/GetArenaTournament", GetArenaTournament);
            Played<PkResJoinArenaTournament>("arena/JoinArenaTournament", JoinArenaTournament);
            Played<PkResArenaWinReward>("arena/RecvArenaWinReward", RecvArenaWinReward);
            Played<PkReqArenaReplayData, PkResArenaReplayData>("arena/GetArenaReplayData", GetArenaReplayData);
            Played<PkReqMailList, PkResMailList>("mail/GetMailList", GetMailList);
            Played<PkReqRecvMailGift, PkResRecvMailGift>("mail/RecvMailGift", RecvMailGift);
            Played<PkReqRecvAllSocialPointMail, PkResRecvAllSocialPointMail>("mail/RecvAllSocialPointMail", RecvAllSocialPointMail);
            Played<PkResTrialDungeonInfo>("dungeon/GetTrialDungeonInfo", GetTrialDungeonInfo);
            Played<PkReqTrialDungeonFloorRankerList, PkResTrialDungeonFloorRankerList>("dungeon/GetTrialDungeonFloorRankerList", GetTrialDungeonFloorRankerList);
            Played<PkReqTrialDungeonRankerList, PkResTrialDungeonRankerList>("dungeon/GetTrialDungeonRankerList", GetTrialDungeonRankerList);
            Played<PkResTrialDungeonAllClearRankerList>("dungeon/GetTrialDungeonAllClearRankerList", GetTrialDungeonAllClearRankerList);
            Played<PkResPlayerRefreshInfo>("player/GetPlayerRefreshInfo", GetPlayerRefreshInfo);
            Plain<PkResFriendRepresentativeCharacterList>("friend/GetFriendRepresentativeCharacterList");
            Played<PkReqCharacterBoardRecommend, PkResCharacterBoardRecommend>("board/RecommendCharacterBoard", RecommendCharacterBoard);
            Played<PkReqCharacterBoardWrite, PkResCharacterBoardWrite>("board/WriteCharacterBoard", WriteCharacterBoard);
            Played<PkReqCharacterBoardList, PkResCharacterBoardList>("board/GetCharacterBoardList", GetCharacterBoardList);
            Played<PkReqCharacterBoardCharacterInfo, PkResCharacterBoardCharacterInfo>("board/GetCharacterBoardCharacterInfo", GetCharacterBoardCharacterInfo);
            Played<PkReqChangeNickname, PkResChangeNickname>("player/ChangeNickname", ChangeNickname);
            Played<PkReqUpgradeBuilding, PkResUpgradeBuilding>("building/UpgradeBuilding", UpgradeBuilding);
            Played<PkReqUpgradeBuildingTechnique, PkResUpgradeBuildingTechnique>("building/UpgradeBuildingTechnique", UpgradeBuildingTechnique);
            Played<PkReqLearnBuildingTechnique, PkResLearnBuildingTechnique>("building/LearnBuildingTechnique", LearnBuildingTechnique);
            Played<PkResInitializeSp>("building/InitializeSp", InitializeSp);
            Played<PkResRecvFreeChargeCash>("building/RecvFreeChargeCash", RecvFreeChargeCash);
            Played<PkResRecvFreeChargeGold>("building/RecvFreeChargeGold", RecvFreeChargeGold);
            Played<PkReqRefineAwakenMaterial, PkResRefineAwakenMaterial>("item/RefineAwakenMaterial", RefineAwakenMaterial);
            Played<PkResCartShop>("shop/GetCartShop", GetCartShop);
            Played<PkResRefreshCartShop>("shop/RefreshCartShop", RefreshCartShop);
            Played<PkResOpenCartShopSlot>("shop/OpenCartShopSlot", OpenCartShopSlot);
            Played<PkReqBuyCartShop, PkResBuyCartShop>("shop/BuyCartShop", BuyCartShop);
            Played<PkReqCheckGuildName, PkResCheckGuildName>("guild/CheckGuildName", CheckGuildName);
            Played<PkReqCreateGuild, PkResCreateGuild>("guild/CreateGuild", CreateGuild);
            Played<PkResDeleteGuild>("guild/DeleteGuild", DeleteGuild);
            Played<PkResRecommendGuildList>("guild/GetRecommendGuildList", GetRecommendGuildList);
            Played<PkReqGuildInfo, PkResGuildInfo>("guild/GetGuildInfo", GetGuildInfo);
            Played<PkReqJoinGuild, PkResJoinGuild>("guild/JoinGuild", JoinGuild);
            Played<PkReqCancelJoinGuild, PkResCancelJoinGuild>("guild/CancelJoinGuild", CancelJoinGuild);
            Played<PkResLeaveGuild>("guild/LeaveGuild", LeaveGuild);
            Played<PkReqAcceptJoinGuild, PkResAcceptJoinGuild>("guild/AcceptJoinGuild", AcceptJoinGuild);
            Played<PkReqRejectJoinGuild, PkResRejectJoinGuild>("guild/RejectJoinGuild", RejectJoinGuild);
            Played<PkReqChangeGuildMemberClass, PkResChangeGuildMemberClass>("guild/ChangeGuildMemberClass", ChangeGuildMemberClass);
            Played<PkReqBanishGuildMember, PkResBanishGuildMember>("guild/BanishGuildMember", BanishGuildMember);
            Played<PkReqUpdateGuild, PkResUpdateGuild>("guild/UpdateGuild", UpdateGuild);
            Played<PkResJoinRequestGuildList>("guild/GetJoinRequestGuildList", GetJoinRequestGuildList);
            Played<PkReqGuildSkillLevelUp, PkResGuildSkillLevelUp>("guild/LevelUpGuildSkill", LevelUpGuildSkill);
            Played<PkResGuildAttendance>("guild/AttendanceGuild", AttendanceGuild);
            Played<PkResGuildAttendanceReward>("guild/RecvGuildAttendanceReward", RecvGuildAttendanceReward);
            Played<PkResTopGuildList>("guild/GetTopGuildList", GetTopGuildList);
            Played<PkReqSellCharacter, PkResSellCharacter>("character/SellCharacter", SellCharacter);
            Played<PkReqSellEquipment, PkResSellEquipment>("item/SellEquipment", SellEquipment);
            Played<PkReqEndscenario, PkResEndScenario>("player/EndScenario", EndScenario);
            Played<PkReqUnlockCharacterStorageSlot, PkResUnlockCharacterStorageSlot>("player/UnlockCharacterStorageSlot", UnlockCharacterStorageSlot);
            Played<PkReqUpdateCharacterStorage, PkResUpdateCharacterStorage>("character/UpdateCharacterStorage", UpdateCharacterStorage);
            Played<PkReqEvolutionSummonedCreature, PkResEvolutionSummonedCreature>("character/EvolveSummonedCreature", EvolveSummonedCreature);
            Played<PkResEventList>("player/GetEventList", GetEventList);
            Played<PkReqUpdateTrainingCharacter, PkResUpdateTrainingCharacter>("character/UpdateTrainingCharacter", UpdateTrainingCharacter);
            Played<PkReqRecvTrainingExp, PkResRecvTrainingExp>("character/RecvTrainingExp", RecvTrainingExp);
            Plain<PkResDungeonRevive>("dungeon/Revive");
            Played<PkReqRecvBillingItem, PkResRecvBillingItem>("shop/RecvBillingItem", RecvBillingItem);
            Played<PkResWishSpringInfo>("shop/GetWishSpringInfo", GetWishSpringInfo);
            Played<PkReqUseWishSpring, PkResUseWishSpring>("shop/UseWishSpring", UseWishSpring);
            Played<PkReqEndContentTutorial, PkResEndContentTutorial>("player/EndContentTutorial", EndContentTutorial);
            Played<PkReqUseHeroPiece, PkResUseHeroPiece>("item/UseHeroPiece", UseHeroPiece);
            Plain<PkResPurchasableShopProduct>("shop/CheckPurchasableShopProduct");
            Played<PkResInviteFriend>("friend/InviteFriend", InviteFriend);
            Played<PkReqUpdateReviewState, PkResUpdateReviewState>("player/UpdateReviewState", UpdateReviewState);
            Plain<PkResEquipmentInfo>("item/GetEquipmentInfo");
            Plain<PkResBillingList>("shop/GetBillingList");
            Played<PkReqTopDungeonUseCharacterInfo, PkResTopDungeonUseCharacterInfo>("dungeon/GetTopDungeonUseCharacterInfo", GetTopDungeonUseCharacterInfo);
            Played<PkResAttendanceReward>("player/GetAttendanceReward", GetAttendanceReward);
            Played<PkResSpecialGachaData>("shop/GetSpecialGachaData", GetSpecialGachaData);
            Played<PkResGuildDungeonInfo>("guild/GetGuildDungeonInfo", GetGuildDungeonInfo);
            Plain<PkResGuildRepresentativeCharacterList>("guild/GetGuildRepresentativeCharacterList");
            Played<PkResGuildDungeonMemberInfoList>("guild/GetGuildDungeonMemberInfoList", GetGuildDungeonMemberInfoList);
            Played<PkReqStartGuildDungeon, PkResStartGuildDungeon>("guild/StartGuildDungeon", StartGuildDungeon);
            Played<PkReqEndGuildDungeon, PkResEndGuildDungeon>("guild/EndGuildDungeon", EndGuildDungeon);
            Played<PkResGuildDungeonRankingList>("guild/GetGuildDungeonRankingList", GetGuildDungeonRankingList);
            Played<PkResGuildDungeonIndividualRankingList>("guild/GetGuildDungeonIndividualRankingList", GetGuildDungeonIndividualRankingList);
            Played<PkReqSeasonEventRandomBox, PkResSeasonEventRandomBox>("shop/UseSeasonEventRandomBox", UseSeasonEventRandomBox);
            Played<PkResPopularCharacterList>("character/GetPopularCharacterList", GetPopularCharacterList);
            Played<PkResRouletteEventInfo>("shop/GetRouletteEventInfo", GetRouletteEventInfo);
            Played<PkReqUseRoulette, PkResUseRoulette>("shop/UseRoulette", UseRoulette);
            Played<PkReqStartPelrilioBilling, PkResStartPelrilioBilling>("shop/StartPelrilioBilling", StartPelrilioBilling);
        }

        #region Route table helpers
        // No header (before login): Open. With header: Add. With header and a registered player: Played. Not modelled: Plain.
        static void Open<TRes>(string name, Func<Call, TRes> handle) { Put(name, null, false, (c, r) => handle(c)); }
        static void Open<TReq, TRes>(string name, Func<Call, TReq, TRes> handle) { Put(name, typeof(TReq), false, (c, r) => handle(c, (TReq)r)); }
        static void Add<TRes>(string name, Func<Call, TRes> handle) { Put(name, null, true, (c, r) => handle(c)); }
        static void Add<TReq, TRes>(string name, Func<Call, TReq, TRes> handle) { Put(name, typeof(TReq), true, (c, r) => handle(c, (TReq)r)); }
        static void Played<TRes>(string name, Func<Call, TRes> handle) where TRes : new() { Put(name, null, true, (c, r) => c.Player == null ? Fail<TRes>(PacketResultCode.NoData) : handle(Charged(c))); }
        static void Played<TReq, TRes>(string name, Func<Call, TReq, TRes> handle) where TRes : new() { Put(name, typeof(TReq), true, (c, r) => c.Player == null ? Fail<TRes>(PacketResultCode.NoData) : handle(Charged(c), (TReq)r)); }
        static void Plain<TRes>(string name) where TRes : new() { Put(name, null, true, (c, r) => new TRes()); }

        static void Put(string name, Type requestType, bool isHeader, Func<Call, object, object> handle)
        {
            s_routes.Add(name, new Route { Name = name, RequestType = requestType, IsHeader = isHeader, Handle = handle });
        }

        /// <summary>The call, its player's arena tickets charged to now, so that the player info an answer carries holds them as they are.</summary>
        static Call Charged(Call c)
        {
            ChargeArenaTicket(c.Player);
            return c;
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

        /// <summary>A platform sign-in (the key the platform gave the id) makes its account on the first login; any other
        /// unknown id, or a wrong key, answers NoData; a deleted account answers WithdrawalAccount.</summary>
        static PkResLogin Login(Call c, PkReqLogin req)
        {
            var account = c.State.FindById(req.Id);
            if (account == null && !string.IsNullOrEmpty(req.Id) && req.AccountKey == Egls.EglsActivity.AccountUid(req.Id))
                account = c.State.CreateAccount(req.Id, req.AccountKey);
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
            ChargeAp(p);
            ChargeArenaTicket(p);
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
                AttendanceDay = p.AttendanceDay,
                IsRecvAttendanceReward = p.AttendanceDate != DateTime.UtcNow.Date,
                ActivationDay = ActivationDay(),
                ActivationWeekIndex = ActivationWeek(),
                NoticeSeq = c.State.NoticeSeq,
            };
            res.CharacterList.AddRange(p.Characters.Values);
            res.DeckList.AddRange(p.Decks.Values);
            res.ItemList.AddRange(p.Items);
            res.EquipItemList.AddRange(p.Equipments.Values);
            res.StorageCharacterList.AddRange(p.StorageCharacters);
            res.EndContentTutorialIdList.AddRange(p.EndContentTutorials);
            res.SummonedCreatureInfoList.AddRange(p.SummonedCreatures.Values);
            res.TrainingSlotInfoList.AddRange(p.TrainingSlots.Select(uid => TrainingSlot(p, uid)));
            res.QuestList.AddRange(Missions(p));
            AddEventMissions(c, res);
            res.EventDungeonList.AddRange(EventDungeons(c));
            AddSocialInfo(c, res);
            VillageInfo(p, res);
            WorldInfo(p, res);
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
            if (string.IsNullOrEmpty(req.Nickname))
                return new PkResChangeNickname { Result = PacketResultCode.AlreadyAction, Nickname = c.Player.Nickname, Cash = c.Player.Info.Cash };
            // A name another player holds is refused as the client's duplicate-name answer.
            if (c.State.IsNicknameTaken(req.Nickname))
                return new PkResChangeNickname { Result = PacketResultCode.RESULT_FAIL_CHARACTER_INFO_SQL_UPDATE, Nickname = c.Player.Nickname, Cash = c.Player.Info.Cash };
            // The change is the shop's nickname change item, paid at its price.
            if (!Pay(c.Player.Info, 0, ServerTables.FindShop((int)ShopDataID.StoreChangeNickname).PaymentTypeCash))
                return new PkResChangeNickname { Result = PacketResultCode.NotEnoughCash, Nickname = c.Player.Nickname, Cash = c.Player.Info.Cash };
            c.Player.Nickname = req.Nickname;
            return new PkResChangeNickname { Nickname = req.Nickname, Cash = c.Player.Info.Cash };
        }

        /// <summary>The box grows to the slot table's next size for the current row's price, in cash (MoneyType 3) or gold.</summary>
        static PkResUnlockCharacterSlot UnlockCharacterSlot(Call c, PkReqUnlockCharacterSlot req)
        {
            var info = c.Player.Info;
            int gold, cash, next;
            var code = !GameTables.NextCharacterSlot(c.Player.CharacterSlotNum, out gold, out cash, out next) ? PacketResultCode.AlreadyAction
                : Pay(info, req.MoneyType == 3 ? 0 : gold, req.MoneyType == 3 ? cash : 0) ? PacketResultCode.Success
                : req.MoneyType == 3 ? PacketResultCode.NotEnoughCash : PacketResultCode.NotEnoughGold;
            if (code == PacketResultCode.Success) c.Player.CharacterSlotNum = next;
            return new PkResUnlockCharacterSlot { Result = code, Gold = info.Gold, Cash = info.Cash, SlotNum = c.Player.CharacterSlotNum };
        }

        static PkResUnlockCharacterStorageSlot UnlockCharacterStorageSlot(Call c, PkReqUnlockCharacterStorageSlot req)
        {
            var info = c.Player.Info;
            int gold, cash, next;
            var code = !GameTables.NextStorageSlot(c.Player.CharacterStorageSlotNum, out gold, out cash, out next) ? PacketResultCode.AlreadyAction
                : Pay(info, req.MoneyType == 3 ? 0 : gold, req.MoneyType == 3 ? cash : 0) ? PacketResultCode.Success
                : req.MoneyType == 3 ? PacketResultCode.NotEnoughCash : PacketResultCode.NotEnoughGold;
            if (code == PacketResultCode.Success) c.Player.CharacterStorageSlotNum = next;
            return new PkResUnlockCharacterStorageSlot { Result = code, Gold = info.Gold, Cash = info.Cash, SlotNum = c.Player.CharacterStorageSlotNum };
        }

        static PkResSyncCharge SyncCharge(Call c)
        {
            var remain = ChargeAp(c.Player);
            return new PkResSyncCharge { ServerTime = DateTime.UtcNow, Ap = c.Player.Info.Ap, ApRemainTime = remain, ArenaTicket = c.Player.Info.ArenaTicket, ArenaTicketRemainTime = c.Player.Info.ArenaTicketFreeChargeRemainTime };
        }

        static TimeSpan ChargeAp(Player p)
        {
            return p.Info.ApFreeChargeRemainTime = Charge(ref p.Info.Ap, ServerTables.MaxFreeAp(p.Info.Lv), ref p.ApChargeAt, FloatConstantID.ActionPointChargeTime);
        }

        /// <summary>Arena tickets charge as action points do, up to the client's cap.</summary>
        static TimeSpan ChargeArenaTicket(Player p)
        {
            return p.Info.ArenaTicketFreeChargeRemainTime = Charge(ref p.Info.ArenaTicket, GameConstant.MaxFreeArenaTicket, ref p.ArenaTicketChargeAt, FloatConstantID.ArenaTicketChargeTime);
        }

        /// <summary>
        /// Below the free cap one point comes each charge interval (the constant is in minutes); points bought over the
        /// cap stay. The time to the next point, zero when full.
        /// </summary>
        static TimeSpan Charge(ref int point, int cap, ref DateTime chargeAt, FloatConstantID chargeTime)
        {
            var now = DateTime.UtcNow;
            var interval = TimeSpan.FromSeconds(Math.Max(1f, ServerTables.Constant(chargeTime) * 60f));
            if (point < cap && chargeAt == DateTime.MinValue) chargeAt = now + interval;
            while (point < cap && chargeAt <= now)
            {
                point++;
                chargeAt += interval;
            }
            if (point >= cap) chargeAt = DateTime.MinValue;
            return chargeAt == DateTime.MinValue ? TimeSpan.Zero : chargeAt - now;
        }

        static PkResPlayerRefreshInfo GetPlayerRefreshInfo(Call c)
        {
            var res = new PkResPlayerRefreshInfo { ServerTime = DateTime.UtcNow, NoticeSeq = c.State.NoticeSeq };
            res.EventDungeonList.AddRange(EventDungeons(c));
            res.SecretDungeonNum = c.Player.World.SecretDungeons.Count(s => s.EndTime > res.ServerTime);
            return res;
        }

        /// <summary>The player goes on to the next scenario of ScenarioID that the scenario table holds; a skip of the basic tutorial goes past all of it.</summary>
        static PkResEndScenario EndScenario(Call c, PkReqEndscenario req)
        {
            int from = req.IsTutorialSkip && c.Player.ScenarioId <= (int)ScenarioID.TutorialScenario09 ? (int)ScenarioID.TutorialScenario09 : c.Player.ScenarioId;
            int[] later = ServerTables.Get<ScenarioDatas>().ArrayDatas.Select(d => (int)d.ID).Where(id => id > from).ToArray();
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

        #region quest
        /// <summary>The day the daily missions belong to: 1 (Sunday) to 7.</summary>
        static int ActivationDay() { return (int)DateTime.UtcNow.DayOfWeek + 1; }

        /// <summary>The week of the month the weekly missions belong to: 1 to 5.</summary>
        static int ActivationWeek() { return (DateTime.UtcNow.Day - 1) / 7 + 1; }

        /// <summary>The player's quests, with every daily mission of the tables held (accepted at 0 until counted).</summary>
        static List<PkQuestInfo> Missions(Player p)
        {
            foreach (var rule in ServerTables.Rules.Where(r => r.Type != QuestType.Normal && r.Type != QuestType.Event && (r.ActivationWeek == 0 || r.ActivationWeek == ActivationWeek())))
                if (FindQuest(p, rule.Type, rule.Id) == null)
                    p.Quests.Add(NewQuest(rule, ClientQuestState.Accept));
            return p.Quests;
        }

        static PkQuestInfo FindQuest(Player p, QuestType type, int id)
        {
            return p.Quests.FirstOrDefault(q => q.QuestType == type && q.QuestId == id);
        }

        static PkQuestInfo NewQuest(QuestRule rule, ClientQuestState state)
        {
            var quest = new PkQuestInfo { QuestType = rule.Type, QuestId = rule.Id, State = state };
            quest.ConditionValList.AddRange(rule.Targets.Select(t => 0));
            return quest;
        }

        /// <summary>Counts an action for every accepted quest and mission that counts it; one that reaches all its targets is complete.</summary>
        static List<PkQuestInfo> Progress(Player p, MissionConditionID condition, int count)
        {
            var changed = new List<PkQuestInfo>();
            foreach (var quest in Missions(p).Where(q => q.State == ClientQuestState.Accept))
            {
                var rule = ServerTables.Find(quest.QuestType, quest.QuestId);
                if (rule == null || !rule.Conditions.Contains(condition)) continue;
                for (int i = 0; i < rule.Conditions.Length; i++)
                    if (rule.Conditions[i] == condition) quest.ConditionValList[i] = Math.Min(rule.Targets[i], quest.ConditionValList[i] + count);
                if (Enumerable.Range(0, rule.Targets.Length).All(i => quest.ConditionValList[i] >= rule.Targets[i])) quest.State = ClientQuestState.Complete;
                changed.Add(quest);
            }
            return changed;
        }

        /// <summary>A quest can be accepted when it is a root quest or the quest before it is closed.</summary>
        static PkResAcceptQuest AcceptQuest(Call c, PkReqAcceptQuest req)
        {
            var res = new PkResAcceptQuest { QuestType = req.QuestType, QuestId = req.QuestId };
            var rule = ServerTables.Find(req.QuestType, req.QuestId);
            var quest = FindQuest(c.Player, req.QuestType, req.QuestId);
            if (rule == null || req.QuestType != QuestType.Normal) res.Result = PacketResultCode.NoData;
            else if (quest != null && quest.State != ClientQuestState.Open) res.Result = PacketResultCode.AlreadyAction;
            else if (rule.RequireQuest != 0 && (FindQuest(c.Player, QuestType.Normal, rule.RequireQuest) == null || FindQuest(c.Player, QuestType.Normal, rule.RequireQuest).State != ClientQuestState.Close))
                res.Result = PacketResultCode.NoData;
            else
            {
                c.Player.Quests.Remove(quest);
                c.Player.Quests.Add(NewQuest(rule, ClientQuestState.Accept));
            }
            return res;
        }

        /// <summary>Only a complete quest or mission pays: its rewards are added, it closes, and the quests after it open.</summary>
        static PkResCompleteQuest CompleteQuest(Call c, PkReqCompleteQuest req)
        {
            var p = c.Player;
            var res = new PkResCompleteQuest { QuestType = req.QuestType, QuestId = req.QuestId };
            var quest = FindQuest(p, req.QuestType, req.QuestId);
            var rule = ServerTables.Find(req.QuestType, req.QuestId);
            if (quest == null || rule == null) { res.Result = PacketResultCode.NoData; return res; }
            if (quest.State != ClientQuestState.Complete) { res.Result = PacketResultCode.AlreadyAction; return res; }
            int ticket = Array.IndexOf(rule.RewardTypes, ItemType.SecretDungeonOpenTicket);
            if (ticket >= 0 && (res.Result = CanOpenSecretDungeon(p, rule.RewardIds[ticket])) != PacketResultCode.Success) return res;
            quest.State = ClientQuestState.Close;
            res.RewardResultInfo = new PkRewardResultInfo { UpdatePlayerInfo = p.Info };
            for (int i = 0; i < rule.RewardTypes.Length; i++)
            {
                if (rule.RewardTypes[i] == ItemType.Gold) p.Info.Gold += rule.RewardNums[i];
                else if (rule.RewardTypes[i] == ItemType.Cash) p.Info.Cash += rule.RewardNums[i];
                else if (rule.RewardTypes[i] == ItemType.ActionPoint) p.Info.Ap += rule.RewardNums[i];
                else if (rule.RewardTypes[i] == ItemType.SecretDungeonOpenTicket) res.RewardResultInfo.SecretDungeonId = OpenSecretDungeon(p, rule.RewardIds[i]);
                else if (rule.RewardTypes[i] != ItemType.None && rule.RewardNums[i] > 0)
                    res.RewardResultInfo.UpdateItemInfoList.Add(AddItem(p, rule.RewardTypes[i], rule.RewardIds[i], rule.RewardNums[i]));
            }
            if (req.QuestType == QuestType.Normal)
                foreach (var next in ServerTables.Rules.Where(r => r.Type == QuestType.Normal && r.RequireQuest == quest.QuestId))
                {
                    p.Quests.RemoveAll(q => q.QuestType == QuestType.Normal && q.QuestId == next.Id);
                    p.Quests.Add(NewQuest(next, ClientQuestState.Open));
                    res.OpenQuestList.Add(next.Id);
                }
            return res;
        }

        /// <summary>Adds to (or takes from) the player's stack of an item; the stack as it now is.</summary>
        static PkItemInfo AddItem(Player p, ItemType type, int id, int amount)
        {
            var item = p.Items.FirstOrDefault(i => i.ItemType == (int)type && i.ItemId == id);
            if (item == null) p.Items.Add(item = new PkItemInfo { ItemType = (int)type, ItemId = id });
            item.Amount += amount;
            return item;
        }

        /// <summary>An accepted quest goes back to open, its count lost.</summary>
        static PkResGiveUpQuest GiveUpQuest(Call c, PkReqGiveUpQuest req)
        {
            var quest = FindQuest(c.Player, req.QuestType, req.QuestId);
            if (quest == null || req.QuestType != QuestType.Normal || quest.State != ClientQuestState.Accept)
                return new PkResGiveUpQuest { Result = PacketResultCode.NoData, QuestType = req.QuestType, QuestId = req.QuestId };
            c.Player.Quests.Remove(quest);
            return new PkResGiveUpQuest { QuestType = req.QuestType, QuestId = req.QuestId };
        }

        static PkResRefreshQuest RefreshQuest(Call c)
        {
            var res = new PkResRefreshQuest { ActivationDay = ActivationDay(), ActivationWeekIndex = ActivationWeek() };
            res.EventMissionList.AddRange(EventMissions(c));
            return res;
        }

        static PkResRefreshMissionDetail RefreshMissionDetail(Call c)
        {
            var res = new PkResRefreshMissionDetail();
            res.QuestInfoList.AddRange(Missions(c.Player).Where(q => q.QuestType != QuestType.Normal));
            return res;
        }
        #endregion

        #region shop and events
        /// <summary>Pays the entry's price (cash, honor or friendship points) within its buy limit and gives its product; real-money entries go through billing.</summary>
        static PkResShopBuy ShopBuy(Call c, PkReqShopBuy req)
        {
            var p = c.Player;
            var data = ServerTables.FindShop(req.ShopDataId);
            var res = new PkResShopBuy { ShopDataId = req.ShopDataId };
            int bought;
            p.Purchases.TryGetValue(req.ShopDataId, out bought);
            res.PurchaseNumber = bought;
            if (data == null || data.PaymentTypeRealMoney > 0) { res.Result = PacketResultCode.NoData; return res; }
            if (data.PossibleBuyCount > 0 && bought >= data.PossibleBuyCount) { res.Result = PacketResultCode.AlreadyAction; return res; }
            var info = p.Info;
            if (info.Cash < data.PaymentTypeCash) { res.Result = PacketResultCode.NotEnoughCash; return res; }
            if (info.HonorPoint < data.PaymentTypeHonor) { res.Result = PacketResultCode.NotEnoughHonerPoint; return res; }
            if (info.FriendshipPoint < data.PaymentTypeFriendshipPoint) { res.Result = PacketResultCode.NotEnoughSocialPoint; return res; }
            if (info.GuildShopPoint < data.PaymentTypeGuildShopPoint) { res.Result = PacketResultCode.NotEnoughGuildShopPoint; return res; }
            info.Cash -= data.PaymentTypeCash;
            info.HonorPoint -= data.PaymentTypeHonor;
            info.FriendshipPoint -= data.PaymentTypeFriendshipPoint;
            info.GuildShopPoint -= data.PaymentTypeGuildShopPoint;
            res.RewardResultInfo = new PkRewardResultInfo { UpdatePlayerInfo = info };
            Give(p, data.Product, res.RewardResultInfo.UpdateItemInfoList);
            p.Purchases[req.ShopDataId] = res.PurchaseNumber = bought + 1;
            return res;
        }

        /// <summary>Points go to the player; moon stones to its stacks, each stack as it now is added to the changed items.</summary>
        static void Give(Player p, ShopProductID product, List<PkItemInfo> changed)
        {
            foreach (var item in ServerTables.ProductItems(product))
            {
                if (item.Type == ItemType.Gold) p.Info.Gold += item.Num;
                else if (item.Type == ItemType.Cash) p.Info.Cash += item.Num;
                else if (item.Type == ItemType.ActionPoint) p.Info.Ap += item.Num;
                else if (item.Type == ItemType.ArenaTicket) p.Info.ArenaTicket += item.Num;
                else if (item.Type == ItemType.MoonStone) changed.Add(AddItem(p, item.Type, item.Id, item.Num));
            }
        }

        static PkResPurchaseNumber GetPurchaseNumber(Call c)
        {
            var res = new PkResPurchaseNumber();
            foreach (var kv in c.Player.Purchases)
            {
                res.ShopDataIdList.Add(kv.Key);
                res.PurchaseNumberList.Add(kv.Value);
            }
            return res;
        }

        /// <summary>Opens an order for a real-money entry; the store's payment decides whether it is ever claimed.</summary>
        static PkResStartPelrilioBilling StartPelrilioBilling(Call c, PkReqStartPelrilioBilling req)
        {
            var data = ServerTables.FindShop(req.ShopDataId);
            if (data == null || data.PaymentTypeRealMoney <= 0) return new PkResStartPelrilioBilling { Result = PacketResultCode.NoData, ShopDataId = req.ShopDataId };
            string orderId = Guid.NewGuid().ToString("N");
            c.Player.BillingOrders[orderId] = req.ShopDataId;
            return new PkResStartPelrilioBilling { ShopDataId = req.ShopDataId, OrderId = orderId };
        }

        /// <summary>
        /// Gives an order's product only once the store has confirmed its payment, and only once: the order is then closed.
        /// An unpaid, unknown or already given order is refused.
        /// </summary>
        static PkResRecvBillingItem RecvBillingItem(Call c, PkReqRecvBillingItem req)
        {
            var p = c.Player;
            int shopDataId;
            p.BillingOrders.TryGetValue(req.OrderId ?? "", out shopDataId);
            var res = new PkResRecvBillingItem { Result = PacketResultCode.NoData, ShopDataId = shopDataId };
            if (shopDataId == 0 || !Egls.EglsPayment.IsPaid(req.OrderId)) return res;
            p.BillingOrders.Remove(req.OrderId);
            int bought;
            p.Purchases.TryGetValue(shopDataId, out bought);
            res.Result = PacketResultCode.Success;
            res.RewardResultInfo = new PkRewardResultInfo { UpdatePlayerInfo = p.Info };
            Give(p, ServerTables.FindShop(shopDataId).Product, res.RewardResultInfo.UpdateItemInfoList);
            p.Purchases[shopDataId] = res.PurchaseNumber = bought + 1;
            return res;
        }

        /// <summary>One reward a day: the attendance count goes up by one on the first claim of the (UTC) day, and the day's reward is mailed.</summary>
        static PkResAttendanceReward GetAttendanceReward(Call c)
        {
            var p = c.Player;
            var res = new PkResAttendanceReward();
            if (p.AttendanceDate != DateTime.UtcNow.Date)
            {
                p.AttendanceDate = DateTime.UtcNow.Date;
                p.AttendanceDay++;
                res.IsRecvAttendanceReward = true;
                SendAttendanceReward(c, p.AttendanceDay);
            }
            res.AttendanceDay = p.AttendanceDay;
            return res;
        }

        /// <summary>A box takes its price in the season's goods (box n, goods n) and gives gold.</summary>
        static PkResSeasonEventRandomBox UseSeasonEventRandomBox(Call c, PkReqSeasonEventRandomBox req)
        {
            var p = c.Player;
            int cost = ServerTables.BoxCost(req.Id);
            if (cost <= 0) return new PkResSeasonEventRandomBox { Result = PacketResultCode.NoData };
            var goods = p.Items.FirstOrDefault(i => i.ItemType == (int)ItemType.SeasonEventGoods && i.ItemId == req.Id);
            if (goods == null || goods.Amount < cost) return new PkResSeasonEventRandomBox { Result = PacketResultCode.NOT_ENOUGH_ITEM };
            var reward = new PkItemInfo { ItemType = (int)ItemType.Gold, ItemId = 0, Amount = 100 * new Random().Next(1, 11) };
            p.Info.Gold += reward.Amount;
            c.Notify = new PkNotifyInfo { MoneyInfo = new PkMoneyInfo { Gold = p.Info.Gold, Cash = p.Info.Cash } };
            return new PkResSeasonEventRandomBox { UpdateItemInfo = AddItem(p, ItemType.SeasonEventGoods, req.Id, -cost), RewardInfo = reward };
        }

        const int RouletteDailyMaxTicket = 5;

        /// <summary>The running roulette event's days, with the player's free spin and tickets; none without the event.</summary>
        static PkResRouletteEventInfo GetRouletteEventInfo(Call c)
        {
            var p = c.Player;
            var roulette = RunningEvent(c, ServerEventType.RouletteEvent);
            if (roulette == null) return new PkResRouletteEventInfo { Result = PacketResultCode.NoData };
            return new PkResRouletteEventInfo
            {
                StartTime = roulette.Start, EndTime = roulette.End, DailyMaxTicket = RouletteDailyMaxTicket,
                IsFree = p.RouletteFreeDate != DateTime.UtcNow.Date, TotalTicket = p.RouletteTickets,
            };
        }

        /// <summary>While the roulette runs, a spin takes the day's free turn or one ticket; the wheel stops on a slot of the roulette's table and gives its prize.</summary>
        static PkResUseRoulette UseRoulette(Call c, PkReqUseRoulette req)
        {
            var p = c.Player;
            var today = DateTime.UtcNow.Date;
            if (RunningEvent(c, ServerEventType.RouletteEvent) == null) return new PkResUseRoulette { Result = PacketResultCode.NoData };
            if (req.IsFree && p.RouletteFreeDate != today) p.RouletteFreeDate = today;
            else if (!req.IsFree && p.RouletteTickets > 0) p.RouletteTickets--;
            else return new PkResUseRoulette { Result = PacketResultCode.NOT_ENOUGH_ITEM };
            var slots = ServerEvents.Read().Roulette;
            var slot = slots[new Random().Next(slots.Count)];
            Give(c, slot.ItemType, slot.ItemId, slot.Amount);
            c.Notify = new PkNotifyInfo { MoneyInfo = new PkMoneyInfo { Gold = p.Info.Gold, Cash = p.Info.Cash } };
            return new PkResUseRoulette { RouletteEventDataId = slot.Slot, RewardInfo = new PkItemInfo { ItemType = (int)slot.ItemType, ItemId = slot.ItemId, Amount = slot.Amount } };
        }
        #endregion

        #region dungeon
        /// <summary>The deck sent (or the first deck) goes into a dungeon of the tables that is open to the player, for
        /// its action points; the key names this entry until it is left.</summary>
        static PkResEnterDungeon EnterDungeon(Call c, PkReqEnterDungeon req)
        {
            var p = c.Player;
            var deck = req.DeckInfo ?? p.Decks.Values.FirstOrDefault();
            var uids = deck == null ? new List<long>() : DeckSlots(deck).Where(uid => uid != 0).ToList();
            var dungeon = DungeonOf(req.DungeonId);
            if (dungeon == null) return new PkResEnterDungeon { Result = PacketResultCode.PACKET_RESULT_INVALID_DUNGEON };
            if (uids.Count == 0 || uids.Any(uid => !p.Characters.ContainsKey(uid)) || IsLocked(p, dungeon)
                || !EnterSecretDungeon(p, dungeon, req))
                return new PkResEnterDungeon { Result = PacketResultCode.PACKET_RESULT_INVALID_DUNGEON_ENTRANCE };
            var apRemain = ChargeAp(p);
            int ap = NeedAp(c, dungeon);
            if (p.Info.Ap < ap) return new PkResEnterDungeon { Result = PacketResultCode.NotEnoughAbilityPoint };
            p.Info.Ap -= ap;
            apRemain = ChargeAp(p);
            p.DungeonKey = Guid.NewGuid().ToString("N");
            p.DungeonId = req.DungeonId;
            p.DungeonDeck = uids;
            p.World.EnterTime = DateTime.UtcNow;
            var res = new PkResEnterDungeon { DungeonKey = p.DungeonKey, DungeonId = req.DungeonId, Gold = p.Info.Gold, Ap = p.Info.Ap, ApRemainTime = apRemain };
            res.DeckCharacterInfoList.AddRange(uids.Select(uid => p.Characters[uid]));
            return res;
        }

        /// <summary>A clear adds the dungeon's gold and exp to the player and its character exp to the deck's characters, and
        /// keeps the best clear time; the money comes back as a notify too.</summary>
        static PkResLeaveDungeon LeaveDungeon(Call c, PkReqLeaveDungeon req)
        {
            var p = c.Player;
            if (p.DungeonKey == null || p.DungeonKey != req.DungeonKey || p.DungeonId != req.DungeonId)
                return new PkResLeaveDungeon { Result = PacketResultCode.PACKET_RESULT_INVALID_DUNGEON };
            p.DungeonKey = null;
            var res = new PkResLeaveDungeon();
            if (req.IsClear)
            {
                var dungeon = DungeonOf(req.DungeonId);
                res.RewardGold = dungeon.DropMoney;
                if (IsRunning(c, ServerEventType.GoldUp)) res.RewardGold *= 2;
                res.RewardPlayerExp = dungeon.ClearUserExp;
                res.RewardCharacterExp = dungeon.ClearCharacterExp;
                p.Info.Gold += res.RewardGold;
                AddPlayerExp(p, res.RewardPlayerExp);
                TimeSpan best;
                res.IsBestClearTime = KeepBestTime(p, req.DungeonId, out best);
                res.BestClearTime = best;
                if (WorldOf(req.DungeonId).WorldType == WorldType.Scenario && !IsBonus(req.DungeonId)) p.LastClearDungeon = Math.Max(p.LastClearDungeon, req.DungeonId);
                OnDungeonCleared(c, req.DungeonId);
                CountDungeonUse(c, req.DungeonId, p.DungeonDeck);
                foreach (var uid in p.DungeonDeck)
                {
                    PkCharacterInfo character;
                    if (!p.Characters.TryGetValue(uid, out character)) continue;
                    AddExp(character, res.RewardCharacterExp);
                    res.CharacterUpdateInfoList.Add(UpdateInfo(character));
                }
            }
            res.RewardResultInfo = new PkRewardResultInfo { UpdatePlayerInfo = p.Info };
            if (req.IsClear) GiveClearReward(c, DungeonOf(req.DungeonId), res);
            c.Notify = new PkNotifyInfo { MoneyInfo = new PkMoneyInfo { Gold = p.Info.Gold, Cash = p.Info.Cash } };
            if (req.IsClear) c.Notify.UpdateQuestList.AddRange(Progress(p, MissionConditionID.DungeonClear, 1));
            c.Notify.OpenBuildingIdList.AddRange(OpenBuildings(p));
            return res;
        }
        #endregion

        #region character
        /// <summary>Each material costs the table's learn cost and gives its learn exp; levels rise as the table needs, up to the rank's max level.</summary>
        static PkResCharacterLevelUp LevelUpCharacter(Call c, PkReqCharacterLevelUp req)
        {
            var p = c.Player;
            PkCharacterInfo character;
            p.Characters.TryGetValue(req.CharacterUid, out character);
            int gold = character == null ? 0 : Victims(p, req.VictimUidList).Sum(v => GameTables.LevelUpCost(character.Rank, v.Rank));
            var code = CheckVictims(p, req.CharacterUid, req.VictimUidList, gold);
            if (code != PacketResultCode.Success) return new PkResCharacterLevelUp { Result = code, Gold = p.Info.Gold };
            int exp = Victims(p, req.VictimUidList).Sum(v => GameTables.LearnExp(v.Lv, v.Rank));
            Consume(p, req.VictimUidList, gold);
            AddExp(character, exp);
            var res = new PkResCharacterLevelUp { CharacterUpdateInfo = UpdateInfo(character), Gold = p.Info.Gold };
            res.VictimUidList.AddRange(req.VictimUidList);
            return res;
        }

        /// <summary>Each material costs the table's strengthen cost and adds 1 (2 or 3 when of the target's rank 2 or higher), up to the rank.</summary>
        static PkResCharacterStrengthen StrengthenCharacter(Call c, PkReqCharacterStrengthen req)
        {
            var p = c.Player;
            PkCharacterInfo character;
            p.Characters.TryGetValue(req.CharacterUid, out character);
            int gold = character == null ? 0 : Victims(p, req.VictimUidList).Sum(v => GameTables.StrengthenCost(character.Rank, v.Rank));
            var code = CheckVictims(p, req.CharacterUid, req.VictimUidList, gold);
            if (code == PacketResultCode.Success && character.StrengthenLv >= character.Rank) code = PacketResultCode.AlreadyAction;
            if (code != PacketResultCode.Success) return new PkResCharacterStrengthen { Result = code, Gold = p.Info.Gold };
            int value = Victims(p, req.VictimUidList).Sum(v => v.Rank < character.Rank || character.Rank == 1 ? 1 : Math.Min(character.Rank, 3));
            Consume(p, req.VictimUidList, gold);
            character.StrengthenLv = Math.Min(character.StrengthenLv + value, character.Rank);
            var res = new PkResCharacterStrengthen { Gold = p.Info.Gold, CharacterUid = character.Uid, StrengthenLv = character.StrengthenLv };
            res.VictimUidList.AddRange(req.VictimUidList);
            return res;
        }

        /// <summary>A max-level, fully strengthened character and one material of its rank, for the table's evolution cost: the next rank from level 1.</summary>
        static PkResCharacterEvolution EvolutionCharacter(Call c, PkReqCharacterEvolution req)
        {
            var p = c.Player;
            var victims = new List<long> { req.VictimUid };
            PkCharacterInfo character;
            p.Characters.TryGetValue(req.CharacterUid, out character);
            int gold = character == null ? 0 : Victims(p, victims).Sum(v => GameTables.EvolutionCost(character.Rank, v.Rank));
            var code = CheckVictims(p, req.CharacterUid, victims, gold);
            if (code == PacketResultCode.Success && (character.Rank >= GameConstant.MaxCharacterRank || character.Lv < GameTables.MaxLevel(character.Rank)
                || character.StrengthenLv < character.Rank || p.Characters[req.VictimUid].Rank != character.Rank))
                code = PacketResultCode.AlreadyAction;
            if (code != PacketResultCode.Success) return new PkResCharacterEvolution { Result = code, Gold = p.Info.Gold };
            Consume(p, victims, gold);
            character.Rank++;
            character.Lv = 1;
            character.Exp = 0;
            character.StrengthenLv = 0;
            return new PkResCharacterEvolution { Gold = p.Info.Gold, CharacterUid = character.Uid, Rank = character.Rank, VictimUid = req.VictimUid };
        }

        /// <summary>The altar fuses its hero from one copy of each hero it takes (of the new hero's birth rank at its max level and
        /// strengthened to it, or of a higher rank) for its gold; the new hero comes at its birth rank.</summary>
        static PkResCharacterSynthesis SynthesisCharacter(Call c, PkReqCharacterSynthesis req)
        {
            var p = c.Player;
            var altar = GameTables.Altar(req.CharacterId);
            var data = GameTables.Character(req.CharacterId);
            var code = altar == null || data == null ? PacketResultCode.NoData : CheckVictims(p, 0, req.VictimUidList, altar.GoldCost);
            if (code == PacketResultCode.Success)
            {
                var needed = new[] { altar.RequireChrId01, altar.RequireChrId02, altar.RequireChrId03, altar.RequireChrId04 }.Where(id => id != ChrID.None).Select(id => (int)id).OrderBy(id => id);
                int rank = Math.Max(1, data.BirthRank);
                var victims = Victims(p, req.VictimUidList).ToList();
                if (victims.Count != req.VictimUidList.Count || !victims.Select(v => v.CharacterId).OrderBy(id => id).SequenceEqual(needed)
                    || victims.Any(v => v.Rank < rank || (v.Rank == rank && (v.Lv < GameTables.MaxLevel(rank) || v.StrengthenLv < rank))))
                    code = PacketResultCode.NoData;
            }
            if (code != PacketResultCode.Success) return new PkResCharacterSynthesis { Result = code, Gold = p.Info.Gold };
            Consume(p, req.VictimUidList, altar.GoldCost);
            var character = new PkCharacterInfo { CharacterId = req.CharacterId, Rank = Math.Max(1, data.BirthRank), Lv = 1, Uid = c.State.NextUid() };
            character.SkillLvList.AddRange(new[] { 1, 1 });
            p.Characters.Add(character.Uid, character);
            var res = new PkResCharacterSynthesis { Gold = p.Info.Gold, NewCharacterInfo = character };
            res.VictimUidList.AddRange(req.VictimUidList);
            return res;
        }

        /// <summary>A character with an awakened form takes it for its awakening's materials (the client takes them off its own count).</summary>
        static PkResCharacterAwakening AwakeCharacter(Call c, PkReqCharacterAwakening req)
        {
            var p = c.Player;
            PkCharacterInfo character;
            var res = new PkResCharacterAwakening { CharacterUid = req.CharacterUid, MailUid = req.MailUid };
            var data = p.Characters.TryGetValue(req.CharacterUid, out character) ? GameTables.Character(character.CharacterId) : null;
            var materials = data == null || data.AwakenChr == ChrID.None ? null : GameTables.AwakenMaterials(data.AwakenMaterial);
            if (materials == null || req.MailUid != 0)
            {
                res.Result = PacketResultCode.NoData;
                return res;
            }
            Func<AwakenMaterialID, PkItemInfo> stock = id => p.Items.FirstOrDefault(i => i.ItemType == (int)ItemType.AwakenMaterial && i.ItemId == (int)id);
            if (materials.Any(m => stock(m.Key) == null || stock(m.Key).Amount < m.Value))
            {
                res.Result = PacketResultCode.NOT_ENOUGH_ITEM;
                return res;
            }
            foreach (var m in materials) stock(m.Key).Amount -= m.Value;
            character.CharacterId = (int)data.AwakenChr;
            res.AwakenCharacterId = character.CharacterId;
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
            // The item worn in the same slot gives way and is gone, as the client drops it.
            var old = character.EquipItemList.FirstOrDefault(e => GameTables.EquipSlot(e.EquipItemId) == GameTables.EquipSlot(item.EquipItemId));
            if (old != null)
            {
                character.EquipItemList.Remove(old);
                p.Equipments.Remove(old.Uid);
            }
            item.IsEquipped = true;
            character.EquipItemList.Add(item);
            return new PkResEquipItem { CharacterUid = character.Uid, ItemUid = item.Uid, OldItemUid = old == null ? 0 : old.Uid };
        }

        static PkResUnequipItem UnequipItem(Call c, PkReqUnequipItem req)
        {
            var p = c.Player;
            PkCharacterInfo character;
            if (!p.Characters.TryGetValue(req.CharacterUid, out character) || !character.EquipItemList.Any(e => e.Uid == req.ItemUid))
                return new PkResUnequipItem { Result = PacketResultCode.NoData, Gold = p.Info.Gold };
            // The gold of the item's rank's strip cost, as the dialog asks (none while the discount event runs).
            if (!Pay(p.Info, IsRunning(c, ServerEventType.DiscountUnequipCost) ? 0 : GameTables.StripCost(p.Equipments[req.ItemUid].Rank), 0))
                return new PkResUnequipItem { Result = PacketResultCode.NotEnoughGold, Gold = p.Info.Gold };
            character.EquipItemList.RemoveAll(e => e.Uid == req.ItemUid);
            p.Equipments[req.ItemUid].IsEquipped = false;
            return new PkResUnequipItem { Gold = p.Info.Gold, CharacterUid = character.Uid, ItemUid = req.ItemUid };
        }

        static PkResSellCharacter SellCharacter(Call c, PkReqSellCharacter req)
        {
            var p = c.Player;
            var code = CheckVictims(p, 0, new List<long> { req.CharacterUid }, 0);
            if (code != PacketResultCode.Success) return new PkResSellCharacter { Result = code, Gold = p.Info.Gold };
            Consume(p, new List<long> { req.CharacterUid }, -GameTables.SellingPrice(p.Characters[req.CharacterUid].Rank));
            return new PkResSellCharacter { Gold = p.Info.Gold, CharacterUid = req.CharacterUid };
        }

        static PkResUpdateCharacterStorage UpdateCharacterStorage(Call c, PkReqUpdateCharacterStorage req)
        {
            var p = c.Player;
            if (req.AddList.Any(uid => !p.Characters.ContainsKey(uid)) || p.StorageCharacters.Count + req.AddList.Count - req.RemoveList.Count > p.CharacterStorageSlotNum)
                return new PkResUpdateCharacterStorage { Result = PacketResultCode.SHORT_OF_STORAGE };
            p.StorageCharacters.RemoveAll(uid => req.RemoveList.Contains(uid));
            p.StorageCharacters.AddRange(req.AddList.Where(uid => !p.StorageCharacters.Contains(uid)));
            // A stored character leaves the decks, as the client takes it out of its battle decks.
            LeaveDecks(p.Decks.Values, req.AddList);
            var res = new PkResUpdateCharacterStorage();
            res.RemoveList.AddRange(req.RemoveList);
            res.AddList.AddRange(req.AddList);
            return res;
        }

        /// <summary>The collectible heroes the player holds of the element asked for (by their model's element); the count is of every element.</summary>
        static PkResCharacterCollection GetCharacterCollection(Call c, PkReqCharacterCollection req)
        {
            var models = ServerTables.Get<ModelDatas>().ArrayDatas;
            var owned = c.Player.Characters.Values.Select(ch => GameTables.Character(ch.CharacterId)).Where(d => d != null && d.IsCollectible)
                .Select(d => d.ID).Distinct().OrderBy(id => id).ToList();
            Func<ChrID, int> element = id => models.Where(m => m.ID == GameTables.Character((int)id).ModelDataID).Select(m => (int)m.Elemental).FirstOrDefault();
            var res = new PkResCharacterCollection { TotalCount = owned.Count };
            res.CharacterIdList.AddRange(owned.Where(id => element(id) == req.ElementalType).Select(id => (int)id));
            return res;
        }
        /// <summary>The playable heroes ranked by how many players hold one (then by id).</summary>
        static PkResPopularCharacterList GetPopularCharacterList(Call c)
        {
            var owners = c.State.Accounts.Where(a => a.Player != null)
                .SelectMany(a => a.Player.Characters.Values.Select(ch => ch.CharacterId).Distinct())
                .Where(id => GameTables.Character(id) != null && GameTables.Character(id).IsPlayable)
                .GroupBy(id => id).OrderByDescending(g => g.Count()).ThenBy(g => g.Key).ToList();
            var res = new PkResPopularCharacterList();
            for (int i = 0; i < owners.Count; i++) res.PopularCharacterInfoList.Add(new PkPopularCharacterInfo { CharacterId = owners[i].Key, Ranking = i + 1 });
            return res;
        }
        #endregion

        #region item
        /// <summary>GameConstant.EquipmentStrengthenLevelsForEnchantOption (GameConstant's fields need a camera to load).</summary>
        static readonly int[] s_enchantOptionLevels = { 3, 6, 9, 12 };

        /// <summary>One enchant step for the enchant table's price of the item's rank; none past the table. At the option levels
        /// the item keeps one enchant option more: an attribute of the enchant option table's and a percentage of its rank's range.</summary>
        static PkResEnchantEquipment EnchantEquipment(Call c, PkReqEnchantEquipment req)
        {
            var p = c.Player;
            PkEquipItemInfo item;
            if (!p.Equipments.TryGetValue(req.ItemUid, out item)) return new PkResEnchantEquipment { Result = PacketResultCode.NoData, Gold = p.Info.Gold };
            int cost = GameTables.EnchantCost(item.EnchantNum + 1, item.Rank);
            var code = cost < 0 ? PacketResultCode.MaxEquipItemEnchant : !Pay(p.Info, cost, 0) ? PacketResultCode.NotEnoughGold : PacketResultCode.Success;
            if (code == PacketResultCode.Success) item.EnchantNum++;
            var res = new PkResEnchantEquipment { Result = code, ItemUid = item.Uid, EnchantNum = item.EnchantNum, Gold = p.Info.Gold };
            var options = ServerTables.Get<EnchantOptionDatas>().ArrayDatas;
            if (code == PacketResultCode.Success && s_enchantOptionLevels.Contains(item.EnchantNum) && options.Length > 0)
            {
                res.AddedOptionAttributeType = (int)options[s_random.Next(options.Length)].ID;
                res.AddedOptionPercentage = s_random.Next(101);
                item.EnchantOptionList.Add(res.AddedOptionAttributeType);
                item.EnchantOptionPercentageList.Add(res.AddedOptionPercentage);
            }
            return res;
        }

        /// <summary>Up to Number enchant steps, one answer each, stopping after the first that fails; the first one's code is the result.</summary>
        static PkResEnchantEquipmentMulti EnchantEquipmentMulti(Call c, PkReqEnchantEquipmentMulti req)
        {
            var res = new PkResEnchantEquipmentMulti();
            for (int i = 0; i < Math.Max(1, req.Number); i++)
            {
                var step = EnchantEquipment(c, new PkReqEnchantEquipment { ItemUid = req.ItemUid });
                if (i == 0) res.Result = step.Result;
                if (step.Result != PacketResultCode.Success) break;
                res.ResEnchantEquipmentList.Add(step);
            }
            return res;
        }

        /// <summary>The refinery makes each stone asked for (of the next grade) from ten of the grade below, for the constants table's cost of that grade's rank.</summary>
        static PkResRefineAwakenMaterial RefineAwakenMaterial(Call c, PkReqRefineAwakenMaterial req)
        {
            var p = c.Player;
            var res = new PkResRefineAwakenMaterial { Gold = p.Info.Gold };
            var materials = ServerTables.Get<AwakenMaterialDatas>().ArrayDatas;
            var source = materials.FirstOrDefault(m => (int)m.ID == req.AwakenMaterialId - 1);
            var target = materials.FirstOrDefault(m => (int)m.ID == req.AwakenMaterialId);
            var id = source == null || target == null || req.Amount < 1 ? FloatConstantID.None
                : source.Rank == 1 ? FloatConstantID.Refinery1to2Cost : source.Rank == 2 ? FloatConstantID.Refinery2to3Cost : FloatConstantID.None;
            Func<int, PkItemInfo> stock = materialId =>
            {
                var item = p.Items.FirstOrDefault(i => i.ItemType == (int)ItemType.AwakenMaterial && i.ItemId == materialId);
                if (item == null) p.Items.Add(item = new PkItemInfo { ItemType = (int)ItemType.AwakenMaterial, ItemId = materialId });
                return item;
            };
            int gold = id == FloatConstantID.None ? 0 : (int)ServerTables.Constant(id) * req.Amount;
            res.Result = id == FloatConstantID.None ? PacketResultCode.NoData
                : stock(req.AwakenMaterialId - 1).Amount < 10 * req.Amount ? PacketResultCode.NOT_ENOUGH_ITEM
                : !Pay(p.Info, gold, 0) ? PacketResultCode.NotEnoughGold : PacketResultCode.Success;
            if (res.Result != PacketResultCode.Success) return res;
            stock(req.AwakenMaterialId - 1).Amount -= 10 * req.Amount;
            stock(req.AwakenMaterialId).Amount += req.Amount;
            res.Gold = p.Info.Gold;
            res.UpdateItemInfoList.Add(stock(req.AwakenMaterialId - 1));
            res.UpdateItemInfoList.Add(stock(req.AwakenMaterialId));
            return res;
        }

        /// <summary>A re-polish of an item of the player's counts on it (the answer carries nothing; the item info shows it).</summary>
        static PkResModificationEquipment ModifyEquipment(Call c, PkReqModificationEquipment req)
        {
            PkEquipItemInfo item;
            if (c.Player.Equipments.TryGetValue(req.ItemUid, out item)) item.ModificationNum++;
            return new PkResModificationEquipment();
        }

        /// <summary>Unworn items of the player's are taken apart (gone); a list with any other item changes nothing.</summary>
        static PkResDisassembleEquipment DisassembleEquipment(Call c, PkReqDisassembleEquipment req)
        {
            var p = c.Player;
            if (req.ItemUidList.All(uid => p.Equipments.ContainsKey(uid) && !p.Equipments[uid].IsEquipped))
                foreach (var uid in req.ItemUidList) p.Equipments.Remove(uid);
            return new PkResDisassembleEquipment();
        }

        /// <summary>Unworn items only; each pays what the equipment, strip cost tables make of its rank and rarity.</summary>
        static PkResSellEquipment SellEquipment(Call c, PkReqSellEquipment req)
        {
            var p = c.Player;
            if (req.EquipmentUidList.Count == 0 || req.EquipmentUidList.Any(uid => !p.Equipments.ContainsKey(uid) || p.Equipments[uid].IsEquipped))
                return new PkResSellEquipment { Result = PacketResultCode.NoData, Gold = p.Info.Gold };
            foreach (var uid in req.EquipmentUidList)
            {
                var item = p.Equipments[uid];
                p.Info.Gold += GameTables.EquipmentPrice(item.EquipItemId, item.Rank, item.Rarity);
                p.Equipments.Remove(uid);
            }
            var res = new PkResSellEquipment { Gold = p.Info.Gold };
            res.EquipmentUidList.AddRange(req.EquipmentUidList);
            return res;
        }

        /// <summary>Feeds cost honor points and give exp by the feed table; the evolution level rises as the evolve table needs, to 10.</summary>
        static PkResEvolutionSummonedCreature EvolveSummonedCreature(Call c, PkReqEvolutionSummonedCreature req)
        {
            var p = c.Player;
            PkSummonedCreatureInfo creature;
            var small = GameTables.Feed(SummonedCreatureFeedDataType.SummonedCreatureFeed_Small);
            var big = GameTables.Feed(SummonedCreatureFeedDataType.SummonedCreatureFeed_Big);
            var res = new PkResEvolutionSummonedCreature { SummonedCreatureId = req.SummonedCreatureId, HonorPoint = p.Info.HonorPoint };
            if (!p.SummonedCreatures.TryGetValue(req.SummonedCreatureId, out creature) || small == null || big == null
                || req.FeedCount1 < 0 || req.FeedCount2 < 0 || req.FeedCount1 + req.FeedCount2 == 0)
            {
                res.Result = PacketResultCode.NoData;
                return res;
            }
            int cost = req.FeedCount1 * small.FeedCost + req.FeedCount2 * big.FeedCost;
            if (p.Info.HonorPoint < cost)
            {
                res.Result = PacketResultCode.NotEnoughHonerPoint;
                return res;
            }
            p.Info.HonorPoint -= cost;
            creature.Exp += req.FeedCount1 * small.FeedExp + req.FeedCount2 * big.FeedExp;
            while (creature.EvolutionLv < GameConstant.MaxSummonEvolutionLevel && creature.Exp >= GameTables.SmonNeedExp(creature.EvolutionLv + 1))
            {
                creature.Exp -= GameTables.SmonNeedExp(creature.EvolutionLv + 1);
                creature.EvolutionLv++;
            }
            res.HonorPoint = p.Info.HonorPoint;
            res.EvolutionLv = creature.EvolutionLv;
            res.Exp = creature.Exp;
            return res;
        }

        /// <summary>A trained character's exp now: what it had when it started plus the training rate (a hour) since, up to its level's need.</summary>
        static int TrainedExp(Player p, long uid, out int need)
        {
            var character = p.Characters[uid];
            var start = p.TrainingStarts[uid];
            need = GameTables.NeedExp(character.Lv, character.Rank);
            double rate = ServerTables.Constant(FloatConstantID.TrainingSchoolDefaultPerExp);
            return (int)Math.Min(need, start.Value + rate * (DateTime.UtcNow - start.Key).TotalHours);
        }

        static TimeSpan TrainingRemain(Player p, long uid)
        {
            int need, exp = TrainedExp(p, uid, out need);
            double rate = ServerTables.Constant(FloatConstantID.TrainingSchoolDefaultPerExp);
            return rate <= 0 ? TimeSpan.Zero : TimeSpan.FromSeconds(Math.Round((need - exp) * 3600.0 / rate));
        }

        static PkTrainingSlotInfo TrainingSlot(Player p, long uid)
        {
            return new PkTrainingSlotInfo { CharacterUid = uid, MaxExpRemainTime = uid == 0 ? TimeSpan.Zero : TrainingRemain(p, uid) };
        }

        /// <summary>The slots take the characters sent (0 for an empty one); a character taken out keeps the exp it trained.</summary>
        static PkResUpdateTrainingCharacter UpdateTrainingCharacter(Call c, PkReqUpdateTrainingCharacter req)
        {
            var p = c.Player;
            var uids = req.SlotCharacterUidList;
            if (uids.Any(uid => uid != 0 && (!p.Characters.ContainsKey(uid) || p.StorageCharacters.Contains(uid))) || uids.Where(uid => uid != 0).Distinct().Count() != uids.Count(uid => uid != 0))
                return new PkResUpdateTrainingCharacter { Result = PacketResultCode.NoData };
            var res = new PkResUpdateTrainingCharacter();
            foreach (var uid in p.TrainingStarts.Keys.ToList())
            {
                if (uids.Contains(uid)) continue;
                int need;
                if (p.Characters.ContainsKey(uid))
                {
                    p.Characters[uid].Exp = TrainedExp(p, uid, out need);
                    res.RemoveCharacterUpdateInfoList.Add(UpdateInfo(p.Characters[uid]));
                }
                p.TrainingStarts.Remove(uid);
            }
            foreach (var uid in uids.Where(uid => uid != 0 && !p.TrainingStarts.ContainsKey(uid)))
                p.TrainingStarts[uid] = new KeyValuePair<DateTime, int>(DateTime.UtcNow, p.Characters[uid].Exp);
            for (int i = 0; i < Math.Max(uids.Count, p.TrainingSlots.Count); i++)
            {
                long uid = i < uids.Count ? uids[i] : 0;
                if (i < p.TrainingSlots.Count) p.TrainingSlots[i] = uid; else p.TrainingSlots.Add(uid);
            }
            res.TrainingSlotList.AddRange(p.TrainingSlots.Select(uid => TrainingSlot(p, uid)));
            return res;
        }

        /// <summary>A character whose level's exp is full goes up a level and trains on from there; before that, nothing.</summary>
        static PkResRecvTrainingExp RecvTrainingExp(Call c, PkReqRecvTrainingExp req)
        {
            var p = c.Player;
            if (!p.TrainingStarts.ContainsKey(req.CharacterUid) || !p.Characters.ContainsKey(req.CharacterUid))
                return new PkResRecvTrainingExp { Result = PacketResultCode.NoData };
            var character = p.Characters[req.CharacterUid];
            int need, exp = TrainedExp(p, character.Uid, out need);
            if (exp < need || character.Lv >= GameTables.MaxLevel(character.Rank))
                return new PkResRecvTrainingExp { Result = PacketResultCode.AlreadyAction, CharacterUpdateInfo = UpdateInfo(character) };
            character.Lv++;
            character.Exp = 0;
            p.TrainingStarts[character.Uid] = new KeyValuePair<DateTime, int>(DateTime.UtcNow, 0);
            var info = UpdateInfo(character);
            info.MaxExpRemainTime = TrainingRemain(p, character.Uid);
            return new PkResRecvTrainingExp { CharacterUpdateInfo = info };
        }
        #endregion

        #region summon
        static readonly Random s_random = new Random();

        /// <summary>One character of the summonable ones, at its birth rank.</summary>
        static PkCharacterInfo Summon(Call c)
        {
            var pool = GameTables.Summonable();
            var data = pool[s_random.Next(pool.Length)];
            var character = new PkCharacterInfo { Uid = c.State.NextUid(), CharacterId = (int)data.ID, Rank = Math.Max(1, data.BirthRank), Lv = 1 };
            character.SkillLvList.AddRange(new[] { 1, 1 });
            c.Player.Characters.Add(character.Uid, character);
            return character;
        }

        /// <summary>Pays the gacha table's price (gold, cash or moonstones); null when it can't, with the code to answer.</summary>
        static PkItemInfo PayGacha(Player p, GachaData gacha, int times, out PacketResultCode code)
        {
            code = PacketResultCode.Success;
            var type = gacha.RequierItemType;
            if (type == ItemType.MoonStone)
            {
                var stone = p.Items.FirstOrDefault(i => i.ItemType == (int)ItemType.MoonStone && i.ItemId == gacha.RequierItemID);
                if (stone == null || stone.Amount < gacha.RequierItemValue * times) { code = PacketResultCode.GloryMoonStone; return null; }
                stone.Amount -= gacha.RequierItemValue * times;
                return stone;
            }
            int gold = type == ItemType.Gold ? gacha.GoldCost * times : 0, cash = type == ItemType.Cash ? gacha.RequierItemValue * times : 0;
            if (!Pay(p.Info, gold, cash)) code = cash > 0 ? PacketResultCode.NotEnoughCash : PacketResultCode.NotEnoughGold;
            return null;
        }

        static PkResGacha Gacha(Call c, PkReqGacha req)
        {
            var p = c.Player;
            var gacha = GameTables.Gacha(req.GachaId);
            PacketResultCode code = gacha == null || GameTables.Summonable().Length == 0 ? PacketResultCode.NoData
                : p.Characters.Count >= p.CharacterSlotNum + p.StorageCharacters.Count ? PacketResultCode.InventoryFull : PacketResultCode.Success;
            var stone = code == PacketResultCode.Success ? PayGacha(p, gacha, 1, out code) : null;
            var res = new PkResGacha { Result = code, Gold = p.Info.Gold, Cash = p.Info.Cash, FriendshipPoint = p.Info.FriendshipPoint, GachaId = req.GachaId };
            if (code != PacketResultCode.Success) return res;
            if (stone != null) res.UpdateItemInfoList.Add(stone);
            res.NewCharacterInfo = Summon(c);
            return res;
        }

        /// <summary>A hero piece table row's count of pieces and its gold give its hero, at the hero's birth rank.</summary>
        static PkResUseHeroPiece UseHeroPiece(Call c, PkReqUseHeroPiece req)
        {
            var p = c.Player;
            var data = ServerTables.Get<HeroPieceDatas>().ArrayDatas.FirstOrDefault(d => (int)d.ID == req.HeroPieceId);
            var piece = p.Items.FirstOrDefault(i => i.ItemType == (int)ItemType.Piece && i.ItemId == req.HeroPieceId);
            var res = new PkResUseHeroPiece { Gold = p.Info.Gold, HeroPieceId = req.HeroPieceId, HeroPieceNum = piece == null ? 0 : piece.Amount };
            var hero = data == null ? null : GameTables.Character((int)data.HeroID);
            res.Result = hero == null ? PacketResultCode.NoData
                : piece == null || piece.Amount < data.HeroGetCount ? PacketResultCode.NOT_ENOUGH_ITEM
                : p.Characters.Count >= p.CharacterSlotNum + p.StorageCharacters.Count ? PacketResultCode.InventoryFull
                : !Pay(p.Info, data.HeroGetGold, 0) ? PacketResultCode.NotEnoughGold : PacketResultCode.Success;
            if (res.Result != PacketResultCode.Success) return res;
            piece.Amount -= data.HeroGetCount;
            var character = new PkCharacterInfo { Uid = c.State.NextUid(), CharacterId = (int)hero.ID, Rank = Math.Max(1, hero.BirthRank), Lv = 1 };
            character.SkillLvList.AddRange(new[] { 1, 1 });
            p.Characters.Add(character.Uid, character);
            res.Gold = p.Info.Gold;
            res.HeroPieceNum = piece.Amount;
            res.NewCharacterInfo = character;
            return res;
        }

        /// <summary>The special summon's lineup, until the end of the day (UTC): three weeks of 16 heroes each, taken from the summonable ones in turn.</summary>
        static PkResSpecialGachaData GetSpecialGachaData(Call c)
        {
            var pool = GameTables.Summonable();
            var res = new PkResSpecialGachaData { ExpireTime = DateTime.UtcNow.Date.AddDays(1) };
            if (pool.Length == 0) res.Result = PacketResultCode.NoData;
            else res.CharacterIdList.AddRange(Enumerable.Range(0, 3 * 16).Select(i => (int)pool[i % pool.Length].ID));
            return res;
        }

        /// <summary>Ten summons at once, for ten times the ten-summon row's (Gacha10) price.</summary>
        static PkResSuccessiveGacha SuccessiveGacha(Call c)
        {
            var p = c.Player;
            var gacha = GameTables.Gacha((int)GachaDataID.Gacha10);
            PacketResultCode code = gacha == null || GameTables.Summonable().Length == 0 ? PacketResultCode.NoData
                : p.Characters.Count + 10 > p.CharacterSlotNum + p.StorageCharacters.Count ? PacketResultCode.InventoryFull : PacketResultCode.Success;
            var stone = code == PacketResultCode.Success ? PayGacha(p, gacha, 10, out code) : null;
            var res = new PkResSuccessiveGacha { Result = code, Gold = p.Info.Gold };
            if (code != PacketResultCode.Success) return res;
            if (stone != null) res.UpdateItemInfoList.Add(stone);
            for (int i = 0; i < 10; i++) res.NewCharacterInfoList.Add(Summon(c));
            return res;
        }
        #endregion

        #region helpers
        static IEnumerable<long> DeckSlots(PkDeckInfo deck)
        {
            return new[] { deck.Slot1, deck.Slot2, deck.Slot3, deck.Slot4, deck.Slot5, deck.Slot6 };
        }

        static void LeaveDecks(IEnumerable<PkDeckInfo> decks, List<long> uids)
        {
            foreach (var deck in decks)
            {
                if (uids.Contains(deck.Slot1)) deck.Slot1 = 0;
                if (uids.Contains(deck.Slot2)) deck.Slot2 = 0;
                if (uids.Contains(deck.Slot3)) deck.Slot3 = 0;
                if (uids.Contains(deck.Slot4)) deck.Slot4 = 0;
                if (uids.Contains(deck.Slot5)) deck.Slot5 = 0;
                if (uids.Contains(deck.Slot6)) deck.Slot6 = 0;
            }
        }

        static bool Pay(PkPlayerInfo info, int gold, int cash)
        {
            if (info.Gold < gold || info.Cash < cash) return false;
            info.Gold -= gold;
            info.Cash -= cash;
            return true;
        }

        /// <summary>The player's characters among these uids (unknown ones are left out).</summary>
        static IEnumerable<PkCharacterInfo> Victims(Player p, List<long> uids)
        {
            return uids.Where(p.Characters.ContainsKey).Select(uid => p.Characters[uid]);
        }

        /// <summary>Victims must be the player's, unlocked, not the target, neither representative and not in the arena defence
        /// deck (the client's rule, CharacterPassDown.TrySetVictimSlot); the gold must be there.</summary>
        static PacketResultCode CheckVictims(Player p, long targetUid, List<long> victims, int gold)
        {
            if (targetUid != 0 && !p.Characters.ContainsKey(targetUid)) return PacketResultCode.NoData;
            foreach (var uid in victims)
            {
                PkCharacterInfo victim;
                if (uid == targetUid || !p.Characters.TryGetValue(uid, out victim) || victim.IsLock) return PacketResultCode.NoData;
                PkDeckInfo defence;
                if (p.Decks.TryGetValue((int)DeckType.ArenaDefence, out defence) && DeckSlots(defence).Contains(uid)
                    || uid == p.RepresentativeCharacterUid || uid == p.GuildRepresentativeCharacterUid) return PacketResultCode.AlreadyAction;
            }
            if (p.Info.Gold < gold) return PacketResultCode.NotEnoughGold;
            return PacketResultCode.Success;
        }

        /// <summary>Removes the victims (their items come off, they leave the decks that may hold a material) and takes the
        /// gold (a negative amount pays the player).</summary>
        static void Consume(Player p, List<long> victims, int gold)
        {
            LeaveDecks(p.Decks.Values.Where(d => d.Type != (int)DeckType.ArenaDefence), victims);
            foreach (var uid in victims)
            {
                foreach (var item in p.Characters[uid].EquipItemList) item.IsEquipped = false;
                p.Characters.Remove(uid);
                p.StorageCharacters.Remove(uid);
            }
            p.Info.Gold -= gold;
        }

        /// <summary>Levels by the level table at the character's rank, up to the rank's max level, where exp stops.</summary>
        static void AddExp(PkCharacterInfo character, int exp)
        {
            int maxLevel = GameTables.MaxLevel(character.Rank);
            character.Exp += exp;
            while (character.Lv < maxLevel && character.Exp >= GameTables.NeedExp(character.Lv, character.Rank))
            {
                character.Exp -= GameTables.NeedExp(character.Lv, character.Rank);
                character.Lv++;
            }
            if (character.Lv >= maxLevel) character.Exp = 0;
        }

        static PkCharacterUpdateInfo UpdateInfo(PkCharacterInfo character)
        {
            return new PkCharacterUpdateInfo { Uid = character.Uid, Lv = character.Lv, Exp = character.Exp };
        }
        #endregion
    }
}
