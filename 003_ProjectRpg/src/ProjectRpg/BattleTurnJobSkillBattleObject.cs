/*
 * Handles the skills of a single battle object as a queue of BattleTurnJobSkillTask objects, one
 * per UseSkill command from the same owner. All tasks share a private BattleCommandExecuter tied
 * to the given ModifyIntStatCommandQueue. The constructor creates the first task. During
 * receiving, ProcessTurnStep and the allowed commands go to the newest task. Execute subscribes to
 * the owner's effect and skill enter and exit events, and after that Update drives the front task
 * while those events are forwarded to it. IsFinished becomes true once Execute has run and every
 * task has been removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Protocol;
using GameLogic;

namespace ProjectRpg
{
	class BattleTurnJobSkillBattleObject
	{
		readonly IBattleObjectManager m_battleObjectManager;
		readonly IBattleSceneUI m_battleSceneUI;
		readonly IBattleCommandExecuter m_commandExecuter;
		readonly Queue<BattleTurnJobSkillTask> m_jobQueue = new Queue<BattleTurnJobSkillTask> ();
		readonly WorldType m_worldType;

		BattleTurnJobSkillTask m_receiveCommandJob;
		BattleObjectComponent m_battleObject;
		bool m_isChainActionToBattleObject;
		bool m_isExecute;

		
		public BattleTurnJobSkillBattleObject(IBattleObjectManager battleObjectManager, IBattleSceneUI battleSceneUI, ModifyIntStatCommandQueue modifyIntStatCommandQueue, WorldType worldType, CommandUseSkill skillCommand)
		{
			m_battleObjectManager = battleObjectManager;
			m_commandExecuter = new BattleCommandExecuter (battleObjectManager, battleSceneUI);
			// The stat-change queue passed in is handed to this object's own executer.
			m_commandExecuter.SetModifyIntStatCommandQueue (modifyIntStatCommandQueue);
			m_worldType = worldType;
			m_isExecute = false;

			CreateNewBattleTurnJobSkill (skillCommand);
		}


		public int OwnBattleObjectHandle
		{
			get
			{
				if ( m_battleObject == null )
				{
					// Returns 0 when no owner object was found.
					return 0;
				}

				return m_battleObject.Handle;
			}
		}

		/// <summary>
		/// False before Execute, even if the queue is already empty.
		/// </summary>
		public bool IsFinished { get { return m_isExecute && m_jobQueue.Count == 0; } }

		public void Clear()
		{
			ClearBattleObject ();
			m_receiveCommandJob = null;
			foreach ( var job in m_jobQueue )
			{
				job.Clear ();
			}
			m_jobQueue.Clear ();
			m_commandExecuter.Reset ();
		}

		public void CreateNewBattleTurnJobSkill(CommandUseSkill skillCommand)
		{
			if ( m_battleObject != null )
			{
				// A skill from a different owner is rejected, and the previous task keeps
				// receiving commands.
				if ( m_battleObject.Handle != skillCommand.OwnerHandle )
				{
					DalnoTix.LogError ("[Battle Object Handle(" + m_battleObject.Handle + ")] != [Command Owner Handle(" + skillCommand.OwnerHandle + ")]", true);
					return;
				}
			}
			else
			{
				// The owner may not be found, leaving m_battleObject null; Execute then skips
				// subscribing.
				SetBattleObject (m_battleObjectManager.GetBattleObjectComponent (skillCommand.OwnerHandle));
			}

			// The new task becomes the receiving task, so later commands no longer reach earlier
			// tasks.
			m_receiveCommandJob = new BattleTurnJobSkillTask (m_battleObjectManager, m_commandExecuter, m_worldType, skillCommand);
			m_jobQueue.Enqueue (m_receiveCommandJob);
		}

		public void ProcessTurnStep()
		{
			if ( m_receiveCommandJob == null )
			{
				DalnoTix.LogError ("failed process turn step : receive command job is null.", true);
				return;
			}

			m_receiveCommandJob.ProcessTurnStep ();
		}

		public void AddTurnCommand(CommandInfo command)
		{
			if ( m_receiveCommandJob == null )
			{
				DalnoTix.LogError ("failed add turn command : receive command job is null.", true);
				return;
			}

			switch ( command.CommandID )
			{
			case CommandID.UseSkill:           // 스킬 발동 (스킬 정보가 포함되어 있다.)
			// Skill and summoned-object commands are not passed to tasks.
			case CommandID.SummonedObjectAction:
				DalnoTix.LogError ("not allowed command : " + command.CommandID, true);
				break;
			default:
				m_receiveCommandJob.AddTurnCommand (command);
				break;
			}
		}

		public void Execute()
		{
			// If the owner is missing, subscribing fails with a logged error, but the tasks still
			// run without animation events.
			ChainActionToBattleObject ();

			// Receiving ends here, so later AddTurnCommand and ProcessTurnStep calls log errors.
			m_receiveCommandJob = null;
			m_isExecute = true;
		}

		public void Update()
		{
			if ( m_isExecute == false )
			{
				return;
			}

			// The executer is ticked every frame before the tasks.
			m_commandExecuter.Update ();

			if ( m_jobQueue.Count > 0 )
			{
				var job = m_jobQueue.Peek ();

				// A task is executed on the first frame it reaches the front and updated on later
				// frames; it is not updated on the frame it starts.
				if ( job.State == BattleTurnJobState.ReceiveCommands)
				{
					job.Execute ();
				}
				else
				{
					job.Update ();
				}
				// A finished task is removed and cleared, and the next task starts on the
				// following Update, so at most one task starts per frame.
				if(job.State == BattleTurnJobState.Finish)
				{
					job = m_jobQueue.Dequeue ();
					job.Clear ();
				}
			}
		}

		void OnEventEffect()
		{
			if ( m_jobQueue.Count == 0 )
			{
				DalnoTix.LogError ("OnEventEffect : job queue is empty : " + m_battleObject.gameObject.name, true);
				return;
			}

			// Animation events always go to the task at the front of the queue.
			var job = m_jobQueue.Peek ();
			job.OnEventEffect ();
		}

		void OnEventEnterSkill()
		{
			if ( m_jobQueue.Count == 0 )
			{
				DalnoTix.LogError ("OnEventEnterSkill : job queue is empty : " + m_battleObject.gameObject.name, true);
				return;
			}

			var job = m_jobQueue.Peek ();
			job.OnEventEnterSkill ();
		}

		void OnEventExitSkill()
		{
			if ( m_jobQueue.Count == 0 )
			{
				DalnoTix.LogError ("OnEventExitSkill : job queue is empty : " + m_battleObject.gameObject.name, true);
				return;
			}

			var job = m_jobQueue.Peek ();
			job.OnEventExitSkill ();
		}

		void OnEventExitSkillState()
		{
			if ( m_jobQueue.Count == 0 )
			{
				DalnoTix.LogError ("OnEventExitSkillState : job queue is empty : " + m_battleObject.gameObject.name, true);
				return;
			}

			var job = m_jobQueue.Peek ();
			job.OnEventExitSkillState ();
		}

		void SetBattleObject(BattleObjectComponent battleObject)
		{
			m_battleObject = battleObject;
			// A newly set object starts unsubscribed, so Execute will attach the handlers.
			m_isChainActionToBattleObject = false;
		}

		void ClearBattleObject()
		{
			if(m_battleObject != null)
			{
				// Handlers are removed before the reference is dropped so that the component no
				// longer calls into this object.
				UnchainActionToBattleObject ();
				m_battleObject = null;
			}
		}

		void ChainActionToBattleObject()
		{
			if ( m_isChainActionToBattleObject )
			{
				DalnoTix.LogError ("already chain action to battle object.", true);
				return;
			}

			if ( m_battleObject == null )
			{
				DalnoTix.LogError ("failed chain action : battle object is null.", true);
				return;
			}

			// All four events must be detached together in UnchainActionToBattleObject.
			m_battleObject.OnEventEffect += OnEventEffect;
			m_battleObject.OnEventEnterSkill += OnEventEnterSkill;
			m_battleObject.OnEventExitSkill += OnEventExitSkill;
			m_battleObject.OnEventExitSkillState += OnEventExitSkillState;
			m_isChainActionToBattleObject = true;
		}

		void UnchainActionToBattleObject()
		{
			if ( m_battleObject == null || m_isChainActionToBattleObject == false )
			{
				return;
			}

			m_battleObject.OnEventEffect -= OnEventEffect;
			m_battleObject.OnEventEnterSkill -= OnEventEnterSkill;
			m_battleObject.OnEventExitSkill -= OnEventExitSkill;
			m_battleObject.OnEventExitSkillState -= OnEventExitSkillState;
			m_isChainActionToBattleObject = false;
		}
	}
}
