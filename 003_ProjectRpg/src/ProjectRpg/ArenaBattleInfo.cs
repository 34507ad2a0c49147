/*
 * Holds the client-side state of one arena battle: match type, enemy and defence uids, an optional
 * rival data id, the enemy characters, the enemy academy techniques, the order in which enemy
 * positions died, and an auto-mode flag. A match starts with SetArenaInfo or SetArenaReplayInfo.
 * It is then filled from server responses (OnResStartArenaMatch for techniques,
 * OnResArenaEnemyDeckInfo for the deck) or, for a rival, from game data through
 * SetArenaRivalEnemyInfo. During the battle CharacterDie records enemy deaths in order, and
 * consumers read the enemy data back as lists or arrays.
 */
namespace ProjectRpg
{
    using GameLogic;
    using Protocol;
    using System;
    using System.Collections.Generic;

    public class ArenaBattleInfo
    {
        private readonly List<GameCharacterInfo> m_enemyCharacterInfoList;
        private readonly List<AcademyTechnicData> m_enemyAcademyTechnicDataList;
        /// <summary>
        /// Position indices of enemies in the order they died; only CharacterDie adds to it, and
        /// only for enemies.
        /// </summary>
        private readonly List<int> m_killOrderList;

        public ArenaBattleInfo()
        {
            // Match type is invalid and ids are zero until a Set method or a server response fills
            // them.
            this.ArenaMatchType = Protocol.ArenaMatchType.InvalidArenaMatchType;
            this.EnemyUid = 0L;
            this.DefenceUid = 0L;
            this.RivalDataId = 0;
            this.m_enemyCharacterInfoList = new List<GameCharacterInfo>();
            this.m_enemyAcademyTechnicDataList = new List<AcademyTechnicData>();
            this.m_killOrderList = new List<int>();
        }

        /// <summary>
        /// Empties the per-battle lists and the auto-mode flag but keeps match type and ids.
        /// </summary>
        public void Clear()
        {
            this.ClearEnemyCharacterInfoList();
            this.ClearEnemyAcademyTechnicDatas();
            this.m_killOrderList.Clear();
            this.IsStartAutoMode = false;
        }

        /// <summary>
        /// Replaces ids and empties the lists but, unlike Clear, leaves IsStartAutoMode as it was.
        /// </summary>
        public void SetArenaInfo(Protocol.ArenaMatchType arenaMatchType, long enemyUid, int rivalDataId, long defenceUid)
        {
            this.ArenaMatchType = arenaMatchType;
            this.EnemyUid = enemyUid;
            this.DefenceUid = defenceUid;
            this.RivalDataId = rivalDataId;
            this.ClearEnemyCharacterInfoList();
            this.ClearEnemyAcademyTechnicDatas();
            this.m_killOrderList.Clear();
        }

        public void SetStartAutoMode(bool isAutoMode)
        {
            this.IsStartAutoMode = isAutoMode;
        }

        public void SetArenaReplayInfo(Protocol.ArenaMatchType arenaMatchType, long enemyUid, long defenceUid)
        {
            // Clear runs first, so a replay also resets IsStartAutoMode; the rival id is forced to
            // 0 for replays.
            this.Clear();
            this.EnemyUid = enemyUid;
            this.DefenceUid = defenceUid;
            this.RivalDataId = 0;
            this.ArenaMatchType = arenaMatchType;
        }

        /// <summary>
        /// Sets neither RivalDataId nor the enemy character list; the deck arrives in its own
        /// response.
        /// </summary>
        public void OnResStartArenaMatch(PkResStartArenaMatch pkResStartArenaMatch)
        {
            this.ArenaMatchType = pkResStartArenaMatch.ArenaMatchType;
            this.EnemyUid = pkResStartArenaMatch.EnemyUid;
            this.DefenceUid = pkResStartArenaMatch.DefenceUid;
            this.SetEnemyAcademyTechnicDataList(pkResStartArenaMatch.EnemyAcademyTechniqueList);
        }

        public void OnResArenaEnemyDeckInfo(PkResArenaEnemyDeckInfo pkResArenaEnemyDeckInfo)
        {
            // The list is emptied before the result check, so a failed packet leaves it empty.
            this.ClearEnemyCharacterInfoList();
            if (NetEventErrorHandler.CheckPacketResult(pkResArenaEnemyDeckInfo.Result, typeof(PkResArenaEnemyDeckInfo).ToString()))
            {
                DeckData deckData = Singleton<GameData>.Instance.GetDeckData(DeckType.ArenaDefence);
                for (int i = 0; i < pkResArenaEnemyDeckInfo.EnemyList.Count; i++)
                {
                    // Entries beyond the ArenaDefence deck's slot count are dropped; e.g. 6
                    // entries with SlotNum 4 keep indices 0 to 3.
                    if (i >= deckData.SlotNum)
                    {
                        break;
                    }
                    PkCharacterInfo pkCharacterInfo = pkResArenaEnemyDeckInfo.EnemyList[i];
                    // Empty slots (CharacterId 0 or less) are kept as null so list indices stay
                    // equal to deck positions.
                    this.m_enemyCharacterInfoList.Add((pkCharacterInfo.CharacterId > 0) ? new GameCharacterInfo(pkCharacterInfo) : null);
                }
            }
        }

