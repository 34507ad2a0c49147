/*
 * Bridges the game to a native Android SDK and to a Google Play Games plugin through
 * AndroidJavaObject calls. EGLSManager picks platform values from BuildConfig.inst.platformType
 * and starts the SDK in Init. It then sends login, purchase and enter-game requests to the current
 * Unity activity. Results come back through its public on... methods, which store account keys,
 * run the saved login callback, or settle the pending order through ShopManager. Init has to run
 * before any method that calls instance. DaGooglePlayGamesManager fetches a Java singleton plugin,
 * tracks sign-in state, and caches achievement states parsed from JSON replies, which
 * CompleteGoogleAchievement checks before it unlocks anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

using ProjectRpg;
using StoveSDK;
using System.Diagnostics;
public class EGLSManager : MonoBehaviour, IPlatformManager {
  private AndroidJavaClass _class;
  /// <summary>
  /// Both stay null until Init runs, and instance is the activity that receives every SDK request,
  /// so ShowLoginPanel, InvokeRequestPurchase and OnEnterGame throw NullReferenceException if
  /// called before Init.
  /// </summary>
  private AndroidJavaObject instance;

  /// <summary>
  /// Set by InvokeRequestLogin and run by onLoginProcess on a success code; it is never cleared, so
  /// any later successful login result runs it again.
  /// </summary>
  Action m_onActionSuccessLogin = null;

  public event Action                  OnActionSuccessStoveSetCharacter    = null;
  public event Action<List<MarketItemInfo>>  OnActionSuccessStoveGetMarketItemList = null;
  public event Action<DaStoveManager.AccountType>   OnActionSetAccountType       = null;

  // EGLS pay
  public string m_currentCPOrder = string.Empty;
  /// <summary>
  /// Order and item ID are set together by InvokeRequestPurchase and blanked by the pay error and
  /// cancel handlers; onClientPayFinish blanks only the item ID and reads the order to claim the
  /// item.
  /// </summary>
  private string m_currentItemID = string.Empty;

  /// <summary>
  /// Rebuilt on each LoadInappPurchases call; this same list instance is handed to
  /// OnActionSuccessStoveGetMarketItemList subscribers, so a later reload clears and refills the
  /// list they already hold.
  /// </summary>
  private readonly List<MarketItemInfo> m_marketItemInfos = new List<MarketItemInfo>();

  /// <summary>
  /// Maps the build's platform type to the SDK game ID; a platform type outside the three listed
  /// falls back to the GOOGLE value.
  /// </summary>
  public string GameID{
    get{
      if(BuildConfig.inst.platformType == PLATFORM_TYPE.APPLE){
        return "1001";
      }else if(BuildConfig.inst.platformType == PLATFORM_TYPE.GOOGLE){
        return "1002";
      }else if(BuildConfig.inst.platformType == PLATFORM_TYPE.MYCARD){
        return "1003";
      }
      return "1002";
      
    }
  }

  /// <summary>
  /// Every branch returns the same symbol, so prices display with "$" on all platforms.
  /// </summary>
  public string DisplayedCurrency{
    get{
      if(BuildConfig.inst.platformType == PLATFORM_TYPE.APPLE){
        return "$";

      }else if(BuildConfig.inst.platformType == PLATFORM_TYPE.GOOGLE){
        return "$";
        
      }else if(BuildConfig.inst.platformType == PLATFORM_TYPE.MYCARD){
        return "$";
      }
      return "$";
      
    }
  }

  /// <summary>
  /// These getter-only auto-properties, like IsEnableStovePush, get no value anywhere in this
  /// class, so they keep their defaults (false, null, or the first enum member).
  /// </summary>
  public DaStoveManager.AccountType  LoginAccountType{get;}
  public Dictionary<string,string>    ConfigInfos        {get;}
  public bool                            IsValidServerList  {get;}
  public Action                        OnActionSetConfigInfos {get;set;}

  public static bool IsLogin {get; private set;}

  void Awake ()
  {
      // Keeps this object alive across scene loads, so the activity handle, saved login callback
      // and pending order survive a scene change.
      DontDestroyOnLoad (gameObject);
  }

  // Use this for initialization
  void Start () {
    
  }

  public bool  IsEnableStovePush { get; }

  /// <summary>
  /// Returns the raw price string for the current platform, falling back to the Apple price for any
  /// other platform type; callers parse or forward it.
  /// </summary>
  public string GetPlatformProductPrice(ShopData shopData){
    if(BuildConfig.inst.platformType == PLATFORM_TYPE.APPLE){
      return shopData.PriceAppleStore;

    }else if(BuildConfig.inst.platformType == PLATFORM_TYPE.GOOGLE){
      return shopData.PricePlayStore;
      
    }else if(BuildConfig.inst.platformType == PLATFORM_TYPE.MYCARD){
      return shopData.PriceMyCard;
    }
    return shopData.PriceAppleStore;
  }


  /// <summary>
  /// Only shop items with a non-empty PricePlayStore are offered, whatever the platform, and each
  /// entry gets amount 1, price tier 1 and no cash price.
  /// </summary>
  public void LoadInappPurchases(){

    m_marketItemInfos.Clear();
    ShopData[] items = Singleton<GameData>.Instance.ShopDataList;
    foreach(var item in items){
      DalnoTix.Log("LoadInappPurchases shopitem" + item.MarketID);

      if( !string.IsNullOrEmpty(item.PricePlayStore)){
        var itemInfo = new MarketItemInfo();
        itemInfo.MarketId = item.MarketID;
        itemInfo.MarketItemId =  item.MarketID;
        itemInfo.Currency =  DisplayedCurrency;
        itemInfo.GameId = GameID;
        itemInfo.ItemId =  item.ID + "";
        itemInfo.Amount = 1;
        // Parsed with the invariant culture so "4.99" reads as 4.99 under any device locale; an
        // empty or non-numeric platform price throws FormatException and aborts the load before
        // subscribers are notified.
        itemInfo.Price = float.Parse(GetPlatformProductPrice(item), CultureInfo.InvariantCulture);
        itemInfo.PriceCash = 0;
        itemInfo.PriceTier = 1;

        // The product row supplies the localized display name through GetString.
        var data = Singleton<GameData>.Instance.GetShopProductData(item.Product);
        itemInfo.Name = Singleton<GameData>. Instance.GetString(data.ProductName);
        m_marketItemInfos.Add(itemInfo);
        DalnoTix.Log("LoadInappPurchases inapp purchase product" + item.MarketID);
      }
    }

    // Subscribers are notified once, after the loop, even when no item qualified and the list is
    // empty.
    if( OnActionSuccessStoveGetMarketItemList != null )
    {
      OnActionSuccessStoveGetMarketItemList( m_marketItemInfos );
    }
  }

  /// <summary>
  /// Chooses the pay channel from the platform the same way GameID does, then calls InitEGLS on the
  /// current activity with debug off.
  /// </summary>
  public void Init()
  {
  
    string phyPaychannel = "1002";

    if(BuildConfig.inst.platformType == PLATFORM_TYPE.APPLE){
      phyPaychannel = "1001";

    }else if(BuildConfig.inst.platformType == PLATFORM_TYPE.GOOGLE){
      phyPaychannel = "1002";
      
    }else if(BuildConfig.inst.platformType == PLATFORM_TYPE.MYCARD){
      phyPaychannel = "1003";
    }

    bool isDebug = false;
    _class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    if (_class == null) {
        UnityEngine.Debug.LogError("Error!!!");
    } else {
    instance = _class.GetStatic<AndroidJavaObject>("currentActivity");

    instance.Call("InitEGLS",phyPaychannel,isDebug);
    UnityEngine.Debug.Log("initSDK!!!");
    }
  }

  void InitInvokeResultActions()
  {
    DalnoTix.Log("EGLSManager InitInvokeResultActions");
  }


  public bool IsDebugModeMember(string no)
  {
    return false;
  }

  public string GetConfigInfo(string key)
  {
      return string.Empty;
  }
  /// <summary>
  /// The callback is stored before the panel opens so the later onLoginProcess result can run it.
  /// </summary>
  public void InvokeRequestLogin(Action onActionSuccessLogin)
  {
    m_onActionSuccessLogin = onActionSuccessLogin;
    DalnoTix.Log("EGLSManager InvokeRequestLogin");
  
    ShowLoginPanel();
  }


  public void ShowLoginPanel(){
    instance.Call("eglsShowLogin",false);
  }

  /// <summary>
  /// Like the UI launch, character, and push methods below, this only logs: nothing is sent to the
  /// SDK, and push onResult callbacks are never invoked.
  /// </summary>
  public void InvokeRequestLogOut()
  {
    DalnoTix.Log("EGLSManager InvokeRequestLogOut");
 
  }


  public void InvokeRequestLaunchUi(StoveLaunchUI type)
  {
    DalnoTix.Log("EGLSManager InvokeRequestLaunchUi");
 }


  public void InvokeRequestLaunchUiPopUpNoticeManual(DaStoveManager.NoticeType noticeIndex)
  {
    DalnoTix.Log("EGLSManager InvokeRequestLaunchUiPopUpNoticeManual");
 
  }

  /// <summary>
  /// Raised by onLoginCancel; onLoginProcess sets it to null on success, dropping every subscriber,
  /// so cancel handlers must be attached again for each login attempt.
  /// </summary>
  public event Action onActionLoginCancel;

  /// <summary>
  /// Looks up the shop entry, gathers the platform price, store product ID and localized name,
  /// records the order, then opens the SDK paying UI; the outcome arrives through
  /// onClientPayFinish, onClientPayError or onClientPayCancel.
  /// </summary>
  public void InvokeRequestPurchase(string itemId, string cpOrder)
  { 
    DalnoTix.Log("EGLSManager InvokeRequestPurchase");

    // Enum.Parse accepts a ShopDataID member name or a numeric string; anything else throws
    // ArgumentException before any order state is touched.
    var shopDataID = (ShopDataID)Enum.Parse(typeof(ShopDataID),itemId );
    var item = Singleton<GameData>.Instance.ShopDatas.GetData(shopDataID);

    int payChannel = 2;//2 구글 1003 마이카드
    string amount = GetPlatformProductPrice(item);
    string productId = item.InappPurchaseProductID;
    string productName = Singleton<GameData>.Instance.GetString(Singleton<GameData>.Instance.ShopProductDatas.GetData(item.Product).ProductName);
    string cpOrderInfo = cpOrder;
    bool isSandboxMode = false;
    string WePartnerNo = string.Empty;

    // Saved here because the pay-finish handler claims the item by this order rather than by
    // anything in its msg.
    m_currentCPOrder = cpOrder;
    m_currentItemID = itemId;

    DalnoTix.Log("EGLSManager InvokeRequestPurchase paychannel="+payChannel+" amount="+amount+" productId="+productId+" productName="+productName+ " cpOrderInfo="+cpOrderInfo+" isSandboxMode="+isSandboxMode);

    instance.Call("eglsShowPayingUI", amount, productId, productName, cpOrderInfo, payChannel, isSandboxMode, WePartnerNo);
  }

  public void InvokeRequestSetCharacter(long characterNo)
  {
    DalnoTix.Log("EGLSManager InvokeRequestSetCharacter");
  
  }

  /**
   * 5.0 PUSH 지원함수
   * 푸시정보 조회 지원함수
   */
  public void  InvokeRequestGetPushInfo(Action<bool> onResult)
  {
    DalnoTix.Log("EGLSManager InvokeRequestGetPushInfo");

  }

  /**
   * 5.0 PUSH 지원함수
   * 푸시정보 변경 지원함수
   */
  public void InvokeRequestSetPushInfo(bool isActive, Action<bool> onResult)
  {
    DalnoTix.Log("EGLSManager InvokeRequestSetPushInfo");

  }

  public void InvokeRequestGetMarketItemList()
  {
    DalnoTix.Log("EGLSManager InvokeRequestGetMarketItemList");

    // The list is built synchronously from local shop data, so the item-list event fires before
    // this method returns.
    LoadInappPurchases();
  }

  /// <summary>
  /// The callbacks below only log their message and change no state.
  /// </summary>
  public void onRequestPermissionsResult(string msg){
    DalnoTix.Log("onRequestPermissionsResult!!! "+msg);
  }

  public void onActivityResult(string msg){
    DalnoTix.Log("onActivityResult!!! "+msg);
  }

  public void onInitSDK(string msg){
    DalnoTix.Log("onInitSDK!!! "+msg);
  }

  public void onTokenFailure(){
    DalnoTix.Log("onTokenFailure!!! ");
  }

  /// <summary>
  /// Expects msg as "code;accountUid;accountId": "0;u1;a1" stores u1 as AccountKey and a1 as
  /// AccountID. Any code other than "0" logs and returns without touching player info or callbacks.
  /// A success code with fewer than three fields throws IndexOutOfRangeException.
  /// </summary>
  public void onLoginProcess(string msg){
    DalnoTix.Log("onLoginProcess!!! "+msg);

    string[] result = msg.Split(';');

      var resultCode = result[0];
    if(!resultCode.Equals("0")){
      DalnoTix.Log("onLoginProcess!!! Login failed. ");
      return;
    }

    var accountUid = result[1];
    var accountId = result[2];  

    Singleton<PlayerInfo>. Instance.AccountKey = accountUid;
    Singleton<PlayerInfo>.Instance.AccountID  = accountId;


    // Cancel subscribers are dropped before the success callback runs, so a handler attached
    // inside that callback survives.
    onActionLoginCancel = null;

    if( m_onActionSuccessLogin != null )
      m_onActionSuccessLogin();
  }

  public void onLoginCancel(string msg){
    DalnoTix.Log("onLoginCancel!!!");
    if(onActionLoginCancel!=null){
      onActionLoginCancel();
    }
  }

  /// <summary>
  /// Uses the order saved by the latest InvokeRequestPurchase, not msg, and leaves m_currentCPOrder
  /// set until a new purchase, error or cancel replaces it.
  /// </summary>
  public void onClientPayFinish(string msg){// 결제성공 시 수령 후 결제 종료 (아이템 interface 요청해서 수령.)
      DalnoTix.Log("onClientPayFinish!!! "+ m_currentCPOrder);
     // PreBuy Item
     Singleton<ShopManager>.Instance.SetWaitBillingState(false);
     Singleton<ShopManager>.Instance.ReqBillingItem(m_currentCPOrder);
            
     m_currentItemID = string.Empty;
  }

  public void onClientPayError(string msg){ // 결제실패시 종료.
      DalnoTix.Log("onClientPayError!!!");
      // msg is ignored; the billing wait is lifted and the pending order forgotten, so a late
      // finish would claim an empty order.
      Singleton<ShopManager>.Instance.SetWaitBillingState(false);
     m_currentCPOrder = string.Empty;
     m_currentItemID = string.Empty;

  }

  public void onClientPayCancel(string msg){ // 결제취소시 종료 .
      DalnoTix.Log("onClientPayCancel!!!");
      // Same cleanup as the error path: wait state off, order and item ID blanked.
      Singleton<ShopManager>.Instance.SetWaitBillingState(false);
            m_currentCPOrder = string.Empty;
            m_currentItemID = string.Empty;
  }

  public void OnEnterGame(){

    // google analytics
    Firebase.Analytics.FirebaseAnalytics.LogEvent(
      Firebase.Analytics.FirebaseAnalytics.EventLogin
      );

    // Requires Init to have run, since instance is used without a null check.
    instance.Call("onEnterGame");
  }

  /// <summary>
  /// Nine tutorial scenarios map to fixed analytics-style labels; any other ID yields its enum name
  /// through ToString.
  /// </summary>
  public string GetScenarioIdDesc(ScenarioID id)
  {
      switch (id)
      {
          case ScenarioID.TutorialScenario01:
              return "Tuto:SummonWithMoonstone01";
          case ScenarioID.TutorialScenario02:
              return "Tuto:SummonWithRubyAndGetGold";
          case ScenarioID.TutorialScenario03:
              return "Tuto:Combat01";
          case ScenarioID.TutorialScenario04:
              return "Tuto:SummonWithMoonstone02";
          case ScenarioID.TutorialScenario05:
              return "Tuto:Equipments01";
          case ScenarioID.TutorialScenario06:
              return "Tuto:Equipments02";
          case ScenarioID.TutorialScenario07:
              return "Tuto:Combat02";
          case ScenarioID.TutorialScenario08:
              return "Tuto:Hero01";
          case ScenarioID.TutorialScenario09:
              return "Tuto:Quest01";
          default:
              return id.ToString();
      }

  }
}

