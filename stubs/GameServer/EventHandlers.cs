// Stand-in for the game's server: the events it runs (server events with their buffs, shop events), answered from its calendar.
using System;
using System.Linq;
using Protocol;

namespace GameServer
{
    public static partial class GameHandlers
    {
        /// <summary>Whether a server event of this type (and param, where given) runs now.</summary>
        static bool IsRunning(Call c, ServerEventType type, int? param = null)
        {
            var now = DateTime.UtcNow;
            return c.State.Events.Any(e => e.ShopEventId == ShopEventDataID.None && e.EventType == type && (param == null || e.Param == param) && e.Start <= now && now < e.End);
        }

        /// <summary>The events running now: shop events with their times, server events with the time they have left.</summary>
        static PkResEventList GetEventList(Call c)
        {
            var now = DateTime.UtcNow;
            var res = new PkResEventList();
            foreach (var e in c.State.Events.Where(e => e.Start <= now && now < e.End))
            {
                if (e.ShopEventId != ShopEventDataID.None) res.EventInfoList.Add(new PkEventInfo { EventId = (int)e.ShopEventId, StartTime = e.Start, EndTime = e.End });
                else res.ServerEventInfoList.Add(new PkServerEventInfo { EventType = (int)e.EventType, Param = e.Param, RemainTime = e.End - now });
            }
            return res;
        }
    }
}
