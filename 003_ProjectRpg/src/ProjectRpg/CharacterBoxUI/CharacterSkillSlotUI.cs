using UnityEngine;

namespace ProjectRpg.CharacterBoxUI
{	
	/// <summary>
	/// 스킬 선택이 가능한 슬롯 UI
	/// 스킬 레벨 정보를 표시하는 숫자와 선택 마크를 포함함
	/// </summary>
	public class CharacterSkillSlotUI : SkillBaseSlotUI
	{
		#region SerializeField
		// 선택 마크 오브젝트
		[SerializeField]
		private GameObject m_selectMark = null;
		#endregion

		#region 프로퍼티
		// 스킬 인덱스
		public int SkillIndex { get; private set; }
		// 현재 슬롯이 선택 상태인지 아닌지
		public bool IsSelected
		{
			get
			{
				// The selection state has no separate field; the mark's own active flag is read
				// back, so anything that toggles the mark changes the result.
				return m_selectMark.activeSelf;
			}
		}
		#endregion

		#region Override Method - BaseUI
		// PoolUI에서 재사용시 UI 상태 초기화
		// Dependancy : Pool
		public override void ResetUI()
		{
			base.ResetUI();

			// 선택 마크는 기본 상태가 비선택임
			m_selectMark.SetActive(false);
		}
		#endregion

		#region Method - 초기화 처리
		// ★ 스킬 정보 초기화
		// slotIndex				- 스킬 슬롯 인덱스
		// skillID					- 스킬 ID
		// level					- 스킬 레벨
		// elementalType			- 캐릭터 속성
		public void SetSkillInfo(int slotIndex, SkillID skillID, int level, ElementalType elementalType)
		{
			// The index is stored before the base call so it is already set by the time the base
			// class finishes updating the slot.
			SkillIndex = slotIndex;

			SetSkillInfo(skillID, level, elementalType);
		}
		#endregion
		#region Method - 슬롯 선택 처리
		// ★ 슬롯 선택 설정
		// isSelect		- (true)선택, (false)비선택
		public void Select(bool isSelect)
		{
			// A slot holding the default SkillID has no skill, so it can never be marked selected.
			if (SkillID == default(SkillID))
			{
				return;
			}
			
			m_selectMark.SetActive(isSelect);
		}
		#endregion
	}
}
