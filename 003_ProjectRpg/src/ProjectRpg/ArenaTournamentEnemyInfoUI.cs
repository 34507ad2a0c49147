/*
 * Shows the current tournament opponent: stage number, level, name, honor and cash rewards and up
 * to four deck characters, all read from the rival data that an ArenaTournamentInfo points to. The
 * info is kept in a WeakReference wrapper and read back through TournamentEnemyInfo. A
 * once-per-second invoke shows the info's remaining time. When that reaches zero it stops itself
 * and asks ArenaInfoManager for fresh tournament data. SetData and OnEnable restart the timer;
 * OnDisable and OnWillBeClosed stop it.
 */
namespace ProjectRpg
{
	using Protocol;
	using UnityEngine;
	using UnityEngine.UI;

	public class ArenaTournamentEnemyInfoUI : BaseUI 
	{
		[SerializeField]
		private Text						m_stageNum;

		[SerializeField]
		private Text						m_enemyLv;

		[SerializeField]
		private Text						m_enemyName;

		[SerializeField]
		private CharacterBaseSlotUI			m_characterSlot1;
		
		[SerializeField]
		private CharacterBaseSlotUI			m_characterSlot2;
		
		[SerializeField]
		private CharacterBaseSlotUI			m_characterSlot3;
		
		[SerializeField]
		private CharacterBaseSlotUI			m_characterSlot4;

		[SerializeField]
		private Text						m_cashReward;

		[SerializeField]
		private Text						m_honorReward;

		[SerializeField]
		private Text						m_remainTime;

		/// <summary>
		/// The wrapper starts around null, so the timer callback does nothing until SetData
		/// supplies an info.
		/// </summary>
		private WeakReference<ArenaTournamentInfo> m_weakInfo = new WeakReference<ArenaTournamentInfo>(null);
		private bool isFirstSelect = true;

		public ArenaTournamentInfo TournamentEnemyInfo
		{
			get{return m_weakInfo.Target;}
			private set{m_weakInfo.Target = value;}
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public void SetData(ArenaTournamentInfo info)
		{
			TournamentEnemyInfo = info;

			// RivalDataId is cast to ArenaRivalID for the lookup. If no rival data exists, the
			// info is still stored but the texts, slots and timer keep their previous state.
			ArenaRivalData enemyData = GameData.Instance.GetArenaRivalData((ArenaRivalID)info.RivalDataId);

			if(enemyData == null)
			{
				return;
			}
			// The stage text shows the numeric value of the rival's character ID.
			m_stageNum.text 	= string.Format("{0}", (int)enemyData.RivalChrID);
			m_enemyLv.text      = enemyData.RivalLv.ToString();
			m_enemyName.text 	= GameData.Instance.GetString(enemyData.RivalName);
			// RewardItemNum01 fills the honor text and RewardItemNum02 the cash text.
			m_honorReward.text 	= enemyData.RewardItemNum01.ToString();
			m_cashReward.text 	= enemyData.RewardItemNum02.ToString();
		
			SetEnemyChrSlot(m_characterSlot1, enemyData.DeckCharacter01, enemyData.DeckCharacter01lv);
			SetEnemyChrSlot(m_characterSlot2, enemyData.DeckCharacter02, enemyData.DeckCharacter02lv);
			SetEnemyChrSlot(m_characterSlot3, enemyData.DeckCharacter03, enemyData.DeckCharacter03lv);
			SetEnemyChrSlot(m_characterSlot4, enemyData.DeckCharacter04, enemyData.DeckCharacter04lv);

			// Cancelling first stops repeated SetData calls from stacking several repeating
			// invokes of the same method.
			CancelInvoke("InvokeUpdateRemainTime");
			InvokeRepeating("InvokeUpdateRemainTime", 0.0f ,1.0f);
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			CancelInvoke("InvokeUpdateRemainTime");
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			CancelInvoke("InvokeUpdateRemainTime");
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// The restart on enable resumes the countdown that OnDisable cancelled.
			CancelInvoke("InvokeUpdateRemainTime");
			InvokeRepeating("InvokeUpdateRemainTime", 0.0f ,1.0f);
		}

		private void SetEnemyChrSlot(CharacterBaseSlotUI slotUI, ChrID chrId, int level)
		{
			CharacterData charData = GameData.Instance.GetCharacterData(chrId);
			// A deck position with no character data hides its slot instead of leaving old content
			// visible.
			if(charData == null)
			{
				slotUI.SetActive(false);
				return ;				
			}

            // The slot shows the character's BirthRank and the level stored for the rival's deck.
            slotUI.SetCharacterInfo(charData, charData.BirthRank, level, 0, GameData.IsAwaken(charData), false);
			slotUI.SetActive(true);
		}	

		private void InvokeUpdateRemainTime()
		{
            if (TournamentEnemyInfo == null)
            {
                return;
            }

			m_remainTime.text = GameData.Instance.GetTimeSpanString(TournamentEnemyInfo.RemainTime,true);
            // Cancelling before the request means an expired info triggers one request, not one
            // every second. A response shown through ArenaTournamentUI calls SetData, which starts
            // the timer again.
            if (TournamentEnemyInfo.RemainTime <= System.TimeSpan.Zero)
            {
                CancelInvoke("InvokeUpdateRemainTime");
                ArenaInfoManager.Instance.ReqGetArenaTournament();
            }
		}
	}
}
