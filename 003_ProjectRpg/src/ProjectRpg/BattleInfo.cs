/*
 * Holds the client-side state of one battle and the small value types it uses.
 * BattleObjectAttribute keeps a unit's hit points and attack points and raises an event on every
 * set. DropInfo and GuildDungeonBattleInfo are plain holders built from or filled by server data.
 * BattleInfo is a singleton that a Select call prepares with a battle mode and deck type, and a
 * server-response Set call fills with dungeon, key, drops, deck characters and academy techniques.
 * StartBattle and EndBattle bracket the fight to measure clear time, CharacterDie updates kill and
 * death counts and hands out queued drops, and per-mode auto flags are kept across battles.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores hit points, maximum hit points and attack points for one battle object, and raises an
/// event with the current and maximum value on each change so views can redraw without polling.
/// </summary>
public class BattleObjectAttribute : MonoBehaviour
{
    /// <summary>
    /// max value 1000.
    /// </summary>
    public const int MaxAttackPoint = 1000;

    /// <summary>
    /// Stored exactly as passed to SetHp, with no bound against m_maxHp.
    /// </summary>
    int m_hp;
    int m_maxHp;
    int m_attackPoint;

    public int Hp { get { return m_hp; } }
    public int MaxHp { get { return m_maxHp; } }
    public int AttackPoint { get { return m_attackPoint; } }

    /// <summary>
    /// Receives (current hp, max hp) and is raised by both SetHp and SetMaxHp.
    /// </summary>
    public event Action<int, int> OnActionSetHp;
    /// <summary>
    /// Receives (clamped attack point, MaxAttackPoint), so a gauge can compute a fill ratio such as
    /// 250 / 1000 = 0.25.
    /// </summary>
    public event Action<int, int> OnActionSetAttackPoint;

    /// <summary>
    /// Sets the maximum before calling SetHp so the first OnActionSetHp already carries the new
    /// maximum. Hp starts full and attack points start at zero, and both events fire, so listeners
    /// attached before this call see the starting values.
    /// </summary>
    public void Initialize(int maxHp)
    {
        m_maxHp = maxHp;
        SetHp(m_maxHp);
        SetAttackPoint(0);
    }

    /// <summary>
    /// Removes every subscriber of both events. Later setters still change the values but notify no
    /// one until listeners are attached again.
    /// </summary>
    public void Clear()
    {
        OnActionSetHp = null;
        OnActionSetAttackPoint = null;
    }

    /// <summary>
    /// Changes only the maximum and leaves the current hp as it is; the event reports both values.
    /// </summary>
    public void SetMaxHp(int maxHp)
    {
        m_maxHp = maxHp;

        if (OnActionSetHp != null)
        {
            OnActionSetHp(m_hp, m_maxHp);
        }
    }

    /// <summary>
    /// The event fires even when the value is unchanged.
    /// </summary>
    public void SetHp(int hp)
    {
        m_hp = hp;

        if (OnActionSetHp != null)
        {
            OnActionSetHp(m_hp, m_maxHp);
        }
    }

    public void SetAttackPoint(int attackPoint)
    {
        // Clamp keeps the value in 0..MaxAttackPoint, e.g. 1500 becomes 1000 and -20 becomes 0.
        m_attackPoint = Mathf.Clamp(attackPoint, 0, MaxAttackPoint);

        if (OnActionSetAttackPoint != null)
        {
            OnActionSetAttackPoint(m_attackPoint, MaxAttackPoint);
        }
    }
}


namespace ProjectRpg
{
    /// <summary>
    /// Wraps one server drop entry as an array of ItemInfo, one per item in the packet, in packet
    /// order.
    /// </summary>
    public class DropInfo
    {
        public readonly ItemInfo[] ItemInfos;

        public DropInfo(PkDropInfo dropInfo)
        {
            // A null or empty item list gives a zero-length array rather than null, so callers can
            // read Length without a null check.
            if (dropInfo.ItemInfoList != null
                && dropInfo.ItemInfoList.Count > 0)
            {
                ItemInfos = new ItemInfo[dropInfo.ItemInfoList.Count];

                for (int itemInfoIndex = 0; itemInfoIndex < dropInfo.ItemInfoList.Count; itemInfoIndex++)
                {
                    ItemInfos[itemInfoIndex] = new ItemInfo(dropInfo.ItemInfoList[itemInfoIndex]);
                }
            }
            else
            {
                ItemInfos = new ItemInfo[0];
            }
        }

        /// <summary>
        /// Nulls every slot but keeps the array length, so a cleared DropInfo still reports its old
        /// item count with null entries.
        /// </summary>
        public void Clear()
        {
            if (ItemInfos.Length > 0)
            {
                Array.Clear(ItemInfos, 0, ItemInfos.Length);
            }
        }
    }

    /// <summary>
    /// Holds the damage figure for a guild dungeon battle. SetDamage replaces the value rather than
    /// adding to it, and Clear resets it to zero.
    /// </summary>
    public class GuildDungeonBattleInfo
    {
        public long Damage { get; private set; }

        public void Clear()
        {
            Damage = 0;
        }

        public void SetDamage(long damage)
        {
            Damage = damage;
        }
    }

    /// <summary>
    /// Per-battle state shared by screens and battle logic. Most properties have private setters
    /// and change only through the Select, Set, Start, End and CharacterDie methods below.
    /// </summary>
    public class BattleInfo : Singleton<BattleInfo>
    {
        /// <summary>
        /// 전투 결과 상태.
        /// </summary>
        public enum BattleResultType
        {
            /// <summary>
            /// This is the enum's default value, and each Set*Info method resets Result to it, so a
            /// battle that never reaches EndBattle reads as a defeat.
            /// </summary>
            Defeat,
            Win,
            Draw
        }

        /// <summary>
        /// 전투 시작 시간.
        /// </summary>
        DateTime m_battleStartTime;

        /// <summary>
        /// 전투 드랍 정보 리스트.
        /// </summary>
        readonly List<DropInfo> m_dropInfoList = new List<DropInfo>();

        /// <summary>
        /// 각 전투 모드의 자동모드 상태 데이터.
        /// </summary>
        readonly Dictionary<GameLogic.BattleMode, bool> m_autoModeStateDictionary = new Dictionary<GameLogic.BattleMode, bool>();

        /// <summary>
        /// 던전 데이터.
        /// </summary>
        DungeonData m_dungeonData;

        /// <summary>
        /// 월드 데이터.
        /// </summary>
        WorldData m_worldData;

        /// <summary>
        /// 아레나 전투 정보.
        /// </summary>
        readonly ArenaBattleInfo m_arenaBattleInfo = new ArenaBattleInfo();

        /// <summary>
        /// 길드 던전 전투 정보.
        /// </summary>
        readonly GuildDungeonBattleInfo m_guildDungeonBattleInfo = new GuildDungeonBattleInfo();
        /// <summary>
        /// Falls back to WorldID.None when SetDungeonData was given DungeonID.None or found no
        /// dungeon or world. WorldType and DungeonID follow the same rule.
        /// </summary>
        public WorldID WorldID
        {
            get
            {
                if (m_worldData == null)
                {
                    return WorldID.None;
                }

                return m_worldData.ID;
            }
        }

        /// <summary>
        /// 선택됨 덱 타입.
        /// </summary>
        public DeckType DeckType { get; private set; }

        /// <summary>
        /// 전투에 사용되는 캐릭터 정보 리스트.
        /// </summary>
        readonly List<GameCharacterInfo> m_deckCharacterInfoList = new List<GameCharacterInfo>();

        /// <summary>
        /// 전투에 사용되는 아카데미 테크닉 데이터 리스트.
        /// </summary>
        readonly List<GameLogic.AcademyTechnicData> m_academyTechnicDataList = new List<GameLogic.AcademyTechnicData>();

        /// <summary>
        /// 월드 타입.
        /// </summary>
        public WorldType WorldType
        {
            get
            {
                if (m_worldData == null)
                {
                    return WorldType.None;
                }

                return m_worldData.WorldType;
            }
        }

        /// <summary>
        /// 던전 ID.
        /// </summary>
        public DungeonID DungeonID
        {
            get
            {
                if (m_dungeonData == null)
                {
                    return DungeonID.None;
                }

                return m_dungeonData.ID;
            }
        }

        /// <summary>
        /// 시나리오 던전 첫 도전인지.
        /// </summary>
        public bool IsFirstChallengeScenario { get; private set; }

        /// <summary>
        /// 차원관 주인 UID.
        /// </summary>
        public long DungeonOwnerUid { get; private set; }

        /// <summary>
        /// 시크릿 던전 ID.
        /// </summary>
        public int SecretDungeonId { get; private set; }

        /// <summary>
        /// Key from the server's enter, start or arena match response; for arena it is MatchKey.
        /// Clear resets it to an empty string.
        /// </summary>
        public string DungeonKey { get; private set; }

        /// <summary>
        /// 활성화 된 전투 여부.
        /// </summary>
        public bool IsActiveBattle { get; private set; }

        /// <summary>
        /// 전투 결과.
        /// </summary>
        public BattleResultType Result { get; private set; }

        /// <summary>
        /// 클리어여부.
        /// </summary>
        public bool IsBattleClear
        {
            get { return Result == BattleResultType.Win; }
        }

        /// <summary>
        /// 무승부 여부.
        /// </summary>
        public bool IsBattleDraw
        {
            get { return Result == BattleResultType.Draw; }
        }

        /// <summary>
        /// 총 스테이지 개수.
        /// </summary>
        public int StageCount { get; private set; }

        /// <summary>
        /// 현재 스테이지 ID.
        /// </summary>
        public int CurrentStageID { get; private set; }

        /// <summary>
        /// 처치 수.
        /// </summary>
        public int KillCount { get; private set; }

        /// <summary>
        /// 사망 수.
        /// </summary>
        public int DeadCount { get; private set; }

        /// <summary>
        /// 소환 포인트.
        /// </summary>
        public int SummonPoint { get; private set; }

        /// <summary>
        /// 전투 모드.
        /// </summary>
        public GameLogic.BattleMode BattleMode { get; private set; }

        /// <summary>
        /// 리플레이 모드 여부.
        /// </summary>
        public bool IsReplayMode { get; private set; }
        /// <summary>
        /// Raw replay bytes passed to SetArenaReplayInfo, stored as the same array reference and
        /// not reset by Clear.
        /// </summary>
        public byte[] ReplayData { get; private set; }

        /// <summary>
        /// 전투 클리어 시간.
        /// </summary>
        public TimeSpan BattleClearTime { get; private set; }

        /// <summary>
        /// 전투 소생 횟수.
        /// </summary>
        public int BattleResurrectionCount { get; private set; }

        /// <summary>
        /// 전투에서 소생 가능한 여부.
        /// </summary>
        public bool CanBattleRevive
        {
            get
            {
                // World lookups need a dungeon set through SetDungeonData; without one, no revive
                // is offered.
                if (WorldID == WorldID.None)
                {
                    return false;
                }

                WorldData worldData = Singleton<GameData>.Instance.GetWorldData(WorldID);
                // Arena, Trial, Secret, Event and GuildDungeon worlds never allow revival, nor
                // does a world missing from GameData.
                if (worldData == null ||
                    worldData.WorldType == WorldType.Arena ||
                    worldData.WorldType == WorldType.Trial ||
                    worldData.WorldType == WorldType.Secret ||
                    worldData.WorldType == WorldType.Event ||
                    worldData.WorldType == WorldType.GuildDungeon)
                {
                    return false;
                }

                // StartBattle resets the count to zero and ReviveBattle raises it, so at most one
                // revive is offered per battle.
                return BattleResurrectionCount == 0;
            }
        }

        /// <summary>
        /// 현재 전투 모드의 자동모드 상태.
        /// </summary>
        public bool IsCurrentAutoModeState
        {
            // Reads the flag for the mode set by the latest Select or Set call; a mode never
            // stored reads as false.
            get { return GetAutoModeState(BattleMode); }
        }

        /// <summary>
        /// 무승부 요청 가능 여부.
        /// </summary>
        public bool IsBattleCanReqDraw
        {
            // Draw requests exist only in live arena battles, not while watching a replay.
            get { return BattleMode == GameLogic.BattleMode.Arena && !IsReplayMode; }
        }

        /// <summary>
        /// Clear resets this object rather than replacing it, so references already handed out stay
        /// valid.
        /// </summary>
        public BattleAutoRestart BattleAutoRestart
        {
            get { return m_battleAutoRestart; }
        }
        readonly BattleAutoRestart m_battleAutoRestart = new BattleAutoRestart();

        /// <summary>
        /// 길드 던전 전투 정보.
        /// </summary>
        public GuildDungeonBattleInfo GuildDungeonBattleInfo
        {
            get { return m_guildDungeonBattleInfo; }
        }

        /// <summary>
        /// Raised by SetSummonPoint with the new point value.
        /// </summary>
        public event Action<int> OnActionChangedSummonPoint;

        /// <summary>
        /// Raised after the enemy deck response has been passed to the arena battle info, so
        /// handlers can read the updated enemy deck through GetArenaBattleInfo.
        /// </summary>
        public event Action OnActionResArenaEnemyDeckInfo;

        /// <summary>
        /// 선택한 덱에서 친구 캐릭터가 있는 슬롯 인덱스.
        /// </summary>
        public int FriendDeckIndex { get; private set; }

        /// <summary>
        /// ClearDeckCharacterInfoList sets FriendDeckIndex to -1, and only SetDeckCharacterInfoList
        /// sets it to a slot. After a deck build this is therefore true only when a friend or guild
        /// member filled an empty slot.
        /// </summary>
        public bool IsExistFriendInDeck
        {
            get { return FriendDeckIndex >= 0; }
        }

        /// <summary>
        /// Resets per-battle data between battles: dungeon and world lookups, key, counters, drops,
        /// deck, techniques, arena and guild dungeon info, and auto restart. BattleMode, Result,
        /// the replay fields, the secret dungeon pair and the per-mode auto flags are left as they
        /// are.
        /// </summary>
        public void Clear()
        {
            SetDungeonData(DungeonID.None);
            DungeonKey = string.Empty;
            IsFirstChallengeScenario = false;
            KillCount = 0;
            DeadCount = 0;
            SummonPoint = 0;
            ClearDropInfo();
            ClearDeckCharacterInfoList();
            ClearAcademyTechnicDatas();
            m_arenaBattleInfo.Clear();
            m_guildDungeonBattleInfo.Clear();
            m_battleAutoRestart.Reset();
        }

        /// <summary>
        /// Must run before the matching Set*Info call, because SetDeckCharacterInfoList looks up
        /// the deck layout by DeckType.
        /// </summary>
        public void SelectCharacterDeck(DeckType deckType)
        {
            DeckType = deckType;
        }

        /// <summary>
        /// Only picks the mode and the deck. Dungeon data is loaded later by SetDungeonInfo from
        /// the server's enter response.
        /// </summary>
        public void SelectNormalBattle(DungeonData dungeonData)
        {
            BattleMode = GameLogic.BattleMode.Normal;
            SelectCharacterDeck(dungeonData.DeckType);
        }

        /// <summary>
        /// Loads the arena dungeon, stores the match details and selects the ArenaAttack deck.
        /// </summary>
        public void SelectArenaBattle(ArenaMatchType arenaMatchType, long enemyUid, int rivalDataId, long defenceUid)
        {
            SetDungeonData(DungeonID.DungeonArena);
            BattleMode = GameLogic.BattleMode.Arena;
            m_arenaBattleInfo.SetArenaInfo(arenaMatchType, enemyUid, rivalDataId, defenceUid);
            SelectCharacterDeck(DeckType.ArenaAttack);

            // A rival's deck comes from local data by rivalDataId. Any other match type asks the
            // server for the enemy deck, and the reply arrives in OnResArenaEnemyDeckInfo.
            if (arenaMatchType == ArenaMatchType.Rival)
            {
                m_arenaBattleInfo.SetArenaRivalEnemyInfo(rivalDataId);
            }
            else
            {
                Singleton<GameRequest>.Instance.GetArenaEnemyDeckInfo(new PkReqArenaEnemyDeckInfo()
                {
                    EnemyUid = enemyUid
                });
            }
        }

        /// <summary>
        /// Unlike SelectNormalBattle, this also loads dungeon data, because SetGuildDungeonInfo
        /// never calls SetDungeonData and relies on this call having done it.
        /// </summary>
        public void SelectGuildDungeonBattle(DungeonData dungeonData)
        {
            BattleMode = GameLogic.BattleMode.GuildDungeon;
            SetDungeonData(dungeonData.ID);
            SelectCharacterDeck(dungeonData.DeckType);
        }

        /// <summary>
        /// Fills the battle from the server's enter-dungeon response. DeckType must already be set
        /// by a Select call for the deck build at the end.
        /// </summary>
        public void SetDungeonInfo(PkResEnterDungeon pkResEnterDungeon)
        {
            // Must come first, because DungeonID, WorldType and the scenario lookup below read the
            // data it loads.
            SetDungeonData((DungeonID)pkResEnterDungeon.DungeonId);
            DungeonKey = pkResEnterDungeon.DungeonKey;
            BattleMode = GameLogic.BattleMode.Normal;

            // Old drops are cleared before the new ones are appended, so no entry from a previous
            // battle is handed out.
            ClearDropInfo();

            // Each packet drop becomes one queued DropInfo, consumed in order by
            // GetCharacterDieDropInfo.
            if (pkResEnterDungeon.DropList != null)
            {
                foreach (PkDropInfo pkDropInfo in pkResEnterDungeon.DropList)
                {
                    m_dropInfoList.Add(new DropInfo(pkDropInfo));
                }
            }

            IsReplayMode = false;
            Result = BattleResultType.Defeat;

            KillCount = 0;
            DeadCount = 0;
            SummonPoint = 0;

            Singleton<WorldInfoManager>.Instance.SetRecentPlayDungeon(DungeonID);

            // For scenario dungeons, a dungeon not yet cleared marks this run as its first
            // challenge.
            if (WorldType == WorldType.Scenario)
            {
                DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.ScenarioWorld.
                    GetDungeonStateInfo(DungeonID);

                IsFirstChallengeScenario = !dungeonStateInfo.IsClear;
            }

            SetDeckCharacterInfoList(pkResEnterDungeon.DeckCharacterInfoList, pkResEnterDungeon.FriendCharacterInfo);
            SetAcademyTechnicDataList(pkResEnterDungeon.AcademyTechniqueList);
        }

        /// <summary>
        /// Leaves dungeon and world data as SelectGuildDungeonBattle set them. The guild member
        /// character goes into the deck's friend slot when that slot is otherwise empty.
        /// </summary>
        public void SetGuildDungeonInfo(PkResStartGuildDungeon pkResStartGuildDungeon)
        {
            DungeonKey = pkResStartGuildDungeon.DungeonKey;
            BattleMode = GameLogic.BattleMode.GuildDungeon;
            m_guildDungeonBattleInfo.Clear();
            ClearDropInfo();
            IsReplayMode = false;
            Result = BattleResultType.Defeat;

            KillCount = 0;
            DeadCount = 0;
            SummonPoint = 0;

            SetDeckCharacterInfoList(pkResStartGuildDungeon.DeckCharacterInfoList, pkResStartGuildDungeon.GuildMemberCharacterInfo);
            SetAcademyTechnicDataList(pkResStartGuildDungeon.AcademyTechniqueList);
        }

        /// <summary>
        /// Arena matches pass no friend character, so only the attacking deck from the response is
        /// used.
        /// </summary>
        public void SetArenaInfo(PkResStartArenaMatch pkResStartArenaMatch)
        {
            SetDungeonData(DungeonID.DungeonArena);
            BattleMode = GameLogic.BattleMode.Arena;

            DungeonKey = pkResStartArenaMatch.MatchKey;

            // After the arena info takes the match response, drops are queued in packet order, and
            // in arena GetCharacterDieDropInfo reads them by enemy position.
            m_arenaBattleInfo.OnResStartArenaMatch(pkResStartArenaMatch);

            ClearDropInfo();

            if (pkResStartArenaMatch.DropList != null)
            {
                foreach (PkDropInfo pkDropInfo in pkResStartArenaMatch.DropList)
                {
                    m_dropInfoList.Add(new DropInfo(pkDropInfo));
                }
            }

            IsReplayMode = false;
            Result = BattleResultType.Defeat;

            KillCount = 0;
            DeadCount = 0;
            SummonPoint = 0;

            SetDeckCharacterInfoList(pkResStartArenaMatch.DeckCharacterInfoList, null);
            SetAcademyTechnicDataList(pkResStartArenaMatch.AcademyTechniqueList);
        }

        /// <summary>
        /// Replay setup changes only the mode, replay data, arena info, result and counters. Deck,
        /// drops and techniques are left from whatever set them before.
        /// </summary>
        public void SetArenaReplayInfo(ArenaMatchType arenaMatchType, long enemyUid, long defenceUid, byte[] replayData)
        {
            SetDungeonData(DungeonID.DungeonArena);
            BattleMode = GameLogic.BattleMode.Arena;

            IsReplayMode = true;
            ReplayData = replayData;
            m_arenaBattleInfo.SetArenaReplayInfo(arenaMatchType, enemyUid, defenceUid);
            Result = BattleResultType.Defeat;

            KillCount = 0;
            DeadCount = 0;
            SummonPoint = 0;
        }

        /// <summary>
        /// Only stores the pair; GetDungeonResourceName uses it to find the secret dungeon's
        /// character for the day secret map.
        /// </summary>
        public void SetSecretDungeonInfo(long ownerUid, int secretDungeonId)
        {
            DungeonOwnerUid = ownerUid;
            SecretDungeonId = secretDungeonId;
        }

        /// <summary>
        /// 덱에서 사용할 캐릭터 데이터 리스트를 생성.
        /// </summary>
        /// <returns>덱에서 사용할 캐릭터 데이터 리스트.</returns>
        public GameLogic.GameCharacterData[] GetDeckGameCharacterDatas()
        {
            // Builds one GameCharacterData per filled deck slot. Empty slots are skipped, so the
            // array can be shorter than the deck.
            List<GameLogic.GameCharacterData> gameCharacterDataList = new List<GameLogic.GameCharacterData>(m_deckCharacterInfoList.Count);
            // The loop header advances this on every pass, including skipped empty slots, so it
            // always equals deckSlotIndex. For example, with slot 1 empty, the character in slot 2
            // gets DeckSlotIndex 2.
            int actualCharacterIndex = 0;

            for (int deckSlotIndex = 0; deckSlotIndex < m_deckCharacterInfoList.Count; deckSlotIndex++, actualCharacterIndex++)
            {
                GameCharacterInfo gameCharacterInfo = m_deckCharacterInfoList[deckSlotIndex];

                if (gameCharacterInfo == null)
                {
                    continue;
                }

                GameLogic.GameCharacterData gameCharacterData = gameCharacterInfo.GetGameCharacterData();
                // The first slot is the leader when it is filled; if slot 0 is empty, no character
                // becomes leader through this line.
                gameCharacterData.IsLeader = deckSlotIndex == 0;

                // In a guild dungeon deck the friend slot is also flagged as leader, so such a
                // deck can have two leaders.
                if (DeckType == DeckType.GuildDungeon && IsExistFriendInDeck &&
                    FriendDeckIndex == deckSlotIndex)
                {
                    gameCharacterData.IsLeader = true;
                }

                gameCharacterData.DeckSlotIndex = actualCharacterIndex;

                gameCharacterDataList.Add(gameCharacterData);
            }

            return gameCharacterDataList.ToArray();
        }

        public List<ModelDataID> TryGetDeckModelDataIDList()
        {
            // Collects model IDs of filled slots in slot order, skipping empty slots and
            // characters without model data, and never returns null.
            List<ModelDataID> modelDataIDList = new List<ModelDataID>(m_deckCharacterInfoList.Count);

            foreach (GameCharacterInfo gameCharacterInfo in m_deckCharacterInfoList)
            {
                if (gameCharacterInfo == null || gameCharacterInfo.ModelData == null)
                {
                    continue;
                }

                modelDataIDList.Add(gameCharacterInfo.ModelData.ID);
            }

            return modelDataIDList;
        }

        public GameLogic.AcademyTechnicData[] GetAcademyTechnicDatas()
        {
            // Returns a new array, so callers cannot change the stored list through it.
            return m_academyTechnicDataList.ToArray();
        }

        public ArenaBattleInfo GetArenaBattleInfo()
        {
            return m_arenaBattleInfo;
        }

        /// <summary>
        /// 라이벌 매치 여부 확인.
        /// </summary>
        /// <returns>라이벌 매치 여부.</returns>
        public bool IsRivalMatch()
        {
            // Reads the last match type stored in the arena info, even outside an arena battle.
            return m_arenaBattleInfo.ArenaMatchType == ArenaMatchType.Rival;
        }

        public string GetDungeonResourceName()
        {
            // Uses the current DungeonID. With no dungeon set, the lookup fails, an error is
            // logged and an empty name is returned.
            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(DungeonID);
            if (dungeonData == null)
            {
                DalnoTix.LogError("failed get dungeon resource name : not found dungeon data : " + DungeonID, true);
                return string.Empty;
            }

            // The day secret dungeon's map depends on its character's element, found from the
            // secret dungeon state for the stored owner and ID.
            if (dungeonData.ID == DungeonID.DungeonDaySecret)
            {
                SecretDungeonStateInfo stateInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld.
                    GetSecretDungeonStateInfo(DungeonOwnerUid, (SecretDungeonID)SecretDungeonId);

                // With no state found, the character ID is 0, and the map name comes from whatever
                // element GameData returns for it.
                ChrID chrID = (stateInfo == null ? 0 : (ChrID)stateInfo.SecretDungeonChrID);
                ElementalType elementalType = Singleton<GameData>.Instance.GetCharacterElementalType(chrID);
                return GetMapDaySecretResourceName(elementalType);
            }

            return dungeonData.ResourceName;
        }

        public void StartBattle(int stageCount)
        {
            // Keeps the screen awake during the fight; EndBattle calls the game option refresh for
            // the screen timeout.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            StageCount = stageCount;
            IsActiveBattle = true;
            // Uses server time, so EndBattle measures the clear time on the same clock.
            m_battleStartTime = Singleton<ServerTime>.Instance.CurServerTime;
            BattleResurrectionCount = 0;
        }

        public void EndBattle(BattleResultType resultType)
        {
            Singleton<GameOptionInfo>.Instance.RefreshScreenAutoCloseOption();
            // Also resets the time scale, so any speed change made during battle ends here.
            Singleton<TimeScaleManager>.Instance.SetDefaultOriginalTimeScale();
            IsActiveBattle = false;
            Result = resultType;

            // The span is truncated to whole seconds: a run of 2 minutes 5.8 seconds gives
            // 00:02:05.
            TimeSpan timeSpan = Singleton<ServerTime>.Instance.CurServerTime - m_battleStartTime;
            BattleClearTime = new TimeSpan(timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            // A server clock that moved back during the battle would give a negative span, which
            // is shown as zero instead.
            if (BattleClearTime < TimeSpan.Zero)
            {
                BattleClearTime = TimeSpan.Zero;
            }
        }

        public void OnStageStart(int stageID)
        {
            // Only records the ID; it is not checked against StageCount from StartBattle.
            CurrentStageID = stageID;
        }

        public void ReviveBattle()
        {
            // Each revive counts, and CanBattleRevive turns false after the first one.
            BattleResurrectionCount++;
        }

        /// <summary>
        /// 캐릭터가 사망.
        /// </summary>
        /// <param name="isEnemy">캐릭터가 적인지.</param>
        /// <param name="posIndex">캐릭터의 배치 위치.</param>
        public DropInfo CharacterDie(bool isEnemy, int posIndex)
        {
            // Enemy deaths count as kills and ally deaths as deaths.
            if (isEnemy)
            {
                ++KillCount;
            }
            else
            {
                ++DeadCount;
            }

            // Arena battles also tell the arena info which position fell.
            if (WorldType == WorldType.Arena)
            {
                m_arenaBattleInfo.CharacterDie(isEnemy, posIndex);
            }

            // Returns null for ally deaths or when no drop is left for this death.
            return GetCharacterDieDropInfo(isEnemy, posIndex);
        }

        public void SetSummonPoint(int point)
        {
            SummonPoint = point;

            if (OnActionChangedSummonPoint != null)
            {
                OnActionChangedSummonPoint(point);
            }
        }

        public void SetAutoModeState(GameLogic.BattleMode battleMode, bool isAuto)
        {
            // Indexer assignment inserts or overwrites, so repeated calls keep the latest value.
            m_autoModeStateDictionary[battleMode] = isAuto;
        }

        public void SetAutoModeState(WorldType worldType, bool isAuto)
        {
            // Worlds map to a battle mode through GameData.GetBattleMode, so worlds that share a
            // mode share one flag.
            SetAutoModeState(GameData.GetBattleMode(worldType), isAuto);
        }

        public void SetAutoModeState(WorldID worldID, bool isAuto)
        {
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldID);
            // An unknown world ID stores nothing.
            if (worldData != null)
            {
                SetAutoModeState(worldData.WorldType, isAuto);
            }
        }

        public bool GetAutoModeState(GameLogic.BattleMode battleMode)
        {
            bool isAuto;
            // TryGetValue avoids the exception a missing key raises with the indexer; absent modes
            // read as false.
            if (m_autoModeStateDictionary.TryGetValue(battleMode, out isAuto))
            {
                return isAuto;
            }

            return false;
        }

        public bool GetAutoModeState(WorldType worldType)
        {
            return GetAutoModeState(GameData.GetBattleMode(worldType));
        }

        public bool GetAutoModeState(WorldID worldID)
        {
            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(worldID);
            if (worldData == null)
            {
                // An unknown world reads as auto mode off.
                return false;
            }

            return GetAutoModeState(worldData.WorldType);
        }

        /// <summary>
        /// 해당 던전의 자동모드 사용상태를 가져옴.
        /// </summary>
        /// <param name="dungeonID">해당 던전 ID.</param>
        /// <returns>자동모드 사용상태.</returns>
        public bool GetAutoModeState(DungeonID dungeonID)
        {
            WorldType worldType = Singleton<GameData>.Instance.GetWorldType(dungeonID);
            return GetAutoModeState(worldType);
        }

        public int GetNeedActionPointForBattle(DungeonID dungeonID)
        {
            return GetNeedActionPointForBattle(Singleton<GameData>.Instance.GetDungeonData(dungeonID));
        }

        /// <summary>
        /// Returns the action points a dungeon costs now, checked in order. Missing data, or a
        /// world of type None, Arena or GuildDungeon, costs 0. A free-AP event for the world type
        /// costs 0, and a discount event takes one point off. Otherwise the cost is the dungeon's
        /// own, or 0 for a cleared Trial dungeon.
        /// </summary>
        public int GetNeedActionPointForBattle(DungeonData dungeonData)
        {
            if (dungeonData == null)
            {
                return 0;
            }

            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
            if (worldData == null)
            {
                return 0;
            }

            if (worldData.WorldType == WorldType.None ||
                worldData.WorldType == WorldType.Arena ||
                worldData.WorldType == WorldType.GuildDungeon)
            {
                return 0;
            }

            bool isFreeEvent = Singleton<GameEventManager>.Instance.IsOngoingServerEvent(ServerEventType.FreeDungeonAp, (int)worldData.WorldType);
            if (isFreeEvent)
            {
                return 0;
            }

            bool isDiscountEvent = Singleton<GameEventManager>.Instance.IsOngoingServerEvent(ServerEventType.DiscountDungeon1Ap, (int)worldData.WorldType);
            if (isDiscountEvent)
            {
                // Floored at zero: a cost of 5 becomes 4, and a cost of 1 or 0 becomes 0.
                int needActionPoint = dungeonData.NeedActionPoint - 1;
                return needActionPoint > 0 ? needActionPoint : 0;
            }

            int needAP = dungeonData.NeedActionPoint;
            // The clear check runs only when no event applied, since both event branches return
            // first.
            if (worldData.WorldType == WorldType.Trial)
            {
                DungeonStateInfo dungeonStateInfo = Singleton<WorldInfoManager>.Instance.TrialWorld.GetDungeonStateInfo(dungeonData.ID);
                if (dungeonStateInfo != null && dungeonStateInfo.IsClear)
                {
                    needAP = 0;
                }
            }

            return needAP;
        }

        /// <summary>
        /// Each DropInfo is cleared before the list is emptied. A DropInfo a caller kept while it
        /// was still in the list, as arena does since it returns without removing, loses its items
        /// too.
        /// </summary>
        void ClearDropInfo()
        {
            if (m_dropInfoList.Count == 0)
            {
                return;
            }

            foreach (DropInfo dropInfo in m_dropInfoList)
            {
                dropInfo.Clear();
            }

            m_dropInfoList.Clear();
        }

        /// <summary>
        /// Handles the server's enemy deck reply requested by SelectArenaBattle; it is subscribed
        /// in OnEnable.
        /// </summary>
        void OnResArenaEnemyDeckInfo(PkResArenaEnemyDeckInfo pkResArenaEnemyDeckInfo)
        {
            m_arenaBattleInfo.OnResArenaEnemyDeckInfo(pkResArenaEnemyDeckInfo);

            if (OnActionResArenaEnemyDeckInfo != null)
            {
                OnActionResArenaEnemyDeckInfo();
            }
        }

        void SetDungeonData(DungeonID dungeonID)
        {
            // Both references are reset first, so a failed lookup leaves no stale dungeon or
            // world, and the ID properties read None.
            m_dungeonData = null;
            m_worldData = null;

            if (dungeonID == DungeonID.None)
            {
                return;
            }

            DungeonData dungeonData = Singleton<GameData>.Instance.GetDungeonData(dungeonID);
            if (dungeonData == null)
            {
                // Missing data is logged, not thrown, and the battle continues with no dungeon
                // set.
                DalnoTix.LogError("failed battle info dungeon data : not found dungeon data : " + dungeonID, true);
                return;
            }

            WorldData worldData = Singleton<GameData>.Instance.GetWorldData(dungeonData.WorldID);
            if (worldData == null)
            {
                DalnoTix.LogError("failed battle info dungeon data : not found world data : " + dungeonData.WorldID, true);
                return;
            }

            m_dungeonData = dungeonData;
            m_worldData = worldData;
        }

        /// <summary>
        /// Replaces an unset element with Light, so the name is always MapDaySecret_ followed by an
        /// element name, e.g. MapDaySecret_Light.
        /// </summary>
        static string GetMapDaySecretResourceName(ElementalType elementalType)
        {
            if (elementalType == ElementalType.None)
            {
                elementalType = ElementalType.Light;
            }

            return string.Format("{0}_{1}", "MapDaySecret", elementalType.ToString());
        }

        /// <summary>
        /// Clears each character before emptying the list. FriendDeckIndex is reset to -1 even when
        /// the list was already empty.
        /// </summary>
        void ClearDeckCharacterInfoList()
        {
            if (m_deckCharacterInfoList.Count > 0)
            {
                foreach (GameCharacterInfo gameCharacterInfo in m_deckCharacterInfoList)
                {
                    if (gameCharacterInfo != null)
                    {
                        gameCharacterInfo.Clear();
                    }
                }

                m_deckCharacterInfoList.Clear();
            }

            FriendDeckIndex = -1;
        }

        /// <summary>
        /// Builds exactly SlotSize entries from the deck layout for DeckType, with null for empty
        /// slots, so list indices match deck positions.
        /// </summary>
        void SetDeckCharacterInfoList(List<PkCharacterInfo> deckCharacterInfoList, PkCharacterInfo friendCharacterInfo)
        {
            ClearDeckCharacterInfoList();

            // If no layout exists, the deck stays empty after the log, and
            // GetDeckGameCharacterDatas returns an empty array.
            CharacterDeckInfo deckInfo = Singleton<GameCharacterManager>.Instance.GetDeckInfo(DeckType);
            if (deckInfo == null)
            {
                DalnoTix.LogError("failed deck character info list : not found deck info : " + DeckType, true);
                return;
            }

            int friendSlotIdx = deckInfo.FriendSlotIdx;
            int slotSize = deckInfo.SlotSize;

            m_deckCharacterInfoList.Capacity = slotSize;

            for (int slotIndex = 0; slotIndex < slotSize; slotIndex++)
            {
                GameCharacterInfo gameCharactrInfo = null;

                // A server entry fills the slot only when it is present and has a positive
                // CharacterId; a shorter or null server list leaves the remaining slots for the
                // friend check or null.
                if (deckCharacterInfoList != null &&
                    slotIndex < deckCharacterInfoList.Count &&
                    deckCharacterInfoList[slotIndex] != null &&
                    deckCharacterInfoList[slotIndex].CharacterId > 0)
                {
                    gameCharactrInfo = new GameCharacterInfo(deckCharacterInfoList[slotIndex]);
                }
                else if (friendSlotIdx == slotIndex &&
                    friendCharacterInfo != null &&
                    friendCharacterInfo.CharacterId > 0)
                {
                    // The friend fills only its own slot, and only when the server left that slot
                    // empty. For example, SlotSize 5, three server entries and friend slot 4 give
                    // slots 0 to 2 from the server, slot 3 null, slot 4 the friend, and
                    // FriendDeckIndex 4.
                    FriendDeckIndex = slotIndex;
                    gameCharactrInfo = new GameCharacterInfo(friendCharacterInfo);
                }

                m_deckCharacterInfoList.Add(gameCharactrInfo);
            }
        }

        void ClearAcademyTechnicDatas()
        {
            m_academyTechnicDataList.Clear();
        }

        /// <summary>
        /// Replaces the technique list; null or empty input leaves it empty.
        /// </summary>
        void SetAcademyTechnicDataList(List<PkTechniqueInfo> academyTechniqueList)
        {
            ClearAcademyTechnicDatas();

            if (academyTechniqueList == null ||
                academyTechniqueList.Count == 0)
            {
                return;
            }

            foreach (PkTechniqueInfo pkTechniqueInfo in academyTechniqueList)
            {
                // Technique IDs are cast directly from the packet's integer to TechniqueID.
                m_academyTechnicDataList.Add(new GameLogic.AcademyTechnicData()
                {
                    TechnicID = (TechniqueID)pkTechniqueInfo.TechniqueId,
                    Lv = pkTechniqueInfo.Lv
                });
            }
        }

        /// <summary>
        /// Arena drops are indexed by enemy position and stay in the list, so the same position
        /// returns the same DropInfo. Other modes hand out the first queued drop and remove it, in
        /// order of death.
        /// </summary>
        DropInfo GetCharacterDieDropInfo(bool isEnemy, int posIndex)
        {
            if (isEnemy == false)
            {
                return null;
            }

            DropInfo dropInfo = null;

            if (WorldType == WorldType.Arena)
            {
                // A position at or past the list's end gives no drop.
                if (posIndex < m_dropInfoList.Count)
                {
                    dropInfo = m_dropInfoList[posIndex];
                }
            }
            else if (m_dropInfoList.Count > 0)
            {
                dropInfo = m_dropInfoList[0];
                m_dropInfoList.RemoveAt(0);
            }

            return dropInfo;
        }

        void OnEnable()
        {
            // Subscribes the arena enemy deck handler when OnEnable runs.
            Singleton<GameRequest>.Instance.OnResArenaEnemyDeckInfo += OnResArenaEnemyDeckInfo;
        }

        void OnDisable()
        {
            // While the application is quitting, GameRequest is not touched, so the handler stays
            // attached.
            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                Singleton<GameRequest>.Instance.OnResArenaEnemyDeckInfo -= OnResArenaEnemyDeckInfo;
            }
        }
    }
}
