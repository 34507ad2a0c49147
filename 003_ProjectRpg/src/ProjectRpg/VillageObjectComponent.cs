/*
 * Marks a village building with its BuildingID, label heights and tap sound. Other objects
 * register callbacks keyed by Type. Select plays the sound and calls each non-null callback with
 * the building's ID. The clip loads in Awake and is retried on play if that load failed.
 */
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

namespace ProjectRpg
{
	public class VillageObjectComponent : MonoBehaviour
	{
		[SerializeField] private BuildingID m_buildingID;
		[SerializeField] private float m_signboardHeight;

		private AudioClip m_audioClip;

		[SerializeField]
		[HideInInspector]
		private string m_soundName;

		[SerializeField]
		private float m_nameHeight = -2.0f;
		public float NameHeight { get { return m_nameHeight; } }

		/// <summary>
		/// One action per key Type. Adding under an existing type replaces the earlier action.
		/// </summary>
		private readonly Dictionary<Type, Action<BuildingID>> m_tabBuildingActions = new Dictionary<Type, Action<BuildingID>>();

		public BuildingID BuildingID
		{
			get { return m_buildingID; }
		}

		public float SignboardHeight
		{
			get { return m_signboardHeight; }
		}

		public void AudioPlay()
		{
			// Loads only when the clip is missing, and returns silently if loading fails.
			if( m_audioClip == null && AudioLoad() == false )
				return;

			SoundManager.PlaySFX( gameObject, m_audioClip );
		}

		private bool AudioLoad()
		{
			// Logs and reports failure when no sound name is set.
			if( string.IsNullOrEmpty( m_soundName ) ) {
				DalnoTix.Log( gameObject.name + " : SFX SoundName 에 Clip을 넣어주세요." );
				return false;
			}

			m_audioClip = SoundUtil.Load( m_soundName );
			if( m_audioClip == null ) {
				return false;
			}

			return true;
		}

		public string SoundName
		{
			get { return m_soundName; }
			set { m_soundName = value; }
		}

		public void AddTabBuildingAction( Type keyType, Action<BuildingID> onAction )
		{
			m_tabBuildingActions[keyType] = onAction;
		}

		public void ClearTabBuildingAction( Type keyType )
		{
			m_tabBuildingActions.Remove( keyType );
		}

		public void Select()
		{
			AudioPlay();
			// Keys are copied before calling, so a callback that adds an action does not break the
			// enumeration.
			List<Type> keys = new List<Type>( m_tabBuildingActions.Keys );
			foreach( var key in keys ) {
				if( m_tabBuildingActions[key] != null ) {
					m_tabBuildingActions[key]( m_buildingID );
				}
			}
		}

		private void Awake()
		{
			AudioLoad();
		}

		private void OnEnable()
		{

		}

		private void OnDisable()
		{

		}
	}
}
