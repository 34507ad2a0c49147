/*
 * Popup showing an arena defence summary: rank, points, grade icon, overall and defence win rates,
 * the leader skill of the defence deck and one character model per view slot. SetupUI fills every
 * field in one pass. Only the grade, the two rates and the leader are derived here; the other
 * arguments are shown as given. The model views are child UIs, and this popup passes its own
 * Initialize, hide, unhide and close calls on to each of them, so they follow the popup's
 * lifecycle.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

namespace ProjectRpg
{
	public class CommonArenaDefenceInfoUI : PopupBaseUI
	{
		#region Serialize Variable

		[SerializeField]
		Text					m_arenaRankText;
		[SerializeField]
		RawImage				m_arenaGradeIcon;
		[SerializeField]
		Text					m_arenaPointText;
		[SerializeField]
		Text					m_arenaWinRateText;
		[SerializeField]
		Text					m_aranaDefenceRateText;
		[SerializeField]
		Text					m_leaderSkillText;
		[SerializeField]
		Color					m_canUseLeaderSkillClr;
		/// <summary>
		/// m_canUseLeaderSkillClr marks a leader skill whose type matches the arena world type.
		/// This colour marks a skill that does not match, and it is also used when there is no
		/// leader skill at all.
		/// </summary>
		[SerializeField]
		Color					m_canNotUseLeaderSkillClr;

		// Character Model
		[SerializeField]
		ArenaDefCharModelViewUI[] m_arenaDefCharModelViewUis;

		#endregion

		#region Override Function

		public override void Initialize()
		{
			base.Initialize();

			// Every loop over this array expects it to be assigned in the inspector, and each view
			// is initialized together with the popup.
			foreach (var arenaDefCharModelViewUi in m_arenaDefCharModelViewUis)
			{
				arenaDefCharModelViewUi.Initialize();
			}
		}

		public override void OnHideModelAndSfxInUI()
		{
			base.OnHideModelAndSfxInUI();

			foreach (var arenaDefCharModelViewUi in m_arenaDefCharModelViewUis)
			{
				arenaDefCharModelViewUi.OnHideModelAndSfxInUI();
			}
		}

		public override void OnUnHideModelAndSfxInUI()
		{
			base.OnUnHideModelAndSfxInUI();

			foreach (var arenaDefCharModelViewUi in m_arenaDefCharModelViewUis)
			{
				arenaDefCharModelViewUi.OnUnHideModelAndSfxInUI();
			}
		}

		#endregion

		#region Public Function

		public void SetupUI(IList<ChrID> defenceDeckChrIdList, int arenaRank, int arenaPonit,
			int win, int lose, int draw, int defenceWin, int defenceLose, int defenceDraw)
		{
			// 1. 랭크
			m_arenaRankText.text = arenaRank.ToString();
			// 2. 포인트
			m_arenaPointText.text = arenaPonit.ToString();
			// 3. 랭크 아이콘
			ArenaGradeID arenaGradeId = (ArenaGradeID)Singleton<ArenaInfoManager>.Instance.GetArenaGrade(arenaPonit, arenaRank);
			ArenaGradeData arenaGradeData = Singleton<GameData>.Instance.GetArenaGradeData(arenaGradeId);
			// The icon is shown only when the grade is not None and has a data row; otherwise it
			// is hidden rather than left with a stale texture.
			if (arenaGradeData != null && arenaGradeId != ArenaGradeID.None )
			{
				m_arenaGradeIcon.gameObject.SetActive(true);
				m_arenaGradeIcon.texture = Singleton<GameData>.Instance.GetArenaGradeIcon(arenaGradeData);
			}
			else
			{
				m_arenaGradeIcon.gameObject.SetActive(false);
			}

			// 4. 승률
			int winLoseDrawSum = Mathf.Max(0, win + lose + draw);
			float winRate = 0.0f;
			if (winLoseDrawSum > 0)
			{
				winRate = (float)win / (float)winLoseDrawSum * 100;
			}

			m_arenaWinRateText.text = string.Format("{0:N2}% ({1}/{2})", winRate, win, winLoseDrawSum);

			// 5. 방어승률
			int defenceWinLoseDrawSum = Mathf.Max(0, defenceWin + defenceLose + defenceDraw);
			float defenceWinRate = 0.0f;
			if (defenceWinLoseDrawSum > 0)
			{
				defenceWinRate = (float)defenceWin / (float)defenceWinLoseDrawSum * 100;
			}

			m_aranaDefenceRateText.text = string.Format("{0:N2}% ({1}/{2})", defenceWinRate, defenceWin, defenceWinLoseDrawSum);

			// 6-1. 리더 스킬 정보
			ChrID leaderChrId = defenceDeckChrIdList != null && defenceDeckChrIdList.Count > 0 ? defenceDeckChrIdList[0] : ChrID.None;
			SetLeaderSkillText(leaderChrId);
			// 6-2. 모델
			SetCharacterModelViewUIs(defenceDeckChrIdList);
		}

		#endregion

		#region EventHandler

		public void OnClickCloseButton()
		{
			DestroyUI();
		}

		#endregion

		#region Private Function

		protected override void OnEventBackButton()
		{
			DestroyUI();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			foreach (var arenaDefCharModelViewUi in m_arenaDefCharModelViewUis)
			{
				arenaDefCharModelViewUi.CloseUI();
			}
		}

		/// <summary>
		/// Scans skill slots 0 to 4 of the leader and takes the first skill whose SkillType is
		/// LeaderSkill, skipping None ids and missing skill data. Its description is coloured by
		/// whether its LeaderSkillType fits the world type of DungeonArena.
		/// </summary>
		void SetLeaderSkillText(ChrID leaderChrID)
		{
			SkillResourceData leaderSkillResourceData = null;
			bool isMatchLeaderSkillType = false;

			if (leaderChrID != ChrID.None)
			{
				CharacterData leaderCharacterData = Singleton<GameData>.Instance.GetCharacterData(leaderChrID);

				for (int skillNum = 0; skillNum < 5; skillNum++)
				{
					SkillID skillId = GameData.GetCharacterSkillID(leaderCharacterData, skillNum);
					if (skillId == SkillID.None)
					{
						continue;
					}

					SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillId);
					if (skillData == null)
					{
						continue;
					}

					if (skillData.SkillType == SkillType.LeaderSkill)
					{
						leaderSkillResourceData = Singleton<GameData>.Instance.GetSkillResourceData(skillData.Id);

						WorldType worldType = Singleton<GameData>.Instance.GetWorldType(DungeonID.DungeonArena);
						isMatchLeaderSkillType = GameLogic.CharacterAttributeCalculator.IsMatchLeaderSkillType(skillData.LeaderSkillType, worldType);

						// Stopping at the first match means a later slot's leader skill never
						// replaces an earlier one.
						break;
					}
				}
			}

			if (leaderSkillResourceData != null)
			{
				m_leaderSkillText.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyReaderSkill), Singleton<GameData>.Instance.GetString(leaderSkillResourceData.Desc));
				m_leaderSkillText.color = isMatchLeaderSkillType ? m_canUseLeaderSkillClr : m_canNotUseLeaderSkillClr;
			}
			else
			{
				// Reached when there is no leader or no leader skill was found. The label prefix
				// stays, the empty-leader string replaces the description, and the can't-use
				// colour is always applied.
				m_leaderSkillText.text = string.Format("{0} {1}", Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyReaderSkill), Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyReaderSkillEmpty));
				m_leaderSkillText.color = m_canNotUseLeaderSkillClr;
			}
		}

		/// <summary>
		/// Walks the view slots, not the deck. Slot i gets the data of deck[i], and slots past the
		/// deck length or with a None entry get null. Example: 3 views with deck [A, None] receive
		/// A, null, null. Deck entries beyond the view count are not shown.
		/// </summary>
		void SetCharacterModelViewUIs(IList<ChrID> defenceDeckChrIdList)
		{
			for (int characterModelIndex = 0; characterModelIndex < m_arenaDefCharModelViewUis.Length; characterModelIndex++)
			{
				CharacterData defCharacterData = null;

				if (defenceDeckChrIdList != null && characterModelIndex < defenceDeckChrIdList.Count)
				{
					if (defenceDeckChrIdList[characterModelIndex] != ChrID.None)
					{
						defCharacterData = Singleton<GameData>.Instance.GetCharacterData(defenceDeckChrIdList[characterModelIndex]);
					}
				}

				m_arenaDefCharModelViewUis[characterModelIndex].SetModel(0, defCharacterData);
			}
		}

		#endregion
	}
}
