/*
 * Shows the end-of-match arena result: the player's and the opponent's icon, level, name, new
 * score and signed score change, plus the honor points won. SetupUI must run first, because it
 * hides the view, stores the single finish callback, fills both panels from the server response
 * and decides whether a result screen appears at all. TryActiveArenaResult then either reveals the
 * panel, leaving the callback for OnClickArenaResult, or calls the callback at once for zero-star
 * cleared stage and rival matches. Closing drops the callback and hides the panel.
 */
using Protocol;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ArenaResultUI : BaseUI
    {
        public enum State
        {
            Setup,
        }

        /// <summary>
        /// Serializable so the inspector can assign one set of display widgets per side; the same
        /// layout serves both the player and the opponent.
        /// </summary>
        [Serializable]
        public class ArenaUserInfoUI
        {
            public RawImage UserImage = null;
            public RawImage ArenaRankingImage = null;
            public Text Lv = null;
            public Text UserName = null;
            public Text ArenaScore = null;
            public Text ArenaScoreChangeAmount = null;
            public Text GainHonorPoint = null;
        };

      
        #region inspector property
        [SerializeField] private GameObject resultPanel = null;
        [SerializeField] private ArenaUserInfoUI m_arenaMyInfoUI = null;
        [SerializeField] private ArenaUserInfoUI m_arenaEnemyInfoUI = null;
        #endregion

        #region private property
        /// <summary>
        /// Set by SetupUI; true means TryActiveArenaResult shows the panel instead of finishing
        /// immediately.
        /// </summary>
        private bool m_isResultView = false;
        /// <summary>
        /// Holds one handler, because SetupUI assigns rather than adds, so each new setup replaces
        /// the previous callback.
        /// </summary>
        private event Action OnActionFinishedArenaResult = null;
        #endregion

        public void SetupUI(PkResEndArenaMatch pkResEndArenaMatch, Action onActionFinishedArenaResult)
        {
            // Kept hidden while the panels are filled; it becomes visible only through
            // TryActiveArenaResult.
            SetActive(false);

            OnActionFinishedArenaResult = onActionFinishedArenaResult;
            SetMyInfo(pkResEndArenaMatch);
            SetEnemyInfo(pkResEndArenaMatch);

            // Zero-star cleared stage and rival matches get no result screen; every other match
            // type does.
            if (pkResEndArenaMatch.ArenaMatchType != ArenaMatchType.ZERO_STAR_CLEARED_STAGE
                && pkResEndArenaMatch.ArenaMatchType != ArenaMatchType.ARENA_RIVAL)
            {
                m_isResultView = true;
            }
            else
            {
                m_isResultView = false;
            }
        }

        public void TryActiveArenaResult()
        {
            if (m_isResultView)
            {
                SetActive(true);
                resultPanel.SetActive(true);
            }
            else
            {
                OnClickArenaResult();
            }
        }
        
        public void OnClickArenaResult()
        {
            // Null when SetupUI has not run or after close, in which case the click does nothing.
            if (OnActionFinishedArenaResult != null)
            {
                OnActionFinishedArenaResult();
            }
        }

        #region UIState methods
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // After this, a click or TryActiveArenaResult does nothing until SetupUI supplies a
            // new callback.
            OnActionFinishedArenaResult = null;
            resultPanel.SetActive(false);
        }
        #endregion

        #region private methods
        private void SetMyInfo(PkResEndArenaMatch pkResEndArenaMatch)
        {
            // The player's icon comes from their representative character; when that character
            // info is missing, null data is passed to GetCharacterIcon as is.
            GameCharacterInfo representativeChrInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(Singleton<GameCharacterManager>.Instance.RepresentativeCharacterUID);
            CharacterData characterData = representativeChrInfo == null ? null : representativeChrInfo.CharacterData;           

            m_arenaMyInfoUI.UserImage.texture = GameData.GetCharacterIcon(characterData);
            m_arenaMyInfoUI.Lv.text = Singleton<PlayerInfo>.Instance.Level.ToString();
            m_arenaMyInfoUI.UserName.text = Singleton<PlayerInfo>.Instance.Nickname;
            m_arenaMyInfoUI.ArenaScore.text = pkResEndArenaMatch.MyNewScore.ToString();
            // Zero counts as a gain: a change of 15 shows green "(+15)" and 0 shows green "(+0)",
            // while -8 shows red "(-8)" because the negative number carries its own sign.
            m_arenaMyInfoUI.ArenaScoreChangeAmount.color = pkResEndArenaMatch.MyChangedScore >= 0 ? Color.green : Color.red;
            m_arenaMyInfoUI.ArenaScoreChangeAmount.text = string.Format(pkResEndArenaMatch.MyChangedScore >= 0 ? "(+{0})" : "({0})", pkResEndArenaMatch.MyChangedScore);
            // This default stays when the reward list is null, empty or holds no honor-point item.
            m_arenaMyInfoUI.GainHonorPoint.text = "+0";

            if (pkResEndArenaMatch.WinRewardInfoList != null && pkResEndArenaMatch.WinRewardInfoList.Count > 0)
            {
                foreach (PkItemInfo itemInfo in pkResEndArenaMatch.WinRewardInfoList)
                {
                    // Only the first honor-point entry is shown; the break skips any later ones.
                    if (itemInfo.ItemType == (int)ItemType.HonorPoint)
                    {
                        m_arenaMyInfoUI.GainHonorPoint.text = string.Format("+{0}", itemInfo.Amount);
                        break;
                    }
                }
            }
        }

        private void SetEnemyInfo(PkResEndArenaMatch pkResEndArenaMatch)
        {            
            // Null means the opponent could not be resolved; the panel then shows the icon
            // GetCharacterIcon returns for null, with blank level and name.
            ArenaUserInfo arenaUserInfo = GetArenaUserInfo(pkResEndArenaMatch);
            if (arenaUserInfo != null)
            {
                m_arenaEnemyInfoUI.UserImage.texture = Singleton<GameData>.Instance.GetCharacterIcon(arenaUserInfo.RepresentativeChrID);
                m_arenaEnemyInfoUI.Lv.text = arenaUserInfo.lv.ToString();
                m_arenaEnemyInfoUI.UserName.text = arenaUserInfo.name;
            }
            else
            {
                m_arenaEnemyInfoUI.UserImage.texture = GameData.GetCharacterIcon(null);
                m_arenaEnemyInfoUI.Lv.text = string.Empty;
                m_arenaEnemyInfoUI.UserName.text = string.Empty;
            }

            // Score text is filled whether or not the opponent was found, using the same sign and
            // color rules as the player's change.
            m_arenaEnemyInfoUI.ArenaScore.text = pkResEndArenaMatch.EnemyNewScore.ToString();
            m_arenaEnemyInfoUI.ArenaScoreChangeAmount.color = pkResEndArenaMatch.EnemyChangedScore >= 0 ? Color.green : Color.red;
            m_arenaEnemyInfoUI.ArenaScoreChangeAmount.text = string.Format(pkResEndArenaMatch.EnemyChangedScore >= 0 ? "(+{0})" : "({0})", pkResEndArenaMatch.EnemyChangedScore);
        }

        /// <summary>
        /// Rival matches build the opponent from static rival data: the name through the string
        /// table, the rival level, and the first deck character as the icon. Returns null when the
        /// rival data id has no entry. Other match types ask ArenaInfoManager, keyed by enemy uid
        /// and match type.
        /// </summary>
        private ArenaUserInfo GetArenaUserInfo(PkResEndArenaMatch pkResEndArenaMatch)
        {
            if (pkResEndArenaMatch.ArenaMatchType == ArenaMatchType.ARENA_RIVAL)
            {
                ArenaUserInfo info = new ArenaUserInfo();
                ArenaRivalData arenaRivalData = Singleton<GameData>.Instance.GetArenaRivalData((ArenaRivalID)pkResEndArenaMatch.RivalDataId);
                if (arenaRivalData == null)
                {
                    return null;
                }

                info.name = Singleton<GameData>.Instance.GetString(arenaRivalData.RivalName);
                info.lv = arenaRivalData.RivalLv;
                info.RepresentativeChrID = arenaRivalData.DeckCharacter01;
                return info;
            }
            return Singleton<ArenaInfoManager>.Instance.GetArenaUserInfo(pkResEndArenaMatch.EnemyUid, pkResEndArenaMatch.ArenaMatchType);
        }
        #endregion
    }
}
