/*
 * Shows the result popup after a character growth action, filling sub-panels for basic info, stat
 * changes and skills from the character's new state and a snapshot of its previous state. OpenUI
 * does all setup in one pass: it clears earlier data, stores the inputs, picks which stat panel is
 * visible by effect type and hands each panel its before and after values. The close button stays
 * hidden until EnableCloseButton is called. OnActionFinishedDirection tells listeners when the
 * popup's own direction is over: at once, or, for a pass-down still animating, when the stat panel
 * reports it has finished.
 */
using System;
using Protocol;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg.CharacterBoxUI
{
    public class CharacterGrowthPopupUI : BaseUI
    {
        [SerializeField]
        private CharacterGrowthPopupBasicInfoUI m_basicInfoUI = null;

        [SerializeField]
        private CharacterGrowthPopupPassDownStatUI m_passDownStatUI = null;

        [SerializeField]
        private CharacterCommonGrowthInfoUI m_strengthenStatUI = null;

        [SerializeField]
        private CharacterGrowthPopupSkillUI m_skillUI = null;

        [SerializeField]
        private Text m_greatSuccessText = null;

        [SerializeField]
        private Button m_closeButton = null;

        /// <summary>
        /// Raised by OnClickCloseButton before the popup clears its data and hides; OnWillBeClosed
        /// drops all subscribers.
        /// </summary>
        public event Action OnActionCloseButton;
        /// <summary>
        /// Raised once per OpenUI, straight away unless a pass-down animation is playing, in which
        /// case it is relayed from the stat panel's finish event.
        /// </summary>
        public event Action OnActionFinishedDirection;

        private CharacterGrowthDirectionEffectUI.EffectType m_effectType;

        private bool m_isGreatSuccess;

        private GameCharacterInfo m_characterInfo;

        /// <summary>
        /// Skill IDs that levelled up in this growth, deduplicated so the skill panel gets each
        /// skill once even if the queue lists it several times.
        /// </summary>
        private readonly HashSet<SkillID> m_levelUpSkillSet = new HashSet<SkillID>();
        /// <summary>
        /// Snapshot from before the growth (rank, level, exp, strengthen level, data), used as the
        /// 'before' side of every stat comparison.
        /// </summary>
        private CharacterGrowthDirectionEffectUI.GrowthChrInfo m_prevChrInfo;

        public override void Initialize()
        {
            base.Initialize();
            m_basicInfoUI.Initialize();
            m_passDownStatUI.Initialize();
            m_strengthenStatUI.Initialize();
            m_skillUI.Initialize();

            // Starts hidden; the popup only appears through OpenUI.
            SetActive(false);
        }

        public void OpenUI(CharacterGrowthDirectionEffectUI.EffectType type, bool isGreatSuccess,
            GameCharacterInfo characterInfo, CharacterGrowthDirectionEffectUI.GrowthChrInfo prevChrInfo,
            Queue<SkillLevelUpdateInfo> skillLevelUpInfo)
        {
            SetActive(true);
            // Clears the character and skill set left from the previous opening, so skill IDs
            // never carry over between popups.
            ResetData();

            m_effectType = type;
            m_isGreatSuccess = isGreatSuccess;
            m_characterInfo = characterInfo;
            m_prevChrInfo = prevChrInfo;

            foreach(var info in skillLevelUpInfo)
            {
                if (!m_levelUpSkillSet.Contains(info.SkillID))
                {
                    m_levelUpSkillSet.Add(info.SkillID);
                }
            }

            // Hidden on every opening; the caller shows it later through EnableCloseButton, and
            // the back button is ignored until then.
            m_closeButton.gameObject.SetActive(false);

            if (m_effectType == CharacterGrowthDirectionEffectUI.EffectType.PassDown && m_isGreatSuccess)
            {
                m_greatSuccessText.gameObject.SetActive(true);

                var rankData = Singleton<GameData>.Instance.GetCharacterRankData(
                    (CharacterRankID)m_characterInfo.Rank);
                // The bonus is stored as a percentage on top of 1x: a LearnBigLearnRate of 50
                // gives 1 + 50 / 100 = 1.5, shown as "1.5" by the F1 format.
                var learnRate = 1f + rankData.LearnBigLearnRate / 100f;
                m_greatSuccessText.text = string.Format(
                    Singleton<GameData>.Instance.GetString(StringID.UiCommonGreatSuccess), learnRate.ToString("F1"));
            }
            else
            {
                m_greatSuccessText.gameObject.SetActive(false);
            }

            m_basicInfoUI.SetupUI(m_characterInfo);

            // PassDown and Evolution share the pass-down stat panel while Strengthen and Awaken
            // share the strengthen panel, so exactly one of the two is visible for these four
            // types and any other type shows neither.
            m_passDownStatUI.SetActive(m_effectType == CharacterGrowthDirectionEffectUI.EffectType.PassDown ||
                                       m_effectType == CharacterGrowthDirectionEffectUI.EffectType.Evolution);

            m_strengthenStatUI.SetActive(m_effectType == CharacterGrowthDirectionEffectUI.EffectType.Strengthen ||
                                         m_effectType == CharacterGrowthDirectionEffectUI.EffectType.Awaken);

            switch (m_effectType)
            {
                case CharacterGrowthDirectionEffectUI.EffectType.PassDown:
                    m_passDownStatUI.SetPassDownStatInfo(m_characterInfo, 
                        m_prevChrInfo.Level, m_prevChrInfo.Exp, m_characterInfo.Level, m_characterInfo.Exp);
                    break;
                case CharacterGrowthDirectionEffectUI.EffectType.Evolution:
                    m_passDownStatUI.SetEvolutionStatInfo(m_characterInfo,
                        m_prevChrInfo.Rank, m_prevChrInfo.Level, m_prevChrInfo.StrengthenLevel);
                    break;
                case CharacterGrowthDirectionEffectUI.EffectType.Strengthen:
                    m_strengthenStatUI.SetTargetInfo(m_characterInfo,
                        m_prevChrInfo.Rank, m_prevChrInfo.Level, m_prevChrInfo.StrengthenLevel,
                        m_characterInfo.Rank, m_characterInfo.Level, m_characterInfo.StrengthenLevel);
                    break;
                // Unlike Strengthen, Awaken also passes the previous and current character data
                // alongside the rank, level and strengthen numbers.
                case CharacterGrowthDirectionEffectUI.EffectType.Awaken:
                    m_strengthenStatUI.SetTargetInfo(m_characterInfo, 
                        m_prevChrInfo.Data, m_prevChrInfo.Rank, m_prevChrInfo.Level, m_prevChrInfo.StrengthenLevel, 
                        m_characterInfo.CharacterData, m_characterInfo.Rank, m_characterInfo.Level,
                        m_characterInfo.StrengthenLevel);
                    break;
                default:
                    break;
            }

            m_skillUI.SetupUI(m_characterInfo, m_levelUpSkillSet);

            // While a pass-down animation is still playing, the finish event waits for the panel's
            // OnActionFinishedPassDownAction, which OnChainActions routes to
            // OnEventFinishedDirection; every other case finishes at once.
            if(!(m_effectType == CharacterGrowthDirectionEffectUI.EffectType.PassDown && m_passDownStatUI.IsPlayingPassDownAction))
            {
                OnEventFinishedDirection();
            }
        }

        /// <summary>
        /// Does nothing unless the popup was opened for a pass-down, as only that panel has an
        /// animation to skip.
        /// </summary>
        public void SkipSkipPassDownDirection()
        {
            if (m_effectType != CharacterGrowthDirectionEffectUI.EffectType.PassDown)
            {
                return;
            }

            m_passDownStatUI.SkipPassDownSuccessAction();
        }

        public void EnableCloseButton()
        {
            m_closeButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Back input closes the popup only while it is active and the close button has been
        /// enabled, so the back key cannot cut the direction short.
        /// </summary>
        public void OnEventBackButton()
        {
            if (!IsActive() || !m_closeButton.gameObject.activeSelf)
            {
                return;
            }

            OnClickCloseButton();
        }

        /// <summary>
        /// Listeners are notified before the data is cleared and the popup hidden.
        /// </summary>
        public void OnClickCloseButton()
        {
            if (OnActionCloseButton != null)
            {
                OnActionCloseButton();
            }

            ResetData();
            SetActive(false);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            // Drops every subscriber so handlers from an earlier owner are not invoked after the
            // popup is closed.
            OnActionCloseButton = null;
            OnActionFinishedDirection = null;

            ResetData();

            m_basicInfoUI.CloseUI();
            m_passDownStatUI.CloseUI();
            m_strengthenStatUI.CloseUI();
            m_skillUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            // Paired with the removal in OnUnchainActions so the handler is not added twice across
            // chain cycles.
            m_passDownStatUI.OnActionFinishedPassDownAction += OnEventFinishedDirection;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            m_passDownStatUI.OnActionFinishedPassDownAction -= OnEventFinishedDirection;
        }

        private void ResetData()
        {
            m_characterInfo = null;

            m_levelUpSkillSet.Clear();
        }

        private void OnEventFinishedDirection()
        {
            if (OnActionFinishedDirection != null)
            {
                OnActionFinishedDirection();
            }
        }
    }
}
