/*
 * One dungeon spot on a floor page. It has three looks (locked, battle and cleared), each with
 * boss and normal images and a name label, and SetupUI picks one from the DungeonStateInfo it is
 * given. A small panel shows the top ranker's icon and nickname when that info exists. With null
 * data it shows the locked look blanked out and reports DungeonID.None and Lock to the page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class TrialDungeonSpotUI : BaseUI
	{
		[System.Serializable]
		public class SpotStateUI
		{
			public GameObject RootObject = null;
			public GameObject BossImage = null;
			public GameObject NormalImage = null;
			public Text StageNum = null;
		}

		[System.Serializable]
		public class BestPlayerUI
		{
			public GameObject RootObject = null;
			public RawImage Photo = null;
			public Text Name = null;

			public void SetActive(bool isActive)
			{
				RootObject.SetActive(isActive);
			}
		}


		/// <summary>
		/// None when there is no data, which callers treat as an empty spot.
		/// </summary>
		public DungeonID DungeonID
		{
			get
			{
				if (null == m_dungeonInfo)
				{
					return DungeonID.None;
				}
				return m_dungeonInfo.DungeonID;
			}
		}

		/// <summary>
		/// Lock when there is no data, so a spot without data cannot be entered.
		/// </summary>
		public DungeonStateInfo.DungeonState State
		{
			get
			{
				if (null == m_dungeonInfo)
				{
					return DungeonStateInfo.DungeonState.Lock;
				}
				return m_dungeonInfo.State;
			}
		}

		/// <summary>
		/// Floor and Stage are the 1-based indexes given by the page, not values read from the
		/// dungeon data.
		/// </summary>
		public int Floor { get { return m_worldIndex; } }
		public int Stage { get { return m_dungeonIndex; } }


		[SerializeField]
		private SpotStateUI m_lockStateUI = null;

		[SerializeField]
		private SpotStateUI m_battleStateUI = null;

		[SerializeField]
		private SpotStateUI m_clearStateUI = null;

		[SerializeField]
		private BestPlayerUI m_bestPlayerUI = null;


		private DungeonStateInfo m_dungeonInfo = null;

		private int m_worldIndex = 0;
		private int m_dungeonIndex = 0;


		public void SetupUI(int worldIndex, int dungeonIndex, DungeonStateInfo dungeonStateInfo)
		{
			m_worldIndex = worldIndex;
			m_dungeonIndex = dungeonIndex;
			m_dungeonInfo = dungeonStateInfo;

			if (null != m_dungeonInfo)
			{
				// Images and names are set on all three looks before one root is made active.
				SetBossState();
				SetDungeonName();

				// Any state other than Lock goes to SetBattleState, which picks the battle or
				// cleared look from IsClear.
				if (DungeonStateInfo.DungeonState.Lock == m_dungeonInfo.State)
				{
					SetLockState();
				}
				else
				{
					SetBattleState();
				}

				SetBestPlayer();
			}
			else
			{
				// 던전 데이터가 없으면 전부 초기화..
				ResetState();
			}
		}

		public void RefreshBestPlayer()
		{
			SetBestPlayer();
		}

		private void ResetState()
		{
			// The locked root stays visible but has no image, name or ranker panel.
			SetLockState();

			m_lockStateUI.BossImage.SetActive(false);
			m_battleStateUI.BossImage.SetActive(false);
			m_clearStateUI.BossImage.SetActive(false);

			m_lockStateUI.NormalImage.SetActive(false);
			m_battleStateUI.NormalImage.SetActive(false);
			m_clearStateUI.NormalImage.SetActive(false);

			m_lockStateUI.StageNum.text = string.Empty;
			m_battleStateUI.StageNum.text = string.Empty;
			m_clearStateUI.StageNum.text = string.Empty;

			m_bestPlayerUI.SetActive(false);
		}

		private void SetLockState()
		{
			m_battleStateUI.RootObject.SetActive(false);
			m_clearStateUI.RootObject.SetActive(false);
			m_lockStateUI.RootObject.SetActive(true);
		}

		private void SetBattleState()
		{
			bool isClear = true;
			m_lockStateUI.RootObject.SetActive(false);
			// Exactly one of the battle and cleared roots is on: battle when the dungeon is not
			// cleared, cleared otherwise.
			m_battleStateUI.RootObject.SetActive(!m_dungeonInfo.IsClear);
			m_clearStateUI.RootObject.SetActive(m_dungeonInfo.IsClear == isClear);
		}

		private void SetBossState()
		{
			m_lockStateUI.BossImage.SetActive(m_dungeonInfo.IsBoss);
			m_battleStateUI.BossImage.SetActive(m_dungeonInfo.IsBoss);
			m_clearStateUI.BossImage.SetActive(m_dungeonInfo.IsBoss);

			m_lockStateUI.NormalImage.SetActive(!m_dungeonInfo.IsBoss);
			m_battleStateUI.NormalImage.SetActive(!m_dungeonInfo.IsBoss);
			m_clearStateUI.NormalImage.SetActive(!m_dungeonInfo.IsBoss);
		}

		private void SetDungeonName()
		{
			DungeonData data = Singleton<GameData>.Instance.GetDungeonData(DungeonID);
			// Missing data logs an error and leaves the previous text on the labels.
			if (null == data)
			{
				DalnoTix.LogError("not found dungeon data : " + DungeonID);
				return;
			}

			string dungeonName = Singleton<GameData>.Instance.GetString(data.Name);
			m_lockStateUI.StageNum.text = dungeonName;
			m_battleStateUI.StageNum.text = dungeonName;
			m_clearStateUI.StageNum.text = dungeonName;
		}

		private void SetBestPlayer()
		{
			// Hidden when there is no top ranker; RefreshBestPlayer runs this again after ranker
			// lists arrive.
			if (null == m_dungeonInfo || null == m_dungeonInfo.TopRankerInfo)
			{
				m_bestPlayerUI.SetActive(false);
				return;
			}

			m_bestPlayerUI.SetActive(true);
			SetBestPlayerIcon(m_dungeonInfo.TopRankerInfo);
			m_bestPlayerUI.Name.text = m_dungeonInfo.TopRankerInfo.Nickname;
		}

		private void SetBestPlayerIcon(DungeonRankerInfo info)
		{
			if (null == info || null == info.RepresentativeCharacterInfo)
			{
				m_bestPlayerUI.Photo.texture = ResourceManager.LoadTexturePool("EmptyIcon");
				return;
			}

			m_bestPlayerUI.Photo.texture = Singleton<GameData>.Instance.GetCharacterIcon(info.RepresentativeCharacterInfo.CharacterID);
		}
	}

}
