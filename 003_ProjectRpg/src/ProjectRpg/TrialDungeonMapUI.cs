/*
 * One floor page of the trial map. It shows the floor number and hands each dungeon state, in
 * order, to a fixed array of spot widgets. Spot taps come back through OnSelectDungeon and
 * OnSelectBestPlayer and are raised as events carrying the spot's dungeon, floor and stage.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Protocol;


namespace ProjectRpg
{

	public class TrialDungeonMapUI : BaseUI
	{
		[SerializeField]
		private Text m_mapText = null;

		[SerializeField]
		private TrialDungeonSpotUI[] m_dungeonSpotUIs = null;

		private TrialWorldInfo m_trialWorldInfo = null;

		public event System.Action<DungeonID> OnActionSelectDungeon;
		public event System.Action<DungeonID, int, int> OnActionSelectBestPlayer;


		public override void Initialize()
		{
			base.Initialize();

			foreach (TrialDungeonSpotUI spotUI in m_dungeonSpotUIs)
			{
				spotUI.Initialize();
			}
		}

		public void SetupUI(int worldIndex, TrialWorldInfo trialWorldInfo)
		{
			m_trialWorldInfo = trialWorldInfo;
			if (null == m_trialWorldInfo)
			{
				return;
			}

			m_mapText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupTrialDungeonFloor), worldIndex);

			DungeonStateInfo bossDungeonInfo = m_trialWorldInfo.GetDungeonStateInfoByIndex(0);
			IList<DungeonStateInfo> dungeonInfo = m_trialWorldInfo.GetDungeonStateInfoList();
			// Spots beyond the number of dungeons get null and are reset; dungeons beyond the
			// number of spots are not shown. Stage numbers start at 1.
			for (int i = 0; i < m_dungeonSpotUIs.Length; ++i)
			{
				DungeonStateInfo info = null;

				if (i < dungeonInfo.Count)
				{
					info = dungeonInfo[i];
				}

				m_dungeonSpotUIs[i].SetupUI(worldIndex, i + 1, info);
			}

			// Events are cleared at the end of every setup; the owning list subscribes again right
			// after calling this.
			OnActionSelectDungeon = null;
			OnActionSelectBestPlayer = null;
		}

		public void RefreshDungeonBestPlayer()
		{
			if (null == m_trialWorldInfo)
			{
				return;
			}

			for (int i = 0; i < m_dungeonSpotUIs.Length; ++i)
			{
				m_dungeonSpotUIs[i].RefreshBestPlayer();
			}
		}

		public void OnSelectDungeon(TrialDungeonSpotUI spotUI)
		{
			if (null == spotUI || DungeonID.None == spotUI.DungeonID) return;
			// Only spots in Battle state raise the select event; locked spots and spots without
			// data do nothing.
			if (spotUI.State != DungeonStateInfo.DungeonState.Battle) return;

			if (null != OnActionSelectDungeon)
			{
				OnActionSelectDungeon(spotUI.DungeonID);
			}
		}

		public void OnSelectBestPlayer(TrialDungeonSpotUI spotUI)
		{
			// Best-player taps work in any state, including locked, as long as the spot has a
			// dungeon.
			if (null == spotUI || DungeonID.None == spotUI.DungeonID)
			{
				return;
			}

			if (null != OnActionSelectBestPlayer)
			{
				OnActionSelectBestPlayer(spotUI.DungeonID, spotUI.Floor, spotUI.Stage);
			}
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			m_trialWorldInfo = null;

			foreach (TrialDungeonSpotUI spotUI in m_dungeonSpotUIs)
			{
				spotUI.CloseUI();
			}

			OnActionSelectDungeon = null;
			OnActionSelectBestPlayer = null;
		}


	}

}
