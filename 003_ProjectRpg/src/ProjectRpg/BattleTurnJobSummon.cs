/*
 * Runs a summoned creature's action within a turn. The SummonedObjectAction command loads the
 * summoned object, hooks its animation events, keeps it hidden and aims it at the first enemy,
 * while other commands go into an inner BattleTurnJob. Execute builds the helper's hide list,
 * shows the summon and starts a short timer whose end calls StartProcess, which fires the action.
 * Each effect event releases one command group, and leftovers run when the summon's effect count
 * is reached or on exit. Finish needs both the inner job finished and the exit-skill event.
 */
namespace ProjectRpg
{
	public class BattleTurnJobSummon : IBattleTurnJob
	{
		/// <summary>
		/// Seconds between showing the summon and starting its action, counted by m_fadeTimer.
		/// </summary>
		const float LoadSummonedObjectDuration = 0.5f;
		readonly IBattleObjectManager m_battleObjectManager;
		readonly IBattleCommandExecuter m_commandExecuter;

		readonly BattleTurnJobHelper m_helper = new BattleTurnJobHelper();
		readonly BattleTurnJob m_battleTurnJob;
		readonly Timer m_fadeTimer = new Timer();
		SmonComponent m_smon;
		CommandSummonedObjectAction m_commandSummonedObjectAction;
		bool m_isFinishedSummonedObjectAction;
		int m_maxEffectEventCount;
		int m_invokedEffectEventCount;

		public BattleTurnJobSummon(IBattleObjectManager battleObjectManager, IBattleSceneUI battleSceneUI)
		{
			m_battleObjectManager = battleObjectManager;
			// This job owns its executer; Clear resets it and Update advances it every frame.
			m_commandExecuter = new BattleCommandExecuter(m_battleObjectManager, battleSceneUI);
			m_battleTurnJob = new BattleTurnJob(m_commandExecuter);
		}

		public BattleTurnJobState State
		{
			get;
			private set;
		}

		public void Clear()
		{
			State = BattleTurnJobState.ReceiveCommands;

			m_helper.Clear();
			m_commandExecuter.Reset();
			m_commandSummonedObjectAction = null;
			m_isFinishedSummonedObjectAction = false;
			m_maxEffectEventCount = 0;
			m_invokedEffectEventCount = 0;

			ClearSummonedObject();
			m_battleTurnJob.Clear();
		}

		public void ProcessTurnStep(int actorHandle)
		{
			m_battleTurnJob.ProcessTurnStep();
		}

		public void AddTurnCommand(CommandInfo command)
		{
			switch (command.CommandID)
			{
                case CommandID.UseSkill:
					DalnoTix.LogError("not allowed command : " + command.CommandID);
					return;

				case CommandID.SummonedObjectAction:
					SetSummonedObjectActionCommand(command as CommandSummonedObjectAction);
					break;
				default:
					m_battleTurnJob.AddTurnCommand(command);
					break;
			}

			// Every command except a rejected UseSkill is reported to the helper, the summon
			// action included.
			m_helper.AddActorHandle(command);
		}

		public void Execute()
		{
			DalnoTix.Assert(State == BattleTurnJobState.ReceiveCommands, "BattleTurnJobSummon Play : invalid job state : " + State);
			State = BattleTurnJobState.Execute;

			m_isFinishedSummonedObjectAction = false;
			// The helper builds its hide list here, before the summon's enter-skill event hides
			// those objects.
			m_helper.BuildHideObjectList(m_battleObjectManager.GetBattleObjects());

			AppearSummonedObject();
		}

		public void WaitFinish()
		{
			State = BattleTurnJobState.WaitFinish;
		}

		public void Update()
		{
			m_commandExecuter.Update();
			m_battleTurnJob.Update();
			// The timer only advances here, so StartProcess runs only if Update keeps being
			// called.
			m_fadeTimer.Update(UnityEngine.Time.deltaTime);

			switch (State)
			{
				case BattleTurnJobState.Execute:
					if (m_battleTurnJob.IsFinishedExecute)
					{
						WaitFinish();
					}
					break;
				case BattleTurnJobState.WaitFinish:
					if (m_battleTurnJob.State == BattleTurnJobState.Finish && m_isFinishedSummonedObjectAction)
					{
						State = BattleTurnJobState.Finish;
					}
					break;
			}
		}

