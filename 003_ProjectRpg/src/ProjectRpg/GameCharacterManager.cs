/*
 * Keeps every owned character in one uid-keyed dictionary and splits them between an inventory and
 * a storage, each holding references to the same GameCharacterInfo objects. Initialize rebuilds
 * everything from server login data. Later changes come either from direct calls (adding,
 * updating, awakening, removing consumed characters) or from GameRequest response handlers that
 * are attached in OnEnable and detached in OnDisable. The pass-down, strengthen and awaken
 * controllers are owned here, and their response handlers are wired through the same
 * subscriptions. Most handlers change state only when NetEventErrorHandler accepts the result,
 * then raise a matching event so UI code can react.
 */
namespace ProjectRpg
{
    using System;
    using System.Collections.Generic;

    public class GameCharacterManager : Singleton<GameCharacterManager>, IGameCharacterManager
    {
        /// <summary>
        /// Master lookup of all known characters by uid, whether they sit in the inventory or the
        /// storage; GetCharacterInfo only reads from here.
        /// </summary>
        private readonly Dictionary<long, GameCharacterInfo> m_characterInfoDictionary = new Dictionary<long, GameCharacterInfo>();

        /// <summary>
        /// Inventory and storage hold the same GameCharacterInfo instances found in the dictionary,
        /// so a character is moved between them without being copied.
        /// </summary>
        private readonly CharacterInventory m_inventory = new CharacterInventory();
        private readonly CharacterStorage   m_storage   = new CharacterStorage();

        private readonly CharacterPassDown  m_passDownController = new CharacterPassDown();
        private readonly CharacterStrengthen m_strengthenController = new CharacterStrengthen();
        private readonly CharacterAwaken    m_awakenController   = new CharacterAwaken();

        /// <summary>
        /// Tracks uids flagged as newly obtained.
        /// </summary>
        private readonly CharacterNewChecker m_characterNewChecker = new CharacterNewChecker();

        #region Inventory Info

        public bool                 IsMaxInventorySlotCount     { get { return m_inventory.IsMaxSlotCount; } }
        public bool                 IsMaxStorageSlotCount       { get { return m_storage.IsMaxSlotCount; } }

        public int                  UnlockInventorySlotCount    { get { return m_inventory.UnlockSlotCount; } }

        public long                 RepresentativeCharacterUID  { get { return m_inventory.RepresentativeCharacterUID; } }

        public long                 GuildRepresentativeCharacterUID { get { return m_inventory.GuildRepresentativeCharacterUID; } }

        public int                  InventoryCharacterCount     { get { return m_inventory.CharacterCount; } }
        #endregion

        public CharacterPassDown    PassDownController          { get { return m_passDownController; } }

        public CharacterStrengthen  StrengthenController        { get { return m_strengthenController; } }

        public CharacterAwaken      AwakenController            { get { return m_awakenController; } }

        public CharacterStorage CharacterStorage
        {
            get
            {
                return m_storage;
            }
        }

        #region Action Register

        public event System.Action OnActionAddCharacterToInventory;

        public event System.Action<Protocol.PacketResultCode, int> OnActionResultUnlockCharacterSlot;

        public event System.Action<Protocol.PacketResultCode, int> OnActionResultUnlockCharacterStorageSlot;

        public event System.Action<long, long>  OnActionChangeRepresentativeCharacter;

        public event System.Action<long, long>  OnActionChangeGuildRepresentativeCharacter;

        public event System.Action<long, bool>  OnActionLockCharacter;

        public event System.Action<Protocol.PacketResultCode, long>    OnActionSellCharacter;

        public event System.Action<Protocol.PkResUpdateCharacterStorage>    OnActionUpdateStorage;

        #endregion

        #region Initialize

