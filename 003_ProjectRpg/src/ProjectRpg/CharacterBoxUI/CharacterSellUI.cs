using UnityEngine;

namespace ProjectRpg.CharacterBoxUI
{
	/// <summary>
	/// Only toggles visibility; it holds no selling logic of its own.
	/// </summary>
	public class CharacterSellUI : BaseUI
	{
		#region Method - Ex
		// ★ 특정 상태 별 UI 활성화 명령 처리
		public void EnableStateUI(GameCharacterInfo characterInfo)
		{
			SetActive(true);
		}
		// ★ 특정 상태 별 UI 비활성화 명령 처리
		public void DisableStateUI()
		{
			SetActive(false);
		}
		#endregion
	}
}
