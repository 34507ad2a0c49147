/*
 * Groups the awaken material slots placed in the inspector, refreshes them together, and forwards
 * any slot's click as its own OnActionClickAwakenMaterial event.
 */
using System;

namespace ProjectRpg
{
	public class RefineryAwakenListUI : BaseUI
	{
		[UnityEngine.SerializeField]
		private ElementalType m_elementalType = ElementalType.None;

		[UnityEngine.SerializeField]
		private RefineryAwakenListSlotUI[] m_awakenListSlotUis = null;

		public event Action<AwakenMaterialID> OnActionClickAwakenMaterial;

		public void Refresh()
		{
			foreach (RefineryAwakenListSlotUI slot in m_awakenListSlotUis)
			{
				slot.Refresh();
			}
		}
			
		/// <summary>
		/// Slot clicks are forwarded only between OnChainActions and OnUnchainActions, which attach
		/// and detach the same handler on every slot.
		/// </summary>
		protected override void OnChainActions()
		{
			base.OnChainActions();

			foreach (RefineryAwakenListSlotUI slot in m_awakenListSlotUis)
			{
				slot.OnActionClickAwakenMaterial += SelectAwakenMaterial;
			}
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			foreach (RefineryAwakenListSlotUI slot in m_awakenListSlotUis)
			{
				slot.OnActionClickAwakenMaterial -= SelectAwakenMaterial;
			}
		}

		private void SelectAwakenMaterial(AwakenMaterialID id)
		{
			if (OnActionClickAwakenMaterial != null)
				OnActionClickAwakenMaterial(id);
		}
	}
}
