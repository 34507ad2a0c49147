/*
 * Shows connection quality as one of three antenna levels or a disconnected marker. Initialize,
 * latency responses, chat disconnects, game request timeouts and resuming from pause all call
 * OnResCheckLatency with ChatRequest's current latency. When the device reports no internet
 * reachability, the disconnect marker is shown and a check repeats every five seconds. Once
 * reachability returns, that check redraws the indicator and stops itself.
 */
namespace ProjectRpg {

  using UnityEngine;


  public class NetworkStateUI : BaseUI {

    [SerializeField]
    private GameObject m_antena1 = null;
    [SerializeField]
    private GameObject m_antena2 = null;
    [SerializeField]
    private GameObject m_antena3 = null;
    [SerializeField]
    private GameObject m_disconnectObj = null;

    /// <summary>
    /// Thresholds in milliseconds: up to 200 shows m_antena3, up to 500 shows m_antena2, and
    /// anything higher shows m_antena1.
    /// </summary>
    private const int  NetLatencyGood   = 200;
    private const int  NetLatencyNormal = 500;

    /// <summary>
    /// This is the method name passed to InvokeRepeating and CancelInvoke, so it must match
    /// CheckDisconnectInvoke exactly.
    /// </summary>
    private const string InvokeFuncName = "CheckDisconnectInvoke";


    public override void Initialize() {
      base.Initialize();

      OnResCheckLatency( Singleton<ChatRequest>.Instance.Latency );
    }

    /// <summary>
    /// Stops the pending reachability check so it does not fire after the UI closes.
    /// </summary>
    protected override void OnWillBeClosed() {
      base.OnWillBeClosed();
      CancelInvoke( InvokeFuncName );
    }

    protected override void OnChainActions() {
      base.OnChainActions();

      Singleton<ChatRequest>.Instance.OnResCheckLatency   += OnResCheckLatency;
      Singleton<ChatRequest>.Instance.OnDisconnectedAction+= OnDisconnectedAction;

      Singleton<GameRequest>.Instance.OnRequestTimeout    += OnRequestTimeout;
    }

    protected override void OnUnchainActions() {
      base.OnUnchainActions();

      if ( Singleton<ChatRequest>.IsApplicationIsQuitting == false ) {
        Singleton<ChatRequest>.Instance.OnResCheckLatency   -= OnResCheckLatency;
        Singleton<ChatRequest>.Instance.OnDisconnectedAction-= OnDisconnectedAction;
      }

      if ( Singleton<GameRequest>.IsApplicationIsQuitting == false ) {
        Singleton<GameRequest>.Instance.OnRequestTimeout    -= OnRequestTimeout;
      }
    }

    /// <summary>
    /// All indicators are cleared before one is chosen, and while unreachable only the disconnect
    /// marker stays lit. Examples: 150 ms lights m_antena3, 350 ms lights m_antena2, 800 ms lights
    /// m_antena1, and a zero or negative latency also lights m_antena1.
    /// </summary>
    private void OnResCheckLatency( System.TimeSpan latency ) {
      m_antena1.SetActive( false );
      m_antena2.SetActive( false );
      m_antena3.SetActive( false );
      m_disconnectObj.SetActive( false );

      if ( IsNetworkDisconnect() ) {
        return;
      }

      if ( latency <= System.TimeSpan.Zero ) {
        m_antena1.SetActive( true );
      }
      else if ( latency.TotalMilliseconds <= NetLatencyGood ) {
        m_antena3.SetActive( true );
      }
      else if ( latency.TotalMilliseconds <= NetLatencyNormal ) {
        m_antena2.SetActive( true );
      }
      else {
        m_antena1.SetActive( true );
      }
    }

    private void OnRequestTimeout( string controller, string method, System.Action onRequestRepeat, string errorMsg ) {
      OnResCheckLatency( Singleton<ChatRequest>.Instance.Latency );
    }

    private void OnDisconnectedAction() {
      OnResCheckLatency( Singleton<ChatRequest>.Instance.Latency );
    }

    /// <summary>
    /// Cancelling before InvokeRepeating keeps repeated calls while offline from stacking more than
    /// one five-second timer.
    /// </summary>
    private bool IsNetworkDisconnect() {
      if ( Application.internetReachability == NetworkReachability.NotReachable ) {
        m_disconnectObj.SetActive( true );
        CancelInvoke( InvokeFuncName );
        InvokeRepeating( InvokeFuncName, 5f, 5f );
        return true;
      }
      return false;
    }

    /// <summary>
    /// While still unreachable, this does nothing and the timer keeps running. On recovery it
    /// redraws the indicators and cancels itself.
    /// </summary>
    private void CheckDisconnectInvoke() {
      if ( Application.internetReachability != NetworkReachability.NotReachable ) {
        OnResCheckLatency( Singleton<ChatRequest>.Instance.Latency );
        CancelInvoke( InvokeFuncName );
      }
    }

    /// <summary>
    /// Unity calls this on both pause and resume; only resume triggers a redraw.
    /// </summary>
    private void OnApplicationPause( bool pauseStatus ) {
      if ( pauseStatus == false ) {
        OnResCheckLatency( Singleton<ChatRequest>.Instance.Latency );
      }
    }
  }
}
