/*
 * Shows the refining step for one selected awaken material: the source material, the material with
 * the next ID, the chosen number of refines, the source amount they use at 10 per refine, and the
 * gold cost. Setup selects a material. The plus and minus buttons change the count within what the
 * inventory covers. ReqRefine sends the request for the target material, StartEvent replays the
 * child tweens, and FinishEvent shows a result dialog and raises OnActionFinishEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 업그레이드 할 가루를 선택했을 때
namespace ProjectRpg
{
	public class RefineryInfoUI : BaseUI
	{
		[SerializeField]
		private RawImage m_preAwakenIcon = null;
		[SerializeField]
		private RawImage m_afterAwakenIcon = null;
		[SerializeField]
		private Text m_preAwakenName = null;
		[SerializeField]
		private Text m_afterAwakenName = null;

		[SerializeField]
		private Text m_preAwakenCountText = null;
		[SerializeField]
		private Text m_refineCountText = null;
		[SerializeField]
		private Text m_reqGold = null;
		
		[SerializeField]
		private Color m_basic = Color.white;
		[SerializeField]
		private Color m_notenough = Color.white;

		[SerializeField]
		private Button m_RefineryBtn = null;

		/// <summary>
		/// Source units used per refine; a count of 3 needs 30.
		/// </summary>
		readonly int REQREFINECOUNT = 10;

		private int m_refineCount = 0;
		private AwakenMaterialID m_selectID = AwakenMaterialID.None;
		private int m_materialRank = 0;

		public event Action OnActionFinishEvent;

		private List<DOTweenAnimation> m_tweenList = new List<DOTweenAnimation>();

		public override void Initialize()
		{
			base.Initialize();

			// The child tweens are collected only on the first Initialize, and the same list is
			// reused afterwards.
			if (m_tweenList.Count == 0)
				m_tweenList = GetComponentsInChildren<DOTweenAnimation>().ToList();

			Clear();
		}

		/// <summary>
		/// Leaves the refine button disabled until Setup calls SetReqCountText again.
		/// </summary>
		public void Clear()
		{
			m_selectID = AwakenMaterialID.None;

			m_preAwakenIcon.gameObject.SetActive(false);
			m_afterAwakenIcon.gameObject.SetActive(false);
			m_refineCount = 0;
			m_materialRank = 0; 

			SetReqCountText(0);

			m_reqGold.text = string.Empty;
			m_preAwakenName.text = string.Empty;
			m_afterAwakenName.text = string.Empty;

			m_preAwakenCountText.color = m_basic;

			m_RefineryBtn.interactable = false;
		}
		
		public void Setup(AwakenMaterialID id)
		{
			m_selectID = id;

			m_preAwakenIcon.gameObject.SetActive(true);
			m_afterAwakenIcon.gameObject.SetActive(true);

			m_preAwakenIcon.texture = Singleton<GameData>.Instance.GetAwakenMaterialIcon(id);
			// The refined result is taken to be the next AwakenMaterialID value, both here and in
			// ReqRefine.
			m_afterAwakenIcon.texture = Singleton<GameData>.Instance.GetAwakenMaterialIcon(id + 1);
			m_refineCount = 1;

			AwakenMaterialData materialData = Singleton<GameData>.Instance.GetAwakenMaterialData(id);
			m_materialRank = (materialData == null) ? 0 : materialData.Rank;
			

			AwakenMaterialData preMaterialData = Singleton<GameData>.Instance.GetAwakenMaterialData(id);
			AwakenMaterialData afterMaterialData = Singleton<GameData>.Instance.GetAwakenMaterialData(id + 1);

			m_preAwakenName.text = Singleton<GameData>.Instance.GetString(preMaterialData.Name);
			m_afterAwakenName.text = Singleton<GameData>.Instance.GetString(afterMaterialData.Name);

			SetReqCountText(m_refineCount);
		}

		/// <summary>
		/// Sends the target material id, one past the selection, together with the chosen count.
		/// </summary>
		public void ReqRefine()
		{
			Singleton<GameRequest>.Instance.RefineAwakenMaterial(new Protocol.PkReqRefineAwakenMaterial()
			{
				Amount = m_refineCount,
				AwakenMaterialId = (int)m_selectID + 1,
			});
		}

		public void StartEvent()
		{
			foreach(DOTweenAnimation tween in m_tweenList)
			{
				tween.DORewindAndPlayNext();
			}
		}

		/// <summary>
		/// Also stores the count, so the plus and minus buttons and ReqRefine all use the value
		/// shown. A count of 2 shows 20 as needed and a cost from VillageInfoManager for the
		/// current rank and count 2.
		/// </summary>
		private void SetReqCountText(int reqCount)
		{
			m_refineCountText.text = reqCount.ToString();
			m_preAwakenCountText.text = (REQREFINECOUNT * reqCount).ToString();
			m_refineCount = reqCount;

			m_reqGold.text = string.Format("{0:N0}", Singleton<VillageInfoManager>.Instance.GetRefineryCost(m_materialRank, reqCount));
			// The needed amount turns m_notenough when the inventory holds less than 10 times the
			// count.
			m_preAwakenCountText.color = (Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount(m_selectID) >= REQREFINECOUNT*reqCount) ? m_basic : m_notenough;

			m_RefineryBtn.interactable = true;
		}
		
		public void FinishEvent()
		{
			UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupRefineryResultNotice), null);

			if (OnActionFinishEvent != null)
				OnActionFinishEvent();
		}

		/// <summary>
		/// Increments only if the inventory covers the next count. With 25 held and a count of 2,
		/// 30 is more than 25, so the count stays at 2.
		/// </summary>
		public void OnClickPlusCount()
		{
			int amount = Singleton<ItemInventory>.Instance.AwakenMaterialInventory.GetAmount(m_selectID);

			if ((REQREFINECOUNT*(m_refineCount + 1)) <= amount)
				SetReqCountText(m_refineCount + 1);
		}

		/// <summary>
		/// The count never drops below 1.
		/// </summary>
		public void OnClickMinusCount()
		{
			if (m_refineCount <= 1)
				return;

			SetReqCountText(m_refineCount - 1);
		}
	}
}
