/*
 * Keeps the settings for repeating a dungeon battle automatically: whether it is on, equipment
 * auto-sell and its mode, and stopping when a deck character reaches max level. CanActive decides
 * whether a dungeon allows it. SetupInfo snapshots which deck characters are already at max level,
 * and CheckNewMaxLevelCharacter later compares the deck against that snapshot. GetNeedGold prices
 * a run from the dungeon's action-point cost.
 */
namespace ProjectRpg
{
    using System;
    using System.Collections.Generic;
    using GameLogic;

    public class BattleAutoRestart
    {
        /// <summary>
        /// UIDs of deck characters already at max level when SetupInfo ran; rebuilt on every
        /// SetupInfo call.
        /// </summary>
        private readonly List<long> m_alreadyMaxLevelChrUidList = new List<long>();

        public BattleAutoRestart()
        {
        }

        /// <summary>
        /// isActiveWorld tells whether the world type allows auto restart, but the return value
        /// does not depend on it: a world not managed by the scenario manager returns true even
        /// when isActiveWorld is false. Missing dungeon or world data returns false.
        /// </summary>
        public bool CanActive(DungeonID dungeonID, out bool isActiveWorld)
        {
            isActiveWorld = false;
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            if (dungeonData == null)
            {
                return false;
            }
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
            if (worldData == null)
            {
                return false;
            }
            isActiveWorld = this.CanActiveWorld(worldData.WorldType);
            // In scenario-managed worlds, bonus dungeons are always allowed; other dungeons must
            // be cleared, and missing state info counts as not cleared.
            if (Singleton<WorldInfoManager>.Instance.ScenarioWorld.IsManaged(worldData.WorldType))
            {
                if (ScenarioWorldManager.IsBonusDungeonID(dungeonID))
                {
                    return true;
                }
                DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.GetDungeonStateInfo(dungeonID);
                if (dungeonStateInfo == null)
                {
                    return false;
                }
                return dungeonStateInfo.IsClear;
            }
            return true;
        }

        public bool CanActiveWorld(WorldType worldType)
        {
            switch (worldType)
            {
                case WorldType.Scenario:
                case WorldType.DayOfWeek:
                case WorldType.Secret:
                case WorldType.Event:
                case WorldType.Devil:
                case WorldType.HellGate:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The sell mode returns to Under4Rank rather than All; the max-level UID list is not
        /// cleared here.
        /// </summary>
        public void Reset()
        {
            this.IsActive = false;
            this.IsEquipmentAutoSell = false;
            this.IsStopWhenMaxLevel = false;
            this.AutoSellMode = AutoSellEnum.Under4Rank;
        }

        public void SetActive(bool isActive)
        {
            this.IsActive = isActive;
        }

        public void SetupInfo(bool isEquipmentAutoSell, bool isStopWhenMaxLevel, AutoSellEnum autoSellEnum)
        {
            this.IsEquipmentAutoSell = isEquipmentAutoSell;
            this.IsStopWhenMaxLevel = isStopWhenMaxLevel;
            this.AutoSellMode = autoSellEnum;
            this.m_alreadyMaxLevelChrUidList.Clear();
            // The snapshot is taken only when stop-at-max-level is on, using the deck type of the
            // current BattleInfo.
            if (this.IsStopWhenMaxLevel)
            {
                List<GameCharacterInfo> infosInDeck = Singleton<GameCharacterManager>.Instance.GetCharacterInfosInDeck(Singleton<BattleInfo>.Instance.DeckType);
                foreach (GameCharacterInfo info in infosInDeck)
                {
                    if (info.IsMaxLevel)
                    {
                        this.m_alreadyMaxLevelChrUidList.Add(info.UID);
                    }
                }
            }
        }

        /// <summary>
        /// True only for a deck character at max level that was not in the snapshot, so characters
        /// already maxed at setup never trigger it; it reads the current BattleInfo deck type,
        /// which should match the one used at SetupInfo.
        /// </summary>
        public bool CheckNewMaxLevelCharacter()
        {
            if (!this.IsStopWhenMaxLevel)
            {
                return false;
            }
            List<GameCharacterInfo> infosInDeck = Singleton<GameCharacterManager>.Instance.GetCharacterInfosInDeck(Singleton<BattleInfo>.Instance.DeckType);
            foreach (GameCharacterInfo info in infosInDeck)
            {
                if (info.IsMaxLevel && !this.m_alreadyMaxLevelChrUidList.Contains(info.UID))
                {
                    return true;
                }
            }
            return false;
        }

        public int GetNeedGold(DungeonID dungeonID)
        {
            int num = 0;
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            if (dungeonData != null)
            {
                // Per-point cost is a float constant cut to int; e.g. NeedActionPoint 8 and a
                // constant of 100 give 800, and an unknown dungeon gives 0.
                int num2 = (int) Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.AutoBattle1KeyCost);
                num = dungeonData.NeedActionPoint * num2;
            }
            return num;
        }

        public bool IsActive { get; private set; }

        public bool IsEquipmentAutoSell { get; private set; }

        public bool IsStopWhenMaxLevel { get; private set; }

        public AutoSellEnum AutoSellMode { get; private set; }

        public enum AutoSellEnum
        {
            All,
            Under4Rank
        }
    }
}
