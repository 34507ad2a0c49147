/*
 * Holds the profile, characters and arena defence deck of another player being visited, exposed
 * through IGameCharacterManager so code using a character manager can read the visited player's
 * data. ReqVisit sends a request only in the village scene and only when none is pending, then
 * sets IsWaitResponse. OnHandleResponseVisitFriend, subscribed only while the object is enabled,
 * clears that flag. On success it fills the data through SetVisitPlayerInfo, and either way it
 * raises OnActionVisitPlayer with the result code. The sell, growth, new-character and battle-deck
 * queries return fixed false or do nothing. ComeBackHome only ends the visiting state and keeps
 * the loaded data until the next Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using Protocol;

namespace ProjectRpg
{
    public class VisitPlayerInfo : Singleton<VisitPlayerInfo>, IGameCharacterManager
    {
        /// <summary>
        /// True from the moment a request is sent, not only after the response arrives.
        /// </summary>
        public bool IsVisiting { get { return m_isVisiting || IsWaitResponse; } }
        public bool IsWaitResponse { get; private set; }

        /// <summary>
        /// Kept in a SecureInteger instead of a plain field.
        /// </summary>
        public long Uid
        {
            get { return m_secureUid.GetValue(); }
            private set { m_secureUid.SetValue((int)value); }
        }        
        public string Nickname { get; private set; }

        public int Level { get; private set; }

        public int Exp { get; private set; }
                
        /// <summary>
        /// Always reports true for a visited player.
        /// </summary>
        public bool IsMaxInventorySlotCount 
        {
            get { return true; }
        }

        /// <summary>
        /// After SetVisitPlayerInfo, equals the number of loaded characters.
        /// </summary>
        public int UnlockInventorySlotCount { get; private set; }

        public long RepresentativeCharacterUID { get; private set; }
        public long GuildRepresentativeCharacterUID { get { return 0; } }

        public int InventoryCharacterCount { get { return m_characterInfoDictionary.Count; } }

        public int ArenaRank { get; private set; }
        public int ArenaPoint { get; private set; }
        public int ArenaWin { get; private set; }
        public int ArenaLose { get; private set; }
        public int ArenaDraw { get; private set; }
        public int ArenaDefenceWin { get; private set; }
        public int ArenaDefenceLose { get; private set; }
        public int ArenaDefenceDraw { get; private set; }

        public bool IsFriend { get; private set; }

        /// <summary>
        /// Raised once per visit response with its result code, on success and failure alike.
        /// </summary>
        public event Action<PacketResultCode> OnActionVisitPlayer;

        readonly SecureInteger m_secureUid = new SecureInteger(SecureID.VisitPlayerUid);
        readonly Dictionary<long, GameCharacterInfo> m_characterInfoDictionary = new Dictionary<long, GameCharacterInfo>();
        CharacterDeckInfo m_defenceDeckInfo;
        bool m_isVisiting;

        /// <summary>
        /// Visiting is allowed only while the active scene's name equals the VillageScene enum
        /// name.
        /// </summary>
        public bool CanVisitInCurrentScene()
        {
            bool canVisit = true;            
            Scene curScene = SceneManager.GetActiveScene();
            canVisit = canVisit && curScene.name == SceneName.VillageScene.ToString();

            return canVisit;
        }
        
        /// <summary>
        /// Resets the visiting flag, uid, characters and deck. IsWaitResponse and the profile and
        /// arena values are left unchanged.
        /// </summary>
        public void Clear()
        {
            m_isVisiting = false;
            Uid = 0;
            ClearCharacterInfoList();
            m_defenceDeckInfo = null;
        }

        /// <summary>
        /// Rebuilds everything from the response, clearing old data first. The deck is created
        /// after the characters are added, with this instance passed as its character manager. A
        /// missing uid list falls back to the constructor without one, so the deck is never left
        /// null here.
        /// </summary>
        public void SetVisitPlayerInfo(PkResVisitFriend pkResVisitInfo)
        {
            Clear();

            m_isVisiting = true;
            Uid = pkResVisitInfo.FriendUid;

            if(pkResVisitInfo.CharacterList != null)
            {
                AddGameCharacters(pkResVisitInfo.CharacterList);
            }

            UnlockInventorySlotCount = m_characterInfoDictionary.Count;

            if (pkResVisitInfo.DefenceDeckCharacterUidList != null)
            {
                m_defenceDeckInfo = new CharacterDeckInfo(this, DeckType.ArenaDefence, pkResVisitInfo.DefenceDeckCharacterUidList);
            }
            else
            {
                m_defenceDeckInfo = new CharacterDeckInfo(this, DeckType.ArenaDefence);
            }

            Nickname = pkResVisitInfo.Nickname;
            Level = pkResVisitInfo.Lv;
            Exp = pkResVisitInfo.Exp;
            
            RepresentativeCharacterUID = pkResVisitInfo.RepresentativeCharacterUid;

            ArenaRank = pkResVisitInfo.ArenaRank;
            ArenaPoint = pkResVisitInfo.ArenaPoint;
            ArenaWin = pkResVisitInfo.ArenaWin;
            ArenaLose = pkResVisitInfo.ArenaLose;
            ArenaDraw = pkResVisitInfo.ArenaDraw;
            ArenaDefenceWin = pkResVisitInfo.ArenaDefenceWin;
            ArenaDefenceLose = pkResVisitInfo.ArenaDefenceLose;
            ArenaDefenceDraw = pkResVisitInfo.ArenaDefenceDraw;

            IsFriend = pkResVisitInfo.IsFriend; 
        }
                           
        /// <summary>
        /// Returns false without sending when outside the village, while a response is pending, or
        /// when the send fails. On success the target uid is stored before the response arrives.
        /// IsWaitResponse then blocks further requests until the response handler clears it.
        /// </summary>
        public bool ReqVisit(long targetUid)
        {
            if (!CanVisitInCurrentScene())
            {
                return false;
            }

            if (IsWaitResponse)
            {                
                return false;
            }

            PkReqVisitFriend pkReqVisitInfo = new PkReqVisitFriend
            {
                FriendUid = targetUid
            };

            if (!GameRequest.Instance.VisitFriend(pkReqVisitInfo))
            {
                return false;
            }

            Uid = targetUid;
            IsWaitResponse = true;

            return true;
        }

        public void ComeBackHome()
        {            
            m_isVisiting = false;
        }

        public GameCharacterInfo GetCharacterInfo(long uid)
        {
            GameCharacterInfo retValue;
            if (m_characterInfoDictionary.TryGetValue(uid, out retValue))
            {
                return retValue;
            }

            return null;
        }

        public IEnumerable<GameCharacterInfo> GetInventoryCharacterInfos()
        {
            return m_characterInfoDictionary.Values;
        }

        /// <summary>
        /// Returns a new list ordered by Rank, then StrengthenLevel, then Level, each descending
        /// because the comparer compares info2 to info1. Example: ranks 5 and 3 put the rank-5
        /// character first, and equal ranks fall through to StrengthenLevel.
        /// </summary>
        public IEnumerable<GameCharacterInfo> GetInventorySortedCharacterInfos()
        {
            List<GameCharacterInfo> sortedInfos = m_characterInfoDictionary.Values.ToList();
            if(sortedInfos.Count == 0)
            {
                return sortedInfos;
            }

            sortedInfos.Sort((GameCharacterInfo info1, GameCharacterInfo info2) => 
            {                                
                if(info2.Rank.CompareTo(info1.Rank) == 0)
                {
                    if(info2.StrengthenLevel.CompareTo(info1.StrengthenLevel) == 0)
                    {
                        return info2.Level.CompareTo(info1.Level);
                    }

                    return info2.StrengthenLevel.CompareTo(info1.StrengthenLevel);                    
                }
                
                return info2.Rank.CompareTo(info1.Rank);                
            });

            return sortedInfos;
        }

        public bool IsExistInDefenceDeck(long uid)
        {
            if (m_defenceDeckInfo != null)
            {
                return m_defenceDeckInfo.Contain(uid);
            }

            return false;
        }

        public bool IsExistInBattleDeck(long uid)
        {
            return false;
        }

        /// <summary>
        /// Entries are added one at a time, so a duplicate is logged and skipped without stopping
        /// the rest.
        /// </summary>
        public void AddGameCharacters(IEnumerable<PkCharacterInfo> characterInfos)
        {
            foreach (PkCharacterInfo characterInfo in characterInfos)
            {
                AddGameCharacter(characterInfo);
            }
        }

        /// <summary>
        /// The first entry for a uid is kept; later duplicates are logged and dropped.
        /// </summary>
        public void AddGameCharacter(PkCharacterInfo pkCharacterInfo)
        {
            if (m_characterInfoDictionary.ContainsKey(pkCharacterInfo.Uid))
            {
                DalnoTix.LogError("failed add game character : already exist : uid(" + pkCharacterInfo.Uid + "), chrId(" + pkCharacterInfo.CharacterId + ")");
                return;
            }

            GameCharacterInfo gameCharacterInfo = new GameCharacterInfo(pkCharacterInfo);
            m_characterInfoDictionary.Add(pkCharacterInfo.Uid, gameCharacterInfo);
        }

        /// <summary>
        /// Only the ArenaDefence deck exists; any other type gives null, and that deck is null
        /// until a visit response has been applied.
        /// </summary>
        public CharacterDeckInfo GetDeckInfo(DeckType type)
        {
            if (type == DeckType.ArenaDefence)
            {
                return m_defenceDeckInfo;
            }

            return null;
        }

        public bool ContainInventory(long uid)
        {
            return GetCharacterInfo(uid) != null;
        }

        public bool CanSell(GameCharacterInfo targetInfo)
        {
            return false;
        }

        /// <summary>
        /// Returns one entry per deck uid in deck order. Uids with no character info map to ChrID
        /// 0, so positions stay aligned. Returns null when no deck is loaded.
        /// </summary>
        public IList<ChrID> GetDefenceDeckChrIdList()
        {
            if (m_defenceDeckInfo == null)
            {
                return null;
            }

            var chrIDList = new List<ChrID>(m_defenceDeckInfo.Count);
            foreach (var characterUid in m_defenceDeckInfo.GetEnumerator())
            {
                var curCharInfo = GetCharacterInfo(characterUid);
                chrIDList.Add((ChrID)(curCharInfo == null ? 0 : curCharInfo.CharacterID));                
            }

            return chrIDList;
        }
        
        public bool IsGrowthTarget(long uid)
        {
            return false;
        }
       
        public bool IsGrowthVictim(long uid)
        {
            return false;
        }

        public bool IsNewCharacter(long uid)
        {
            return false;
        }

        public void ClearNewCharacterCheckSet()
        {            
        }

        public void ClearNewCharacterCheck(long characterUid)
        {            
        }

        void OnHandleResponseVisitFriend(PkResVisitFriend pkResVisitPlayer)
        {
            // Cleared first, so a new request is possible even if this response failed.
            IsWaitResponse = false;

            if(NetEventErrorHandler.CheckPacketResult(pkResVisitPlayer.Result, typeof(PkResSetRepresentativeCharacter).ToString()))
            {
                SetVisitPlayerInfo(pkResVisitPlayer);
            }
            else
            {
                DalnoTix.LogError(string.Format("Failed req visit : {0}", pkResVisitPlayer.Result));
            }

            if(OnActionVisitPlayer != null)
            {
                OnActionVisitPlayer(pkResVisitPlayer.Result);
            }
        }

        /// <summary>
        /// Calls Clear on each info before emptying the dictionary.
        /// </summary>
        void ClearCharacterInfoList()
        {
            if (m_characterInfoDictionary.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<long, GameCharacterInfo> infoEntry in m_characterInfoDictionary)
            {
                infoEntry.Value.Clear();
            }
            m_characterInfoDictionary.Clear();
        }

        /// <summary>
        /// Logs and does nothing for an unknown uid; otherwise clears the info and removes it.
        /// </summary>
        void ClearCharacterInfo(long uid)
        {
            GameCharacterInfo gameCharacterInfo = GetCharacterInfo(uid);
            if (gameCharacterInfo == null)
            {
                DalnoTix.LogError("not found character info : " + uid);
                return;
            }

            gameCharacterInfo.Clear();
            m_characterInfoDictionary.Remove(uid);
        }

        /// <summary>
        /// The subscription exists only while enabled. OnDisable removes it unless the application
        /// is quitting, in which case GameRequest.Instance is not touched.
        /// </summary>
        void OnEnable()
        {
            GameRequest.Instance.OnResVisitFriend += OnHandleResponseVisitFriend;
        }

        void OnDisable()
        {            
            if (!GameRequest.IsApplicationIsQuitting)
            {
                GameRequest.Instance.OnResVisitFriend -= OnHandleResponseVisitFriend;
            }         
        }        
    }
}
