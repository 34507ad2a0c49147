/*
 * Reward popup for arena rewards, showing an icon, an amount, and a title and description chosen
 * by RewardUIType. Outside preview mode the effect is shown and a click closes the popup only
 * after a one-second delay started in Initialize. Preview mode skips the effect and closes at
 * once. The back button is wired through the static UIManager.BackButtonEvent while the popup is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	/// <summary>
	/// 보상 UI.
	/// </summary>
	public class CommonRewardUI : BaseUI
	{
		public enum RewardUIType
		{
			ArenaWinReward,
			ArenaBattleListClearReward,
		}

		[SerializeField]
		Text					m_title;
		[SerializeField]
		Text					m_desc;
		[SerializeField]
		RawImage				m_rewardIcon;
		[SerializeField]
		Text					m_rewardAmount;
		[SerializeField]
		GameObject				m_effect;

		bool					m_waitTween;
		bool					m_isPreview;

		public override void Initialize()
		{
			base.Initialize();

			m_isPreview		= false;
			m_waitTween		= true;
			// For a preloaded instance no timer starts here, so this method leaves m_waitTween set
			// to true.
			if (!m_isPreloadUI)
			{
				this.StartCoroutine(CoroutineUtil.DelayStart(1.0f, () => { m_waitTween = false; }));
			}

			m_effect.SetActive(false);
		}

		public void SetUp(ItemType itemType, int itemId, int amount, RewardUIType rewardUIType, bool ispreView = false, int winCount = 0)
		{
			m_rewardIcon.texture = Singleton<GameData>.Instance.GetItemIcon(itemType, itemId);
			m_rewardAmount.text = string.Format("{0:N0}", amount);
			switch (rewardUIType)
			{
				case RewardUIType.ArenaWinReward:
					{
						m_title.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaWinCountRewardTitle);
						// winCount is used only for this reward type.
						m_desc.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaWinCountRewardContent), winCount);
					}
					break;
				case RewardUIType.ArenaBattleListClearReward:
					{
						m_title.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaBattleListClearTitle);
						m_desc.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaBattleListClearContent);
					}
					break;
			}

			SetPreview(ispreView);
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Stops the pending delay so it cannot fire after the popup closes.
			StopAllCoroutines();
			m_effect.SetActive(false);
		}

		private void SetPreview(bool isPreview)
		{
			m_isPreview = isPreview;

			if (!isPreview)
			{
				m_effect.SetActive(true);
			}
		}

		private void OnEventBackButton()
		{
			OnClickUI();
		}

		public void OnClickUI()
		{
			if (m_isPreview)
			{
				DestroyUI();
				return;
			}

			// Clicks in the first second after Initialize are ignored outside preview mode.
			if (m_waitTween)
			{
				return;
			}

			DestroyUI();
		}

		/// <summary>
		/// OnEnable.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			// The event is static, so the handler is removed in OnDisable; otherwise a disabled
			// instance would still be called and handlers would pile up across enable cycles.
			UIManager.BackButtonEvent += OnEventBackButton;
		}

		/// <summary>
		/// OnDisable.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			UIManager.BackButtonEvent -= OnEventBackButton;
		}
	}
}
