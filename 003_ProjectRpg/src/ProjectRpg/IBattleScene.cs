/*
 * Declares the calls battle parts use to drive the scene: stage-start and turn-phase completion
 * notices, summon finish, player skill use, auto-target get and set, pause, skill camera toggling
 * and timed item drops at a world position.
 */
using UnityEngine;

namespace ProjectRpg
{
    public interface IBattleScene
    {
        bool IsBossDungeon { get; }
        bool IsAIAuto { get; }

        void StartLoadBossBattleResource();

        void TryFinishProcessStartStage();
        void NotifyProcessPreTurnFinished();
        void NotifyProcessPostTurnFinished();
        void NotifyProcessTurnFinished();
        void SetProcessSummonFinish();

        void UsePlayerSkill(SkillID skillID, int targetHandle);
        int GetAutoTarget();
        void SetAutoTarget(int targetHandle);

        void SetNpcNoDeath(bool isNpcNoDeath);
        void OnEventSkillCamera(bool isActive);

        void PauseBattleProcess(bool isPause);

        void DropItemProcess(float startDelay, float limitTime, Vector3 dropPos, DropInfo dropInfo);
    }
}
