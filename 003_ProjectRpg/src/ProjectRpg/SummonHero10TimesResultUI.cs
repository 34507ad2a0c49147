/*
 * Popup showing a ten-summon result, the player's gold and glory moon stone count, and the gold
 * cost of another ten summons. For m_waitTime seconds after Initialize and after each
 * SetActive(true), m_isWait blocks the summon and close actions. OnClickReqGacha calls whatever
 * callback SetUp supplied, and OnWillBeClosed drops that callback. Gold and moon stone labels
 * follow live updates through events subscribed in OnChainActions.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using Protocol;
using DG.Tweening;

namespace ProjectRpg
{
    /// <summary>
    /// 영웅 소환 10회 결과 UI
    /// </summary>
    public class SummonHero10TimesResultUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_moonstoneAmount = null;

        [SerializeField]
        private Text m_gold = null;

        [SerializeField]
        private Text m_costText = null;

        [SerializeField]
        private ExSummonCharacterSlotUI[] m_characterSlotUis = null;

        [SerializeField]
        private int m_waitTime = 0;

        /// <summary>
        /// True during the input lockout; it blocks OnClickReqGacha and OnClickClose, and the back
        /// button as well, since it goes through OnClickClose.
        /// </summary>
        private bool m_isWait = false;

        /// <summary>
        /// Collected in MakeOpenTweener and null before it runs, which SetActiveTweenManager
        /// checks.
        /// </summary>
        private DOTweenVisualManager[] m_resultDoTweenVisualManagers;


        /// <summary>
        /// 소환 버튼 클릭 Action
        /// </summary>
        public System.Action OnActionReq10TimesGacha;


        public override void Initialize()
        {
            base.Initialize();

            SetCost();
            SetGold(Singleton<PlayerInfo>.Instance.Gold);
            SetMoonStoneAmount(Singleton<ItemInventory>.Instance.MoonStoneInventory.GetAmount(MoonStoneID.GloryMoonStone));

            // Starts the lockout before the delay, so clicks are ignored from the first frame.
            m_isWait = true;
            //최초 활성화시 대기 시간
            StartCoroutine(CoroutineUtil.DelayStart(m_waitTime, () =>
            {
                m_isWait = false;
            }));
        }

        public void SetUp(List<PkCharacterInfo> characterIdList, System.Action onReq10timesGacha)
        {
            // The list must have at least as many entries as there are slots; extra entries are
            // ignored.
            for (int idx = 0; idx < m_characterSlotUis.Length; idx++)
            {
                m_characterSlotUis[idx].Setup(characterIdList[idx]);
            }

            // Replaces any previous callback, so only the latest caller is notified.
            OnActionReq10TimesGacha = onReq10timesGacha;
        }

        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);

            // Every activation restarts the lockout, so a re-shown result also ignores input for
            // m_waitTime seconds.
            if (isActive == true)
            {
                m_isWait = true;
                //최초 활성화시 대기 시간
                StartCoroutine(CoroutineUtil.DelayStart(m_waitTime, () =>
                {
                    m_isWait = false;
                }));
            }
        }

        protected override void MakeOpenTweener()
        {
            base.MakeOpenTweener();

            // Passing true includes inactive children, so tweens on hidden result objects are
            // found too.
            m_resultDoTweenVisualManagers = gameObject.transform.GetComponentsInChildren<DOTweenVisualManager>(true);
        }

        protected override void SetActiveTweenManager(bool isActive)
        {
            base.SetActiveTweenManager(isActive);
            if (m_resultDoTweenVisualManagers == null)
                return;

            foreach (var tweenManager in m_resultDoTweenVisualManagers)
            {
                SetTweenManager(tweenManager, isActive);
            }
        }


        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<PlayerInfo>.Instance.OnActionSetGold += SetGold;
            Singleton<ItemInventory>.Instance.MoonStoneInventory.OnActionMoonStoneAmountUpdate += RefreshMoonStoneAmount;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            if (false == Singleton<PlayerInfo>.IsApplicationIsQuitting)
            {
                Singleton<PlayerInfo>.Instance.OnActionSetGold -= SetGold;
            }
            if (false == Singleton<ItemInventory>.IsApplicationIsQuitting)
            {
                Singleton<ItemInventory>.Instance.MoonStoneInventory.OnActionMoonStoneAmountUpdate -= RefreshMoonStoneAmount;
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Dropping the callback means a closed popup no longer calls back into its opener.
            OnActionReq10TimesGacha = null;
        }

        protected override void OnEventBackButton()
        {
            OnClickClose();
        }

        private void SetGold(int gold)
        {
            // N0 adds digit grouping in the current culture. For example, 1234567 shows as
            // 1,234,567 under en-US.
            m_gold.text = string.Format("{0:N0}", gold);
        }

        private void SetMoonStoneAmount(int amount)
        {
            m_moonstoneAmount.text = string.Format("{0:N0}", amount);
        }

        private void SetCost()
        {
            GachaData gachaData = Singleton<GameData>.Instance.GetGachaData(GachaDataID.Gacha01);
            // The cost is ten times one summon's gold cost, so 300 gives 3,000. Missing gacha data
            // shows 0.
            int cost = (gachaData == null) ? 0 : gachaData.GoldCost * 10;

            m_costText.text = string.Format("{0:N0}", cost);
        }

        private void RefreshMoonStoneAmount()
        {
            // Always re-reads the glory moon stone, whichever stone raised the update.
            SetMoonStoneAmount(Singleton<ItemInventory>.Instance.MoonStoneInventory.GetAmount(MoonStoneID.GloryMoonStone));
        }

        public void OnClickReqGacha()
        {
            if (m_isWait == true)
                return;

            if (OnActionReq10TimesGacha != null)
            {
                OnActionReq10TimesGacha();
            }
        }

        public void OnClickClose()
        {
            if (m_isWait == true)
                return;

            DestroyUI();
        }
    }
}
