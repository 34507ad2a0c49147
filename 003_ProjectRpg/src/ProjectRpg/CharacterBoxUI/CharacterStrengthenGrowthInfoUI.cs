using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
	#region (Class) CharacterStrengthenGrowthInfoUI
	// 캐릭터 강화/진화 예측 정보 UI
	// 실제 강화가 이루어지지 않고 예측 값이기 때문에 서버 정보가 아닌 지역변수로 관리하여 기존 정보와 예측 정보의 구분을 둔다
	public partial class CharacterStrengthenGrowthInfoUI : BaseUI
	{
		#region SerializeField
		[SerializeField]
		private StrengthenInfoUI m_strengthenInfoUI = null;
		[SerializeField]
		private EvolutionInfoUI m_evolutionInfoUI = null;
		#endregion
		#region 변수
		/// <summary>
		/// Decides which of the two panels is shown; None hides both.
		/// </summary>
		private CharacterGrowthType m_strengthenType = CharacterGrowthType.None;
		#endregion
	}
	#endregion

	#region (Class) CharacterStrengthenGrowthInfoUI - Inner Class
	public partial class CharacterStrengthenGrowthInfoUI : BaseUI
	{
		// 강화 정보 UI
		[Serializable]
		public class StrengthenInfoUI
		{
			#region SerializeField
			// 기본 오브젝트
			[SerializeField]
			private GameObject m_ownGameObject = null;
			// 기존 카드등급 UI
			[SerializeField]
			private RankIconUI m_curRankIconUI = null;
			// 예측 카드등급 UI
			[SerializeField]
			private RankIconUI m_nextRankIconUI = null;
			// 기존 강화단계 텍스트
			[SerializeField]
			private Text m_curStrengthenLevelText = null;
			// 예측 강화단계 텍스트
			[SerializeField]
			private Text m_nextStrengthenLevelText = null;
			// 추가되는 수치 정보 UI
			[SerializeField]
			private CharacterCommonGrowthInfoUI m_commonGrowthInfoUI = null;
			#endregion
			#region 변수
			// 각성 여부
			private bool m_isAwaken = false;
			// 카드 등급
			private int m_rank = 0;
			// 현재 강화단계
			private int m_curStrengthenLevel = 0;
			// 목표 강화단계
			private int m_nextStrengthenLevel = 0;
			#endregion

			#region Method - Ex
			// ★ Active 활성/비활성
			public void SetActive(bool isActive)
			{
				m_ownGameObject.SetActive(isActive);
			}
			// ★ UI 초기화
			public void ResetUI()
			{
				// 기존 카드등급 UI
				m_curRankIconUI.RefreshCharRank(m_isAwaken, m_rank);
				// 예측 카드등급 UI
				m_nextRankIconUI.RefreshCharRank(m_isAwaken, m_rank);
				// 현재 강화단계
				m_curStrengthenLevelText.text = string.Empty;
				// 예측 강화단계
				m_nextStrengthenLevelText.text = string.Empty;
				// 추가 정보 UI
				m_commonGrowthInfoUI.Reset();
			}
			// ★ 강화 대상 캐릭터 정보 설정
			public void SetTargetInfo(GameCharacterInfo targetInfo)
			{
				m_ownGameObject.SetActive(true);

				m_isAwaken = targetInfo.IsAwaken;
				// 강화 대상 카드등급
				m_rank = targetInfo.Rank;
				// 강화 대상 현재 강화단계
				m_curStrengthenLevel = m_nextStrengthenLevel = targetInfo.StrengthenLevel;

				// 추가 정보 UI
				m_commonGrowthInfoUI.SetTargetInfo(targetInfo, m_rank, targetInfo.Level, m_nextStrengthenLevel);

				// 정보 표시
				RefreshUI();
			}
			// ★ 예측 강화 단계 증감
			public void SetNextStrengthenLevel(int strengthenLevel)
			{
				m_nextStrengthenLevel = strengthenLevel;

				// 추가하는 정보 UI
				m_commonGrowthInfoUI.SetNextStrengthenLevel(m_nextStrengthenLevel);

				// 정보 표시
				RefreshUI();
			}
			// ◇ 갱신
			private void RefreshUI()
			{
				// 기존 카드등급 UI
				m_curRankIconUI.RefreshCharRank(m_isAwaken, m_rank);
				// 예측 카드등급 UI
				m_nextRankIconUI.RefreshCharRank(m_isAwaken, m_rank);
				// 현재 강화단계 "+level"     
				if (m_curStrengthenLevel > 0)
				{
					// Zero and negative levels both print "+0", so a level of -2 never appears as
					// "+-2".
					m_curStrengthenLevelText.text = string.Format("+{0}", m_curStrengthenLevel);
				}
				else
				{
					m_curStrengthenLevelText.text = "+0";
				}

				// 예측 강화단계 "+level"     
				if (m_nextStrengthenLevel > 0)
				{
					m_nextStrengthenLevelText.text = string.Format("+{0}", m_nextStrengthenLevel);
				}
				else
				{
					m_nextStrengthenLevelText.text = "+0";
				}
			}
			#endregion
		}

		// 진화 정보 UI
		[Serializable]
		public class EvolutionInfoUI
		{
			#region SerializeField
			// 기본 오브젝트
			[SerializeField]
			private GameObject m_ownGameObject = null;
			// 기존 카드등급 UI
			[SerializeField]
			private RankIconUI m_curRankIconUI = null;
			// 예측 카드등급 UI
			[SerializeField]
			private RankIconUI m_nextRankIconUI = null;
			// 기존 최대 레벨 텍스트
			[SerializeField]
			private Text m_curMaxLevelText = null;
			// 예측 최대 레벨 텍스트
			[SerializeField]
			private Text m_nextMaxLevelText = null;
			// 추가되는 수치 정보 UI
			[SerializeField]
			private CharacterCommonGrowthInfoUI m_commonGrowthInfoUI = null;
			#endregion
			#region 변수
			// 각성 여부
			private bool m_isAwaken = false;
			// 기존 진화 단계
			private int m_curRank = 0;
			// 예측 진화 단계
			private int m_nextRank = 0;
			// 현재 강화단계
			private int m_curStrengthenLevel = 0;
			// 목표 강화단계
			private int m_nextStrengthenLevel = 0;
			// 현재 레벨
			private int m_curLevel = 0;
			// 목표 레벨
			private int m_nextLevel = 0;
			#endregion

			#region Method - Ex
			// ★ Active 활성/비활성
			public void SetActive(bool isActive)
			{
				m_ownGameObject.SetActive(isActive);
			}
			// ★ UI 초기화
			public void ResetUI()
			{
				// 기존 카드등급 UI
				m_curRankIconUI.RefreshCharRank(m_isAwaken, m_curRank);
				// 예측 카드등급 UI
				m_nextRankIconUI.RefreshCharRank(m_isAwaken, m_nextRank);
				// 기존 레벨제한
				m_curMaxLevelText.text = string.Empty;
				// 예측 레벨제한
				m_nextMaxLevelText.text = string.Empty;
				// 추가 정보 UI
				m_commonGrowthInfoUI.Reset();
			}
			// ★ 진화 대상 캐릭터 정보 설정
			public void SetTargetInfo(GameCharacterInfo targetInfo)
			{
				m_ownGameObject.SetActive(true);

				// 각성 여부
				m_isAwaken = targetInfo.IsAwaken;
				// 기존 카드등급
				m_curRank = targetInfo.Rank;
				// 만약 대상 캐릭터가 6성이면 6성 UI를 표현
				m_nextRank = Mathf.Min(m_curRank + 1, 6);
				
				// 현재 레벨
				m_curLevel = targetInfo.Level;
				// 예측 레벨 - 기본 1
				m_nextLevel = 1;

				// 강화 정보
				m_curStrengthenLevel = targetInfo.StrengthenLevel;
				m_nextStrengthenLevel = 0;

				// 추가 정보 UI
				m_commonGrowthInfoUI.SetTargetInfo(targetInfo, m_nextRank, m_nextLevel, m_nextStrengthenLevel);

				// 정보 표시
				RefreshUI();
			}
			// ◇ 갱신
			private void RefreshUI()
			{
				// 기존 카드등급 UI
				m_curRankIconUI.RefreshCharRank(m_isAwaken, m_curRank);
				// 예측 카드등급 UI
				m_nextRankIconUI.RefreshCharRank(m_isAwaken, m_nextRank);
				
				// 기존 레벨제한
				m_curMaxLevelText.text = Singleton<GameData>.Instance.GetMaxLevel(m_curRank).ToString();
				// 예측 레벨제한
				m_nextMaxLevelText.text = Singleton<GameData>.Instance.GetMaxLevel(m_nextRank).ToString();
			}
			#endregion
		}
	}
	#endregion

	#region (Class) CharacterStrengthenGrowthInfoUI - Method
	public partial class CharacterStrengthenGrowthInfoUI : BaseUI
	{
		#region Method - Ex
		// ★ UI 초기화
		public void ResetUI()
		{
			// 강화 단계
			m_strengthenType = CharacterGrowthType.None;

			// 강화 UI 정보 지우기
			m_strengthenInfoUI.SetActive(m_strengthenType == CharacterGrowthType.Strengthen);
			// The panel is hidden before being reset, so the reset is never seen on screen.
			m_strengthenInfoUI.ResetUI();

			// 진화 UI 정보 지우기
			m_evolutionInfoUI.SetActive(m_strengthenType == CharacterGrowthType.Evolution);
			m_evolutionInfoUI.ResetUI();
		}
		// ★ 강화/진화 대상 캐릭터 정보 설정
		public void SetTargetInfo(CharacterGrowthType strengthenType, GameCharacterInfo targetInfo)
		{
			m_strengthenType = strengthenType;

			// 강화 UI 활성 상태 결정
			m_strengthenInfoUI.SetActive(m_strengthenType == CharacterGrowthType.Strengthen);
			// 진화 UI 활성 상태 결정
			m_evolutionInfoUI.SetActive(m_strengthenType == CharacterGrowthType.Evolution);

			// Any type other than Strengthen or Evolution leaves both panels hidden and their
			// previous data in place.
			switch (m_strengthenType)
			{
				// 강화 정보 설정
				case CharacterGrowthType.Strengthen:
					m_strengthenInfoUI.SetTargetInfo(targetInfo);
					break;
				// 진화 정보 설정
				case CharacterGrowthType.Evolution:
					m_evolutionInfoUI.SetTargetInfo(targetInfo);
					break;
			}
		}
		// ★ 강화 예측
		public void SetNextStrengthenLevel(int strengthenLevel)
		{
			// Always forwarded to the strengthen panel, even when the evolution panel is the one
			// showing.
			m_strengthenInfoUI.SetNextStrengthenLevel(strengthenLevel);
		}
		#endregion
	}
	#endregion

	#region (Class) CharacterStrengthenGrowthInfoUI - UI Event
	public partial class CharacterStrengthenGrowthInfoUI : BaseUI
	{
		// ■ UI 닫힘 시점에 호출됨
		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Resetting on close sets the type to None, so the next opening starts with both
			// panels hidden.
			ResetUI();
		}
	}
	#endregion
}
