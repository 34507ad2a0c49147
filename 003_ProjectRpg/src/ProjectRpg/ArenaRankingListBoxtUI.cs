/*
 * One row of the arena ranking list, filled from a PkArenaRankerInfo with icon, level, name,
 * score, rank and guild. The row keeps the ranker's player uid so its visit button can request a
 * visit to that player. If the current scene does not allow visiting, a dialog is shown instead.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    internal class ArenaRankingListBoxtUI : BaseUI
    {
        [SerializeField]
        private Text m_lv;
        [SerializeField]
        private Text m_name;
        [SerializeField]
        private RawImage m_chrIcon;
        [SerializeField]
        private Text m_score;
        [SerializeField]
        private Text m_rank;
        [SerializeField]
        private RawImage m_rankImage;
        /// <summary>
        /// Guild display type nested in ArenaBaseListBoxUI, reused here even though this row
        /// derives from BaseUI.
        /// </summary>
        [SerializeField]
        private ArenaBaseListBoxUI.GuildInfo m_guildInfoUI;

        /// <summary>
        /// Player uid from the last SetUpArenaRankerInfo call, sent by OnClickVisit with the visit
        /// request.
        /// </summary>
        private long m_uid;

        public void SetUpArenaRankerInfo(PkArenaRankerInfo pkArenaRankerInfo)
        {
            this.m_uid = pkArenaRankerInfo.PlayerUid;
            this.SetRankingInfo(pkArenaRankerInfo);
        }

        public void OnClickVisit()
        {
            // When visiting is not allowed here, a system dialog with the localized message is
            // shown and no request is sent.
            if (!Singleton<VisitPlayerInfo>.Instance.CanVisitInCurrentScene())
            {
                string message = Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupVisitImpossible);
                UIManager.Instance.OpenSystemDialog(message, null, UILayer.None);
                return;
            }
            Singleton<VisitPlayerInfo>.Instance.ReqVisit(this.m_uid);
        }

        private void SetRankingInfo(PkArenaRankerInfo pkArenaRankerInfo)
        {
            this.SetChar(pkArenaRankerInfo.RepresentativeCharacterInfo);
            this.m_lv.text = pkArenaRankerInfo.Lv.ToString();
            this.m_name.text = pkArenaRankerInfo.Nickname;
            this.m_score.text = pkArenaRankerInfo.Score.ToString();
            this.m_rank.text = pkArenaRankerInfo.Ranking.ToString();
            this.m_guildInfoUI.SetGuildInfo(pkArenaRankerInfo.GuildName, pkArenaRankerInfo.EmblemId1, pkArenaRankerInfo.EmblemId2, pkArenaRankerInfo.Color1, pkArenaRankerInfo.Color2);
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
    }
}
