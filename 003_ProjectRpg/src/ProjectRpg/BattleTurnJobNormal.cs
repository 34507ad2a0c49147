/*
 * Adapts BattleTurnJob to the IBattleTurnJob interface and gives it a private
 * BattleCommandExecuter built from the object manager and scene UI. Each call is forwarded to the
 * inner job. Update ticks the executer before the job so the job sees the executer's current
 * waiting and time-over state.
 */
using UnityEngine;
using Protocol;
using GameLogic;

namespace ProjectRpg
{
	public class BattleTurnJobNormal : IBattleTurnJob
	{
		readonly IBattleCommandExecuter m_commandExecuter;
		readonly BattleTurnJob m_battleTurnJob;

		
		public BattleTurnJobNormal(IBattleObjectManager battleObjectManager, IBattleSceneUI battleSceneUI)
		{
			m_commandExecuter = new BattleCommandExecuter (battleObjectManager, battleSceneUI);
			m_battleTurnJob = new BattleTurnJob (m_commandExecuter);
		}

		/// <summary>
		/// IBattleTurnJob.State
		/// </summary>
		/// <value>The state.</value>
		public BattleTurnJobState State { get { return m_battleTurnJob.State; } }

		public void Clear()
		{
			m_battleTurnJob.Clear ();
			// Both the job's command groups and the executer's state are reset together.
			m_commandExecuter.Reset ();
		}

		public void ProcessTurnStep (int actorHandle)
		{
			// The actor handle is ignored; each call just opens a new command group.
			m_battleTurnJob.ProcessTurnStep ();
		}

		public void AddTurnCommand (CommandInfo command)
		{
			m_battleTurnJob.AddTurnCommand (command);
		}

		public void Execute()
		{
			m_battleTurnJob.Execute ();
		}


		/// <summary>
		/// IBattleTurnJob.Update
		/// </summary>
		public void Update()
		{
			m_commandExecuter.Update ();
			m_battleTurnJob.Update ();
		}
	}
}