        public void SetArenaRivalEnemyInfo(int rivalDataId)
        {
            this.ClearEnemyCharacterInfoList();
            // An unknown rival id leaves the list empty; otherwise up to four slots are added,
            // invalid ones skipped, so the list may be shorter than four and holds no nulls.
            ArenaRivalData arenaRivalData = Singleton<GameData>.Instance.GetArenaRivalData((ArenaRivalID) rivalDataId);
            if (arenaRivalData != null)
            {
                this.SetArenaRivalEnemyInfo(arenaRivalData.DeckCharacter01, arenaRivalData.DeckCharacter01lv);
                this.SetArenaRivalEnemyInfo(arenaRivalData.DeckCharacter02, arenaRivalData.DeckCharacter02lv);
                this.SetArenaRivalEnemyInfo(arenaRivalData.DeckCharacter03, arenaRivalData.DeckCharacter03lv);
                this.SetArenaRivalEnemyInfo(arenaRivalData.DeckCharacter04, arenaRivalData.DeckCharacter04lv);
            }
        }

        public List<GameCharacterInfo> GetEnemyGameCharacterInfoList()
        {
            // Returns the live list, not a copy; a later Set or Clear empties it under the caller.
            return this.m_enemyCharacterInfoList;
        }

        public GameCharacterData[] GetEnemyGameCharacterDatas()
        {
            // Returns null rather than an empty array when there are no enemies.
            if ((this.m_enemyCharacterInfoList == null) || (this.m_enemyCharacterInfoList.Count == 0))
            {
                return null;
            }
            List<GameCharacterData> list = new List<GameCharacterData>(this.m_enemyCharacterInfoList.Count);
            for (int i = 0; i < this.m_enemyCharacterInfoList.Count; i++)
            {
                GameCharacterInfo item = this.m_enemyCharacterInfoList[i];
                if (item != null)
                {
                    GameCharacterData data = item.GetGameCharacterData();
                    // Only list index 0 is leader, so if slot 0 is null no entry is marked; null
                    // slots are skipped, e.g. [A, null, C] gives [A as leader, C].
                    data.IsLeader = i == 0;
                    list.Add(data);
                }
            }
            return list.ToArray();
        }

        public List<ModelDataID> TryGetEnemyModelDataList()
        {
            // Null entries and characters without model data are skipped, so the result can be
            // shorter than the list.
            List<ModelDataID> list = new List<ModelDataID>(this.m_enemyCharacterInfoList.Count);
            foreach (GameCharacterInfo info in this.m_enemyCharacterInfoList)
            {
                if ((info != null) && (info.ModelData != null))
                {
                    list.Add(info.ModelData.ID);
                }
            }
            return list;
        }

        public AcademyTechnicData[] GetEnemyAcademyTechnicDatas()
        {
            // A new array is built on each call.
            return this.m_enemyAcademyTechnicDataList.ToArray();
        }

        public void CharacterDie(bool isEnemy, int posIndex)
        {
            // Deaths on the player's side are ignored.
            if (isEnemy)
            {
                this.m_killOrderList.Add(posIndex);
            }
        }

        private void SetArenaRivalEnemyInfo(ChrID chrID, int level)
        {
            if (chrID != ChrID.InvalidChrID)
            {
                GameCharacterInfo info = new GameCharacterInfo(chrID);
                // Level comes from the rival data and experience starts at 0.
                info.UpdateLevelExp(level, 0);
                this.m_enemyCharacterInfoList.Add(info);
            }
        }

        private void ClearEnemyCharacterInfoList()
        {
            // Each held info is cleared before removal, so anyone still holding one of them sees
            // it cleared.
            foreach (GameCharacterInfo info in this.m_enemyCharacterInfoList)
            {
                if (info != null)
                {
                    info.Clear();
                }
            }
            this.m_enemyCharacterInfoList.Clear();
        }

        private void ClearEnemyAcademyTechnicDatas()
        {
            this.m_enemyAcademyTechnicDataList.Clear();
        }

        private void SetEnemyAcademyTechnicDataList(List<PkTechniqueInfo> academyTechniqueList)
        {
            this.ClearEnemyAcademyTechnicDatas();
            if ((academyTechniqueList != null) && (academyTechniqueList.Count > 0))
            {
                foreach (PkTechniqueInfo info in academyTechniqueList)
                {
                    // The technique id is cast from the packet's integer; the level is copied as
                    // is.
                    AcademyTechnicData item = new AcademyTechnicData {
                        TechnicID = (TechniqueID) info.TechniqueId,
                        Lv = info.Lv
                    };
                    this.m_enemyAcademyTechnicDataList.Add(item);
                }
            }
        }

        public Protocol.ArenaMatchType ArenaMatchType { get; private set; }

        public long EnemyUid { get; private set; }

        public long DefenceUid { get; private set; }

        public int RivalDataId { get; private set; }

        public IList<int> KillOrderList =>
            this.m_killOrderList;

        public bool IsStartAutoMode { get; private set; }
    }
}
