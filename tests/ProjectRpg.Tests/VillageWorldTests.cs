using System;
using GameServer;
using ProjectRpg;
using Protocol;
using UnityEngine;
using Xunit;
using static ProjectRpg.Tests.PlayerSession;

namespace ProjectRpg.Tests
{
    /// <summary>The village and world jobs, each through the game's managers and the server stand-in.</summary>
    [Collection("GameServer")]
    public sealed class VillageWorldTests : IDisposable
    {
        public VillageWorldTests(GameServerFixture server)
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static PlayerInfo Me { get { return Singleton<PlayerInfo>.Instance; } }
        static VillageInfoManager Village { get { return Singleton<VillageInfoManager>.Instance; } }

        [Fact]
        public void UpgradeBuildingAndCollectFreeGoldAndCash()
        {
            Player player = Start("Mayor");
            Assert.Equal(1, Village.GetBuildingLv(BuildingID.VillageTownHall));
            Assert.True(Village.IsBuildingOpen(BuildingID.VillageTownHall));
            int gold = Me.Gold;

            int upgraded = 0;
            Village.OnActionRefreshBuilding += (id, lv) => { if (id == BuildingID.VillageTownHall) upgraded = lv; };
            Village.ReqUpgradeBuilding(BuildingID.VillageTownHall);
            Until(() => upgraded != 0);
            Settle();
            Assert.Equal(2, upgraded);
            Assert.Equal(2, Village.GetBuildingLv(BuildingID.VillageTownHall));
            Assert.Equal(2, Village.TownHallInfo.Level);
            Assert.Equal(gold - 1000, Me.Gold);

            lock (GameServerHost.State) { player.Village.GoldStored = 400; player.Village.CashStored = 3; }
            int recvGold = -1, recvCash = -1;
            Village.OnActionRecvFreeChargeGold += n => recvGold = n;
            Village.OnActionRecvFreeChargeCash += n => recvCash = n;
            Village.ReqGetFreeChargeGold();
            Until(() => recvGold >= 0);
            Settle();
            Village.ReqGetFreeChargeCash();
            Until(() => recvCash >= 0);
            Assert.Equal(400, recvGold);
            Assert.Equal(gold - 1000 + 400, Me.Gold);
            Assert.Equal(3, recvCash);
            Assert.Equal(GameState.StartCash + 3, Me.Cash);
            Assert.Equal(0, Village.FreeChargeCashNum);
            Assert.True(Village.MaxFreeChargeCashRemainTime > TimeSpan.Zero);
        }
    }
}
