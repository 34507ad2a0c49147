/*
 * Scroll list of mail rows keyed by mail uid. A list response turns MailController's mail list
 * into uids, and each row fetches its MailInfo again by uid when it is bound. The empty label
 * follows MailCount after every refresh or removal.
 */
namespace ProjectRpg {
  using System.Linq;
  using UnityEngine;
  using UnityEngine.UI;

  internal class MailPanelUI : CustomScrollListBoxUI <long, MailBoxListBoxUI> {

    [SerializeField]
    private GameObject m_emptyText = null;

    public void OnResMailList() {
      var pkMailList        = Singleton<MailController>.Instance.GetMailList();

      // A null or empty list leaves the existing rows untouched; only the empty label is updated.
      if ( pkMailList != null &&
          pkMailList.Count > 0 ) {
        var pkList  = pkMailList.Select( info => { return info.MailUid;}).ToList();
        SetDataList( pkList );
      }

      CheckEmpty();

    }

    public void OnRemoveMail( long mailUid ) {
      RemoveListItem( mailUid );

      CheckEmpty();
    }

    protected override void SetItemData( long mailUid, MailBoxListBoxUI item ) {
      var pkMailInfo    = Singleton<MailController>.Instance.GetMail( mailUid );
      item.SetUp( pkMailInfo );
    }

    private void CheckEmpty() {
      m_emptyText.SetActive( Singleton<MailController>.Instance.MailCount == 0 );
    }
  }
}