/// <summary>
/// Most calls check m_plugin and only log when it is null, so the class degrades to doing nothing
/// when the plugin was never obtained.
/// </summary>
public class DaGooglePlayGamesManager : Singleton<DaGooglePlayGamesManager>
{
    // Gameservice ResponseCodeStatus
    private const string ResponseCodeStatus = "status";
    // GameService.ResultOK 와 동일
    private const string ResultOk = "OK";
    // GameService.ResultFail 와 동일
    private const string ResultFail = "Fail";

    private AndroidJavaObject m_plugin = null;
    private bool m_isLogin = false;
    private readonly System.Collections.Generic.Dictionary<string, GoogleAchievementInfo> m_googleAchievementDictionary = new System.Collections.Generic.Dictionary<string, GoogleAchievementInfo>();

    public event Action<bool> OnLogin = null;
    public event Action OnLoadAchievements = null;

    public bool IsActive
    {
        // True in the editor or on Android, regardless of whether the plugin loaded or sign-in
        // succeeded.
        get { return Application.isEditor || Application.platform == RuntimePlatform.Android; }
    }
    public bool IsLogin
    {
        get { return m_isLogin; }
        // Raises OnLogin on every assignment, even when the value is unchanged.
        private set
        {
            m_isLogin = value;
            if (OnLogin != null)
                OnLogin(value);

            DalnoTix.Log("DaGooglePlayGamesManager Is Login: " + m_isLogin);
        }
    }
    public bool IsAvailable
    {
        get;
        private set;
    }