        /// <summary>
        /// Steps run in order: Clear empties all previous state, characters are created and placed
        /// before the deck infos are set, and the slot counts and representative uids are applied
        /// last.
        /// </summary>
        public void Initialize(
                              List<Protocol.PkCharacterInfo>    characterInfos,
                              List<Protocol.PkDeckInfo>         deckInfos,
                              int                               unlockCharacterSlotCount,
                              long                              representativeCharacterUID,
                              long                              guildRepresentativeCharacterUID,
                              List<long>                        storageCharacterList,
                              int                               unlockCharacterStorageSlotCount
                              )
        {
            Clear();

            InitSetGameCharacterInfos(characterInfos, storageCharacterList);

            m_inventory.SetDeckInfos(this, deckInfos);

            m_inventory.SetUnlockSlotCount(unlockCharacterSlotCount);

            m_inventory.SetRepresentativeCharacterUID(representativeCharacterUID);

            m_inventory.SetGuildRepresentativeCharacterUID(guildRepresentativeCharacterUID);

            m_storage.SetUnlockSlotCount(unlockCharacterStorageSlotCount);
        }

        /// <summary>
        /// Each GameCharacterInfo is cleared before the dictionary is emptied.
        /// </summary>
        private void Clear()
        {
            m_inventory.Clear();

            m_storage.Clear();

            m_characterNewChecker.ClearNewCharacterCheckSet();

            foreach (var info in m_characterInfoDictionary)
            {
                info.Value.Clear();
            }

            m_characterInfoDictionary.Clear();
        }
        #endregion

        #region Getter

        /// <summary>
        /// Returns null for unknown uids, including characters that were removed after being sold
        /// or consumed.
        /// </summary>
        public GameCharacterInfo GetCharacterInfo(long uid)
        {
            GameCharacterInfo info = null;
            if(m_characterInfoDictionary.TryGetValue(uid, out info) == true)
            {
                return info;
            }
            return null;
        }

        public GameCharacterInfo GetInventoryCharacterInfo(ChrID characterID)
        {
            return m_inventory.GetCharacterInfo(characterID);
        }

        public IEnumerable<GameCharacterInfo> GetInventoryCharacterInfos()
        {
            return m_inventory.GetCharacterInfos();
        }

        public IEnumerable<GameCharacterInfo> GetInventorySortedCharacterInfos()
        {
            return m_inventory.GetSortedCharacterInfos();
        }

        public IEnumerable<long>  GetInventorySortedCharacterInfosCanAwaken()
        {
            return m_inventory.GetSortedCharacterInfosCanAwaken();
        }

        public List<GameCharacterInfo> GetInventoryCharacterInfos(ChrID characterID)
        {
            return m_inventory.GetCharacterInfos(characterID);
        }

        public IEnumerable<GameCharacterInfo> GetStorageCharacterInfos()
        {
            return m_storage.GetCharacterInfos();
        }

        public bool IsExistCharInInventory(ChrID characterID)
        {
            return m_inventory.IsExistChar(characterID);
        }

        public bool IsExistCharacterCanEvolution()
        {
            return m_inventory.IsExistCharacterCanEvolution();
        }

        public CharacterDeckInfo GetDeckInfo(DeckType type)
        {
            return m_inventory.GetDeckInfo(type);
        }

        public List<GameCharacterInfo> GetCharacterInfosInDeck(DeckType deckType)
        {
            return m_inventory.GetCharacterInfosInDeck(deckType);
        }

        #endregion

        #region Change Info

        /// <summary>
        /// Each entry goes through the single-item overload, so the add event is raised once per
        /// character.
        /// </summary>
        public void AddToInventory(IEnumerable<Protocol.PkCharacterInfo>    characterInfos, bool isAddNew = false)
        {
            foreach(var pkCharacterInfo in characterInfos)
            {
                AddToInventory(pkCharacterInfo, isAddNew);
            }
        }

