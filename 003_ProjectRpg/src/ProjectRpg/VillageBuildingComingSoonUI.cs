/*
 * Marks a building as not yet available. SetupUI registers a tap handler on the building, keyed by
 * this UI's type, and pins the UI 1.5 units above the building's signboard. A tap opens a system
 * dialog showing the preparing-update string. OnWillBeClosed removes that handler and drops the
 * reference, so a closed UI no longer answers taps.
 */
namespace ProjectRpg
{
    using UnityEngine;

    public class VillageBuildingComingSoonUI : ManagedUI
    {
        private VillageObjectComponent m_targetVillageObject;

        public override void Initialize()
        {
            base.Initialize();
            m_targetVillageObject = null;
        }

        public void SetupUI(VillageObjectComponent targetVillageObject)
        {
            m_targetVillageObject = targetVillageObject;
            // Keying the handler by GetType() lets ClearTabBuildingAction remove exactly this
            // registration later.
            m_targetVillageObject.AddTabBuildingAction(GetType(), OnTappedBuilding);

            if (GetComponent<FollowTransformUI>() != null)
            {
                GetComponent<FollowTransformUI>().SetFollowTarget(m_targetVillageObject.gameObject, m_targetVillageObject.SignboardHeight + 1.5f);
            }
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
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupPreparingUpdate));
        }
    }
}
