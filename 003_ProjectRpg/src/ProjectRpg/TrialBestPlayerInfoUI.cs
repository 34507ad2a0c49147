/*
 * Popup showing the best players of one trial stage. The floor and stage labels come from the
 * arguments, the difficulty label from the dungeon's data, and the rows from the ranker list
 * passed to the inner scroll list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ProjectRpg
{

	public class TrialBestPlayerInfoUI : PopupBaseUI
	{
		[SerializeField]
		private Text m_difficultyText = null;

		[SerializeField]
		private Text m_dungeonFloorText = null;

		[SerializeField]
		private Text m_dungeonStageText = null;

		[SerializeField]
		private TrialBestPlayerInfoListUI m_bestPlayerInfoListUI = null;


		public override void Initialize()
		{
			base.Initialize();

			m_bestPlayerInfoListUI.Initialize();
		}

		public void SetupUI(DungeonID dungeonID, int floor, int stage , List<DungeonRankerInfo> rankerInfoList)
		{
			DungeonData data = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
			// For an unknown dungeon the labels and the list are left as they were.
			if (null == data)
			{
				return;
			}

			// Floor and stage are the caller's numbers put into localized format strings; they are
			// not read from the dungeon data.
			m_dungeonFloorText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupTrialDungeonFloor), floor);
			m_dungeonStageText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonStage), stage);
			m_difficultyText.text = Singleton<GameData>.Instance.GetDungeonLevelString(data.Level);

			m_bestPlayerInfoListUI.SetupUI(rankerInfoList);
		}

		public void OnClickCloseButton()
		{
			DestroyUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			m_bestPlayerInfoListUI.CloseUI();
		}

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

	}

}
