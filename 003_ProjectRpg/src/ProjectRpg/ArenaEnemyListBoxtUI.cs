/*
 * Fills one row of the opponent search list from a PkArenaEnemyInfo: icon, name, level, guild,
 * score, ticket cost and expected gains. Once this opponent has been beaten, a victory marker
 * replaces the battle button. The arena score gain shown depends on how the opponent's score
 * compares with the local player's.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    internal class ArenaEnemyListBoxtUI : ArenaBaseListBoxUI
    {
        [SerializeField]
        private RawImage m_scoreIcon;
        [SerializeField]
        private Text m_arenaScore;
        [SerializeField]
        private Text m_gainArenaScore;
        [SerializeField]
        private Text m_gainHonorPoint;
        [SerializeField]
        private Text m_ticketCost;
        [SerializeField]
        private GameObject m_battleBtn;
        [SerializeField]
        private GameObject m_victoryBG;
        [SerializeField]
        private GameObject m_victoryText;
        [SerializeField]
        private GuildInfo m_guildInfoUI;

        public void SetupArenaEnemyInfo(PkArenaEnemyInfo pkArenaEnemyInfo)
        {
            base.ArenaMatchType = ArenaMatchType.ArenaMatchTypeSearchEnemy;
            this.SetChar(pkArenaEnemyInfo.RepresentativeCharacterInfo);
            // The packet's PlayerUid is passed as the player id and 0 as the defence uid.
            base.SetUpPlayerInfo(pkArenaEnemyInfo.Nickname, pkArenaEnemyInfo.Lv, pkArenaEnemyInfo.PlayerUid, 0L);
            this.SetScore(pkArenaEnemyInfo.Score);
            this.SetWin(pkArenaEnemyInfo.IsWin);
            // The ticket cost is a float constant truncated to int for display, e.g. 2.0 shows as
            // "2".
            this.m_ticketCost.text = string.Format("{0}", (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.NeedArenaTicketForArenaBattle));
            this.m_gainHonorPoint.text = string.Format("+{0}", this.GetGainHonorPoint());
            this.m_guildInfoUI.SetGuildInfo(pkArenaEnemyInfo.GuildName, pkArenaEnemyInfo.EmblemId1, pkArenaEnemyInfo.EmblemId2, pkArenaEnemyInfo.Color1, pkArenaEnemyInfo.Color2);
        }

        private void SetChar(PkCharacterInfo pkCharacterInfo)
        {
            if (pkCharacterInfo == null)
            {
                this.m_chrIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
                return;
            }
            this.m_chrIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon((ChrID)pkCharacterInfo.CharacterId);
        }

        private void SetScore(int score)
        {
            this.m_arenaScore.text = score.ToString();
            this.SetGetArenaScoreToWin(score);
        }

        private void SetWin(bool isWin)
        {
            // A beaten opponent hides the battle button and shows the victory background and text.
            this.m_victoryBG.SetActive(isWin);
            this.m_battleBtn.SetActive(!isWin);
            this.m_victoryText.SetActive(isWin);
        }

        /// <summary>
        /// An opponent scoring above the player gives +11, an equal score gives +10, and a lower
        /// score gives +9. For example, a player at 1500 facing an opponent at 1620 sees "+11".
        /// </summary>
        private void SetGetArenaScoreToWin(int score)
        {
            int num;
            if (Singleton<PlayerInfo>.Instance.ArenaScore < score)
            {
                num = 11;
            }
            else if (Singleton<PlayerInfo>.Instance.ArenaScore == score)
            {
                num = 10;
            }
            else
            {
                num = 9;
            }
            this.m_gainArenaScore.text = string.Format("+{0}", num);
        }
    }
}
