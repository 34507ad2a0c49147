/*
 * Popup announcing a secret dungeon by showing its boss character in a CharSlotInfo, together with
 * a description. Setup resolves the id through three lookups in turn: secret dungeon info, then
 * hero piece, then character. If any of them returns null, it falls back to ClearAll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	/// <summary>
	/// 보물 보스 UI.
	/// </summary>
	public class CommonSecretOpenUI : PopupBaseUI
	{
		#region SERIALIZE

		[SerializeField]
		private CharacterInfoBaseUI.CharSlotInfo	m_chrSlotInfo;
		[SerializeField]
		private Text								m_desc;

		#endregion

		#region UNITY INTERFACE

		public void Setup(int secretDungeonDataId)
		{
			SetSecretDungeonBoss(secretDungeonDataId);
		}

		#endregion

		#region PRIVATE FUNCTION

		/// <summary>
		/// 히든 던전정보 설정.
		/// </summary>
		/// <param name="secretDungeonDataId"></param>
		private void SetSecretDungeonBoss(int secretDungeonDataId)
		{
			var secretDungeonInfoData = Singleton<GameData>.Instance.GetSecretDungeonInfoData((SecretDungeonID)secretDungeonDataId);
			if (secretDungeonInfoData == null)
			{
				ClearAll();
				return;
			}

			var heroPieceData = Singleton<GameData>.Instance.GetHeroPieceData(secretDungeonInfoData.HeroPieceID);
			if (heroPieceData == null)
			{
				ClearAll();
				return;
			}

			var characterData = Singleton<GameData>.Instance.GetCharacterData(heroPieceData.HeroID);
			if (characterData == null)
			{
				ClearAll();
				return;
			}

			// Rank comes from the dungeon data, level and strengthen level are 0, and the awaken
			// state is taken from GameData.IsAwaken.
			SetChrData(characterData, secretDungeonInfoData.ChrRank, 0, 0, GameData.IsAwaken(characterData));

			// The character's name is passed as both format arguments.
			m_desc.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateDungeonSecretOpenDesc), Singleton<GameData>.Instance.GetString(characterData.Name), Singleton<GameData>.Instance.GetString(characterData.Name));
		}

		/// <summary>
		/// Null data is ignored, so the slot is not updated in that case.
		/// </summary>
		private void SetChrData(CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken)
		{
			if (characterData != null)
			{
				m_chrSlotInfo.SetUP(characterData, rank, level, strengthenLevel, isAwaken);
			}
		}

		private void ClearAll()
		{
			SetChrData(null, 0, 0, 0, false);
			// As a fallback, the description shows the title string.
			m_desc.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupDimensionGateDungeonSecretOpenTitle);
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}
		#endregion
	}
}
