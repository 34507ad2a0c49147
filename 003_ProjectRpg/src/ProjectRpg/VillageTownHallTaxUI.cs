/*
 * Shows the town hall's accumulated free gold above the building and plays a gold animation when
 * it is collected. Initialize reads the current count from VillageInfoManager, OnChainActions
 * subscribes to its receive and refresh events, and OnUnchainActions removes them unless the
 * application is quitting. Every path ends in SetTownHallTaxState.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace ProjectRpg
{
	public class VillageTownHallTaxUI : ManagedUI
	{
		[SerializeField] UnityEngine.UI.Text m_freeGoldChargeNum = null;
		[SerializeField] GameObject m_goldObject = null;

		public VillageTownHallTaxUI() {}

		public override void Initialize ()
		{
			base.Initialize ();

			SetTownHallTaxState(Singleton<VillageInfoManager>.Instance.FreeChargeGoldNum);
		}

		public void SetupUI(VillageObjectComponent villageObjectComponent)
		{
			if (GetComponent<FollowTransformUI>() != null) {
				// The extra 1.5 units place this UI above the building's signboard height.
				GetComponent<FollowTransformUI>().SetFollowTarget(villageObjectComponent.gameObject, villageObjectComponent.SignboardHeight + 1.5f);
			}
		}

		public void OnEventChangeVillageMode(bool isVisitMode)
		{
			// Visit mode passes 0, which hides the gold icon because 0 is not above 150.
			SetTownHallTaxState(!isVisitMode ? Singleton<VillageInfoManager>.Instance.FreeChargeGoldNum : 0);
		}

		protected override void OnChainActions ()
		{
			base.OnChainActions ();

			Singleton<VillageInfoManager>.Instance.OnActionRecvFreeChargeGold += OnRecvFreeChargeGold;
			Singleton<VillageInfoManager>.Instance.OnActionRefreshFreeChargeGold += OnFreshFreeChargeGold;
		}

		protected override void OnUnchainActions ()
		{
			base.OnUnchainActions ();

			if (!Singleton<VillageInfoManager>.IsApplicationIsQuitting) {
				Singleton<VillageInfoManager>.Instance.OnActionRecvFreeChargeGold -= OnRecvFreeChargeGold;
				Singleton<VillageInfoManager>.Instance.OnActionRefreshFreeChargeGold -= OnFreshFreeChargeGold;
			}
		}

		private void OnFreshFreeChargeGold(int chargeNum)
		{
			SetTownHallTaxState(chargeNum);
		}

		private void OnRecvFreeChargeGold(int chargeNum)
		{
			SetTownHallTaxState(chargeNum);

			DOTweenAnimation anim = m_goldObject.GetComponent<DOTweenAnimation>();
			if (anim != null) {

				// The "move" tween is rewound before playing so that it restarts from the
				// beginning, and the icon is hidden after 0.7 seconds.
				m_goldObject.SetActive(true);

				anim.DORewind();
				anim.DOPlayById("move");
				m_freeGoldChargeNum.gameObject.SetActive(true);

				StartCoroutine(CoroutineUtil.DelayStart(0.7f, () =>
					{
						m_goldObject.SetActive(false);
					}
				));
			}
		}

		private void SetTownHallTaxState( int chargeNum)
		{
			// 활성화 조건 검사
			m_goldObject.SetActive(chargeNum > 150);

			// 무급여 수급 MAX 검사 후 표기
			if (Singleton<VillageInfoManager>.Instance.MaxFreeChargeGoldRemainTime > TimeSpan.Zero)
			{
				// 세금
				m_freeGoldChargeNum.text = string.Format("+{0}", chargeNum);
				// While time remains before the cap, the count is set but stays hidden. Only "Max"
				// is shown.
				m_freeGoldChargeNum.gameObject.SetActive(false);
			}
			else
			{
				// Max
				m_freeGoldChargeNum.text = "Max";
				m_freeGoldChargeNum.gameObject.SetActive(true);
			}
		}
	}
}
