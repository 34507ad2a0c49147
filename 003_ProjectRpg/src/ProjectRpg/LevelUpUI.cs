/*
 * Level-up popup that registers itself as the static instance from Initialize until close. SetUp
 * shows the level, plays a sound and shows the reward differences between the new level and the
 * one before it. Clicks and the back button are ignored until OnCompleteTween clears the waiting
 * flag; after that, either one closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class LevelUpUI : ManagedUI
	{
		[SerializeField] private Text m_levelText;
		[SerializeField] private Text m_rewardSp;
		[SerializeField] private Text m_rewardAp;
		[SerializeField] private Text m_rewardCash;

		private bool m_waitTweenEnd = false;

		private static LevelUpUI s_instance;
		public static LevelUpUI Instance { get { return s_instance; } }

		/// <summary>
		/// True from Initialize until the tween reports completion.
		/// </summary>
		public bool IsPlaying { get { return m_waitTweenEnd; } }

		public override void Initialize()
		{
			base.Initialize();

			m_waitTweenEnd = true;
			s_instance = this;
		}

		public void SetUp(int level)
		{
			m_levelText.text = level.ToString();

			SoundManager.PlaySFX(SoundNames.PlayerLevelUp);

			UserLevelData currentUserLevel = GameData.Instance.GetUserLevelData((UserLevelID)level);
			// (UserLevelID)level - 1 is the previous level's ID, so level 5 compares the data of
			// levels 5 and 4.
			UserLevelData prevUserLevel = GameData.Instance.GetUserLevelData((UserLevelID)level - 1);
			if (currentUserLevel == null)
			{
				m_rewardSp.text = string.Empty;
                m_rewardAp.text = string.Empty;
                m_rewardCash.text = string.Empty;
                return;
			}

			int getCash = currentUserLevel.RewardCash;
			m_rewardCash.text = string.Format("+{0:N0}", getCash);

			// Without data for the previous level, all three texts are blanked, including the cash
			// text set just above.
			if (prevUserLevel == null)
			{
				m_rewardSp.text = string.Empty;
                m_rewardAp.text = string.Empty;
                m_rewardCash.text = string.Empty;
                return;
			}

			// Rewards are shown as differences: if level 5 has AcademyMaxSp 30 and level 4 has 25,
			// the text reads +5.
			int sp = currentUserLevel.AcademyMaxSp - prevUserLevel.AcademyMaxSp;
			int maxAp = currentUserLevel.MaxFreeAp - prevUserLevel.MaxFreeAp;
            m_rewardSp.text = string.Format("+{0}", sp);
            m_rewardAp.text = string.Format("Max+{0}", maxAp);
        }

		private void OnEventBackButton()
		{
			OnClickUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			s_instance = null;
		}

		public void OnClickUI()
		{
			if (m_waitTweenEnd)
			{
				return;
			}

			DestroyUI();
		}

		public void OnCompleteTween()
		{
			m_waitTweenEnd = false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// The back-button subscription follows enable and disable, so only an enabled popup
			// reacts.
			UIManager.BackButtonEvent += OnEventBackButton;
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			UIManager.BackButtonEvent -= OnEventBackButton;
		}

    }
}
