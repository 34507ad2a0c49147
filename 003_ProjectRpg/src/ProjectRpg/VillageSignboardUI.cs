/*
 * Shows a building's localized name on a village signboard that tracks the building; SetupUI looks
 * up the name by building ID and attaches the signboard to FollowTransformUI when one is present.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Protocol;
using StoveSDK;

namespace ProjectRpg
{
	public class VillageSignboardUI : ManagedUI
	{
		[SerializeField] Text m_text = null;

		public VillageSignboardUI() {}

		public void SetupUI(VillageObjectComponent villageObject)
		{
			string buildingName = string.Empty;
			BuildingData buildingData = Singleton<GameData>.Instance.GetBuildingData(villageObject.BuildingID);
			if (buildingData != null) {
				buildingName = Singleton<GameData>.Instance.GetString(buildingData.Name);
			}

			// Smithy and dock signboards stay blank even when a name was found, and a missing
			// BuildingData leaves the text empty too.
			m_text.text = (villageObject.BuildingID == BuildingID.VillageSmithy || villageObject.BuildingID == BuildingID.VillageDock) ? string.Empty : buildingName;

			if (GetComponent<FollowTransformUI>() != null) {
				GetComponent<FollowTransformUI>().SetFollowTarget(villageObject.gameObject, villageObject.NameHeight);
			}
		}
	}
}