		private void OnEventEffect()
		{
			if (State != BattleTurnJobState.Execute)
			{
				DalnoTix.LogError("job summon . on event effect : state is not Execute State. : State(" + State + ")");
				return;
			}

			m_battleTurnJob.ExecuteCommandGroup();
			++m_invokedEffectEventCount;

			// Same rule as a skill: with effect count 2 and four groups, the second event runs
			// group two and then the remaining two.
			if (State == BattleTurnJobState.Execute && m_invokedEffectEventCount >= m_maxEffectEventCount &&
				m_battleTurnJob.CommandGroupCount > 0)
			{
				m_battleTurnJob.ExecuteAllCommandGroups();
			}
		}

		private void OnEventEnterSkill()
		{
			// Objects in the helper's hide list stay hidden while the summon performs and are
			// shown again on exit.
			m_helper.SetHideObjects(true);
		}

		void OnEventExitSkill()
		{
			// 남은 커맨드가 있다면 실행
			if (m_battleTurnJob.CommandGroupCount > 0)
			{
				m_battleTurnJob.ExecuteAllCommandGroups();
			}

			m_helper.SetHideObjects(false);

			m_isFinishedSummonedObjectAction = true;
		}

		void SetSummonedObject(SmonComponent smon)
		{
			m_smon = smon;
			// ClearSummonedObject removes these same handlers, so each subscription here is undone
			// there.
			m_smon.OnEventEffect += OnEventEffect;
			m_smon.OnEventEnterSkill += OnEventEnterSkill;
			m_smon.OnEventExitSkill += OnEventExitSkill;
		}

		private void ClearSummonedObject()
		{
			if (m_smon != null)
			{
				m_smon.OnEventEffect -= OnEventEffect;
				m_smon.OnEventEnterSkill -= OnEventEnterSkill;
				m_smon.OnEventExitSkill -= OnEventExitSkill;
				m_smon = null;
			}
		}

		void SetSummonedObjectActionCommand(CommandSummonedObjectAction command)
		{
			if (m_commandSummonedObjectAction != null)
			{
				// A second action command is only logged; it still replaces the first one.
				DalnoTix.LogError("error SetSummonedObjectActionCommand : CommandSummonedObjectAction is already exist.");
			}

			m_commandSummonedObjectAction = command;

			m_battleObjectManager.LoadSummonedObject(m_commandSummonedObjectAction.SummonedCreatureID);
			SetSummonedObject(m_battleObjectManager.GetSummonedObject());
			m_smon.SetShowObject(false);

			// Only the first enemy is used; with no enemies TargetObject is not changed.
			foreach (var eachEnemy in m_battleObjectManager.GetEnemyObjects())
			{
				m_smon.TargetObject = eachEnemy;
				break;
			}
		}

		void AppearSummonedObject()
		{
			if (m_smon != null)
			{
				m_smon.SetShowObject(true);
			}

			m_fadeTimer.SetFinishDelegate(StartProcess);
			m_fadeTimer.Start(LoadSummonedObjectDuration);
		}

		void StartProcess()
		{
			m_invokedEffectEventCount = 0;

			if (m_commandSummonedObjectAction != null)
			{
				m_maxEffectEventCount = m_smon.SkillEffectNum;
				m_commandExecuter.ExecuteCommand(m_commandSummonedObjectAction);
			}
			else
			{
				m_maxEffectEventCount = 0;
				m_isFinishedSummonedObjectAction = true;
				DalnoTix.LogError("battle turn job summon execute : command summoned object action is null.");
			}

			// A mismatch between animation effects and command groups is only logged; the flush
			// rule in OnEventEffect absorbs extra groups.
			if (m_maxEffectEventCount != m_battleTurnJob.CommandGroupCount)
			{
				DalnoTix.LogError("[" + (m_smon != null ? m_smon.name : "null") + "] : Animaion_Effect_Count(" + m_maxEffectEventCount + ") != Skill_Effect_Count(" +
					m_battleTurnJob.CommandGroupCount + ")");
			}

			// No groups means nothing to release; groups but no action means no effect events will
			// come, so they run at once.
			if (m_battleTurnJob.CommandGroupCount == 0)
			{
				m_battleTurnJob.WaitFinish();
			}
			else if (m_commandSummonedObjectAction == null)
			{
				m_battleTurnJob.ExecuteAllCommandGroups();
			}
		}
	}
}
