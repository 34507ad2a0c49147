namespace ProjectRpg
{
	using System.Collections.Generic;

	/// <summary>
	/// What the stages of one world's difficulty level drop: the reward table shown in the drop
	/// list and the equipment set of the equipment they drop.
	/// </summary>
	public class ScenarioWorldDropInfo
	{
		public ScenarioWorldDropInfo(WorldID worldID, int dungeonLevel)
		{
			WorldID = worldID;
			DungeonLevel = dungeonLevel;
			DungeonRewardDataID = DungeonRewardDataID.None;
			SetItemID = SetItemID.None;

			List<DungeonData> dungeonDataList = Singleton<GameData>.Instance.GetDungeonDataList(worldID);
			if (dungeonDataList == null)
			{
				return;
			}

			// The first stage of the level names the reward table; the set is the first one that
			// any stage of the level drops.
			foreach (DungeonData dungeonData in dungeonDataList)
			{
				if (dungeonData.Level != dungeonLevel)
				{
					continue;
				}

				if (DungeonRewardDataID == DungeonRewardDataID.None)
				{
					DungeonRewardDataID = dungeonData.RewardDataId1;
				}

				if (SetItemID == SetItemID.None)
				{
					SetItemID = FindSetItemID(dungeonData);
				}
			}
		}

		public WorldID WorldID { get; private set; }
		public int DungeonLevel { get; private set; }
		public DungeonRewardDataID DungeonRewardDataID { get; private set; }
		public SetItemID SetItemID { get; private set; }

		private static SetItemID FindSetItemID(DungeonData dungeonData)
		{
			DungeonRewardDataID[] rewardDataIDs =
			{
				dungeonData.RewardDataId1, dungeonData.RewardDataId2, dungeonData.RewardDataId3,
				dungeonData.RewardDataId4, dungeonData.RewardDataId5,
			};

			foreach (DungeonRewardDataID rewardDataID in rewardDataIDs)
			{
				DungeonRewardData rewardData = Singleton<GameData>.Instance.GetDungeonRewardData(rewardDataID);
				if (rewardData == null)
				{
					continue;
				}

				if (rewardData.Equipments != null)
				{
					foreach (DungeonRewardEquipment equipment in rewardData.Equipments)
					{
						SetItemID setItemID = GetSetItemID(equipment.ID);
						if (setItemID != SetItemID.None)
						{
							return setItemID;
						}
					}
				}

				if (rewardData.GenerateEquipments != null)
				{
					foreach (DungeonRewardGenerateEquipment generateEquipment in rewardData.GenerateEquipments)
					{
						GenerateEquipmentData generateData = Singleton<GameData>.Instance.GetGenerateEquipmentData(generateEquipment.ID);
						if (generateData == null)
						{
							continue;
						}

						SetItemID setItemID = GetSetItemID(generateData.EquipmentId01);
						if (setItemID != SetItemID.None)
						{
							return setItemID;
						}
					}
				}
			}

			return SetItemID.None;
		}

		private static SetItemID GetSetItemID(EquipmentID equipmentID)
		{
			EquipmentData equipmentData = Singleton<GameData>.Instance.GetEquipmentData(equipmentID);
			return equipmentData == null ? SetItemID.None : equipmentData.SetItemID;
		}
	}
}
