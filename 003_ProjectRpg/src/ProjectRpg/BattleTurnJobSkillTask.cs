/*
 * Runs one actor's skill use: it holds the CommandUseSkill and passes every other command to an
 * inner BattleTurnJob, where ProcessTurnStep starts a new command group. Each ProcessTurnStep also
 * opens a new TargetInfo, so targets of Damage, Recovery, Revive and AddBuff commands are recorded
 * per step and sorted into ally and enemy sets relative to the caster, which IsSingleTarget reads.
 * Execute fires the skill command, and each OnEventEffect executes one group; once the battle
 * object's effect count is reached, all remaining groups run at once. Finish needs both the inner
 * job finished and an exit-skill signal.
 */
using System.Collections.Generic;

namespace ProjectRpg
{
	public class BattleTurnJobSkillTask
	{
		public class TargetInfo
		{
			/// <summary>
			/// Damage targets and buff-like targets are kept apart; duplicates are kept in both
			/// lists.
			/// </summary>
			readonly List<int> m_damageTargetList = new List<int>();
			readonly List<int> m_buffTargetList = new List<int>();

			public TargetInfo()
			{
			}

			public IEnumerable<int> DamageTargets { get { return m_damageTargetList; } }
			public IEnumerable<int> BuffTargets { get { return m_buffTargetList; } }
			/// <summary>
			/// Lazily yields all damage targets, then all buff targets, reading the live lists on
			/// each enumeration.
			/// </summary>
			public IEnumerable<int> Targets
			{
				get
				{
					foreach (var target in m_damageTargetList)
						yield return target;

					foreach (var target in m_buffTargetList)
						yield return target;
				}
			}

			public void Clear()
			{
				m_damageTargetList.Clear();
				m_buffTargetList.Clear();
			}

			public void AddDamageTarget(int target)
			{
				m_damageTargetList.Add(target);
			}

			public void AddBuffTarget(int target)
			{
				m_buffTargetList.Add(target);
			}
		}

		readonly IBattleObjectManager m_battleObjectManager;
		readonly IBattleCommandExecuter m_commandExecuter;
		readonly WorldType m_worldType;

		readonly BattleTurnJob m_battleTurnJob;
		BattleObjectComponent m_battleObject;
		CommandUseSkill m_commandUseSkill;
		/// <summary>
		/// Gate for Finish: set by OnEventExitSkillState, by OnEventExitSkill when the skill camera
		/// is not used, or by Execute when there is no skill command.
		/// </summary>
		bool m_isExitSkillState;
		/// <summary>
		/// Effect event count for the skill slot; reaching it flushes any command groups still
		/// left.
		/// </summary>
		int m_maxEffectEventCount;
		int m_invokedEffectEventCount;

		/// <summary>
		/// TargetInfo of the latest ProcessTurnStep; while it is null, targets of incoming commands
		/// are not recorded.
		/// </summary>
		TargetInfo m_receiveTargetInfo;
		readonly List<TargetInfo> m_targetInfoList = new List<TargetInfo>();

		/// <summary>
		/// Sets count distinct handles, so hitting the same target twice counts once.
		/// </summary>
		readonly HashSet<int> m_hashAllyTargetSet = new HashSet<int>();
		readonly HashSet<int> m_hashEnemyTargetSet = new HashSet<int>();

		public BattleTurnJobSkillTask(IBattleObjectManager battleObjectManager, IBattleCommandExecuter commandExecuter, WorldType worldType, CommandUseSkill commandUseSkill)
		{
			m_battleObjectManager = battleObjectManager;
			m_commandExecuter = commandExecuter;
			m_worldType = worldType;

			m_battleTurnJob = new BattleTurnJob(m_commandExecuter);

			// The skill command goes through AddTurnCommand, which routes it to SetSkillCommand.
			AddTurnCommand(commandUseSkill);
		}

		public BattleTurnJobState State
		{
			get;
			private set;
		}

		int CommandSkillSlotIndex
		{
			get
			{
				// -1 when there is no skill command, for example after SetSkillCommand rejected
				// it.
				if (m_commandUseSkill == null)
				{
					return -1;
				}

				return m_commandUseSkill.SkillSlot;
			}
		}

		public bool IsSingleTarget
		{
			get
			{
				// Example: an Enemy skill hitting handles 5 and 5 has one distinct enemy and is
				// single; 5 and 7 gives two and is not. No targets counts as single; any other
				// target type returns false.
				switch (SkillTargetType)
				{
					case SkillTargetType.Ally:
					case SkillTargetType.AllyCorpse:
					case SkillTargetType.Me:
						return (m_hashAllyTargetSet.Count <= 1);

					case SkillTargetType.Enemy:
					case SkillTargetType.EnemyCorpse:
						return (m_hashEnemyTargetSet.Count <= 1);
				}
				return false;
			}
		}

