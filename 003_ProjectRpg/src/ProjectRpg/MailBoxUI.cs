/*
 * Runs a popup with two tabs, mail and social, each backed by its own scroll panel. Initialize
 * prepares both panels, hides the new-count badges and selects the mail tab. Once opening
 * completes, a mail-list request is sent unless this is a preloaded instance. While open, it
 * listens to MailController: a list response refreshes both panels, and a receive event removes
 * that uid from the matching panel. In each case the badges are then recomputed from the
 * controller's counts.
 */
namespace ProjectRpg {
  using UnityEngine;
  using UnityEngine.UI;
  using Protocol;

  public class MailBoxUI : PopupBaseUI {

    public enum MailBoxState {
      Mail,
      Social,
    }

    [SerializeField]
    private MailPanelUI m_mailPanelUI = null;
    [SerializeField]
    private SocialPanelUI m_socialPanelUI = null;

    [SerializeField]
    private Toggle m_mailToggle = null;
    [SerializeField]
    private Toggle m_socialToggle = null;
    [SerializeField]
    private GameObject m_newMail = null;
    [SerializeField]
    private GameObject m_newSocial = null;

    public override void Initialize() {
      base.Initialize();

      m_mailPanelUI.Initialize();
      m_socialPanelUI.Initialize();

      m_newMail.SetActive( false );
      m_newSocial.SetActive( false );

      OpenMailBox();
    }

    protected override void OnCompleteOpenUI() {
      base.OnCompleteOpenUI();
      // Preloaded instances skip the request, so the list is fetched only when the popup actually
      // opens.
      if ( m_isPreloadUI == false ) {
        Singleton<GameRequest>.Instance.GetMailList( new PkReqMailList() { LastMailUid = Singleton<MailController>.Instance.LastMailUid } );
      }
    }

    /// <summary>
    /// The toggles and panel visibility are set together so the selected tab always matches the
    /// visible panel. OpenSocialBox is the mirror image.
    /// </summary>
    public void OpenMailBox() {
      m_mailToggle.isOn   = true;
      m_socialToggle.isOn = false;

      m_mailPanelUI.SetActive( true );
      m_socialPanelUI.SetActive( false );
    }

    public void OpenSocialBox() {
      m_mailToggle.isOn   = false;
      m_socialToggle.isOn = true;

      m_mailPanelUI.SetActive( false );
      m_socialPanelUI.SetActive( true );
    }

    protected override void OnChainActions() {
      base.OnChainActions();

      Singleton<MailController>.Instance.OnActionResMailList += OnResMailList;
      Singleton<MailController>.Instance.OnActionRecvMail    += OnRecvMail;
      Singleton<MailController>.Instance.OnActionRecvSocial  += OnRecvSocial;
    }

    protected override void OnUnchainActions() {
      base.OnUnchainActions();

      // Unsubscribing is skipped while the application is quitting, so the singleton instance is
      // not accessed then.
      if ( Singleton<MailController>.IsApplicationIsQuitting == false ) {
        Singleton<MailController>.Instance.OnActionResMailList -= OnResMailList;
        Singleton<MailController>.Instance.OnActionRecvMail    -= OnRecvMail;
        Singleton<MailController>.Instance.OnActionRecvSocial  -= OnRecvSocial;
      }
    }

    protected override void OnWillBeClosed() {
      base.OnWillBeClosed();
      m_mailPanelUI.CloseUI();
      m_socialPanelUI.CloseUI();
    }

    /// <summary>
    /// The back button destroys the popup directly.
    /// </summary>
    protected override void OnEventBackButton() {
      DestroyUI();
    }

    private void OnResMailList() {
      m_mailPanelUI.OnResMailList();
      m_socialPanelUI.OnResMailList();

      SetMailCount();
    }

    private void OnRecvMail( long mailUid ) {
      m_mailPanelUI.OnRemoveMail( mailUid );
      SetMailCount();
    }

    private void OnRecvSocial( long mailUid ) {
      m_socialPanelUI.OnRemoveSocial( mailUid );
      SetMailCount();
    }

    /// <summary>
    /// Both badges are hidden first, and each one is shown with its count only when that count is
    /// positive. For example, MailCount 3 and SocialCount 0 shows "3" on the mail badge and no
    /// social badge.
    /// </summary>
    private void SetMailCount() {
      m_newMail.SetActive( false );
      m_newSocial.SetActive( false );

      if ( Singleton<MailController>.Instance.MailCount > 0 ) {
        m_newMail.SetActive( true );
        m_newMail.GetComponentInChildren<Text>().text   = Singleton<MailController>.Instance.MailCount.ToString();
      }

      if ( Singleton<MailController>.Instance.SocialCount > 0 ) {
        m_newSocial.SetActive( true );
        m_newSocial.GetComponentInChildren<Text>().text = Singleton<MailController>.Instance.SocialCount.ToString();
      }
    }
  }
}
