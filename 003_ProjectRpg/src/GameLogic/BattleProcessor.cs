/*
 * Drives one battle's logic on top of a Dungeon: the Initialize… methods build stages and
 * characters from game data, then StartBattle, Update and the NotifyProcess… callbacks advance the
 * fight. Each per-frame and notify call goes either to the live dungeon or, once StartReplay has
 * set IsReplay, to the replay player. Event delivery runs through static state shared by every
 * instance: Initialize installs the replay recorder as the static receiver and hands it the real
 * one, while InitializeReplay installs the real receiver directly. Players take handles from 0 and
 * enemies or arena opponents from 10, so the ranges stay apart for up to ten player slots.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using Firebase.Analytics;

namespace GameLogic
{
    [Serializable]
    public class BattleProcessor
    {
        private const int PlayerStartHandle = 0;
        /// <summary>
        /// First enemy or opponent handle; dungeon enemies keep counting up across all stages, so
        /// stages with 3 and 2 respawns give handles 10–12 and then 13–14.
        /// </summary>
        private const int EnemyStartHandle = 10;
        /// <summary>
        /// Filled lazily by IsTreasureDungeon on its first call and shared by all instances.
        /// </summary>
        private static System.Collections.Generic.HashSet<DungeonID> s_treasureDungeonIds = new System.Collections.Generic.HashSet<DungeonID>();

        /// <summary>
        /// Static, so whichever instance last ran Initialize or InitializeReplay decides where
        /// battle events go; GetReceiver and StartReplay both read it.
        /// </summary>
        private static IBattleProcessorEventReceiver s_receiver = null;
        /// <summary>
        /// Set to this instance's dungeon by Initialize and null until then.
        /// </summary>
        private static IDungeonAccessor s_dungeonAccessor = null;

        /// <summary>
        /// Owns the battle state; most of the properties below read straight through to it.
        /// </summary>
        [SerializeField]
        private Dungeon m_dungeon = new Dungeon();
        /// <summary>
        /// Recording is switched on only by InitializeArenaBattle for non-rival matches; every
        /// other setup method turns it off.
        /// </summary>
        private ReplayRecorder m_replayRecorder = new ReplayRecorder();
        private ReplayPlayer m_replayPlayer = new ReplayPlayer();

        public bool IsAIAuto { get { return m_dungeon.IsAIAuto; } }
        public bool IsNPCNoDeath
        {
            get { return m_dungeon.IsNPCNoDeath; }
            set { m_dungeon.IsNPCNoDeath = value; }
        }
        public bool IsReservedSummonCreature { get { return m_dungeon.IsReservedSummonCreature; } }
        public WorldType DungeonType { get { return m_dungeon.GetWorldType(); } }
            
        /// <summary>
        /// Only Update reads this; StartBattle clears it.
        /// </summary>
        public bool IsPause { get; set; }
        public int SummonCount { get { return m_dungeon.SummonCount; } }
        public int PlayerTurnCount { get { return m_dungeon.PlayerTurnCount; } }
        public int EnemyTurnCount { get { return m_dungeon.EnemyTurnCount; } }

        public BattleMode BattleMode { get; private set; }
        public bool IsReplay { get; private set; }

        public static IBattleProcessorEventReceiver GetReceiver()
        {
            return s_receiver;
        }

        public static IDungeonAccessor GetDungeonAccessor()
        {
            return s_dungeonAccessor;
        }

        /// <summary>
        /// Returns what the recorder collected, which only holds data when recording was on, that
        /// is, for a non-rival arena battle.
        /// </summary>
        public byte[] GetReplayArray()
        {
            return m_replayRecorder.GetReplayData(true);
        }

        /// <summary>
        /// The recorder becomes the static receiver and forwards to the given one, so events pass
        /// through it before reaching the game. The dungeon is initialized before being published
        /// through GetDungeonAccessor, and the random generator is reset to its basic mode.
        /// </summary>
        public void Initialize(IBattleProcessorEventReceiver receiver)
        {
            s_receiver = m_replayRecorder;
            m_replayRecorder.SetReceiver(receiver);
            m_dungeon.Initialize();
            s_dungeonAccessor = m_dungeon;
            RandomGenerator.Initialize(RandomType.Basic);
        }

        /// <summary>
        /// Replay wiring: events reach the receiver directly with no recorder in between.
        /// StartReplay passes this same static receiver to the replay player, so this must run
        /// first.
        /// </summary>
        public void InitializeReplay(IBattleProcessorEventReceiver receiver)
        {
            s_receiver = receiver;
        }

        public int StageCount { get { return m_dungeon.StageCount; } }

        //자동전투를 선택할 수 있는 상황에서는 서버에 자동전투인지 아닌지를 알려준다.
        public void SetAIMode(bool isAIAuto)
        {
            m_dungeon.SetAIMode(isAIAuto);
        }

        public void SetAIOrderInBoss(int[] autoTargetIndexList)
        {
            m_dungeon.SetAIOrderInBoss(autoTargetIndexList);
        }

        //보스타겟관련 정보
        public void SetAutoTargetHandle(int autoTargetHandle)
        {
            m_dungeon.AutoTargetHandle = autoTargetHandle;
        }

        public DebugCharacterData GetDebugCharacterData(int handle)
        {
            return m_dungeon.GetDebugCharacterData(handle);
        }

        //시뮬레이션관련 정보
        public int GetTotalPlayerDamage() { return m_dungeon.GetTotalPlayerDamage(); }
        public int GetTotalEnemyDamage() { return m_dungeon.GetTotalEnemyDamage(); }
        public int GetTotalBossEnemyDamage() { return m_dungeon.GetTotalBossEnemyDamage(); }

        /// <summary>
        /// Returns false without touching the dungeon when level, dungeon or world data is missing.
        /// A secret world also needs character data for secretDungeonChrID, but that check comes
        /// after the dungeon ID, world type, boss flag and stage count have already been set.
        /// </summary>
        public bool LoadMapData(DungeonID dungeonID, ChrID secretDungeonChrID, TrialFloorLevelID trialDungeonFloorID)
        {
            DungeonLevelData dungeonDataLevel = Singleton<GameData>.Instance.GetDungeonLevelData(dungeonID);
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            WorldData worldData = dungeonData != null ? Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID) : null;
            CharacterData secretCharData = Singleton<GameData>.Instance.GetCharacterData(secretDungeonChrID);

            if ((dungeonDataLevel == null) | (dungeonData == null) | (worldData == null))
            {
                return false;
            }
            m_dungeon.SetDungeonID(dungeonID);
            m_dungeon.SetWorldType(worldData.WorldType);

            // A dungeon counts as a boss dungeon exactly when its data names a boss resource.
            if (!string.IsNullOrEmpty(dungeonData.BossResourceName))
            {
                m_dungeon.SetIsBossDungeon(true);
            }
            else
            {
                m_dungeon.SetIsBossDungeon(false);
            }

            m_dungeon.CreateStage(dungeonDataLevel.StageDatas.Length);
            int stage = 0;
            int enemyHandle = EnemyStartHandle;

            // Secret worlds replace each respawn's character, and trial floors override each
            // respawn's rank and level.
            bool isSecretWorld = (worldData.WorldType == WorldType.Secret);
            bool isTrialWorld = (trialDungeonFloorID != TrialFloorLevelID.None);

            if (isSecretWorld && secretCharData == null)
            {
                return false;
            }

            CharacterAttribute charAdd;
            // Computed once for the whole load, and charAdd is passed to every enemy whether or
            // not the floor is a trial.
            TrialDungeonEnemyData trialDungeonData = CharacterAttributeCalculator.CalcTrialDungeonData(trialDungeonFloorID, dungeonData.Level == 0, out charAdd);

            foreach (StageData stages in dungeonDataLevel.StageDatas)
            {
                // Only the first respawn of each stage is created as leader.
                bool isLeader = true;
                foreach (RespawnData respawn in stages.RespawnDatas)
                {
                    ChrID chrId = respawn.ChrId;
                    int charRank = respawn.Rank;
                    int charLevel = respawn.Lv;

                    if (isSecretWorld)
                    {
                        // Awakened slots take the secret character's awakened form when it has
                        // one, else the base character, and every other slot takes the base
                        // character. Example: base X with awakened form Y gives Y in the awakened
                        // slots and X everywhere else.
                        if (chrId == ChrID.SecretEnemyAwk || chrId == ChrID.SecretEnemyAwkBoss)
                        {
                            if (secretCharData.AwakenChr != ChrID.None)
                            {
                                chrId = secretCharData.AwakenChr;
                            }
                            else
                            {
                                chrId = secretDungeonChrID;
                            }
                        }
                        else
                        {
                            chrId = secretDungeonChrID;
                        }
                    }

                    if (isTrialWorld)
                    {
                        // Bosses take the floor's boss rank and level and all other enemies the
                        // shared enemy values, ignoring the respawn's own rank and level.
                        if (respawn.IsBoss)
                        {
                            charRank = trialDungeonData.BossRank;
                            charLevel = trialDungeonData.BossLv;
                        }
                        else
                        {
                            charRank = trialDungeonData.EnemyRank;
                            charLevel = trialDungeonData.EnemyLv;
                        }
                    }

                    AddEnemyCharacter(stage, enemyHandle, chrId, respawn.IsBoss, respawn.IsBossImmune, respawn.IsContiDmgImmune, respawn.IsClearCondition, charRank, charLevel, respawn.Strengthen, isLeader, charAdd);
                    enemyHandle++;
                    isLeader = false;
                }
                ++stage;
            }

            // Reached only after a successful load.
            ProcessAppsFlyer(dungeonID, worldData);
            return true;
        }

        /// <summary>
        /// Uses the same stage and handle layout as LoadMapData, but with no secret or trial
        /// substitution, no boss flag and no analytics, and every enemy gets an empty extra
        /// attribute.
        /// </summary>
        public bool LoadGuildDungeonData(DungeonID dungeonID)
        {
            DungeonLevelData dungeonDataLevel = Singleton<GameData>.Instance.GetDungeonLevelData(dungeonID);
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            WorldData worldData = dungeonData != null ? Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID) : null;

            if ((dungeonDataLevel == null) | (dungeonData == null) | (worldData == null))
            {
                return false;
            }
            m_dungeon.SetDungeonID(dungeonID);
            m_dungeon.SetWorldType(worldData.WorldType);

            m_dungeon.CreateStage(dungeonDataLevel.StageDatas.Length);
            int stage = 0;
            int enemyHandle = EnemyStartHandle;

            foreach (StageData stages in dungeonDataLevel.StageDatas)
            {
                bool isLeader = true;
                foreach (RespawnData respawn in stages.RespawnDatas)
                {
                    ChrID chrId = respawn.ChrId;
                    int charRank = respawn.Rank;
                    int charLevel = respawn.Lv;

                    AddEnemyCharacter(stage, enemyHandle, chrId, respawn.IsBoss, respawn.IsBossImmune, respawn.IsContiDmgImmune, respawn.IsClearCondition, charRank, charLevel, respawn.Strengthen, isLeader, new CharacterAttribute());
                    enemyHandle++;
                    isLeader = false;
                }
                ++stage;
            }
            return true;
        }

        /// <summary>
        /// Logs a PLAY_DUNGEON event to Firebase Analytics with the world type and dungeon ID as
        /// strings; nothing is logged when worldData is null.
        /// </summary>
        private void ProcessAppsFlyer(DungeonID dungeonID, WorldData worldData)
        {
            if (worldData != null)
            {
                FirebaseAnalytics.LogEvent("PLAY_DUNGEON", new Parameter("WORLD_ID", worldData.WorldType.ToString()), new Parameter("DUNGEON_ID", dungeonID.ToString()));

                switch (worldData.WorldType)
                {
                    case WorldType.Scenario:
                        {
                            if (IsTreasureDungeon(dungeonID))
                            {
                            }
                            break;
                        }
                    case WorldType.DayOfWeek:
                        {
                            break;
                        }
                    case WorldType.Devil:
                        {
                            break;
                        }
                    case WorldType.Event:
                        {
                            break;
                        }
                    case WorldType.Secret:
                        {
                            break;
                        }
                    case WorldType.Trial:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Fills the set with 32 IDs the first time it finds it empty, then answers each call with
        /// a hash lookup.
        /// </summary>
        private static bool IsTreasureDungeon(DungeonID dungeonID)
        {
            // initialize treasure dungeon ids
            if (s_treasureDungeonIds.Count == 0)
            {
                s_treasureDungeonIds.Add(DungeonID.DungeonW01L02D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW01L02D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW02L02D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW02L02D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW03L02D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW03L02D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW04L02D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW04L02D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW05L02D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW05L02D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW06L02D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW06L02D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW07L02D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW07L02D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW08L02D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW08L02D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW01L03D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW01L03D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW02L03D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW02L03D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW03L03D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW03L03D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW04L03D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW04L03D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW05L03D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW05L03D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW06L03D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW06L03D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW07L03D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW07L03D16);
                s_treasureDungeonIds.Add(DungeonID.DungeonW08L03D13);
                s_treasureDungeonIds.Add(DungeonID.DungeonW08L03D16);
            }

            return s_treasureDungeonIds.Contains(dungeonID);
        }
        
        /// <summary>
        /// Players get handles 0, 1, 2… in array order, each with the leader flag from its own
        /// entry.
        /// </summary>
        private void CreatePlayerCharacter(GameCharacterData[] characterInfos)
        {
            int index = 0;
            foreach (var charInfo in characterInfos)
            {
                AddPlayerCharacter(charInfo, index, false, charInfo.IsLeader);
                index++;
            }
        }

        /// <summary>
        /// Opponents go through the player creation path with the opponent flag set, numbered from
        /// 10 like dungeon enemies.
        /// </summary>
        private void CreateOpponentCharacter(GameCharacterData[] characterInfos)
        {
            int index = EnemyStartHandle;
            foreach (var charInfo in characterInfos)
            {
                AddPlayerCharacter(charInfo, index, true, charInfo.IsLeader);
                index++;
            }
        }

        private void CreateSummonedCreature(SummonedCreatureID summonedCreatureID, int lv, bool isNpc)
        {
            m_dungeon.SetSummonedCreature(summonedCreatureID, lv, isNpc);
        }

        private bool AddPlayerCharacter(GameCharacterData characterInfo, int handle, bool isOpponent, bool isLeader)
        {
            return m_dungeon.CreatePlayerCharacter(characterInfo, handle, isOpponent, isLeader);
        }

        private bool AddEnemyCharacter(int stage, int handle, ChrID chrID, bool isBoss, bool isBossImmune, bool isContiDmgImmune, bool isClearCondition, int rank, int level, int strengthen, bool isLeader, CharacterAttribute addAttr)
        {
            return m_dungeon.CreateEnemyCharacter(stage, handle, chrID, isBoss, isBossImmune, isContiDmgImmune, isClearCondition, rank, level, strengthen, isLeader, addAttr);
        }

        /// <summary>
        /// Recording stays off for dungeon battles. The map is loaded before characterInfos is
        /// checked, so a null party returns false after stages and enemies are already in the
        /// dungeon. Academy data is set, then the party, then the summoned creature.
        /// </summary>
        public bool InitializeBattle(DungeonID dungeonID, GameCharacterData[] characterInfos, AcademyTechnicData[] academyTechnicDatas, SummonedCreatureID summonedCreatureID, int summonedCreatureLevel, ChrID secretDungeonChrID,TrialFloorLevelID trialDungeonFloorID)
        {
            m_replayRecorder.SetIsRecord(false);

            if (!LoadMapData(dungeonID, secretDungeonChrID,trialDungeonFloorID))
            {
                return false;
            }

            if (characterInfos == null)
                return false;

            m_dungeon.SetAcademyData(academyTechnicDatas);
            CreatePlayerCharacter(characterInfos);
            CreateSummonedCreature(summonedCreatureID, summonedCreatureLevel, false);

            BattleMode = BattleMode.Normal;
            IsReplay = false;
            return true;
        }

        /// <summary>
        /// Guild variant: loads through LoadGuildDungeonData and passes false as the second academy
        /// argument; otherwise it follows the order of InitializeBattle.
        /// </summary>
        public bool InitializeGuildDungeon(DungeonID dungeonID, GameCharacterData[] characterInfos, AcademyTechnicData[] academyTechnicDatas,
            SummonedCreatureID summonedCreatureID, int summonedCreatureLevel)
        {
            m_replayRecorder.SetIsRecord(false);
            if (!LoadGuildDungeonData(dungeonID))
            {
                return false;
            }

            if (characterInfos == null)
                return false;

            m_dungeon.SetAcademyData(academyTechnicDatas, false);
            CreatePlayerCharacter(characterInfos);
            CreateSummonedCreature(summonedCreatureID, summonedCreatureLevel, false);
            BattleMode = BattleMode.GuildDungeon;
            IsReplay = false;
            return true;
        }

        /// <summary>
        /// Both parties are null-checked before any dungeon state changes, unlike the dungeon
        /// setups. Non-rival fights record so that GetReplayArray has data. It builds one stage,
        /// sets both sides' academy data (the opponent's with the true flag), then players at 0…
        /// and opponents at 10…; no summoned creature is created.
        /// </summary>
        public bool InitializeArenaBattle(GameCharacterData[] characterInfos, GameCharacterData[] opponentCharacterInfos, AcademyTechnicData[] academyTechnicDatas, AcademyTechnicData[] opponentAcademyTechnicDatas,bool isRivalMatch)
        {
            if (characterInfos == null || opponentCharacterInfos == null)
                return false;

			// 라이벌 대전은 서버에서 리플레이 관리
            if(isRivalMatch == true)
                m_replayRecorder.SetIsRecord(false);
            else
                m_replayRecorder.SetIsRecord(true);

            m_dungeon.CreateStage(1);
            m_dungeon.SetWorldType(WorldType.Arena);
            m_dungeon.SetAcademyData(academyTechnicDatas);
            m_dungeon.SetAcademyData(opponentAcademyTechnicDatas, true);
            m_dungeon.SetIsBossDungeon(false);
            CreatePlayerCharacter(characterInfos);
            CreateOpponentCharacter(opponentCharacterInfos);

            BattleMode = BattleMode.Arena;
            IsReplay = false;
            return true;
        }

        /// <summary>
        /// Unpauses first so that Update advances from the very next frame.
        /// </summary>
        public void StartBattle(bool isFullSummonPoint)
        {
            IsPause = false;

            m_dungeon.StartBattle(isFullSummonPoint);
        }

        /// <summary>
        /// Goes through the static receiver, which after Initialize is the recorder that forwards
        /// to the game.
        /// </summary>
        public void GiveUpBattle()
        {
            GetReceiver().OnBattleGiveUp();
        }

        public void DrawBattle()
        {
            GetReceiver().OnBattleDraw();
        }

        /// <summary>
        /// Always returns true and passes the replay player whatever static receiver is current,
        /// normally the one InitializeReplay set. From here on, Update and the Notify… methods
        /// drive the replay player instead of the dungeon.
        /// </summary>
        public bool StartReplay(byte[] replayData, bool isCompress)
        {
            IsReplay = true;

            m_replayPlayer.Initialize(replayData, isCompress, s_receiver);

            return true;
        }

        public ReplayStageStart GetInfoReplayStageStart(byte[] replayData, bool isCompress)
        {
            return m_replayPlayer.GetInfoReplayStageStart(replayData, isCompress);
        }

        // 스킬, 소환
        public void UseSkill(SkillID id, int targetHandle)
        {
            m_dungeon.UseSkill(id, targetHandle);
        }

        /// <summary>
        /// Only Normal and GuildDungeon battles can summon; Arena or any other mode gets false.
        /// </summary>
        public bool SummonCreature()
        {
            if (BattleMode == BattleMode.Normal || BattleMode == BattleMode.GuildDungeon)
                return m_dungeon.TrySummonCreature();
            else
                return false;
        }

        public bool BattleRevive()
        {
            return m_dungeon.BattleRevive();
        }

        /// <summary>
        /// The caller reports that a presentation step has ended; it goes to the dungeon in live
        /// play and to the replay player in replay, and the Notify… methods below route the same
        /// way.
        /// </summary>
        public void NotifyProcessStartStageFinished()
        {
            if (IsReplay == false)
                m_dungeon.NotifyProcessStartStageFinished();
            else
                m_replayPlayer.NotifyProcessStartStageFinished();

        }

        public void NotifyProcessPreTurnFinished()
        {
            if (IsReplay == false)
                m_dungeon.NotifyProcessPreTurnFinished();
            else
                m_replayPlayer.NotifyProcessPreTurnFinished();
        }

        public void NotifyProcessPostTurnFinished()
        {
            if (IsReplay == false)
                m_dungeon.NotifyProcessPostTurnFinished();
            else
                m_replayPlayer.NotifyProcessPostTurnFinished();
        }

        public void NotifyProcessTurnFinished()
        {
            if (IsReplay == false)
                m_dungeon.NotifyProcessTurnFinished();
            else
                m_replayPlayer.NotifyProcessTurnFinished();
        }

        public void NotifyProcessSummonFinished()
        {
            if (IsReplay == false)
                m_dungeon.NotifyProcessSummonFinished();
            else
                m_replayPlayer.NotifyProcessSummonFinished();
        }

        /// <summary>
        /// While paused, neither the dungeon nor the replay player advances.
        /// </summary>
        public void Update()
        {
            if (IsPause == true)
                return;

            if (IsReplay == false)
                m_dungeon.Update();
            else
                m_replayPlayer.Update();
        }
    }
}
