/*
 * Collects every VillageObjectComponent under the village root during Initialize. It indexes them
 * by BuildingID in a dictionary and also keeps them in a list in discovery order. Each registered
 * building gets a tap callback keyed by this manager's type that re-raises OnActionTapBuilding.
 * Subscribers therefore hear any building's Select through one event.
 */
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

namespace ProjectRpg
{
	public class VillageObjectManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject		m_villageRootObject;

		private VillageScene m_villageScene;

		private readonly Dictionary<BuildingID, VillageObjectComponent> m_villageObjectDictionary = new Dictionary<BuildingID, VillageObjectComponent>();
		private readonly List<VillageObjectComponent> m_villageObjectList = new List<VillageObjectComponent>();

		public event Action<BuildingID> OnActionTapBuilding;

		public void Initialize( VillageScene villageScene )
		{
			m_villageScene = villageScene;

			// With no argument, GetComponentsInChildren skips inactive objects, so disabled
			// buildings are not registered.
			VillageObjectComponent[] villageObjectComponents = m_villageRootObject.GetComponentsInChildren<VillageObjectComponent>();
			foreach( var villageObjectComponent in villageObjectComponents ) {
				AddVillageObject( villageObjectComponent );
			}
		}

		public VillageObjectComponent GetVillageObject( BuildingID buildingID )
		{
			VillageObjectComponent outVillageObject;
			if( m_villageObjectDictionary.TryGetValue( buildingID, out outVillageObject ) ) {
				return outVillageObject;
			}
			return null;
		}

		public List<VillageObjectComponent> GetVillageObjectList()
		{
			// Returns the manager's own list, not a copy.
			return m_villageObjectList;
		}

		private void OnEventTapBuilding( BuildingID buildingID )
		{
			if( OnActionTapBuilding != null ) {
				OnActionTapBuilding( buildingID );
			}
		}

		private void AddVillageObject( VillageObjectComponent villageObjectComponent )
		{
			// The first component found for an ID wins. A duplicate gets no tap callback and is
			// left out of the list.
			if( m_villageObjectDictionary.ContainsKey( villageObjectComponent.BuildingID ) ) {
				DalnoTix.LogError( "duplicated building object : " + villageObjectComponent.BuildingID, true );
				return;
			}

			// Keying by this class's type means a second registration from a manager of the same
			// type replaces the callback instead of adding another.
			villageObjectComponent.AddTabBuildingAction( GetType(), OnEventTapBuilding );
			m_villageObjectDictionary.Add( villageObjectComponent.BuildingID, villageObjectComponent );
			m_villageObjectList.Add( villageObjectComponent );
		}
	}
}