        /// <summary>
        /// A uid that already exists is logged and skipped, so the existing object stays and no
        /// event is raised. New characters always go to the inventory, never to the storage.
        /// </summary>
        public void AddToInventory(Protocol.PkCharacterInfo pkCharacterInfo, bool isAddNew = false)
        {
            if(m_characterInfoDictionary.ContainsKey(pkCharacterInfo.Uid) == true)
            {
                DalnoTix.LogError("failed add game character : already exist : uid(" + pkCharacterInfo.Uid + "), chrId(" + pkCharacterInfo.CharacterId + ")");
                return;
            }

            var info = new GameCharacterInfo(pkCharacterInfo);
            m_characterInfoDictionary.Add(pkCharacterInfo.Uid, info);

            m_inventory.AddGameCharacterInfo(info);

            // Only marked as new when the caller asks; characters added without the flag are not
            // marked.
            if(isAddNew == true)
            {
                m_characterNewChecker.AddNewCharacter(pkCharacterInfo);
            }

            if (OnActionAddCharacterToInventory != null)
            {
                OnActionAddCharacterToInventory();
            }
        }

        public void ClearNewCharacterCheckSet()
        {
            m_characterNewChecker.ClearNewCharacterCheckSet();
        }

        public void ClearNewCharacterCheck(long characterUid)
        {
            m_characterNewChecker.ClearNewCharacterCheck(characterUid);
        }

        public bool IsExistNewCharacter()
        {
            return m_characterNewChecker.IsExistNewCharacter();
        }

        public bool IsNewCharacter(long uid)
        {
            return m_characterNewChecker.IsNewCharacter(uid);
        }

        /// <summary>
        /// Unknown uids are logged and ignored. The remaining recruit time from the packet is also
        /// forwarded to TrainingCenterManager for the same uid.
        /// </summary>
        public void UpdateGameCharacterInfo(Protocol.PkCharacterUpdateInfo characterUpdateInfo)
        {
            var info = GetCharacterInfo(characterUpdateInfo.Uid);
            if(info == null)
            {
                DalnoTix.LogError("not found character info : " + characterUpdateInfo.Uid);
                return;
            }

            info.UpdateLevelExp(characterUpdateInfo.Lv, characterUpdateInfo.Exp);

            // 수련장 모집 유효 시간 갱신
            Singleton<TrainingCenterManager>.Instance.UpdateGameCharacterInfo(characterUpdateInfo.Uid, characterUpdateInfo.MaxExpRemainTime);
        }

        /// <summary>
        /// A null collection is a no-op; unknown uids inside it are logged one by one by the
        /// single-item method.
        /// </summary>
        public void UpdateGameCharacterInfos(IEnumerable<Protocol.PkCharacterUpdateInfo> characterUpdateInfos)
        {
            if(characterUpdateInfos == null)
            {
                return;
            }

            foreach(var info in characterUpdateInfos)
            {
                UpdateGameCharacterInfo(info);
            }
        }

        /// <summary>
        /// Passes both lists straight to the character; skillLevelUpdateInfos may be null.
        /// </summary>
        public void UpdateSkillLevel(long uid, List<int> levelUpskillIndexList, List<SkillLevelUpdateInfo> skillLevelUpdateInfos = null)
        {
            var info = GetCharacterInfo(uid);
            if (info == null)
            {
                DalnoTix.LogError("not found character info : " + uid);
                return;
            }

            info.UpdateSkillLevels(levelUpskillIndexList, skillLevelUpdateInfos);
        }

        public void UpdateStrengthenLevel(long uid, int level)
        {
            var info = GetCharacterInfo(uid);
            if (info == null)
            {
                DalnoTix.LogError("not found character info : " + uid);
                return;
            }

            info.UpdateStrengthenLevel(level);
        }

        /// <summary>
        /// After the rank changes, TrainingCenterManager is told to refresh the training slot for
        /// this uid.
        /// </summary>
        public void CharacterEvolution(long uid, int rank)
        {
            var info = GetCharacterInfo(uid);
            if (info == null)
            {
                DalnoTix.LogError("not found character info : " + uid);
                return;
            }

            info.Evolution(rank);

            // 수련소 순환 중 진화 경고 처리
            Singleton<TrainingCenterManager>.Instance.RefreshTrainingSlotInfoByEvolution(uid);
        }

