/*
 * Marks a locked building. SetupUI registers a tap handler keyed by this UI's type and pins the UI
 * 1.5 units above the building's signboard. A tap opens the open-condition popup for the tapped
 * building. OnWillBeClosed removes the handler. The unlock text starts hidden, and
 * OnCompletedUnlockDescTween hides it again whenever a tween calls it.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class VillageBuildingLockUI : ManagedUI
    {
        [SerializeField]
        private Text m_unlockDescText;

        private VillageObjectComponent m_targetVillageObject;

        public override void Initialize()
        {
            base.Initialize();
            m_targetVillageObject = null;
            m_unlockDescText.gameObject.SetActive(false);
        }

        public void SetupUI(VillageObjectComponent targetVillageObject)
        {
            m_targetVillageObject = targetVillageObject;
            m_targetVillageObject.AddTabBuildingAction(GetType(), OnTappedBuilding);

            if (GetComponent<FollowTransformUI>() != null)
            {
                GetComponent<FollowTransformUI>().SetFollowTarget(m_targetVillageObject.gameObject, m_targetVillageObject.SignboardHeight + 1.5f);
            }
        }

        public void OnCompletedUnlockDescTween()
        {
            m_unlockDescText.gameObject.SetActive(false);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            if (m_targetVillageObject != null)
            {
                m_targetVillageObject.ClearTabBuildingAction(GetType());
                m_targetVillageObject = null;
            }
        }

        private void OnTappedBuilding(BuildingID buildingID)
        {
            // Any popup already open is destroyed first through its static Instance, so repeated
            // taps leave a single popup showing the latest building.
            if (VillageBuildingOpenConditionNoticeUI.Instance != null)
            {
                VillageBuildingOpenConditionNoticeUI.Instance.DestroyUI();
            }

            // If loading returns null, the setup is skipped and no popup is filled.
            VillageBuildingOpenConditionNoticeUI noticeUI = UIManager.Instance.LoadUI<VillageBuildingOpenConditionNoticeUI>();
            if (noticeUI != null)
            {
                noticeUI.SetupUI(buildingID);
            }
        }
    }
}
