/*
 * Social-mail tab of the mailbox. Rows are bound the same way as in the mail panel, but the uids
 * come from MailController's social list and the empty label follows SocialCount. A receive-all
 * button sends one request spanning the first to the last social mail uid.
 */
namespace ProjectRpg {
  using System.Linq;
  using UnityEngine;
  using UnityEngine.UI;
  using Protocol;

  internal class SocialPanelUI : CustomScrollListBoxUI <long, MailBoxListBoxUI> {

    [SerializeField]
    private GameObject m_emptyText = null;

    public void OnResMailList() {
      var pkMailList  = Singleton<MailController>.Instance.GetSocialList();

      if ( pkMailList != null &&
          pkMailList.Count > 0 ) {
        // A null or empty social list leaves the current rows as they are; only the empty label is
        // refreshed.
        var pkList  = pkMailList.Select( info => { return info.MailUid;}).ToList();
        SetDataList( pkList );
      }

      CheckEmpty();
    }

    public void OnRemoveSocial( long mailUid ) {
      RemoveListItem( mailUid );

      CheckEmpty();
    }

    protected override void SetItemData( long mailUid, MailBoxListBoxUI item ) {
      var pkMailInfo    = Singleton<MailController>.Instance.GetMail( mailUid );
      item.SetUp( pkMailInfo );
    }

    private void CheckEmpty() {
      m_emptyText.SetActive( Singleton<MailController>.Instance.SocialCount == 0 );
    }

    /// <summary>
    /// Does nothing when there are no social mails. When FriendshipPoint is 1000 or more, a dialog
    /// is shown and no request is sent. Otherwise a single request covers FirstSocialMailUid
    /// through LastSocialMailUid.
    /// </summary>
    public void OnClickRecvAll() {
      if ( Singleton<MailController>.Instance.SocialCount > 0 ) {
        if ( Singleton<PlayerInfo>.Instance.FriendshipPoint >= 1000 ) {
          UIManager.Instance.OpenSystemDialog( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupSocialPointFull ) );
        }
        else {
          long lastMail         = Singleton<MailController>.Instance.LastSocialMailUid();
          long firstMail        = Singleton<MailController>.Instance.FirstSocialMailUid();
          Singleton<GameRequest>.Instance.RecvAllSocialPointMail( new PkReqRecvAllSocialPointMail() { EndMailUid = lastMail, StartMailUid = firstMail } );
        }
      }
    }
  }
}
