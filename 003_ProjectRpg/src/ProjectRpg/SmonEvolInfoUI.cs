/*
 * Drives the evolution panel for one summoned creature. It shows name, icons, a stat preview, two
 * feed widgets, the cost and an experience bar. A feed change asks the evolution controller for
 * the predicted level and experience and pushes that into the bar and the stat preview. A
 * confirmed evolution sends a request, and a successful result plays an effect for its lifetime
 * before handing off to the bar's animation. IsEvolutionEffectEnd reports when both stages are
 * over. Child events are chained and unchained with the panel's own action hooks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
    public class SmonEvolInfoUI : BaseUI
    {
        [SerializeField]
        private Text m_smonName;
        [SerializeField]
        private RawImage m_smonIcon;
        [SerializeField]
        private Image m_elementalIcon;

        [SerializeField]
        private SmonEvolInfoStatUI m_nextInfoStat;
        [SerializeField]
        private SmonFeedUI m_smallFeedUI;
        [SerializeField]
        private SmonFeedUI m_bigFeedUI;

        [SerializeField]
        private Text m_costText;

        //effect
        [SerializeField]
        private GameObject m_effectCover;

        [SerializeField]
        private Transform m_sfxRoot;

        [SerializeField]
        private SmonEvolExpUI m_smonEvolExpUI;

        [SerializeField]
        private string m_sfxPrefab;

        /// <summary>
        /// Spawned effect and the coroutine waiting out its lifetime; ResetEvolutionEffect clears
        /// both.
        /// </summary>
        private GameObject m_sfxObject;
        private Coroutine m_sfxCoroutine;

        /// <summary>
        /// True from the start of the evolution effect until it hands off to the experience
        /// animation.
        /// </summary>
        public bool IsWaitingFinishEffect;

        public SummonedCreatureData SummonedCreatureData { get; private set; }               

        public event Action OnActionClickMaxEvolutionResultOkBtn;

        public override void Initialize()
        {
            base.Initialize();

            m_smallFeedUI.Initialize();
            m_bigFeedUI.Initialize();
        }

        /// <summary>
        /// Fills the panel, resets the bar to show no gain and clears any leftover effect.
        /// </summary>
        public void SetSmonInfo(SummonedCreatureInfo smonInfo)
        {
            SummonedCreatureData = smonInfo.SummonedCreatureData;

            m_smonName.text = Singleton<GameData>.Instance.GetString(SummonedCreatureData.Name);
            
            SetSmonVillageIcon(smonInfo.SummonedCreatureData);
            SetSmonEvolStat(smonInfo);

            m_smonEvolExpUI.SetTargetInfo(smonInfo);
            
            RefreshCostText();
            ResetEvolutionEffect();       //default effect setting

            IsWaitingFinishEffect = false;
        }

        /// <summary>
        /// A positive cost opens a confirmation whose accept action sends the evolution request; a
        /// cost of zero or below shows only an alert.
        /// </summary>
        public void OnClickEvolution()
        {
            if (Singleton<SummonedCreatureManager>.Instance.EvolutionController.GetCost() > 0)
            {
                string message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupPetTempleEvoleCheck),
                          Singleton<GameData>.Instance.GetString(SummonedCreatureData.Name));

                UIManager.Instance.OpenSystemDialog(message,
                        () =>
                        {
                            Singleton<SummonedCreatureManager>.Instance.ReqEvolutionSummonedCreature();
                        },
                        null);
            }
            else
            {                
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupAlertPetTempleDesc3), null);
            }
        }

        /// <summary>
        /// Reports the sequence over only once both the effect wait and the experience animation
        /// have finished.
        /// </summary>
        public bool IsEvolutionEffectEnd()
        {
            if (IsWaitingFinishEffect)
            {                
                return false;
            }

            if (m_smonEvolExpUI.IsPlayingPassDownSuccessAction)
            {              
                return false;
            }

            return true;
        }

        /// <summary>
        /// Non-success results leave the panel as it was.
        /// </summary>
        public void OnEventSmonEvolutionResult(PacketResultCode resultCode)
        {
            if (resultCode == PacketResultCode.SUCCESS)
            {
                StartEvolutionEffect();
            }
        }
        
        public void ClearFeedAll()
        {
            m_smallFeedUI.Clear();
            m_bigFeedUI.Clear();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            
            ResetEvolutionEffect();            
        }

        /// <summary>
        /// Subscriptions here are removed in OnUnchainActions; both feed widgets share one handler.
        /// </summary>
        protected override void OnChainActions()
        {
            base.OnChainActions();

            m_smonEvolExpUI.OnActionClickMaxEvolutionResultOkBtn += OnClickMaxEvolutionResultOkBtn;

            m_smallFeedUI.OnActionFeedAmountChanged += OnFeedAmountChanged;
            m_bigFeedUI.OnActionFeedAmountChanged += OnFeedAmountChanged;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();

            m_smonEvolExpUI.OnActionClickMaxEvolutionResultOkBtn -= OnClickMaxEvolutionResultOkBtn;

            m_smallFeedUI.OnActionFeedAmountChanged -= OnFeedAmountChanged;
            m_bigFeedUI.OnActionFeedAmountChanged -= OnFeedAmountChanged;
        }

        private void SetSmonVillageIcon(SummonedCreatureData smonData)
        {
            if (smonData == null)
            {
                return;
            }

            m_smonIcon.texture = Singleton<GameData>.Instance.GetImage(smonData.VillageIcon);
            m_elementalIcon.sprite = smonData.Elemental.GetCharacterSlotElementalFrame();
        }

        private void SetSmonEvolStat(SummonedCreatureInfo smonInfo)
        {
            m_nextInfoStat.SetSmonStat(smonInfo.SummonedCreatureData, smonInfo.EvolutionLevel);
        }

        /// <summary>
        /// Moves the bar target first, which also sets its level gain count, then previews stats at
        /// the predicted level and refreshes the cost.
        /// </summary>
        private void OnFeedAmountChanged()
        {
            int level;
            int exp;
            Singleton<SummonedCreatureManager>.Instance.EvolutionController.CalculateResult(out level, out exp);

            m_smonEvolExpUI.SetNextLevelExp(level, exp);

            m_nextInfoStat.SetSmonStat(SummonedCreatureData, level);

            RefreshCostText();
        }

        private void RefreshCostText()
        {
            // Formatted with thousands separators, e.g. 12500 as "12,500" in an English culture.
            m_costText.text = string.Format("{0:N0}", Singleton<SummonedCreatureManager>.Instance.EvolutionController.GetCost());
        }

        /// <summary>
        /// Stops any pending wait, destroys the effect and hides the cover; parts already cleared
        /// are skipped.
        /// </summary>
        private void ResetEvolutionEffect()
        {
            if (m_sfxCoroutine != null)
            {
                StopCoroutine(m_sfxCoroutine);
                m_sfxCoroutine = null;
            }

            if (m_sfxObject != null)
            {
                SfxFactory.DestroySfx(m_sfxObject, false);
                m_sfxObject = null;
            }

            m_effectCover.SetActive(false);
        }

        /// <summary>
        /// Spawns the effect under m_sfxRoot, moves it and its children to the UI layer, and waits
        /// its SfxComponent.LifeTime before OnFinishEvolutionEffect.
        /// </summary>
        private void StartEvolutionEffect()
        {
            IsWaitingFinishEffect = true;

            m_effectCover.SetActive(true);
            
            m_sfxObject = SfxFactory.LoadSfxToParent(m_sfxPrefab, m_sfxRoot);
            GameLayerUtil.CheckAndSetLayerRecursively(m_sfxObject, GameLayer.UI);

            SfxComponent sfx = m_sfxObject.GetComponent<SfxComponent>();
            m_sfxCoroutine = StartCoroutine(CoroutineUtil.DelayStart(sfx.LifeTime, OnFinishEvolutionEffect));          
        }

        private void OnFinishEvolutionEffect()
        {
            // Cleared first so ResetEvolutionEffect does not stop the coroutine that is running
            // this callback.
            m_sfxCoroutine = null;

            ResetEvolutionEffect();

            // The wait flag drops only after the animation has started, so IsEvolutionEffectEnd
            // sees no gap where both are false.
            m_smonEvolExpUI.StartPassDownSuccessAction();

            IsWaitingFinishEffect = false;
        }

        private void OnClickMaxEvolutionResultOkBtn()
        {
            if (OnActionClickMaxEvolutionResultOkBtn != null)
            {
                OnActionClickMaxEvolutionResultOkBtn();
            }
        }
    }
}
