/*
 * Manages highlight boxes spawned from one prefab for this group. Each Add method activates the
 * group, loads a box through UIManager and configures it against a rect, a scenario control, a
 * village object or a battle object. A box is kept in the list only if loading succeeded.
 * ClearBoxList destroys every kept box and hides the group, and it runs on Initialize and when the
 * UI is about to close.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class ScenarioLineBoxGroupUI : ManagedUI
    {
        [SerializeField] 
        private GameObject m_lineBoxUiPrefab;

        /// <summary>
        /// Holds only boxes that loaded and were configured; ClearBoxList is the only place entries
        /// are removed.
        /// </summary>
        private readonly List<ScenarioLineBoxUI> m_lineBoxUiList =
            new List<ScenarioLineBoxUI>();

        public override void Initialize()
        {
            base.Initialize();
            ClearBoxList();
        }

        public void ClearBoxList()
        {
            foreach (ScenarioLineBoxUI ui in m_lineBoxUiList)
            {
                ui.DestroyUI();
            }
            m_lineBoxUiList.Clear();

            // Hiding after clearing keeps the group inactive until the next Add call.
            SetActive(false);
        }

        public void AddBox(Rect rect, ScenarioLineBoxUI.LineType type = ScenarioLineBoxUI.LineType.Rect)
        {
            // The group is activated before loading, so it stays active even when the load returns
            // null and no box is added.
            if (!IsActive())
            {
                SetActive(true);
            }
            ScenarioLineBoxUI lineBoxUi =
            UIManager.Instance.LoadUI<ScenarioLineBoxUI>(
                m_lineBoxUiPrefab, gameObject);
            if (lineBoxUi == null)
            {
                return;
            }
            lineBoxUi.SetBox(rect, type);
            m_lineBoxUiList.Add(lineBoxUi);
        }

        public void AddUiBox(ScenarioControlUI targetControlUI, ScenarioLineBoxUI.LineType type = ScenarioLineBoxUI.LineType.Rect)
        {
            if (!IsActive())
            {
                SetActive(true);
            }
            ScenarioLineBoxUI lineBoxUi =
            UIManager.Instance.LoadUI<ScenarioLineBoxUI>(
                m_lineBoxUiPrefab, gameObject);
            if (lineBoxUi == null)
            {
                return;
            }
            lineBoxUi.SetUiBox(targetControlUI, type);
            m_lineBoxUiList.Add(lineBoxUi);
        }

        public void AddVillageObjectBox(VillageObjectComponent targetVillageObject, ScenarioLineBoxUI.LineType type = ScenarioLineBoxUI.LineType.Rect)
        {
            if (!IsActive())
            {
                SetActive(true);
            }
            ScenarioLineBoxUI lineBoxUi =
            UIManager.Instance.LoadUI<ScenarioLineBoxUI>(
                m_lineBoxUiPrefab, gameObject);
            if (lineBoxUi == null)
            {
                return;
            }
            lineBoxUi.SetVillageObjectBox(targetVillageObject, type);
            m_lineBoxUiList.Add(lineBoxUi);
        }

        public void AddBattleObjectBox(BattleObjectComponent targetBattleObject, ScenarioLineBoxUI.LineType type = ScenarioLineBoxUI.LineType.Rect)
        {
            if (!IsActive())
            {
                SetActive(true);
            }
            ScenarioLineBoxUI lineBoxUi =
            UIManager.Instance.LoadUI<ScenarioLineBoxUI>(
                m_lineBoxUiPrefab, gameObject);
            if (lineBoxUi == null)
            {
                return;
            }
            lineBoxUi.SetBattleObjectBox(targetBattleObject, type);
            m_lineBoxUiList.Add(lineBoxUi);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Destroying the boxes here keeps spawned boxes from outliving the group when it
            // closes.
            ClearBoxList();
        }
    }
}