		public SkillTargetType SkillTargetType
		{
			get;
			private set;
		}

		public int SkillStep
		{
			get
			{
				if (m_commandUseSkill == null)
				{
					return -1;
				}

				return m_commandUseSkill.SkillStep;
			}
		}

		public void Clear()
		{
			State = BattleTurnJobState.ReceiveCommands;
			this.SkillTargetType = SkillTargetType.None;

			m_isExitSkillState = false;
			m_commandUseSkill = null;
			m_maxEffectEventCount = 0;
			m_invokedEffectEventCount = 0;

			ClearBattleObject();
			m_battleTurnJob.Clear();

			for (int i = 0; i < m_targetInfoList.Count; ++i)
			{
				m_targetInfoList[i].Clear();
			}
			m_targetInfoList.Clear();

			m_hashAllyTargetSet.Clear();
			m_hashEnemyTargetSet.Clear();
		}

		public void ProcessTurnStep()
		{
			m_battleTurnJob.ProcessTurnStep();

			// TargetInfo indexes follow the order of ProcessTurnStep calls, so GetTargetInfo(0) is
			// the first step's targets.
			m_receiveTargetInfo = new TargetInfo();
			m_targetInfoList.Add(m_receiveTargetInfo);
		}

		public void AddTurnCommand(CommandInfo command)
		{
			switch (command.CommandID)
			{
				case CommandID.SummonedObjectAction:
					DalnoTix.LogError("not allowed command : " + command.CommandID);
					return;

                case CommandID.UseSkill:
					SetSkillCommand(command as CommandUseSkill);
					break;
				default:
					{
						m_battleTurnJob.AddTurnCommand(command);
						// Every forwarded command goes to the inner job; AddTargetHandle decides
						// on its own whether it names a target.
						AddTargetHandle(command.CommandID, command.TargetHandle);
					}
					break;
			}
		}

		public void Execute()
		{
			DalnoTix.Assert(State == BattleTurnJobState.ReceiveCommands, "BattleTurnJobSkill Play : invalid job state : " + State);
			State = BattleTurnJobState.Execute;

			m_invokedEffectEventCount = 0;
			if (m_commandUseSkill != null)
			{
                // Effect count is read from the caster for the skill slot stored in the command.
                m_maxEffectEventCount = m_battleObject.GetSkillEffectEventCount(CommandSkillSlotIndex);
				DalnoTix.Log("BattleTurnJobSkillTask Execute UseSkill : AnimationEffectCount(" + m_maxEffectEventCount + ")", false);
				m_commandExecuter.ExecuteCommand(m_commandUseSkill);
				m_isExitSkillState = false;

                // With no command groups there is nothing for effect events to release, so the
                // inner job goes straight to waiting and Update can move this task on.
                if (m_battleTurnJob.CommandGroupCount == 0)
				{
					m_battleTurnJob.WaitFinish();
				}
			}
			else
			{
				// Without a skill command no animation events will arrive, so all groups are run
				// now and the exit flag is set so Finish can be reached.
				DalnoTix.LogError("battle turn job skill execute : command use skill is null.");
				m_maxEffectEventCount = 0;
				m_isExitSkillState = true;
				m_battleTurnJob.ExecuteAllCommandGroups();
			}
		}

		public void WaitFinish()
		{
			State = BattleTurnJobState.WaitFinish;
		}

		public void Update()
		{
			m_battleTurnJob.Update();

			switch (State)
			{
				case BattleTurnJobState.Execute:
					// Moves to WaitFinish once the inner job has executed all its groups.
					if (m_battleTurnJob.IsFinishedExecute)
					{
						WaitFinish();
					}
					break;
				case BattleTurnJobState.WaitFinish:
					if (m_battleTurnJob.State == BattleTurnJobState.Finish && m_isExitSkillState)
					{
						State = BattleTurnJobState.Finish;
					}
					break;
			}
		}

		public TargetInfo GetTargetInfo(int index)
		{
			if (index < 0 || index >= m_targetInfoList.Count)
			{
				return null;
			}

			return m_targetInfoList[index];
		}

