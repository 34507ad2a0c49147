/*
 * Shows a mark MarkHeight (4) units above a building's signboard and removes it on the first tap.
 * The tap handler, registered under this UI's type, clears its own registration and then destroys
 * the UI. This class has no OnWillBeClosed override, so the tap is the only place the handler is
 * cleared.
 */
namespace ProjectRpg
{
    public class VillageBuildingOpenMarkUI : ManagedUI
    {
        private const float MarkHeight = 4.0f;

        private VillageObjectComponent m_targetVillageObject;

        public override void Initialize()
        {
            base.Initialize();
            m_targetVillageObject = null;
        }

        public void SetupUI(VillageObjectComponent villageObjectComponent)
        {
            m_targetVillageObject = villageObjectComponent;
            m_targetVillageObject.AddTabBuildingAction(GetType(), OnTappedBuilding);

            if (GetComponent<FollowTransformUI>() != null)
            {
                GetComponent<FollowTransformUI>().SetFollowTarget(villageObjectComponent.gameObject, villageObjectComponent.SignboardHeight + MarkHeight);
            }
        }

        private void OnTappedBuilding(BuildingID buildingID)
        {
            // The registration is cleared before DestroyUI, so the building drops the handler in
            // the same tap.
            m_targetVillageObject.ClearTabBuildingAction(GetType());
            DestroyUI();
        }
    }
}
