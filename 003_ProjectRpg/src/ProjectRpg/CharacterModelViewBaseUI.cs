/*
 * Shows a 3D character model inside a UI panel that can be turned by dragging. LoadModel clears
 * any previous model, enables the view object and asks ModelFactory for an asynchronous load.
 * OnCompleteModelLoad stores the result, records its rotation and raises
 * OnActionCompletedLoadModel. RefreshShowModel sets the visibility of the model and its drag area
 * from m_isShowModel and the base UI's hide state.
 */
using UnityEngine;

namespace ProjectRpg
{
	public class CharacterModelViewBaseUI : BaseUI
	{
		[SerializeField]
		GameObject m_modelViewObject;
		[SerializeField]
		DragRect m_dragRect;
		/// <summary>
		/// Scale passed to ModelFactory when loading the model.
		/// </summary>
		[SerializeField]
		float m_modelScale = 150.0f;

		BattleObjectComponent m_battleObject;
		/// <summary>
		/// Rotation restored on a model before it is destroyed. It is first taken from this UI's
		/// transform, then from each loaded model's local rotation.
		/// </summary>
		Quaternion m_defaultQuat;

		protected bool	m_isShowModel;

		public System.Action OnActionCompletedLoadModel;

		/// <summary>
		/// True only when the base UI is not hiding models and effects and showing was requested.
		/// </summary>
		public bool IsShowModel { get { return (false == IsHideModelAndSfx) && m_isShowModel; } }

		public override void Initialize()
		{
			base.Initialize();
			
			if(null != m_dragRect)
			{
				m_dragRect.SetActive(false);
			}

			m_defaultQuat = gameObject.transform.rotation;
		}

		public override void OnHideModelAndSfxInUI()
		{
			base.OnHideModelAndSfxInUI();

			RefreshShowModel();
		}

		public override void OnUnHideModelAndSfxInUI()
		{
			base.OnUnHideModelAndSfxInUI();

			RefreshShowModel();
		}

		public virtual void ResetUI()
		{
			m_modelViewObject.SetActive(false);

			SetActiveDragObject(false);
			
			ClearBattleObject();
		}

		public void SetShowModel(bool isShow)
		{
			m_isShowModel = isShow;
			RefreshShowModel();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			
			if(null != m_dragRect)
			{
				m_dragRect.CloseUI();
			}

			ResetUI();

			// Drops any completion callback, so a load that completes later invokes nothing.
			OnActionCompletedLoadModel = null;
		}
		
		protected override void OnChainActions()
		{
			base.OnChainActions();
			if(null != m_dragRect)
			{
				m_dragRect.OnActionDrag += OnDragRect;
			}
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			if(null != m_dragRect)
			{
				m_dragRect.OnActionDrag -= OnDragRect;
			}
		}

		protected void LoadModel(CharacterData characterData)
		{
			// The drag area stays hidden until a model is loaded and RefreshShowModel decides
			// visibility.
			SetActiveDragObject(false);
			
			if(null == characterData)
			{
				return;
			}

			ClearBattleObject();

			m_modelViewObject.SetActive(true);
			ModelFactory.LoadBattleObjectForUIAsync(characterData, m_modelScale, m_modelViewObject.transform, OnCompleteModelLoad);
		}

		protected virtual void OnCompleteModelLoad(BattleObjectComponent battleObject)
		{
			if(null == battleObject)
			{
				DalnoTix.LogError("failed model load");
				return;
			}

			// Clears again in case another model was stored while this load was pending.
			ClearBattleObject();

			m_battleObject = battleObject;
			m_defaultQuat = m_battleObject.transform.localRotation;

			RefreshShowModel();

			if(null != OnActionCompletedLoadModel)
			{
				OnActionCompletedLoadModel();
			}
		}

		void RefreshShowModel()
		{
			SetActiveDragObject(IsShowModel);
			
			if(null != m_battleObject)
			{
				m_battleObject.ShowObjectInUI(IsShowModel);
				if(IsShowModel)
				{
					// 보일 때만 위치 초기화 시켜준다.
					m_battleObject.transform.localPosition = Vector3.zero;
				}
			}
		}

		void OnDragRect(Vector2 delta)
		{
			if(null == m_battleObject)
			{
				return;
			}

			// A horizontal drag turns the model about its Y axis; a drag of 10 to the right
			// rotates it by -10 degrees.
			m_battleObject.transform.Rotate(0, -delta.x, 0);
		}

		void ClearBattleObject()
		{
			if(null == m_battleObject)
			{
				return;
			}

			m_battleObject.transform.localRotation = m_defaultQuat;
			ModelFactory.DestroyBattleObject(m_battleObject);
			m_battleObject = null;
		}

		void SetActiveDragObject(bool bActive)
		{
			if(null == m_dragRect)
			{
				return;
			}

			m_dragRect.SetActive(bActive);
		}
	}
}