    public bool IsLoadAchievements
    {
        // True only when at least one achievement is cached, so an OK load that listed no
        // achievements still reads as not loaded.
        get { return m_googleAchievementDictionary.Count > 0; }
    }
    /// <summary>
    /// InitPlayServicePlugin is [Conditional], so without USE_GOOGLE_PLAY_GAMES the call is
    /// dropped, m_plugin stays null and IsAvailable ends false. The field is reset directly, so
    /// OnLogin is not raised here.
    /// </summary>
    public void Initialize()
    {
        InitPlayServicePlugin();

        m_isLogin = false;

        SetGooglePlayServicesAvailable();
    }

    /// <summary>
    /// 구글 플레이게임 플러그인을 초기화 합니다.
    /// </summary>
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void InitPlayServicePlugin()
    {
        AndroidJavaClass _javaClass = new AndroidJavaClass("com.lanranix.gpgs.PlayServicePlugin");
        m_plugin = _javaClass.CallStatic<AndroidJavaObject>("getInstance");
        if (m_plugin == null)
        {
            DalnoTix.LogError("Google Play Games not initialize.");
            return;
        }
    }

    /// <summary>
    /// 구글 플레이게임 서비스 사용 가능 여부를 설정 합니다.
    /// </summary>
    public void SetGooglePlayServicesAvailable()
    {
        if (m_plugin != null)
        {
            int code = m_plugin.Call<int>("isGooglePlayServicesAvailable");
            // Only a result code of 0 counts as available; any other code marks the service
            // unavailable.
            IsAvailable = code == 0;
        }
        else
        {
            IsAvailable = false;
        }
    }

