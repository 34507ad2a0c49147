// Stand-in for the game's server: the events it runs (server events with their buffs, shop events, panel events, event dungeons), answered from its calendar.
using System;
using System.Linq;
using ProjectRpg;
using Protocol;

namespace GameServer
{
    public static partial class GameHandlers
    {
        /// <summary>Whether a server event of this type (and param, where given) runs now.</summary>
        static bool IsRunning(Call c, ServerEventType type, int? param = null)
        {
            var now = DateTime.UtcNow;
            return c.State.Events.Any(e => e.ShopEventId == ShopEventDataID.None && e.WorldId == 0 && e.EventType == type && (param == null || e.Param == param) && e.Start <= now && now < e.End);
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

        /// <summary>The event dungeons open now, with their time left.</summary>
        static System.Collections.Generic.IEnumerable<PkEventDungeonInfo> EventDungeons(Call c)
        {
            var now = DateTime.UtcNow;
            return c.State.Events.Where(e => e.WorldId != 0 && e.Start <= now && now < e.End)
                .Select(e => new PkEventDungeonInfo { WorldId = e.WorldId, RemainTime = e.End - now }).ToList();
        }
    }
}