        /// <summary>
        /// Called by the awaken controller after a successful response, with the character id taken
        /// from that response.
        /// </summary>
        public void CharacterAwakening(long uid, ChrID characterID)
        {
            var info = GetCharacterInfo(uid);
            if (info == null)
            {
                DalnoTix.LogError("not found character info : " + uid);
                return;
            }

            info.Awakening(characterID);
        }
        #endregion

        #region Inventory Function

        /// <summary>
        /// The representative uid is 0 when none is set, so passing 0 returns true in that state.
        /// </summary>
        public bool IsRepresentativeCharacter(long uid)
        {
            return RepresentativeCharacterUID == uid;
        }

        public bool IsGuildRepresentativeCharacter(long uid)
        {
            return GuildRepresentativeCharacterUID == uid;
        }

        /// <summary>
        /// Only the ArenaDefence deck is checked; a missing deck counts as not containing the uid.
        /// </summary>
        public bool IsExistInDefenceDeck(long uid)
        {
            var defenceDeck = GetDeckInfo(DeckType.ArenaDefence);
            if(defenceDeck != null && defenceDeck.Contain(uid) == true)
            {
                return true;
            }
            return false;
        }

        public bool IsExistInBattleDeck(long uId)
        {
            return m_inventory.IsExistInBattleDeck(uId);
        }

        /// <summary>
        /// Asks the inventory by uid, so a character that is only in the storage returns false.
        /// </summary>
        public bool ContainInventory(long uid)
        {
            return (m_inventory.GetCharacterInfo(uid) == null) == false;
        }
        #endregion

        #region Game Play Relevanted

        /// <summary>
        /// Removes the character through ClearInventoryCharacterInfo, which also clears its new
        /// mark and its training slot.
        /// </summary>
        public void Victimized(long victimUID)
        {
            ClearInventoryCharacterInfo(victimUID);
        }

        public void Victimized(IEnumerable<long> victimUIDs)
        {
            foreach (long uid in victimUIDs)
            {
                Victimized(uid);
            }
        }