		public void OnEventEffect()
		{
			if (State != BattleTurnJobState.Execute)
			{
				DalnoTix.LogError(UnityEngine.Time.time + ". job skill . on event effect : state is not Execute State. : State(" + State + ") : " + m_battleObject.gameObject.name, true);
				return;
			}

			m_battleTurnJob.ExecuteCommandGroup();
			++m_invokedEffectEventCount;

			// Example: effect count 2 and four groups; the first event runs group one, the second
			// runs group two and, with 2 >= 2, the last two at once. With count 0 the first event
			// runs one group and then flushes the rest.
			if (State == BattleTurnJobState.Execute && m_invokedEffectEventCount >= m_maxEffectEventCount &&
				m_battleTurnJob.CommandGroupCount > 0)
			{
				m_battleTurnJob.ExecuteAllCommandGroups();
			}
		}

		public void OnEventEnterSkill()
		{
		}

		public void OnEventExitSkill()
		{
			// 남은 커맨드가 있다면 실행
			if (m_battleTurnJob.CommandGroupCount > 0)
			{
				m_battleTurnJob.ExecuteAllCommandGroups();
			}

			// When the skill camera is used, finishing waits for OnEventExitSkillState instead.
			if (m_commandUseSkill.IsUseSkillCamera == false)
			{
				m_isExitSkillState = true;
			}
		}

		public void OnEventExitSkillState()
		{
			m_isExitSkillState = true;
		}

		void SetBattleObject(BattleObjectComponent battleObject)
		{
			m_battleObject = battleObject;
		}

		void ClearBattleObject()
		{
			if (m_battleObject != null)
			{
				m_battleObject = null;
			}
		}

		/// <summary>
		/// Only the first skill command is accepted; later ones are logged and ignored.
		/// </summary>
		void SetSkillCommand(CommandUseSkill skillCommand)
		{
			if (m_commandUseSkill != null)
			{
				DalnoTix.LogError("error SetSkillCommand : CommandUseSkill is already exist.");
				return;
			}

			m_commandUseSkill = skillCommand;
			// The task is registered on the command before the caster lookup, which can still
			// reject it.
			m_commandUseSkill.SetBattleTurnJobSkillTask(this);
			SetBattleObject(m_battleObjectManager.GetBattleObjectComponent(skillCommand.OwnerHandle));
			if (m_battleObject == null)
			{
				DalnoTix.LogError("failed SetSkillCommand : not found battle object : OwnerHandle(" + skillCommand.OwnerHandle + ")");
				m_commandUseSkill = null;
				return;
			}

			// The target type comes from game data for the caster's character and skill slot; on
			// failure SkillTargetType keeps its previous value.
			SkillID skillID = Singleton<GameData>.Instance.GetCharacterSkillID(m_battleObject.CharacterID, skillCommand.SkillSlot);
			if (skillID != SkillID.None)
			{
				SkillData skillData = Singleton<GameData>.Instance.GetSkillData(skillID);
				this.SkillTargetType = skillData.SkillTargetType;
			}
			else
			{
				DalnoTix.LogError("failed SetSkillCommand ChrID(" + m_battleObject.CharacterID + "), SkillSlot(" + skillCommand.SkillSlot + ")");
				m_commandUseSkill = null;
				ClearBattleObject();
			}
		}

		void AddTargetHandle(CommandID commandID, int targetHandle)
		{
			// Negative handles, and commands arriving before the first ProcessTurnStep, are
			// ignored.
			if (targetHandle < 0 || m_receiveTargetInfo == null)
			{
				return;
			}

			bool isTarget = false;
			switch (commandID)
			{
				case CommandID.Damage:
					isTarget = true;
					m_receiveTargetInfo.AddDamageTarget(targetHandle);
					break;
				case CommandID.Recovery:
				case CommandID.Revive:
				case CommandID.AddBuff:
					isTarget = true;
					m_receiveTargetInfo.AddBuffTarget(targetHandle);
					break;
			}

			// Ally or enemy sorting needs the caster; if it is missing, target lists still fill
			// but the sets stay empty.
			if (isTarget && m_battleObject != null)
			{
				BattleObjectComponent targetBattleObject = m_battleObjectManager.GetBattleObjectComponent(targetHandle);
				if (targetBattleObject != null)
				{
					if (BattleObjectComponent.IsAlly(m_battleObject, targetBattleObject))
					{
						if (!m_hashAllyTargetSet.Contains(targetHandle))
						{
							m_hashAllyTargetSet.Add(targetHandle);
						}
					}
					else
					{
						if (!m_hashEnemyTargetSet.Contains(targetHandle))
						{
							m_hashEnemyTargetSet.Add(targetHandle);
						}
					}
				}
			}
		}
	}
}
