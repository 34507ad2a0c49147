/*
 * Popup that holds the general and high-class wish panels and shows the player's cash. It
 * subscribes to the wish spring manager's result and refresh events. Two flags gate requests:
 * m_isWaitWishResult is set from the request callback and cleared when a result arrives, and
 * m_isDoingWishEffect is set on a successful result and cleared once the reward popup has been
 * shown. A new wish is sent only while both flags are false, and closing is refused while the
 * effect is running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class WishSpringUI : PopupBaseUI
    {
        [SerializeField]
        private WishInfoUI m_generalWishInfoUI;

        [SerializeField]
        private WishInfoUI m_highclassWishInfoUI;

        [SerializeField]
        private Text m_cashText;

        private bool m_isDoingWishEffect;
        private bool m_isWaitWishResult;

        /// <summary>
        /// The child panels are initialized first. The slot lists are filled only on the first
        /// non-preload load, and preloads also skip the server info request. SetUp runs last, so
        /// callbacks are wired and both flags are reset on every initialization.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_generalWishInfoUI.Initialize();
            m_highclassWishInfoUI.Initialize();

            if (m_isFirstLoad && !m_isPreloadUI)
            {
                RefreshWishItems();
                m_isFirstLoad = false;
            }

            if (!m_isPreloadUI)
            {
                Singleton<WishSpringManager>.Instance.ReqWishSpringInfo();
            }

            SetUp();
        }

        /// <summary>
        /// Clears both flags so a reopened popup does not stay blocked, then closes the child
        /// panels, which stops their countdowns.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_isDoingWishEffect = false;
            m_isWaitWishResult = false;

            m_generalWishInfoUI.CloseUI();
            m_highclassWishInfoUI.CloseUI();
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<WishSpringManager>.Instance.OnActionResUseWishSpring += OnResUseWishSpring;
            Singleton<WishSpringManager>.Instance.OnActionRefreshWishInfo += OnResRefreshWishInfo;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            // Leaves the manager singleton untouched while the application is quitting.
            if (!Singleton<WishSpringManager>.IsApplicationIsQuitting)
            {
                Singleton<WishSpringManager>.Instance.OnActionResUseWishSpring -= OnResUseWishSpring;
                Singleton<WishSpringManager>.Instance.OnActionRefreshWishInfo -= OnResRefreshWishInfo;
            }
        }

        private void SetUp()
        {
            m_generalWishInfoUI.SetUp(ReqWish, OnEndShowReward);
            m_highclassWishInfoUI.SetUp(ReqWish, OnEndShowReward);

            m_isDoingWishEffect = false;
            m_isWaitWishResult = false;

            SetCash(Singleton<PlayerInfo>.Instance.Cash);
        }

        private void RefreshWishItems()
        {
            m_generalWishInfoUI.SetWishItems();
            m_highclassWishInfoUI.SetWishItems();
        }

        /// <summary>
        /// Ignored without feedback while a request or effect is pending. If equipment storage is
        /// full, a dialog is shown instead and no request is sent; confirming it opens the
        /// equipment box and destroys this popup.
        /// </summary>
        private void ReqWish(WishSpringID wishSpringID)
        {
            if ((false == m_isWaitWishResult) && (false == m_isDoingWishEffect))
            {
                if (Singleton<EquipmentController>.Instance.IsFull)
                {
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupEquipmentMaxKeepSelling), delegate
                    {
                        UIManager.Instance.OpenCharacterBoxUI(CharacterBoxUI.BoxState.Equipment, null);
                        DestroyUI();
                    });
                    return;
                }

                Singleton<WishSpringManager>.Instance.ReqWish(wishSpringID, OnResWishSpring);
            }
        }

        /// <summary>
        /// Uses the manager's request result as the waiting flag, so a false result keeps new
        /// requests allowed.
        /// </summary>
        private void OnResWishSpring(bool bResult)
        {
            m_isWaitWishResult = bResult;
        }

        /// <summary>
        /// Only Success sends the result to the panel for its spring ID and starts the effect
        /// block; every result code clears the wait flag.
        /// </summary>
        private void OnResUseWishSpring(WishSpringID wishSpringID, int menuID, Protocol.PkItemInfo itemInfo, Protocol.PkRewardResultInfo pkRewardResultInfo, Protocol.PacketResultCode result)
        {
            if (result == Protocol.PacketResultCode.Success)
            {
                switch(wishSpringID)
                {
                    case WishSpringID.GeneralWish:
                        m_generalWishInfoUI.OnResSuccessUseWishSpring(menuID, itemInfo, pkRewardResultInfo);
                        break;

                    case WishSpringID.HighclassWish:
                        m_highclassWishInfoUI.OnResSuccessUseWishSpring(menuID, itemInfo, pkRewardResultInfo);
                        break;
                }

                m_isDoingWishEffect = true;
            }

            m_isWaitWishResult = false;
        }

        private void OnResRefreshWishInfo()
        {
            m_generalWishInfoUI.RefreshInfo();
            m_highclassWishInfoUI.RefreshInfo();
        }

        /// <summary>
        /// Reads cash from PlayerInfo again once the reward popup is open.
        /// </summary>
        private void OnEndShowReward()
        {
            m_isDoingWishEffect = false;
            SetCash(Singleton<PlayerInfo>.Instance.Cash);
        }

        private void SetCash(int cash)
        {
            m_cashText.text = string.Format("{0:N0}", cash);
        }

        public void OnClickClose()
        {
            if(m_isDoingWishEffect)
            {
                return;
            }
            DestroyUI();
        }
    }
}
