/*
 * Groups the commands of one skill step, keeping one BattleTurnJobSkillBattleObject per acting
 * battle object and routing incoming commands to whichever was picked last. A CommandUseSkill
 * selects or creates that per-actor object, and later commands go to it, except Defeat commands,
 * which are held back. Each Damage command gets two callbacks: one tells it whether it is the last
 * pending damage and, if so, hands it the held Defeat commands; the other hands out boss total
 * damage values in ascending order. Execute starts every per-actor object, and Update drives them
 * until all are finished. All per-actor objects share one ModifyIntStat queue.
 */
using System.Collections.Generic;

namespace ProjectRpg
{
	internal class BattleTurnJobSkillStep
	{
		readonly IBattleObjectManager m_battleObjectManager;
		readonly IBattleSceneUI m_battleSceneUI;
		readonly WorldType m_worldType;

		/// <summary>
		/// Passed to every BattleTurnJobSkillBattleObject created in ProcessNewCommandUseSkill, so
		/// all actors of this step share one queue.
		/// </summary>
		ModifyIntStatCommandQueue m_modifyIntStatCommandQueue = new ModifyIntStatCommandQueue();
		readonly List<BattleTurnJobSkillBattleObject> m_jobSkillBattleObjectList;
		BattleTurnJobSkillBattleObject m_curSkillBattleObject;
		readonly List<CommandDamage> m_damageList = new List<CommandDamage>();
		readonly List<CommandDefeat> m_defeatList = new List<CommandDefeat>();
		/// <summary>
		/// Boss total damage reported by each Damage command in arrival order; sorted in Execute
		/// and consumed from the front by OnPopBossTotalDamage.
		/// </summary>
		readonly List<int> m_bossTotalDamageList = new List<int>();
		/// <summary>
		/// Largest reported boss total damage, returned once the list above is used up.
		/// </summary>
		int m_bossTotalDamage;

		public BattleTurnJobSkillStep(IBattleObjectManager battleObjectManager, IBattleSceneUI battleSceneUI, WorldType worldType, CommandUseSkill commandUseSkill)
		{
			m_battleObjectManager = battleObjectManager;
			m_battleSceneUI = battleSceneUI;
			m_worldType = worldType;

			m_jobSkillBattleObjectList = new List<BattleTurnJobSkillBattleObject>();
			m_curSkillBattleObject = null;

			// SkillStep is set before ProcessNewCommandUseSkill, so the step check there compares
			// the first command with itself and does not log.
			SkillStep = commandUseSkill.SkillStep;

			State = BattleTurnJobState.ReceiveCommands;

			ProcessNewCommandUseSkill(commandUseSkill);
		}

		public BattleTurnJobState State
		{
			get;
			private set;
		}

		public int SkillStep
		{
			get;
			private set;
		}

		public void Clear()
		{
			State = BattleTurnJobState.ReceiveCommands;

			m_curSkillBattleObject = null;

			m_modifyIntStatCommandQueue.Clear();
			for (int i = 0; i < m_jobSkillBattleObjectList.Count; ++i)
			{
				m_jobSkillBattleObjectList[i].Clear();
			}
			m_jobSkillBattleObjectList.Clear();
			m_damageList.Clear();
			m_defeatList.Clear();
			m_bossTotalDamageList.Clear();
			m_bossTotalDamage = 0;
		}

		public void ProcessTurnStep(int actorHandle)
		{
			BattleTurnJobSkillBattleObject battleJobSkillQueue = GetJobSkillQueue(actorHandle);
			if (battleJobSkillQueue == null)
			{
				DalnoTix.LogError("failed process turn step : not found BattleTurnJobSkillBattleObject [handle(" + actorHandle + ")]");
				return;
			}

			// Later AddTurnCommand calls go to this actor's object until another actor is
			// selected.
			m_curSkillBattleObject = battleJobSkillQueue;
			m_curSkillBattleObject.ProcessTurnStep();
		}

		public void AddTurnCommand(CommandInfo command)
		{
			switch (command.CommandID)
			{
				case CommandID.SummonedObjectAction:
					DalnoTix.LogError("not allowed command : " + command.CommandID);
					return;

                case CommandID.UseSkill:
					ProcessNewCommandUseSkill(command as CommandUseSkill);
					break;
				default:
					{
						// A ModifyIntStat command is queued here and also forwarded to the current
						// object below, because it is not a Defeat.
						if (command.CommandID == CommandID.ModifyIntStat)
						{
							m_modifyIntStatCommandQueue.EnqueueModifyIntStatCommand(command as CommandModifyIntStat);
						}

						if (command.CommandID == CommandID.Defeat)
						{
							// Defeat commands are held back and delivered either by the last
							// Damage command's callback or in Execute.
							m_defeatList.Add(command as CommandDefeat);
						}
						else
						{
							m_curSkillBattleObject.AddTurnCommand(command);
						}

						if (command.CommandID == CommandID.Damage)
						{
							CommandDamage damageCommand = command as CommandDamage;
							damageCommand.SetLastDamageCheckFunc(OnCheckLastDamageCommand);
							damageCommand.SetGetBossTotalDamageFunc(OnPopBossTotalDamage);
							m_damageList.Add(damageCommand);
							
							// Example: inputs 300, 100, 200 give the list [300, 100, 200] and a
							// maximum of 300.
							m_bossTotalDamageList.Add(damageCommand.InputedBossTotalDamage);
							if (m_bossTotalDamage < damageCommand.InputedBossTotalDamage)
							{
								m_bossTotalDamage = damageCommand.InputedBossTotalDamage;
							}
						}
					}
					break;
			}
		}

