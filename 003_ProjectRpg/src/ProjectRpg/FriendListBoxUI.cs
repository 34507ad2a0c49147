/*
 * Row in the friend list that adds a delete button, a gift button and a gift effect to the shared
 * friend display. SetData resets the row to normal mode, enables the gift button only when the
 * friend's gift cooldown has run out, and hides the effect. SuccessOnResSendGift shows the effect
 * and disables the button. Deletion goes through a confirm dialog when the friend manager allows
 * it; otherwise a dialog shows the daily limit.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class FriendListBoxUI : ItemFriendBase
    {
        private enum ItemFriendMode
        {
            Normal,
            Delete
        }

        [SerializeField] private Button m_delBtn = null;
        [SerializeField] private Button m_GiftBtn = null;
        [SerializeField] private GameObject m_giftResultEffect = null;

        /// <summary>
        /// Set by SetDeleteMode and SetNormalMode together with the delete button's visibility.
        /// </summary>
        private ItemFriendMode m_mode;

        public override void Initialize()
        {
            base.Initialize();

            m_giftResultEffect.SetActive(false);

        }

        public override void SetData(FriendInfo info)
        {
            base.SetData(info);

            SetNormalMode();
            SetGiftBtnState();

            m_giftResultEffect.SetActive(false);
        }

        public void OnClickBtnSendPresent()
        {
            SoundManager.PlaySFX("SE_Common_Friendship");

            // A gift is requested only when the remaining cooldown is zero or negative. Otherwise
            // the button state is refreshed, which disables it. The sound plays either way.
            if( this.m_friendInfo.GiftRemainTime <= System.TimeSpan.Zero )
            {
                Singleton<GameRequest>.Instance.SendFriendGift( new Protocol.PkReqSendFriendGift() { FriendUid = this.FriendID } );
            }
            else
            {
                SetGiftBtnState();
            }
        }

        public void OnClickBtnVisit()
        {
            Singleton<VisitPlayerInfo>.Instance.ReqVisit( this.FriendID );
        }

        public void OnClickBtnDel()
        {
            if( Singleton<FriendManager>.Instance.CanDelFriend() )
            {
                // The dialog text is filled with the name shown in m_strName; the dialog's action
                // is ReqDelFriend.
                string strMsg = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupFriendDelete), m_strName.text);
                UIManager.Instance.OpenSystemDialog(strMsg, ReqDelFriend, null, UILayer.None);
            }
            else
            {
                // When deletion is not allowed, the dialog shows the daily maximum and gets null
                // for its callback.
                UIManager.Instance.OpenSystemDialog( string.Format( Singleton<GameData>.Instance.GetString( StringID.UiAlertPopupFriendNotDelete ), Singleton<FriendManager>.Instance.MaxDeleteFriendADay ), null, UILayer.None );
            }
        }

        public void SetDeleteMode()
        {
            m_mode = ItemFriendMode.Delete;
            m_delBtn.gameObject.SetActive( true );
        }

        public void SetNormalMode()
        {
            m_mode = ItemFriendMode.Normal;
            m_delBtn.gameObject.SetActive(false);
        }

        public void SuccessOnResSendGift()
        {
            m_giftResultEffect.SetActive(true);
            SetGiftBtnState(false);
        }

        private void SetGiftBtnState()
        {
            // Example: a remaining time of 0 ticks or less enables the button, while 1 second left
            // disables it.
            bool isSendGift = m_friendInfo.GiftRemainTime.Ticks <= 0;
            SetGiftBtnState(isSendGift);
        }

        private void SetGiftBtnState(bool enable)
        {
            m_GiftBtn.interactable = enable;
        }

        private void ReqDelFriend()
        {
            Singleton<GameRequest>.Instance.DeleteFriend(new PkReqDeleteFriend() { FriendUid = this.FriendID });
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Hides the effect so it is not still showing when the row is enabled again.
            m_giftResultEffect.SetActive(false);
        }
    }
}
