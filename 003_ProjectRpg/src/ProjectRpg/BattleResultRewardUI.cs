/*
 * Fills the battle result panel: gold, action point and cash texts, one slot per character that
 * gained experience, the player level bar, and the arena tournament rewards. SetupUI splits
 * character experience evenly over the update list, fills slots in order and hides the unused
 * ones. PlayerInfoSlot is shown only in the Normal battle mode. IsFinishedLevelExpUp and
 * SetLevelExpUpFinish poll or skip the slot animations, looking only at active slots, and
 * AllRewardEffectEnd hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class BattleResultRewardUI : BaseUI
	{
		[SerializeField] private Text					m_rewardGold            = null;
		[SerializeField] private Text					m_rewardActionPoint     = null;
		[SerializeField] private Text					m_rewardCash            = null;

		[SerializeField] private BattleResultCharacterSlotUI[] m_characterSlots;

        // 레벨업 UI
        [System.Serializable]
        public class PlayerInfoSlot
        {
            [SerializeField] public GameObject m_root;
            [SerializeField] public Text m_levelText;
            [SerializeField] public Image m_expBar;
            [SerializeField] public Text m_expText;
            [SerializeField] public Text m_expPercentText;

            /// <summary>
            /// Uses the level and exp from the result packet when it has UpdatePlayerInfo,
            /// otherwise the current PlayerInfo values. For example, exp 250 against a need of 1000
            /// gives a fill of 0.25 and the text "25.00%".
            /// </summary>
            public void SetPlayerInfo(bool isActive, int gainExp, PkRewardResultInfo pkRewardResultInfo)
            {
                m_root.SetActive(isActive);
                if (!isActive)
                    return;

                GameCharacterInfo representativeChar = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(Singleton<GameCharacterManager>.Instance.RepresentativeCharacterUID);
                int level = Singleton<PlayerInfo>.Instance.Level;
                int exp = Singleton<PlayerInfo>.Instance.Exp;
                if (null != pkRewardResultInfo && null != pkRewardResultInfo.UpdatePlayerInfo)
                {
                    level = pkRewardResultInfo.UpdatePlayerInfo.Lv;
                    exp = pkRewardResultInfo.UpdatePlayerInfo.Exp;
                }

                int totalLevelupExp = Singleton<GameData>.Instance.GetNeedExpOfUserLevel(level);
                float fillAmount = (float) exp / totalLevelupExp;

                m_levelText.text = string.Format("{0:N0}", level);
                m_expBar.fillAmount = fillAmount;
                m_expPercentText.text = string.Format("{0:N2}%", (fillAmount * 100.0f));
                // The gained-exp line is shown only for a positive gain and is blank otherwise.
                if (0 < gainExp)
                    m_expText.text = string.Format("{0} +{1:N0}", Singleton<GameData>.Instance.GetString(StringID.UiPopupGameResultExp), gainExp);
                else
                    m_expText.text = string.Empty;
            }
        }
        [SerializeField] private PlayerInfoSlot m_playerInfo = null;

        // 투기장
        [SerializeField] private GameObject m_tournamentRewardUI    = null;
        [SerializeField] private Text m_tournamentRewardCash        = null;
        [SerializeField] private Text m_tournamentRewardHonor       = null;

        // 초기화.
        public override void Initialize()
        {
            base.Initialize();

            foreach (BattleResultCharacterSlotUI characterSlot in m_characterSlots)
                characterSlot.Initialize();

            // The tournament section stays hidden until SetupArenaTournamentUI is called.
            m_tournamentRewardUI.SetActive(false);
        }

        // UI 설정.
        public void SetupUI(int rewardGold, int rewardAp, int rewardCash, int rewardCharacterExp, 
            List<PkCharacterUpdateInfo> pkCharacterUpdateInfoList, int rewardPlayerExp, PkRewardResultInfo pkRewardResultInfo)
        {
            gameObject.SetActive(true);
            
            m_rewardGold.text           = rewardGold.ToString();
            m_rewardActionPoint.text    = rewardAp.ToString();
            m_rewardCash.text			= rewardCash.ToString();

			int index = 0;

			if (pkCharacterUpdateInfoList != null)
			{
				int expPerCharacter = 0;

				// 경험치 대상 케릭터가 있으면 경험치 계산.
				if (pkCharacterUpdateInfoList.Count > 0)
				{
					// Integer division: 100 exp over 3 characters gives 33 each, and the remainder
					// is dropped. The count check avoids dividing by zero on an empty list.
					expPerCharacter = rewardCharacterExp / pkCharacterUpdateInfoList.Count;
				}

				foreach (PkCharacterUpdateInfo characterUpdateInfo in pkCharacterUpdateInfoList)
				{
					GameCharacterInfo gameCharacterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(characterUpdateInfo.Uid);

					// An unknown UID does not use up a slot, so the filled slots stay packed from
					// index 0.
					if (gameCharacterInfo == null)
					{
						// 획득 정보와 캐릭터 정보가 맞지 않으면 다음 캐릭터 표시.
						continue;
					}

					// Characters beyond the number of slots are not shown.
					if (index < m_characterSlots.Length)
					{
						m_characterSlots[index].gameObject.SetActive(true);

						// 최대 레벨이면 경험치 0을 넘겨준다.
						m_characterSlots[index].SetupUI(gameCharacterInfo.UID, gameCharacterInfo.CharacterID, gameCharacterInfo.Rank, gameCharacterInfo.Level, gameCharacterInfo.Exp,
																characterUpdateInfo.Lv, characterUpdateInfo.Exp, gameCharacterInfo.IsMaxLevel ? 0 : expPerCharacter);
						index++;
					}
				}
			}
            
            // Continues from the first unused index and hides every remaining slot.
            for (; index < m_characterSlots.Length; ++ index)
			{
				m_characterSlots[index].gameObject.SetActive(false);
			}

            // 레벨업.
            m_playerInfo.SetPlayerInfo(Singleton<BattleInfo>.Instance.BattleMode == GameLogic.BattleMode.Normal,
                rewardPlayerExp, pkRewardResultInfo);
        }

        // 투기장.
        public void SetupArenaTournamentUI(int rivalDataId)
        {
            m_tournamentRewardUI.SetActive(true);
            // Both texts are cleared first, so an undefined rival id or missing data leaves them
            // blank rather than stale.
            m_tournamentRewardHonor.text = string.Empty;
            m_tournamentRewardCash.text = string.Empty;

            if (false == System.Enum.IsDefined(typeof(ArenaRivalID), rivalDataId))
                return;

            ArenaRivalData data = Singleton<GameData>.Instance.GetArenaRivalData((ArenaRivalID) rivalDataId);
            if (null == data)
                return;

            // RewardItemNum01 goes to the honor text and RewardItemNum02 to the cash text.
            m_tournamentRewardHonor.text = string.Format("{0:N0}", data.RewardItemNum01);
            m_tournamentRewardCash.text = string.Format("{0:N0}", data.RewardItemNum02);
        }

        // 레벨업 경험치 갯수 변화가 완료 되었는지 체크.
        public bool IsFinishedLevelExpUp()
        {
            // Hidden slots are skipped, so the result is also true when every slot is hidden.
            bool isFinished = true;
            foreach (BattleResultCharacterSlotUI characterSlot in m_characterSlots)
            {
                if (false == characterSlot.gameObject.activeSelf)
                    continue;

                if (false == characterSlot.IsFinished)
                {
                    isFinished = false;
                    break;
                }
            }
            
            return isFinished;
        }

        // 레벨업 경험치 바 변화 강제 종료.
        public void SetLevelExpUpFinish()
        {
            // Calls SetFinish only on active slots that are still animating.
            foreach (BattleResultCharacterSlotUI characterSlot in m_characterSlots)
            {
                if (false == characterSlot.gameObject.activeSelf)
                    continue;

                if (false == characterSlot.IsFinished)
                {
                    characterSlot.SetFinish();
                }
            }
        }

		public void AllRewardEffectEnd()
		{
			gameObject.SetActive(false);
            m_tournamentRewardUI.SetActive(false);
        }

		public void StopCharLevelupEffect()
		{
			// Applies to every slot, hidden ones included.
			foreach (BattleResultCharacterSlotUI characterSlot in m_characterSlots)
				characterSlot.SetLevelUpEffect(false);
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Each slot gets CloseUI when this panel closes.
			foreach (BattleResultCharacterSlotUI characterSlot in m_characterSlots)
			{
				characterSlot.CloseUI();
			}
		}
	}
}
