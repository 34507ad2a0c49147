/*
 * Lists the techniques that belong to the town hall as slots keyed by TechniqueID, building them
 * once on first load. Each refresh reads the current town hall level and technique level from
 * VillageInfoManager and pushes them to a slot. Changes to honor points or to any technique make
 * every slot recheck whether its cost is affordable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class TownHallSkillListUI : ScrollListBoxUI<TechniqueID, TechItemSlotUI>
	{
		public override void Initialize ()
		{
			base.Initialize ();

			if (m_isFirstLoad) {

                TechniqueData data;
				foreach (var keyVal in Singleton<GameData>.Instance.TechniqueDataList) {

                    data = keyVal;

					// Only techniques whose UseBuilding is the town hall get a slot.
					if (data.UseBuilding == BuildingID.VillageTownHall) {
						var eachGem = AddListItem(keyVal.ID, m_listRoot);
						eachGem.SetData(keyVal);						
					}
				}

				m_isFirstLoad = false;
			}

            // Runs on every Initialize, so levels are current even when the slots already existed.
            RefreshBuildingInfo ();
		}

        public void RefreshBuildingInfo ()
        {
            foreach (var techId in m_itemDictionary.Keys) {
                RefreshTechnique (techId, Singleton<VillageInfoManager>.Instance.GetTechniqueLv (techId));
            }
        }

        public void OnResRefreshTechnique (TechniqueID id, int lv)
        {
            RefreshTechnique (id, lv);

            // After one technique changes, every slot rechecks its cost, not just the changed one.
            foreach (var listItem in m_itemList) {
                listItem.RefreshCostEnough ();
            }
        }

        public void OnResRefreshHonorPoint ()
        {
            foreach (var listItem in m_itemList) {
                listItem.RefreshCostEnough ();
            }
        }

        void RefreshTechnique (TechniqueID id, int lv)
        {
            // An id with no slot is ignored.
            TechItemSlotUI itemUi = GetListItem (id);
            if (itemUi == null) {
                return;
            }

            // Both levels are read fresh from VillageInfoManager before being passed to the slot.
            var buildingLv = Singleton<VillageInfoManager>.Instance.GetBuildingLv (BuildingID.VillageTownHall);
            var techLv = Singleton<VillageInfoManager>.Instance.GetTechniqueLv (id);
            itemUi.RefreshData (buildingLv, techLv);
        }
	}
}