        /// <summary>
        /// A character can be sold only if it is valid, is in the inventory (not the storage), is
        /// not locked, is neither representative and is not in the arena defence deck. Battle decks
        /// and growth targets are not checked here.
        /// </summary>
        public bool CanSell(GameCharacterInfo targetInfo)
        {
            if (targetInfo == null || targetInfo.IsValid == false)
            {
                return false;
            }

            if (ContainInventory(targetInfo.UID) == false)
            {
                return false;
            }

            if(targetInfo.IsLock == true || IsRepresentativeCharacter(targetInfo.UID) == true || IsGuildRepresentativeCharacter(targetInfo.UID) == true || IsExistInDefenceDeck(targetInfo.UID) == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only that the uid is known, not CanSell. The return value says whether the
        /// request was sent; the result arrives later in OnHandleResponseSellCharacter.
        /// </summary>
        public bool ReqSellCharacter(long targetUid)
        {
            var info = GetCharacterInfo(targetUid);
            if(info == null)
            {
                return false;
            }

            var pkReqSellCharacter = new Protocol.PkReqSellCharacter();
            pkReqSellCharacter.CharacterUid = targetUid;
            bool isSuccess = Singleton<GameRequest>.Instance.SellCharacter(pkReqSellCharacter);

            return isSuccess;
        }

        /// <summary>
        /// A uid is a growth target when it fills the target slot of either the pass-down or the
        /// strengthen controller; an empty slot is never matched even if its TargetUID equals the
        /// uid.
        /// </summary>
        public bool IsGrowthTarget(long uid)
        {
            if(PassDownController.IsEmptyTargetSlot == false && PassDownController.TargetUID == uid)
            {
                return true;
            }

            if (StrengthenController.IsEmptyTargetSlot == false && StrengthenController.TargetUID == uid)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Victim lists are checked only while the matching controller has a target.
        /// </summary>
        public bool IsGrowthVictim(long uid)
        {
            if (PassDownController.IsEmptyTargetSlot == false && PassDownController.IsVictimContain(uid))
            {
                return true;
            }

            if (StrengthenController.IsEmptyTargetSlot == false && StrengthenController.IsVictimContain(uid))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts victims that are of the target's family or that carry the SkillLevelUp material
        /// effect. For example, three uids where one is unknown, one shares the family and one is
        /// of another family with SkillLevelUp give 2; unknown uids are skipped.
        /// </summary>
        public int GetSkillLevelUpMaterialCount(FamilyID targetFamilyID, List<long> victimUids)
        {
            int matCount = 0;
            foreach (long uid in victimUids)
            {
                var info = GetCharacterInfo(uid);
                if(info == null)
                {
                    continue;
                }

                if(GameData.GetFamilyID(info.CharacterData) == targetFamilyID || info.CharacterData.MaterialCharacterEffectType == MaterialCharacterEffectType.SkillLevelUp)
                {
                    ++matCount;
                }
            }
            return matCount;
        }

        /// <summary>
        /// When the player is in a guild and no guild representative is set (uid 0 or less), the
        /// normal representative is used. For example, guild uid 0 and representative uid 57 sets
        /// the guild representative to 57.
        /// </summary>
        public void CheckGuildRepresentativeCharacterUID()
        {
            if (Singleton<GuildManager>.Instance.IsJoinedGuild == true && m_inventory.GuildRepresentativeCharacterUID <= 0)
            {
                m_inventory.SetGuildRepresentativeCharacterUID(RepresentativeCharacterUID);
            }
        }

        /// <summary>
        /// Resets the guild representative to 0 only when one is set.
        /// </summary>
        public void ClearGuildRepresentativeCharacterUID()
        {
            if (m_inventory.GuildRepresentativeCharacterUID > 0)
            {
                m_inventory.SetGuildRepresentativeCharacterUID(0);
            }
        }
        #endregion

        #region EventHandler

        private void OnResUnlockCharacterSlot(Protocol.PkResUnlockCharacterSlot pkResUnlockCharacterSlot)
        {
            // Gold, cash and the unlocked slot count are taken from the response only on success;
            // the event fires for every result with the response SlotNum.
            if(NetEventErrorHandler.CheckPacketResult(pkResUnlockCharacterSlot.Result, typeof(Protocol.PkResEquipItem).ToString()) == true)
            {
                Singleton<PlayerInfo>.Instance.SetGold(pkResUnlockCharacterSlot.Gold);
                Singleton<PlayerInfo>.Instance.SetCash(pkResUnlockCharacterSlot.Cash);

                m_inventory.SetUnlockSlotCount(pkResUnlockCharacterSlot.SlotNum);
            }

            if (OnActionResultUnlockCharacterSlot != null)
            {
                OnActionResultUnlockCharacterSlot(pkResUnlockCharacterSlot.Result, pkResUnlockCharacterSlot.SlotNum);
            }
        }

        /// <summary>
        /// Same flow as the inventory slot unlock, but it updates the storage slot count.
        /// </summary>
        private void OnResUnlockCharacterStorageSlot(Protocol.PkResUnlockCharacterStorageSlot pkResUnlockCharacterStorageSlot)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResUnlockCharacterStorageSlot.Result, pkResUnlockCharacterStorageSlot.GetType().Name) == true)
            {
                Singleton<PlayerInfo>.Instance.SetGold(pkResUnlockCharacterStorageSlot.Gold);
                Singleton<PlayerInfo>.Instance.SetCash(pkResUnlockCharacterStorageSlot.Cash);

                m_storage.SetUnlockSlotCount(pkResUnlockCharacterStorageSlot.SlotNum);
            }

            if (OnActionResultUnlockCharacterStorageSlot != null)
            {
                OnActionResultUnlockCharacterStorageSlot(pkResUnlockCharacterStorageSlot.Result, pkResUnlockCharacterStorageSlot.SlotNum);
            }
        }

        private void OnHandleResponseSetRepresentativeCharacter(Protocol.PkResSetRepresentativeCharacter pkResSetRepresentativeCharacter)
        {
            DalnoTix.Log("OnHandleResponseSetRepresentativeCharacter : " + pkResSetRepresentativeCharacter.Result);

            // On success only the inventory is updated; the change event reaches subscribers
            // through OnEventSetRepresentativeCharacter, which is attached to the inventory in
            // OnEnable.
            if(NetEventErrorHandler.CheckPacketResult(pkResSetRepresentativeCharacter.Result, typeof(Protocol.PkResSetRepresentativeCharacter).ToString()) == true)
            {
                m_inventory.SetRepresentativeCharacterUID(pkResSetRepresentativeCharacter.CharacterUid);
            }
            else
            {
                DalnoTix.LogError("Failed Set Representative Character : " + pkResSetRepresentativeCharacter.Result);
            }
        }

        private void OnHandleResponseSetGuildRepresentativeCharacter(Protocol.PkResSetGuildRepresentativeCharacter pkResSetGuildRepresentativeCharacter)
        {
            DalnoTix.Log("OnHandleResponseSetGuildRepresentativeCharacter : " + pkResSetGuildRepresentativeCharacter.Result);

            // On success the guild representative uid is set on the inventory, which raises
            // OnActionChangeGuildRepresentativeCharacter through
            // OnEventSetGuildRepresentativeCharacter.
            if (NetEventErrorHandler.CheckPacketResult(pkResSetGuildRepresentativeCharacter.Result, typeof(Protocol.PkResSetRepresentativeCharacter).ToString()) == true)
            {
                m_inventory.SetGuildRepresentativeCharacterUID(pkResSetGuildRepresentativeCharacter.CharacterUid);
            }
            else
            {
                DalnoTix.LogError("Failed Set GuildRepresentative Character : " + pkResSetGuildRepresentativeCharacter.Result);
            }
        }

        private void OnHandleResponseLockCharacter(Protocol.PkResLockCharacter pkResLockCharacter)
        {
            DalnoTix.Log("OnHandleResponseLockCharacter : " + pkResLockCharacter.Result);
            // Unlike most handlers here, OnActionLockCharacter is raised only on success. It is
            // raised even when the uid is unknown locally.
            if (NetEventErrorHandler.CheckPacketResult(pkResLockCharacter.Result, typeof(Protocol.PkResLockCharacter).ToString()) == true)
            {
                var info = GetCharacterInfo(pkResLockCharacter.CharacterUid);
                if(info != null)
                {
                    info.SetLock(pkResLockCharacter.IsLock);
                }

                if (OnActionLockCharacter != null)
                {
                    OnActionLockCharacter(pkResLockCharacter.CharacterUid, pkResLockCharacter.IsLock);
                }
            }
            else
            {
                DalnoTix.LogError("Failed Lock Character : " + pkResLockCharacter.Result);
            }
        }

        private void OnHandleResponseSellCharacter(Protocol.PkResSellCharacter pkResSellCharacter)
        {
            DalnoTix.Log("Handle Res Sell Character : " + pkResSellCharacter.Result);

            // On success gold is taken from the response and the character is removed from the
            // inventory and lookup; subscribers hear every result.
            if(NetEventErrorHandler.CheckPacketResult(pkResSellCharacter.Result, typeof(Protocol.PkResLockCharacter).ToString()) == true)
            {
                Singleton<PlayerInfo>.Instance.SetGold(pkResSellCharacter.Gold);
                ClearInventoryCharacterInfo(pkResSellCharacter.CharacterUid);
            }
            else
            {
                DalnoTix.LogError("Failed Sell Character : " + pkResSellCharacter.Result);
            }

            if(OnActionSellCharacter != null)
            {
                OnActionSellCharacter(pkResSellCharacter.Result, pkResSellCharacter.CharacterUid);
            }
        }

        private void OnResUpdateCharacterStorage(Protocol.PkResUpdateCharacterStorage pkResUpdateCharacterStorage)
        {
            // AddList moves characters from the inventory into the storage and RemoveList moves
            // them back. Each pending move list is cleared first, and only when its list has
            // entries. Unknown uids are skipped, and OnActionUpdateStorage fires for every result.
            if (NetEventErrorHandler.CheckPacketResult(pkResUpdateCharacterStorage.Result, pkResUpdateCharacterStorage.GetType().Name))
            {
                if (pkResUpdateCharacterStorage.AddList != null && pkResUpdateCharacterStorage.AddList.Count > 0)
                {
                    m_storage.ClearMoveToList(CharacterStorage.MoveToListType.Storage);
                    foreach (var uid in pkResUpdateCharacterStorage.AddList)
                    {
                        var info = GetCharacterInfo(uid);
                        if (info == null)
                            continue;

                        m_inventory.ClearCharacterInfo(info);
                        // A character moved to the storage is also taken out of the battle deck so
                        // decks only refer to inventory characters.
                        m_inventory.RemoveCharacterInBattleDeck(info.UID);
                        m_storage.AddGameCharacterInfo(info);
                    }
                }

                if (pkResUpdateCharacterStorage.RemoveList != null && pkResUpdateCharacterStorage.RemoveList.Count > 0)
                {
                    m_storage.ClearMoveToList(CharacterStorage.MoveToListType.Inventory);
                    foreach (var uid in pkResUpdateCharacterStorage.RemoveList)
                    {
                        var info = GetCharacterInfo(uid);
                        if (info == null)
                            continue;

                        m_inventory.AddGameCharacterInfo(info);
                        m_storage.ClearCharacterInfo(info);
                    }
                }
            }

            if (OnActionUpdateStorage != null)
            {
                OnActionUpdateStorage(pkResUpdateCharacterStorage);
            }
        }

        #endregion

        #region Inner Function

        /// <summary>
        /// Characters listed in storageCharacterList go to the storage and all others to the
        /// inventory. A duplicate uid is logged and stops processing, so the remaining entries of
        /// the list are not added.
        /// </summary>
        private void InitSetGameCharacterInfos(List<Protocol.PkCharacterInfo> characterInfos, List<long>  storageCharacterList)
        {
            if(characterInfos != null)
            {
                foreach(var pkCharacterInfo in characterInfos)
                {
                    if(m_characterInfoDictionary.ContainsKey(pkCharacterInfo.Uid) == true)
                    {
                        DalnoTix.LogError("failed init set game character : already exist : uid(" + pkCharacterInfo.Uid + "), chrId(" + pkCharacterInfo.CharacterId + ")");
                        return;
                    }

                    var info = new GameCharacterInfo(pkCharacterInfo);
                    m_characterInfoDictionary.Add(pkCharacterInfo.Uid, info);

                    if(storageCharacterList != null && storageCharacterList.Contains(pkCharacterInfo.Uid))
                    {
                        m_storage.AddGameCharacterInfo(info);
                    }
                    else
                    {
                        m_inventory.AddGameCharacterInfo(info);
                    }
                }
            }
        }

        /// <summary>
        /// The new mark and the training slot are cleared whenever the uid is known. The dictionary
        /// entry is removed and the info cleared only when the inventory reports that it held the
        /// character, so a character in the storage stays in the lookup.
        /// </summary>
        private void ClearInventoryCharacterInfo(long uid)
        {
            var info = GetCharacterInfo(uid);
            if(info == null)
            {
                DalnoTix.LogError("not found character info : " + uid);
                return;
            }

            if(IsNewCharacter(uid))
            {
                ClearNewCharacterCheck(uid);
            }

            if(m_inventory.ClearCharacterInfo(info) == true)
            {
                m_characterInfoDictionary.Remove(uid);
                info.Clear();
            }

            Singleton<TrainingCenterManager>.Instance.ClearSlotInfo(uid);
        }

        /// <summary>
        /// Forwards the inventory's change notification with the previous and new uid to this
        /// manager's subscribers.
        /// </summary>
        private void OnEventSetRepresentativeCharacter(long prevUid, long newUid)
        {
            if (OnActionChangeRepresentativeCharacter != null)
            {
                OnActionChangeRepresentativeCharacter(prevUid, newUid);
            }
        }

        private void OnEventSetGuildRepresentativeCharacter(long prevUid, long newUid)
        {
            if (OnActionChangeGuildRepresentativeCharacter != null)
            {
                OnActionChangeGuildRepresentativeCharacter(prevUid, newUid);
            }
        }
        #endregion

        #region Unity Engine

        /// <summary>
        /// Attaches this manager's and the three controllers' response handlers to GameRequest, and
        /// this manager to the inventory's representative change events. Every subscription here
        /// has a matching removal in OnDisable.
        /// </summary>
        private void OnEnable()
        {
            // Request Event Registry
            Singleton<GameRequest>.Instance.OnResUnlockCharacterSlot        += OnResUnlockCharacterSlot;

            Singleton<GameRequest>.Instance.OnResUnlockCharacterStorageSlot += OnResUnlockCharacterStorageSlot;

            Singleton<GameRequest>.Instance.OnResSetRepresentativeCharacter += OnHandleResponseSetRepresentativeCharacter;

            Singleton<GameRequest>.Instance.OnResSetGuildRepresentativeCharacter    += OnHandleResponseSetGuildRepresentativeCharacter;

            Singleton<GameRequest>.Instance.OnResLockCharacter              += OnHandleResponseLockCharacter;

            Singleton<GameRequest>.Instance.OnResSellCharacter              += OnHandleResponseSellCharacter;

            Singleton<GameRequest>.Instance.OnResUpdateCharacterStorage     += OnResUpdateCharacterStorage;

            Singleton<GameRequest>.Instance.OnResCharacterLevelUp           += m_passDownController.OnHandleResponsePassDown;

            Singleton<GameRequest>.Instance.OnResCharacterStrengthen        += m_strengthenController.OnHandleResponseStrengthen;

            Singleton<GameRequest>.Instance.OnResCharacterEvolution         += m_strengthenController.OnHandleResponseEvolution;

            Singleton<GameRequest>.Instance.OnResCharacterAwakening         += m_awakenController.OnHandleResponseAwakening;

            m_inventory.OnActionSetRepresentativeCharacter  += OnEventSetRepresentativeCharacter;
            m_inventory.OnActionSetGuildRepresentativeCharacter += OnEventSetGuildRepresentativeCharacter;
        }

        private void OnDisable()
        {
            // GameRequest handlers are detached only when IsApplicationIsQuitting is false; the
            // inventory events are owned fields and are always detached.
            if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
            {
                Singleton<GameRequest>.Instance.OnResUnlockCharacterSlot        -= OnResUnlockCharacterSlot;

                Singleton<GameRequest>.Instance.OnResUnlockCharacterStorageSlot -= OnResUnlockCharacterStorageSlot;

                Singleton<GameRequest>.Instance.OnResSetRepresentativeCharacter -= OnHandleResponseSetRepresentativeCharacter;

                Singleton<GameRequest>.Instance.OnResSetGuildRepresentativeCharacter    -= OnHandleResponseSetGuildRepresentativeCharacter;

                Singleton<GameRequest>.Instance.OnResLockCharacter              -= OnHandleResponseLockCharacter;

                Singleton<GameRequest>.Instance.OnResSellCharacter              -= OnHandleResponseSellCharacter;

                Singleton<GameRequest>.Instance.OnResUpdateCharacterStorage     -= OnResUpdateCharacterStorage;

                Singleton<GameRequest>.Instance.OnResCharacterLevelUp           -= m_passDownController.OnHandleResponsePassDown;

                Singleton<GameRequest>.Instance.OnResCharacterStrengthen        -= m_strengthenController.OnHandleResponseStrengthen;

                Singleton<GameRequest>.Instance.OnResCharacterEvolution         -= m_strengthenController.OnHandleResponseEvolution;

                Singleton<GameRequest>.Instance.OnResCharacterAwakening         -= m_awakenController.OnHandleResponseAwakening;
            }

            m_inventory.OnActionSetRepresentativeCharacter  -= OnEventSetRepresentativeCharacter;
            m_inventory.OnActionSetGuildRepresentativeCharacter -= OnEventSetGuildRepresentativeCharacter;
        }
        #endregion
    }
}
