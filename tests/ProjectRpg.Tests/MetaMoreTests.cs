using System;
using System.Linq;
using GameServer;
using ProjectRpg;
using Protocol;
using UnityEngine;
using Xunit;
using static ProjectRpg.Tests.GameServerTests;
using static ProjectRpg.Tests.MetaTests;

namespace ProjectRpg.Tests
{
    /// <summary>Event, event mission, dungeon and notice jobs, through the game's managers and the server stand-in.</summary>
    [Collection("GameServer")]
    public sealed class MetaMoreTests : IDisposable
    {
        public MetaMoreTests(GameServerFixture server)
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            lock (GameServerHost.State) GameServerHost.State.Events.Clear();
            EngineLoop.Reset();
        }

        /// <summary>Puts an event on the server's calendar, running from an hour ago for the given time.</summary>
        static void Schedule(ScheduledEvent scheduled, TimeSpan left)
        {
            scheduled.Start = DateTime.UtcNow.AddHours(-1);
            scheduled.End = DateTime.UtcNow + left;
            lock (GameServerHost.State) GameServerHost.State.Events.Add(scheduled);
        }

        /// <summary>The event list as the village asks for it.</summary>
        static GameEventManager RefreshEvents()
        {
            var events = Singleton<GameEventManager>.Instance;
            string refreshed = null;
            Action onRefresh = () => refreshed = "yes";
            events.OnActionRefreshEventItem += onRefresh;
            events.ReqEventList();
            Await(() => refreshed);
            events.OnActionRefreshEventItem -= onRefresh;
            return events;
        }

        [Fact]
        public void EventListBringsTheRunningServerEventsWithTheirBuffs()
        {
            SignIn("Eventer");
            var player = Singleton<PlayerInfo>.Instance;
            Schedule(new ScheduledEvent { EventType = ServerEventType.GoldUp }, TimeSpan.FromHours(1));
            Schedule(new ScheduledEvent { EventType = ServerEventType.ExpUp }, TimeSpan.FromHours(-0.5));
            Schedule(new ScheduledEvent { ShopEventId = ShopEventDataID.EquipmentPackage }, TimeSpan.FromDays(2));

            var events = RefreshEvents();
            Assert.True(events.IsOngoingServerEvent(ServerEventType.GoldUp));
            Assert.False(events.IsOngoingServerEvent(ServerEventType.ExpUp));
            var goldUp = events.GetServerEventInfo(ServerEventType.GoldUp, 0);
            Assert.Equal(ServerBuffID.GoldEarningUpEvent, goldUp.ServerBuffID);
            Assert.InRange(goldUp.RemainTime.TotalMinutes, 58, 60);
            Assert.NotNull(events.GetEventNoticeInfo((int)ShopEventDataID.EquipmentPackage));

            // While gold-up runs a dungeon pays double.
            int gold = player.Gold;
            ClearDungeon();
            Assert.Equal(gold + 200, player.Gold);
        }
    }
}
