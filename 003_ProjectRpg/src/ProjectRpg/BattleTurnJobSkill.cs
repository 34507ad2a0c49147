/*
 * Runs a skill turn as a queue of BattleTurnJobSkillStep objects ordered by rising skill step
 * number. While receiving, a UseSkill command with a higher step number than the current step
 * opens a new step, and every other command goes to the current step. The first UseSkill becomes
 * the main command, and its owner object is looked up. At Execute the job subscribes to that
 * object's skill-camera event so the helper can hide objects that take no part in the turn. Update
 * runs the steps one at a time from the front, and on an empty queue it finishes and unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Protocol;
using GameLogic;

namespace ProjectRpg
{
	public class BattleTurnJobSkill : IBattleTurnJob
	{
		readonly IBattleObjectManager m_battleObjectManager;
		readonly IBattleSceneUI m_battleSceneUI;
		readonly BattleTurnJobHelper m_helper = new BattleTurnJobHelper ();
		/// <summary>
		/// Holds the steps in the order they were created, which is rising SkillStep order.
		/// </summary>
		readonly Queue<BattleTurnJobSkillStep> m_skillStepQueue = new Queue<BattleTurnJobSkillStep> ();
		readonly WorldType m_worldType;

		/// <summary>
		/// The step receiving commands; it is null before the first UseSkill and is reset to null
		/// at Execute.
		/// </summary>
		BattleTurnJobSkillStep m_receiveStateSkillStep;
		CommandUseSkill m_mainSkillCommand;
		BattleObjectComponent m_battleObject;
		bool m_isChainActionToBattleObject;

		
		public BattleTurnJobSkill(IBattleObjectManager battleObjectManager, IBattleSceneUI battleSceneUI, WorldType worldType)
		{
			m_battleObjectManager = battleObjectManager;
			m_battleSceneUI = battleSceneUI;
			m_worldType = worldType;
			State = BattleTurnJobState.ReceiveCommands;
			m_receiveStateSkillStep = null;
			m_mainSkillCommand = null;
			m_battleObject = null;
			m_isChainActionToBattleObject = false;
		}


		// IBattleTurnJob.State
		public BattleTurnJobState State { get; private set; }

		public void Clear()
		{
			State = BattleTurnJobState.ReceiveCommands;
			m_receiveStateSkillStep = null;
			m_helper.Clear ();
			ClearMainSkillCommand ();
			foreach ( var skillStep in m_skillStepQueue )
			{
				skillStep.Clear ();
			}
			m_skillStepQueue.Clear ();
		}

		public void ProcessTurnStep (int actorHandle)
		{
			if ( m_receiveStateSkillStep == null )
			{
				DalnoTix.LogError ("failed BattleTurnJobSkillStep.ProcessTurnStep : current receive state skill step is null.", true);
				return;
			}

			m_receiveStateSkillStep.ProcessTurnStep (actorHandle);
		}

		public void AddTurnCommand (CommandInfo command)
		{
			switch ( command.CommandID )
			{
			case CommandID.UseSkill : // 스킬 발동 (스킬 정보가 포함되어 있다.)
			{
				var commandUseSkill = command as CommandUseSkill;
				// Only the first UseSkill since construction or Clear becomes the main command;
				// later skill steps do not replace it.
				if ( m_mainSkillCommand == null )
				{
					SetMainSkillCommand (commandUseSkill);
				}

				if ( m_receiveStateSkillStep != null )
				{
					// Example: with step 1 receiving, a command with SkillStep 2 opens a new step,
					// while SkillStep 1 or 0 is added to step 1.
					if ( commandUseSkill.SkillStep > m_receiveStateSkillStep.SkillStep )
					{
						CreateNewBattleTurnJobSkillStep (commandUseSkill);
					}
					else
					{
						m_receiveStateSkillStep.AddTurnCommand (command);
					}
				}
				else
				{
					CreateNewBattleTurnJobSkillStep (commandUseSkill);
				}
			}
				break;
			default :
				// 나머지 커멘드는 현재 처리중이 스킬에 포함된다.
				m_receiveStateSkillStep.AddTurnCommand (command);
				break;
			}

			// Every accepted command records its owner and target as actors, so they stay visible
			// during the skill camera.
			m_helper.AddActorHandle (command);
		}

		public void Execute()
		{
			DalnoTix.Assert (State == BattleTurnJobState.ReceiveCommands, "BattleTurnJobSkill Play : invalid job state : " + State);
			// After this point, further ProcessTurnStep calls log an error because no step is
			// receiving.
			m_receiveStateSkillStep = null;
			State = BattleTurnJobState.Execute;

			ChainActionToBattleObject ();

			// The hide list is built only for skills that use the skill camera; otherwise the
			// camera event acts on whatever the helper already holds.
			if ( m_mainSkillCommand != null  && m_mainSkillCommand.IsUseSkillCamera )
			{
				m_helper.BuildHideObjectList (m_battleObjectManager.GetBattleObjects ());
			}
		}

		public void Update()
		{
			switch ( State )
			{
			case BattleTurnJobState.Execute: // 진행중
			case BattleTurnJobState.WaitFinish:
				// WaitFinish still updates the last step so that it can reach Finish.
				UpdateExecuteSkillStep ();
				break;
			}
		}

		void CreateNewBattleTurnJobSkillStep(CommandUseSkill commandUseSkill)
		{
			if ( m_receiveStateSkillStep != null && m_receiveStateSkillStep.SkillStep >= commandUseSkill.SkillStep )
			{
				DalnoTix.LogError ("error CreateNewBattleTurnJobSkillStep : invalid commandUseSkill (SkillStep : + " + commandUseSkill.SkillStep + ")", true);
				m_receiveStateSkillStep.AddTurnCommand (commandUseSkill);
				return;
			}

			m_receiveStateSkillStep = new BattleTurnJobSkillStep (m_battleObjectManager, m_battleSceneUI, m_worldType, commandUseSkill);
			m_skillStepQueue.Enqueue (m_receiveStateSkillStep);
		}

		void UpdateExecuteSkillStep()
		{
			if ( m_skillStepQueue.Count > 0 )
			{
				var skillStep = m_skillStepQueue.Peek ();
				// A step is executed lazily, on the first update where it sits at the front of the
				// queue.
				if ( skillStep.State == BattleTurnJobState.ReceiveCommands )
				{
					skillStep.Execute ();
				}

				// Consecutive finished steps are all removed in a single frame, and each newly
				// exposed step is started at once.
				while ( skillStep != null && skillStep.State == BattleTurnJobState.Finish )
				{
					skillStep.Clear ();
					m_skillStepQueue.Dequeue ();
					skillStep = (m_skillStepQueue.Count > 0) ? m_skillStepQueue.Peek () : null;
					if ( skillStep != null && skillStep.State == BattleTurnJobState.ReceiveCommands )
					{
						skillStep.Execute ();
					}
				}

				if ( skillStep != null )
				{
					skillStep.Update ();
					// The job reports WaitFinish only when the last remaining step is waiting.
					if ( m_skillStepQueue.Count == 1 && skillStep.State == BattleTurnJobState.WaitFinish )
					{
						State = BattleTurnJobState.WaitFinish;
					}
				}
			}
			else if ( m_skillStepQueue.Count <= 0 )
			{
				// Reaching an empty queue finishes the job and releases the main command, which
				// also unsubscribes from the camera event.
				State = BattleTurnJobState.Finish;
				ClearMainSkillCommand ();
			}
		}

		void SetMainSkillCommand(CommandUseSkill commandUseSkill)
		{
			// Clearing first unsubscribes from the previous owner before its reference is
			// replaced.
			ClearMainSkillCommand ();
			m_mainSkillCommand = commandUseSkill;

			if ( m_mainSkillCommand != null )
			{
				m_battleObject = m_battleObjectManager.GetBattleObjectComponent (m_mainSkillCommand.OwnerHandle);
				m_isChainActionToBattleObject = false;
				
				if ( m_battleObject == null )
				{
					DalnoTix.LogError ("failed SetMainSkillCommand.BattleObject : not found battle object : Command(" + m_mainSkillCommand.ToString() +")", true);
				}
			}
		}

		void ClearMainSkillCommand()
		{
			m_mainSkillCommand = null;
			if(m_battleObject != null)
			{
				UnchainActionToBattleObject ();
				m_battleObject = null;
			}
		}

		void ChainActionToBattleObject()
		{
			// Prevents a second subscription, which would make the handler run twice per camera
			// event.
			if ( m_isChainActionToBattleObject )
			{
				DalnoTix.LogError ("already chain action to battle object.", true);
				return;
			}

			if ( m_battleObject != null )
			{
				m_battleObject.OnEventActiveSkillCamera += OnEventActiveSkillCamera;
				m_isChainActionToBattleObject = true;
			}
		}

		void UnchainActionToBattleObject()
		{
			if ( m_battleObject == null || m_isChainActionToBattleObject == false )
			{
				return;
			}

			m_battleObject.OnEventActiveSkillCamera -= OnEventActiveSkillCamera;
			m_isChainActionToBattleObject = false;
		}

		void OnEventActiveSkillCamera(bool isActive)
		{
			// While the camera is active, the bystanders gathered at Execute are hidden, and they
			// are shown again when it turns off.
			m_helper.SetHideObjects (isActive);
		}
	}
}
