/*
 * Drives a summoned creature's charge and release, keeping its data on the
 * GocSummonedCreatureAttribute of the same owner. Init must run first, because it fills that
 * component and builds the effect operator that Summon executes. On each turn UpdateSummonPoint
 * adds points while the turn owner is on the creature's side. Every point change goes through
 * SetSummonPoint, which tells the battle receiver whenever readiness flips, and Summon fires the
 * effects and empties the gauge.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    [Serializable]
    public class GocSummonedCreatureBehaviour : DAComponent
    {
        [SerializeField]
        ActiveEffectOperator m_effectOperator ;

        public void Init(SummonedCreatureID id, EffectElement[] datas, 
            int atk, int atkSpd, ElementalType elementalType, float additionalAtkSpdFactor)
        {
            var attrCmp = GetOwnerGO().GetComponent<GocSummonedCreatureAttribute>();
            attrCmp.SetSummonedCreatrueData(id, atk, atkSpd, elementalType, additionalAtkSpdFactor);
            
            m_effectOperator = SkillFactory.CreateActiveEffectOperator(datas);
        }

        public void ResetSummonPoint()
        {
            SetSummonPoint(0);
        }

        public void UpdateSummonPoint(DAGameObject turnOwner)
        {
            if (turnOwner.GetComponent<GocTeamAttribute>().IsAlly(GetOwnerGO()))
            {
                var attrCmp = GetOwnerGO().GetComponent<GocSummonedCreatureAttribute>();
                // AtkSpd 10 with three same-element characters and a factor of 1.5 gives 10 +
                // (int)4.5 = 14 points.
                int gatherSP = (int)attrCmp.AtkSpd + (int)((int)attrCmp.EqualElementalCharacterCount * attrCmp.AdditionalAtkSpdFactor);
                GatherSummonPoint(gatherSP);
            }
        }

        public void GatherSummonPoint(int sp)
        {
            var attrCmp = GetOwnerGO().GetComponent<GocSummonedCreatureAttribute>();
            SecureInteger newSP = attrCmp.SummonPoint;
            // The total is capped at BattleFormula.MaxSummonPoint, and anything over the cap is
            // dropped.
            newSP = (SecureInteger)Mathf.Min((int)BattleFormula.MaxSummonPoint, newSP + sp);

            SetSummonPoint(newSP);
        }

        public void SetSummonPoint(int sp, bool isNotify = true)
        {
            // Readiness is sampled before the write, so OnReadySummon fires only when readiness
            // actually changes.
            bool isPrevReady = IsCanSummon();
            
            var attrCmp = GetOwnerGO().GetComponent<GocSummonedCreatureAttribute>();
            attrCmp.SummonPoint = (SecureInteger)sp;
            
            if (isNotify)
            {
                BattleProcessor.GetReceiver().OnModifiedIntGameInfo(GameInfoType.SummonPoint, attrCmp.SummonPoint);    
            }

            if (isPrevReady == false && IsCanSummon() == true)
            {
                BattleProcessor.GetReceiver().OnReadySummon(true);
            }
            else if (isPrevReady == true && IsCanSummon() == false)
            {
                BattleProcessor.GetReceiver().OnReadySummon(false);
            }
        }

        public bool IsCanSummon()
        {
            var attrCmp = GetOwnerGO().GetComponent<GocSummonedCreatureAttribute>();
            return (int) attrCmp.SummonPoint >= BattleFormula.MaxSummonPoint;
        }

        //-- 소환시에 발생하는 이펙트들.
        public void Summon()
        {
            var attrCmp = GetOwnerGO().GetComponent<GocSummonedCreatureAttribute>();
            ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameLogic, 0, attrCmp.Id.ToString());
            
            Attr attr = attrCmp.GetAttr();
            m_effectOperator.Execute(GetOwnerGO(), GetOwnerGO(), null, attr, new AdditionalSkillEffectData(), true, false);
            
            // Because the reset goes through SetSummonPoint, it also sends OnReadySummon(false)
            // when the gauge was full.
            ResetSummonPoint();
            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic);
        }
    }
}
