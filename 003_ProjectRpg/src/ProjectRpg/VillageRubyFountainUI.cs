/*
 * Shows the free-ruby fountain above its building. The ruby object is visible while the charge
 * count is positive, and the label shows either a hidden "+count" or a visible "Max". SetupUI
 * reads the current count from VillageInfoManager. The manager's receive and refresh events,
 * subscribed in OnChainActions, update that state. Receiving also replays a "move" tween with the
 * label shown and hides the ruby 0.7 seconds later.
 */
namespace ProjectRpg
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class VillageRubyFountainUI : ManagedUI
    {
        [SerializeField]
        private Text m_freeCashChargeNum;

        [SerializeField]
        private GameObject m_rubyObject;

        public override void Initialize()
        {
            base.Initialize();
        }

        public void SetupUI(VillageObjectComponent villageObjectComponent)
        {
            SetRubyFountainState(Singleton<VillageInfoManager>.Instance.FreeChargeCashNum);

            if (GetComponent<FollowTransformUI>() != null)
            {
                GetComponent<FollowTransformUI>().SetFollowTarget(villageObjectComponent.gameObject, villageObjectComponent.SignboardHeight + 1.5f);
            }
        }

        public void OnEventChangeVillageMode(bool isVisitMode)
        {
            // Visit mode shows the fountain as empty by passing 0, which hides the ruby.
            SetRubyFountainState((isVisitMode == true) ? 0 : Singleton<VillageInfoManager>.Instance.FreeChargeCashNum);
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<VillageInfoManager>.Instance.OnActionRecvFreeChargeCash    += OnRecvFreeChargeCash;
            Singleton<VillageInfoManager>.Instance.OnActionRefreshFreeChargeCash += OnFreshFreeChargeCash;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            if (Singleton<VillageInfoManager>.IsApplicationIsQuitting == false)
            {
                Singleton<VillageInfoManager>.Instance.OnActionRecvFreeChargeCash    -= OnRecvFreeChargeCash;
                Singleton<VillageInfoManager>.Instance.OnActionRefreshFreeChargeCash -= OnFreshFreeChargeCash;
            }
        }

        private void OnFreshFreeChargeCash(int chargeNum)
        {
            SetRubyFountainState(chargeNum);
        }

        private void OnRecvFreeChargeCash(int chargeNum)
        {
            SetRubyFountainState(chargeNum);

            // The receive animation runs only when a DOTweenAnimation is on the ruby object;
            // otherwise only the state is updated.
            DOTweenAnimation doTweenAnimation = m_rubyObject.GetComponent<DOTweenAnimation>();
            if (doTweenAnimation != null)
            {
                m_rubyObject.SetActive(true);
                // Rewinding before playing restarts the "move" tween from its beginning, even if
                // an earlier run is still in progress.
                doTweenAnimation.DORewind();
                doTweenAnimation.DOPlayById("move");
                m_freeCashChargeNum.gameObject.SetActive(true);

                // After 0.7 seconds the ruby is hidden whatever the count is, until the next state
                // update shows it again.
                StartCoroutine(CoroutineUtil.DelayStart(0.7f, () =>
                {
                    m_rubyObject.SetActive(false);
                }));
            }
        }

        private void SetRubyFountainState(int chargeNum)
        {
            // Only a positive count shows the ruby.
            m_rubyObject.SetActive((chargeNum > 0));

            // While MaxFreeChargeCashRemainTime is positive, the label holds the count (3 gives
            // "+3") but stays hidden; at zero or below, it reads "Max" and is shown.
            if (Singleton<VillageInfoManager>.Instance.MaxFreeChargeCashRemainTime > System.TimeSpan.Zero)
            {
                m_freeCashChargeNum.text = string.Format("+{0}", chargeNum);
                m_freeCashChargeNum.gameObject.SetActive(false);
            }
            else
            {
                m_freeCashChargeNum.text = "Max";
                m_freeCashChargeNum.gameObject.SetActive(true);
            }
        }
    }
}