    /// <summary>
    /// 구글 플레이게임 로그인을 요청 합니다.
    /// </summary>
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void Login()
    {
        DalnoTix.Log("GooglePlayGames: Login");

        if (m_plugin == null)
        {
            DalnoTix.LogError("Google Play Games not initialize.");
            return;
        }
        // Login state is reset through the property, raising OnLogin(false), before the
        // availability check, so listeners hear false even when no sign-in is attempted.
        IsLogin = false;
        if (!IsAvailable)
        {
            return;
        }

        m_plugin.Call("init", gameObject.name);
    }

    /// <summary>
    /// 구글 플레이게임 로그아웃을 요청 합니다.
    /// </summary>
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void Logout()
    {
        DalnoTix.Log("GooglePlayGames: Logout");

        if (m_plugin == null)
        {
            DalnoTix.LogError("Google Play Games not initialize.");
            return;
        }
        m_plugin.Call("signOut");
        IsLogin = false;
    }

    /// <summary>
    /// 구글 업적 목록을 요청 합니다.
    /// </summary>
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void LoadAchievements()
    {
        DalnoTix.Log("GooglePlayGames : LoadAchievements");
        if (m_plugin == null)
        {
            DalnoTix.LogError("Failed LoadAchievements : Google Play Games not initialize.");
            return;
        }

        m_plugin.Call("loadAchievements");
    }

