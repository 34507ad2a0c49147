/*
 * Places one alert mark above a village building. The arena building gets the arena alarm at its
 * signboard height, and any other building gets the normal notice 1.5 units higher. Both marks are
 * hidden first, so only one is ever visible. Without a FollowTransformUI on this object, both
 * marks stay hidden and nothing is positioned.
 */
namespace ProjectRpg
{
    using UnityEngine;

    public class VillageBuildingAlarmMarkUI : ManagedUI
    {
        [SerializeField]
        private GameObject m_normalNotice;

        [SerializeField]
        private GameObject m_arenaAlarm;

        public void SetupUI(VillageObjectComponent targetVillageObject)
        {
            m_arenaAlarm.SetActive(false);
            m_normalNotice.SetActive(false);

            if (GetComponent<FollowTransformUI>() != null)
            {
                switch (targetVillageObject.BuildingID)
                {
                    case BuildingID.VillageArena:
                        {
                            m_arenaAlarm.SetActive(true);
                            // The arena alarm uses the signboard height with no extra offset.
                            GetComponent<FollowTransformUI>().SetFollowTarget(targetVillageObject.gameObject, targetVillageObject.SignboardHeight);
                        }
                        break;

                    default:
                        {
                            m_normalNotice.SetActive(true);
                            GetComponent<FollowTransformUI>().SetFollowTarget(targetVillageObject.gameObject, targetVillageObject.SignboardHeight + 1.5f);
                        }
                        break;
                }
            }
        }
    }
}
