/*
 * Shows one creature's card in the temple list and opens the evolution popup from it. Setup writes
 * the fixed texts from the creature data and leaves the card in its not-owned look. RefreshInfo
 * then asks the summoned creature manager whether the player owns the creature and switches
 * between that look and the owned look, which adds the evolution level, the experience bar and the
 * next-evolution skill text. A successful evolution result for the same creature triggers
 * RefreshInfo again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class SummonedCreatureTempleItemSlotUI : BaseUI
    {
        [SerializeField]
        private Text m_name;
        [SerializeField]
        private Text m_gainDesc;
        [SerializeField]
        private RawImage m_icon;
        [SerializeField]
        private Image m_elementalIcon;
        [SerializeField]
        private Text m_evolutionLv;
        [SerializeField]
        private Text m_defaultSkill;
        [SerializeField]
        private Text m_addSkill1;
        [SerializeField]
        private Text m_addSkill2;
        [SerializeField]
        private Text m_evolutionResultDesc;
        [SerializeField]
        private Text m_btnText;
        [SerializeField]
        private Button m_evolveBtn;
        [SerializeField]
        private GameObject m_completeObj;
        [SerializeField]
        private Image m_expGauge;
        [SerializeField]
        private Text m_expPercenText;

        /// <summary>
        /// The slot keeps its creature data only through a weak reference, so several methods below
        /// check the target for null before using it.
        /// </summary>
        private readonly WeakReference<SummonedCreatureData> m_weakData = new WeakReference<SummonedCreatureData>(null);

        public void Setup(SummonedCreatureData data)
        {
            // The target is stored even when it is null, which makes later RefreshInfo calls
            // return at once.
            m_weakData.Target = data;
            if (null == data)
                return;

            m_name.text = Singleton<GameData>.Instance.GetString(data.Name);
            m_gainDesc.text = Singleton<GameData>.Instance.GetString(data.DescGetSummonedCreature);
            m_evolutionResultDesc.text = Singleton<GameData>.Instance.GetString(data.DescGetSummonedCreature);
            m_icon.texture = Singleton<GameData>.Instance.GetImage(data.VillageIcon, false);
            m_elementalIcon.sprite = data.Elemental.GetCharacterSlotElementalFrame();

            SetSkillDesc();
            // 미보유 상태의 값
            m_evolutionLv.gameObject.SetActive(false);
            // An unowned creature shows a full bar with no percentage.
            m_expGauge.fillAmount = Mathf.Clamp01(1.0f);
            m_expPercenText.text = string.Empty;
        }
        /// <summary>
        /// RefreshInfo first resets to shared defaults: the complete mark hidden, the button
        /// visible and the result text hidden. It then adds the unowned or the owned details.
        /// </summary>
        public void RefreshInfo()
        {
            if (null == m_weakData.Target)
                return;

            SummonedCreatureInfo smonInfo = Singleton<SummonedCreatureManager>.Instance.GetSummonedCreatureInfo(m_weakData.Target.ID);

            m_completeObj.SetActive(false);
            m_evolveBtn.gameObject.SetActive(true);
            // Unowned creatures keep the button visible but not clickable.
            m_evolveBtn.interactable = smonInfo != null;
            m_evolutionResultDesc.gameObject.SetActive(false);
            m_gainDesc.gameObject.SetActive(smonInfo == null);

            // 스킬 설명 세팅
            RefreshSkillDesc(smonInfo == null?0 : smonInfo.EvolutionLevel);

            if (null == smonInfo)
            {
                m_evolutionResultDesc.gameObject.SetActive(true);
                m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupPetTempleNeedGetButton);
                // With isOwned false, the next-evolution text is written for level 1 but left
                // hidden.
                SetNextSkillDesc(0, false);
                return;
            }
            // 보유 상태의 정보 표시
            m_evolutionLv.text = smonInfo == null ? string.Empty : smonInfo.EvolutionLevel.ToString();
            m_evolutionLv.gameObject.SetActive(true);

            // 경험치바 갱신
            RefreshExpBar(smonInfo);

            // 다음진화 결과 스킬설명 세팅
            SetNextSkillDesc(smonInfo.EvolutionLevel, true);

            // 최대 진화 완료 표시
            if (10 == smonInfo.EvolutionLevel)
            {
                m_completeObj.SetActive(true);
                m_evolveBtn.gameObject.SetActive(false);
                return;
            }

            m_btnText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupPetTempleEvoleButton);
        }
        public void OnClickEvolution()
        {
            // Only an owned creature can open the evolution popup, which receives this creature's
            // info through Setup.
            SummonedCreatureInfo smonInfo = Singleton<SummonedCreatureManager>.Instance.GetSummonedCreatureInfo(m_weakData.Target.ID);
            if (null == smonInfo)
                return;

            var evolutioUI = UIManager.Instance.LoadUI<SummonedCreatureEvolUI>();
            if (null == evolutioUI || null == m_weakData.Target)
                return;
            evolutioUI.Setup(smonInfo);
        }
        protected override void OnChainActions()
        {
            base.OnChainActions();
            Singleton<SummonedCreatureManager>.Instance.EvolutionController.OnActionSmonEvolutionResult += OnEventSmonEvolutionResult;
        }
        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            if (false == Singleton<SummonedCreatureManager>.IsApplicationIsQuitting)
            {
                Singleton<SummonedCreatureManager>.Instance.EvolutionController.OnActionSmonEvolutionResult -= OnEventSmonEvolutionResult;
            }
        }
        //--
        private void OnEventSmonEvolutionResult(int smonId, Protocol.PacketResultCode result)
        {
            if (Protocol.PacketResultCode.SUCCESS == result)
            {
                if (null == m_weakData.Target)
                    return;

                // The event's integer ID is compared with the enum value cast to int, so only the
                // card of the evolved creature refreshes.
                if ((int)m_weakData.Target.ID == smonId)
                {
                    RefreshInfo();
                }
            }
        }
        private void SetSkillDesc()
        {
            m_defaultSkill.gameObject.SetActive(false);
            m_addSkill1.gameObject.SetActive(false);
            m_addSkill2.gameObject.SetActive(false);
            if (null == m_weakData.Target)
                return;

            // Setup fills the texts for the default skill at level 0 and for the extra skills at
            // levels 5 and 10 but hides all three; RefreshSkillDesc decides which are visible.
            m_defaultSkill.text = Singleton<GameData>.Instance.GetSmonDefaltSkillDescSum(m_weakData.Target, 0);
            m_addSkill1.text = Singleton<GameData>.Instance.GetSmonSkillDesc(m_weakData.Target, 5);
            m_addSkill2.text = Singleton<GameData>.Instance.GetSmonSkillDesc(m_weakData.Target, 10);
        }
        private void RefreshSkillDesc(int curEvolLevel)
        {
            // Visibility follows the level: at 7 the default skill and the first extra skill show
            // while the second stays hidden, and at 10 all three show.
            m_defaultSkill.gameObject.SetActive(true);
            m_defaultSkill.text = Singleton<GameData>.Instance.GetSmonDefaltSkillDescSum(m_weakData.Target, curEvolLevel);
            m_addSkill1.gameObject.SetActive(curEvolLevel >=5);
            m_addSkill2.gameObject.SetActive(curEvolLevel >= 10);
        }


        private void SetNextSkillDesc(int curEvolLevel, bool isOwned)
        {
            if (null == m_weakData.Target)
                return;

            // At the top level there is no next evolution, so the text is hidden; otherwise it
            // shows the skill sum for the next level, such as level 4 for a creature at level 3.
            if (curEvolLevel == 10)
            {
                m_evolutionResultDesc.gameObject.SetActive(false);
                return;
            }
            m_evolutionResultDesc.text = Singleton<GameData>.Instance.GetSmonSkillDescSum(m_weakData.Target, curEvolLevel + 1);
            m_evolutionResultDesc.gameObject.SetActive(isOwned);
        }
        /// <summary>
        /// 진화아이템 획득시  경험치 Bar 설정
        /// </summary>
        private void RefreshExpBar(SummonedCreatureInfo smonInfo)
        {
            // Progress is Exp over the requirement for the next level, for example 150 / 600 gives
            // 0.25 and "25%". At level 10 the bar is full.
            float expGuage = smonInfo.EvolutionLevel < 10 ? (smonInfo.Exp / (float)Singleton<GameData>.Instance.GetNeedExpOfSmonEvolutionLevel(smonInfo.EvolutionLevel + 1)): 1.0f;
            // 게이지 표시
            m_expGauge.fillAmount = Mathf.Clamp01(expGuage);
            // 퍼센트 표시
            m_expPercenText.text = string.Format("{0}%", (int)(expGuage* 100.0f));
        }
    }
}
