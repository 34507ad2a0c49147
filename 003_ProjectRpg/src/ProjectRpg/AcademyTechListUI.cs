/*
 * Scrollable list of academy techniques, plus the current SP and a button to reset SP. On first
 * Initialize it adds one slot, keyed by technique ID, for each TechniqueData whose UseBuilding is
 * VillageAcademy. Every Initialize then refreshes all slots and the SP text. While active, it
 * listens to VillageInfoManager for technique refreshes and SP-reset success, and to PlayerInfo
 * for SP changes. It unsubscribes from each singleton only when that singleton does not report the
 * application quitting.
 */
using UnityEngine.UI;

namespace ProjectRpg
{
	public class AcademyTechListUI : ScrollListBoxUI<TechniqueID, TechItemSlotUI>
	{
		[UnityEngine.SerializeField] Text m_refreshSpCost;
		[UnityEngine.SerializeField] Text m_curSp;

		public override void Initialize()
		{
			base.Initialize();
			
			if(m_isFirstLoad)
			{
				foreach (TechniqueData data in Singleton<GameData>.Instance.TechniqueDataList)
				{
					if(data.UseBuilding != BuildingID.VillageAcademy) continue;
					
					// The slot is registered under data.ID, which later lets GetListItem and
					// m_itemDictionary find it by technique.
					TechItemSlotUI slotUI = AddListItem(data.ID, m_listRoot);
					slotUI.SetData(data);
				}
				m_isFirstLoad = false;
			}
			
			RefreshBuildingInfo();
			// The SP is shown immediately from PlayerInfo; later values arrive through
			// OnActionSetAcademySp, which is wired to SetupSp.
			SetupSp(Singleton<PlayerInfo>.Instance.AcademySp);
		}


        public void OnClickRefreshSp()
		{
			// Only the confirm callback sends the reset request. The list updates when
			// OnResSuccessResInitializeSp fires.
			UIManager.Instance.OpenSystemDialog(
					Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupAcademySPReset),
					() => {Singleton<VillageInfoManager>.Instance.ReqInitializeSp();}
					);
		}
		
		public void RefreshBuildingInfo()
		{
			foreach (TechniqueID techID in m_itemDictionary.Keys)
			{
				RefreshTechnique(techID, Singleton<VillageInfoManager>.Instance.GetTechniqueLv(techID));
			}
		}
		
		
		protected override void OnChainActions()
		{
			base.OnChainActions();
			
			Singleton<VillageInfoManager>.Instance.OnActionRefreshTechnique += OnResRefreshTechnique;
			Singleton<VillageInfoManager>.Instance.OnActionSuccessResInitializeSp += OnResSuccessResInitializeSp;
			Singleton<PlayerInfo>.Instance.OnActionSetAcademySp += SetupSp;
		}
		
		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();

			// Instance is not touched when the singleton reports the application quitting.
			if(Singleton<VillageInfoManager>.IsApplicationIsQuitting == false)
			{
				Singleton<VillageInfoManager>.Instance.OnActionRefreshTechnique -= OnResRefreshTechnique;
				Singleton<VillageInfoManager>.Instance.OnActionSuccessResInitializeSp -= OnResSuccessResInitializeSp;
			}

			if(Singleton<PlayerInfo>.IsApplicationIsQuitting == false)
			{
				Singleton<PlayerInfo>.Instance.OnActionSetAcademySp -= SetupSp;
			}
		}
		
		
		/// <summary>
		/// After one technique changes, every slot rechecks RefreshCostEnough, not only the slot
		/// that changed.
		/// </summary>
		void OnResRefreshTechnique(TechniqueID id, int lv)
		{
			RefreshTechnique(id, lv);
			
			foreach (TechItemSlotUI techItemSlotUI in m_itemList)
			{
				techItemSlotUI.RefreshCostEnough();
			}
		}
		
		void RefreshTechnique(TechniqueID id, int lv)
		{
			TechItemSlotUI techItemSlotUI = GetListItem(id);
			// IDs without a slot are skipped, which covers techniques that belong to other
			// buildings.
			if(techItemSlotUI == null) return;

            int buildingLv = Singleton<VillageInfoManager>.Instance.GetBuildingLv(BuildingID.VillageAcademy);
            int techLv     = Singleton<VillageInfoManager>.Instance.GetTechniqueLv(id);
            // The slot receives the academy level and the technique level, both read from
            // VillageInfoManager at this moment.
            techItemSlotUI.RefreshData(buildingLv, techLv);
		}
		
		void SetupSp(int sp)
		{
			m_curSp.text = sp.ToString();
		}

		/// <summary>
		/// The result dialog opens first, then every slot is refreshed with its current technique
		/// level.
		/// </summary>
		void OnResSuccessResInitializeSp()
		{
			UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupAcademySPResetResult), null);
			foreach (TechniqueID techID in m_itemDictionary.Keys)
			{
				RefreshTechnique(techID, Singleton<VillageInfoManager>.Instance.GetTechniqueLv(techID));
			}
		}
	}
}