    /// <summary>
    /// 업적 목록을 표시 합니다.
    /// </summary>
    public void ShowAchievements()
    {
        if (m_plugin == null)
        {
            DalnoTix.LogError("Google Play Games not initialize.");
            return;
        }

        // Not conditional, so this call survives builds without USE_GOOGLE_PLAY_GAMES and then
        // only logs because m_plugin is null.
        m_plugin.Call("showAchievements");
    }

    /// <summary>
    /// 업적을 달성 합니다.
    /// </summary>
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void UnlockAchievement(string id)
    {
        if (m_plugin == null)
        {
            DalnoTix.LogError("Google Play Games not initialize.");
            return;
        }

        // Goes straight to the plugin without consulting or updating the achievement cache, unlike
        // CompleteGoogleAchievement.
        m_plugin.Call("unlockAchievement" , id);
    }

    /// <summary>
    /// 리더보드 목록을 표시 합니다.
    /// </summary>
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void ShowLeaderboards(string key)
    {
        if (m_plugin == null)
        {
            DalnoTix.LogError("Google Play Games not initialize.");
            return;
        }
        m_plugin.Call("showLeaderboards", key);
    }

    /// <summary>
    /// 로그인 결과를 처리합니다.
    /// </summary>
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void OnDelegateLogin(string responseText)
    {
        DalnoTix.Log("===== OnDelegateLogin : " + responseText);

        SimpleJSON.JSONNode jsonData = SimpleJSON.JSONNode.Parse(responseText);

        // Only a "status" of exactly "OK" counts as signed in and triggers an achievement load;
        // any other or missing status sets IsLogin false.
        string status = jsonData[ResponseCodeStatus];

        if (status == ResultOk)
        {
            IsLogin = true;

            LoadAchievements();
        }
        else
        {
            IsLogin = false;
        }
    }