		public void Execute()
		{
			// With no Damage commands, no last-damage callback will hand over the Defeat commands,
			// so they are given to the last selected actor here instead.
			if (m_curSkillBattleObject != null && m_damageList.Count == 0)
			{
				foreach (var command in m_defeatList)
				{
					m_curSkillBattleObject.AddTurnCommand(command);
				}
			}

			// Clearing the current object ends command routing for this step.
			m_curSkillBattleObject = null;
			State = BattleTurnJobState.Execute;

			// Ascending order, so the example list becomes [100, 200, 300] and the smallest value
			// is handed out first.
			m_bossTotalDamageList.Sort();

			for (int i = 0; i < m_jobSkillBattleObjectList.Count; ++i)
			{
				m_jobSkillBattleObjectList[i].Execute();
			}
		}

		public void Update()
		{
			switch (State)
			{
				case BattleTurnJobState.Execute:
				case BattleTurnJobState.WaitFinish:
					// Finish is set only when every per-actor object reports IsFinished; with an
					// empty list the first Update finishes at once.
					bool isFinish = true;
					for (int i = 0; i < m_jobSkillBattleObjectList.Count; ++i)
					{
						BattleTurnJobSkillBattleObject battleJobSkillQueue = m_jobSkillBattleObjectList[i];
						if (battleJobSkillQueue.IsFinished)
						{
							continue;
						}

						battleJobSkillQueue.Update();
						isFinish = false;
					}

					if (isFinish)
					{
						State = BattleTurnJobState.Finish;
					}
					break;
			}
		}

		/// <summary>
		/// Each call removes one command from the pending list; with three Damage commands, only
		/// the third call empties it, returns true and passes that command all held Defeats. A
		/// repeated call for a command already removed leaves the count unchanged.
		/// </summary>
		private bool OnCheckLastDamageCommand(CommandDamage command)
		{
			m_damageList.Remove(command);
			bool isLastDamageCommand = (m_damageList.Count == 0);
			if (isLastDamageCommand)
			{
				command.SetCommandDefeats(m_defeatList.ToArray());
			}
			return isLastDamageCommand;
		}

		/// <summary>
		/// With the sorted [100, 200, 300], calls return 100, 200, 300, and then 300 (the maximum)
		/// for every further call.
		/// </summary>
		private int OnPopBossTotalDamage()
		{
			if (m_bossTotalDamageList.Count > 0)
			{
				int bossTotalDamage = m_bossTotalDamageList[0];
				m_bossTotalDamageList.RemoveAt(0);
				return bossTotalDamage;
			}

			return m_bossTotalDamage;
		}

		void ProcessNewCommandUseSkill(CommandUseSkill skillCommand)
		{
			// A mismatched step is only logged; the command is still processed.
			if (this.SkillStep != skillCommand.SkillStep)
			{
				DalnoTix.LogError("error ProcessNewCommandUseSkill : invalid skill step : SkillStep(" + this.SkillStep + ") != NewCommandSkillStep(" + skillCommand.SkillStep + ")");
			}

			// One object per owner handle: a second skill from the same actor is appended to its
			// existing object instead of creating another.
			m_curSkillBattleObject = GetJobSkillQueue(skillCommand.OwnerHandle);
			if (m_curSkillBattleObject == null)
			{
				m_curSkillBattleObject = new BattleTurnJobSkillBattleObject(m_battleObjectManager, m_battleSceneUI, m_modifyIntStatCommandQueue, m_worldType, skillCommand);
				m_jobSkillBattleObjectList.Add(m_curSkillBattleObject);
			}
			else
			{
				m_curSkillBattleObject.CreateNewBattleTurnJobSkill(skillCommand);
			}
		}

		/// <summary>
		/// Linear search returning the first object owned by the handle, or null if there is none.
		/// </summary>
		BattleTurnJobSkillBattleObject GetJobSkillQueue(int handle)
		{
			for (int i = 0; i < m_jobSkillBattleObjectList.Count; ++i)
			{
				if (m_jobSkillBattleObjectList[i].OwnBattleObjectHandle == handle)
				{
					return m_jobSkillBattleObjectList[i];
				}
			}
			return null;
		}
	}
}
