/*
 * Runs a turn-based battle over a series of stages as a state machine that outside code drives.
 * Setup calls (Initialize, CreateStage, academy and summon data, character creation) fill a player
 * group that lasts the whole battle and one enemy group per stage. StartBattle and StartStage then
 * rebuild the shared character list and handle dictionary that every later query and visit reads.
 * Update advances the Initiative and Process*Complete states, while each Wait* state is left only
 * through its Notify* call, UseSkill or TrySummonCreature. Each turn goes initiative, pre-turn,
 * action (player input, AI, provoke or summon), post-turn and end of turn, which checks stage
 * clear, victory or failure and reports each step to BattleProcessor's receiver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace GameLogic
{
    [System.Serializable]	// 덤프를 뜨기위해 필요함
    public class Dungeon : IDungeonAccessor
    {
        /// <summary>
        /// Upper bound applied only to the boss damage total in AddBossEnemyDamage; the player and
        /// enemy totals have no cap.
        /// </summary>
        private const int MaxGuildDungeonScore = 11000000;

        /// <summary>
        /// Update handles only Initiative, ProcessPreTurnComplete and ProcessPostTurnComplete. The
        /// other states stay as they are until a Notify* method, UseSkill or TrySummonCreature
        /// moves them on, or a stage or battle ends.
        /// </summary>
        public enum State
        {
            None,					// 초기상태		=> Stage
            Stage,					// 스테이지			=> Initiative

            WaitProcessPreTurnComplete,	// 턴시작 처리 이벤트 대기 => ProcessPreTurnComplete
            ProcessPreTurnComplete,		// 턴시작 처리

            WaitProcessPostTurnComplete,	// 턴종료 처리 이벤트 대기 => ProcessPostTurnComplete
            ProcessPostTurnComplete,		// 턴종료 처리

            WaitProcessStartStageComplete,	// 스테이지 시작처리 이벤트 대기	=> Initiative
            Initiative,				// 턴 결정		=> Turn

            Turn,					// 턴시작		=> WaitUseSkill

            WaitUseSkill,				// 스킬사용 이벤트 대기		=> WaitTurnComplete

            WaitTurnComplete,			// 턴종료 이벤트 대기		=> Initiative, Turn, Stage, Fail

            WaitProcessSummonComplete,	// 소환수 소환 이벤트 대기	=> Intiative, Stage

            Fail,					// 실패
        }

        /// <summary>
        /// Counts successful summons in SummonCreature. Initialize sets it and the two turn
        /// counters back to zero.
        /// </summary>
        public int SummonCount { get; private set; }
        /// <summary>
        /// Incremented in ProcessPostTurnComplete only, so a turn owner found dead in the pre-turn
        /// check skips post-turn processing and is not counted.
        /// </summary>
        public int PlayerTurnCount { get; private set; }
        public int EnemyTurnCount { get; private set; }

        /// <summary>
        /// Survives across stages; StartStage re-adds its members to the character list for every
        /// stage, including members that are already dead.
        /// </summary>
        private CharacterGroup m_playerGroup = new CharacterGroup();

        /// <summary>
        /// Refers to the current stage's entry in m_stageList after StartStage, so it is not a
        /// separate copy.
        /// </summary>
        private CharacterGroup m_enemyGroup = new CharacterGroup();

        /// <summary>
        /// One enemy group per stage index, created empty by CreateStage and filled through
        /// AddEnemyCharacter; IsFinalStage compares CurStageID with its last index.
        /// </summary>
        [SerializeField]
        private List<CharacterGroup> m_stageList = new List<CharacterGroup>();

        /// <summary>
        /// Lookup by handle for the current stage only. It is kept in step with m_characterList by
        /// AddCharacter and DeleteCharacter and cleared by StartStage.
        /// </summary>
        private Dictionary<int, DAGameObject> m_characterDictionary = new Dictionary<int, DAGameObject>();

        /// <summary>
        /// Players first, in group order, then the current stage's enemies. This order decides
        /// initiative ties and the order of every VisitObjects and FilterObjects pass.
        /// </summary>
        [SerializeField]
        private List<DAGameObject> m_characterList = new List<DAGameObject>();


        /// <summary>
        /// Character whose turn is being processed; ProcessEndTurn sets it back to null before
        /// returning to Initiative.
        /// </summary>
        private DAGameObject m_turnOwner;

        public State CurState { get; private set; }

        /// <summary>
        /// Holds the academy attributes per element and side, plus the leader-skill buffs that
        /// ProcessEnterStage rebuilds on each stage entry.
        /// </summary>
        [SerializeField]
        private DungeonGlobalBuffList m_dungeonGlobalBuffList = new DungeonGlobalBuffList();

        /// <summary>
        /// Passed to OnStageStart so the receiver knows which creature was set, or None if
        /// SetSummonedCreature never succeeded.
        /// </summary>
        private SecureEnum<SummonedCreatureID> m_summonedCreatureID = SummonedCreatureID.None;
        private DAGameObject m_summonedCreature;
        /// <summary>
        /// Assigned here but never read in this class; the reservation flag actually in use is
        /// IsReservedSummonCreature.
        /// </summary>
        private SecureBool IsRequestSummonCreature = false;

        private DungeonID m_dungeonID;
        private WorldType m_worldType;
        private bool m_isBossDungeon;
        public SecureBool IsAIAuto { get; private set; }
        public SecureBool IsNPCNoDeath { get; set; }
        /// <summary>
        /// Positions in the preferred order of auto-targeting on boss stages;
        /// GetAutoTargetOrderInBoss returns the index of a position in this array.
        /// </summary>
        private int[] m_AutoTargetIndexList = new int[0];

        /// <summary>
        /// Toggled by TrySummonCreature outside the WaitUseSkill state and used at the next
        /// pre-turn completion, where a successful summon clears it.
        /// </summary>
        public SecureBool IsReservedSummonCreature { get; private set; }

        private SecureInteger m_totalPlayerDamage = 0;
        private SecureInteger m_totalEnemyDamage = 0;
        private SecureInteger m_totalBossEnemyDamage = 0;
        private SecureFloat m_ArenaTurnCount = 0.0f;

        /// <summary>
        /// Deferred actions a skill queues; ProcessUseSkill resets it and runs its four phases
        /// after each skill.
        /// </summary>
        private LazyBehaviour m_lazyBehaviour = new LazyBehaviour();

        /// <summary>
        /// Set to -1 by Initialize; other code writes it through the public setter.
        /// </summary>
        public int AutoTargetHandle { get; set; }
        public int CurStageID { get; private set; }
        public int StageCount { get { return m_stageList.Count; } }

        public Dungeon()
        {
            IsAIAuto = false;
            IsNPCNoDeath = false;
            IsReservedSummonCreature = false;
        }

        public int GetAutoTargetHandle()
        {
            return AutoTargetHandle;
        }

        /// <summary>
        /// Works only for DayOfWeek and Devil worlds on the final stage, and only for a living or
        /// dead NPC currently in the dictionary. Example: with the list [2, 0, 1], an NPC at
        /// position 0 gives 1; a position not in the list, or any other case, gives -1.
        /// </summary>
        public int GetAutoTargetOrderInBoss(int handle)
        {
            if (m_worldType != WorldType.DayOfWeek && m_worldType != WorldType.Devil) // 마수, 데이림둥절
                return -1;

            if (!IsFinalStage())
                return -1;

            DAGameObject obj = GetCharacter(handle);

            if (null == obj || false == obj.GetComponent<GocTeamAttribute>().IsNpc)
                return -1;

            int outIndex = 0;
            int tempIndex = obj.GetComponent<GocEntity>().Position;

            foreach (int index in m_AutoTargetIndexList)
            {
                if (tempIndex == index)
                    return outIndex;

                outIndex++;
            }

            return -1;
        }

        public Buff[] GetDungeonGlobalBuffs(DAGameObject target)
        {
            return m_dungeonGlobalBuffList.GetDungeonGlobalBuffs(target);
        }

        /// <summary>
        /// Turns the skill camera off for the whole arena and for the last stage of a boss dungeon;
        /// everything else gets true.
        /// </summary>
        public bool IsUseSkillCamera()
        {
            // 던전의 보스마지막판만 봉인
            if (m_isBossDungeon && IsFinalStage())
                return false;

            // 아레나 일땐 보스 스킬 나오지 않게
            if (m_worldType == WorldType.Arena)
                return false;

            return true;
        }

        public int GetTotalPlayerDamage()
        {
            return m_totalPlayerDamage;
        }
        public void AddPlayerDamage(int damage)
        {
            m_totalPlayerDamage = m_totalPlayerDamage + damage;
        }

        public int GetTotalEnemyDamage()
        {
            return m_totalEnemyDamage;
        }

        public void AddEnemyDamage(int damage)
        {
            m_totalEnemyDamage = m_totalEnemyDamage + damage;
        }

        public int GetTotalBossEnemyDamage()
        {
            return m_totalBossEnemyDamage;
        }

        /// <summary>
        /// Example: a total of 10,999,000 plus 5,000 is first stored as 11,004,000 and then clamped
        /// back to MaxGuildDungeonScore.
        /// </summary>
        public void AddBossEnemyDamage(int damage)
        {
            m_totalBossEnemyDamage = m_totalBossEnemyDamage + damage;

			if(m_totalBossEnemyDamage > MaxGuildDungeonScore)
				m_totalBossEnemyDamage = MaxGuildDungeonScore;
        }

        public LazyBehaviour GetLazyBehaviour()
        {
            return m_lazyBehaviour;
        }

        /// <summary>
        /// Calls the effect, skill and additional-effect calculator setups, then empties the player
        /// group, stages and character lookups. Stage ID -1 and state None mean no stage is running
        /// until StartBattle. The summoned creature, world type, dungeon ID and academy data keep
        /// their earlier values.
        /// </summary>
        public void Initialize()
        {
            EffectFactory.Initialize();
            SkillFactory.Initialize();
            AdditionalSkillEffectCalculator.Initialize();

            m_playerGroup.Initialize();
            m_stageList.Clear();
            m_characterDictionary.Clear();
            m_characterList.Clear();

            CurStageID = -1;
            CurState = State.None;

            m_turnOwner = null;
            AutoTargetHandle = -1;

            SummonCount = 0;
            PlayerTurnCount = 0;
            EnemyTurnCount = 0;
            m_totalPlayerDamage = 0;
            m_totalEnemyDamage = 0;
            m_totalBossEnemyDamage = 0;

            m_ArenaTurnCount = 0.0f;
        }

        /// <summary>
        /// Must run before characters are created, because CreateCharacter reads the academy
        /// attribute for a character's element when it builds the character. Each of the five
        /// elements gets its own attribute from the same data, stored under the given side flag.
        /// </summary>
        public void SetAcademyData(AcademyTechnicData[] datas, bool isNpc = false)
        {
            AttributeEffectData academyAttribute = CharacterAttributeCalculator.CalcAcademyTechnicCharacterAttribute(datas, ElementalType.Fire);
            m_dungeonGlobalBuffList.SetAcademyAttribute(ElementalType.Fire, isNpc, academyAttribute);

            academyAttribute = CharacterAttributeCalculator.CalcAcademyTechnicCharacterAttribute(datas, ElementalType.Water);
            m_dungeonGlobalBuffList.SetAcademyAttribute(ElementalType.Water, isNpc, academyAttribute);

            academyAttribute = CharacterAttributeCalculator.CalcAcademyTechnicCharacterAttribute(datas, ElementalType.Wind);
            m_dungeonGlobalBuffList.SetAcademyAttribute(ElementalType.Wind, isNpc, academyAttribute);

            academyAttribute = CharacterAttributeCalculator.CalcAcademyTechnicCharacterAttribute(datas, ElementalType.Light);
            m_dungeonGlobalBuffList.SetAcademyAttribute(ElementalType.Light, isNpc, academyAttribute);

            academyAttribute = CharacterAttributeCalculator.CalcAcademyTechnicCharacterAttribute(datas, ElementalType.Dark);
            m_dungeonGlobalBuffList.SetAcademyAttribute(ElementalType.Dark, isNpc, academyAttribute);
        }

        /// <summary>
        /// On a failed creation the earlier creature and ID stay unchanged. Call this before
        /// StartBattle, which sets up the summon points and ally element count.
        /// </summary>
        public void SetSummonedCreature(SummonedCreatureID summonedCreatureID, int lv, bool isNpc)
        {
            DAGameObject summonedCreature = GameObjectFactory.CreateSummonedCreature(summonedCreatureID, lv);

            if (null == summonedCreature)
                return;

            m_summonedCreatureID = summonedCreatureID;
            m_summonedCreature = summonedCreature;
            m_summonedCreature.GetComponent<GocTeamAttribute>().IsNpc = isNpc;
        }

        /// <summary>
        /// An opponent player character is built with the NPC academy attributes and placed into
        /// stage 0's enemy group, so CreateStage must already have made at least one stage. Own
        /// characters go into the persistent player group with their deck slot.
        /// </summary>
        public bool CreatePlayerCharacter(GameCharacterData characterInfo, int handle, bool isOpponent, bool isLeader)
        {
            DAGameObject character = CreateCharacter(handle, "Player " + handle.ToString() , characterInfo.ChrID, characterInfo.SkillInfos, characterInfo.CharacterEquipmentDatas, false, false, false, false, characterInfo.Rank, characterInfo.Level, characterInfo.Strengthen, isOpponent, new CharacterAttribute());

            if (null == character)
                return false;

            if (isOpponent)
                AddEnemyCharacter(0, character, isLeader);
            else
                AddPlayerCharacter(character, isLeader, characterInfo.DeckSlotIndex);

            return true;
        }

        /// <summary>
        /// The stage index chooses which enemy group receives the character; CreateStage must have
        /// made that stage first.
        /// </summary>
        public bool CreateEnemyCharacter(int stage, int handle, ChrID chrID, bool isBoss, bool isBossImmune, bool isContiDmgImmune, bool isClearCondition, int rank, int level, int strengthen, bool isLeader, CharacterAttribute addAttr)
        {
            DAGameObject character = CreateCharacter(handle, "Enemy" , chrID, null, null, isBoss, isBossImmune, isContiDmgImmune, isClearCondition, rank, level, strengthen, false, addAttr);

            if (null == character)
                return false;

            AddEnemyCharacter(stage, character, isLeader);

            return true;
        }

        /// <summary>
        /// Returns null for chrID 0 or unknown character data, and both public creators turn that
        /// into false. The elemental type from the character data selects which academy attribute
        /// is passed to the factory.
        /// </summary>
        private DAGameObject CreateCharacter(int handle , string name, ChrID chrID, GameSkillInfo[] gameSkillInfos, CharacterEquipmentData[] characterEquipmentDatas, bool isBoss, bool isBossImmune, bool isContiDmgImmune, bool isClearCondition, int rank, int level, int strengthen, bool isNpc, CharacterAttribute addAttr)
        {
            if (chrID == 0)
                return null;

            CharacterData chrData = Singleton<GameData>.Instance.GetCharacterData(chrID);
            if (chrData == null)
                return null;

            ElementalType elemental = GameData.GetElementType(chrData);

            AttributeEffectData academyAttribute = m_dungeonGlobalBuffList.GetAcademyAttribute(elemental, isNpc);

            return GameObjectFactory.CreateCharacter(handle, name, chrData, gameSkillInfos, characterEquipmentDatas, academyAttribute, isBoss, isBossImmune, isContiDmgImmune, isClearCondition, rank, level, strengthen, addAttr);
        }

        /// <summary>
        /// DeckIndex is set only when the object has a GocAttribute; the team flag is always forced
        /// to player.
        /// </summary>
        private void AddPlayerCharacter(DAGameObject playerCharacter, bool isLeader , int deckIndex)
        {
            playerCharacter.GetComponent<GocTeamAttribute>().IsNpc = false;

            GocAttribute attribute = playerCharacter.GetComponent<GocAttribute>();
            if(attribute != null)
                attribute.DeckIndex = deckIndex;

            m_playerGroup.AddCharacter(playerCharacter, isLeader);
        }

        public void SetDungeonID(DungeonID dungeonID)
        {
            m_dungeonID = dungeonID;
        }

        public WorldType GetWorldType()
        {
            return m_worldType;
        }

        public void SetWorldType(WorldType worldType)
        {
            m_worldType = worldType;
        }

        public void SetIsBossDungeon(bool isBossDungeon)
        {
            m_isBossDungeon = isBossDungeon;
        }

        /// <summary>
        /// Replaces all stage groups, dropping any enemies already added, so this must run before
        /// CreateEnemyCharacter and opponent CreatePlayerCharacter calls.
        /// </summary>
        public void CreateStage(int stageNumber)
        {
            m_stageList.Clear();
            for (int i = 0; i < stageNumber; ++i)
                m_stageList.Add(new CharacterGroup());
        }

        /// <summary>
        /// Marks the character as NPC whether it came from enemy data or an opponent player.
        /// Returns false for an index past the stage list or a null character.
        /// </summary>
        private bool AddEnemyCharacter(int stageID, DAGameObject enemyCharacter, bool isLeader)
        {
            if (stageID >= m_stageList.Count)
                return false;

            if (null == enemyCharacter)
                return false;

            enemyCharacter.GetComponent<GocTeamAttribute>().IsNpc = true;
            m_stageList[stageID].AddCharacter(enemyCharacter, isLeader);

            return true;
        }

        /// <summary>
        /// Silently does nothing for a missing leader, a leader with no leader skill, or a leader
        /// skill type that does not match the current world type. Each of the up to three buff
        /// slots that is not None becomes a separate global buff tagged with the skill's element.
        /// </summary>
        private void ActivateLeaderSkill(DAGameObject character, bool isNpc)
        {
            if (null == character)
                return;

            GocSkill.PassiveSkill passiveSkill = character.GetComponent<GocSkill>().GetLeaderSkill();
            if (null == passiveSkill)
                return;

            if (false == CharacterAttributeCalculator.IsMatchLeaderSkillType(passiveSkill.LeaderSkillType, m_worldType))
                return;

            if (passiveSkill.BuffId != BuffID.None)
                AddLeaderBuff(character, passiveSkill.BuffId, passiveSkill.BuffLevel, passiveSkill.LeaderSkillElementalType);

            if (passiveSkill.BuffId1 != BuffID.None)
                AddLeaderBuff(character, passiveSkill.BuffId1, passiveSkill.BuffLevel1, passiveSkill.LeaderSkillElementalType);

            if (passiveSkill.BuffId2 != BuffID.None)
                AddLeaderBuff(character, passiveSkill.BuffId2, passiveSkill.BuffLevel2, passiveSkill.LeaderSkillElementalType);
        }

        /// <summary>
        /// A missing buff definition or a failed buff creation is skipped without error. The leader
        /// is both creator and owner of the buff, which then lives in the dungeon-wide list, not on
        /// the character.
        /// </summary>
        private void AddLeaderBuff(DAGameObject character, BuffID buffId, int buffLevel , ElementalType elementalType)
        {
            BuffData buffData = Singleton<GameData>.Instance.GetBuffData(buffId);
            if (buffData != null)
            {
                Buff buff = SkillFactory.CreateLeaderSkillBuff(buffData, buffLevel , 0);
                if (buff != null)
                {
                    buff.SetCreator(character);
                    buff.SetOwner(character);

                    m_dungeonGlobalBuffList.AddBuff(buff, elementalType);
                }
            }
        }

        /// <summary>
        /// Only finds characters of the current stage, because the dictionary is rebuilt on each
        /// StartStage.
        /// </summary>
        public DebugCharacterData GetDebugCharacterData(int handle)
        {
            DAGameObject character = null;
            m_characterDictionary.TryGetValue(handle, out character);
            if (null == character)
                return null;

            return character.GetComponent<GocAttribute>().GetDebugCharacterData();
        }

        /// <summary>
        /// Requires CreateStage to have made at least one stage. StartStage(0) must run first,
        /// since the ally element count below walks the character list it builds.
        /// </summary>
        public bool StartBattle(bool isFullSummonPoint)
        {
            if (m_stageList.Count <= 0)
                return false;

            ErrorReportManager.Instance().SetDungeonInfo(m_dungeonID);

            BattleProcessor.GetReceiver().OnBattleStart();

            if (false == StartStage(0))
                return false;


            // 소환몬 초기 소환포인트 추가
            if (m_summonedCreature != null)
            {
                // 영성 속성보정 재계산
                GocSummonedCreatureAttribute gocSummonedCreatureAttribute = m_summonedCreature.GetComponent<GocSummonedCreatureAttribute>();
                // Counts allies of the summoned creature in the current stage that share its
                // element. Example: three player characters of which two match gives 2.
                int equalCount = 0;
                foreach (DAGameObject characterTemp in m_characterList)
                {
                    if (characterTemp.GetComponent<GocTeamAttribute>().IsAlly(m_summonedCreature) && characterTemp.GetComponent<GocAttribute>().Elemental == gocSummonedCreatureAttribute.Elemental)
                        equalCount++;
                }
                gocSummonedCreatureAttribute.SetEqualElementalCharacterCount(equalCount);


                // Reports the summon point as it stands before the starting value below is
                // applied.
                BattleProcessor.GetReceiver().OnModifiedIntGameInfo(GameInfoType.SummonPoint, (int)m_summonedCreature.GetComponent<GocSummonedCreatureAttribute>().SummonPoint);

                // 기본 600포인트
                m_summonedCreature.GetComponent<GocSummonedCreatureBehaviour>().SetSummonPoint(600, true);

                // 디버그용
                if (isFullSummonPoint == true)
                {
                    // Replaces the 600 starting value with the maximum when the flag is set.
                    m_summonedCreature.GetComponent<GocSummonedCreatureBehaviour>().SetSummonPoint((int)BattleFormula.MaxSummonPoint, true);
                }
            }


            return true;
        }

        /// <summary>
        /// Out-of-range stage IDs return false and leave the state alone. AddCharacter uses
        /// Dictionary.Add, so two characters with the same handle in one stage throw an
        /// ArgumentException.
        /// </summary>
        public bool StartStage(int stageID)
        {
            if (stageID >= m_stageList.Count)
                return false;

            ErrorReportManager.Instance().SetStageInfo(stageID);

            CurStageID = stageID;
            CurState = State.Stage;

            // 캐릭터 리스트에 데이터 삽입
            m_characterList.Clear();
            m_characterDictionary.Clear();

            List<DAGameObject> playerCharacterList = m_playerGroup.GetCharacterList();
            int i = 0;
            foreach (DAGameObject obj in playerCharacterList)
            {
                // Positions are per side: players are numbered 0..n-1 and enemies 0..m-1, so a
                // player and an enemy can share a position.
                obj.GetComponent<GocEntity>().Position = i;
                AddCharacter(obj);
                ++i;
            }

            // From here on the enemy group is this stage's group.
            m_enemyGroup = m_stageList[stageID];

            List<DAGameObject> enemyCharacterList = m_enemyGroup.GetCharacterList();
            int j = 0;
            foreach (DAGameObject obj in enemyCharacterList)
            {
                obj.GetComponent<GocEntity>().Position = j;
                AddCharacter(obj);
                ++j;
            }

            // 스테이지 캐릭터 정보 알림
            List<ChrData> stageInfo = new List<ChrData>();
            foreach (DAGameObject obj in m_characterList)
            {
                GocAttribute attribute = obj.GetComponent<GocAttribute>();
                GocTeamAttribute teamAttribute = obj.GetComponent<GocTeamAttribute>();
                GocEntity entity = obj.GetComponent<GocEntity>();

                ChrData si = new ChrData();
                si.ChrID = attribute.ChrId;
                si.IsEnemy = teamAttribute.IsNpc;
                si.IsBoss = attribute.IsBoss;
                si.Position = entity.Position;
                si.Name = obj.GetName();
                si.Handle = obj.GetHandle();
                si.Rank = attribute.Rank;
                si.Level = attribute.Level;
                si.Hp = attribute.Hp;
                si.MaxHp = attribute.MaxHp;
                si.AttackPoint = attribute.AttackPoint;

                stageInfo.Add(si);
            }

            // The receiver is told about the stage only after the state is set, so its reply
            // through NotifyProcessStartStageFinished is accepted. The stage's entry buffs are
            // then applied in ProcessEnterStage.
            CurState = State.WaitProcessStartStageComplete;

            BattleProcessor.GetReceiver().OnStageStart(CurStageID, stageInfo.ToArray(), m_summonedCreatureID);

            ProcessEnterStage();

            return true;
        }

        /// <summary>
        /// Turning auto on while the game is waiting for player input makes the AI act for the
        /// current turn at once.
        /// </summary>
        public void SetAIMode(bool isAIAuto)
        {
            IsAIAuto = isAIAuto;
            if (CurState == State.WaitUseSkill && IsAIAuto)
            {
                ProcessAI();
            }
        }

        /// <summary>
        /// A null list is stored as an empty array so GetAutoTargetOrderInBoss can loop over it
        /// without a null check.
        /// </summary>
        public void SetAIOrderInBoss(int[] autoTargetIndexList)
        {
            if (null == autoTargetIndexList)
                m_AutoTargetIndexList = new int[0];
            else
                m_AutoTargetIndexList = autoTargetIndexList;
        }

        /// <summary>
        /// Accepted only while waiting for player input; the true flag makes ProcessUseSkill report
        /// the end of the turn-ready phase.
        /// </summary>
        public bool UseSkill(SkillID id, int targetHandle)
        {
            if (CurState != State.WaitUseSkill)
                return false;

            return ProcessUseSkill(id, targetHandle, true);
        }

        /// <summary>
        /// In WaitUseSkill the summon happens at once. In any other state it only flips the
        /// reservation, and only when a summon is currently possible; a second call cancels the
        /// reservation.
        /// </summary>
        public bool TrySummonCreature()
        {
            if (m_summonedCreature == null)
                return false;

            if (CurState == State.WaitUseSkill)
                return SummonCreature();


            GocSummonedCreatureBehaviour gocSummonedCreatureBehaviour = m_summonedCreature.GetComponent<GocSummonedCreatureBehaviour>();
            if (false == gocSummonedCreatureBehaviour.IsCanSummon())
                return false;

            IsReservedSummonCreature = !IsReservedSummonCreature;
            return true;
        }

        /// <summary>
        /// Fires the summon, then runs buff expiry and death checks. The battle then waits in
        /// WaitProcessSummonComplete; the turn owner keeps the turn and gets to act after
        /// NotifyProcessSummonFinished.
        /// </summary>
        private bool SummonCreature()
        {
            GocSummonedCreatureBehaviour gocSummonedCreatureBehaviour = m_summonedCreature.GetComponent<GocSummonedCreatureBehaviour>();
            if (false == gocSummonedCreatureBehaviour.IsCanSummon())
                return false;

            SummonCount++;
            BattleProcessor.GetReceiver().OnProcessSummonStart();

            // 광역
            gocSummonedCreatureBehaviour.Summon();

            ProcessActionComplele();

            BattleProcessor.GetReceiver().OnProcessSummonEnd();

            CurState = State.WaitProcessSummonComplete;

            return true;
        }

        public DAGameObject GetCharacter(int handle)
        {
            DAGameObject character = null;
            m_characterDictionary.TryGetValue(handle, out character);
            return character;
        }

        /// <summary>
        /// Returns a new array, so the caller may change the character list while using the result.
        /// </summary>
        public DAGameObject[] FilterObjects(Predicate<DAGameObject> match)
        {
            List<DAGameObject> componentList = new List<DAGameObject>();
            foreach (DAGameObject character in m_characterList)
            {
                bool isMatch = match(character);
                if (isMatch)
                    componentList.Add(character);
            }

            return componentList.ToArray();
        }

        public void VisitObjects(Action<DAGameObject> visitFunc)
        {
            foreach (DAGameObject character in m_characterList)
                visitFunc(character);
        }

        /// <summary>
        /// Returns false if the stage is not waiting for its start processing, for example when the
        /// call comes twice.
        /// </summary>
        public bool NotifyProcessStartStageFinished()
        {
            if (CurState != State.WaitProcessStartStageComplete)
                return false;

            CurState = State.Initiative;

            return true;
        }

        /// <summary>
        /// Ignored outside the matching wait state; the next Update then runs
        /// ProcessPreTurnComplete.
        /// </summary>
        public void NotifyProcessPreTurnFinished()
        {
            if (CurState != State.WaitProcessPreTurnComplete)
                return;

            CurState = State.ProcessPreTurnComplete;
        }

        /// <summary>
        /// Ignored outside the matching wait state; the next Update then runs
        /// ProcessPostTurnComplete.
        /// </summary>
        public void NotifyProcessPostTurnFinished()
        {
            if (CurState != State.WaitProcessPostTurnComplete)
                return;

            CurState = State.ProcessPostTurnComplete;
        }

        /// <summary>
        /// Unlike the pre- and post-turn notifications, this one starts the post-turn phase right
        /// away instead of waiting for Update.
        /// </summary>
        public bool NotifyProcessTurnFinished()
        {
            if (CurState != State.WaitTurnComplete)
                return false;

            ProcessPostTurnPhase();

            return true;
        }

        /// <summary>
        /// After the summon the stage may already be over. If it is not, the same turn owner goes
        /// on to its action without another initiative round.
        /// </summary>
        public bool NotifyProcessSummonFinished()
        {
            if (CurState != State.WaitProcessSummonComplete)
                return false;

            if (ProcessStageEnd())
                return true;

            ProcessTurnReadyStart();

            return true;
        }

        private void AddCharacter(DAGameObject character)
        {
            m_characterList.Add(character);
            m_characterDictionary.Add(character.GetHandle(), character);
        }

        /// <summary>
        /// Removes by handle from both collections; a handle missing from either one is skipped
        /// without error.
        /// </summary>
        private void DeleteCharacter(int handle)
        {
            int index = m_characterList.FindIndex((DAGameObject obj) =>
                                                  {
                                                      return obj.GetHandle() == handle;
                                                  });
            if (index != -1)
                m_characterList.RemoveAt(index);
            m_characterDictionary.Remove(handle);
        }

        private DAGameObject GetAliveCharacter(int handle)
        {
            DAGameObject character = GetCharacter(handle);
            if (null != character && character.GetComponent<GocAttribute>().IsAlive)
                return character;

            return null;
        }

        /// <summary>
        /// True when no living NPC remains, including when the stage has no NPCs at all.
        /// </summary>
        private bool IsEliminateEnemy()
        {
            foreach (DAGameObject character in m_characterList)
            {
                GocAttribute attribute = character.GetComponent<GocAttribute>();
                GocTeamAttribute teamAttribute = character.GetComponent<GocTeamAttribute>();

                if (attribute.IsAlive && teamAttribute.IsNpc)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Needs at least one character marked as a clear condition, and all of them dead. Example:
        /// two marked enemies, one dead, gives false; none marked gives false even if other enemies
        /// are dead.
        /// </summary>
        private bool IsClearCondition()
        {
            List<DAGameObject> clearConditionEnemy = new List<DAGameObject>();

            foreach (DAGameObject obj in m_characterList)
            {
                GocAttribute attribute = obj.GetComponent<GocAttribute>();
                if (attribute.IsClearCondition)
                    clearConditionEnemy.Add(obj);
            }

            if (clearConditionEnemy.Count <= 0)
                return false;

            if (clearConditionEnemy.Exists((DAGameObject value) => { return value.GetComponent<GocAttribute>().IsAlive; }))
                return false;

            return true;
        }

        /// <summary>
        /// True when no living non-NPC remains in the current character list.
        /// </summary>
        private bool IsEliminatePlayer()
        {
            foreach (DAGameObject character in m_characterList)
            {
                GocAttribute attribute = character.GetComponent<GocAttribute>();
                GocTeamAttribute teamAttribute = character.GetComponent<GocTeamAttribute>();

                if (attribute.IsAlive && false == teamAttribute.IsNpc)
                    return false;
            }

            return true;
        }

        private int GetAliveCharacterCount()
        {
            int count = 0;
            foreach (DAGameObject character in m_characterList)
            {
                if (character.GetComponent<GocAttribute>().IsAlive)
                    count++;
            }

            return count;
        }

        // 배틀 루틴 시작

        public static SecureInteger NeedAttackPointToGetTurn = 1000;

        /// <summary>
        /// The three checks run in this order within one call. A turn started from Initiative stops
        /// in WaitProcessPreTurnComplete, so it does not carry on into the later branches in the
        /// same call.
        /// </summary>
        public void Update()
        {
            if (CurState == State.Initiative)
                UpdateInitiative();

            if (CurState == State.ProcessPreTurnComplete) // 턴시작 처리
                ProcessPreTurnComplete();

            if (CurState == State.ProcessPostTurnComplete) // 턴종료 처리
                ProcessPostTurnComplete();
        }

        /// <summary>
        /// Each call raises the attack point of every living character once, then picks the
        /// strictly highest value at or above the threshold; on a tie the earlier character in the
        /// list wins, so players win over enemies. Example: 950, 1200, 1200 picks the first 1200.
        /// If nobody reaches the threshold the state stays Initiative and the next Update adds more
        /// points.
        /// </summary>
        private void UpdateInitiative()
        {
            BattleProcessor.GetReceiver().OnInitiativePhaseStart();

            DAGameObject turnCharacter = null;
            SecureInteger maxAttackPoint = NeedAttackPointToGetTurn - 1;

            foreach (DAGameObject obj in m_characterList)
            {
                GocAttribute attribute = obj.GetComponent<GocAttribute>();
                if (attribute.IsAlive)
                {
                    obj.GetComponent<GocBehaviour>().UpdateAttackPoint();

                    if (attribute.AttackPoint > maxAttackPoint)
                    {
                        turnCharacter = obj;
                        maxAttackPoint = attribute.AttackPoint;
                    }
                }
            }

            BattleProcessor.GetReceiver().OnInitiativePhaseEnd();

            if (turnCharacter != null)
                ProcessStartTurn(turnCharacter);
        }

        private void NotifyAttackPoints()
        {
            foreach (DAGameObject cha in m_characterList)
            {
                if (cha.GetComponent<GocAttribute>().IsAlive)
                    cha.GetComponent<GocBehaviour>().NotifyAttackPoint();
            }
        }

        /// <summary>
        /// Resets the global buff list and then applies both player leaders and the enemy leader.
        /// Every character runs its stage-entry logic before any of them processes its start buffs.
        /// </summary>
        private void ProcessEnterStage()
        {
            m_dungeonGlobalBuffList.Initialize();
            ActivateLeaderSkill(m_playerGroup.GetLeader(), false);
            ActivateLeaderSkill(m_playerGroup.GetLeader2(), false);
            ActivateLeaderSkill(m_enemyGroup.GetLeader(), true);

            VisitObjects((DAGameObject obj) => obj.GetComponent<GocBehaviour>().EnterStage());
            VisitObjects((DAGameObject obj) => obj.GetComponent<GocStatus>().ProcessStartBuff());
        }

        /// <summary>
        /// Runs again for the same owner on a gathering turn, so the summon point update and the
        /// enemy skill broadcast also happen on repeated turns.
        /// </summary>
        private void ProcessStartTurn(DAGameObject turnOwner)
        {
            NotifyAttackPoints();

            //소환수 버프 발동
            if (null != m_summonedCreature)
            {
                GocSummonedCreatureBehaviour gocSummonedCreatureBehaviour = m_summonedCreature.GetComponent<GocSummonedCreatureBehaviour>();
                gocSummonedCreatureBehaviour.UpdateSummonPoint(turnOwner);
            }

            // 각 컨텐츠별 하드코딩됨.
            if (m_worldType == WorldType.DayOfWeek ||     // 마수
                m_worldType == WorldType.Devil ||     // 데이림, 함정패턴
				m_worldType == WorldType.GuildDungeon // 휴면영혼
                )
            {
                if (IsFinalStage()) // 마지막 스테이지(보스판)에만 패턴이 업데이트된 스킬 이미지를 보여줄 필요가 있음
                {
                    // Collects the skill status of every living NPC on the final stage so the
                    // receiver can show the updated pattern.
                    List<EnemySkillInfo> enemySkillInfoList = new List<EnemySkillInfo>();

                    VisitObjects((DAGameObject obj) =>
                    {
                        if (obj.GetComponent<GocTeamAttribute>().IsNpc)
                        {
                            GocAttribute attribute = obj.GetComponent<GocAttribute>();
                            if (attribute.IsAlive)
                            {
                                enemySkillInfoList.Add(obj.GetComponent<GocSkill>().GetEnemySkillInfo());
                            }
                        }
                    });

                    BattleProcessor.GetReceiver().OnEnemySkillStatus(enemySkillInfoList.ToArray());
                }
            }
            else if (m_worldType == WorldType.Trial)    // 영웅의 시련
            {
                if (IsFinalStage()) // 마지막 스테이지(보스판)에만 패턴이 업데이트된 스킬 이미지를 보여줄 필요가 있음
                {
                    // On Trial worlds only bosses are listed, except in the two dungeon IDs below,
                    // where every living NPC is listed.
                    List<EnemySkillInfo> enemySkillInfoList = new List<EnemySkillInfo>();

                    VisitObjects((DAGameObject obj) =>
                    {
                        if (obj.GetComponent<GocTeamAttribute>().IsNpc)
                        {
                            GocAttribute attribute = obj.GetComponent<GocAttribute>();
                            if (attribute.IsAlive)
                            {
                                if (attribute.IsBoss)
                                {
                                    enemySkillInfoList.Add(obj.GetComponent<GocSkill>().GetEnemySkillInfo());
                                }
                                else
                                {
                                    if (m_dungeonID == DungeonID.DungeonTrialL01F10S10
                                        || m_dungeonID == DungeonID.DungeonTrialL02F10S10)  // 트라이얼1,2 F10에서만 보스외 나머지들의 스킬현황표시
                                    {
                                        enemySkillInfoList.Add(obj.GetComponent<GocSkill>().GetEnemySkillInfo());
                                    }
                                }
                            }

                        }
                    });

                    BattleProcessor.GetReceiver().OnEnemySkillStatus(enemySkillInfoList.ToArray());
                }
            }

            // 화면 턴 변경
            BattleProcessor.GetReceiver().OnTurnStart(turnOwner.GetHandle());

            // Set before TurnStart and the pre-turn phase, which both work through m_turnOwner.
            m_turnOwner = turnOwner;
            CurState = State.Turn;
            m_turnOwner.GetComponent<GocBehaviour>().TurnStart();



            ProcessPreTurnPhase();
        }

        // 턴시작
        private void ProcessPreTurnPhase()
        {
            BattleProcessor.GetReceiver().OnPreTurnStart();

            // The owner's own pre-turn updates run first; buff expiry and death checks for all
            // characters follow.
            m_turnOwner.GetComponent<GocCharacterUpdater>().ProcessPreTurnPhase();
            ProcessActionComplele();

            CurState = State.WaitProcessPreTurnComplete; // ProcessPreTurn Complete 이벤트

            BattleProcessor.GetReceiver().OnPreTurnEnd();
        }

        // 턴시작 완료(턴종료 준비)
        private void ProcessPreTurnComplete()
        {
            // A dead owner skips the post-turn phase and goes straight to end of turn, so neither
            // turn counter rises.
            if (false == m_turnOwner.GetComponent<GocAttribute>().IsAlive) // 사망했음. 턴넘김
            {
                m_turnOwner.GetComponent<GocBehaviour>().ResetAttackPoint();
                ProcessEndTurn();
                return;
            }

            // An owner that cannot act loses its attack point but still goes through the post-turn
            // phase.
            if (false == m_turnOwner.GetComponent<GocAttribute>().IsCanAction()) // 무력화 상태임. 턴넘김
            {
                m_turnOwner.GetComponent<GocBehaviour>().ResetAttackPoint();
                ProcessPostTurnPhase();
                return;
            }

            // 도발상태
            GocAttribute gocAttribute = m_turnOwner.GetComponent<GocAttribute>();

            // A living aggro owner forces an attack on it before reservations or player input are
            // checked.
            DAGameObject aggroOwner = gocAttribute.AggroOwner;
            if (null != aggroOwner && aggroOwner.GetComponent<GocAttribute>().IsAlive)
            { // 도발중임
                ProcessProvokeAttack(aggroOwner);
                return;
            }

            // A failed summon leaves the reservation set and lets the turn carry on as usual.
            if (IsReservedSummonCreature) // 소환쿨이 찼으면 바로 소환을 먼저처리
            {
                SecureBool result = SummonCreature();

                if (result)
                {
                    IsReservedSummonCreature = false;
                    return;
                }
            }

            ProcessTurnReadyStart();
        }

        private void ProcessTurnReadyStart()
        {
            // NPC turns, and every turn while auto mode is on, go to the AI; otherwise the
            // receiver gets the owner's skill status and passive skills and the battle waits for
            // UseSkill.
            if (m_turnOwner.GetComponent<GocTeamAttribute>().IsNpc || IsAIAuto)
            { // 컴퓨터 조작
                ProcessAI();
                return;
            }

            CurState = State.WaitUseSkill;

            GocSkill gocSkill = m_turnOwner.GetComponent<GocSkill>();
            List<SkillStatus> skillStatusList = gocSkill.GetSkillStatusList();
            List<SkillID> passiveSkillIDList = gocSkill.GetPassiveSkillIDList();
            BattleProcessor.GetReceiver().OnTurnReadyStart(m_turnOwner.GetHandle(), skillStatusList.ToArray(), passiveSkillIDList.ToArray());
        }

        // 적AI
        private void ProcessAI()
        {
            SkillID id;
            int targetHandle;
            // When the AI finds nothing to use, the error is logged and the state is left
            // unchanged. If this came from ProcessPreTurnComplete, the next Update runs the same
            // pre-turn completion again.
            if (m_turnOwner.GetComponent<GocAI>().ProcessAI(out id, out targetHandle) == false)
            {
                DalnoTix.LogErrorFormat(false, "스킬을 사용할 수 없습니다. CharacterHandle({0}), CharacterName({1})", m_turnOwner.GetHandle(), m_turnOwner.GetName());
                return;
            }

            ProcessUseSkill(id, targetHandle, false);
        }

        // 도발처리
        private void ProcessProvokeAttack(DAGameObject aggroOwner)
        {
            // A provoked owner always uses the first entry of its skill status list, aimed at the
            // aggro owner; this assumes the list is not empty.
            List<SkillStatus> skillInfos = m_turnOwner.GetComponent<GocSkill>().GetSkillStatusList();

            BattleProcessor.GetReceiver().OnEvent(m_turnOwner.GetHandle(), BattleProcessorEvent.Provoke, 0);

            ProcessUseSkill(skillInfos[0].Id, aggroOwner.GetHandle(), false);
        }

        // 스킬 사용
        private bool ProcessUseSkill(SkillID id, int targetHandle, bool isTurnReady)
        {
            // The attack point is reset before the characters are checked, so a target handle not
            // in the current stage still clears it and returns false without changing the state.
            m_turnOwner.GetComponent<GocBehaviour>().ResetAttackPoint();

            DAGameObject attacker = m_turnOwner;
            DAGameObject defender = GetCharacter(targetHandle);

            if (null == attacker || null == defender)
                return false;

            if (isTurnReady)
            {
                BattleProcessor.GetReceiver().OnTurnReadyEnd();
            }

            BattleProcessor.GetReceiver().OnProcessTurnStart();

            // Clears deferred actions from the last skill so only those queued by this skill run
            // in the phases below.
            m_lazyBehaviour.Reset();

            GocSkill gocSkill = m_turnOwner.GetComponent<GocSkill>();
            gocSkill.UseSkill(defender, id, 0);

            // Deferred phases 0 to 3 run in order, with death processing between consecutive
            // phases, so deaths from one phase are resolved before the next phase starts. No death
            // pass follows phase 3 here; the next one comes in the post-turn phase.
            m_lazyBehaviour.ExecuteLazyBehaviours(0);
            ProcessDeath(m_turnOwner);
            m_lazyBehaviour.ExecuteLazyBehaviours(1);
            ProcessDeath(m_turnOwner);
            m_lazyBehaviour.ExecuteLazyBehaviours(2);
            ProcessDeath(m_turnOwner);
            m_lazyBehaviour.ExecuteLazyBehaviours(3);

            CurState = State.WaitTurnComplete;

            BattleProcessor.GetReceiver().OnProcessTurnEnd();

            return true;
        }

        private void ProcessPostTurnPhase()
        {
            BattleProcessor.GetReceiver().OnPostTurnStart();

            // The post-turn phase, like the pre-turn one, is followed by buff expiry and death
            // checks for everyone before the battle waits for the receiver.
            m_turnOwner.GetComponent<GocCharacterUpdater>().ProcessPostTurnPhase();
            ProcessActionComplele();

            CurState = State.WaitProcessPostTurnComplete;

            BattleProcessor.GetReceiver().OnPostTurnEnd();
        }

        private void ProcessPostTurnComplete()
        {
            if (false == m_turnOwner.GetComponent<GocTeamAttribute>().IsNpc)
                PlayerTurnCount++;
            else
                EnemyTurnCount++;

            ProcessEndTurn();
        }

        /// <summary>
        /// Buff expiry runs before the death check, so an expiring buff can still affect who dies.
        /// There is no attacker, so kills here never count as enemy kills.
        /// </summary>
        private void ProcessActionComplele()
        {
            ProcessBuffExpire();
            ProcessDeath(null);
        }

        private void ProcessBuffExpire()
        {
            VisitObjects((DAGameObject obj) => obj.GetComponent<GocCharacterUpdater>().ProcessBuffExpire());
        }

        /// <summary>
        /// NPCs can be kept alive with IsNPCNoDeath by lifting their HP to at least 1 instead of
        /// checking for death. Deaths are collected first and marked IsDeathInTurn so that, in the
        /// next pass, the newly dead still get defeat triggers while characters dead from earlier
        /// turns are skipped. The marks are cleared and the dead leave the stage only after every
        /// defeat has been handled.
        /// </summary>
        private void ProcessDeath(DAGameObject attacker)
        {
            List<DAGameObject> deathObjList = new List<DAGameObject>();
            VisitObjects((DAGameObject obj) =>
                         {
                             if (IsNPCNoDeath && obj.GetComponent<GocTeamAttribute>().IsNpc)
                                 obj.GetComponent<GocAttribute>().Hp = Mathf.Max(obj.GetComponent<GocAttribute>().Hp, 1);
                             else
                             {
                                 if (obj.GetComponent<GocCharacterUpdater>().ProcessDeath())
                                     deathObjList.Add(obj);
                             }
                         });

            foreach (DAGameObject deathObj in deathObjList.ToArray())
                deathObj.GetComponent<GocAttribute>().IsDeathInTurn = true;

            foreach (DAGameObject deathObj in deathObjList.ToArray())
            {
                // For each death, every living or just-killed character resets its conditions and
                // runs its defeat trigger and hit-condition operation. SetKillEnemy is set
                // whenever the attacker is not an ally of the dead character.
                VisitObjects((DAGameObject obj) => {
                                 GocAttribute attr = obj.GetComponent<GocAttribute>();
                                 if (attr.IsAlive == false && attr.IsDeathInTurn == false)
                                     return;
                                    
                                 if (attacker != null && attacker.GetComponent<GocTeamAttribute>().IsAlly(deathObj) == false)
                                     GetLazyBehaviour().SetKillEnemy();
                                    
                                 GocStatus gocStatus = obj.GetComponent<GocStatus>();
                                 gocStatus.ResetConditions();
                                 gocStatus.OnTriggerEvent(EventTriggerType.OnDefeat, attacker, deathObj);
                                 gocStatus.ExecuteHitConditionOperation(attacker, deathObj);
                                 });
            }

            foreach (DAGameObject deathObj in deathObjList.ToArray())
            {
                deathObj.GetComponent<GocAttribute>().IsDeathInTurn = false;
                deathObj.GetComponent<GocBehaviour>().LeaveStage();
            }
        }

        /// <summary>
        /// The gathering flag is read and cleared before the stage-end check, so a stage clear or
        /// battle end never carries a pending extra turn into the next stage. A living owner with
        /// the flag starts another turn at once, without an initiative round, and its gathering
        /// count goes up; any other ending resets the count.
        /// </summary>
        private void ProcessEndTurn()
        {
            BattleProcessor.GetReceiver().OnTurnEnd(m_turnOwner.GetHandle());

            GocAttribute attribute = m_turnOwner.GetComponent<GocAttribute>();
            SecureBool isAlive = attribute.IsAlive;
            if (isAlive)
            {
                GocStatus gocStatus = m_turnOwner.GetComponent<GocStatus>();
                gocStatus.OnTriggerEvent(EventTriggerType.OnTurnEnd, null, m_turnOwner);
            }

            // 턴 종료 전에 gathering 플래그 저장해놓고, 턴 종료 후 처리시 저장해놓은 gathering 플래그로 턴 계속의 여부 판단
            SecureBool isCurrentGatheringTurn = attribute.IsGatheringTurn;
            attribute.IsGatheringTurn = false;

            if (ProcessStageEnd())
                return;

            if (isAlive && isCurrentGatheringTurn)
            {
                BattleProcessor.GetReceiver().OnEvent(m_turnOwner.GetHandle(), BattleProcessorEvent.GatheringTurn, 0);

                attribute.GatheringTurnCount++;
                ProcessStartTurn(m_turnOwner);
                return;
            }

            attribute.GatheringTurnCount = 0;
            m_turnOwner = null;
            CurState = State.Initiative;

            // Arena draw counting runs only on normal turn ends, not on gathering repeats or when
            // the stage has ended.
            if (m_worldType == WorldType.Arena)
                ProcessArenaTurnEnd();
        }

        /// <summary>
        /// Each turn adds one over the number of living characters, so a full round adds about 1.
        /// Example: with 4 alive each turn adds 0.25. OnArenaCanDraw fires once, on the call that
        /// first passes DrawTurnCount, because later calls return early.
        /// </summary>
        private void ProcessArenaTurnEnd()
        {
            if ((float)m_ArenaTurnCount > BattleFormula.DrawTurnCount)
                return;

            int countAlive = GetAliveCharacterCount();
            m_ArenaTurnCount += (1f / (int)countAlive);

            if ((float)m_ArenaTurnCount > BattleFormula.DrawTurnCount)
                BattleProcessor.GetReceiver().OnArenaCanDraw();
        }

        // [공격자]처리 루틴종료.
        // [피격자]처리완료. 배틀종료 검사
        private bool ProcessStageEnd()
        {
            // A stage counts as cleared either by wiping out the NPCs or by killing every
            // clear-condition character.
            bool isClearEnemy = IsEliminateEnemy() || IsClearCondition();
            bool isFailPlayer = IsEliminatePlayer();

            // When both sides are gone at once, the final stage counts as a victory while an
            // earlier stage counts as a game over.
            if (IsFinalStage())
            {
                if (isClearEnemy)
                {
                    Victory();
                    return true;
                }

                if (isFailPlayer)
                {
                    GameOver();
                    return true;
                }
            }
            else
            {
                if (isFailPlayer)
                {
                    GameOver();
                    return true;
                }

                if (isClearEnemy)
                {
                    StageClear();
                    return true;
                }
            }

            return false;
        }

        //배틀 종료
        private void Victory()
        {
            BattleProcessor.GetReceiver().OnBattleClear();

            // None is not handled by Update or any Notify* call, so the battle stays stopped.
            CurState = State.None;
        }

        //배틀 부활 가능
        private void GameOver()
        {
            BattleProcessor.GetReceiver().OnStageEnd();
            BattleProcessor.GetReceiver().OnBattleFail();

            // Fail is the only state BattleRevive accepts.
            CurState = State.Fail;
        }

        //스테이지 종료
        private void StageClear()
        {
            // Advanced before StartStage, which needs a valid index; StageClear runs only when the
            // stage is not the final one.
            CurStageID++;

            // Only living players get the 20 recovery argument, an attack point reset and one step
            // of cooldown reduction. Dead players get none of this and still enter the next stage.
            m_playerGroup.GetCharacterList().ForEach((DAGameObject obj) =>
                                                     {
                                                         if (obj.GetComponent<GocAttribute>().IsAlive)
                                                         {
                                                             if (m_worldType != WorldType.Secret)
                                                                 obj.GetComponent<GocBehaviour>().LeaveStage();
                                                             // 시크릿던전은 마무리 대사를 위해 바로 디버프 정리하지 않아서 stagestart에서 leavestage불러줌

                                                             obj.GetComponent<GocBehaviour>().RecoveryPercent(obj, 20, 0, null);
                                                             obj.GetComponent<GocBehaviour>().ResetAttackPoint();
                                                             obj.GetComponent<GocSkill>().DecreaseCooltime(1);
                                                         }
                                                     });

            StartStage(CurStageID);
        }

        /// <summary>
        /// Revives only dead non-NPC characters, resetting their cooldowns. NPCs keep their HP but
        /// lose their attack points, so initiative starts fresh. Entering the stage again
        /// re-applies leader buffs and entry effects to everyone before the battle returns to
        /// Initiative.
        /// </summary>
        public bool BattleRevive()
        {
            if (CurState != State.Fail)
                return false;

            m_characterList.ForEach((DAGameObject obj) =>
                                    {
                                        GocAttribute attribute = obj.GetComponent<GocAttribute>();
                                        GocBehaviour behaviour = obj.GetComponent<GocBehaviour>();
                                        GocTeamAttribute teamAttribute = obj.GetComponent<GocTeamAttribute>();

                                        if (!attribute.IsAlive && !teamAttribute.IsNpc)
                                        {
                                            obj.GetComponent<GocSkill>().ResetCoolTime();
                                            behaviour.BattleRevive();
                                        }

                                        if (teamAttribute.IsNpc)
                                            behaviour.ResetAttackPoint();
                                    });

            ProcessEnterStage();

            CurState = State.Initiative;

            BattleProcessor.GetReceiver().OnBattleRevive();

            return true;
        }

        /// <summary>
        /// Before StartStage runs, CurStageID is -1 after Initialize, so this is true only when the
        /// stage list is empty.
        /// </summary>
        private bool IsFinalStage()
        {
            return CurStageID == m_stageList.Count - 1;
        }
    }
}
