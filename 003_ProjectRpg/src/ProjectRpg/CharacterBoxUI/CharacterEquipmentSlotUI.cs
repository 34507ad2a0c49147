using UnityEngine;

namespace ProjectRpg.CharacterBoxUI
{
	/// <summary>
	/// 보유하고 있는 장비 슬롯
	/// </summary>
	public class CharacterEquipmentSlotUI : EquipmentInfoBaseSlotUI
	{
		#region Inspector serialize variables
		/// <summary>
		/// 슬롯 타입
		/// </summary>
		[SerializeField]
		private EquipType m_equipType;

		/// <summary>
		/// 장비 타겟 마크
		/// </summary>
		[SerializeField]
		private GameObject m_targetMarkObject = null;

		/// <summary>
		/// 세트 효과
		/// </summary>
		[SerializeField]
		private GameObject m_setEffectObject = null;

		/// <summary>
		/// 세트 효과 발동시킴
		/// </summary>
		[SerializeField]
		private GameObject m_setActiveEffectObject = null;
		#endregion

		#region member variables
		/// <summary>
		/// The slot holds its equipment only weakly, so it never keeps the object alive; the getter
		/// may return null once it is collected.
		/// </summary>
		private readonly WeakReference<EquipmentInfo> m_weakEquipmentInfo = new WeakReference<EquipmentInfo>(null);
		#endregion

		#region properties
		/// <summary>
		/// 슬롯 타입
		/// </summary>
		public EquipType EquipType
		{
			get { return m_equipType; }
		}

		private EquipmentInfo EquipmentInfo
		{
			get { return m_weakEquipmentInfo.Target; }
			set { m_weakEquipmentInfo.Target = value; }
		}
		#endregion

		public event System.Action<EquipType, EquipmentInfo> OnActionClickSlot;

		/// <summary>
		/// 초기화
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			ResetUI();
		}

		/// <summary>
		/// UI를 비운다
		/// </summary>
		public override void ResetUI()
		{
			base.ResetUI();

			this.EquipmentInfo = null;

			EnableEquipTargetMark(false);

			if(m_setEffectObject != null)
			{
				m_setEffectObject.SetActive(false);
			}

			if(m_setActiveEffectObject != null)
			{
				m_setActiveEffectObject.SetActive(false);
			}
		}

		/// <summary>
		/// 장비 슬롯 정보를 기반으로 UI 갱신
		/// </summary>
		/// <param name="targetInfo"></param>
		/// <param name="ownerCharacterInfo"></param>
		public override void SetEquipmentInfo(EquipmentInfo targetInfo, GameCharacterInfo ownerCharacterInfo = null)
		{
			// A null item resets the slot instead of passing null to the base class.
			if(targetInfo == null)
			{
				ResetUI();
				return;
			}

			this.EquipmentInfo = targetInfo;

			base.SetEquipmentInfo(this.EquipmentInfo, ownerCharacterInfo);
		}

		/// <summary>
		/// 세트 마크 갱신
		/// </summary>
		/// <param name="ownerCharacterInfo"></param>
		public override void RefreshSetItemMark(GameCharacterInfo ownerCharacterInfo = null)
		{
			base.RefreshSetItemMark(ownerCharacterInfo);

			// 세트 효과
			if (m_setEffectObject != null)
			{
				bool isEnableSetEffect = false;
				// The set effect shows only when this item is in a set, is worn by the owner, and
				// the owner's set bonus is active.
				if (
					this.Data != null &&
					this.Data.SetItemID != SetItemID.None &&
					ownerCharacterInfo != null &&
					ownerCharacterInfo.IsEquipped(this.Data) &&
					ownerCharacterInfo.IsActiveSetEffect(this.Data.SetItemID) == true)
				{
					isEnableSetEffect = true;
				}

				m_setEffectObject.gameObject.SetActive(isEnableSetEffect);
			}
		}

		/// <summary>
		/// 세트 활성화 연출
		/// </summary>
		/// <param name="setItem"></param>
		public void PlaySetActiveEffect(SetItemID setItem)
		{
			// The activation effect is skipped for an empty slot.
			if (this.Data == null || m_setActiveEffectObject == null)
			{
				return;
			}

			m_setActiveEffectObject.SetActive(true);
		}

		/// <summary>
		/// 장비 착용 타겟 마크 활성화
		/// </summary>
		/// <param name="isActive"></param>
		public void EnableEquipTargetMark(bool isActive)
		{
			if (m_targetMarkObject != null)
			{
				m_targetMarkObject.SetActive(isActive);
			}
		}

		/// <summary>
		/// 슬롯 클릭
		/// </summary>
		public void OnClickSlot()
		{
			if (OnActionClickSlot != null)
			{
				// The click can report a null item when the slot is empty or the weak reference
				// has been collected.
				OnActionClickSlot(m_equipType, this.EquipmentInfo);
			}
		}

		/// <summary>
		/// 세트 활성화 연출이 종료되면 불림
		/// </summary>
		public void OnFinishedSetActiveEffect()
		{
			m_setActiveEffectObject.SetActive(false);
		}
	}
}
