/*
 * Collects non-skill battle commands into ordered groups and replays them through an
 * IBattleCommandExecuter. During ReceiveCommands, ProcessTurnStep opens a new group and
 * AddTurnCommand appends to the newest one, creating a first group if none exists. Execute runs
 * every group at once in order and moves to WaitFinish. Update then moves to Finish once the
 * executer stops waiting, and Clear returns the job to ReceiveCommands.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;
using GameLogic;

namespace ProjectRpg
{
	public class BattleTurnJob
	{
		readonly IBattleCommandExecuter m_commandExecuter;
		/// <summary>
		/// The group currently receiving commands, which is always the last group enqueued.
		/// </summary>
		Queue<CommandInfo> m_receiveCommandQueue;
		readonly Queue<Queue<CommandInfo>> m_commandGroupQueue = new Queue<Queue<CommandInfo>> ();

		public BattleTurnJob(IBattleCommandExecuter commandExecuter)
		{
			m_commandExecuter = commandExecuter;
		}

		/// <summary>
		/// 턴이 실행, 진행중이지 체크. 끝났는지를 reutrn
		/// </summary>
		/// <value><c>true</c> if this instance is finished execute; otherwise, <c>false</c>.</value>
		public bool IsFinishedExecute { get { return State == BattleTurnJobState.WaitFinish || State == BattleTurnJobState.Finish; } }

		public BattleTurnJobState State { get; private set; }

		public int CommandGroupCount { get { return m_commandGroupQueue.Count; } }

		public void Clear()
		{
			State = BattleTurnJobState.ReceiveCommands;
			m_receiveCommandQueue = null;
			foreach ( Queue<CommandInfo> commandQueue in m_commandGroupQueue )
			{
				commandQueue.Clear();
			}
			m_commandGroupQueue.Clear();
		}

		public void ProcessTurnStep()
		{
			m_receiveCommandQueue = new Queue<CommandInfo> ();
			m_commandGroupQueue.Enqueue (m_receiveCommandQueue);
		}

		public void AddTurnCommand(CommandInfo command)
		{
			switch ( command.CommandID )
			{
			// Skill and summoned-object commands are rejected here with a logged error.
			case CommandID.UseSkill:           // 스킬 발동 (스킬 정보가 포함되어 있다.)
			case CommandID.SummonedObjectAction:
				DalnoTix.LogError ("not allowed command : " + command.CommandID, true);
				break;
			default:
				// Example: adding A and B with no step opens a single group [A,B]; calling
				// ProcessTurnStep and then adding C gives the groups [A,B] and [C].
				if ( m_commandGroupQueue.Count == 0 )
				{
					ProcessTurnStep ();
				}
				
				m_receiveCommandQueue.Enqueue (command);
				break;
			}
		}

		public void Execute()
		{
			// The assertion only reports a wrong state; the state change below still happens.
			DalnoTix.Assert (State == BattleTurnJobState.ReceiveCommands, "BattleTurnJob Play : invalid job state : " + State);
			State = BattleTurnJobState.Execute;

			if ( m_commandGroupQueue.Count == 0 )
			{
				WaitFinish ();
			}
			else
			{
				// All groups run synchronously within this call, so the job normally leaves it
				// already in WaitFinish.
				ExecuteAllCommandGroups ();
			}
		}

		public void Update()
		{
			switch ( State )
			{
			// Nothing is polled while executing, because execution happens inside Execute itself.
			case BattleTurnJobState.Execute: // 진행중
				break;
			case BattleTurnJobState.WaitFinish: // 다 끝났지만 마지막 command는 대기중
				// Finish is reached only after the executer stops waiting on its last command.
				if ( m_commandExecuter.IsWaiting == false ) 
				{
					State = BattleTurnJobState.Finish;
				}
				break;
			}
			// If the executer reports time over while not waiting and the job is still in Execute,
			// Execute is called again to push the job forward.
			if (m_commandExecuter.IsTimeOver && !m_commandExecuter.IsWaiting && State == BattleTurnJobState.Execute)
			{
				Execute ();
			}
		}


		/// <summary>
		/// 대기 요청
		/// </summary>
		public void WaitFinish()
		{
			// WaitFinish is refused, with the remaining group count logged, while any group is
			// still queued.
			if ( m_commandGroupQueue.Count > 0 )
			{
				DalnoTix.LogError ("wait finish : remain command groud : count(" + m_commandGroupQueue.Count + ")", true);
				return;
			}

			State = BattleTurnJobState.WaitFinish;
		}

		public void ExecuteCommandGroup()
		{
			if ( m_commandGroupQueue.Count > 0 )
			{
				// Each group is drained in FIFO order before the next group is dequeued.
				var receiveCommandQueue = m_commandGroupQueue.Dequeue ();
				while ( receiveCommandQueue.Count > 0 )
				{
					CommandInfo command = receiveCommandQueue.Dequeue ();
					m_commandExecuter.ExecuteCommand (command);
				}
			}

			if ( m_commandGroupQueue.Count == 0 )
			{
				WaitFinish ();
			}
		}

		public void ExecuteAllCommandGroups()
		{
			while ( m_commandGroupQueue.Count > 0 )
			{
				ExecuteCommandGroup ();
			}

			if ( m_commandGroupQueue.Count == 0 )
			{
				WaitFinish ();
			}
		}
	}
}
