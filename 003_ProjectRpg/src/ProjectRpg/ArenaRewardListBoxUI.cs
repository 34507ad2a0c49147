/*
 * One row of the arena reward table, describing a single grade: its icon and name, required score
 * and rank, cash reward, reward character, and a marker when it is the player's grade.
 * SetArenaReward fills the fixed parts once. Refresh later recomputes the marker and re-reads the
 * requirement and reward values from ArenaInfoManager for the stored grade index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ArenaRewardListBoxUI : BaseUI
    {
        [SerializeField]
        private RawImage m_rankImage;
        [SerializeField]
        private Text m_rankTitle;
        [SerializeField]
        private RawImage m_scoreImage;
        [SerializeField]
        private Text m_scoreText;
        [SerializeField]
        private GameObject m_scoreupArrowIcon;
        [SerializeField]
        private GameObject m_myRankIcon;
        [SerializeField]
        private RawImage m_rankImageSmall;
        [SerializeField]
        private Text m_rankCondition;
        [SerializeField]
        private GameObject m_rankupArrowIcon;
        [SerializeField]
        private Text m_gainCashCount;
        [SerializeField]
        private GameObject m_rankGroup;
        [SerializeField]
        private CharacterBaseSlotUI m_characterSlot;

        /// <summary>
        /// Grade id stored as an int. SetArenaReward sets it, and it is used for every
        /// ArenaInfoManager lookup and for the comparison with the player's grade.
        /// </summary>
        private int m_arenaGradeIdx;

        public void SetArenaReward(ArenaGradeData arenaGradeData, bool isMyGrade)
        {
            // A null grade leaves the row untouched, including m_arenaGradeIdx.
            if (arenaGradeData == null)
            {
                return;
            }
            this.m_rankImage.texture = Singleton<GameData>.Instance.GetArenaGradeIcon(arenaGradeData);
            this.m_rankTitle.text = Singleton<GameData>.Instance.GetString(arenaGradeData.GradeName);
            this.m_arenaGradeIdx = (int)arenaGradeData.ID;
            this.m_myRankIcon.SetActive(isMyGrade);
            // Both up-arrow icons are hidden only on ArenaGrade01 and shown for every other grade.
            this.m_rankupArrowIcon.SetActive(arenaGradeData.ID != ArenaGradeID.ArenaGrade01);
            this.m_scoreupArrowIcon.SetActive(arenaGradeData.ID != ArenaGradeID.ArenaGrade01);
            this.RefreshGradeInfo();
        }

        public void Refresh()
        {
            // Only the marker and the grade values are refreshed here; the icon and title keep
            // what SetArenaReward set.
            bool active = this.m_arenaGradeIdx == Singleton<ArenaInfoManager>.Instance.ArenaGrade;
            this.m_myRankIcon.SetActive(active);
            this.RefreshGradeInfo();
        }

        private void SetRewardCharacter()
        {
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(Singleton<ArenaInfoManager>.Instance.GetArenaRewardChar(this.m_arenaGradeIdx));
            // Missing character data or an ID of 0 hides the slot. Otherwise the slot shows the
            // character and gets a tooltip.
            if (characterData == null || (int)characterData.ID == 0)
            {
                this.m_characterSlot.SetActive(false);
                return;
            }
            this.m_characterSlot.SetActive(true);
            this.m_characterSlot.SetCharacterInfo(characterData);
            TooltipUtil.SetTooltip(this.m_characterSlot.gameObject, characterData);
        }

        private void RefreshGradeInfo()
        {
            this.m_scoreText.text = Singleton<ArenaInfoManager>.Instance.GetArenaReqScore(this.m_arenaGradeIdx).ToString();
            int arenaReqRank = Singleton<ArenaInfoManager>.Instance.GetArenaReqRank(this.m_arenaGradeIdx);
            this.m_rankCondition.text = arenaReqRank.ToString();
            // A required rank of 0 hides the rank group, leaving only the score condition visible.
            this.m_rankGroup.SetActive(arenaReqRank != 0);
            this.m_gainCashCount.text = Singleton<ArenaInfoManager>.Instance.GetArenaRewardCashAmount(this.m_arenaGradeIdx).ToString();
            this.SetRewardCharacter();
        }
    }
}
