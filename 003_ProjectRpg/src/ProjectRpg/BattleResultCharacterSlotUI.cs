/*
 * Animates one character's level and experience after a battle. SetupUI records the previous and
 * new level and exp, then runs the bar in one-second segments. A segment either moves exp to the
 * target within the current level or fills to the level's requirement, after which the level
 * rises, exp restarts at 0 and the level-up mark and effect turn on. Update advances the timer and
 * interpolates the bar, and the timer's finish callback closes each segment and starts the next
 * one until IsFinished. SetFinish jumps straight to the final values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class BattleResultCharacterSlotUI : BaseUI
    {
        #region inspector property
        [SerializeField] private RawImage m_characterIcon = null;
        [SerializeField] private Text m_levelText = null;
        [SerializeField] private GameObject m_leveUpMark = null;
        [SerializeField] private Image m_expBar = null;
        [SerializeField] private Text m_expText = null;
        [SerializeField] private GameObject m_levelUpEffectObject;
        #endregion

        #region private property
        private int m_rank = 0;
        private int m_displayLevel = 0;
        private int m_displayExp = 0;
        private int m_displayMaxExp = 0;
        /// <summary>
        /// Begin and end exp of the running timer segment, which Update interpolates between.
        /// </summary>
        private int m_displayBeginExp = 0;
        private int m_displayEndExp = 0;
        private int m_newLevel = 0;
        private int m_newExp = 0;
        /// <summary>
        /// True when the current segment ends in a level-up rather than at the target exp.
        /// </summary>
        private bool m_isLevelUpProcess = false;
        private ChrID m_chrID;

        private readonly Timer m_expUpTimer = new Timer();
        #endregion

        #region public property
        /// <summary>
        /// Checked after each segment to decide whether another one starts.
        /// </summary>
        public bool IsFinished { get { return m_displayLevel == m_newLevel && m_displayExp == m_newExp; } }
        #endregion


        #region public methods
        public void SetupUI(long uid, ChrID chrID, int rank, int prevLevel, int prevExp, int newLevel, int newExp, int gainExp)
        {
            m_characterIcon.texture = Singleton<GameData>.Instance.GetCharacterIcon(chrID);
            m_chrID = chrID;
            m_rank = rank;

            //prev
            m_displayLevel = prevLevel;

            // If the level is unchanged and exp fell, the same-level segment would return at once
            // and IsFinished could never become true. So prevExp is raised to newExp, and the bar
            // starts at the final value.
            if (prevLevel == newLevel && prevExp > newExp)
            {
                DalnoTix.LogError("BattleResultCharacterSlotUI : invalid param : ChrID(" + chrID + "), PrevLevel(" + prevLevel + "), prevExp(" + prevExp + "), newLevel(" + newLevel + "), newExp(" + newExp + ")");
                prevExp = newExp;   // 레벨이 변하지 않으면 경험치는 증가하는 것이 정상.
            }

            // At max level the bar is empty, with both the exp and its maximum at 0.
            if (Singleton<GameData>.Instance.IsMaxLevel(m_displayLevel, m_rank) == true)
            {
                m_displayExp = 0;
                m_displayMaxExp = 0;
            }
            else
            {
                m_displayExp = prevExp;
                m_displayMaxExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel(m_displayLevel, m_rank);
            }

            //new
            m_newLevel = newLevel;
            m_newExp = newExp;

            // The level-up sound plays once at setup, however many levels are gained.
            if (newLevel > prevLevel)
            {
                SoundManager.PlaySFX("SE_Battle_Result_Popup_Cha_Level_up");
            }

            // Set on every setup; each timer finish runs the next step of the animation.
            m_expUpTimer.SetFinishDelegate(OnLevelExpUpPostProcess);

            // init
            m_leveUpMark.SetActive(false);

            // The exp gain label is shown only for a positive gain.
            if (gainExp > 0)
            {
                m_expText.text = string.Format("{0} +{1}", Singleton<GameData>.Instance.GetString(StringID.UiPopupGameResultExp), gainExp);
            }
            else
            {
                m_expText.text = string.Empty;
            }

            SetLevelUpEffect(false);

            RefreshLevelText();
            RefreshExpBar();
            // Starts the first segment; from here the timer and Update drive the rest.
            LevelExpUpStartProcess();
        }

        public void SetFinish()
        {
            if (IsFinished == true)
            {
                return;
            }

            // Stops the running segment before the final values are written.
            m_expUpTimer.Cancel();

            m_displayLevel = m_newLevel;
            m_displayExp = m_newExp;
            // Skipping does not show the level-up mark or effect; only completed level-up segments
            // do that.
            m_displayMaxExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel(m_displayLevel, m_rank);

            RefreshLevelText();
            RefreshExpBar();
        }

        public void SetLevelUpEffect(bool isActive)
        {
            m_levelUpEffectObject.SetActive(isActive);
        }
        #endregion

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            SetLevelUpEffect(false);
        }

        #region private methods
        private void LevelExpUpStartProcess()
        {
            // Requirement of the level being shown, which a level-up segment fills up to.
            m_displayMaxExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel(m_displayLevel, m_rank);

            if (m_displayLevel == m_newLevel)
            {
                // Nothing is left to animate at this level, so no timer starts.
                if (m_displayExp >= m_newExp)
                {
                    return;
                }

                m_displayBeginExp = m_displayExp;
                m_displayEndExp = m_newExp;
                m_isLevelUpProcess = false;
            }
            else if (m_displayLevel > m_newLevel)
            {
                DalnoTix.LogError("invalid new level : " + m_newLevel);
                return;
            }
            else
            {
                // A level boundary lies ahead, so this segment fills to the current level's
                // requirement first. Going from level 3 at exp 40 to level 5 at exp 20 runs 40 to
                // level 3's maximum, then 0 to level 4's maximum, then 0 to 20.
                m_displayBeginExp = m_displayExp;
                m_displayEndExp = m_displayMaxExp;
                m_isLevelUpProcess = true;
            }

            m_expUpTimer.Start(1f);
        }

        private void OnLevelExpUpPostProcess()
        {
            // Snaps to the segment end, since Update's int truncation can leave the value short.
            m_displayExp = m_displayEndExp;

            if (m_isLevelUpProcess)
            {
                ++m_displayLevel;
                m_displayExp = 0;
                RefreshLevelText();
                SetLevelUpMarkOn();
            }

            RefreshExpBar();

            if (IsFinished == false)
            {
                LevelExpUpStartProcess();
            }
        }

        private void RefreshLevelText()
        {
            if (m_levelText != null)
            {
                if (Singleton<GameData>.Instance.IsMaxLevel(m_displayLevel, m_rank))
                {
                    m_levelText.text = Singleton<GameData>.Instance.GetString(StringID.UiCommonMax);
                }
                else
                {
                    // A level of 0 or less shows blank text.
                    m_levelText.text = (m_displayLevel > 0) ? m_displayLevel.ToString() : string.Empty;
                }
            }
        }

        private void RefreshExpBar()
        {
            // Exp 30 of 120 fills a quarter of the bar; a zero requirement, as at max level,
            // leaves it empty.
            float rate = m_displayMaxExp > 0 ? ((float)m_displayExp / m_displayMaxExp) : 0;
            m_expBar.fillAmount = Mathf.Clamp01(rate);
        }

        private void SetLevelUpMarkOn()
        {
            // Only the first level-up switches the mark and the effect on.
            if (m_leveUpMark.activeSelf == true)
            {
                return;
            }

            m_leveUpMark.SetActive(true);
            SetLevelUpEffect(true);
        }

        private void Update()
        {
            m_expUpTimer.Update(Time.deltaTime);

            if (m_expUpTimer.IsStart)
            {
                // Mathf.Lerp clamps the rate to 0..1 and the cast truncates, so going from 40 to
                // 100 at rate 0.5 gives 70.
                m_displayExp = (int)Mathf.Lerp(m_displayBeginExp, m_displayEndExp, m_expUpTimer.TimeRate);
                RefreshExpBar();
            }
        }
        #endregion
    }
}
