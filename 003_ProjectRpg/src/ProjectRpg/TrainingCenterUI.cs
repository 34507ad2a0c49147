// file: TrainingCenterUI.cs
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TrainingCenterUI : PopupBaseUI
    {
        [SerializeField] private TrainingCenterInfoUI m_centerInfoUI;
        [SerializeField] private TrainingCenterTrainingUI m_centerTrainingUI;
        [SerializeField] private Text m_title;
        [SerializeField] private Toggle m_infoToggle;
        [SerializeField] private Toggle m_trainingToggle;

        /// <summary>
        /// Both child panels are initialized before the tabs are set. Setting isOn raises
        /// onValueChanged only when the value changes, so OnClickInfoToggle is called directly to
        /// make sure the info tab shows. The training panel's OpenUI waits until its tab is first
        /// chosen.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_centerInfoUI.Initialize();
            m_centerTrainingUI.Initialize();

            m_infoToggle.isOn = true;
            OnClickInfoToggle(true);
        }

        protected override void OnEventBackButton()
        {
            // The back button destroys the whole popup instead of switching tabs.
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Closing the popup also closes both child panels, which clear their own slots and
            // lists.
            m_centerInfoUI.CloseUI();
            m_centerTrainingUI.CloseUI();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();
            // The manager's training events go straight to the training panel for as long as this
            // popup's actions are chained. Unchaining removes the same three handlers.
            TrainingCenterManager.Instance.OnActionRefreshTrainingSlotInfo += m_centerTrainingUI.OnRefreshTrainingSlotInfos;
            TrainingCenterManager.Instance.OnActionRecvTrainingExp += m_centerTrainingUI.OnRecvTrainingExp;
            TrainingCenterManager.Instance.OnActionUpdateTrainingChar += m_centerTrainingUI.OnUpdateTrainingChar;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            if (!TrainingCenterManager.IsApplicationIsQuitting)
            {
                TrainingCenterManager.Instance.OnActionRefreshTrainingSlotInfo -= m_centerTrainingUI.OnRefreshTrainingSlotInfos;
                TrainingCenterManager.Instance.OnActionRecvTrainingExp -= m_centerTrainingUI.OnRecvTrainingExp;
                TrainingCenterManager.Instance.OnActionUpdateTrainingChar -= m_centerTrainingUI.OnUpdateTrainingChar;
            }
        }

        /// <summary>
        /// Only the toggle being turned on acts, and the call for the one turned off is ignored.
        /// Each tab switch is therefore handled once.
        /// </summary>
        public void OnClickInfoToggle(bool isOn)
        {
            if(isOn == true)
            {
                m_centerInfoUI.SetActive(isOn);
                m_centerTrainingUI.SetActive(!isOn);
            }
        }

        public void OnClickTrainingToggle(bool isOn)
        {
            if(isOn == true)
            {
                m_centerInfoUI.SetActive(!isOn);
                m_centerTrainingUI.SetActive(isOn);
                // Called after SetActive. On the first switch it fills the slots and the list;
                // after that, the m_isOpenUI guard makes it do nothing, and the refresh inside
                // SetActive takes over.
                m_centerTrainingUI.OpenUI();
            }
        }
    }
}
