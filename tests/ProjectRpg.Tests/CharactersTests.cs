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

        /// <summary>An account with a player on the server, as its first login and nickname make it; Start plays it from the start.</summary>
        public CharactersTests(GameServerFixture server)
        {
            EngineLoop.Reset();
            string id = "chars" + (++s_accounts);
            lock (GameServerHost.State)
            {
                m_account = GameServerHost.State.FindById(id) ?? GameServerHost.State.CreateAccount(id, Egls.EglsActivity.AccountUid(id));
                m_account.Player = GameServerHost.State.CreatePlayer(id + "_" + m_account.Uid);
            }
        }

        /// <summary>Changes what the server keeps of the player (before Start), as play would have.</summary>
        void Seed(Action<Player> change)
        {
            lock (GameServerHost.State) change(m_account.Player);
        }

        /// <summary>A character out of every deck, for materials.</summary>
        long Spare(ChrID id, int rank = 1, int level = 1, long uid = 0)
        {
            Seed(p =>
            {
                var character = new PkCharacterInfo { Uid = uid != 0 ? uid : GameServerHost.State.NextUid(), CharacterId = (int)id, Rank = rank, Lv = level };
                character.SkillLvList.AddRange(new[] { 1, 1 });
                p.Characters.Add(character.Uid, character);
                uid = character.Uid;
            });
            return uid;
        }

        /// <summary>The game from its start to the village, signed in with this account; returns the representative's uid.</summary>
        long Start()
        {
            PlayerSession.StartGame(m_account.Id, m_account.Player.Nickname);
            return Characters.RepresentativeCharacterUID;
        }

        static void Until(Func<bool> done)
        {
            PlayerSession.Until(done);
        }

        static void Press(string command)
        {
            PlayerSession.Run("press " + command);
        }

        /// <summary>Presses the handler on the active T that matches, once there is one (as the start's press names it, by class and index).</summary>
        static void PressOn<T>(Func<T, bool> match, string method) where T : Component
        {
            int n = -1;
            Until(() => (n = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.gameObject.activeInHierarchy && c.GetType() == typeof(T)).Cast<T>().ToList().FindIndex(c => match(c))) >= 0);
            Press(typeof(T).Name + "#" + n + " " + method);
        }

        /// <summary>Taps the village's building (the object of that name): its screen opens.</summary>
        static void Tap(BuildingID building)
        {
            Press(building + " Select");
        }

        /// <summary>The village's box button, then the tab's toggle.</summary>
        static void OpenBox(string tabToggle)
        {
            Press("VillageUI OnClickCharacterBoxButton");
            Press("CharacterBoxUI " + tabToggle + " true");
        }

        const string ListItem = "CharacterBoxCharacterListItem(Clone)";

        /// <summary>Taps the list's slot of this character (long.MinValue: the extend slot); by default the box's list.</summary>
        static void Pick(long uid, string listItem = ListItem)
        {
            int n = -1;
            Until(() => (n = UnityEngine.Object.FindObjectsOfType<CharacterBoxUI.CharacterBoxCharacterListItemUI>().Where(i => i.gameObject.activeInHierarchy && i.gameObject.name == listItem).ToList()
                .FindIndex(i => uid == long.MinValue ? i.IsExtendSlot : i.UID == uid)) >= 0);
            Press(listItem + "#" + n + " OnClickSlot");
        }

        /// <summary>Makes the hero the growth tab's target: the box opens with its first hero as the target; another is
        /// tapped once that one is tapped off (a tap with a target picked takes a material).</summary>
        static void PickTarget(long uid, long target)
        {
            if (uid == target) return;
            if (target != 0) Pick(target);
            Pick(uid);
        }

        /// <summary>Confirms the system dialogs the request asks through (a yes/no dialog or a notice).</summary>
        static void Confirm()
        {
            PlayerSession.Until(() => PlayerSession.Found("ButtonYes") || PlayerSession.Found("ButtonOk"));
            while (PlayerSession.Found("ButtonYes") || PlayerSession.Found("ButtonOk"))
                PlayerSession.Run(PlayerSession.Found("ButtonYes") ? "click ButtonYes" : "click ButtonOk");
        }

        /// <summary>Taps the equipment list's item of this uid (the last list opened lists it last).</summary>
        static void PickItem(long uid)
        {
            var items = UnityEngine.Object.FindObjectsOfType<CharacterBoxUI.CharacterEquipmentListItemUI>().Where(i => i.gameObject.activeInHierarchy).ToList();
            int n = items.FindLastIndex(i => i.UID == uid);
            Assert.True(n >= 0, "no item " + uid);
            Press("CharacterEquipmentListItemUI#" + n + " OnClickItemUI");
        }

        /// <summary>The box's equipment tab, its weapons listed.</summary>
        static void OpenWeapons()
        {
            OpenBox("OnToggleChangedEquipmentUI");
            Press("CharacterEquipmentCategoryPanelUI OnClickEquipTypeWeaponButton");
        }

        /// <summary>The game started past the first dungeon, the second (World01's second spot) won on auto from the village, and back.</summary>
        void WinSecondDungeon()
        {
            Seed(p => p.LastClearDungeon = (int)DungeonID.DungeonW01L01D01);
            Start();
            EngineLoop.FixedStep = 0.1f;
            BattleSceneTests.AutoOn(BattleSceneTests.EnterFromTheVillage("World01", 1));
            BattleSceneTests.RunUntil(() => BattleSceneTests.Active<BattleResultUI>());
            Press("BattleResultUI OnClickGoToVillageButton");
            BattleSceneTests.RunUntil(() => PlayerSession.Found("VillageUI") && !Singleton<LoadingManager>.Instance.IsWorking ? "" : null);
            PlayerSession.Settle();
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
            long a = Spare(ChrID.HeroMage, 1, 5), b = Spare(ChrID.HeroKnight, 1, 5), deckMate = 0;
            // A hero of the scenario deck is a material too (only the arena defence deck keeps its heroes); it leaves the deck.
            Seed(p => deckMate = p.Decks[(int)DeckType.Scenario].Slot2);
            long target = Start();
            var passDown = Characters.PassDownController;
            PacketResultCode? result = null;
            passDown.OnActionResultPassDown += (code, uid, victims, skills, great) => result = code;

            OpenBox("OnToggleChangedGrowthUI");
            Press("CharacterGrowthUI OnToggleChangedPassDownUI true");
            PickTarget(target, passDown.TargetUID);
            foreach (long uid in new[] { a, b, deckMate }) Pick(uid);
            Assert.Equal(new List<long> { a, b, deckMate }, passDown.GetVictimUids().Where(uid => uid != 0));
            int cost = passDown.GetCost(), level, exp, gold = Player.Gold;
            passDown.CalculateResult(out level, out exp);
            Press("CharacterPassDownUI OnClickPassDownButton");
            Confirm();
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(gold - cost, Player.Gold);
            var character = Characters.GetCharacterInfo(target);
            Assert.Equal(2, character.Level);
            Assert.Equal(level, character.Level);
            Assert.Equal(exp, character.Exp);
            Assert.All(new[] { a, b, deckMate }, uid => Assert.Null(Characters.GetCharacterInfo(uid)));
            Seed(p => Assert.Equal(0L, p.Decks[(int)DeckType.Scenario].Slot2));
            // The result popup lists the skills once the growth effect is skipped.
            Press("CharacterGrowthDirectionEffectUI OnClickSkipPanel");
            Until(() => PlayerSession.Found("CharacterGrowthPopupSkillUI"));
        }

        [Fact]
        public void StrengthenSpendsGoldAndRaisesTheStrengthenLevel()
        {
            long victim = Spare(ChrID.HeroMage);
            long target = Start();
            var strengthen = Characters.StrengthenController;
            PacketResultCode? result = null;
            strengthen.OnActionResultStrengthen += (code, uid, level, victims, skills) => result = code;

            OpenBox("OnToggleChangedGrowthUI");
            Press("CharacterGrowthUI OnToggleChangedStrengthenUI true");
            PickTarget(target, strengthen.TargetUID);
            Pick(victim);
            Assert.Equal(CharacterGrowthType.Strengthen, strengthen.StrengthenType);
            int cost = strengthen.GetCost(), expected = strengthen.CalculateStrengthenResult(), gold = Player.Gold;
            Press("CharacterStrengthenUI OnClickStrengthenButton");
            Confirm();
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(gold - cost, Player.Gold);
            Assert.Equal(1, expected);
            Assert.Equal(expected, Characters.GetCharacterInfo(target).StrengthenLevel);
            Assert.Null(Characters.GetCharacterInfo(victim));
        }

        /// <summary>The first world's dungeons won on auto, the second again until a knight reaches rank 1's max level (the
        /// other knight sits out: a deck takes one copy of a hero); gives that knight.</summary>
        static long PlayToMaxLevel()
        {
            EngineLoop.FixedStep = 0.1f;
            int max = Singleton<GameData>.Instance.GetCharacterRankData(CharacterRankID.CharacterRank_01).MaxLevel;
            for (int spot = 0; !Characters.GetInventoryCharacterInfos(ChrID.HeroKnight).Any(c => c.Level == max); spot++)
                MetaTests.WinDungeon(Math.Min(spot, 1));
            return Characters.GetInventoryCharacterInfos(ChrID.HeroKnight).Single(c => c.Level == max).UID;
        }

        /// <summary>The growth tab's strengthen button pressed and confirmed; once its effect shows the result popup, the
        /// popup is closed and the effect ends.</summary>
        static void StrengthenAndCloseTheEffect()
        {
            Press("CharacterStrengthenUI OnClickStrengthenButton");
            Confirm();
            Press("CharacterGrowthDirectionEffectUI OnClickSkipPanel");
            Press("CharacterGrowthPopupUI OnClickCloseButton");
            Until(() => !PlayerSession.Found("CharacterGrowthDirectionEffectUI"));
        }

        [Fact]
        public void EvolutionOfAMaxedCharacterRaisesItsRankFromLevelOne()
        {
            long first = Start(), target = PlayToMaxLevel(), mage = Characters.GetInventoryCharacterInfos(ChrID.HeroMage).Single().UID;
            var strengthen = Characters.StrengthenController;
            PacketResultCode? result = null;
            strengthen.OnActionResultEvolution += (code, uid, rank, victimUid, skills) => result = code;

            // The knight becomes the representative, so the first one (the representative till then) is a material.
            OpenBox("OnToggleChangedInfoUI");
            Pick(target);
            Press("CharacterInfoUI OnClickRepresentationButton");
            Until(() => Characters.IsRepresentativeCharacter(target));
            Press("CharacterBoxUI OnToggleChangedGrowthUI true");
            Press("CharacterGrowthUI OnToggleChangedStrengthenUI true");
            PickTarget(target, strengthen.TargetUID);
            // Strengthened to its rank by the first knight, then evolved with the mage, each through its effect to its end.
            Pick(first);
            StrengthenAndCloseTheEffect();
            Pick(mage);
            Assert.Equal(CharacterGrowthType.Evolution, strengthen.StrengthenType);
            int cost = strengthen.GetCost(), gold = Player.Gold;
            StrengthenAndCloseTheEffect();

            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(gold - cost, Player.Gold);
            var character = Characters.GetCharacterInfo(target);
            Assert.Equal(2, character.Rank);
            Assert.Equal(1, character.Level);
            Assert.Equal(0, character.StrengthenLevel);
            Assert.Null(Characters.GetCharacterInfo(mage));
        }

        [Fact]
        public void ALockedCharacterIsNotSoldUntilUnlocked()
        {
            long uid = Spare(ChrID.HeroMage);
            Start();
            bool? locked = null;
            PacketResultCode? sold = null;
            Characters.OnActionLockCharacter += (u, isLock) => locked = isLock;
            Characters.OnActionSellCharacter += (code, u) => sold = code;

            OpenBox("OnToggleChangedInfoUI");
            Pick(uid);
            Press("CharacterInfoUI OnClickLockButton");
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
            Press("CharacterInfoUI OnClickLockButton");
            Until(() => locked != null);
            Assert.True(Characters.CanSell(Characters.GetCharacterInfo(uid)));
            Press("CharacterInfoUI OnClickCharacterSellButton");
            Press("CharacterSellPopupUI OnClickSellButton");
            Until(() => sold != null);
            Assert.Equal(PacketResultCode.Success, sold);
            Assert.Null(Characters.GetCharacterInfo(uid));
            Assert.Equal(gold + Singleton<GameData>.Instance.GetCharacterRankData(CharacterRankID.CharacterRank_01).SellingPrice, Player.Gold);
        }

        [Fact]
        public void TheInfoTabMakesAHeroTheRepresentative()
        {
            // A UID past the int range, which the server's long UIDs may be.
            long uid = Spare(ChrID.HeroMage, uid: int.MaxValue + 7L);
            long first = Start();
            long[] changed = null;
            Characters.OnActionChangeRepresentativeCharacter += (prev, now) => changed = new[] { prev, now };

            OpenBox("OnToggleChangedInfoUI");
            Pick(uid);
            Press("CharacterInfoUI OnClickRepresentationButton");
            Until(() => changed != null);

            Assert.Equal(new[] { first, uid }, changed);
            Assert.True(Characters.IsRepresentativeCharacter(uid));
            // The representative is no material and not for sale, on the server as in the game.
            Assert.False(Characters.CanSell(Characters.GetCharacterInfo(uid)));
            Seed(p => Assert.Equal(uid, p.RepresentativeCharacterUid));
        }

        [Fact]
        public void SlotExtendPopupBuysTheNextBoxAndStorageSize()
        {
            Seed(p => p.CharacterSlotNum = 30);
            // Twelve heroes: the list still holds a row for each and one for the extend slot.
            for (int i = 0; i < 9; i++) Spare(ChrID.HeroMage);
            Start();
            int? box = null, storage = null;
            Characters.OnActionResultUnlockCharacterSlot += (code, slots) => { Assert.Equal(PacketResultCode.Success, code); box = slots; };
            Characters.OnActionResultUnlockCharacterStorageSlot += (code, slots) => { Assert.Equal(PacketResultCode.Success, code); storage = slots; };
            var boxRow = Singleton<GameData>.Instance.GetCharacterSlotDataBySlotNum(30);
            int cash = Player.Cash, gold = Player.Gold;

            // The box list's last slot opens the popup.
            OpenBox("OnToggleChangedInfoUI");
            Pick(long.MinValue);
            Press("SlotExtendUI OnClickCashButton");
            Until(() => box != null);
            Assert.Equal(40, box);
            Assert.Equal(40, Characters.UnlockInventorySlotCount);
            Assert.Equal(cash - boxRow.ExtendCashCost, Player.Cash);

            // The storage building's list: its last slot opens the popup for the storage.
            Confirm();
            Press("CharacterBoxUI OnClickCloseButton");
            Tap(BuildingID.VillageCharacterStorage);
            Pick(long.MinValue, "StorageListItem(Clone)");
            Press("SlotExtendUI OnClickGoldButton");
            Until(() => storage != null);
            Assert.Equal(20, Characters.CharacterStorage.UnlockSlotCount);
            Assert.Equal(gold - Singleton<GameData>.Instance.GetCharacterStorageSlotDataBySlotNum(10).ExtendGoldCost, Player.Gold);
        }

        [Fact]
        public void ACharacterMovesToTheStorageAndBack()
        {
            long uid = 0;
            Seed(p => uid = p.Decks[(int)DeckType.Scenario].Slot2);
            Start();
            PkResUpdateCharacterStorage moved = null;
            Characters.OnActionUpdateStorage += r => moved = r;

            // The storage building: a deck hero moves once its leaving the deck is confirmed.
            Tap(BuildingID.VillageCharacterStorage);
            Pick(uid, "InventoryListItem(Clone)");
            Confirm();
            Press("CharacterStorageUI OnClickToStorageButton");
            Until(() => moved != null);
            Assert.Equal(PacketResultCode.Success, moved.Result);
            Assert.False(Characters.ContainInventory(uid));
            Assert.Contains(Characters.GetStorageCharacterInfos(), c => c.UID == uid);
            Assert.False(Characters.IsExistInBattleDeck(uid));

            moved = null;
            Pick(uid, "StorageListItem(Clone)");
            Press("CharacterStorageUI OnClickToInventoryButton");
            Until(() => moved != null);
            Assert.True(Characters.ContainInventory(uid));
            Assert.Empty(Characters.GetStorageCharacterInfos());

            // The server keeps the move: the character is back, out of the deck.
            Seed(p => { Assert.Empty(p.StorageCharacters); Assert.Equal(0L, p.Decks[(int)DeckType.Scenario].Slot2); });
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
            long first = FirstEquipmentUid();
            // The second dungeon's sword.
            WinSecondDungeon();
            long item = Equipment.EquipmentInfoEnumerable.Select(e => e.UID).Single(u => u != first);
            long uid = Characters.RepresentativeCharacterUID;
            var character = Characters.GetCharacterInfo(uid);
            var equipment = Equipment.GetEquipmentInfo(item);
            Assert.Equal(EquipType.Weapon, equipment.Data.EquipType);
            PacketResultCode? equipped = null, unequipped = null;
            Equipment.OnActionResultEquipItem += (code, c, i, old) => equipped = code;
            Equipment.OnActionResultUnequipItem += (code, c, i) => unequipped = code;

            OpenWeapons();
            Pick(uid);
            PickItem(item);
            Press("CharacterEquipmentInfoPopupUI OnClickEquipButton");
            Confirm();
            Until(() => equipped != null);
            Assert.Equal(PacketResultCode.Success, equipped);
            Assert.Same(equipment, character.GetEquipmentInfo(EquipType.Weapon));
            Assert.True(character.IsEquipped(equipment));
            // The stat panel adds the sword's attack, its rank's main option row.
            var attack = Singleton<GameData>.Instance.GetMainOptionData(AttributeType.AttackPower).Rank1Value;
            Until(() => UnityEngine.Object.FindObjectOfType<CharacterBoxUI.CharacterEquipmentCharacterStatUI>().GetComponentsInChildren<UnityEngine.UI.Text>()
                .Any(t => t.name == "atkAddText" && t.text == "(+" + attack + ")"));

            // The worn item's slot opens its popup; taking it off asks first, for its rank's strip cost in gold.
            int gold = Player.Gold;
            Press("WeaponSlot OnClickSlot");
            Press("CharacterEquipmentInfoPopupUI OnClickEquipButton");
            Confirm();
            Until(() => unequipped != null);
            Assert.Equal(PacketResultCode.Success, unequipped);
            Assert.Null(character.GetEquipmentInfo(EquipType.Weapon));
            Assert.NotNull(Equipment.GetEquipmentInfo(item));
            Assert.Equal(gold - Singleton<GameData>.Instance.GetEquipmentStripCost(equipment.Rank), Player.Gold);
            Seed(p => Assert.Equal(Player.Gold, p.Info.Gold));
        }

        [Fact]
        public void EnchantPaysTheEnchantTableAndRaisesTheItem()
        {
            long item = FirstEquipmentUid(), uid = m_account.Player.RepresentativeCharacterUid;
            // The sword worn by the representative, and the gold of its first six enchant steps only.
            int gold = Enumerable.Range(1, 6).Sum(n => GameTables.EnchantCost(n, 1));
            Seed(p => { p.Info.Gold = gold; p.Equipments[item].IsEquipped = true; p.Characters[uid].EquipItemList.Add(p.Equipments[item]); });
            Start();
            var equipment = Equipment.GetEquipmentInfo(item);
            int enchanted = 0;
            PacketResultCode? unequipped = null;
            Equipment.OnActionResultEquipmentStrengthenMulti += (code, list, i, success) => { Assert.True(success); enchanted++; };
            Equipment.OnActionResultUnequipItem += (code, c, i) => unequipped = code;

            // The enchant screen's many steps, pressed again once its effects end: the six paid for are made, past +5.
            OpenWeapons();
            Pick(uid);
            Press("WeaponSlot OnClickSlot");
            Press("CharacterEquipmentInfoPopupUI OnClickStrengthenButton");
            Press("EquipmentStrengthenUI OnClickMultiStrengthenButton");
            Until(() => enchanted == 1);
            Until(() => enchanted == 2 || global::Program.Run("press EquipmentStrengthenUI OnClickMultiStrengthenButton") && false);
            Assert.Equal(6, equipment.StrengthenLevel);
            Assert.Equal(0, Player.Gold);

            // +3 and +6 each add an enchant option the server keeps, and the stat panel adds them once the screen's effects end and it closes.
            var options = equipment.GetCharacterEquipmentData().StrengthenOptionDatas;
            Seed(p => Assert.Equal(options.Select(o => (int)o.AttributeType), p.Equipments[item].EnchantOptionList));
            Assert.Equal(2, options.Length);
            int value = options.Where(o => o.AttributeType == AttributeType.AttackPower)
                .Sum(o => GameLogic.CharacterAttributeCalculator.CalcRandomOptionalAttributeInfo(o.AttributeType, 1, o.Weight).Value)
                + Singleton<GameData>.Instance.GetMainOptionData(AttributeType.AttackPower).Rank1Value;
            Until(() => !PlayerSession.Found("EquipmentStrengthenUI") || global::Program.Run("press EquipmentStrengthenUI OnClickCloseButton") && false);
            Until(() => UnityEngine.Object.FindObjectOfType<CharacterBoxUI.CharacterEquipmentCharacterStatUI>().GetComponentsInChildren<UnityEngine.UI.Text>()
                .Any(t => t.name == "atkAddText" && t.text == "(+" + value + ")"));

            // Taking it off with no gold for its strip cost is refused: it stays worn.
            Press("CharacterEquipmentInfoPopupUI OnClickEquipButton");
            PlayerSession.Run("click ButtonOk");
            Until(() => unequipped != null);
            Assert.Equal(PacketResultCode.NotEnoughGold, unequipped);
            Assert.Same(equipment, Characters.GetCharacterInfo(uid).GetEquipmentInfo(EquipType.Weapon));
            PlayerSession.Run("click ButtonNo");
        }

        [Fact]
        public void SellingTwoItemsPaysTheirPrice()
        {
            long item = FirstEquipmentUid();
            // The second dungeon's reward row gives a wooden sword for its win.
            WinSecondDungeon();
            long second = Equipment.EquipmentInfoEnumerable.Select(e => e.UID).Single(uid => uid != item);
            Assert.Equal(EquipmentID.WoodenSword, Equipment.GetEquipmentInfo(second).Data.ID);
            var items = new List<EquipmentInfo> { Equipment.GetEquipmentInfo(item), Equipment.GetEquipmentInfo(second) };
            List<long> sold = null;
            Equipment.OnActionResultEquipmentSell += (code, uids) => { Assert.Equal(PacketResultCode.Success, code); sold = uids; };
            int gold = Player.Gold, price = Equipment.CalcEquipmentListPrice(items);

            // The tab's sell popup: the weapons' tab, both picked, sold once confirmed.
            OpenBox("OnToggleChangedEquipmentUI");
            Press("CharacterEquipmentUI OnClickEquipmentSellButton");
            PlayerSession.Run("click WeaponTab");
            PickItem(item);
            PickItem(second);
            Press("CharacterEquipmentSellUI OnClickSellButton");
            Confirm();
            Until(() => sold != null);

            Assert.Equal(new[] { item, second }, sold.OrderBy(uid => uid));
            Assert.True(price > 0);
            Assert.Equal(gold + price, Player.Gold);
            Assert.Null(Equipment.GetEquipmentInfo(item));
            Assert.Null(Equipment.GetEquipmentInfo(second));
        }

        [Fact]
        public void SummonScreenSummonsOneHeroForGold()
        {
            Start();
            int count = Characters.InventoryCharacterCount, gold = Player.Gold;
            Tap(BuildingID.VillageHeroSummonSquare);
            Press("SummonHeroUI OnClickSummon");
            Until(() => Characters.InventoryCharacterCount > count);

            Assert.Equal(count + 1, Characters.InventoryCharacterCount);
            Assert.Equal(gold - Singleton<GameData>.Instance.GetGachaData(GachaDataID.Gacha01).GoldCost, Player.Gold);
            Assert.True(Characters.IsExistNewCharacter());
        }

        [Fact]
        public void TheHonorShopsMoonstonesSummonTenHeroes()
        {
            // The honor of two arena wins.
            Seed(p => p.Info.HonorPoint = 20);
            Start();
            var stones = Singleton<ItemInventory>.Instance.MoonStoneInventory;
            int count = Characters.InventoryCharacterCount, price = Singleton<GameData>.Instance.GetGachaData(GachaDataID.Gacha10).RequierItemValue * 10;

            // The honor shop sells ten glory moonstones.
            Press("VillageUI OnClickShopButton");
            Until(() => UIManager.Instance.GetOpenedUI<ShopUI>().IsCompleteOpen);
            Press("ShopUI OnClickHonorShopToggle");
            PressOn<ShopItemListBoxUI>(i => i.ShopID == (int)ShopDataID.StoreHonorGloryMoonStone, "OnClickBtnBuy");
            Press("ShopBuyItemInfoUI OnClickBtnBuy");
            Until(() => stones.GetAmount(MoonStoneID.GloryMoonStone) == 10);
            Assert.Equal(0, Player.HonorPoint);
            Press("ShopUI OnClickBtnBack");

            Tap(BuildingID.VillageHeroSummonSquare);
            Press("SummonHeroUI OnClick10TimesSummon");
            Until(() => Characters.InventoryCharacterCount > count);

            Assert.Equal(count + 10, Characters.InventoryCharacterCount);
            Assert.Equal(10 - price, stones.GetAmount(MoonStoneID.GloryMoonStone));
        }

        [Fact]
        public void FeedingASummonedCreatureEvolvesIt()
        {
            Seed(p => p.Info.HonorPoint = 1000);
            // The second dungeon's row names the creature its first win brings.
            WinSecondDungeon();
            Assert.NotNull(Singleton<SummonedCreatureManager>.Instance.GetSummonedCreatureInfo(SummonedCreatureID.MountainSpirits));
            var evolution = Singleton<SummonedCreatureManager>.Instance.EvolutionController;
            PacketResultCode? result = null;
            evolution.OnActionSmonEvolutionResult += (id, code) => result = code;
            int level, exp;

            // The pet temple: the creature's evolve button, a big and a small feed, then the evolution confirmed.
            Tap(BuildingID.VillagePetTemple);
            Press("SummonedCreatureTempleItemSlotUI OnClickEvolution");
            Press("BigFeed OnClickPlus");
            Press("SmallFeed OnClickPlus");
            evolution.CalculateResult(out level, out exp);
            int cost = evolution.GetCost(), honor = Player.HonorPoint;
            var info = UnityEngine.Object.FindObjectOfType<SmonEvolInfoUI>();
            Press("SmonEvolInfoUI OnClickEvolution");
            Confirm();
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            var creature = Singleton<SummonedCreatureManager>.Instance.GetSummonedCreatureInfo(SummonedCreatureID.MountainSpirits);
            Assert.Equal(2, level);
            Assert.Equal(level, creature.EvolutionLevel);
            Assert.Equal(exp, creature.Exp);
            Assert.Equal(honor - cost, Player.HonorPoint);
            // The evolution's effect plays to its end.
            Until(() => info.IsEvolutionEffectEnd());
        }

        /// <summary>The training school's training tab, from the village's building.</summary>
        static void OpenTraining()
        {
            Tap(BuildingID.VillageTrainingSchool);
            Press("TrainingCenterUI OnClickTrainingToggle true");
        }

        [Fact]
        public void TrainingLevelsUpACharacterOnceItsExpIsFull()
        {
            long uid = Spare(ChrID.HeroMage), other = Spare(ChrID.HeroMage);
            Start();
            var training = Singleton<TrainingCenterManager>.Instance;
            Assert.Equal(TrainingCenterManager.DefaultTrainingSlotCount, training.CurMaxTrainingSlotCount);
            PacketResultCode? updated = null, received = null;
            training.OnActionRefreshTrainingSlotInfo += code => updated = code;

            // The training school's tab: two heroes picked from its list into slots, the training started.
            OpenTraining();
            foreach (long hero in new[] { uid, other }) PressOn<TrainingCenterHeroListItemUI>(i => i.UID == hero, "OnClickSlot");
            Press("TrainingCenterTrainingUI OnClickTraining");
            Until(() => updated != null);
            Confirm();
            Assert.Equal(PacketResultCode.Success, updated);
            Assert.Equal(new[] { uid, other }, new[] { training.GetTrainingSlotInfo(0).UID, training.GetTrainingSlotInfo(1).UID });
            Assert.False(training.HaveMaxExpSlot());

            // A day goes by on the server for the first; the game started again shows its slot full, not the other's.
            Seed(p => p.TrainingStarts[uid] = new KeyValuePair<DateTime, int>(p.TrainingStarts[uid].Key.AddHours(-24), 0));
            EngineLoop.Reset();
            Start();
            training = Singleton<TrainingCenterManager>.Instance;
            training.OnActionRecvTrainingExp += (code, u) => received = code;
            OpenTraining();
            Func<long, TrainingCenterHeroSlotUI> slot = hero => UnityEngine.Object.FindObjectsOfType<TrainingCenterHeroSlotUI>().Single(s => s.UID == hero);
            Until(() => slot(uid).isMaxLv);
            Assert.False(slot(other).isMaxLv);

            // The full slot's tap collects: a level up, and the hero trains on.
            PressOn<TrainingCenterHeroSlotUI>(s => s.UID == uid, "OnClickSlot");
            Until(() => received != null);
            Assert.Equal(PacketResultCode.Success, received);
            Assert.Equal(2, Characters.GetCharacterInfo(uid).Level);
            Assert.Equal(1, Characters.GetCharacterInfo(other).Level);
            Assert.True(training.IsContainTrainingSlot(uid));
            Assert.False(slot(uid).isMaxLv);
        }

        static GameCharacterInfo Hero(long uid, int rank, int level, int strengthen)
        {
            return new GameCharacterInfo(new PkCharacterInfo { Uid = uid, CharacterId = (int)ChrID.HeroKnight, Rank = rank, Lv = level, StrengthenLv = strengthen });
        }

        [Fact]
        public void CharacterCompareSortsByRankThenStrengthenThenLevelThenOldest()
        {
            TableDataTests.InitializedGameData();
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
            Start();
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
            long target = Start();
            var passDown = Characters.PassDownController;
            PacketResultCode? result = null;
            passDown.OnActionResultPassDown += (code, uid, victims, skills, great) => result = code;
            OpenBox("OnToggleChangedGrowthUI");
            Press("CharacterGrowthUI OnToggleChangedPassDownUI true");
            PickTarget(target, passDown.TargetUID);

            // The game refuses a locked material itself, with its dialog.
            Pick(locked);
            Assert.Equal(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupStrengthenLock), UIManager.Instance.GetOpenedUI<SystemDialog>().GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Single(t => t.Length > 0));
            PlayerSession.Run("click ButtonOk");
            Pick(victim);
            Assert.Equal(new List<long> { victim }, passDown.GetVictimUids().Where(uid => uid != 0));
            Assert.True(passDown.GetCost() > Player.Gold);

            // The server refuses what the gold can't pay; the selection stays for a retry.
            Press("CharacterPassDownUI OnClickPassDownButton");
            Confirm();
            Until(() => result != null);
            Assert.Equal(PacketResultCode.NotEnoughGold, result);
            Assert.Equal(100, Player.Gold);
            Assert.Equal(1, Characters.GetCharacterInfo(target).Level);
            Assert.NotNull(Characters.GetCharacterInfo(victim));
            Assert.Equal(new List<long> { victim }, passDown.GetVictimUids().Where(uid => uid != 0));
            Assert.False(passDown.IsWaitResponse);
            // where the refusal's dialog led to the shop, it is closed, so that the next test's shop opens
            if (PlayerSession.Found("ShopUI")) Press("ShopUI OnClickBtnBack");
        }
    }
}
