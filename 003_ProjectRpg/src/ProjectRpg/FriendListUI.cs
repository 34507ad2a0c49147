/*
 * Friend list shown as a scroll list keyed by friend uid, with a Normal mode and a Delete mode
 * toggled by one button. RefreshFriendList takes the uids from FriendManager, sorts them with
 * CompareListItem, and binds them asynchronously. SetItemData looks up each FriendInfo and applies
 * the current mode, so boxes bound later still match. Deletions and gift responses update single
 * items. The header shows the friend count over a fixed 50, plus a no-friends note at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class FriendListUI : CustomScrollListBoxUI<long, FriendListBoxUI>
    {
        #region enum
        enum EMode
        {
            Normal          = 0x0001,
            Delete          = 0x0002,
        }
        #endregion

        [SerializeField] Text m_strFriendCount = null;
        [SerializeField] Text m_delBtnText = null;
        [SerializeField] Text m_noFriendText = null;

        FriendListUI.EMode m_mode = EMode.Normal;

        #region OnClickMethods

        public void OnClickBtnDelFriend()
        {
            // The mode switches only when there is at least one friend; otherwise a dialog says
            // the list is empty.
            if (Singleton<FriendManager>.Instance.FriendNum > 0)
            {
                SetMode(GetModeOnClick());
            }
            else
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiFriendFriendListNone), null, UILayer.None);
            }
        }

        #endregion

        #region Override Methods

        public override void Initialize()
        {
            base.Initialize();

            // Sets the ordering used when RefreshFriendList sorts the uid list.
            OnFuncCompareListItem = (friendUid1, friendUid2) => CompareListItem(friendUid1, friendUid2);
        }

        #endregion

        #region Sub Methods

        public void OnSelect()
        {
            SetMode(EMode.Normal);
            RefreshFriendList();
        }

        public void ReturnNormalMode()
        {
            SetMode(EMode.Normal);
        }

        public void OnDeleteFriend(long friendID)
        {
            RemoveListItem(friendID);
            CheckFriendCount();
            SetFriendCountText();
        }

        public void OnResSendGift(long friendID)
        {
            // Re-sorts the list, then finds the recipient's box to mark the gift as sent; an uid
            // with no box is ignored.
            SortListBox();

            var friendListBoxUi = GetListItem(friendID);

            if (friendListBoxUi != null)
            {
                friendListBoxUi.SuccessOnResSendGift();
            }
        }

        void SetMode(FriendListUI.EMode mode)
        {
            // Asking for the current mode does nothing; otherwise every existing box switches and
            // the button label follows.
            if (m_mode != mode)
            {
                if (mode == EMode.Normal)
                {
                    foreach (FriendListBoxUI friendFriendListBoxUi in m_itemList)
                    {
                        friendFriendListBoxUi.SetNormalMode();
                    }
                }
                else if (mode == EMode.Delete)
                {
                    foreach (FriendListBoxUI friendFriendListBoxUi in m_itemList)
                    {
                        friendFriendListBoxUi.SetDeleteMode();
                    }
                }

                m_mode = mode;
                SetDelBtnState(mode);
            }
        }

        void RefreshFriendList()
        {
            // Nothing is rebuilt until FriendManager has the friend-list response.
            if (!Singleton<FriendManager>.Instance.IsResFriendList)
            {
                return;
            }

            RemoveAll();

            var friendList = Singleton<FriendManager>.Instance.GetFriendList();
            if (null != friendList)
            {
                List<long> listUid = friendList.Select(friendInfo => friendInfo.FriendUid).ToList();
                listUid.Sort((a, b) => OnFuncCompareListItem(a, b));


                SetDataListAsync(listUid);


            }

            SetFriendCountText();
        }

        int CompareListItem(long friendUid1, long friendUid2)
        {
            FriendInfo a = Singleton<FriendManager>.Instance.GetFriendInfo(friendUid1);
            FriendInfo b = Singleton<FriendManager>.Instance.GetFriendInfo(friendUid2);

            // A uid with no FriendInfo compares equal, so its position is left to the sort.
            if (null == a || null == b)
            {
                return 0;
            }

            int value = 0;
            // If exactly one friend has gift time left, GiftRemainTime ascending puts the one
            // without first (e.g. zero before 5 minutes). If both or neither have time left, the
            // later last-login day of year comes first and ties go to the lower uid. Only
            // DayOfYear is compared, so logins on the same day number tie.
            if (a.GiftRemainTime > TimeSpan.Zero || b.GiftRemainTime > TimeSpan.Zero)
            {
                if (a.GiftRemainTime > TimeSpan.Zero && b.GiftRemainTime > TimeSpan.Zero)
                {
                    value = b.LastLoginTime.DayOfYear.CompareTo(a.LastLoginTime.DayOfYear);
                    if (value == 0)
                    {
                        return a.FriendUid.CompareTo(b.FriendUid);
                    }
                    else
                    {
                        return value;
                    }
                }
                else
                {
                    return a.GiftRemainTime.CompareTo(b.GiftRemainTime);
                }
            }
            else
            {
                value = b.LastLoginTime.DayOfYear.CompareTo(a.LastLoginTime.DayOfYear);
                if (value == 0)
                {
                    return a.FriendUid.CompareTo(b.FriendUid);
                }
                else
                {
                    return value;
                }
            }
        }

        void CheckFriendCount()
        {
            // With no friends left, falls back to Normal mode and resets the button label; no
            // boxes remain to update.
            if (Singleton<FriendManager>.Instance.FriendNum == 0)
            {
                m_mode = EMode.Normal;
                SetDelBtnState(m_mode);
            }
        }

        protected override void SetItemData(long friendUid, FriendListBoxUI friendListBoxUI)
        {
            FriendInfo friendInfo = Singleton<FriendManager>.Instance.GetFriendInfo(friendUid);
            friendListBoxUI.SetData(friendInfo);

            // New or reused boxes pick up the current mode.
            switch (m_mode)
            {
                case EMode.Normal:
                    {
                        friendListBoxUI.SetNormalMode();
                    }
                    break;

                case EMode.Delete:
                    {
                        friendListBoxUI.SetDeleteMode();
                    }
                    break;
            }
        }

        void SetDelBtnState(FriendListUI.EMode mode)
        {
            if (mode == EMode.Normal)
            {
                m_delBtnText.text = Singleton<GameData>.Instance.GetString(StringID.UiFriendFriendListButtonDelete);
            }
            else if (mode == EMode.Delete)
            {
                m_delBtnText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonCancel);
            }
        }

        void SetFriendCountText()
        {
            int count = Singleton<FriendManager>.Instance.FriendNum;
            int max = 50;
            // E.g. 7 friends shows "7/50".
            m_strFriendCount.text = String.Format("{0}/{1}", count, max);
            m_noFriendText.gameObject.SetActive(count == 0);
        }
        #endregion

        FriendListUI.EMode GetModeOnClick()
        {
            // Flips between the two modes.
            return ((m_mode == EMode.Normal)) ? EMode.Delete : EMode.Normal;
        }
    }
}
