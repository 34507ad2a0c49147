using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Protocol;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    [Collection("GameServer")]
    public sealed partial class CharactersTests : IDisposable
    {
        static int s_accounts;

        readonly Account m_account;

        /// <summary>A new account with a registered player; Load fills the game's managers from it.</summary>
        public CharactersTests(GameServerFixture server)
        {
            EngineLoop.Reset();
            TableDataTests.InitializedGameData();
            // The scene's main camera (the game's constants read it) and the screens' manager, made as the start scene makes it.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            PlayerSession.OpenUiRoot();
            var request = Singleton<GameRequest>.Instance;
            string id = "chars" + (++s_accounts);
            PkResCreateAccount created = null;
            PkResLogin login = null;
            PkResRegisterPlayer registered = null;
            request.OnResCreateAccount += r => created = r;
            request.OnResLogin += r => login = r;
            request.OnResRegisterPlayer += r => registered = r;
            request.CreateAccountTest(new PkReqCreateAccount { AccountId = id, AccountKey = id + "-key" });
            GameServerTests.Await(() => created);
            request.Login(new PkReqLogin { Id = id, AccountKey = id + "-key" });
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => login).Result);
            request.RegisterPlayer(new PkReqRegisterPlayer { Nickname = id }, false);
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => registered).Result);
            m_account = GameServerHost.State.FindById(id);
        }

        /// <summary>Changes what the server keeps of the player (before Load), as play would have.</summary>
        void Seed(Action<Player> change)
        {
            lock (GameServerHost.State) change(m_account.Player);
        }

        /// <summary>A character out of every deck, for materials.</summary>
        long Spare(ChrID id, int rank = 1, int level = 1)
        {
            long uid = 0;
            Seed(p =>
            {
                var character = new PkCharacterInfo { Uid = GameServerHost.State.NextUid(), CharacterId = (int)id, Rank = rank, Lv = level };
                character.SkillLvList.AddRange(new[] { 1, 1 });
                p.Characters.Add(character.Uid, character);
                uid = character.Uid;
            });
            return uid;
        }

        /// <summary>The player info, into the managers of this part as the login step puts it.</summary>
        PkResPlayerInfo Load()
        {
            var request = Singleton<GameRequest>.Instance;
            PkResPlayerInfo info = null;
            request.OnResPlayerInfo += r => info = r;
            request.GetPlayerInfo(new PkReqPlayerInfo());
            GameServerTests.Await(() => info);
            Player.SetGold(info.PlayerInfo.Gold);
            Player.SetCash(info.PlayerInfo.Cash);
            Player.SetHonorPoint(info.PlayerInfo.HonorPoint);
            Singleton<ItemInventory>.Instance.Initialize(info.ItemList);
            Singleton<EquipmentController>.Instance.Initialize(info.EquipItemList);
            Characters.Initialize(info.CharacterList, info.DeckList, info.CharacterSlotNum, info.RepresentativeCharacterUid,
                info.GuildRepresentativeCharacterUid, info.StorageCharacterList, info.CharacterStorageSlotNum);
            Singleton<SummonedCreatureManager>.Instance.Initialize(info.SummonedCreatureInfoList);
            Singleton<TrainingCenterManager>.Instance.Initialize(info.TrainingSlotInfoList);
            return info;
        }

        /// <summary>Runs frames until the game has had its reply.</summary>
        static void Until(Func<bool> done)
        {
            GameServerTests.Await(() => done() ? "done" : null);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static GameCharacterManager Characters { get { return Singleton<GameCharacterManager>.Instance; } }
        static PlayerInfo Player { get { return Singleton<PlayerInfo>.Instance; } }

        [Fact]
        public void LevelUpSpendsGoldAndMaterialsAndRaisesTheLevel()
        {
            long a = Spare(ChrID.HeroMage, 1, 5), b = Spare(ChrID.HeroKnight, 1, 5);
            var info = Load();
            long target = info.RepresentativeCharacterUid;
            var passDown = Characters.PassDownController;
            PacketResultCode? result = null;
            passDown.OnActionResultPassDown += (code, uid, victims, skills, great) => result = code;
            int slot;
            Assert.Equal(GameResultCode.Success, passDown.TrySetTargetSlot(target));
            Assert.Equal(GameResultCode.Success, passDown.TrySetVictimSlot(a, out slot));
            Assert.Equal(GameResultCode.Success, passDown.TrySetVictimSlot(b, out slot));
            int cost = passDown.GetCost(), level, exp;
            passDown.CalculateResult(out level, out exp);
            int gold = Player.Gold;

            Assert.True(passDown.ReqPassDown());
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(gold - cost, Player.Gold);
            var character = Characters.GetCharacterInfo(target);
            Assert.Equal(2, character.Level);
            Assert.Equal(level, character.Level);
            Assert.Equal(exp, character.Exp);
            Assert.Null(Characters.GetCharacterInfo(a));
            Assert.Null(Characters.GetCharacterInfo(b));
        }

        [Fact]
        public void StrengthenSpendsGoldAndRaisesTheStrengthenLevel()
        {
            long victim = Spare(ChrID.HeroMage);
            long target = Load().RepresentativeCharacterUid;
            var strengthen = Characters.StrengthenController;
            PacketResultCode? result = null;
            strengthen.OnActionResultStrengthen += (code, uid, level, victims, skills) => result = code;
            int slot;
            Assert.Equal(GameResultCode.Success, strengthen.TrySetTargetSlot(Characters.GetCharacterInfo(target)));
            Assert.Equal(CharacterGrowthType.Strengthen, strengthen.StrengthenType);
            Assert.Equal(GameResultCode.Success, strengthen.TrySetVictimSlot(victim, out slot));
            int cost = strengthen.GetCost(), expected = strengthen.CalculateStrengthenResult(), gold = Player.Gold;

            Assert.True(strengthen.ReqStrengthen());
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(gold - cost, Player.Gold);
            Assert.Equal(1, expected);
            Assert.Equal(expected, Characters.GetCharacterInfo(target).StrengthenLevel);
            Assert.Null(Characters.GetCharacterInfo(victim));
        }

        [Fact]
        public void EvolutionOfAMaxedCharacterRaisesItsRankFromLevelOne()
        {
            long victim = Spare(ChrID.HeroMage);
            Seed(p => { var c = p.Characters[p.RepresentativeCharacterUid]; c.Lv = 10; c.StrengthenLv = 1; });
            long target = Load().RepresentativeCharacterUid;
            var strengthen = Characters.StrengthenController;
            PacketResultCode? result = null;
            strengthen.OnActionResultEvolution += (code, uid, rank, victimUid, skills) => result = code;
            int slot;
            Assert.Equal(GameResultCode.Success, strengthen.TrySetTargetSlot(Characters.GetCharacterInfo(target)));
            Assert.Equal(CharacterGrowthType.Evolution, strengthen.StrengthenType);
            Assert.Equal(GameResultCode.Success, strengthen.TrySetVictimSlot(victim, out slot));
            int cost = strengthen.GetCost(), gold = Player.Gold;

            Assert.True(strengthen.ReqEvolution());
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(gold - cost, Player.Gold);
            var character = Characters.GetCharacterInfo(target);
            Assert.Equal(2, character.Rank);
            Assert.Equal(1, character.Level);
            Assert.Equal(0, character.StrengthenLevel);
            Assert.Null(Characters.GetCharacterInfo(victim));
        }

        [Fact]
        public void ALockedCharacterIsNotSoldUntilUnlocked()
        {
            long uid = Spare(ChrID.HeroMage);
            Load();
            var request = Singleton<GameRequest>.Instance;
            bool? locked = null;
            PacketResultCode? sold = null;
            Characters.OnActionLockCharacter += (u, isLock) => locked = isLock;
            Characters.OnActionSellCharacter += (code, u) => sold = code;

            // The character screen's lock button.
            request.LockCharacter(new PkReqLockCharacter { CharacterUid = uid, IsLock = true });
            Until(() => locked != null);
            Assert.True(Characters.GetCharacterInfo(uid).IsLock);
            Assert.False(Characters.CanSell(Characters.GetCharacterInfo(uid)));

            // Sent anyway, the server refuses it and the game keeps the character and its gold.
            int gold = Player.Gold;
            Assert.True(Characters.ReqSellCharacter(uid));
            Until(() => sold != null);
            Assert.NotEqual(PacketResultCode.Success, sold);
            Assert.NotNull(Characters.GetCharacterInfo(uid));
            Assert.Equal(gold, Player.Gold);

            locked = null;
            sold = null;
            request.LockCharacter(new PkReqLockCharacter { CharacterUid = uid, IsLock = false });
            Until(() => locked != null);
            Assert.True(Characters.CanSell(Characters.GetCharacterInfo(uid)));
            // The character screen's sell popup.
            var popup = UIManager.Instance.LoadUI<CharacterSellPopupUI>();
            popup.SetupUI(Characters.GetCharacterInfo(uid));
            popup.OnClickSellButton();
            Until(() => sold != null);
            Assert.Equal(PacketResultCode.Success, sold);
            Assert.Null(Characters.GetCharacterInfo(uid));
            Assert.Equal(gold + Singleton<GameData>.Instance.GetCharacterRankData(CharacterRankID.CharacterRank_01).SellingPrice, Player.Gold);
        }

        [Fact]
        public void RepresentativeAndGuildRepresentativeFollowTheServer()
        {
            long uid = Spare(ChrID.HeroMage);
            long first = Load().RepresentativeCharacterUid;
            var request = Singleton<GameRequest>.Instance;
            long[] changed = null, guildChanged = null;
            Characters.OnActionChangeRepresentativeCharacter += (prev, now) => changed = new[] { prev, now };
            Characters.OnActionChangeGuildRepresentativeCharacter += (prev, now) => guildChanged = new[] { prev, now };

            // The character screen's buttons, one request at a time as they wait for the last.
            request.SetRepresentativeCharacter(new PkReqSetRepresentativeCharacter { CharacterUid = uid });
            Until(() => changed != null);
            request.SetGuildRepresentativeCharacter(new PkReqSetGuildRepresentativeCharacter { CharacterUid = first });
            Until(() => guildChanged != null);

            Assert.Equal(new[] { first, uid }, changed);
            Assert.True(Characters.IsRepresentativeCharacter(uid));
            Assert.Equal(new[] { 0L, first }, guildChanged);
            Assert.True(Characters.IsGuildRepresentativeCharacter(first));
            Assert.False(Characters.CanSell(Characters.GetCharacterInfo(uid)));
        }

        [Fact]
        public void SlotExtendPopupBuysTheNextBoxAndStorageSize()
        {
            Seed(p => p.CharacterSlotNum = 30);
            Load();
            int? box = null, storage = null;
            Characters.OnActionResultUnlockCharacterSlot += (code, slots) => { Assert.Equal(PacketResultCode.Success, code); box = slots; };
            Characters.OnActionResultUnlockCharacterStorageSlot += (code, slots) => { Assert.Equal(PacketResultCode.Success, code); storage = slots; };
            var boxRow = Singleton<GameData>.Instance.GetCharacterSlotDataBySlotNum(30);
            int cash = Player.Cash, gold = Player.Gold;

            var popup = UIManager.Instance.LoadUI<SlotExtendUI>();
            popup.SetupUI(SlotExtendUI.SlotExtendType.CharacterBox);
            popup.OnClickCashButton();
            Until(() => box != null);
            Assert.Equal(40, box);
            Assert.Equal(40, Characters.UnlockInventorySlotCount);
            Assert.Equal(cash - boxRow.ExtendCashCost, Player.Cash);

            popup = UIManager.Instance.LoadUI<SlotExtendUI>();
            popup.SetupUI(SlotExtendUI.SlotExtendType.HeroStorage);
            popup.OnClickGoldButton();
            Until(() => storage != null);
            Assert.Equal(20, Characters.CharacterStorage.UnlockSlotCount);
            Assert.Equal(gold - Singleton<GameData>.Instance.GetCharacterStorageSlotDataBySlotNum(10).ExtendGoldCost, Player.Gold);
        }

        [Fact]
        public void ACharacterMovesToTheStorageAndBack()
        {
            var info = Load();
            long uid = info.DeckList[0].Slot2;
            var storage = Characters.CharacterStorage;
            PkResUpdateCharacterStorage moved = null;
            Characters.OnActionUpdateStorage += r => moved = r;

            storage.AddMoveToList(uid, CharacterStorage.MoveToListType.Storage);
            storage.ReqMoveTo(CharacterStorage.MoveToListType.Storage);
            Until(() => moved != null);
            Assert.Equal(PacketResultCode.Success, moved.Result);
            Assert.False(Characters.ContainInventory(uid));
            Assert.Contains(Characters.GetStorageCharacterInfos(), c => c.UID == uid);
            Assert.False(Characters.IsExistInBattleDeck(uid));

            moved = null;
            storage.AddMoveToList(uid, CharacterStorage.MoveToListType.Inventory);
            storage.ReqMoveTo(CharacterStorage.MoveToListType.Inventory);
            Until(() => moved != null);
            Assert.True(Characters.ContainInventory(uid));
            Assert.Empty(Characters.GetStorageCharacterInfos());

            // The server keeps the move: a new login finds the character out of the deck.
            info = Load();
            Assert.Empty(info.StorageCharacterList);
            Assert.Equal(0L, info.DeckList[0].Slot2);
        }

        static EquipmentController Equipment { get { return Singleton<EquipmentController>.Instance; } }

        long FirstEquipmentUid()
        {
            long uid = 0;
            Seed(p => uid = p.Equipments.Keys.First());
            return uid;
        }

        [Fact]
        public void EquipThenUnequipAnItem()
        {
            long item = FirstEquipmentUid();
            long uid = Load().RepresentativeCharacterUid;
            var character = Characters.GetCharacterInfo(uid);
            var equipment = Equipment.GetEquipmentInfo(item);
            Assert.Equal(EquipType.Weapon, equipment.Data.EquipType);
            PacketResultCode? equipped = null, unequipped = null;
            Equipment.OnActionResultEquipItem += (code, c, i, old) => equipped = code;
            Equipment.OnActionResultUnequipItem += (code, c, i) => unequipped = code;

            Assert.True(Equipment.ReqEquipItem(character, equipment));
            Until(() => equipped != null);
            Assert.Equal(PacketResultCode.Success, equipped);
            Assert.Same(equipment, character.GetEquipmentInfo(EquipType.Weapon));
            Assert.True(character.IsEquipped(equipment));

            Equipment.ReqUnequipItem(character, equipment);
            Until(() => unequipped != null);
            Assert.Equal(PacketResultCode.Success, unequipped);
            Assert.Null(character.GetEquipmentInfo(EquipType.Weapon));
            Assert.NotNull(Equipment.GetEquipmentInfo(item));
        }

        [Fact]
        public void EnchantPaysTheEnchantTableAndRaisesTheItem()
        {
            long item = FirstEquipmentUid();
            Load();
            var equipment = Equipment.GetEquipmentInfo(item);
            bool? enchanted = null;
            Equipment.OnActionResultEquipmentStrengthen += (res, success) => enchanted = success;
            int gold = Player.Gold, cost = Singleton<GameData>.Instance.GetEnchantCost(equipment.StrengthenLevel + 1, equipment.Rank);

            Assert.True(Equipment.ReqEquipmentStrengthen(item));
            Until(() => enchanted != null);

            Assert.True(enchanted);
            Assert.Equal(1, equipment.StrengthenLevel);
            Assert.Equal(gold - cost, Player.Gold);
        }

        [Fact]
        public void SellingAnItemPaysItsPrice()
        {
            long item = FirstEquipmentUid();
            Load();
            var equipment = Equipment.GetEquipmentInfo(item);
            List<long> sold = null;
            Equipment.OnActionResultEquipmentSell += (code, uids) => { Assert.Equal(PacketResultCode.Success, code); sold = uids; };
            int gold = Player.Gold, price = Equipment.CalcEquipmentListPrice(new List<EquipmentInfo> { equipment });

            // The sale the game makes without its price dialog (as a quest step does).
            Equipment.ImmediatelyReqEquipmentSell(equipment);
            Until(() => sold != null);

            Assert.Equal(new List<long> { item }, sold);
            Assert.True(price > 0);
            Assert.Equal(gold + price, Player.Gold);
            Assert.Null(Equipment.GetEquipmentInfo(item));
        }

        [Fact]
        public void SummonScreenSummonsOneHeroForGold()
        {
            Load();
            int count = Characters.InventoryCharacterCount, gold = Player.Gold;
            var summon = UIManager.Instance.LoadUI<SummonHeroUI>();
            summon.OnClickSummon();
            Until(() => Characters.InventoryCharacterCount > count);

            Assert.Equal(count + 1, Characters.InventoryCharacterCount);
            Assert.Equal(gold - Singleton<GameData>.Instance.GetGachaData(GachaDataID.Gacha01).GoldCost, Player.Gold);
            Assert.True(Characters.IsExistNewCharacter());
        }

        [Fact]
        public void SummonScreenSummonsTenHeroesForMoonstones()
        {

            Seed(p => p.Items.Add(new PkItemInfo { ItemType = (int)ItemType.MoonStone, ItemId = (int)MoonStoneID.GloryMoonStone, Amount = 12 }));
            Load();
            var stones = Singleton<ItemInventory>.Instance.MoonStoneInventory;
            int count = Characters.InventoryCharacterCount, price = Singleton<GameData>.Instance.GetGachaData(GachaDataID.Gacha10).RequierItemValue * 10;
            Assert.Equal(12, stones.GetAmount(MoonStoneID.GloryMoonStone));
            var summon = UIManager.Instance.LoadUI<SummonHeroUI>();
            summon.OnClick10TimesSummon();
            Until(() => Characters.InventoryCharacterCount > count);

            Assert.Equal(count + 10, Characters.InventoryCharacterCount);
            Assert.Equal(12 - price, stones.GetAmount(MoonStoneID.GloryMoonStone));
        }

        [Fact]
        public void FeedingASummonedCreatureEvolvesIt()
        {
            Seed(p =>
            {
                p.Info.HonorPoint = 1000;
                p.SummonedCreatures.Add((int)SummonedCreatureID.MountainSpirits, new PkSummonedCreatureInfo { SummonedCreatureId = (int)SummonedCreatureID.MountainSpirits });
            });
            Load();
            var evolution = Singleton<SummonedCreatureManager>.Instance.EvolutionController;
            PacketResultCode? result = null;
            evolution.OnActionSmonEvolutionResult += (id, code) => result = code;
            int amount, level, exp;
            evolution.SetTargetSmon(SummonedCreatureID.MountainSpirits);
            Assert.Equal(GameResultCode.Success, evolution.TryAddFeed(SummonedCreatureFeedDataType.SummonedCreatureFeed_Big, out amount));
            Assert.Equal(GameResultCode.Success, evolution.TryAddFeed(SummonedCreatureFeedDataType.SummonedCreatureFeed_Small, out amount));
            evolution.CalculateResult(out level, out exp);
            int cost = evolution.GetCost(), honor = Player.HonorPoint;

            evolution.ReqEvolution();
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            var creature = Singleton<SummonedCreatureManager>.Instance.GetSummonedCreatureInfo(SummonedCreatureID.MountainSpirits);
            Assert.Equal(2, level);
            Assert.Equal(level, creature.EvolutionLevel);
            Assert.Equal(exp, creature.Exp);
            Assert.Equal(honor - cost, Player.HonorPoint);
        }

        [Fact]
        public void TrainingLevelsUpACharacterOnceItsExpIsFull()
        {
            long uid = Spare(ChrID.HeroMage);
            Load();
            var training = Singleton<TrainingCenterManager>.Instance;
            Assert.Equal(TrainingCenterManager.DefaultTrainingSlotCount, training.CurMaxTrainingSlotCount);
            PacketResultCode? updated = null, received = null;
            training.OnActionRefreshTrainingSlotInfo += code => updated = code;
            training.OnActionRecvTrainingExp += (code, u) => received = code;

            training.ReqTrainingCharacter(new List<long> { uid, 0, 0 });
            Until(() => updated != null);
            Assert.Equal(PacketResultCode.Success, updated);
            Assert.Equal(uid, training.GetTrainingSlotInfo(0).UID);
            Assert.False(training.HaveMaxExpSlot());

            // Not full yet: the server refuses and the level stays.
            training.ReqRecvTrainingExp(uid);
            Until(() => received != null);
            Assert.NotEqual(PacketResultCode.Success, received);
            Assert.Equal(1, Characters.GetCharacterInfo(uid).Level);

            // Hours go by on the server.
            Seed(p => p.TrainingStarts[uid] = new KeyValuePair<DateTime, int>(p.TrainingStarts[uid].Key.AddHours(-24), 0));
            received = null;
            training.ReqRecvTrainingExp(uid);
            Until(() => received != null);
            Assert.Equal(PacketResultCode.Success, received);
            Assert.Equal(2, Characters.GetCharacterInfo(uid).Level);
            Assert.True(training.IsContainTrainingSlot(uid));
        }

        static GameCharacterInfo Hero(long uid, int rank, int level, int strengthen)
        {
            return new GameCharacterInfo(new PkCharacterInfo { Uid = uid, CharacterId = (int)ChrID.HeroKnight, Rank = rank, Lv = level, StrengthenLv = strengthen });
        }

        [Fact]
        public void CharacterCompareSortsByRankThenStrengthenThenLevelThenOldest()
        {
            var a = Hero(1, 3, 5, 1);
            var b = Hero(2, 3, 5, 2);
            var c = Hero(3, 3, 9, 1);
            var d = Hero(4, 4, 1, 0);
            var e = Hero(5, 3, 5, 1);
            var list = new List<GameCharacterInfo> { a, b, c, d, e };

            list.Sort((x, y) => CharacterCompare.OnCompareSortRank(x, y, false));
            Assert.Equal(new long[] { 4, 2, 3, 1, 5 }, list.Select(h => h.UID));

            // Ascending turns rank, strengthen and level around; equal ones still put the oldest first.
            list.Sort((x, y) => CharacterCompare.OnCompareSortRank(x, y, true));
            Assert.Equal(new long[] { 1, 5, 3, 2, 4 }, list.Select(h => h.UID));

            // By level, level comes before rank.
            list.Sort((x, y) => CharacterCompare.OnCompareSortLevel(x, y, false));
            Assert.Equal(new long[] { 3, 2, 1, 5, 4 }, list.Select(h => h.UID));

            Assert.Equal(-1, CharacterCompare.OnCompareSortRank(a, null, false));
            Assert.Equal(1, CharacterCompare.OnCompareSortRank(null, a, false));
        }

        [Fact]
        public void GrowthCostsComeFromTheCostTableByTheTargetsRank()
        {
            long low = Spare(ChrID.HeroMage, 1), high = Spare(ChrID.HeroMage, 3), same = Spare(ChrID.HeroMage, 2);
            long target = 0;
            Seed(p => { var t = p.Characters[p.RepresentativeCharacterUid]; t.Rank = 2; t.Lv = 20; target = t.Uid; });
            Load();
            int slot;

            var passDown = Characters.PassDownController;
            passDown.TrySetTargetSlot(target);
            Assert.Equal(0, passDown.GetCost());
            passDown.TrySetVictimSlot(low, out slot);
            passDown.TrySetVictimSlot(high, out slot);
            Assert.Equal(2 * 1000, passDown.GetCost());
            passDown.TrySetClearTargetSlot();

            // A rank 2 target at max level, not strengthened: strengthening, with materials of rank 1 or 2.
            var strengthen = Characters.StrengthenController;
            strengthen.TrySetTargetSlot(Characters.GetCharacterInfo(target));
            Assert.Equal(GameResultCode.RankConditionError, strengthen.TrySetVictimSlot(high, out slot));
            Assert.Equal(GameResultCode.Success, strengthen.TrySetVictimSlot(same, out slot));
            Assert.Equal(2000, strengthen.GetCost());
            Assert.Equal(2, strengthen.CalculateStrengthenResult());
        }

        [Fact]
        public void RefusalsLeaveTheCharacterAndGoldAsTheyWere()
        {
            long locked = Spare(ChrID.HeroMage), victim = Spare(ChrID.HeroMage);
            Seed(p => { p.Characters[locked].IsLock = true; p.Info.Gold = 100; });
            long target = Load().RepresentativeCharacterUid;
            var passDown = Characters.PassDownController;
            PacketResultCode? result = null;
            passDown.OnActionResultPassDown += (code, uid, victims, skills, great) => result = code;
            int slot;
            passDown.TrySetTargetSlot(target);

            // The game refuses a locked material itself.
            Assert.Equal(GameResultCode.LockCharacter, passDown.TrySetVictimSlot(locked, out slot));
            Assert.Equal(GameResultCode.Success, passDown.TrySetVictimSlot(victim, out slot));
            Assert.True(passDown.GetCost() > Player.Gold);

            // The server refuses what the gold can't pay; the selection stays for a retry.
            Assert.True(passDown.ReqPassDown());
            Until(() => result != null);
            Assert.Equal(PacketResultCode.NotEnoughGold, result);
            Assert.Equal(100, Player.Gold);
            Assert.Equal(1, Characters.GetCharacterInfo(target).Level);
            Assert.NotNull(Characters.GetCharacterInfo(victim));
            Assert.Equal(new List<long> { victim }, passDown.GetVictimUids());
            Assert.False(passDown.IsWaitResponse);
        }

        [Fact]
        public void AwakeningTurnsTheKnightIntoItsAwakenedFormForItsMaterials()
        {
            Seed(p =>
            {
                p.Items.Add(new PkItemInfo { ItemType = (int)ItemType.AwakenMaterial, ItemId = (int)AwakenMaterialID.FireMagicStone01, Amount = 5 });
                p.Items.Add(new PkItemInfo { ItemType = (int)ItemType.AwakenMaterial, ItemId = (int)AwakenMaterialID.FireMagicStone02, Amount = 1 });
            });
            long uid = Load().RepresentativeCharacterUid;
            var awaken = Characters.AwakenController;
            var stones = Singleton<ItemInventory>.Instance.AwakenMaterialInventory;
            PacketResultCode? result = null;
            awaken.OnActionResultAwakening += (code, info) => result = code;
            Assert.Equal(ChrID.HeroKnight, Characters.GetCharacterInfo(uid).CharacterID);

            Assert.True(awaken.SetTargetSlot(uid));
            Assert.Equal(CharacterAwaken.AwakeningState.StandBy, awaken.State);
            Assert.True(awaken.IsEnoughAwakenMaterial);
            Assert.Equal(GameResultCode.Success, awaken.ReqAwakening());
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            var character = Characters.GetCharacterInfo(uid);
            Assert.Equal(ChrID.HeroKnightAwk, character.CharacterID);
            Assert.True(character.IsAwaken);
            Assert.Equal(2, stones.GetAmount(AwakenMaterialID.FireMagicStone01));
            Assert.Equal(0, stones.GetAmount(AwakenMaterialID.FireMagicStone02));
            // Once awakened, there is nothing left to awaken.
            Assert.True(awaken.SetTargetSlot(uid));
            Assert.Equal(CharacterAwaken.AwakeningState.Completed, awaken.State);
        }
    }
}
