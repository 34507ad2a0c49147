/*
 * Renders one mailbox row from a MailInfo and handles its receive button. SetUp stores the mail
 * uid, gift type and gift id, then fills the description, the gift slot, the remaining time, the
 * gift count and the sender image. A null MailInfo resets the row through ClearUI instead.
 * OnClickRecv later reads the stored type and id to choose one of three outcomes: an
 * equipment-capacity dialog, the awaken window, or a server request to receive the gift. SetUp
 * must therefore run with real data before the button is used.
 */
namespace ProjectRpg {

  using UnityEngine.UI;
  using UnityEngine;

  public class MailBoxListBoxUI : BaseUI {

    [SerializeField]
    private RawImage m_userImage = null;
    [SerializeField]
    private Text m_mailDesc = null;
    [SerializeField]
    private Text m_itemCount = null;
    [SerializeField]
    private Text m_remainTime = null;
    [SerializeField]
    private RawImage m_iconImage = null;
    [SerializeField]
    private EquipmentInfoBaseSlotUI m_equipmentInfoBaseSlotUI = null;
    [SerializeField]
    private CharacterBaseSlotUI m_characterBaseSlotUI = null;

    private const string DefaultMailIcon = "Icon_Common_Mail_Default";

    /// <summary>
    /// Gift type and id are cached by SetUp so that OnClickRecv can branch without the MailInfo.
    /// ClearUI does not reset them, so after a clear they still hold the values from the last
    /// SetUp.
    /// </summary>
    private ItemType m_itemType;
    private int m_itemID;

    /// <summary>
    /// Both the receive request and the awaken window use this uid. ClearUI leaves it unchanged.
    /// </summary>
    public long MailUid { get; private set; }

    /// <summary>
    /// A null MailInfo hides every gift slot and shows the default image rather than filling
    /// fields.
    /// </summary>
    public void SetUp(MailInfo pkMailInfo) {
      if ( pkMailInfo == null ) {
        ClearUI();
        return;
      }

      MailUid     = pkMailInfo.MailUid;
      m_itemType  = pkMailInfo.GiftType;
      m_itemID    = pkMailInfo.GiftId;

      SetMailDesc( pkMailInfo );
      SetItemSlot( pkMailInfo.GiftType, pkMailInfo.GiftId, pkMailInfo.Rank, pkMailInfo.Rarity );
      SetRemailTime( pkMailInfo );
      m_itemCount.text  = string.Format( Singleton<GameData>.Instance.GetItemCountString( pkMailInfo.GiftType, pkMailInfo.GiftId, pkMailInfo.GiftCount, true ) );

      // A CharacterId of zero shows the fixed default mail image instead of a character icon.
      if ( pkMailInfo.CharacterId != 0 ) {
        m_userImage.texture   = Singleton<GameData>.Instance.GetCharacterIcon( (ChrID)pkMailInfo.CharacterId );
      }
      else {
        m_userImage.texture   = Singleton<GameData>.Instance.GetImage( DefaultMailIcon );
      }
    }

