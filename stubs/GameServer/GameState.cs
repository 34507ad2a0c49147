// Stand-in for the game's server: the accounts and players it keeps, in memory only.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Protocol;

namespace GameServer
{
    public sealed class Account
    {
        public long Uid;
        public string Id;
        public string Key;
        public bool IsWithdrawn;
        /// <summary>Last seq accepted since the login; -1 right after it.</summary>
        public long LastSeq = -1;
        public Player Player;
    }

    public sealed class Player
    {
        public long PlayerUid;
        public string Nickname;
        public DateTime CreateTime;
        public PkPlayerInfo Info;
        public readonly Dictionary<long, PkCharacterInfo> Characters = new Dictionary<long, PkCharacterInfo>();
        public readonly Dictionary<long, PkEquipItemInfo> Equipments = new Dictionary<long, PkEquipItemInfo>();
        public readonly List<PkItemInfo> Items = new List<PkItemInfo>();
        public readonly Dictionary<int, PkDeckInfo> Decks = new Dictionary<int, PkDeckInfo>();
        public readonly List<long> StorageCharacters = new List<long>();
        public readonly List<int> EndContentTutorials = new List<int>();
        public int CharacterSlotNum = 20;
        public int CharacterStorageSlotNum = 10;
        public long RepresentativeCharacterUid;
        public long GuildRepresentativeCharacterUid;
        public int ScenarioId = 1;
        public int LastClearDungeon;
        public ReviewState ReviewState;
        public string DungeonKey;
        public int DungeonId;
        public List<long> DungeonDeck = new List<long>();
        public readonly Dictionary<int, PkSummonedCreatureInfo> SummonedCreatures = new Dictionary<int, PkSummonedCreatureInfo>();
        /// <summary>The training center's slots (0 = empty) and when each trained character started, with the exp it had then.</summary>
        public readonly List<long> TrainingSlots = new List<long> { 0, 0, 0 };
        public readonly Dictionary<long, KeyValuePair<DateTime, int>> TrainingStarts = new Dictionary<long, KeyValuePair<DateTime, int>>();
        public readonly List<PkQuestInfo> Quests = new List<PkQuestInfo>();
        /// <summary>When the next free action point comes; MinValue while the points are full.</summary>
        public DateTime ApChargeAt;
        /// <summary>When the next free arena ticket comes; MinValue while the tickets are full.</summary>
        public DateTime ArenaTicketChargeAt;
        public int AttendanceDay;
        public DateTime AttendanceDate;
        public DateTime RouletteFreeDate;
        public int RouletteTickets;
        public readonly Dictionary<int, int> Purchases = new Dictionary<int, int>();
        /// <summary>Billing orders started, by order id: the shop entry each is for.</summary>
        public readonly Dictionary<string, int> BillingOrders = new Dictionary<string, int>();
        public readonly VillageState Village = new VillageState();
        public readonly WorldState World = new WorldState();
    }

    /// <summary>An event the server runs for every player between two times: a server event (EventType, Param), a shop event (ShopEventId) or an event dungeon's world (WorldId).</summary>
    public sealed class ScheduledEvent
    {
        [XmlAttribute] public int WorldId;
        [XmlAttribute] public ServerEventType EventType;
        [XmlAttribute] public int Param;
        [XmlAttribute] public ShopEventDataID ShopEventId;
        public DateTime Start;
        public DateTime End;
        /// <summary>How long an event of the server's data file runs from the server's start.</summary>
        [XmlAttribute] public double Days;
    }

    /// <summary>All accounts, looked up by id or uid. Callers hold the lock of this object.</summary>
    public sealed class GameState
    {
        public const int StartGold = 10000;
        public const int StartCash = 100;
        public const int StartAp = 60;

        readonly Dictionary<string, Account> m_byId = new Dictionary<string, Account>();
        readonly Dictionary<long, Account> m_byUid = new Dictionary<long, Account>();
        long m_nextUid = 1000;

        public readonly SocialState Social = new SocialState();
        /// <summary>The events the server runs (server events and shop events), each with its time.</summary>
        public readonly List<ScheduledEvent> Events = ServerEvents.Read().Running(DateTime.UtcNow);
        /// <summary>The number of the latest notice posted (0: none yet).</summary>
        public int NoticeSeq;
        public IEnumerable<Account> Accounts { get { return m_byUid.Values; } }

        public long NextUid() { return ++m_nextUid; }

        public Account CreateAccount(string id, string key)
        {
            var account = new Account { Uid = NextUid(), Id = id, Key = key };
            m_byId[id] = account;
            m_byUid[account.Uid] = account;
            return account;
        }

        public Account FindById(string id)
        {
            Account account;
            return id != null && m_byId.TryGetValue(id, out account) ? account : null;
        }

        public Account FindByUid(long uid)
        {
            Account account;
            return m_byUid.TryGetValue(uid, out account) ? account : null;
        }

        public bool IsNicknameTaken(string nickname)
        {
            foreach (var account in m_byUid.Values)
                if (account.Player != null && account.Player.Nickname == nickname) return true;
            return false;
        }

        /// <summary>The heroes a new player starts with: the ones the shipped tables hold.</summary>
        static readonly ChrID[] StartCharacters = { ChrID.HeroKnight, ChrID.HeroMage, ChrID.HeroKnight };

        /// <summary>A new player starts with some gold, cash and ap, and three characters in its first deck.</summary>
        public Player CreatePlayer(string nickname)
        {
            var player = new Player
            {
                PlayerUid = NextUid(),
                Nickname = nickname,
                CreateTime = DateTime.UtcNow,
                Info = new PkPlayerInfo { Lv = 1, Gold = StartGold, Cash = StartCash, Ap = StartAp, ArenaTicket = 5 },
            };
            var deck = new PkDeckInfo { Type = (int)DeckType.Scenario };
            foreach (ChrID characterId in StartCharacters)
            {
                var character = new PkCharacterInfo { CharacterId = (int)characterId, Rank = 1, Lv = 1, Uid = NextUid() };
                character.SkillLvList.AddRange(new[] { 1, 1 });
                player.Characters.Add(character.Uid, character);
            }
            var uids = new List<long>(player.Characters.Keys);
            deck.Slot1 = uids[0];
            deck.Slot2 = uids[1];
            deck.Slot3 = uids[2];
            player.Decks[deck.Type] = deck;
            player.RepresentativeCharacterUid = uids[0];
            var equipment = GameTables.NewEquipment(NextUid(), (int)EquipmentID.WoodenSword);
            player.Equipments.Add(equipment.Uid, equipment);
            return player;
        }
    }
}
