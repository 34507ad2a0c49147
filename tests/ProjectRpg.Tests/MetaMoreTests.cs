using System;
using System.Linq;
using GameServer;
using ProjectRpg;
using Protocol;
using UnityEngine;
using UnityEngine.UI;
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
            EngineLoop.FixedStep = 0f;
            lock (GameServerHost.State) GameServerHost.State.Events.RemoveAll(m_scheduled.Contains);
            EngineLoop.Reset();
        }

        readonly System.Collections.Generic.List<ScheduledEvent> m_scheduled = new System.Collections.Generic.List<ScheduledEvent>();

        /// <summary>Puts an event on the server's calendar beside the ones it keeps, running from an hour ago for the given time.</summary>
        void Schedule(ScheduledEvent scheduled, TimeSpan left)
        {
            scheduled.Start = DateTime.UtcNow.AddHours(-1);
            scheduled.End = DateTime.UtcNow + left;
            m_scheduled.Add(scheduled);
            lock (GameServerHost.State) GameServerHost.State.Events.Add(scheduled);
        }

        /// <summary>A serialized field of a prefab's component, as the asset sets it (set when a value is given).</summary>
        static object Serialized(object component, string name, object value = null)
        {
            var field = component.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                ?? component.GetType().BaseType.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (value != null) field.SetValue(component, value);
            return field.GetValue(component);
        }

        /// <summary>The event list as the village asks for it.</summary>
        internal static GameEventManager RefreshEvents()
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

        /// <summary>Presses the village's icon of that event, as the player taps it.</summary>
        internal static void PressEventIcon(ShopEventDataID id)
        {
            var field = typeof(EventIconUI).GetField("m_eventId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var icons = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.gameObject.activeInHierarchy && c is EventIconUI).ToList();
            PlayerSession.Run("press EventIconUI#" + icons.FindIndex(c => (int)field.GetValue(c) == (int)id) + " OnClickEventIcon");
        }

        [Fact]
        public void TheServersEventsOpenFromTheirIconsAndTheRouletteGivesItsTablesPrize()
        {
            PlayerSession.StartGame("metaspinner", "Spinner");
            var player = Singleton<PlayerInfo>.Instance;
            RefreshEvents();
            PressEventIcon(ShopEventDataID.PanelEvent);
            Assert.True(PlayerSession.Found("PanelEventPopupUI"));
            PressEventIcon(ShopEventDataID.HalloweenEventGoodsShop);
            Assert.True(PlayerSession.Found("SeasonEventPopupUI"));
            PressEventIcon(ShopEventDataID.EquipmentPackage);
            Assert.True(PlayerSession.Found("EventPopupUI05"));

            PkResRouletteEventInfo info = null;
            PkResUseRoulette spin = null;
            Singleton<GameRequest>.Instance.OnResRouletteEventInfo += r => info = r;
            Singleton<GameRequest>.Instance.OnResUseRoulette += r => spin = r;
            PressEventIcon(ShopEventDataID.RouletteEvent);
            // The roulette runs as the server keeps it, with today's free spin.
            Assert.True(Await(() => info).IsFree);
            lock (GameServerHost.State) Assert.Equal(GameServerHost.State.Events.Single(e => e.EventType == ServerEventType.RouletteEvent).End, info.EndTime);
            int wealth = player.Gold + player.Cash;
            PlayerSession.Run("press RouletteEventPopupUI OnClickRouletteStart");
            Assert.Equal(PacketResultCode.Success, Await(() => spin).Result);
            // The wheel's slot gives its prize from the roulette's table.
            var slot = ServerEvents.Read().Roulette.Single(s => s.Slot == spin.RouletteEventDataId);
            Assert.Equal(((int)slot.ItemType, slot.Amount), (spin.RewardInfo.ItemType, spin.RewardInfo.Amount));
            Assert.Equal(wealth + slot.Amount, player.Gold + player.Cash);

            // Once the wheel stops, no free turn and no ticket are left: the spin is refused.
            PlayerSession.Until(() => PlayerSession.Found("CommonItemInfoUI"));
            PlayerSession.Run("press CommonItemInfoUI DestroyUI");
            spin = null;
            PlayerSession.Run("press RouletteEventPopupUI OnClickRouletteStart");
            Assert.Equal(PacketResultCode.NOT_ENOUGH_ITEM, Await(() => spin).Result);
            Assert.Equal(wealth + slot.Amount, player.Gold + player.Cash);
        }

        [Fact]
        public void EventListBringsTheRunningServerEventsWithTheirBuffs()
        {
            PlayerSession.StartGame("metaeventer", "Eventer");
            var events = Singleton<GameEventManager>.Instance;
            // The village asks for the list on entering: the server's running events come with their buffs, and none it does not run.
            PlayerSession.Until(() => events.IsOngoingServerEvent(ServerEventType.RouletteEvent));
            var roulette = events.GetServerEventInfo(ServerEventType.RouletteEvent, 0);
            Assert.Equal(ServerBuffID.RouletteEvent, roulette.ServerBuffID);
            DateTime end;
            lock (GameServerHost.State) end = GameServerHost.State.Events.Single(e => e.EventType == ServerEventType.RouletteEvent).End;
            Assert.InRange((end - DateTime.UtcNow - roulette.RemainTime).TotalMinutes, -1, 1);
            Assert.False(events.IsOngoingServerEvent(ServerEventType.GoldUp));
            Assert.NotNull(events.GetEventNoticeInfo((int)ShopEventDataID.EquipmentPackage));

            // The village shows the buff's icon; tapped, it tells what the buff is.
            PlayerSession.Run("press ServerEventIconUI OnClickIconUI");
            string desc = Singleton<GameData>.Instance.GetString(StringID.ServerBuffDescRouletteEvent);
            Assert.Contains(UnityEngine.Object.FindObjectOfType<ServerEventIconUI>().GetComponentsInChildren<Text>(), text => text.text == desc);
        }

        /// <summary>Skips a new account's tutorial as the game offers, and closes the login reward that then pops up.</summary>
        static void SkipTutorialAndLoginReward()
        {
            PlayerSession.Run("press BasicTutorialSkipUI OnClickSkipButton");
            PlayerSession.Run("click ButtonYes");
            PlayerSession.Run("press LoginRewardUI DestroyUI");
        }

        [Fact]
        public void EventPackPopsUpOnceAndNotAgainWhenTicked()
        {
            PlayerSession.StartGame("metapopper", "Popper");
            // The kept choice as the popup closed unticked leaves it (the options are kept across runs).
            Singleton<GameOptionInfo>.Instance.NoticePopupInfo.SetAndSaveNoticePopupInfo(ShopEventDataID.EquipmentPackage, 0);
            var events = Singleton<GameEventManager>.Instance;
            Assert.False(events.NeedNoticeEventShopPopup(ShopEventDataID.SkillPackage));

            // Once the village's first popups are closed, the pack pops up, once this session.
            SkipTutorialAndLoginReward();
            PlayerSession.Until(() => PlayerSession.Found("EventPopupUI05"));
            Assert.False(events.NeedNoticeEventShopPopup(ShopEventDataID.EquipmentPackage));
            // It shows how many of its product are left.
            var popup = UnityEngine.Object.FindObjectOfType<EventPopupUI05>();
            Assert.Equal("1", ((Text)Serialized(popup, "m_remainCount")).text);

            // "Not again today" ticked and closed: after a restart it does not pop up today, and its icon stays.
            PlayerSession.Run("press EventPopupUI05 OnClickCheckMark");
            PlayerSession.Run("press EventPopupUI05 DestroyUI");
            EngineLoop.Reset();
            PlayerSession.StartGame("metapopper", "Popper");
            events = Singleton<GameEventManager>.Instance;
            PlayerSession.Until(() => events.GetEventNoticeInfo((int)ShopEventDataID.EquipmentPackage) != null);
            PlayerSession.Settle();
            Assert.False(events.NeedNoticeEventShopPopup(ShopEventDataID.EquipmentPackage));
            Assert.False(PlayerSession.Found("EventPopupUI05"));
            Singleton<GameOptionInfo>.Instance.NoticePopupInfo.SetAndSaveNoticePopupInfo(ShopEventDataID.EquipmentPackage, 0);
        }

        [Fact]
        public void PanelEventMissionsRunWithTheEventAndPayFromThePopup()
        {
            EngineLoop.FixedStep = 0.1f;
            PlayerSession.StartGame("metapaneller", "Paneller");
            var quests = Singleton<QuestController>.Instance;
            var player = Singleton<PlayerInfo>.Instance;
            var first = quests.GetDefaultPanelEventMission();
            Assert.Equal((int)EventMissionID.PanelEventMission01, first.QuestID);
            Assert.Equal(ClientQuestState.Accept, first.State);
            // The event list gets its panel entry from the missions, with the server's event times.
            var notice = RefreshEvents().GetEventNoticeInfo((int)ShopEventDataID.PanelEvent);
            lock (GameServerHost.State) Assert.Equal(GameServerHost.State.Events.Single(e => e.ShopEventId == ShopEventDataID.PanelEvent).End, notice.EndTime);

            // A dungeon won from the world map completes the first mission only.
            MetaTests.WinDungeon();
            Assert.Equal(ClientQuestState.Complete, first.State);
            Assert.Equal(ClientQuestState.Accept, quests.GetMissionInfo(QuestType.Event, (int)EventMissionID.PanelEventMission02).State);

            // The popup, opened from its icon, holds one row a mission; the first row's button claims it.
            RefreshEvents();
            PressEventIcon(ShopEventDataID.PanelEvent);
            int cash = player.Cash;
            PacketResultCode? completed = null;
            quests.OnActionResultCompleteQuest += (code, type, id) => completed = code;
            PlayerSession.Run("press PanelEventMission01 OnClickMissionStateBtn");
            Assert.Equal(PacketResultCode.Success, AwaitValue(() => completed));
            Assert.Equal(ClientQuestState.Close, first.State);
            Assert.Equal(cash + 10, player.Cash);
            var row = UnityEngine.Object.FindObjectsOfType<PanelEventMissionUI>().Single(r => r.gameObject.activeInHierarchy && r.name == "PanelEventMission01");
            Assert.True(((GameObject)Serialized(row, "m_completeMark")).activeSelf);
            // Each row tells its mission and its count.
            Assert.Equal(Singleton<GameData>.Instance.GetString(StringID.MissionContentDungeonWin1) + "\n(1/1)", ((Text)Serialized(row, "m_missionText")).text);
            PlayerSession.Run("press PanelEventPopupUI DestroyUI");
        }

        [Fact]
        public void TodaysDayOfWeekDungeonAndTheRunningEventDungeonsAreOpen()
        {
            Schedule(new ScheduledEvent { WorldId = (int)WorldID.EventWorld01 }, TimeSpan.FromHours(3));
            SignIn("Delver");
            var worlds = Singleton<WorldInfoManager>.Instance;
            string refreshed = null;
            worlds.OnRefreshEventDungeonInfo += () => refreshed = "yes";
            // What the dimension gate asks on opening.
            worlds.ReqGetSpecialDungeon();
            Await(() => refreshed);

            var today = DimensionWorldManager.DayOfWeekWorldIDs[(int)DateTime.UtcNow.DayOfWeek + 1];
            var tomorrow = DimensionWorldManager.DayOfWeekWorldIDs[((int)DateTime.UtcNow.DayOfWeek + 1) % 7 + 1];
            Assert.True(worlds.DimensionWorld.IsActivatedDayOfWeekWorld(today));
            Assert.False(worlds.DimensionWorld.IsActivatedDayOfWeekWorld(tomorrow));
            Assert.True(worlds.DimensionWorld.IsActivatedDayOfWeekWorld(WorldID.AlldayWorld));
            Assert.InRange(worlds.DimensionWorld.DayOfWeekRemainTime, TimeSpan.Zero, TimeSpan.FromDays(1));

            // The day-of-week tab of the dimension gate: one toggle a world, today's open and chosen.
            var prefab = Resources.Load<GameObject>(typeof(DayOfWeekDungeonUI).Name);
            var toggles = DimensionWorldManager.DayOfWeekWorldIDs.Select(id =>
            {
                var toggle = ResourceLoader.InstantiatePrefab(typeof(DayOfWeekDungeonSelectToggleUI).Name).GetComponent<DayOfWeekDungeonSelectToggleUI>();
                toggle.transform.SetParent(prefab.transform);
                Serialized(toggle, "m_worldID", id);
                return toggle;
            }).ToArray();
            Serialized(prefab.GetComponent<DayOfWeekDungeonUI>(), "m_dayOfWeekDungeonSelectToggleUIs", toggles);
            var tab = ResourceLoader.InstantiatePrefab(prefab).GetComponent<DayOfWeekDungeonUI>();
            toggles = (DayOfWeekDungeonSelectToggleUI[])Serialized(tab, "m_dayOfWeekDungeonSelectToggleUIs");
            foreach (var toggle in toggles) ((Toggle)Serialized(toggle, "m_toggle")).onValueChanged.AddListener(toggle.OnToggleValueChanged);
            tab.Initialize();
            tab.EnableUI(true);
            Assert.Equal(today, tab.SelectedWorldID);
            Assert.True(toggles.Single(t => t.WorldID == today).IsEnable);
            Assert.False(toggles.Single(t => t.WorldID == tomorrow).IsEnable);

            // The event world is listed, and the village's notice tells of it with its time left.
            Assert.Equal(new[] { WorldID.EventWorld01 }, worlds.DimensionWorld.GetEventWorldInfoList().Select(w => w.WorldID));
            var notice = worlds.GetOpenEventDungeonInfo();
            Assert.InRange(notice.RemainTime.TotalHours, 2.9, 3);
        }

        [Fact]
        public void QuestListOpensTheDialogOfAnOpenQuestAndNoticesItsProgress()
        {
            SignIn("Listener");
            var quests = Singleton<QuestController>.Instance;
            // What the village's quest button does for the first quest.
            var questUI = UIManager.Instance.LoadUI<QuestUI>();
            questUI.SetupQuestList((int)QuestID.Quest1001_01, null, null);
            Assert.True(((QuestDialogUI)Serialized(questUI, "m_questDialogUI")).gameObject.activeSelf);

            PacketResultCode? accepted = null;
            quests.OnActionResultAcceptQuest += (code, id) => accepted = code;
            questUI.OnClickAccept();
            Assert.Equal(PacketResultCode.Success, AwaitValue(() => accepted));
            Assert.Equal(ClientQuestState.Accept, quests.GetQuestInfo((int)QuestID.Quest1001_01).State);

            // A clear counts for it, and the notice tells the progress.
            ClearDungeon();
            EngineLoop.RunFrame();
            var notice = UnityEngine.Object.FindObjectOfType<QuestNoticeUI>();
            Assert.NotNull(notice);
            Assert.Equal("(1/1)", ((UnityEngine.UI.Text)Serialized(notice, "m_missionProgressValue")).text);
        }

        [Fact]
        public void HelpShowsTheFirstTopicAndTheOneChosen()
        {
            var gameData = TableDataTests.InitializedGameData();
            PlayerSession.OpenUiRoot();
            // The option screen's help button.
            var help = UIManager.Instance.LoadUI<HelpUI>();
            var title = (UnityEngine.UI.Text)Serialized(help, "m_helpTitle");
            var desc = (UnityEngine.UI.Text)Serialized(help, "m_helpDesc");
            Assert.Equal(gameData.GetString(StringID.HelpTitle01), title.text);
            Assert.NotEqual("", gameData.GetString(StringID.HelpDesc01));
            Assert.Equal(gameData.GetString(StringID.HelpDesc01), desc.text);

            var items = help.GetComponentsInChildren<HelpTitleListItemUI>();
            Assert.Equal(2, items.Length);
            items[1].OnSelect(true);
            Assert.Equal(gameData.GetString(StringID.HelpTitle02), title.text);
            Assert.Equal(gameData.GetString(StringID.HelpDesc02), desc.text);
        }

        [Fact]
        public void PatchVersionCheckListsEveryLoadedBundleWithItsHash()
        {
            TableDataTests.InitializedGameData();
            AssetBundles.AssetBundleManager.Initialize();
            // The option screen's info tab, loaded from its bundle.
            var tab = ResourceLoader.InstantiatePrefab(typeof(InfoTabUI).Name).GetComponent<InfoTabUI>();
            var check = (GameOptionCheckPatchVerUI)Serialized(tab, "m_checkPatchVerUI");
            check.gameObject.SetActive(false);
            tab.OnClickCheckPatchVer();
            EngineLoop.RunFrame();

            var bundles = AssetBundles.AssetBundleManager.GetAssetBundleHashInfos();
            Assert.Contains(bundles, b => b.StartsWith(typeof(InfoTabUI).Name.ToLowerInvariant() + ":"));
            Assert.Equal("File Count : " + bundles.Length.ToString("N0"), ((UnityEngine.UI.Text)Serialized(check, "m_count")).text);
            Assert.Equal(bundles.Length, ((UnityEngine.UI.ScrollRect)Serialized(check, "m_scrollRect")).content.childCount);

            // OK hides it again.
            check.OnClickOk();
            Assert.False(check.gameObject.activeSelf);
        }

        [Fact]
        public void NewNoticeIsMarkedUntilTheNoticesAreOpened()
        {
            int seq;
            lock (GameServerHost.State) seq = ++GameServerHost.State.NoticeSeq;
            SignIn("Reader");
            var options = Singleton<GameOptionInfo>.Instance;
            options.Initialize();
            // No notice read yet, as on a fresh install (the options are kept across runs).
            options.SetGameNoticeSeq(0);
            var player = Singleton<PlayerInfo>.Instance;
            var request = Singleton<GameRequest>.Instance;
            Assert.Equal(seq, player.NoticeSeq);

            // A notice posted meanwhile comes with the village's periodic refresh.
            lock (GameServerHost.State) seq = ++GameServerHost.State.NoticeSeq;
            PkResPlayerRefreshInfo refreshed = null;
            request.OnResPlayerRefreshInfo += r => refreshed = r;
            request.EnqueueRequest(request.GetPlayerRefreshInfo);
            Await(() => refreshed);
            Assert.Equal(seq, player.NoticeSeq);
            Assert.NotEqual(seq, options.NoticeSeq);

            // Opening the notices from the village marks them read, kept with the options.
            UIManager.Instance.LoadUI<VillageUI>(UILayer.FixedLayer).OnClickStoveNotice();
            Assert.Equal(seq, options.NoticeSeq);
            options.SaveOptionInfos();
            EngineLoop.Reset();
            Singleton<GameOptionInfo>.Instance.Initialize();
            Assert.Equal(seq, Singleton<GameOptionInfo>.Instance.NoticeSeq);
        }

        [Fact]
        public void ServerEventsOnAWorldTypeLowerItsDungeonsActionPointCost()
        {
            SignIn("Saver");
            var battle = Singleton<BattleInfo>.Instance;
            var dungeon = DungeonID.DungeonW01L01D01;
            Assert.Equal(3, battle.GetNeedActionPointForBattle(dungeon));

            // Free entry for another kind of world changes nothing; for the dungeon's kind it is free.
            Schedule(new ScheduledEvent { EventType = ServerEventType.FreeDungeonAp, Param = (int)WorldType.DayOfWeek }, TimeSpan.FromHours(1));
            RefreshEvents();
            Assert.Equal(3, battle.GetNeedActionPointForBattle(dungeon));
            Schedule(new ScheduledEvent { EventType = ServerEventType.DiscountDungeon1Ap, Param = (int)WorldType.Scenario }, TimeSpan.FromHours(1));
            RefreshEvents();
            Assert.Equal(2, battle.GetNeedActionPointForBattle(dungeon));
            Schedule(new ScheduledEvent { EventType = ServerEventType.FreeDungeonAp, Param = (int)WorldType.Scenario }, TimeSpan.FromHours(1));
            RefreshEvents();
            Assert.Equal(0, battle.GetNeedActionPointForBattle(dungeon));

            // Ended events are gone with the next list.
            lock (GameServerHost.State) GameServerHost.State.Events.RemoveAll(m_scheduled.Contains);
            RefreshEvents();
            Assert.Equal(3, battle.GetNeedActionPointForBattle(dungeon));
        }
    }
}
