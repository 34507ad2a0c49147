/*
 * Shows one wish spring panel, general or high-class depending on the serialized m_wishSpringID,
 * and passes its wish requests up to the owner. SetUp stores the owner's request callback and
 * gives the roulette a selection callback that calls it with this panel's spring ID. SetWishItems
 * fills the fixed reward slots and the roulette from the same game data list. RefreshInfo redraws
 * the button and the countdown, and a repeating invoke then updates the countdown once a second
 * until the panel closes. After a successful wish the owner passes the result here; it goes to the
 * roulette first, and then the free-wish state is redrawn.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class WishInfoUI : BaseUI
    {
        /// <summary>
        /// Selects which spring data list, manager counters and labels this panel uses; only
        /// GeneralWish and HighclassWish have branches, so any other value leaves the panel
        /// unfilled.
        /// </summary>
        [SerializeField]
        private WishSpringID m_wishSpringID;

        /// <summary>
        /// Fixed reward slots filled in data order; data entries beyond the array length are
        /// dropped.
        /// </summary>
        [SerializeField]
        private WishListItemUI[] m_wishItems;

        [SerializeField]
        private WishRouletteScroll m_wishRouletteScrollUI;

        [SerializeField]
        private Text m_nextTimeText;

        [SerializeField]
        private Text m_remainTimeText;

        [SerializeField]
        private Text m_reqWishText;

        [SerializeField]
        private Text m_reqCostText;

        [SerializeField]
        private GameObject m_btnCost;

        [SerializeField]
        private Button m_wishBtn;

        [SerializeField]
        DOTweenAnimation m_btnTween;

        /// <summary>
        /// SetUp assigns this event rather than adding to it, so only the last handler passed in is
        /// kept.
        /// </summary>
        public event Action<WishSpringID> OnActionReqWish;

        /// <summary>
        /// RefreshInfo here also starts the once-a-second countdown invoke.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            RefreshInfo();
        }

        /// <summary>
        /// Must run before a wish click on the roulette can reach the owner. The roulette gets
        /// OnSelectReqWish so the request carries this panel's spring ID, and onEndShow is raised
        /// after a reward popup is opened.
        /// </summary>
        public void SetUp(Action<WishSpringID> onReqWish, Action onEndShow)
        {
            OnActionReqWish = onReqWish;

            m_wishRouletteScrollUI.SetUp(OnSelectReqWish, onEndShow);
        }

        public void SetWishItems()
        {
            switch (m_wishSpringID)
            {
                case WishSpringID.GeneralWish:
                    {
                        SetGeneralSpringItems();
                    }
                    break;

                case WishSpringID.HighclassWish:
                    {
                        SetHighclassSpringItems();
                    }
                    break;
            }

            m_wishRouletteScrollUI.SetWishRouletteItems(m_wishSpringID);
        }

        /// <summary>
        /// The roulette picks and shows the reward first; the refresh afterwards makes the button
        /// and countdown match the manager's state after the wish.
        /// </summary>
        public void OnResSuccessUseWishSpring(int menuID, Protocol.PkItemInfo itemInfo, Protocol.PkRewardResultInfo pkRewardResultInfo)
        {
            m_wishRouletteScrollUI.OnResSuccessUseWishSpring(menuID, itemInfo, pkRewardResultInfo);
            RefreshInfo();
        }

        public void RefreshInfo()
        {
            RefreshWishBtnState();
            RefreshRemainTimeState();
        }

        /// <summary>
        /// Drops the roulette's selected slot and stops the countdown so the invoke does not keep
        /// running on a closed panel.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_wishRouletteScrollUI.ClearAll();

            CancelInvoke("OnInvokeUpdateRemainTime");
        }

        private void OnSelectReqWish()
        {
            if (null != OnActionReqWish)
            {
                OnActionReqWish(m_wishSpringID);
            }
        }

        /// <summary>
        /// Skips the General_None entry, then fills slot N with the Nth remaining entry. Character
        /// and equipment rewards get amount 0, which WishListItemUI shows as no number. ActionPoint
        /// multiplies RewardNum by RewardTypeID, so 3 and 50 give 150. Other types show RewardNum
        /// unchanged.
        /// </summary>
        private void SetGeneralSpringItems()
        {
            int listIdx = 0;
            foreach (var generalSpringData in Singleton<GameData>.Instance.GeneralSpringDataList)
            {
                if (generalSpringData.ID == WishSpringMenuID.General_None)
                {
                    continue;
                }

                if (m_wishItems.Length <= listIdx)
                {
                    break;
                }

                int itemAmount = generalSpringData.RewardNum;

                switch (generalSpringData.RewardType)
                {
                    case ItemType.Character:
                    case ItemType.Equipment:
                    case ItemType.GenerateEquipment:
                        itemAmount = 0;
                        break;

                    case ItemType.ActionPoint:
                        {
                            itemAmount = itemAmount * generalSpringData.RewardTypeID;
                        }
                        break;
                }

                var wishListItem = m_wishItems[listIdx];
                wishListItem.SetUp(generalSpringData.Icon, itemAmount, (int)generalSpringData.ID);

                ++listIdx;
            }
        }

        /// <summary>
        /// Same filling as SetGeneralSpringItems, but over the high-class list and skipping
        /// High_None.
        /// </summary>
        private void SetHighclassSpringItems()
        {
            int listIdx = 0;
            foreach (var highclassSpringData in Singleton<GameData>.Instance.HighclassSpringDataList)
            {
                if (highclassSpringData.ID == WishSpringMenuID.High_None)
                {
                    continue;
                }

                if (m_wishItems.Length <= listIdx)
                {
                    break;
                }

                int itemAmount = highclassSpringData.RewardNum;

                switch (highclassSpringData.RewardType)
                {
                    case ItemType.Character:
                    case ItemType.Equipment:
                    case ItemType.GenerateEquipment:
                        itemAmount = 0;
                        break;

                    case ItemType.ActionPoint:
                        {
                            itemAmount = itemAmount * highclassSpringData.RewardTypeID;
                        }
                        break;
                }

                var wishListItem = m_wishItems[listIdx];
                wishListItem.SetUp(highclassSpringData.Icon, itemAmount, (int)highclassSpringData.ID);

                ++listIdx;
            }
        }

        /// <summary>
        /// On the general panel the label shows the free wishes left against the manager's
        /// MaxReminNum, so 2 and 5 put "(2/5)" under the button text; with none left it shows the
        /// complete string instead. On the high-class panel the cost gets group separators, and the
        /// free label replaces the cost box while a free wish remains.
        /// </summary>
        private void RefreshWishBtnState()
        {
            switch (m_wishSpringID)
            {
                case WishSpringID.GeneralWish:
                    int reqFreeNum = Singleton<WishSpringManager>.Instance.GeneralFreeWishRemainAmount;

                    string wishString = Singleton<GameData>.Instance.GetString(StringID.UiPopupWishSpringWishbutton);

                    m_reqWishText.text = (reqFreeNum > 0) ?
                        string.Format("{0}\n ({1}/{2})", wishString, reqFreeNum, Singleton<WishSpringManager>.Instance.MaxReminNum) :
                        string.Format("{0}\n ({1})", wishString, Singleton<GameData>.Instance.GetString(StringID.UiAchievementComplete));
                    break;

                case WishSpringID.HighclassWish:
                    m_reqCostText.text = string.Format("{0:N0}", Singleton<WishSpringManager>.Instance.HighClassWishCostValue);

                    if(Singleton<WishSpringManager>.Instance.IsHighClassFreeWishRemain)
                    {
                        m_btnCost.SetActive(false);
                        m_reqWishText.gameObject.SetActive(true);   
                    }
                    else
                    {
                        m_btnCost.SetActive(true);
                        m_reqWishText.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Hides the next-time and countdown labels while a free wish remains and shows them
        /// otherwise; only the general panel also disables its button when no free wish is left.
        /// The repeating invoke is cancelled before it is restarted so repeated refreshes never
        /// stack extra timers.
        /// </summary>
        private void RefreshRemainTimeState()
        {
            switch (m_wishSpringID)
            {
                case WishSpringID.GeneralWish:
                    {
                        if (Singleton<WishSpringManager>.Instance.IsGenaralFreeWishRemain)
                        {
                            m_nextTimeText.gameObject.SetActive(false);
                            m_remainTimeText.gameObject.SetActive(false);
                            m_wishBtn.interactable = true;
                        }
                        else
                        {
                            m_nextTimeText.gameObject.SetActive(true);
                            m_remainTimeText.gameObject.SetActive(true);
                            m_wishBtn.interactable = false;
                        }
                    }
                    break;

                case WishSpringID.HighclassWish:
                    {
                        if (Singleton<WishSpringManager>.Instance.IsHighClassFreeWishRemain)
                        {
                            m_nextTimeText.gameObject.SetActive(false);
                            m_remainTimeText.gameObject.SetActive(false);
                        }
                        else
                        {
                            m_nextTimeText.gameObject.SetActive(true);
                            m_remainTimeText.gameObject.SetActive(true);
                        }
                    }
                    break;
            }

            CancelInvoke("OnInvokeUpdateRemainTime");
            InvokeRepeating("OnInvokeUpdateRemainTime", 0.0f, 1.0f);
        }

        /// <summary>
        /// Each tick writes the remaining time for this panel's spring. Once the time reaches zero,
        /// RefreshRemainTimeState reads the manager's flags again to switch the labels and button
        /// back, and restarts the timer. An unknown spring ID keeps TimeSpan.Zero and takes that
        /// same path on every tick.
        /// </summary>
        private void OnInvokeUpdateRemainTime()
        {
            TimeSpan remainTimeSpan = TimeSpan.Zero;

            switch (m_wishSpringID)
            {
                case WishSpringID.GeneralWish:
                    {
                        remainTimeSpan = Singleton<WishSpringManager>.Instance.GeneralFreeWishRemainTime;
                    }
                    break;

                case WishSpringID.HighclassWish:
                    {
                        remainTimeSpan = Singleton<WishSpringManager>.Instance.HighClassFreeWishRemainTime;
                    }
                    break;
            }
            if (remainTimeSpan > TimeSpan.Zero)
            {
                m_remainTimeText.text = Singleton<GameData>.Instance.GetTimeSpanString(remainTimeSpan, true);
            }
            else
            {
                RefreshRemainTimeState();
                return;
            }
        }
    }
}
