/*
 * Sends each game-server call as an HTTP form POST and hands the decoded reply to an event for
 * that call. Each public wrapper picks a controller and a method, which become the URL path, and
 * passes its request packet and the matching response event to Request or RequestNoWait. Those
 * methods build the form fields with MakeRequestParam: version, an optional sequence and account
 * header, and the serialized body. CoroutineRequest then posts the fields, polls until the request
 * is done or timed out, and routes the outcome to ProcessPacket, ProcessGameServerError or
 * ProcessHttpError. The shared m_isWait flag allows one waiting request at a time, and Update
 * drains m_reqQueue one entry per frame whenever that flag is clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Util;
using DG.Tweening;
using ProtoBuf;
using ProtoBuf.Meta;
using Protocol;
using UnityEngine;

public class GameRequest : Singleton<GameRequest> {
	#region Public Member Variables
	/// <summary>
	/// Set by Login before the request is sent, and cleared by DefaultResLoginAction when a login
	/// reply's result is not Success. Within this class it is read only for the failure log.
	/// </summary>
	public string AccountId { get; private set; }
	/// <summary>
	/// Also set by Login before sending. MakeRequestParam refuses to build any header request while
	/// this is null or empty, so after a failed login every call with isIncludeHeader true returns
	/// false until Login is called again.
	/// </summary>
	public string AccountKey { get; private set; }
	/// <summary>
	/// Filled only from a successful login reply and holds 0 until then. It is sent encoded as the
	/// accountuid field of every header request.
	/// </summary>
	public long AccountUid { get; private set; }
	/// <summary>
	/// True while a waiting request is in flight or parked on a timeout or 503 prompt. A Request
	/// call made while this is true returns false at once.
	/// </summary>
	public bool IsWait { get { return m_isWait; } }
	#endregion

	#region Private Member Variables
	/// <summary>
	/// Set at the start of CoroutineRequest for waiting requests. It is cleared when a reply
	/// arrives or when ProcessHttpError returns true. It stays set after a client-side timeout and
	/// after a 503 handed to OnRequestTimeout, so no other waiting request goes out until a resend
	/// finishes.
	/// </summary>
	private bool m_isWait = false;
	/// <summary>
	/// Sequence number for header requests. MakeRequestParam posts the current value and then
	/// increments it, and a successful login resets it to 0. Example: after login, the first header
	/// request sends seq 0 and the next sends seq 1.
	/// </summary>
	private long m_packetSeq = 0;
	/// <summary>
	/// {0} is the server address from BuildFlag, {1} the controller and {2} the method. Start swaps
	/// the scheme to https for builds whose config name lacks "Dev", so a request made before Start
	/// runs uses this http form.
	/// </summary>
	private string httpProtocol = "http://{0}/{1}/{2}";
	/// <summary>
	/// Entries are closures made by EnqueueRequest. They run in FIFO order, at most one per frame,
	/// through UpdateReqQueue.
	/// </summary>
	private readonly Queue<Action> m_reqQueue = new Queue<Action>(); // wait중 요청을 queueing한다.
	#endregion

	#region Event Handler
	/// <summary>
	/// There is one event per response packet type. A wrapper passes the event's current delegate
	/// into Request, so only handlers subscribed at call time receive that reply. With no
	/// subscribers the reply is still decoded but not delivered.
	/// </summary>
	public event Action<PkResCreateAccount> OnResCreateAccount;
	public event Action<PkResDeleteAccount> OnResDeleteAccount;
	/// <summary>
	/// Awake adds DefaultResLoginAction here. Every login reply therefore also updates AccountUid
	/// and the sequence, or clears the stored credentials.
	/// </summary>
	public event Action<PkResLogin> OnResLogin;
	public event Action<PkResChatServerList> OnResChatServerList;
	public event Action<PkResRegisterPlayer> OnResRegisterPlayer;
	public event Action<PkResPlayerInfo> OnResPlayerInfo;

	public event Action<PkResUpdateDeck> OnResUpdateDeck;

	public event Action<PkResEnterDungeon> OnResEnterDungeon;
	public event Action<PkResLeaveDungeon> OnResLeaveDungeon;

	public event Action<PkResCharacterLevelUp> OnResCharacterLevelUp;
	public event Action<PkResCharacterAwakening> OnResCharacterAwakening;
	public event Action<PkResCharacterStrengthen> OnResCharacterStrengthen;
	public event Action<PkResCharacterEvolution> OnResCharacterEvolution;
	public event Action<PkResCharacterSynthesis> OnResCharacterSynthesis;
	public event Action<PkResLockCharacter> OnResLockCharacter;
	public event Action<PkResSetRepresentativeCharacter> OnResSetRepresentativeCharacter;
	public event Action<PkResSetGuildRepresentativeCharacter> OnResSetGuildRepresentativeCharacter; 
	public event Action<PkResUnlockCharacterSlot> OnResUnlockCharacterSlot; 

	public event Action<PkResEquipItem> OnResEquipItem;
	public event Action<PkResUnequipItem> OnResUnequipItem;

	public event Action<PkResAcceptQuest> OnResAcceptQuest;
	public event Action<PkResCompleteQuest> OnResCompleteQuest;
	public event Action<PkResGiveUpQuest> OnResGiveUpQuest;
	public event Action<PkResRefreshQuest> OnResRefreshQuest;
	public event Action<PkResRefreshMissionDetail> OnResRefreshMissionDetail;
	public event Action<PkResFriendList> OnResFriendList;
	public event Action<PkResRecommendFriendList> OnResRecommendFriendList;
	public event Action<PkResRequestFriend> OnResRequestFriend;
	public event Action<PkResDeleteFriend> OnResDeleteFriend;
	public event Action<PkResAcceptFriend> OnResAcceptFriend;
	public event Action<PkResFindFriend> OnResFindFriend;
	public event Action<PkResVisitFriend> OnResVisitFriend;
	public event Action<PkResSendFriendGift> OnResSendFriendGift;

	public event Action<PkResShopBuy> OnResShopBuy;
	public event Action<PkResPurchaseNumber> OnResPurchaseNumber;
	public event Action<PkResSyncCharge> OnResSyncCharge;
	public event Action<PkResGacha> OnResGacha;
	public event Action<PkResSuccessiveGacha> OnResSuccessiveGacha;

	public event Action<PkResSpecialDungeon> OnResSpecialDungeon;

	public event Action<PkResEnchantEquipment> OnResEnchantEquipment;
	public event Action<PkResEnchantEquipmentMulti> OnResEnchantEquipmentMulti;
	public event Action<PkResModificationEquipment> OnResModificationEquipment;
	public event Action<PkResDisassembleEquipment> OnResDisassembleEquipment;
	public event Action<PkResCharacterCollection> OnResCharacterCollection;

	public event Action<PkResArenaEnemyList> OnResArenaEnemyList;
	public event Action<PkResRefreshArenaEnemyList> OnResRefreshArenaEnemyList;
	public event Action<PkResArenaEnemyDeckInfo> OnResArenaEnemyDeckInfo;
	public event Action<PkResStartArenaMatch> OnResStartArenaMatch;
	public event Action<PkResEndArenaMatch> OnResEndArenaMatch;
	public event Action<PkResArenaRankerList> OnResArenaRankerList ;
	public event Action<PkResArenaRanking> OnResArenaRanking; 
	public event Action<PkResArenaDefenceList> OnResArenaDefenceList;
	public event Action<PkResArenaFriendList> OnResArenaFriendList;
	public event Action<PkResArenaTournament> OnResArenaTournament;
	public event Action<PkResJoinArenaTournament> OnResJoinArenaTournament;
	public event Action<PkResArenaWinReward> OnResArenaWinReward;
	public event Action<PkResArenaReplayData> OnResArenaReplayData;

	public event Action<PkResMailList> OnResMailList;
	public event Action<PkResRecvMailGift> OnResRecvMailGift;
	public event Action<PkResRecvAllSocialPointMail> OnResRecvAllSocialPointMail;

	public event Action<PkResTrialDungeonInfo> OnResTrialDungeonInfo;
	public event Action<PkResTrialDungeonFloorRankerList> OnResTrialDungeonFloorRankerList;
	public event Action<PkResTrialDungeonRankerList> OnResTrialDungeonRankerList;
	public event Action<PkResTrialDungeonAllClearRankerList> OnResTrialDungeonAllClearRankerList;

	public event Action<PkResPlayerRefreshInfo> OnResPlayerRefreshInfo;
	public event Action<PkResFriendRepresentativeCharacterList> OnResFriendRepresentativeCharacterList;
	public event Action<PkResCharacterBoardRecommend> OnResCharacterBoardRecommend; 
	public event Action<PkResCharacterBoardWrite> OnResCharacterBoardWrite;
	public event Action<PkResCharacterBoardList> OnResCharacterBoardList;
	public event Action<PkResCharacterBoardCharacterInfo> OnResCharacterBoardCharacterInfo;
	public event Action<PkResChangeNickname> OnResChangeNickname;

	public event Action<PkResUpgradeBuilding> OnResUpgradeBuilding;
	public event Action<PkResUpgradeBuildingTechnique> OnResUpgradeBuildingTechnique;
	public event Action<PkResLearnBuildingTechnique> OnResLearnBuildingTechnique;
	public event Action<PkResInitializeSp> OnResInitializeSp;
	public event Action<PkResRecvFreeChargeCash> OnResRecvFreeChargeCash;
	public event Action<PkResRecvFreeChargeGold> OnResRecvFreeChargeGold;

	public event Action<PkResRefineAwakenMaterial> OnResRefineAwakenMaterial;

	public event Action<PkResCartShop> OnResCartShop;
	public event Action<PkResRefreshCartShop> OnResRefreshCartShop;
	public event Action<PkResOpenCartShopSlot> OnResOpenCartShopSlot;
	public event Action<PkResBuyCartShop> OnResBuyCartShop;

	public event Action<PkResCheckGuildName> OnResCheckGuildName;
	public event Action<PkResCreateGuild> OnResCreateGuild;
	public event Action<PkResDeleteGuild> OnResDeleteGuild;
	public event Action<PkResRecommendGuildList> OnResRecommendGuildList;
	public event Action<PkResGuildInfo> OnResGuildInfo;
	public event Action<PkResJoinGuild> OnResJoinGuild;
	public event Action<PkResCancelJoinGuild> OnResCancelJoinGuild;
	public event Action<PkResLeaveGuild> OnResLeaveGuild;
	public event Action<PkResAcceptJoinGuild> OnResAcceptJoinGuild;
	public event Action<PkResRejectJoinGuild> OnResRejectJoinGuild;
	public event Action<PkResChangeGuildMemberClass> OnResChangeGuildMemberClass;
	public event Action<PkResBanishGuildMember> OnResBanishGuildMember;
	public event Action<PkResUpdateGuild> OnResUpdateGuild;
	public event Action<PkResJoinRequestGuildList> OnResJoinRequestGuildList;
	public event Action<PkResGuildSkillLevelUp> OnResGuildSkillLevelUp;
	public event Action<PkResGuildAttendance> OnResGuildAttendance;
	public event Action<PkResGuildAttendanceReward> OnResGuildAttendanceReward;
	public event Action<PkResTopGuildList> OnResTopGuildList;

	public event Action<PkResSellCharacter> OnResSellCharacter;
	public event Action<PkResSellEquipment> OnResSellEquipment;

	public event Action<PkResEndScenario> OnResEndScenario;
	public event Action<PkResUnlockCharacterStorageSlot> OnResUnlockCharacterStorageSlot;
	public event Action<PkResUpdateCharacterStorage> OnResUpdateCharacterStorage;
	public event Action<PkResEvolutionSummonedCreature> OnResEvolutionSummonedCreature;

	public event Action<PkResEventList> OnResEventList;

	public event Action<PkResUpdateTrainingCharacter> OnResUpdateTrainingCharacter;
	public event Action<PkResRecvTrainingExp> OnResRecvTrainingExp;

	public event Action<PkResDungeonRevive> OnResDungeonRevive;

	public event Action<PkResRecvBillingItem> OnResRecvBillingItem;

	public event Action<PkResWishSpringInfo> OnResWishSpringInfo;
	public event Action<PkResUseWishSpring> OnResUseWishSpring;

	public event Action<PkResEndContentTutorial> OnResEndContentTutorial;

	public event Action<PkResUseHeroPiece> OnResUseHeroPiece;

	public event Action<PkResPurchasableShopProduct> OnResPurchasableShopProduct;

	public event Action<PkResInviteFriend> OnResInviteFriend;

	public event Action<PkResUpdateReviewState> OnResUpdateReviewState;

	public event Action<PkResEquipmentInfo> OnResEquipmentInfo;

	public event Action<PkResBillingList> OnResBillingList;

	public event Action<PkResTopDungeonUseCharacterInfo> OnResTopDungeonUseCharacterInfo;

	public event Action<PkResAttendanceReward> OnResAttendanceReward;

	public event Action<PkResSpecialGachaData> OnResSpecialGachaData;

	public event Action<PkResGuildRepresentativeCharacterList> OnResGuildRepresentativeCharacterList;
	public event Action<PkResGuildDungeonInfo> OnResGuildDungeonInfo;
	public event Action<PkResGuildDungeonMemberInfoList> OnResGuildDungeonMemberInfoList;
	public event Action<PkResStartGuildDungeon> OnResStartGuildDungeon;
	public event Action<PkResEndGuildDungeon> OnResEndGuildDungeon;
	public event Action<PkResGuildDungeonRankingList> OnResGuildDungeonRankingList;
	public event Action<PkResGuildDungeonIndividualRankingList> OnResGuildDungeonIndividualRankingList;

	public event Action<PkResSeasonEventRandomBox> OnResSeasonEventRandomBox;

	public event Action<PkResPopularCharacterList> OnResPopularCharacterList;

	public event Action<PkResRouletteEventInfo> OnResRouletteEventInfo; 
	public event Action<PkResUseRoulette> OnResUseRoulette; 

	public event Action<PkResStartPelrilioBilling> OnResStartPelrilioBilling;

	/// <summary>
	/// Raised from ProcessPacket after the response handler, but only when the reply carries a
	/// NOTIFYOFFSET header. It receives the PkNotifyInfo decoded from the trailing part of the
	/// body.
	/// </summary>
	public event Action<PkNotifyInfo> OnNotifyInfo;

	/// <summary>
	/// The arguments are the controller, the method, a resend action and a reason. The reason is
	/// "Timeout" for the client-side poll limit, the HeaderErrorCode name for a server timeout, or
	/// the status code text such as "503". The event is raised only for waiting requests, and the
	/// resend action restarts CoroutineRequest with the same form fields, including the same seq.
	/// </summary>
	public event Action<string, string, Action, string> OnRequestTimeout;
	/// <summary>
	/// Receives the numeric HeaderErrorCode value parsed from the GAMESERVERERROR header.
	/// OnInvalidSeq below gets its value the same way.
	/// </summary>
	public event Action<int> OnInvalidSession;
	public event Action OnVersionError;
	public event Action<int> OnInvalidSeq;
	/// <summary>
	/// Receives the reply's body text as the maintenance message.
	/// </summary>
	public event Action<string> OnServerMaintenance; 
	/// <summary>
	/// The arguments are code, message, controller, method and resend. For a server-header error
	/// the code is the HeaderErrorCode value, the message is the header text and resend is null.
	/// For an HTTP error the code is the status, or -1 when no headers came back, the message is
	/// the WWW error text and resend is set.
	/// </summary>
	public event Action<int, string, string, string, Action> OnError;
	/// <summary>
	/// Raised right after the WWW is created, with isProcessWait and isImmediatelyIndicator.
	/// </summary>
	public event Action<bool, bool> OnRequest;
	/// <summary>
	/// Raised with isProcessWait once polling stops, whether the request finished or timed out, so
	/// anything shown on OnRequest can be undone here.
	/// </summary>
	public event Action<bool> OnResponse;
	#endregion

	#region Public Methods
	/// <summary>
	/// The closure captures param now, so later reassignment of the caller's variable does not
	/// change the queued call. The method's bool result is dropped when UpdateReqQueue runs it.
	/// </summary>
	public void EnqueueRequest<T>(Func<T, bool> method, T param) { // 실행하려는 메소드의 파라미터가 있는 경우.
		m_reqQueue.Enqueue(() => method(param));
	}
	/// <summary>
	/// Suited to packet-less wrappers such as RefreshQuest. The entry waits in the same queue as
	/// parameterized ones.
	/// </summary>
	public void EnqueueRequest(Func<bool> method) { // 실행하려는 메소드의 파라미터가 없는 경우.
		m_reqQueue.Enqueue(() => method());
	}
	/// <summary>
	/// Account creation goes out without the account header because no key exists yet. The body is
	/// null, so only the ver field is posted.
	/// </summary>
	public bool CreateAccount() {
		return Request("account", "create", (object)null, false, OnResCreateAccount);
	}
	/// <summary>
	/// Posts a packet to the "testcreate" route but answers through the same OnResCreateAccount
	/// event as CreateAccount.
	/// </summary>
	public bool CreateAccountTest(PkReqCreateAccount pkReqCreateAccount) {
		return Request("account", "testcreate", pkReqCreateAccount, false, OnResCreateAccount);
	}
	/// <summary>
	/// Unlike the other account calls, this one goes to the player controller and needs the stored
	/// account key.
	/// </summary>
	public bool DeleteAccount() {
		return Request("player", "DeleteAccount", (object)null, true, OnResDeleteAccount);
	}
	/// <summary>
	/// Id and AccountKey are stored before sending. They therefore stay set even if Request returns
	/// false because another request is waiting. DefaultResLoginAction clears them only when a
	/// reply with a non-Success result arrives.
	/// </summary>
	public bool Login(PkReqLogin pkReqLogin) {
		AccountId = pkReqLogin.Id;
		AccountKey = pkReqLogin.AccountKey;
		return Request("account", "login", pkReqLogin, false, OnResLogin);
	}
	/// <summary>
	/// The only call sent through RequestNoWait. It is not blocked by m_isWait, does not set it and
	/// gets no timeout callback. ProcessHttpError also skips its HTTP errors by matching the method
	/// name "getchatserverlist".
	/// </summary>
	public bool GetChatServerList() {
		return RequestNoWait("account", "getchatserverlist", (object)null, false, OnResChatServerList);
	}
	/// <summary>
	/// The only wrapper here that forwards isImmediatelyIndicator, which reaches OnRequest as its
	/// second argument.
	/// </summary>
	public bool RegisterPlayer(PkReqRegisterPlayer pkReqRegisterPlayer, bool isImmediatelyIndicator) {
		return Request("player", "register", pkReqRegisterPlayer, true, OnResRegisterPlayer, isImmediatelyIndicator);
	}
	/// <summary>
	/// From here on every wrapper sends the account header. Each returns false if a waiting request
	/// is in flight or the account key is empty. It returns true once the coroutine has started,
	/// which says nothing about the server's answer.
	/// </summary>
	public bool GetPlayerInfo(PkReqPlayerInfo pkReqPlayerInfo) {
		return Request("player", "getplayerinfo", pkReqPlayerInfo, true, OnResPlayerInfo);
	}
	/// <summary>
	/// Posts to player/updatedeck. The reply reaches the OnResUpdateDeck handlers that existed when
	/// this was called.
	/// </summary>
	public bool UpdateDeck(PkReqUpdateDeck pkReqUpdateDeck) {
		return Request("player", "updatedeck", pkReqUpdateDeck, true, OnResUpdateDeck);
	}
	/// <summary>
	/// Entering and leaving a dungeon are separate waiting requests, so LeaveDungeon returns false
	/// if EnterDungeon's reply has not yet cleared m_isWait.
	/// </summary>
	public bool EnterDungeon(PkReqEnterDungeon pkReqEnterDungeon) {
		return Request("dungeon", "EnterDungeon", pkReqEnterDungeon, true, OnResEnterDungeon);
	}
	public bool LeaveDungeon(PkReqLeaveDungeon pkReqLeaveDungeon) {
		return Request("dungeon", "LeaveDungeon", pkReqLeaveDungeon, true, OnResLeaveDungeon);
	}
	public bool LevelUpCharacter(PkReqCharacterLevelUp pkReqCharacterLevelUp) {
		return Request("character", "LevelUpCharacter", pkReqCharacterLevelUp, true, OnResCharacterLevelUp);
	}
	public bool StrengthenCharacter(PkReqCharacterStrengthen pkReqCharacterStrengthen) {
		return Request("character", "StrengthenCharacter", pkReqCharacterStrengthen, true, OnResCharacterStrengthen);
	}
	public bool EvolutionCharacter(PkReqCharacterEvolution pkReqCharacterEvolution) {
		return Request("character", "EvolutionCharacter", pkReqCharacterEvolution, true, OnResCharacterEvolution);
	}
	public bool AwakeCharacter(PkReqCharacterAwakening pkReqCharacterAwakening) {
		return Request("character", "AwakeCharacter", pkReqCharacterAwakening, true, OnResCharacterAwakening);
	}
	public bool SynthesisCharacter(PkReqCharacterSynthesis pkReqCharacterSynthesis) {
		return Request("character", "SynthesisCharacter", pkReqCharacterSynthesis, true, OnResCharacterSynthesis);
	}
	public bool LockCharacter(PkReqLockCharacter pkReqLockCharacter) {
		return Request("character", "LockCharacter", pkReqLockCharacter, true, OnResLockCharacter);
	}
	public bool SetRepresentativeCharacter(PkReqSetRepresentativeCharacter pkReqSetRepresentativeCharacter) {
		return Request("character", "SetRepresentativeCharacter", pkReqSetRepresentativeCharacter, true, OnResSetRepresentativeCharacter);
	}
	public bool SetGuildRepresentativeCharacter(PkReqSetGuildRepresentativeCharacter pkReqSetGuildRepresentativeCharacter) {
		return Request("character", "SetGuildRepresentativeCharacter", pkReqSetGuildRepresentativeCharacter, true, OnResSetGuildRepresentativeCharacter);
	}
	/// <summary>
	/// Routed to the player controller, not character. The path segments are the server's route
	/// names and need not match the group of the event.
	/// </summary>
	public bool UnlockCharacterSlot(PkReqUnlockCharacterSlot pkReqUnlockCharacterSlot) {
		return Request("player", "UnlockCharacterSlot", pkReqUnlockCharacterSlot, true, OnResUnlockCharacterSlot); 
	}
	public bool EquipItem(PkReqEquipItem pkReqEquipItem) {
		return Request("character", "EquipItem", pkReqEquipItem, true, OnResEquipItem);
	}
	public bool UnequipItem(PkReqUnequipItem pkReqUnequipItem) {
		return Request("character", "UnequipItem", pkReqUnequipItem, true, OnResUnequipItem);
	}
	public bool AcceptQuest(PkReqAcceptQuest pkReqAcceptQuest) {
		return Request("quest", "AcceptQuest", pkReqAcceptQuest, true, OnResAcceptQuest);
	}
	public bool CompleteQuest(PkReqCompleteQuest pkReqCompleteQuest) {
		return Request("quest", "CompleteQuest", pkReqCompleteQuest, true, OnResCompleteQuest);
	}
	public bool GiveUpQuest(PkReqGiveUpQuest pkReqGiveUpQuest) {
		return Request("quest", "GiveUpQuest", pkReqGiveUpQuest, true, OnResGiveUpQuest);
	}
	/// <summary>
	/// Wrappers that pass (object)null send no body field. Because T is then object, the request
	/// log shows only the URL.
	/// </summary>
	public bool RefreshQuest() {
		return Request("quest", "RefreshQuest", (object)null, true, OnResRefreshQuest);
	}
	public bool RefreshMissionDetail() {
		return Request("quest", "RefreshMissionDetail", (object)null, true, OnResRefreshMissionDetail);
	}
	public bool GetFriendList() {
		return Request("friend", "GetFriendList", (object)null, true, OnResFriendList);
	}
	public bool GetRecommendFriendList() {
		return Request("friend", "GetRecommendFriendList", (object)null, true, OnResRecommendFriendList);
	}
	public bool RequestFriend(PkReqRequestFriend pkReqRequestFriend) {
		return Request("friend", "RequestFriend", pkReqRequestFriend, true, OnResRequestFriend);
	}
	public bool DeleteFriend(PkReqDeleteFriend pkReqDeleteFriend) {
		return Request("friend", "DeleteFriend", pkReqDeleteFriend, true, OnResDeleteFriend);
	}
	public bool AcceptFriend(PkReqAcceptFriend pkReqAcceptFriend) {
		return Request("friend", "AcceptFriend", pkReqAcceptFriend, true, OnResAcceptFriend);
	}
	public bool FindFriend(PkReqFindFriend pkReqFindFriend) {
		return Request("friend", "FindFriend", pkReqFindFriend, true, OnResFindFriend);
	}
	public bool VisitFriend(PkReqVisitFriend pkReqVisitFriend) {
		return Request("friend", "VisitFriend", pkReqVisitFriend, true, OnResVisitFriend);
	}
	public bool SendFriendGift(PkReqSendFriendGift pkReqSendFriendGift) {
		return Request("friend", "SendFriendGift", pkReqSendFriendGift, true, OnResSendFriendGift);
	}
	/// <summary>
	/// The route is shop/buy, lower-case like the account routes, while most other routes use the
	/// wrapper's method name.
	/// </summary>
	public bool BuyShopItem(PkReqShopBuy pkReqShopBuy) {
		return Request("shop", "buy", pkReqShopBuy, true, OnResShopBuy);
	}
	public bool GetPurchaseNumber() {
		return Request("shop", "GetPurchaseNumber", (object)null, true, OnResPurchaseNumber);
	}
	public bool SyncCharge()
	{
		return Request("player", "SyncCharge", (object)null, true, OnResSyncCharge);
	}
	public bool Gacha(PkReqGacha pkReqGacha) {
		return Request("shop", "Gacha", pkReqGacha, true, OnResGacha);
	}
	/// <summary>
	/// Takes no packet, so the server decides what is drawn from the session identified by the
	/// header fields alone.
	/// </summary>
	public bool SuccessiveGacha() {
		return Request("shop", "SuccessiveGacha", (object)null, true, OnResSuccessiveGacha);
	}
	public bool GetSpecialDungeon() {
		return Request("dungeon", "GetSpecialDungeon", (object)null, true, OnResSpecialDungeon);
	}
	public bool EnchantEquipment(PkReqEnchantEquipment pkReqEnchantEquipment) {
		return Request("item", "EnchantEquipment", pkReqEnchantEquipment, true, OnResEnchantEquipment);
	}
	public bool EnchantEquipmentMulti(PkReqEnchantEquipmentMulti pkReqEnchantEquipmentMulti) {
		return Request("item", "EnchantEquipmentMulti", pkReqEnchantEquipmentMulti, true, OnResEnchantEquipmentMulti);
	}
	public bool ModifyEquipment(PkReqModificationEquipment pkReqModificationEquipment) {
		return Request("item", "ModifyEquipment", pkReqModificationEquipment, true, OnResModificationEquipment);
	}
	public bool DisassembleEquipment(PkReqDisassembleEquipment pkReqDisassembleEquipment)
	{
		return Request("item", "DisassembleEquipment", pkReqDisassembleEquipment, true, OnResDisassembleEquipment);
	}
	public bool GetCharacterCollection(PkReqCharacterCollection pkReqCharacterCollection)
	{
		return Request("character", "GetCharacterCollection", pkReqCharacterCollection, true, OnResCharacterCollection);
	}
	/// <summary>
	/// The arena wrappers share the waiting flag too, so a UI that fires several list requests in
	/// one frame gets false from all but the first unless it queues them with EnqueueRequest.
	/// </summary>
	public bool GetArenaEnemyList() {
		return Request("arena", "GetArenaEnemyList", (object)null, true, OnResArenaEnemyList);
	}
	public bool RefreshArenaEnemyList(PkReqRefreshArenaEnemyList pkReqRefreshArenaEnemyList) {
		return Request("arena", "RefreshArenaEnemyList", pkReqRefreshArenaEnemyList, true, OnResRefreshArenaEnemyList);
	}
	public bool GetArenaEnemyDeckInfo(PkReqArenaEnemyDeckInfo pkReqArenaEnemyDeckInfo) {
		return Request("arena", "GetArenaEnemyDeckInfo", pkReqArenaEnemyDeckInfo, true, OnResArenaEnemyDeckInfo);
	}
	public bool StartArenaMatch(PkReqStartArenaMatch pkReqStartArenaMatch) {
		return Request("arena", "StartArenaMatch", pkReqStartArenaMatch, true, OnResStartArenaMatch);
	}
	public bool EndArenaMatch(PkReqEndArenaMatch pkReqEndArenaMatch) {
		return Request("arena", "EndArenaMatch", pkReqEndArenaMatch, true, OnResEndArenaMatch);
	}
	public bool GetArenaRankerList() {
		return Request("arena", "GetArenaRankerList", (object)null, true, OnResArenaRankerList);
	}
	public bool GetArenaRanking() {
		return Request("arena", "GetArenaRanking", (object)null, true, OnResArenaRanking);
	}
	public bool GetArenaDefenceList() {
		return Request("arena", "GetArenaDefenceList", (object)null, true, OnResArenaDefenceList);
	}
	public bool GetArenaFriendList() {
		return Request("arena", "GetArenaFriendList", (object)null, true, OnResArenaFriendList);
	}
	public bool GetArenaTournament() {
		return Request("arena", "GetArenaTournament", (object)null, true, OnResArenaTournament);
	}
	public bool JoinArenaTournament() {
		return Request("arena", "JoinArenaTournament", (object)null, true, OnResJoinArenaTournament);
	}
	public bool RecvArenaWinReward() {
		return Request("arena", "RecvArenaWinReward", (object)null, true, OnResArenaWinReward);
	}
	public bool GetArenaReplayData(PkReqArenaReplayData pkReqArenaReplayData) {
		return Request("arena", "GetArenaReplayData", pkReqArenaReplayData, true, OnResArenaReplayData);
	}
	public bool GetMailList(PkReqMailList pkReqMailList) {
		return Request("mail", "GetMailList", pkReqMailList, true, OnResMailList);
	}
	public bool RecvMailGift(PkReqRecvMailGift pkReqRecvMailGift) {
		return Request("mail", "RecvMailGift", pkReqRecvMailGift, true, OnResRecvMailGift);
	}
	public bool RecvAllSocialPointMail(PkReqRecvAllSocialPointMail pkReqRecvAllSocialPointMail) {
		return Request("mail", "RecvAllSocialPointMail", pkReqRecvAllSocialPointMail, true, OnResRecvAllSocialPointMail);
	}
	public bool GetTrialDungeonInfo() {
		return Request("dungeon", "GetTrialDungeonInfo", (object)null, true, OnResTrialDungeonInfo);
	}
	public bool GetTrialDungeonFloorRankerList(PkReqTrialDungeonFloorRankerList pkReqTrialDungeonFloorRankerList) {
		return Request("dungeon", "GetTrialDungeonFloorRankerList", pkReqTrialDungeonFloorRankerList, true, OnResTrialDungeonFloorRankerList);
	}
	public bool GetTrialDungeonRankerList(PkReqTrialDungeonRankerList pkReqTrialDungeonRankerList) {
		return Request("dungeon", "GetTrialDungeonRankerList", pkReqTrialDungeonRankerList, true, OnResTrialDungeonRankerList);
	}
	public bool GetTrialDungeonAllClearRankerList() {
		return Request("dungeon", "GetTrialDungeonAllClearRankerList", (object)null, true, OnResTrialDungeonAllClearRankerList);
	}
	public bool GetPlayerRefreshInfo() {
		return Request("player", "GetPlayerRefreshInfo", (object)null, true, OnResPlayerRefreshInfo);
	}
	public bool GetFriendRepresentativeCharacterList() {
		return Request("friend", "GetFriendRepresentativeCharacterList", (object)null, true, OnResFriendRepresentativeCharacterList);
	}
	/// <summary>
	/// The URL segment is "RecommendCharacterBoard" while the wrapper is spelled
	/// RecommandCharacterBoard. Callers use the wrapper name, and the server sees only the route
	/// string.
	/// </summary>
	public bool RecommandCharacterBoard(PkReqCharacterBoardRecommend pkReqCharacterBoardRecommend) {
		return Request("board", "RecommendCharacterBoard", pkReqCharacterBoardRecommend, true, OnResCharacterBoardRecommend); 
	}
	public bool WriteCharacterBoard(PkReqCharacterBoardWrite pkReqCharacterBoardWrite) {
		return Request("board", "WriteCharacterBoard", pkReqCharacterBoardWrite, true, OnResCharacterBoardWrite);
	}
	public bool GetCharacterBoardList(PkReqCharacterBoardList pkReqCharacterBoardList) {
		return Request("board", "GetCharacterBoardList", pkReqCharacterBoardList, true, OnResCharacterBoardList);
	}
	public bool GetCharacterBoardCharacterInfo(PkReqCharacterBoardCharacterInfo pkReqCharacterBoardCharacterInfo) {
		return Request("board", "GetCharacterBoardCharacterInfo", pkReqCharacterBoardCharacterInfo, true, OnResCharacterBoardCharacterInfo);
	}
	public bool ChangeNickname(PkReqChangeNickname pkReqChangeNickname) {
		return Request("player", "ChangeNickname", pkReqChangeNickname, true, OnResChangeNickname);
	}
	/// <summary>
	/// Building, technique and free-charge calls all go to the building controller, including the
	/// cash and gold charge routes.
	/// </summary>
	public bool UpgradeBuilding(PkReqUpgradeBuilding pkReqUpgradeBuilding) {
		return Request("building", "UpgradeBuilding", pkReqUpgradeBuilding, true, OnResUpgradeBuilding);
	}
	public bool UpgradeBuildingTechnique(PkReqUpgradeBuildingTechnique pkReqUpgradeBuildingTechnique) {
		return Request("building", "UpgradeBuildingTechnique", pkReqUpgradeBuildingTechnique, true, OnResUpgradeBuildingTechnique);
	}
	public bool LearnBuildingTechnique(PkReqLearnBuildingTechnique pkReqLearnBuildingTechnique) {
		return Request("building", "LearnBuildingTechnique", pkReqLearnBuildingTechnique, true, OnResLearnBuildingTechnique);
	}
	public bool InitializeSp() {
		return Request("building", "InitializeSp", (object)null, true, OnResInitializeSp);
	}
	public bool RecvFreeChargeCash() {
		return Request("building", "RecvFreeChargeCash", (object)null, true, OnResRecvFreeChargeCash);
	}
	public bool RecvFreeChargeGold() {
		return Request("building", "RecvFreeChargeGold", (object)null, true, OnResRecvFreeChargeGold);
	}
	public bool RefineAwakenMaterial(PkReqRefineAwakenMaterial pkReqRefineAwakenMaterial) {
		return Request("item", "RefineAwakenMaterial", pkReqRefineAwakenMaterial, true, OnResRefineAwakenMaterial);
	}
	public bool GetCartShop() {
		return Request("shop", "GetCartShop", (object)null, true, OnResCartShop);
	}
	public bool RefreshCartShop() {
		return Request("shop", "RefreshCartShop", (object)null, true, OnResRefreshCartShop);
	}
	public bool OpenCartShopSlot() {
		return Request("shop", "OpenCartShopSlot", (object)null, true, OnResOpenCartShopSlot);
	}
	public bool BuyCartShop(PkReqBuyCartShop pkReqBuyCartShop) {
		return Request("shop", "BuyCartShop", pkReqBuyCartShop, true, OnResBuyCartShop);
	}
	public bool CheckGuildName(PkReqCheckGuildName pkReqCheckGuildName) {
		return Request("guild", "CheckGuildName", pkReqCheckGuildName, true, OnResCheckGuildName);
	}
	public bool CreateGuild(PkReqCreateGuild pkReqCreateGuild) {
		return Request("guild", "CreateGuild", pkReqCreateGuild, true, OnResCreateGuild);
	}
	public bool DeleteGuild() {
		return Request("guild", "DeleteGuild", (object)null, true, OnResDeleteGuild);
	}
	public bool GetRecommendGuildList() {
		return Request("guild", "GetRecommendGuildList", (object)null, true, OnResRecommendGuildList);
	}
	public bool GetGuildInfo(PkReqGuildInfo pkReqGuildInfo) {
		return Request("guild", "GetGuildInfo", pkReqGuildInfo, true, OnResGuildInfo);
	}
	public bool JoinGuild(PkReqJoinGuild pkReqJoinGuild) {
		return Request("guild", "JoinGuild", pkReqJoinGuild, true, OnResJoinGuild);
	}
	public bool CancelJoinGuild(PkReqCancelJoinGuild pkReqCancelJoinGuild) {
		return Request("guild", "CancelJoinGuild", pkReqCancelJoinGuild, true, OnResCancelJoinGuild);
	}
	public bool LeaveGuild() {
		return Request("guild", "LeaveGuild", (object)null, true, OnResLeaveGuild);
	}
	public bool AcceptJoinGuild(PkReqAcceptJoinGuild pkReqAcceptJoinGuild) {
		return Request("guild", "AcceptJoinGuild", pkReqAcceptJoinGuild, true, OnResAcceptJoinGuild);
	}
	public bool RejectJoinGuild(PkReqRejectJoinGuild pkReqRejectJoinGuild) {
		return Request("guild", "RejectJoinGuild", pkReqRejectJoinGuild, true, OnResRejectJoinGuild);
	}
	public bool ChangeGuildMemberClass(PkReqChangeGuildMemberClass pkReqChangeGuildMemberClass) {
		return Request("guild", "ChangeGuildMemberClass", pkReqChangeGuildMemberClass, true, OnResChangeGuildMemberClass);
	}
	public bool BanishGuildMember(PkReqBanishGuildMember pkReqBanishGuildMember) {
		return Request("guild", "BanishGuildMember", pkReqBanishGuildMember, true, OnResBanishGuildMember);
	}
	public bool UpdateGuild(PkReqUpdateGuild pkReqUpdateGuild) {
		return Request("guild", "UpdateGuild", pkReqUpdateGuild, true, OnResUpdateGuild);
	}
	public bool GetJoinRequestGuildList() {
		return Request("guild", "GetJoinRequestGuildList", (object)null, true, OnResJoinRequestGuildList);
	}
	public bool LevelUpGuildSkill(PkReqGuildSkillLevelUp pkReqGuildSkillLevelUp) {
		return Request("guild", "LevelUpGuildSkill", pkReqGuildSkillLevelUp, true, OnResGuildSkillLevelUp);
	}
	public bool AttendanceGuild() {
		return Request("guild", "AttendanceGuild", (object)null, true, OnResGuildAttendance);
	}
	public bool RecvGuildAttendanceReward() {
		return Request("guild", "RecvGuildAttendanceReward", (object)null, true, OnResGuildAttendanceReward);
	}
	public bool GetTopGuildList() {
		return Request("guild", "GetTopGuildList", (object)null, true, OnResTopGuildList);
	}
	/// <summary>
	/// Character sales go to the character controller while equipment sales below go to item. The
	/// event types follow the same split.
	/// </summary>
	public bool SellCharacter(PkReqSellCharacter pkReqSellCharacter) {
		return Request("character", "SellCharacter", pkReqSellCharacter, true, OnResSellCharacter);
	}
	public bool SellEquipment(PkReqSellEquipment pkReqSellEquipment) {
		return Request("item", "SellEquipment", pkReqSellEquipment, true, OnResSellEquipment);
	}
	public bool EndScenario(PkReqEndscenario pkReqEndscenario) {
		return Request("player", "EndScenario", pkReqEndscenario, true, OnResEndScenario);
	}
	public bool UnlockCharacterStorageSlot(PkReqUnlockCharacterStorageSlot pkReqUnlockCharacterStorageSlot) {
		return Request("player", "UnlockCharacterStorageSlot", pkReqUnlockCharacterStorageSlot, true, OnResUnlockCharacterStorageSlot);
	}
	public bool UpdateCharacterStorage(PkReqUpdateCharacterStorage pkReqUpdateCharacterStorage) {
		return Request("character", "UpdateCharacterStorage", pkReqUpdateCharacterStorage, true, OnResUpdateCharacterStorage);
	}
	public bool EvolveSummonedCreature(PkReqEvolutionSummonedCreature pkReqEvolutionSummonedCreature) {
		return Request("character", "EvolveSummonedCreature", pkReqEvolutionSummonedCreature, true, OnResEvolutionSummonedCreature);
	}
	public bool GetEventList() {
		return Request("player", "GetEventList", (object)null, true, OnResEventList);
	}
	public bool UpdateTrainingCharacter(PkReqUpdateTrainingCharacter pkReqUpdateTrainingCharacter) {
		return Request("character", "UpdateTrainingCharacter", pkReqUpdateTrainingCharacter, true, OnResUpdateTrainingCharacter);
	}
	public bool RecvTrainingExp(PkReqRecvTrainingExp pkReqRecvTrainingExp) {
		return Request("character", "RecvTrainingExp", pkReqRecvTrainingExp, true, OnResRecvTrainingExp);
	}
	/// <summary>
	/// Takes no packet and posts to dungeon/Revive; the reply arrives on OnResDungeonRevive.
	/// </summary>
	public bool Revive() {
		return Request("dungeon", "Revive", (object)null, true, OnResDungeonRevive);
	}
	public bool RecvBillingItem(PkReqRecvBillingItem pkReqRecvBillingItem) {
		return Request("shop", "RecvBillingItem", pkReqRecvBillingItem, true, OnResRecvBillingItem);
	}
	public bool GetWishSpringInfo() {
		return Request("shop", "GetWishSpringInfo", (object)null, true, OnResWishSpringInfo);
	}
	public bool UseWishSpring(PkReqUseWishSpring pkReqUseWishSpring) {
		return Request("shop", "UseWishSpring", pkReqUseWishSpring, true, OnResUseWishSpring);
	}
	public bool EndContentTutorial(PkReqEndContentTutorial pkReqEndContentTutorial) {
		return Request("player", "EndContentTutorial", pkReqEndContentTutorial, true, OnResEndContentTutorial);
	}
	public bool UseHeroPiece(PkReqUseHeroPiece pkReqUseHeroPiece) {
		return Request("item", "UseHeroPiece", pkReqUseHeroPiece, true, OnResUseHeroPiece);
	}
	public bool CheckPurchasableShopProduct(PkReqPurchasableShopProduct pkReqPurchasableShopProduct) { 
		return Request("shop", "CheckPurchasableShopProduct", pkReqPurchasableShopProduct, true, OnResPurchasableShopProduct);
	}
	public bool InviteFriend(PkReqInviteFriend pkReqInviteFriend) {
		return Request("friend", "InviteFriend", pkReqInviteFriend, true, OnResInviteFriend);
	}
	public bool UpdateReviewState(PkReqUpdateReviewState pkReqUpdateReviewState) {
		return Request("player", "UpdateReviewState", pkReqUpdateReviewState, true, OnResUpdateReviewState);
	}
	public bool GetEquipmentInfo(PkReqEquipmentInfo pkReqEquipmentInfo) {
		return Request("item", "GetEquipmentInfo", pkReqEquipmentInfo, true, OnResEquipmentInfo);
	}
	public bool GetBillingList() {
		return Request("shop", "GetBillingList", (object)null, true, OnResBillingList);
	}
	public bool GetTopDungeonUseCharacterInfo(PkReqTopDungeonUseCharacterInfo pkReqTopDungeonUseCharacterInfo) {
		return Request("dungeon", "GetTopDungeonUseCharacterInfo", pkReqTopDungeonUseCharacterInfo, true, OnResTopDungeonUseCharacterInfo);
	}
	public bool GetAttendanceReward() {
		return Request("player", "GetAttendanceReward", (object)null, true, OnResAttendanceReward);
	}
	public bool GetSpecialGachaData() {
		return Request("shop", "GetSpecialGachaData", (object)null, true, OnResSpecialGachaData);
	}
	/// <summary>
	/// The guild dungeon routes live under the guild controller, not dungeon, even though the
	/// packets mention dungeons.
	/// </summary>
	public bool GetGuildDungeonInfo() {
		return Request("guild", "GetGuildDungeonInfo", (object)null, true, OnResGuildDungeonInfo);
	}
	public bool GetGuildRepresentativeCharacterList() {
		return Request("guild", "GetGuildRepresentativeCharacterList", (object)null, true, OnResGuildRepresentativeCharacterList);
	}
	public bool GetGuildDungeonMemberInfoList() {
		return Request("guild", "GetGuildDungeonMemberInfoList", (object)null, true, OnResGuildDungeonMemberInfoList);
	}
	public bool StartGuildDungeon(PkReqStartGuildDungeon pkReqStartGuildDungeon) {
		return Request("guild", "StartGuildDungeon", pkReqStartGuildDungeon, true, OnResStartGuildDungeon);
	}
	public bool EndGuildDungeon(PkReqEndGuildDungeon pkReqEndGuildDungeon) {
		return Request("guild", "EndGuildDungeon", pkReqEndGuildDungeon, true, OnResEndGuildDungeon);
	}
	public bool GetGuildDungeonRankingList() {
		return Request("guild", "GetGuildDungeonRankingList", (object)null, true, OnResGuildDungeonRankingList);
	}
	public bool GetGuildDungeonIndividualRankingList() {
		return Request("guild", "GetGuildDungeonIndividualRankingList", (object)null, true, OnResGuildDungeonIndividualRankingList);
	}
	public bool UseSeasonEventRandomBox(PkReqSeasonEventRandomBox pkReqSeasonEventRandomBox) {
		return Request("shop", "UseSeasonEventRandomBox", pkReqSeasonEventRandomBox, true, OnResSeasonEventRandomBox);
	}
	public bool GetPopularCharacterList() {
		return Request("character", "GetPopularCharacterList", (object)null, true, OnResPopularCharacterList);
	}
	public bool GetRouletteEventInfo() {
		return Request("shop", "GetRouletteEventInfo", (object)null, true, OnResRouletteEventInfo);
	}
	public bool UseRoulette(PkReqUseRoulette pkReqUseRoulette) {
		return Request("shop", "UseRoulette", pkReqUseRoulette, true, OnResUseRoulette);
	}
	/// <summary>
	/// Posts to the method "StartPelrilioBilling". The wrapper's capitalisation differs from the
	/// route, which is the string that reaches the server.
	/// </summary>
	public bool StartPELRILIOBilling(PkReqStartPelrilioBilling pkReqStartPelrilioBilling) {
		return Request("shop", "StartPelrilioBilling", pkReqStartPelrilioBilling, true, OnResStartPelrilioBilling);
	}
	#endregion
	#region Private Methods
	/// <summary>
	/// BitConverter yields the eight bytes of the value in the machine's byte order, so the server
	/// must read them the same way. The bytes then go through AESEncrypt.Encode and are
	/// Base64-encoded to fit a form field.
	/// </summary>
	private string EncodeHeader(long param) {
		var headerBytes = BitConverter.GetBytes(param);
		headerBytes = AESEncrypt.Encode(headerBytes, 0, headerBytes.Length);
		return Convert.ToBase64String(headerBytes);
	}
	/// <summary>
	/// String variant for the account key: UTF-8 bytes, then the same encode and Base64 steps.
	/// </summary>
	private string EncodeHeader(string param) {
		var headerBytes = System.Text.Encoding.UTF8.GetBytes(param);
		headerBytes = AESEncrypt.Encode(headerBytes, 0, headerBytes.Length);
		return Convert.ToBase64String(headerBytes);
	}
	/// <summary>
	/// ProtocolSerializer writes the packet into a MemoryStream. GetBuffer returns the stream's
	/// whole backing array, which can be longer than what was written, so only memoryStream.Length
	/// bytes are passed to AESEncrypt.Encode.
	/// </summary>
	private string EncodeBody<T>(T body) {
		var memoryStream = new System.IO.MemoryStream();
		new ProtocolSerializer().Serialize(memoryStream, body);
		var bodyBytes = AESEncrypt.Encode(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
		return Convert.ToBase64String(bodyBytes);
	}
	/// <summary>
	/// Builds the form fields for one call. ver is always present, header calls add seq, accountuid
	/// and accountkey, and body is added only for a non-null packet. It returns null only when a
	/// header is required and AccountKey is empty.
	/// </summary>
	private Dictionary<string, string> MakeRequestParam<T>(T body, bool isIncludeHeader) {
		var param = new Dictionary<string, string>();
		param.Add("ver", BuildConfig.inst.appVersion);
		if (isIncludeHeader) {
			if (string.IsNullOrEmpty(AccountKey)) {
				DalnoTix.LogError("failed make request url : account key is empty.", true);
				return null; //로그인도 안되어있는데 주고받을 패킷이 있을리가 없음.
			}
			// seq is consumed here, when the fields are built, not when the server accepts them. A
			// resend reuses this dictionary and so repeats the same number.
			param.Add("seq", m_packetSeq.ToString());
			m_packetSeq++;
			param.Add("accountuid", EncodeHeader(AccountUid));
			param.Add("accountkey", EncodeHeader(AccountKey));
		}
		if (body != null) {
			param.Add("body", EncodeBody(body));
		}
		return param;
	}
	// 컨트롤러, 메소드, request body, 헤더 유무, 응답 핸들러
	private bool Request<T, T2>(string controller, string method, T body, bool isIncludeHeader, Action<T2> action, bool isImmediatelyIndicator = false) {
		// A waiting request already in flight makes this return false with nothing logged or sent.
		// Otherwise the URL is built, the packet's public fields are logged, and then the form
		// fields are made.
		if (m_isWait) {
			return false;
		}
		// Example: controller "quest" and method "AcceptQuest" give the path /quest/AcceptQuest on
		// the address from BuildFlag.GetServerAddress.
		var url = string.Format(httpProtocol, BuildFlag.GetServerAddress(), controller, method);
		var paramType = typeof(T);
		// GetFields lists only public fields, so packet members declared as properties do not
		// appear in this log line.
		var paramFields = paramType.GetFields();
		var reqStr = "Request " + url;
		foreach(var field in paramFields) {
			reqStr += ", ";
			reqStr += field.Name;
			reqStr += ":";
			reqStr += field.GetValue(body);
		}
		Debug.Log(reqStr);
		// A null result means a header was needed without a key. No coroutine starts and m_isWait
		// is untouched.
		var param = MakeRequestParam(body, isIncludeHeader);
		if (param == null) {
			return false;
		}
		// StartCoroutine runs the coroutine up to its first yield at once, so m_isWait is already
		// set when this returns true.
		StartCoroutine(CoroutineRequest(url, param, controller, method, action, true, isImmediatelyIndicator));
		return true;
	}
	/// <summary>
	/// Same URL building, logging and field building as Request, but without the m_isWait check and
	/// with isProcessWait false. It can therefore run alongside a waiting request and never changes
	/// m_isWait.
	/// </summary>
	private bool RequestNoWait<T, T2>(string controller, string method, T body, bool isIncludeHeader, Action<T2> action) {
		var url = string.Format(httpProtocol, BuildFlag.GetServerAddress(), controller, method);
		var paramType = typeof(T);
		var paramFields = paramType.GetFields();
		var reqStr = "Request " + url;
		foreach (var field in paramFields) {
			reqStr += ", ";
			reqStr += field.Name;
			reqStr += ":";
			reqStr += field.GetValue(body);
		}
		Debug.Log(reqStr);
		var param = MakeRequestParam(body, isIncludeHeader);
		if (param == null) {
			return false;
		}
		StartCoroutine(CoroutineRequest(url, param, controller, method, action, false, false));
		return true;
	}
	/// <summary>
	/// isProcessWait decides whether m_isWait is set and cleared and whether timeout callbacks
	/// fire. Each resend action handed to a handler restarts this coroutine with the same url,
	/// fields, controller, method and response delegate.
	/// </summary>
	private IEnumerator CoroutineRequest<T>(string url, Dictionary<string, string> param, string controller, string method, Action<T> action, bool isProcessWait, bool isImmediatelyIndicator) {
		if (isProcessWait) {
			m_isWait = true;
		}
		var www = new WWWForm();
		foreach (var dic in param) {
			www.AddField(dic.Key, dic.Value);
		}
		// Giving WWW a WWWForm makes it post the fields as a form body.
		var webReq = new WWW(url, www);
		float sumTime = 0.0f;
		bool isTimeout = false;
		if (OnRequest != null) {
			OnRequest(isProcessWait, isImmediatelyIndicator);
		}
		// Elapsed time is summed from Time.deltaTime and checked before each addition, so the
		// limit is in seconds of frame time and the loop can run one frame past it. Example: with
		// a limit of 10 at 60 frames per second, the timeout triggers after about 601 frames.
		while (!webReq.isDone) {
			if(sumTime > BuildFlag.GameServerTimeOut) {
				isTimeout = true;
				break;
			}
			sumTime += Time.deltaTime;
			yield return 0;
		}
		if (OnResponse != null) {
			OnResponse(isProcessWait);
		}
		if (!isTimeout) {
			if (string.IsNullOrEmpty(webReq.error)) { // 보내고 받는 과정의 rawbyte 전송이 성공했을 경우.
				// The flag is cleared before any handler runs, so response handlers and error
				// handlers can start a new Request themselves.
				if (isProcessWait) {
					m_isWait = false;
				}
				var gameServerError = string.Empty;
				// A reply that transferred fine can still carry a server error in the
				// GAMESERVERERROR header. An absent or empty header means a normal packet.
				webReq.responseHeaders.TryGetValue("GAMESERVERERROR", out gameServerError);
				if (string.IsNullOrEmpty(gameServerError)) {
					ProcessPacket(webReq, action);
				}
				else {
					// m_isWait is already clear here, even when a resend action is offered.
					ProcessGameServerError(gameServerError, webReq.text, controller, method, isProcessWait, () => StartCoroutine(CoroutineRequest(url, param, controller, method, action, isProcessWait, isImmediatelyIndicator)));
				}
			}
			else { // if it has error
				// ProcessHttpError returns false only for a 503 handed to OnRequestTimeout.
				// m_isWait then stays set until the resend runs, keeping other waiting requests
				// out meanwhile.
				if (ProcessHttpError(webReq, controller, method, isProcessWait, () => StartCoroutine(CoroutineRequest(url, param, controller, method, action, isProcessWait, isImmediatelyIndicator)))) {
					if (isProcessWait) {
						m_isWait = false;
					}
				}
			}
		}
		else {
			// Client-side timeout. m_isWait is left set on this path, so a waiting request keeps
			// blocking Request and the queue until the resend completes. A no-wait request simply
			// ends with no callback.
			if (OnRequestTimeout != null && isProcessWait) {
				OnRequestTimeout(controller, method, () => StartCoroutine(CoroutineRequest(url, param, controller, method, action, isProcessWait, isImmediatelyIndicator)), "Timeout");
			}
		}
	}
	/// <summary>
	/// Decodes one reply. With a NOTIFYOFFSET header the body holds two encoded parts: bytes before
	/// the offset are the response of type T, and bytes from the offset on are a PkNotifyInfo.
	/// Example: a 300-byte body with offset 240 decodes bytes 0 to 239 as T and 240 to 299 as the
	/// notice. Without the header the whole body is T.
	/// </summary>
	private void ProcessPacket<T>(WWW www, Action<T> action) {
		var notifyOffsetBuf = string.Empty;
		var notifyOffset = www.responseHeaders.TryGetValue("NOTIFYOFFSET", out notifyOffsetBuf) ? int.Parse(notifyOffsetBuf) : -1;
		var decodeBytes1 = AESEncrypt.Decode(www.bytes, 0, notifyOffset < 0 ? www.bytes.Length : notifyOffset);
		var memoryStream = new System.IO.MemoryStream(decodeBytes1);
		// The packet is deserialized even when action is null. A reply with no subscribers
		// therefore still parses, and its notice part is still raised.
		var resBody = (T)new ProtocolSerializer().Deserialize(memoryStream, null, typeof(T));
		if(action != null) {
			var resType = typeof(T);
			var resFields = resType.GetFields();
			// action.ToString() gives the delegate's type name, not the handler's, so the log line
			// names the Action type of the response.
			var resStr = "Recieve " + action.ToString();
			foreach (var field in resFields) {
				resStr += ", ";
				resStr += field.Name;
				resStr += ":";
				resStr += field.GetValue(resBody);
			}
			Debug.Log(resStr);
			// The response handler always runs before OnNotifyInfo is raised for the same reply.
			action(resBody);
		}
		if (notifyOffset >= 0) {
			var decodeBytes2 = AESEncrypt.Decode(www.bytes, notifyOffset, www.bytes.Length - notifyOffset);
			memoryStream = new System.IO.MemoryStream(decodeBytes2);
			var resBody2 = (PkNotifyInfo)new ProtocolSerializer().Deserialize(memoryStream, null, typeof(PkNotifyInfo));
			if(OnNotifyInfo != null) {
				OnNotifyInfo(resBody2);
			}
		}
	}
	/// <summary>
	/// Enum.Parse turns the header text, a HeaderErrorCode name or number, into the enum value.
	/// Five codes raise their own event, GameServerError raises nothing, and any other code goes to
	/// OnError without a resend action.
	/// </summary>
	private void ProcessGameServerError(string gameServerError, string errorMsg, string controller, string method, bool isProcessWait, Action resendAction) {
		var headerErrorCode = (HeaderErrorCode)Enum.Parse(typeof(HeaderErrorCode), gameServerError);
		switch(headerErrorCode) {
		case HeaderErrorCode.GameServerError:
			break;
		case HeaderErrorCode.InvalidSession:
			if(OnInvalidSession != null) {
				OnInvalidSession((int)headerErrorCode);
			}
			break;
		case HeaderErrorCode.InvalidVersion:
			if (OnVersionError != null) {
				OnVersionError();
			}
			break;
		case HeaderErrorCode.InvalidSeq:
			if(OnInvalidSeq != null) {
				OnInvalidSeq((int)headerErrorCode);
			}
			break;
		case HeaderErrorCode.Timeout:
			// Only waiting requests are offered a resend, and the reason string is the enum name.
			if(OnRequestTimeout != null && isProcessWait) {
				OnRequestTimeout(controller, method, resendAction, headerErrorCode.ToString());
			}
			break;
		case HeaderErrorCode.MaintenanceDownlCmd:
			if(OnServerMaintenance != null) {
				OnServerMaintenance(errorMsg);
			}
			break;
		default:
			if(OnError != null) {
				OnError((int)headerErrorCode, gameServerError, controller, method, null);
			}
			break;
		}
	}
	/// <summary>
	/// Returns whether the caller should clear m_isWait. The status code comes from the STATUS
	/// response header: a line like "HTTP/1.1 503 Service Unavailable" splits on spaces, and its
	/// second token gives 503. With no headers at all the code stays -1.
	/// </summary>
	private bool ProcessHttpError(WWW www, string controller, string method, bool isProcessWait, Action resendAction) {
		// Errors for the chat server list call are only logged, matching its no-wait use, and the
		// caller is told to go on normally.
		if (method == "getchatserverlist") {
			DalnoTix.LogError(string.Format("skipped process http error [{0}.{1}]", controller, method), true);
			return true;
		}
		int statusCode = -1;
		if (www.responseHeaders.Count > 0) {
			var statusCodeStr = www.responseHeaders["STATUS"].Split(' ');
			if (statusCodeStr.Count() >= 2) {
				statusCode = int.Parse(statusCodeStr[1]);
			}
		}

		switch (statusCode) {
			// A 503 is offered as a resendable timeout only for waiting requests that have a
			// subscriber. Otherwise it breaks out and returns true without raising OnError.
			case ((int)System.Net.HttpStatusCode.ServiceUnavailable):
				if (OnRequestTimeout != null && isProcessWait) {
					OnRequestTimeout(controller, method, resendAction, statusCode.ToString());
					return false;
				}
				break;
			default:
				// Every other status, including -1, reaches OnError together with the resend
				// action, unlike server-header errors.
				if(OnError != null) {
					OnError(statusCode, www.error, controller, method, resendAction);
				}
				break;
		}

		return true;
	}
	/// <summary>
	/// Runs for every login reply through the subscription made in Awake. Success stores the server
	/// uid and restarts the sequence at 0, so the next header request sends seq 0. Any other result
	/// clears the id and key, so header requests are refused until the next Login.
	/// </summary>
	private void DefaultResLoginAction(PkResLogin resLogin) {
		if(resLogin.Result == PacketResultCode.Success) {
			AccountUid = resLogin.Uid;
			m_packetSeq = 0;
		}
		else {
			DalnoTix.LogError(string.Format("failed default res login[Id({0})] : ResultCode({1})", AccountId, resLogin.Result), true);
			AccountId = string.Empty;
			AccountKey = string.Empty;
		}
	}
	/// <summary>
	/// Nothing is dequeued while a waiting request is in flight. Otherwise one entry leaves the
	/// queue and runs, so a queued call that issues a Request sets m_isWait and holds back the next
	/// entry until its reply arrives.
	/// </summary>
	private void UpdateReqQueue() {
		if (m_isWait) {
			return;
		}
		if (m_reqQueue.Count > 0) {
			var request = m_reqQueue.Dequeue();
			if(request != null) {
				request();
			}
		}
	}
	#endregion
	#region Unity Methods
	/// <summary>
	/// Subscribing here puts DefaultResLoginAction in OnResLogin ahead of any handler added after
	/// Awake, so it runs first for those.
	/// </summary>
	void Awake() {
		OnResLogin += DefaultResLoginAction;
	}
	/// <summary>
	/// The check is a case-sensitive substring test, so any config name containing "Dev", such as
	/// "MyDevBuild", stays on http.
	/// </summary>
	void Start()
	{
		if(BuildConfig.inst.BuildConfigName.Contains("Dev") == false) {
			httpProtocol = "https://{0}/{1}/{2}";
		}
	}

	/// <summary>
	/// Drives the request queue, so queued calls go out only on frames when this object is updated.
	/// </summary>
	void Update() {
		UpdateReqQueue();
	}
	#endregion
}
