/*
 * Builds, for one world and difficulty level, the reward table and equipment set shown as that
 * world's drops. The constructor walks the world's dungeons at the given level, takes the reward
 * table from the first of them and asks FindSetItemID for a set until one is found. FindSetItemID
 * searches a dungeon's five reward tables in order, checking fixed equipment before generated
 * equipment, and GetSetItemID maps each piece of equipment to its set. Anything not found stays
 * None.
 */
using System.Collections.Generic;

namespace ProjectRpg
{
    /// <summary>
    /// What one world drops at one difficulty level: the reward table whose heroes the drop info
    /// popup lists, and the equipment set its dungeons hand out.
    /// </summary>
    public class ScenarioWorldDropInfo
    {
        /// <summary>
        /// Both results start as None and stay None when the world has no dungeon list or no
        /// dungeon at this level.
        /// </summary>
        public ScenarioWorldDropInfo(WorldID worldID, int dungeonLevel)
        {
            WorldID = worldID;
            DungeonLevel = dungeonLevel;
            DungeonRewardDataID = DungeonRewardDataID.None;
            SetItemID = SetItemID.None;

            List<DungeonData> dungeonDataList = Singleton<GameData>.Instance.GetDungeonDataList(worldID);
            if (dungeonDataList == null)
                return;

            foreach (DungeonData dungeonData in dungeonDataList)
            {
                if (dungeonData.Level != dungeonLevel)
                    continue;

                // 첫 던전의 보상 테이블이 월드의 드랍 영웅 목록
                if (DungeonRewardDataID == DungeonRewardDataID.None)
                    DungeonRewardDataID = dungeonData.RewardDataId1;

                // Later dungeons at the same level are searched only while no set has been found,
                // so the first dungeon with set equipment decides.
                if (SetItemID == SetItemID.None)
                    SetItemID = FindSetItemID(dungeonData);
            }
        }

        public WorldID WorldID { get; private set; }
        public int DungeonLevel { get; private set; }
        public DungeonRewardDataID DungeonRewardDataID { get; private set; }
        public SetItemID SetItemID { get; private set; }

        /// <summary>
        /// Returns the set of the first equipment found that belongs to one; for example, if table
        /// 1 has no set equipment but the first generated equipment of table 2 does, that set is
        /// returned.
        /// </summary>
        private static SetItemID FindSetItemID(DungeonData dungeonData)
        {
            // Tables are searched in this order, from 1 to 5; tables with no reward data are
            // skipped.
            DungeonRewardDataID[] rewardIDs =
            {
                dungeonData.RewardDataId1, dungeonData.RewardDataId2, dungeonData.RewardDataId3,
                dungeonData.RewardDataId4, dungeonData.RewardDataId5
            };

            foreach (DungeonRewardDataID rewardID in rewardIDs)
            {
                DungeonRewardData rewardData = Singleton<GameData>.Instance.GetDungeonRewardData(rewardID);
                if (rewardData == null)
                    continue;

                // Fixed equipment of a table is checked before its generated equipment.
                if (rewardData.Equipments != null)
                {
                    foreach (DungeonRewardEquipment equipment in rewardData.Equipments)
                    {
                        SetItemID setItemID = GetSetItemID(equipment.ID);
                        if (setItemID != SetItemID.None)
                            return setItemID;
                    }
                }

                if (rewardData.GenerateEquipments != null)
                {
                    foreach (DungeonRewardGenerateEquipment generate in rewardData.GenerateEquipments)
                    {
                        GenerateEquipmentData generateData = Singleton<GameData>.Instance.GetGenerateEquipmentData(generate.ID);
                        if (generateData == null)
                            continue;

                        // Each generated equipment entry lists six candidates, checked from 01 to
                        // 06.
                        EquipmentID[] equipmentIDs =
                        {
                            generateData.EquipmentId01, generateData.EquipmentId02, generateData.EquipmentId03,
                            generateData.EquipmentId04, generateData.EquipmentId05, generateData.EquipmentId06
                        };
                        foreach (EquipmentID equipmentID in equipmentIDs)
                        {
                            SetItemID setItemID = GetSetItemID(equipmentID);
                            if (setItemID != SetItemID.None)
                                return setItemID;
                        }
                    }
                }
            }

            // No equipment in any of the five tables belongs to a set.
            return SetItemID.None;
        }

        /// <summary>
        /// Equipment with no data counts as belonging to no set.
        /// </summary>
        private static SetItemID GetSetItemID(EquipmentID equipmentID)
        {
            EquipmentData equipmentData = Singleton<GameData>.Instance.GetEquipmentData(equipmentID);
            return equipmentData != null ? equipmentData.SetItemID : SetItemID.None;
        }
    }
}
