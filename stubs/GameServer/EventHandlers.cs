// Stand-in for the game's server: the events it runs (server events with their buffs, shop events, panel events, event dungeons), answered from its calendar.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ProjectRpg;
using Protocol;

namespace GameServer
{
    /// <summary>One prize of the roulette event's wheel: what its slot (1 to 15) gives.</summary>
    public sealed class RouletteSlot
    {
        [XmlAttribute] public int Slot;
        [XmlAttribute] public ItemType ItemType;
        [XmlAttribute] public int ItemId;
        [XmlAttribute] public int Amount;
    }

    /// <summary>The server's data file of events (ServerEvents.xml beside the program): the events it runs from its start, and the roulette's prizes.</summary>
    [XmlRoot("ServerEvents")]
    public sealed class ServerEvents
    {
        [XmlElement("Event")] public List<ScheduledEvent> Events = new List<ScheduledEvent>();
        [XmlElement("RouletteSlot")] public List<RouletteSlot> Roulette = new List<RouletteSlot>();

        static ServerEvents s_read;

        public static ServerEvents Read()
        {
            if (s_read != null) return s_read;
            using (var stream = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "ServerEvents.xml")))
                return s_read = (ServerEvents)new XmlSerializer(typeof(ServerEvents)).Deserialize(stream);
        }

        /// <summary>The file's events, each running from the time given for its days.</summary>
        public List<ScheduledEvent> Running(DateTime start)
        {
            return Events.Select(e => new ScheduledEvent { WorldId = e.WorldId, EventType = e.EventType, Param = e.Param, ShopEventId = e.ShopEventId, Start = start, End = start.AddDays(e.Days) }).ToList();
        }
    }

    public static partial class GameHandlers
    {
        /// <summary>Whether a server event of this type (and param, where given) runs now.</summary>
        static bool IsRunning(Call c, ServerEventType type, int? param = null)
        {
            return RunningEvent(c, type, param) != null;
        }

        /// <summary>The server event of this type (and param, where given) running now, or null.</summary>
        static ScheduledEvent RunningEvent(Call c, ServerEventType type, int? param = null)
        {
            var now = DateTime.UtcNow;
            return c.State.Events.FirstOrDefault(e => e.ShopEventId == ShopEventDataID.None && e.WorldId == 0 && e.EventType == type && (param == null || e.Param == param) && e.Start <= now && now < e.End);
        }

        /// <summary>The attendance reward of the day counted (its row of the table, in the New set that the class every player has here,
        /// User_0, shows) goes to the mailbox; a day past the table's rows gives none.</summary>
        static void SendAttendanceReward(Call c, int day)
        {
            var rows = ServerTables.Get<DailyRewardDatas>().ArrayDatas;
            if (day > rows.Length) return;
            var mail = c.State.Social.NewMail(MailType.AttendanceReward, "GM", rows[day - 1].NewDailyRewardType, rows[day - 1].NewDailyRewardNum);
            mail.GiftId = rows[day - 1].NewDailyRewardID;
            c.State.Social.MailsOf(c.Player.PlayerUid).Add(mail);
            c.Notify = new PkNotifyInfo { NewMailNum = 1 };
        }

        /// <summary>While a panel event runs, its missions (the event missions of the tables) are the player's, with the event's times.</summary>
        static System.Collections.Generic.List<PkEventMissionInfo> EventMissions(Call c)
        {
            var now = DateTime.UtcNow;
            var list = new System.Collections.Generic.List<PkEventMissionInfo>();
            var panel = c.State.Events.FirstOrDefault(e => e.ShopEventId == ShopEventDataID.PanelEvent && e.Start <= now && now < e.End);
            if (panel == null) return list;
            foreach (var rule in ServerTables.Rules.Where(r => r.Type == QuestType.Event))
            {
                if (FindQuest(c.Player, rule.Type, rule.Id) == null) c.Player.Quests.Add(NewQuest(rule, ClientQuestState.Accept));
                list.Add(new PkEventMissionInfo { MissionId = rule.Id, StartTime = panel.Start, EndTime = panel.End });
            }
            return list;
        }

        static void AddEventMissions(Call c, PkResPlayerInfo res)
        {
            res.EventMissionList.AddRange(EventMissions(c));
            res.QuestList.RemoveAll(q => q.QuestType == QuestType.Event);
            res.QuestList.AddRange(c.Player.Quests.Where(q => q.QuestType == QuestType.Event && res.EventMissionList.Any(m => m.MissionId == q.QuestId)));
        }

        /// <summary>The events running now: shop events with their times, server events with the time they have left.</summary>
        static PkResEventList GetEventList(Call c)
        {
            var now = DateTime.UtcNow;
            var res = new PkResEventList();
            // The panel event is not a shop event of the list: the client makes its entry from the event missions.
            foreach (var e in c.State.Events.Where(e => e.Start <= now && now < e.End && e.ShopEventId != ShopEventDataID.PanelEvent))
            {
                if (e.WorldId != 0) continue;
                if (e.ShopEventId != ShopEventDataID.None) res.EventInfoList.Add(new PkEventInfo { EventId = (int)e.ShopEventId, StartTime = e.Start, EndTime = e.End });
                else res.ServerEventInfoList.Add(new PkServerEventInfo { EventType = (int)e.EventType, Param = e.Param, RemainTime = e.End - now });
            }
            return res;
        }

        /// <summary>The event dungeons open now, with their time left and the player's last clear of each.</summary>
        static System.Collections.Generic.IEnumerable<PkEventDungeonInfo> EventDungeons(Call c)
        {
            var now = DateTime.UtcNow;
            int last;
            return c.State.Events.Where(e => e.WorldId != 0 && e.Start <= now && now < e.End)
                .Select(e => new PkEventDungeonInfo { WorldId = e.WorldId, RemainTime = e.End - now, LastDungeonId = c.Player.World.LastClears.TryGetValue(e.WorldId, out last) ? last : 0 }).ToList();
        }
    }
}
