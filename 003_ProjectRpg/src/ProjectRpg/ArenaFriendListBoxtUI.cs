/*
 * Fills one row of the friend arena list from a PkArenaFriendInfo: icon, name, level, guild,
 * score, and win and loss totals. The row's match type is set to friend.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    internal class ArenaFriendListBoxtUI : ArenaBaseListBoxUI
    {
        [SerializeField]
        private RawImage m_scoreImage;
        [SerializeField]
        private Text m_arenaScore;
        [SerializeField]
        private Text m_winCount;
        [SerializeField]
        private Text m_loseCount;
        [SerializeField]
        private GuildInfo m_guildInfoUI;

        public void SetUpArenaFriendInfo(PkArenaFriendInfo pkArenaFriendInfo)
        {
            // FriendUid is passed as the player id and 0 as the defence uid.
            base.SetUpPlayerInfo(pkArenaFriendInfo.Nickname, pkArenaFriendInfo.Lv, pkArenaFriendInfo.FriendUid, 0L);
            this.SetChar(pkArenaFriendInfo.RepresentativeCharacterInfo);
            base.ArenaMatchType = ArenaMatchType.ArenaMatchTypeFriend;
            this.m_arenaScore.text = pkArenaFriendInfo.Score.ToString();
            // Each count is joined directly to the localized victory or defeat word with no
            // separator, e.g. 12 wins becomes "12" followed immediately by that word.
            this.m_winCount.text = string.Format("{0}{1}", pkArenaFriendInfo.WinNum, Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaResultVictory));
            this.m_loseCount.text = string.Format("{0}{1}", pkArenaFriendInfo.LoseNum, Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaResultDefeat));
            this.m_guildInfoUI.SetGuildInfo(pkArenaFriendInfo.GuildName, pkArenaFriendInfo.EmblemId1, pkArenaFriendInfo.EmblemId2, pkArenaFriendInfo.Color1, pkArenaFriendInfo.Color2);
        }

        private void SetChar(PkCharacterInfo pkCharacterInfo)
        {
            // Without a representative character, the pooled empty-user icon is shown.
            if (pkCharacterInfo == null)
            {
                this.m_chrIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
                return;
            }
            this.m_chrIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon((ChrID)pkCharacterInfo.CharacterId);
        }
    }
}
