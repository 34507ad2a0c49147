/*
 * Fills one row of the defence history from a PkArenaDefenceInfo: the attacker's icon, name, level
 * and guild, how the defence ended and how long ago, the honor point gain, and whether a revenge
 * match has already been played. The revenge and replay buttons are toggled here. The replay click
 * asks ArenaInfoManager for replay data using the base row's UserID and DefenceUid.
 */
using Protocol;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    internal class ArenaDefenseListBoxtUI : ArenaBaseListBoxUI
    {
        [SerializeField]
        private GameObject m_successRevengeBG;
        [SerializeField]
        private Text m_revengeResultText;
        [SerializeField]
        private GameObject m_revengeBtn;
        [SerializeField]
        private GameObject m_replayBtn;
        [SerializeField]
        private GameObject m_cannotReplyText;
        [SerializeField]
        private Text m_defenceResult;
        [SerializeField]
        private Text m_defenceTime;
        [SerializeField]
        private Text m_gainHonorPoint;
        [SerializeField]
        private Color m_victoryColor;
        [SerializeField]
        private Color m_defeatColor;
        [SerializeField]
        private GuildInfo m_guildInfoUI;

        public void SetUpArenaDefenceInfo(PkArenaDefenceInfo pkArenaDefenceInfo)
        {
            // Sets the match type to defence. The packet's EnemyUid goes to the base setup as the
            // player id and DefenceUid as the defence id.
            base.ArenaMatchType = ArenaMatchType.ArenaMatchTypeDefence;
            this.SetChar(pkArenaDefenceInfo.RepresentativeCharacterInfo);
            base.SetUpPlayerInfo(pkArenaDefenceInfo.Nickname, pkArenaDefenceInfo.Lv, pkArenaDefenceInfo.EnemyUid, pkArenaDefenceInfo.DefenceUid);
            this.SetDefencneResult(pkArenaDefenceInfo.IsSuccessDefence, pkArenaDefenceInfo.IsDrawDefence, pkArenaDefenceInfo.ElapsedTime);
            this.SetRevengeResult(pkArenaDefenceInfo.IsSuccessRevenge, pkArenaDefenceInfo.IsFailRevenge, pkArenaDefenceInfo.IsDrawRevenge);
            // The gain comes from the base class and is shown with a leading plus, e.g. 5 becomes
            // "+5".
            this.m_gainHonorPoint.text = string.Format("+{0}", this.GetGainHonorPoint());
            this.m_guildInfoUI.SetGuildInfo(pkArenaDefenceInfo.GuildName, pkArenaDefenceInfo.EmblemId1, pkArenaDefenceInfo.EmblemId2, pkArenaDefenceInfo.Color1, pkArenaDefenceInfo.Color2);
        }

        public void OnClickReplayBtn()
        {
            Singleton<ArenaInfoManager>.Instance.ReqArenaReplayData(this.UserID, this.DefenceUid);
        }

        private void SetChar(PkCharacterInfo pkCharacterInfo)
        {
            // When there is no representative character, a pooled empty-user icon is loaded
            // instead of looking up a character icon.
            if (pkCharacterInfo == null)
            {
                this.m_chrIcon.texture = ResourceManager.LoadTexturePool("Icon_Common_Arena_EmptyUser");
                return;
            }
            this.m_chrIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon((ChrID)pkCharacterInfo.CharacterId);
        }

        private void SetDefencneResult(bool isSucess, bool isDraw, TimeSpan elapsedTime)
        {
            // For the text, a draw takes precedence over success. The color follows isSucess
            // alone, so a draw with isSucess false is painted in the defeat color.
            if (isDraw)
            {
                this.m_defenceResult.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaResultDraw);
            }
            else
            {
                this.m_defenceResult.text = ((!isSucess) ? Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaDefenceFail) : Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaDefenceSuccess));
            }
            this.m_defenceResult.color = ((!isSucess) ? this.m_defeatColor : this.m_victoryColor);
            // Every defence row shows the replay button and hides the cannot-replay text.
            this.m_replayBtn.SetActive(true);
            this.m_cannotReplyText.SetActive(false);
            // Elapsed time picks one of three labels. One day or more uses whole days, e.g. 2 days
            // 5 hours gives 2. Otherwise one hour or more uses whole hours, e.g. 3 hours 40
            // minutes gives 3. Anything under an hour shows the moment string.
            if (elapsedTime.TotalDays >= 1.0)
            {
                this.m_defenceTime.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonBeforeDay), (int)elapsedTime.Days);
            }
            else
            {
                if (elapsedTime.TotalHours >= 1.0)
                {
                    this.m_defenceTime.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonBeforeTime), (int)elapsedTime.Hours);
                    return;
                }
                this.m_defenceTime.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonBeforeMoment);
            }
        }

        private void SetRevengeResult(bool isSucess, bool isFail, bool isDraw)
        {
            // If any revenge flag is set, the revenge button is hidden and the result background
            // and text are shown. With no flag set, only the button is visible.
            bool flag = isSucess || isFail || isDraw;
            this.m_successRevengeBG.SetActive(flag);
            this.m_revengeBtn.SetActive(!flag);
            this.m_revengeResultText.gameObject.SetActive(flag);
            if (flag)
            {
                // When several flags are set, success wins over fail and fail wins over draw.
                if (isSucess)
                {
                    this.m_revengeResultText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaRevengeSuccess);
                }
                else if (isFail)
                {
                    this.m_revengeResultText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaRevengeFail);
                }
                else
                {
                    this.m_revengeResultText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupArenaResultDraw);
                }
            }
        }
    }
}
