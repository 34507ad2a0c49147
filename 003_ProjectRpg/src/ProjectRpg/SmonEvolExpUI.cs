/*
 * Animates an evolution experience bar for a summoned creature, from its current level and
 * experience to a previewed target. SetTargetInfo seeds both points, and SetNextLevelExp moves the
 * target as the feed changes and records how many levels are gained. StartPassDownSuccessAction
 * runs the animation in segments. Each segment is a one-second timer that Update lerps across, and
 * OnLevelExpUpPostProcess either chains the next segment or ends with a result dialog.
 * SkipPassDownSuccessAction cancels the timer and jumps straight to the result.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    public class SmonEvolExpUI : BaseUI
    {
        [SerializeField]
        private Text m_levelText;
        [SerializeField]
        private Image m_expGauge;
        [SerializeField]
        private Text m_expPercenText;
        [SerializeField]
        private GameObject m_skipObject;

        /// <summary>
        /// The m_cur pair is the point the animation has reached and the m_next pair is its target;
        /// the action is done once both pairs match.
        /// </summary>
        private int m_curLevel;
        private int m_curExp;
        private int m_nextLevel;
        private int m_nextExp;
        /// <summary>
        /// Experience needed for the level after m_curLevel, used as the full bar value while
        /// animating.
        /// </summary>
        private int m_displayMaxExp;

        /// <summary>
        /// Bounds of the running segment; Update lerps m_curExp between them.
        /// </summary>
        private int m_displayBeginExp;
        private int m_displayEndExp;

        /// <summary>
        /// Levels gained from current to target, used in the result dialog text.
        /// </summary>
        private int m_lvCount;

        //About success action
        private readonly Timer m_expUpTimer = new Timer();
        /// <summary>
        /// True when the running segment fills the bar, so its end raises the level and restarts
        /// experience at zero.
        /// </summary>
        private bool m_isLevelUpOnActionProcess;

        public bool IsPlayingPassDownSuccessAction { get; private set; }
        public SummonedCreatureData SummonedCreatureData {
            get { return m_weakSmonData.Target; }
            private set {
                m_weakSmonData.Target = value;
            }
        }
        private WeakReference< SummonedCreatureData > m_weakSmonData = new WeakReference< SummonedCreatureData >( null );

        private bool IsFinishedSuccessAction
        {
            get
            {
                return m_curLevel == m_nextLevel && m_curExp == m_nextExp;
            }
        }

        public event Action OnActionFinishedSuccessAction;
        public event Action OnActionClickMaxEvolutionResultOkBtn;

        public override void Initialize()
        {
            base.Initialize();          

            m_skipObject.SetActive( false );
        }

        /// <summary>
        /// Uses the creature's own level and experience as both current and target, so no gain
        /// shows until SetNextLevelExp moves the target.
        /// </summary>
        public void SetTargetInfo(SummonedCreatureInfo targetInfo)
        {        
            SummonedCreatureData = targetInfo.SummonedCreatureData;

            //default 값을 설정하는 용도
            SetTargetInfo(targetInfo.EvolutionLevel, targetInfo.Exp, targetInfo.EvolutionLevel, targetInfo.Exp);
        }

        public void SetTargetInfo( int curLevel, int curExp, int nextLevel, int nextExp )
        {
            m_curLevel = curLevel;
            m_curExp = curExp;
            m_nextLevel = nextLevel;
            m_nextExp = nextExp;

            RefreshUI();
        }

        /// <summary>
        /// m_lvCount is taken after the redraw, e.g. current level 3 and target 5 give 2.
        /// </summary>
        public void SetNextLevelExp(int level, int exp)
        {
            m_nextLevel = level;
            m_nextExp = exp;

            RefreshUI();

            m_lvCount = m_nextLevel - m_curLevel;
        }

        /// <summary>
        /// The finish delegate must be set before the first segment starts so each timer end
        /// reaches OnLevelExpUpPostProcess; the texts are then redrawn from current values instead
        /// of the target values RefreshUI showed.
        /// </summary>
        public void StartPassDownSuccessAction()
        {
            IsPlayingPassDownSuccessAction = true;

            m_expUpTimer.SetFinishDelegate(OnLevelExpUpPostProcess);

            StartSuccessActionProcess();

            RefreshLevelTextForSuccessAction();
            RefreshExpBarForSuccessAction();

            m_skipObject.SetActive( true );
        }

        /// <summary>
        /// Hides the skip control even when nothing plays; otherwise it cancels the pending
        /// segment, draws the target values and goes to the result dialog.
        /// </summary>
        public void SkipPassDownSuccessAction()
        {
            m_skipObject.SetActive( false );

            if ( IsPlayingPassDownSuccessAction == false )
            {
                return;
            }

            IsPlayingPassDownSuccessAction = false;

            m_expUpTimer.Cancel();

            RefreshUI();
            SetResultEvolvePopup();
        }

        /// <summary>
        /// Shows the target level, with a fill of target experience over the need for the next
        /// level, e.g. 30 of 120 gives 0.25 and "25%"; at max level the bar is full at 100%.
        /// </summary>
        private void RefreshUI()
        {
            m_levelText.text = string.Format("{0}{1}", Singleton<GameData>.Instance.GetString(StringID.UiPopupPetTempleEvolePhase), m_nextLevel);

            //경험치 계산
            int percenVal = (m_nextLevel - m_curLevel) * 100;
            if (Singleton<GameData>.Instance.IsSmonEvolutionMaxLevel(m_nextLevel))
            {
                m_expGauge.fillAmount = 1f;
                percenVal = 100;
            }
            else
            {
                int neadExp = Singleton<GameData>.Instance.GetNeedExpOfSmonEvolutionLevel(m_nextLevel + 1);
                float expFillAmount = (float)m_nextExp / (float)neadExp;
                if (m_nextExp <= 0)
                {
                    expFillAmount = 0f;
                }

                m_expGauge.fillAmount = expFillAmount;

                percenVal = (int)(expFillAmount * 100f);
            }
           
            m_expPercenText.text = string.Format("{0}%", percenVal);
        }      

        /// <summary>
        /// Snaps experience to the segment end, applies a level-up if the segment filled the bar,
        /// and chains segments until current matches target. Example: level 3 at 40 of a need of
        /// 100, target level 4 at 20. The first segment runs 40 to 100, the level becomes 4 at 0,
        /// the second runs 0 to 20, then the dialog opens.
        /// </summary>
        private void OnLevelExpUpPostProcess()
        {
            m_curExp = m_displayEndExp;

            if (m_isLevelUpOnActionProcess)
            {
                m_curLevel++;
                m_curExp = 0;

                RefreshLevelTextForSuccessAction();
            }

            RefreshExpBarForSuccessAction();

            if (IsFinishedSuccessAction == false)
            {
                StartSuccessActionProcess();
            }
            else
            {
                IsPlayingPassDownSuccessAction = false;
                SetResultEvolvePopup();
            }
        }

        /// <summary>
        /// Sets current level to the target so a skipped run ends in the same state. At level 10,
        /// OK raises OnActionClickMaxEvolutionResultOkBtn and OnActionFinishedSuccessAction is not
        /// raised; otherwise a sound and message appear only when a level was gained.
        /// </summary>
        private void SetResultEvolvePopup()
        {
            m_curLevel = m_nextLevel;

            if (m_curLevel == 10)
            {
                string desc = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupPetTempleEvoleCompleteDesc), Singleton<GameData>.Instance.GetString(SummonedCreatureData.Name));
                UIManager.Instance.OpenSystemDialog(desc, OnClickMaxEvolutionResultOkBtn);               
                return;
            }
            else
            {
                if (m_lvCount > 0)
                {
                    SoundManager.PlaySFX("SE_PetTemple_SummonedCreatureEvolve");

                    string alertMessage = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupPetTempleEvoleUpgrade),
                        Singleton<GameData>.Instance.GetString(SummonedCreatureData.Name), m_lvCount);

                    UIManager.Instance.OpenSystemDialog(alertMessage, null);
                }
            }

            if (OnActionFinishedSuccessAction != null)
            {
                OnActionFinishedSuccessAction();
            }
        }

        /// <summary>
        /// On the target level it animates up to the target experience, or returns without starting
        /// the timer if already there; below it, it animates to a full bar and marks a level-up.
        /// </summary>
        private void StartSuccessActionProcess()
        {
            m_displayMaxExp = Singleton<GameData>.Instance.GetNeedExpOfSmonEvolutionLevel(m_curLevel + 1);

            const float beginTime = 1f;

            if (m_curLevel == m_nextLevel)
            {
                if (m_curExp >= m_nextExp)
                {
                    return;
                }

                m_displayBeginExp = m_curExp;
                m_displayEndExp = m_nextExp;

                m_isLevelUpOnActionProcess = false;
            }
            else
            {
                if (m_curLevel > m_nextLevel)
                {
                    // A current level above the target is only logged; the segment still runs as a
                    // level-up.
                    DalnoTix.LogError("invalid next level : " + m_nextLevel);
                }

                m_displayBeginExp = m_curExp;
                m_displayEndExp = m_displayMaxExp;

                m_isLevelUpOnActionProcess = true;
            }

            m_expUpTimer.Start(beginTime);
        }

        private void RefreshLevelTextForSuccessAction()
        {
            m_levelText.text = string.Format("{0}{1}",
                Singleton<GameData>.Instance.GetString(StringID.UiPopupPetTempleEvolePhase), m_curLevel);
        }

        /// <summary>
        /// The gauge fill is clamped to 0..1 but the percent text uses the raw ratio; a
        /// non-positive maximum shows 0.
        /// </summary>
        private void RefreshExpBarForSuccessAction()
        {
            float expFillAmount = m_displayMaxExp > 0f ? (float)m_curExp / (float)m_displayMaxExp : 0f;
            m_expGauge.fillAmount = Mathf.Clamp01(expFillAmount);
            m_expPercenText.text = string.Format("{0}%", (int)(expFillAmount * 100f));
        }
        
        private void OnClickMaxEvolutionResultOkBtn()
        {
            if (OnActionClickMaxEvolutionResultOkBtn != null)
            {
                OnActionClickMaxEvolutionResultOkBtn();
            }
        }

        /// <summary>
        /// While playing, this advances the timer and sets displayed experience from its rate;
        /// Mathf.Lerp clamps that rate to 0..1.
        /// </summary>
        private void Update()
        {
            if (IsPlayingPassDownSuccessAction)
            {
                m_expUpTimer.Update(Time.deltaTime);
                
                if (m_expUpTimer.IsStart)
                {
                    m_curExp = (int)Mathf.Lerp(m_displayBeginExp, m_displayEndExp, m_expUpTimer.TimeRate);                    
                    RefreshExpBarForSuccessAction();
                }
            }
        }
    }        
}
