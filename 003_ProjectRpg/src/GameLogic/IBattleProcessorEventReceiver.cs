/*
 * Callbacks through which a battle processor reports a battle to a listener. They cover the
 * outcome (clear, fail, give up, draw), stage start and end, nested turn phases each given as a
 * Start/End pair, and each action's results: skills, damage, recovery, revival, buffs, stun, sleep
 * and freeze, stat changes and summoning. Characters and buffs arrive as integer handles rather
 * than objects, so an implementer must resolve them to its own objects. Enum arguments come from
 * BattleProcessorEvent, CharacterStatType, GameInfoType and the ID enums.
 */
namespace GameLogic
{
    /// <summary>
    /// 배틀 프로세서 이벤트(메시지) 수신자 인터페이스.
    /// </summary>
    public interface IBattleProcessorEventReceiver
    {
        void OnBattleStart();
        void OnBattleClear();
        void OnBattleFail();
        void OnBattleGiveUp();
        void OnBattleDraw();


        void OnStageStart(int stageID, ChrData[] characterList, SummonedCreatureID summonedCreatureID);
        void OnStageEnd();
        void OnEnemySkillStatus(EnemySkillInfo[] enemySkillInfos);


        // 워드 턴 이벤트.
        void OnTurnStart(int turnOwnerHandle);
        void OnTurnEnd(int turnOwnerHandle);

        // 레디 턴 이벤트. [스킬 대기]
        void OnTurnReadyStart(int turnOwnerHandle, SkillStatus[] skillStatusList, SkillID[] passiveSkillIds);
        void OnTurnReadyEnd();

        // 사전 턴 이벤트. [먼저 행동할 아군 결정]
        void OnPreTurnStart();
        void OnPreTurnEnd();

        // 행동 턴 이벤트 [공격/반격/스킬/자원]
        void OnPostTurnStart();
        void OnPostTurnEnd();

        // 배틀 [공격/반격/스킬/자원]
        void OnProcessTurnStart();
        void OnProcessTurnEnd();

        void OnInitiativePhaseStart();
        void OnInitiativePhaseEnd();



        void OnProcessTurnStep(int actorHandle, int index);

        /// <summary>
        /// buffHandle names this buff instance. OnRemoveBuff and OnUpdateBuffInfo later take it
        /// with the owner's handle instead of the BuffID.
        /// </summary>
        void OnAddBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffLevel, int duration, int buffHandle);
        /// <summary>
        /// Permanent buffs carry no level or duration. OnRemovePermanentBuff repeats creator,
        /// target, BuffID and handle.
        /// </summary>
        void OnAddPermanentBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffHandle);
        void OnRemoveBuff(int ownerHandle, int buffHandle);
        void OnRemoveAllBuff(int ownerHandle);
        void OnRemovePermanentBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffHandle);
        void OnUpdateBuffInfo(int ownerHandle, int buffHandle, int remainDuration);

        void OnUseSkill(int attackerHandle, int targetHandle, int slotIndex, SkillCameraType skillCameraType, int skillStep);
        void OnDamage(int attackerHandle, int targetHandle, int damage, bool isCritical, bool isIgnoreAnimation);
        void OnRecovery(int targetHandle, int amount, bool isVamp);
        void OnRevive(int targetHandle, int recoveryAmount);

        /// <summary>
        /// A generic notice for any BattleProcessorEvent. param is 0 unless the caller passes a
        /// value.
        /// </summary>
        void OnEvent(int targetHandle, BattleProcessorEvent ev, int param = 0);

        void OnDefeat(int defeatedCharacterHandle);

        /// <summary>
        /// There is one call per state, and the bool says whether that state is now on or off.
        /// </summary>
        void OnStun(int handle, bool IsStun);
        void OnSleep(int handle, bool IsSleep);
        void OnFreeze(int handle, bool IsFreeze);

        void OnModifiedIntStat(int characterHandle, CharacterStatType type, int value);
        void OnUpdateInitiativeAttackPoint(int characterHandle, int value);
        void OnModifiedIntGameInfo(GameInfoType type, int value);

        void OnReadySummon(bool isReadySummon);
        void OnRequestSummon(bool isRequestSummon);
        void OnProcessSummonStart();
        void OnProcessSummonEnd();
        void OnBattleRevive();
        void OnArenaCanDraw();

        void OnBuffExecute(int handle, BuffID buffID);
    }



}