    // 연결 해제 처리
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void OnDelegateDisconnected(string responseText)
    {
        DalnoTix.Log("===== OnDelegateDisconnected");
        IsLogin = false;
    }

    /// <summary>
    /// Reply is a JSON object whose keys other than "status" are achievement IDs with integer
    /// states: {"status":"OK","a1":0,"a2":1} caches a1 as complete and a2 as not.
    /// </summary>
    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void OnDelegateLoadAchievements(string responseText)
    {
        DalnoTix.Log("===== OnDelegateLoadAchievements : " + responseText);
        SimpleJSON.JSONNode jsonData = SimpleJSON.JSONNode.Parse(responseText);
        string status = jsonData[ResponseCodeStatus];

        // Achievements
        if (status == ResultOk)
        {
            // The cache is cleared only on an OK reply, so a failed load keeps the previous
            // entries.
            m_googleAchievementDictionary.Clear();
            foreach( SimpleJSON.JSONNode key in jsonData.ChildKeys )
            {
                // The status field sits among the achievement keys and is skipped so it is not
                // cached as an achievement.
                if( key.Value == ResponseCodeStatus )
                {
                    continue;
                }

                string achievementId = key.Value;
                int state = jsonData[(string)key].AsInt;
                m_googleAchievementDictionary.Add( achievementId, new GoogleAchievementInfo( achievementId, state ) );
            }

            if( OnLoadAchievements != null )
            {
                OnLoadAchievements.Invoke();
            }
        }

        DalnoTix.Log("===== OnDelegateLoadAchievements : Result : " + IsLoadAchievements );
    }

    /// <summary>
    /// Returns null before achievements are loaded or for an unknown ID.
    /// </summary>
    public GoogleAchievementInfo GetGoogleAchievementInfo(string googleAchievementId)
    {
        GoogleAchievementInfo googleAchievementInfo;
        if( m_googleAchievementDictionary.TryGetValue(googleAchievementId, out googleAchievementInfo) )
        {
            return googleAchievementInfo;
        }

        return null;
    }

    [Conditional ("USE_GOOGLE_PLAY_GAMES")]
    public void CompleteGoogleAchievement(string googleAchievementId)
    {
        GoogleAchievementInfo googleAchievementInfo = GetGoogleAchievementInfo( googleAchievementId );
        if( googleAchievementInfo == null )
        {
            DalnoTix.LogError( "failed CompleteGoogleAchievement : not found google achievement : " + googleAchievementId );
            return;
        }

        if( googleAchievementInfo.IsComplete )
        {
            DalnoTix.LogError( "failed CompleteGoogleAchievement : already completed : " + googleAchievementId );
            return;
        }

        // The cached state is marked unlocked before the plugin call, so a repeated call for the
        // same ID is rejected by the IsComplete check.
        googleAchievementInfo.SetComplete();

        m_plugin.Call("unlockAchievement" , googleAchievementId);
    }
}
