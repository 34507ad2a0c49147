/*
 * Holds the summoned character model under this GameObject and spins it around Y on drag.
 * LoadModel starts an async load and hides the viewer. The load callback swaps in the new object,
 * destroying any previous one, and then calls the stored completion action. ClearModelView
 * destroys the model and restores the rotation recorded in Start.
 */
using System;
using UnityEngine;

namespace ProjectRpg
{
	public class VillageGachaCharModelViewer : MonoBehaviour
	{
		private BattleObjectComponent m_battleObject;
		private Vector2 m_preDragDelta;

		private Quaternion m_defaultRot;

		public Action OnActionCompletedLoadModel;

		public void LoadModel( CharacterData characterData, Action onCompleted = null )
		{
			// The action is replaced on each load. ClearModelView nulls it, so a load that
			// completes after a clear stores the model but calls nothing.
			OnActionCompletedLoadModel = onCompleted;
			ModelFactory.LoadBattleObjectForVillageModelAsync( characterData, this.gameObject.transform, OnCompleteModelLoad );
			SetActiveModelView( false );

			m_preDragDelta = Vector2.zero;
		}

		public void SetActiveModelView( bool bActive )
		{
			this.gameObject.SetActive( bActive );
		}

		public void OnGachaRectDragEvent( Vector2 delta )
		{
			// A 10-pixel horizontal drag gives a -1 degree yaw.
			transform.Rotate( 0f, -delta.x * 0.1f, 0f );
		}

		public void ClearModelView()
		{
			OnActionCompletedLoadModel = null;

			if( m_battleObject != null ) {
				ModelFactory.DestroyBattleObject( m_battleObject, false );
				m_battleObject = null;
			}

			this.gameObject.transform.rotation = m_defaultRot;
		}

		private void OnCompleteModelLoad( BattleObjectComponent battleObject )
		{
			// On failure the error is logged and any earlier model is kept.
			if( battleObject == null ) {
				DalnoTix.LogError( "failed model load", true );
				return;
			}

			if( m_battleObject != null ) {
				ModelFactory.DestroyBattleObject( m_battleObject, true );
				m_battleObject = null;
			}

			m_battleObject = battleObject;

			if( OnActionCompletedLoadModel != null ) {
				OnActionCompletedLoadModel();
			}
		}

		private void Start()
		{
			m_defaultRot = this.gameObject.transform.rotation;
		}
	}
}
