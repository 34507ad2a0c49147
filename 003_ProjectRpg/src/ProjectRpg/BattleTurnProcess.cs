/*
 * Runs one battle turn as a queue of jobs. After Initialzie and Activate, each AddBattleTurnJob
 * appends a normal, skill or summon job, and commands received in ReceiveCommands go to the most
 * recently added one. After Play, Update executes the head job; once it reaches WaitFinish or
 * Finish it moves to a waiting list and the next job executes in the same frame, so jobs start in
 * order but their endings may overlap. When both the queue and the waiting list are empty,
 * everything is cleared, the state returns to None and the finish callback runs.
 */
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
	public class BattleTurnProcess
	{
		public enum JobType
		{
			Normal,
			Skill,
			Summon
		}

		public enum ProcessState
		{
			None,
			ReceiveCommands,
			ExecuteJob,
			WaitFinish,
		}

		public event Action OnActionFinishTurn;
		IBattleObjectManager m_battleObjectManager;
		IBattleSceneUI m_battleSceneUI;
		/// <summary>
		/// Destination of ProcessTurnStep and AddTurnCommand; Clear does not reset it.
		/// </summary>
		IBattleTurnJob m_receiveStateJob;
		WorldType m_worldType;

		readonly Queue<IBattleTurnJob> m_jobQueue = new Queue<IBattleTurnJob>();
		readonly List<IBattleTurnJob> m_waitFinishJobList = new List<IBattleTurnJob>();

		public BattleTurnProcess()
		{ }

		public ProcessState State
		{
			get;
			private set;
		}

		public bool IsReceiveState
		{
			get { return (State == ProcessState.ReceiveCommands); }
		}

		public void Initialzie(IBattleObjectManager battleObjectManager, IBattleSceneUI battleSceneUI, WorldType worldType)
		{
			m_battleObjectManager = battleObjectManager;
			m_battleSceneUI = battleSceneUI;
			m_worldType = worldType;

			Clear();
		}

		public void Activate()
		{
			if (this.State != ProcessState.None)
			{
				DalnoTix.LogError("BattleTurnProcess.Activate : prev state is abnormal. : " + this.State);
			}
			// Clear sets None, so Activate always begins from an empty queue, even after the
			// logged abnormal state.
			Clear();
			this.State = ProcessState.ReceiveCommands;
		}

		public void AddBattleTurnJob(JobType jobType)
		{
			IBattleTurnJob newJob;
			switch (jobType)
			{
				case JobType.Normal:
					newJob = new BattleTurnJobNormal(m_battleObjectManager, m_battleSceneUI);
					break;

				case JobType.Skill:
					newJob = new BattleTurnJobSkill(m_battleObjectManager, m_battleSceneUI, m_worldType);
					break;

				case JobType.Summon:
					newJob = new BattleTurnJobSummon(m_battleObjectManager, m_battleSceneUI);
					break;

				default:
					DalnoTix.LogError("failed add battle turn job : invalid job type : " + jobType);
					return;
			}

			m_jobQueue.Enqueue(newJob);
			m_receiveStateJob = newJob;
		}

		public void Play(Action actionFinishTurn)
		{
			// Assignment replaces any earlier handler instead of adding one.
			this.OnActionFinishTurn = actionFinishTurn;
			this.State = ProcessState.ExecuteJob;
			DalnoTix.Log("BattleTurnProcess Play : " + this.State);
		}

		public void Update()
		{
			if (this.State == ProcessState.None)
				return;

			switch (this.State)
			{
				case ProcessState.ReceiveCommands:
					break;
				case ProcessState.ExecuteJob:
					UpdateExecuteJob();
					UpdateWaitFinishJobs();
					break;
				case ProcessState.WaitFinish:
					UpdateWaitFinishJobs();
					UpdateWaitFinishState();
					break;
			}
		}

		public void ProcessTurnStep(int actorHandle, int index)
		{
			DalnoTix.Assert(this.State == ProcessState.ReceiveCommands,
				"add new command group, but state is not ReceiveCommands. : " + this.State);

			m_receiveStateJob.ProcessTurnStep(actorHandle);
		}

		public void AddTurnCommand(CommandInfo command)
		{
			DalnoTix.Assert(this.State == ProcessState.ReceiveCommands,
				"add command, but state is not ReceiveCommands. : " + this.State);

			m_receiveStateJob.AddTurnCommand(command);
		}

		void Clear()
		{
			this.State = ProcessState.None;

			foreach (var job in m_jobQueue)
			{
				job.Clear();
			}
			m_jobQueue.Clear();

			foreach (var job in m_waitFinishJobList)
			{
				job.Clear();
			}
			m_waitFinishJobList.Clear();
		}

		void SetWaitFinishState()
		{
			this.State = ProcessState.WaitFinish;
		}

		void UpdateExecuteJob()
		{
			if (m_jobQueue.Count > 0)
			{
				var job = m_jobQueue.Peek();
				if (job.State == BattleTurnJobState.ReceiveCommands)
				{
					job.Execute();
				}

				// Example: queue A, B, C; if A is already waiting, it moves to the waiting list
				// and B executes; if B also waits at once, C executes, and the loop stops at the
				// first job still in Execute.
				while (job != null && (job.State == BattleTurnJobState.WaitFinish || job.State == BattleTurnJobState.Finish))
				{
					m_waitFinishJobList.Add(m_jobQueue.Dequeue());
					job = m_jobQueue.Count > 0 ? m_jobQueue.Peek() : null;

					if (job != null)
						job.Execute();
				}

				if(job != null)
					job.Update();
			}

			// An empty queue switches to WaitFinish; the waiting jobs are still updated this frame
			// by the caller.
			if (m_jobQueue.Count <= 0)
			{
				SetWaitFinishState();
			}
		}

		void UpdateWaitFinishJobs()
		{
			// The index advances only when a job is kept, because RemoveAt shifts the next job
			// into slot i.
			for (int i = 0; i < m_waitFinishJobList.Count; )
			{
				var job = m_waitFinishJobList[i];
				job.Update();

				if (job.State == BattleTurnJobState.Finish)
				{
					job.Clear();
					m_waitFinishJobList.RemoveAt(i);
				}
				else
				{
					++i;
				}
			}
		}

		void UpdateWaitFinishState()
		{
			if (m_jobQueue.Count <= 0 && m_waitFinishJobList.Count <= 0)
			{
				SetFinishState();
			}
		}

		void SetFinishState()
		{
			// Clear runs first, so a callback that calls Activate finds the state at None.
			Clear();

			if (this.OnActionFinishTurn != null)
				this.OnActionFinishTurn();
		}
	}
}
