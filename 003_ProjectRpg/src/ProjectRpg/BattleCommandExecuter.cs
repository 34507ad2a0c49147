/*
 * Sends each battle command to the battle object it concerns and tracks which longer commands are
 * still playing. ExecuteCommand picks a handler by CommandID. Most handlers look up the object's
 * component and queue the command on it. Skill use, events, revive, defeat and summoned-object
 * actions also take a token. A token is created when its command is queued, activated (which
 * starts its timeout) by the component's start callback, and removed by the finish callback.
 * IsWaiting is true while any token remains, and Update drops active tokens that pass their
 * deadline and sets IsTimeOver.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using TokenAction = System.Action;

namespace ProjectRpg
{
    public class BattleCommandExecuter : IBattleCommandExecuter
    {
        /// <summary>
        /// Bookkeeping for one awaited command. The timeout clock starts only at SetActive, so a
        /// token whose command is still waiting in a component's queue cannot expire.
        /// </summary>
        class CommandToken
        {
            public CommandToken(int sequenceID, float waitingTime)
            {
                SequenceID = sequenceID;
                WaitingTime = waitingTime;

                EndTime = 0.0f;
                IsActive = false;
            }

            public int SequenceID { get; private set; }

            public float WaitingTime { get; private set; }

            public float EndTime { get; private set; }

            public bool IsActive { get; private set; }

            public string LogMsg { get; private set; }

            public void SetActive()
            {
                IsActive = true;
                // The deadline is measured from activation: a token activated at Time.time 10.0
                // with WaitingTime 7 gets EndTime 17.0.
                EndTime = Time.time + WaitingTime;
            }

            public void SetLogMessage(string logMsg)
            {
                LogMsg = logMsg;
            }
        }

        /// <summary>
        /// Seconds between timeout scans in Update; between scans only the timer is advanced.
        /// </summary>
        const float TokenTimeOverCheckInterval = 0.5f;

        IBattleObjectManager m_battleObjectManager;
        IBattleSceneUI m_battleSceneUI;
        readonly List<CommandToken> m_commandTokenList = new List<CommandToken>();
        /// <summary>
        /// Last token ID handed out; it is pre-incremented, so the first ID after Reset is 1.
        /// </summary>
        int m_commandSequenceID;
        readonly Timer m_tokenTimeOverCheckTimer = new Timer();

        /// <summary>
        /// Optional source of replacement commands for ExecuteModifyIntStat; Reset clears it.
        /// </summary>
        ModifyIntStatCommandQueue m_modifyIntStatCommandQueue;

        public BattleCommandExecuter(IBattleObjectManager battleObjectManager, IBattleSceneUI battleSceneUI)
        {
            Initialize(battleObjectManager, battleSceneUI);
        }

        /// <summary>
        /// Tokens leave the list only through the finish callback, a timeout, or Reset.
        /// </summary>
        public bool IsWaiting
        {
            get { return m_commandTokenList.Count > 0; }
        }

        /// <summary>
        /// Set when a token is dropped for timing out, and cleared only by Reset.
        /// </summary>
        public bool IsTimeOver { get; private set; }

        public void SetModifyIntStatCommandQueue(ModifyIntStatCommandQueue modifyIntStatCommandQueue)
        {
            m_modifyIntStatCommandQueue = modifyIntStatCommandQueue;
        }

        /// <summary>
        /// Drops every pending token without invoking anything, restarts ID numbering, and clears
        /// the timeout flag and the stat queue; the check timer is left untouched.
        /// </summary>
        public void Reset()
        {
            m_modifyIntStatCommandQueue = null;
            m_commandTokenList.Clear();
            m_commandSequenceID = 0;

            IsTimeOver = false;
        }

        /// <summary>
        /// Returns at once when no token is pending. While the check timer reports started, it is
        /// only advanced. Otherwise expired active tokens are removed and the timer is started
        /// again for another interval.
        /// </summary>
        public void Update()
        {
            if (!IsWaiting)
            {
                return;
            }

            if (m_tokenTimeOverCheckTimer.IsStart)
            {
                m_tokenTimeOverCheckTimer.Update();
            }
            else
            {
                // The index advances only when nothing was removed, because RemoveAt shifts the
                // next token into slot i.
                for (int i = 0; i < m_commandTokenList.Count;)
                {
                    // Tokens that are not yet active are skipped, since their clock has not
                    // started.
                    if (m_commandTokenList[i].IsActive)
                    {
                        if (m_commandTokenList[i].EndTime <= Time.time)
                        {
                            DalnoTix.LogError("TimeOver Token Remove : SequenceID(" + m_commandTokenList[i].SequenceID + ")", true);
                            m_commandTokenList.RemoveAt(i);
                            IsTimeOver = true;
                            continue;
                        }
                    }

                    ++i;
                }

                m_tokenTimeOverCheckTimer.Start(TokenTimeOverCheckInterval);
            }
        }

        /// <summary>
        /// CommandIDs without a case are ignored. Each case casts with 'as', so a CommandInfo whose
        /// class does not match its CommandID reaches the handler as null.
        /// </summary>
        public void ExecuteCommand(CommandInfo command)
        {
            switch (command.CommandID)
            {
                case CommandID.AddBuff:
                    ExecuteAddBuff(command as CommandAddBuff);
                    break;

                case CommandID.RemoveBuff:
                    ExecuteRemoveBuff(command as CommandRemoveBuff);
                    break;

                case CommandID.RemoveAllBuff:
                    ExecuteRemoveAllBuff(command as CommandRemoveAllBuff);
                    break;

                case CommandID.UpdateBuffInfo:
                    ExecuteUpdateBuff(command as CommandUpdateBuff);
                    break;

                case CommandID.EventBuffExecute:
                    ExecuteEventBuffExecute(command as CommandEventBuffExecute);
                    break;



                case CommandID.UseSkill:
                    ExecuteUseSkill(command as CommandUseSkill);
                    break;

                case CommandID.Damage:
                    ExecuteDamage(command as CommandDamage);
                    break;

                case CommandID.Recovery:
                    ExecuteRecovery(command as CommandRecovery);
                    break;


                case CommandID.Revive:
                    ExecuteRevive(command as CommandRevive);
                    break;

                case CommandID.Defeat:
                    ExecuteDefeat(command as CommandDefeat);
                    break;

                case CommandID.Event:
                    ExecuteEvent(command as CommandEvent);
                    break;


                case CommandID.Stun:
                    ExecuteStun(command as CommandStun);
                    break;

                case CommandID.Sleep:
                    ExecuteSleep(command as CommandSleep);
                    break;

                case CommandID.Freeze:
                    ExecuteFreeze(command as CommandFreeze);
                    break;


                case CommandID.ModifyIntStat:
                    ExecuteModifyIntStat(command as CommandModifyIntStat);
                    break;

                case CommandID.ModifyIntGameInfo:
                    ExecuteModifyIntGameInfo(command as CommandModifyIntGameInfo);
                    break;


                case CommandID.ReadySummon:
                    ExecuteReadySummon(command as CommandReadySummon);
                    break;
                case CommandID.SummonedObjectAction:
                    ExecuteSummonedObjectAction(command as CommandSummonedObjectAction);
                    break;
            }
        }

        /// <summary>
        /// Shared by the constructor. It also runs Reset, so a new executer starts with no tokens
        /// and ID numbering at zero.
        /// </summary>
        void Initialize(IBattleObjectManager battleObjectManager, IBattleSceneUI battleSceneUI)
        {
            m_battleObjectManager = battleObjectManager;
            m_battleSceneUI = battleSceneUI;

            Reset();
        }

        /// <summary>
        /// The token is added before its command is queued, so IsWaiting becomes true at once,
        /// before the component starts the command.
        /// </summary>
        int GetNewTokenID(float watingTime, CommandInfo info)
        {
            CommandToken token = new CommandToken(++m_commandSequenceID, watingTime);
            m_commandTokenList.Add(token);

            return token.SequenceID;
        }

        /// <summary>
        /// Called from a component's start callback to begin the token's timeout. A token already
        /// removed by a timeout or by Reset is logged and ignored.
        /// </summary>
        void OnActiveToken(int sequenceID)
        {
            CommandToken token =
                m_commandTokenList.Find(findToken => { return findToken.SequenceID == sequenceID; });

            if (null == token)
            {
                DalnoTix.LogError("failed active token : Not found command token (" + sequenceID + ")", true);
                return;
            }

            token.SetActive();
        }

        /// <summary>
        /// Called from the finish callback. Removing the token is what lets IsWaiting return to
        /// false. If a timeout or Reset already removed it, the lookup fails and only an error is
        /// logged.
        /// </summary>
        void OnReturnToken(int sequenceID)
        {
            int index =
                m_commandTokenList.FindIndex(findToken => { return findToken.SequenceID == sequenceID; });

            if (index < 0)
            {
                DalnoTix.LogError("failed retorn token : Not found command token (" + sequenceID + ")", true);
                return;
            }

            m_commandTokenList.RemoveAt(index);
        }

        /// <summary>
        /// Buff commands are queued with no callbacks and no token, so they never keep IsWaiting
        /// true. AddBuff is routed by TargetHandle, the object that receives the buff.
        /// </summary>
        void ExecuteAddBuff(CommandAddBuff command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute add buff -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        /// <summary>
        /// CommandRemoveBuff sets only OwnerHandle, and its TargetHandle stays -1, so the lookup
        /// must use the owner.
        /// </summary>
        void ExecuteRemoveBuff(CommandRemoveBuff command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.OwnerHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute remove buff -  not found target (" + command.OwnerHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        void ExecuteRemoveAllBuff(CommandRemoveAllBuff command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.OwnerHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute remove buff -  not found target (" + command.OwnerHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        void ExecuteUpdateBuff(CommandUpdateBuff command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.OwnerHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute update buff -  not found target (" + command.OwnerHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        void ExecuteEventBuffExecute(CommandEventBuffExecute command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.OwnerHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute event buff execute -  not found target (" + command.OwnerHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        /// <summary>
        /// Both the attacker and the target must exist, although only the attacker's component
        /// receives the command. The 7-second token counts from when that component starts the
        /// skill.
        /// </summary>
        void ExecuteUseSkill( CommandUseSkill command)
        {
            BattleObjectComponent ownerComponent = m_battleObjectManager.GetBattleObjectComponent(command.OwnerHandle);
            if (null == ownerComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found attacker (" + command.OwnerHandle + ")", true);
                return;
            }

            BattleObjectComponent targetComponent = m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == targetComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            int tokenID = GetNewTokenID(7.0f, command);
            DalnoTix.Log("ExecuteUseSkill Owner : " + command.OwnerHandle + ", Slot : " +
                    command.SkillSlot + ", token : " + tokenID, false);
            ownerComponent.EnqueueCommand(command,
                () => { OnActiveToken(tokenID); },
                () => { OnReturnToken(tokenID); });
        }

        /// <summary>
        /// The damage is queued first. Defeats run only when InvokeLastDamageChecker returns true,
        /// and each one goes through ExecuteDefeat, so each listed defeat gets its own token and
        /// drop info.
        /// </summary>
        void ExecuteDamage(CommandDamage command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute damage -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);

            if (command.InvokeLastDamageChecker())
            {
                if (null != command.DefeatInfos)
                {
                    foreach (CommandDefeat defeatInfo in command.DefeatInfos)
                    {
                        ExecuteDefeat(defeatInfo);
                    }
                }
            }
        }

        void ExecuteRecovery(CommandRecovery command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        /// <summary>
        /// Revive holds a 3-second token once its playback starts.
        /// </summary>
        void ExecuteRevive(CommandRevive command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            int tokenID = GetNewTokenID(3.0f, command);
            DalnoTix.Log("ExecuteRevive token : " + tokenID, false);
            battleObjectComponent.EnqueueCommand(command,
                () => { OnActiveToken(tokenID); },
                () => { OnReturnToken(tokenID); });
        }

        /// <summary>
        /// The death is recorded in BattleInfo, and the resulting drop info is set on the command
        /// before the component receives it. This happens when the command is dispatched, not when
        /// it plays.
        /// </summary>
        void ExecuteDefeat(CommandDefeat command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            DropInfo dropInfo = Singleton<BattleInfo>.Instance.CharacterDie(battleObjectComponent.IsEnemy,
                battleObjectComponent.PositionIndex);
            command.SetDropInfo(dropInfo);

            int tokenID = GetNewTokenID(5.0f, command);
            DalnoTix.Log("ExecuteDefeat token : " + tokenID, false);
            battleObjectComponent.EnqueueCommand(command,
                () => { OnActiveToken(tokenID); },
                () => { OnReturnToken(tokenID); });
        }

        /// <summary>
        /// The command is queued on the object at TargetHandle and held by a 7-second token.
        /// </summary>
        void ExecuteEvent(CommandEvent command)
        {
            BattleObjectComponent ownerComponent = m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == ownerComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            int tokenID = GetNewTokenID(7.0f, command);
            DalnoTix.Log("ExecuteEvent Owner : " + command.OwnerHandle  + ", token : " + tokenID, false);
            ownerComponent.EnqueueCommand(command,
                () => { OnActiveToken(tokenID); },
                () => { OnReturnToken(tokenID); });
        }



        /// <summary>
        /// Stun, sleep and freeze, like buffs, are queued without a token.
        /// </summary>
        void ExecuteStun(CommandStun command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        void ExecuteSleep(CommandSleep command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        void ExecuteFreeze(CommandFreeze command)
        {
            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);
            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("Failed execute use skill -  not found target (" + command.TargetHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        /// <summary>
        /// If a stat queue is set and returns a command for this type and target, that command is
        /// executed in place of the incoming one; otherwise the incoming one is used.
        /// </summary>
        void ExecuteModifyIntStat(CommandModifyIntStat command)
        {
            if (null != m_modifyIntStatCommandQueue)
            {
                var queueCommand = 
                    m_modifyIntStatCommandQueue.DequeueModifyIntStatCommand(command.Type, command.TargetHandle);

                if (null != queueCommand)
                {
                    command = queueCommand;
                }
            }

            BattleObjectComponent battleObjectComponent =
                m_battleObjectManager.GetBattleObjectComponent(command.TargetHandle);

            if (null == battleObjectComponent)
            {
                DalnoTix.LogError("failed modify int stat(" + command.Type + ") : character(" + command.TargetHandle + ")", true);
                return;
            }

            battleObjectComponent.EnqueueCommand(command, null, null);
        }

        /// <summary>
        /// Only SummonPoint is handled, and it is written straight to BattleInfo with no battle
        /// object involved; other info types are ignored.
        /// </summary>
        void ExecuteModifyIntGameInfo(CommandModifyIntGameInfo command)
        {
            GameLogic.GameInfoType type = command.Type;
            switch (type)
            {
                case GameLogic.GameInfoType.SummonPoint:
                    Singleton<BattleInfo>.Instance.SetSummonPoint(command.Value);
                    break;
            }
        }

        /// <summary>
        /// UI-only command that sets the summon UI's ready state; it involves no battle object and
        /// no token.
        /// </summary>
        void ExecuteReadySummon(CommandReadySummon command)
        {
            m_battleSceneUI.SummonUI.SetReadySummon(command.IsReady);
        }

        /// <summary>
        /// There is no component queue here, so the token is activated immediately and its
        /// 17-second deadline starts now. The token is returned when the summoned object's action
        /// callback fires.
        /// </summary>
        void ExecuteSummonedObjectAction(CommandSummonedObjectAction command)
        {
            SmonComponent summonedObject = m_battleObjectManager.GetSummonedObject();
            if (null == summonedObject)
            {
                DalnoTix.LogError("error Execute SummonedObjectAction : summoned object is null.", true);
                return;
            }

            int tokenID = GetNewTokenID(17.0f, command);
            DalnoTix.Log("ExecuteSummonedObjectAction token : " + tokenID, false);
            OnActiveToken(tokenID);
            summonedObject.PlayAction(() => { OnReturnToken(tokenID); });
        }
    }
}