    /// <summary>
    /// The checks run in order. A full equipment store blocks equipment gifts first. Then awaken
    /// material with item id 19 opens its own window. Everything else goes straight to the receive
    /// request.
    /// </summary>
    public void OnClickRecv() {
      // 장비 보상 & 최대 장비 보유량 체크
      if (m_itemType == ItemType.Equipment &&
          Singleton<EquipmentController>.Instance.IsFull) {
        // Confirming the dialog opens the equipment tab of the character box and destroys this
        // row. No receive request is sent on this path.
        UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEquipmentMaxKeepSelling), ()=> {
          UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment);
          DestroyUI();
        }, null);
        return;
      }

      // 각성 재료
      if (m_itemType == ItemType.AwakenMaterial &&
          m_itemID == 19) {
        // 각성 창
        var ui = UIManager.Instance.LoadUI<CharacterAwakenUI>();
        // The awaken window gets the mail uid, and RecvMailGift is not sent from this row on this
        // path.
        ui.SetUp(MailUid);
      }
      else {
        // Only the mail uid is sent; the gift type, id and count are not part of the request.
        Singleton<GameRequest>.Instance.RecvMailGift(new Protocol.PkReqRecvMailGift() {
          MailUid = MailUid,
        });
      }
    }

    public void ClearUI() {
      m_mailDesc.text   = string.Empty;
      m_userImage.texture   = Singleton<GameData>.Instance.GetImage( DefaultMailIcon );

      // The parent object of the icon is hidden, so the icon and anything else under that parent
      // disappear together.
      m_iconImage.transform.parent.gameObject.SetActive( false );
      m_equipmentInfoBaseSlotUI.SetActive( false );
      m_characterBaseSlotUI.SetActive( false );
    }

    private void SetMailDesc( MailInfo pkMailInfo ) {
      // Each mail type maps to a fixed localized string. SocialPoint puts the sender label and
      // name on the first line, FriendSecretDungeonReward inserts the sender name into its string,
      // and CustomMsg shows the mail's own message. A type not listed leaves whatever text the row
      // already had.
      switch ( (MailType)pkMailInfo.Type ) {
      case MailType.SocialPoint:
        string sender  = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxSender );
        m_mailDesc.text= string.Format( "{0}{1}\n{2}", sender, pkMailInfo.SenderName, Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText01 ) );
        break;
      case MailType.ArenaReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText02 );
        break;
      case MailType.Shop:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText05 );
        break;
      case MailType.AttendanceReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText04 );
        break;
      case MailType.MaintenanceReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText06 );
        break;
      case MailType.EventReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText03 );
        break;
      case MailType.FriendSecretDungeonReward:
        m_mailDesc.text   = string.Format(Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText07 ), pkMailInfo.SenderName);
        break;
      case MailType.FixedChargeReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText08 );
        break;
      case MailType.GrowthPackageReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText09 );
        break;
      case MailType.InviteReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText10 );
        break;
      case MailType.AdvanceRegistrationReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText11 );
        break;
      case MailType.WorldClearReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString( StringID.UiMailBoxContentText13 );
        break;
      case MailType.GuildAttendanceReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString(StringID.UiMailBoxContentText14);
        break;
      case MailType.GuildDungeonDayReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString(StringID.UiMailBoxContentText15);
        break;
      case MailType.GuildDungeonReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString(StringID.UiMailBoxContentText16);
        break;
      case MailType.NewUserAttendanceReward:
        m_mailDesc.text   = Singleton<GameData>.Instance.GetString(StringID.UiMailBoxContentText17);
        break;
      case MailType.CustomMsg:
        m_mailDesc.text   = pkMailInfo.Message;
        break;
      }
    }

    /// <summary>
    /// All three slot kinds are hidden first, so only the one matching the gift type ends up
    /// visible, even if the row showed a different kind before.
    /// </summary>
    private void SetItemSlot( ItemType itemType, int itemID, int rank, RarityType rarity ) {
      m_iconImage.transform.parent.gameObject.SetActive( false );
      m_equipmentInfoBaseSlotUI.SetActive( false );
      m_characterBaseSlotUI.SetActive( false );

      switch ( itemType ) {
      case ItemType.Character:
        m_characterBaseSlotUI.SetActive( true );
        m_characterBaseSlotUI.SetCharacterInfo((ChrID)itemID);
        break;
      case ItemType.Equipment:
        m_equipmentInfoBaseSlotUI.SetActive( true );
        var pkEquipData       = Singleton<GameData>.Instance.GetEquipmentData( (EquipmentID)itemID );
        // Rank and rarity come from the mail, and the last argument is passed as zero.
        m_equipmentInfoBaseSlotUI.SetEquipmentInfo( pkEquipData, rank, rarity, 0 );
        break;
      // Every other gift type uses a plain icon looked up by type and id.
      default:
        m_iconImage.transform.parent.gameObject.SetActive( true );
        m_iconImage.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemID);
        break;
      }
    }

    private void SetRemailTime( MailInfo pkMailInfo ) {
      m_remainTime.text = pkMailInfo.GetRemainTime();
    }
  }
}
