/*
 * Declares the battle object manager contract. Battle resources arrive with the scene, ground and
 * camera, and player and enemy objects load per stage from character data, along with one summoned
 * creature. Objects are exposed by handle or by side. Events report skill-target and auto-target
 * picks by handle, and removal covers either enemies only or every object.
 */
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
    public interface IBattleObjectManager
    {
        event Action<int> OnEventSelectSkillTarget;
        event Action<int> OnEventSelectAutoTarget;

        int PlayerObjectCount { get; }
        int EnemyObjectCount { get; }
        int BattleObjectCount { get; }

        /// <summary>
        /// Boss enemy handles as an IList, so callers can count or index them.
        /// </summary>
        IList<int> EnemyBossHandleList { get; }
        bool IsAIAuto { get; }

        void OnLoadedBattleResource(IBattleScene battleScene, BattleGroundInfo battleGroundInfo, BattleCamera battleCamera);
        void LoadBattleObjects(int stageIndex, IEnumerable<GameLogic.ChrData> chrDatas);

        BattleObjectComponent LoadBattleObject(int stageIndex, GameLogic.ChrData chrData);
        SmonComponent LoadSummonedObject(SummonedCreatureID id);

        BattleObjectComponent GetBattleObjectComponent(int handle);
        bool IsPlayer(int handle);

        IEnumerable<BattleObjectComponent> GetBattleObjects();
        IEnumerable<BattleObjectComponent> GetPlayerObjects();
        IEnumerable<BattleObjectComponent> GetEnemyObjects();
        SmonComponent GetSummonedObject();

        int GetDeathPlayerCount();

        void NotifySummonProcessEvent(bool isActive);

        /// <summary>
        /// 적 객체 삭제
        /// </summary>
        void RemoveEnemyBattleObject();
        void RemoveAllBattleObjects();

        void UpdateBattleObjectCommands();
    }
}
