/*
 * Declares what game logic can ask of the running dungeon: objects by handle, filtered or visited
 * through delegates, the auto-target handle and a handle's order among bosses, dungeon-wide buffs
 * for a target, skill camera use, damage totals per side for battle balance, a lazy behaviour and
 * the world type. Small enums for deferred behaviour, proportional stats, random mode and skill
 * camera follow it.
 */
namespace GameLogic {
    public interface IDungeonAccessor {
        DAGameObject GetCharacter(int handle);
        DAGameObject[] FilterObjects(System.Predicate<DAGameObject> match);
        void VisitObjects(System.Action<DAGameObject> visitFunc);

        int GetAutoTargetHandle();
        int GetAutoTargetOrderInBoss(int handle);

        /// <summary>
        /// Dungeon Global Buff 만 담아서 전달
        /// </summary>
        Buff[] GetDungeonGlobalBuffs(DAGameObject target);
        bool IsUseSkillCamera();

        #region BattleBalance
        void AddPlayerDamage(int damage);
        void AddEnemyDamage(int damage);
        void AddBossEnemyDamage(int damage);
        #endregion

        LazyBehaviour GetLazyBehaviour();

        WorldType GetWorldType();
    }

    public enum LazyBehaviourType {
        None,
        UseDefaultSkill,
        UseSkill,
        CounterAttack,
        CheckKillEnemyForResetCoolTime
    }

    public enum ProportionateType {
        None,
        AttackPower,
        DefenseRating,
        MaxHp,
        AttackSpeed,
        TargetMaxHp
    }

    public enum RandomType {
        Basic,
        Max
    }

    public enum SkillCameraType {
        None,
        Normal
    }
}
