/*
 * Holds the conditions still waiting to be met and polls them. SetupConditionList initializes each
 * condition with the controller given to Initialize and adds it to the pending list, so Initialize
 * must be called first. UpdateCheckCondition checks every pending condition, then runs Execute and
 * Reset on each one that passed and drops it. IsAllConfirm is true once the pending list is empty,
 * which includes the time before any condition has been added.
 */
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>[Project.RPG] 시나리오 진행을 위한 데이터를 관리 하는 객체.</summary>
    public class ScenarioConditionChecker
    {
        /// <summary>체크중인 컨디션이 있는지 여부</summary>
        public bool ExistCondition { get { return (m_standbyConditionList.Count > 0); } }

        public void Initialize(ScenarioActController controller)
        {
            m_controller = controller;
        }

        public void ClearConditions()
        {
            m_standbyConditionList.Clear();
            m_tempConfirmList.Clear();
        }

        public void SetupConditionList(List<ScenarioCondition> conditionList)
        {
            foreach (var item in conditionList)
            {
                item.Initialize(m_controller);
                m_standbyConditionList.Add(item);
            }
        }

        public bool IsAllConfirm()
        {
            return m_standbyConditionList.Count == 0;
        }

        public void UpdateCheckCondition()
        {
            // Passing conditions are collected first and removed afterwards, because removing from
            // m_standbyConditionList while this foreach runs would throw
            // InvalidOperationException.
            foreach (var item in m_standbyConditionList)
            {
                if (item.CheckCondition())
                {
                    m_tempConfirmList.Add(item);
                }
            }

            if (m_tempConfirmList.Count > 0)
            {
                foreach (var item in m_tempConfirmList)
                {
                    ConfirmCondition(item);
                }

                m_tempConfirmList.Clear();
            }
        }

        private void ConfirmCondition(ScenarioCondition condition)
        {
            condition.Execute();
            condition.Reset();
            m_standbyConditionList.Remove(condition);
        }

        private ScenarioActController m_controller;
        private readonly List<ScenarioCondition> m_standbyConditionList = new List<ScenarioCondition>();
        private readonly List<ScenarioCondition> m_tempConfirmList = new List<ScenarioCondition>();
    }
}
