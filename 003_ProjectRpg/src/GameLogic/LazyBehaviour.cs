/*
 * Queues a turn's deferred actions in four buckets and replays them one bucket at a time: default
 * attacks in 0, counterattacks in 1, skills in 2 and cooldown-reset checks in 3.
 * ExecuteLazyBehaviours runs a bucket only when its step equals CurrentStep and then advances
 * CurrentStep, so steps must run in order from 0 and each only once. Reset clears the buckets, the
 * step and the kill flag before the next turn. A kill recorded through SetKillEnemy before step 3
 * runs is what lets that step reset cooldowns.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public class LazyBehaviour
    {
        List<LazyBehaviourBase> m_lazyBehaviourList_0 = new List<LazyBehaviourBase>();
        List<LazyBehaviourBase> m_lazyBehaviourList_1 = new List<LazyBehaviourBase>();
        List<LazyBehaviourBase> m_lazyBehaviourList_2 = new List<LazyBehaviourBase>();
        List<LazyBehaviourBase> m_lazyBehaviourList_3 = new List<LazyBehaviourBase>();

        public int CurrentStep { get; private set; }
        public bool IsKillEnemyInTurn { get; private set; }

        public void UseDefaultSkill(DAGameObject actor, DAGameObject target)
        {
            LazyBehaviourBase lazyBehaviour = new LazyBehaviourBase()
            {
                BehaviourType = LazyBehaviourType.UseDefaultSkill,
                Actor = actor,
                Target = target
            };
            
            GetLazyBehaviourList(0).Add(lazyBehaviour);
        }

        public bool CounterAttack(DAGameObject actor, DAGameObject target)
        {
            var counterList = GetLazyBehaviourList(1);
            // Only one counter per actor-target pair is queued; a repeat returns false, while the
            // reverse pair is a separate entry.
            if (counterList.Exists((behaviour) => { 
                    return behaviour.Actor == actor && behaviour.Target == target; 
                }))
            {
                return false;
            }

            LazyBehaviourBase lazyBehaviour = new LazyBehaviourBase()
            {
                BehaviourType = LazyBehaviourType.CounterAttack,
                Actor = actor,
                Target = target
            };
            counterList.Add(lazyBehaviour);
            
            return true;
        }

        public void UseSkill(DAGameObject actor, DAGameObject target, int skillIndex)
        {
            LazyBehaviourUseSkill lazyBehaviour = new LazyBehaviourUseSkill()
            {
                BehaviourType = LazyBehaviourType.UseSkill,
                Actor = actor,
                Target = target,
                SkillIndex = skillIndex
            };

            GetLazyBehaviourList(2).Add(lazyBehaviour);
        }

        public void CheckKillEnemyForResetCoolTime(DAGameObject actor)
        {
            LazyBehaviourBase lazyBehaviour = new LazyBehaviourBase()
            {
                BehaviourType = LazyBehaviourType.CheckKillEnemyForResetCoolTime,
                Actor = actor,
                Target = null
            };

            GetLazyBehaviourList(3).Add(lazyBehaviour);
        }

        // Actor가 스킬을 사용하여 적을 죽였다.
        public void SetKillEnemy()
        { 
            IsKillEnemyInTurn = true;
        }

        public void Reset()
        {
            m_lazyBehaviourList_0.Clear();
            m_lazyBehaviourList_1.Clear();
            m_lazyBehaviourList_2.Clear();
            m_lazyBehaviourList_3.Clear();
            CurrentStep = 0;

            IsKillEnemyInTurn = false;
        }

        public void ExecuteLazyBehaviours(int step)
        {
            // Any step other than CurrentStep is ignored; for example, after steps 0 and 1 have
            // run, a call with 3 returns without doing anything until 2 has run.
            if (CurrentStep != step)
            {
                return;
            }

            ++CurrentStep;

            // The list is copied first, so entries added to this bucket during the pass are not
            // run by it, and this step cannot run again before Reset.
            LazyBehaviourBase[] lazyBehaviours = GetLazyBehaviourList(step).ToArray();
            foreach (LazyBehaviourBase lazyBehaviour in lazyBehaviours)
            {
                switch (lazyBehaviour.BehaviourType)
                {
                    case LazyBehaviourType.UseDefaultSkill:
                        ExecuteDefaultSkill(lazyBehaviour, step, false);
                        break;
                    case LazyBehaviourType.CounterAttack:
                        ExecuteDefaultSkill(lazyBehaviour, step, true);
                        break;
                    case LazyBehaviourType.UseSkill:
                        // UseSkill always creates its entries as LazyBehaviourUseSkill, so this
                        // cast holds for them.
                        ExecuteUseSkill(lazyBehaviour as LazyBehaviourUseSkill, step);
                        break;        
                    case LazyBehaviourType.CheckKillEnemyForResetCoolTime:
                        ExecuteKillEnemyForResetCoolTime(lazyBehaviour, step);
                        break;
                }
            }
        }
        
        void ExecuteDefaultSkill(LazyBehaviourBase lazyBehaviour, int step, bool isCounter)
        {
            DAGameObject actor = lazyBehaviour.Actor;
            DAGameObject target = lazyBehaviour.Target;
            
            GocSkill skill = actor.GetComponent<GocSkill>();

            //-- 경직상태라면 기본공격을 하지 않는다.
            if (actor.GetComponent<GocAttribute>().IsCanAction() == false)
            {
                return;
            }

            //-- 공격자가 살아 있다면
            if (actor.GetComponent<GocAttribute>().IsAlive)
            {
                // The counter event is raised only when the attack is actually made, after both
                // the action check and the alive check; the target's state is not checked on this
                // path.
                if (isCounter)
                {
                    BattleProcessor.GetReceiver().OnEvent(actor.GetHandle(), BattleProcessorEvent.CounterAttack);
                }

                skill.UseDefaultSkill(target, step);
            }
        }

        void ExecuteUseSkill(LazyBehaviourUseSkill lazyBehaviour, int step)
        {
            DAGameObject actor = lazyBehaviour.Actor;
            DAGameObject target = lazyBehaviour.Target;
            int index = lazyBehaviour.SkillIndex;
            
            GocSkill skill = actor.GetComponent<GocSkill>();

            //-- 경직상태면 스킬을 사용하지 않는다.
            if (actor.GetComponent<GocAttribute>().IsCanAction() == false)
            {
                return;
            }

            //-- 맨 뒤의 스킬이 우연히 발동했다.
            if (index == -1)
            {
                // The hidden skill at index -1 skips the alive checks that indexed skills must
                // pass.
                skill.UseHiddenSkill(target, step);
            }
            else
            {
                SkillID skillID = skill.GetSkillID(index);

                //-- 공격하고자 하는 타겟이 살아 있다면
                if (actor.GetComponent<GocAttribute>().IsAlive && target.GetComponent<GocAttribute>().IsAlive)
                {
                    skill.UseSkill(target, skillID, step);
                }
            }
        }

        void ExecuteKillEnemyForResetCoolTime(LazyBehaviourBase lazyBehaviour, int step)
        {
            // The flag covers the whole turn, so any kill recorded before step 3 resets the
            // cooldown of every actor queued in that step.
            if (IsKillEnemyInTurn)
            {
                lazyBehaviour.Actor.GetComponent<GocSkill>().ResetCoolTime();
                BattleProcessor.GetReceiver().OnEvent(lazyBehaviour.Actor.GetHandle(), BattleProcessorEvent.ResetCoolTime);
            }
        }

        List<LazyBehaviourBase> GetLazyBehaviourList(int index)
        {
            switch (index)
            {
                case 0: return m_lazyBehaviourList_0;
                case 1: return m_lazyBehaviourList_1;
                case 2: return m_lazyBehaviourList_2;
                case 3: return m_lazyBehaviourList_3;   
            }

            // Any index outside 0 to 3 falls back to bucket 0.
            return m_lazyBehaviourList_0;
        }
    }

    public class LazyBehaviourBase
    {
        public LazyBehaviourType BehaviourType;
        public DAGameObject Actor;
        public DAGameObject Target;
    }

    public class LazyBehaviourUseSkill : LazyBehaviourBase
    {
        /// <summary>
        /// A value of -1 selects the hidden skill instead of an indexed one.
        /// </summary>
        public int SkillIndex;
    }
}
