/*
 * Runs a BattleProcessor through whole battles and checks the order and arguments of the events it
 * reports. The nested Battle starts a battle, then on each update answers the phase calls that
 * EventLog has queued by calling the matching Notify method or UseSkill, and then steps the
 * processor. EventLog is a DispatchProxy that implements IBattleProcessorEventReceiver: it records
 * every call's name and argument array, tracks each handle's Hp and queues the calls that need an
 * answer. Tests then search Calls and Args by index to assert what happened and in what order.
 * Handles below 10 are the player's side and handles from 10 up are the other side, as AliveFoes
 * assumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameLogic;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, and every test here loads game data
    /// and resets EngineLoop, which are static and shared.
    /// </summary>
    [Collection("Engine")]
    public class BattleTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the game data is loaded again before every
        /// test.
        /// </summary>
        public BattleTests()
        {
            TableDataTests.InitializedGameData();
        }

        public void Dispose()
        {
            // Runs after each test, so the next test starts from a reset engine loop.
            EngineLoop.Reset();
        }

        /// <summary>
        /// The character in slot 0 is the leader, there is no equipment, and each skill gets its
        /// position as its slot at skill level 1. For example, Hero(ChrID.HeroKnight, 0, 10,
        /// SkillID.KnightSlash, SkillID.KnightCrossCut) puts KnightSlash in slot 0 and
        /// KnightCrossCut in slot 1.
        /// </summary>
        static GameCharacterData Hero(ChrID id, int slot, int level = 10, params SkillID[] skills)
        {
            return new GameCharacterData
            {
                ChrID = id, DeckSlotIndex = slot, IsLeader = slot == 0, Rank = 3, Level = level,
                CharacterEquipmentDatas = new CharacterEquipmentData[0],
                SkillInfos = skills.Select((s, i) => new GameSkillInfo { SlotIndex = i, SkillID = s, Lv = 1 }).ToArray(),
            };
        }

        /// <summary>
        /// Knight in slot 0 (handle 0) and mage in slot 1 (handle 1), both at the given level, with
        /// two skills each.
        /// </summary>
        static GameCharacterData[] Deck(int level = 10)
        {
            return new[]
            {
                Hero(ChrID.HeroKnight, 0, level, SkillID.KnightSlash, SkillID.KnightCrossCut),
                Hero(ChrID.HeroMage, 1, level, SkillID.MageFireBolt, SkillID.MageMeteor),
            };
        }

        [Fact]
        public void DungeonBattleIsClearedWithDamageAndDefeatsInBetween()
        {
            var battle = new Battle();
            var deck = new[] { Hero(ChrID.HeroKnight, 0, 10, SkillID.KnightSlash), Hero(ChrID.HeroMage, 1, 10, SkillID.GuardShield) };
            Assert.True(battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D01, deck, new AcademyTechnicData[0],
                SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None));
            battle.Run();

            // The last OnBattle… call heard is the battle's outcome.
            Assert.Equal("OnBattleClear", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
            Assert.Equal(2, battle.Log.Count("OnStageStart"));
            // The four enemies, handles 10 to 13, fall in this order.
            Assert.Equal(new[] { 10, 11, 12, 13 }, battle.Log.All("OnDefeat").Select(a => (int)a[0]));
            // In OnAddBuff the second argument is the receiver and the third is the buff, so this
            // is a Shield on the knight.
            Assert.Contains(battle.Log.All("OnAddBuff"), a => (BuffID)a[2] == BuffID.Shield && (int)a[1] == 0);
            Assert.True(battle.Log.Count("OnRemoveBuff") > 0);
            Assert.True(battle.Log.Count("OnDamage") >= 4);
            // Checks the first hit against Hp: it finds the first OnDamage (attacker, target,
            // amount) and reads the target's Hp from the roster in the second argument of the
            // second call heard. It then finds the target's next Hp change and expects it to equal
            // that Hp minus the amount. For example, Hp 120 hit for 30 must be reported as 90.
            int hit = battle.Log.Calls.IndexOf("OnDamage");
            int target = (int)battle.Log.Args[hit][1];
            ChrData before = ((ChrData[])battle.Log.Args[1][1]).Single(c => c.Handle == target);
            int after = battle.Log.IndexOf("OnModifiedIntStat", a => (int)a[0] == target && (CharacterStatType)a[1] == CharacterStatType.Hp, hit);
            Assert.Equal(before.Hp - (int)battle.Log.Args[hit][2], battle.Log.Args[after][2]);
        }

        [Fact]
        public void DungeonBattleIsFailedWhenTheDeckFalls()
        {
            // A single level 1 slime as the whole deck, so the player's side falls.
            var battle = new Battle();
            Assert.True(battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D02, new[] { Hero(ChrID.EnemySlime, 0, 1, SkillID.SlimeTackle) },
                new AcademyTechnicData[0], SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None));
            battle.Run();

            Assert.Equal("OnBattleFail", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
            // The last defeat is handle 0, the deck's only member.
            Assert.Equal(new object[] { 0 }, battle.Log.All("OnDefeat").Last());
            Assert.Contains(battle.Log.All("OnDamage"), a => (int)a[0] == 0);
        }

        [Fact]
        public void PlayerUsesAChosenSkillOnAChosenTarget()
        {
            var battle = new Battle();
            battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D01, Deck(), new AcademyTechnicData[0], SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None);
            // Stays null until the knight is offered a skill set in which slot 1 is disabled.
            SkillStatus[] knightSkillsAfter = null;
            var choose = battle.ChooseSkill;
            // Wraps the default chooser. As long as slot 1 is enabled, the knight casts
            // KnightCrossCut on handle 11. The first set of skills offered after that is kept, so
            // the test can check that the skill went on cooldown.
            battle.ChooseSkill = (skills, owner) =>
            {
                if (owner != 0)
                    return choose(skills, owner);
                if (skills[1].IsEnable)
                    return Tuple.Create(SkillID.KnightCrossCut, 11);
                knightSkillsAfter = knightSkillsAfter ?? skills;
                return choose(skills, owner);
            };
            battle.Run();

            // OnUseSkill gives the user first and the target second.
            object[] knightUse = battle.Log.All("OnUseSkill").First(a => (int)a[0] == 0);
            Assert.Equal(11, knightUse[1]);
            Assert.Equal(1, knightUse[2]);
            Assert.Contains(battle.Log.All("OnDamage"), a => (int)a[0] == 0 && (int)a[1] == 11);
            Assert.False(knightSkillsAfter[1].IsEnable);
            Assert.True(knightSkillsAfter[1].RemainCoolTime > 0);
        }

        [Fact]
        public void AIModePlaysThePlayerTurnsAtTheAutoTarget()
        {
            var battle = new Battle();
            battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D01, Deck(), new AcademyTechnicData[0], SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None);
            // In AI mode the processor picks the player's skills itself, so no OnTurnReadyStart is
            // heard and ChooseSkill is never called.
            battle.Processor.SetAIMode(true);
            // Handle 11 is set as the auto target, and the first skill used by the player's side
            // must be aimed at it.
            battle.Processor.SetAutoTargetHandle(11);
            battle.Run();

            Assert.Equal(0, battle.Log.Count("OnTurnReadyStart"));
            Assert.Equal(11, battle.Log.All("OnUseSkill").First(a => (int)a[0] < 10)[1]);
            Assert.Equal("OnBattleClear", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
        }

        [Fact]
        public void SummonedCreatureShieldsAndAFailedBattleIsRevivedThenGivenUp()
        {
            var battle = new Battle();
            battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D02, new[] { Hero(ChrID.EnemySlime, 0, 1, SkillID.SlimeTackle) },
                new AcademyTechnicData[0], SummonedCreatureID.MountainSpirits, 1, ChrID.None, TrialFloorLevelID.None);
            // Starts the battle with true instead of through Run, which passes false.
            battle.Processor.StartBattle(true);
            // Stops before the first turn-ready call is answered. That call stays in Pending and
            // is answered by the next Continue, after the summon.
            battle.Continue(until: () => battle.Log.Count("OnTurnReadyStart") > 0);
            Assert.True(battle.Processor.SummonCreature());
            battle.Continue();

            // The search for the summon's shield starts here, so only buffs added during the
            // summon count.
            int summon = battle.Log.Calls.IndexOf("OnProcessSummonStart");
            Assert.True(summon >= 0);
            // The mountain spirit shields every ally by a part of its max HP.
            int shield = battle.Log.IndexOf("OnAddBuff", a => (BuffID)a[2] == BuffID.ShieldAppliesHP && (int)a[1] == 0, summon);
            Assert.True(shield < battle.Log.Calls.IndexOf("OnProcessSummonEnd"));
            Assert.Contains(battle.Log.All("OnEvent"), a => (int)a[0] == 0 && (BattleProcessorEvent)a[1] == BattleProcessorEvent.Shield);
            Assert.Equal("OnBattleFail", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));

            // Marks how long the log is, so the later wait only looks at calls made after the
            // revive.
            int heard = battle.Log.Calls.Count;
            // IsOver stays true once an outcome has been heard, so from here on the test must pass
            // its own stop condition to Continue.
            Assert.True(battle.Processor.BattleRevive());
            Assert.Equal("OnBattleRevive", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
            // After the revive, handle 0's tracked Hp equals its MaxHp in the roster of the last
            // OnStageStart.
            Assert.Equal(((ChrData[])battle.Log.Args[battle.Log.Calls.LastIndexOf("OnStageStart")][1]).Single(c => c.Handle == 0).MaxHp, battle.Log.Hp[0]);
            battle.Continue(until: () => battle.Log.Calls.Skip(heard).Contains("OnUseSkill"));
            Assert.Equal(0, battle.Log.All("OnUseSkill").Last()[0]);

            // The give-up is checked right away, with no update in between, so it has to be
            // reported during this call.
            battle.Processor.GiveUpBattle();
            Assert.Equal("OnBattleGiveUp", battle.Log.Calls.Last());
        }

        [Fact]
        public void GuildDungeonBossScoresDamageAndShrugsOffStun()
        {
            var battle = new Battle();
            Assert.True(battle.Processor.InitializeGuildDungeon(DungeonID.GuildDungeonL01W01D01,
                new[] { Hero(ChrID.HeroKnight, 0, 10, SkillID.StunBlow), Hero(ChrID.HeroMage, 1, 10, SkillID.MageFireBolt) }, new AcademyTechnicData[0], SummonedCreatureID.None, 0));
            battle.Run();

            // The guild boss is not worn down: the deck scores its damage until it falls.
            Assert.Equal("OnBattleFail", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
            // The boss is handle 10. Its Hp in the only stage roster must also be its tracked Hp
            // at the end, so no Hp change below that value was reported.
            int bossHp = ((ChrData[])battle.Log.All("OnStageStart").Single()[1]).Single(c => c.Handle == 10).Hp;
            Assert.Equal(bossHp, battle.Log.Hp[10]);
            // The total damage scored on the boss is larger than its Hp, yet the boss never fell.
            Assert.True(battle.Processor.GetTotalBossEnemyDamage() > bossHp);
            Assert.True(battle.Log.Count("OnEnemySkillStatus") > 0);
            Assert.Contains(battle.Log.All("OnEvent"), a => (int)a[0] == 10 && (BattleProcessorEvent)a[1] == BattleProcessorEvent.Immun);
            Assert.DoesNotContain(battle.Log.All("OnStun"), a => (int)a[0] == 10);
            // The scored total equals the sum of every OnDamage amount aimed at handle 10.
            Assert.Equal(battle.Log.All("OnDamage").Where(a => (int)a[1] == 10).Sum(a => (int)a[2]), battle.Processor.GetTotalBossEnemyDamage());
        }

        [Fact]
        public void ArenaBattleIsWonByTheStrongerDeck()
        {
            var battle = new Battle();
            // The player's deck is level 12 and the opponent's is level 8. The opponent's slots
            // become handles 10 and 11.
            Assert.True(battle.Processor.InitializeArenaBattle(Deck(12), Deck(8), new AcademyTechnicData[0], new AcademyTechnicData[0], false));
            battle.Processor.SetAIMode(true);
            battle.Run();

            ChrData[] fighters = (ChrData[])battle.Log.All("OnStageStart").Single()[1];
            Assert.Equal(new[] { 0, 1, 10, 11 }, fighters.Select(c => c.Handle).OrderBy(h => h));
            Assert.Equal("OnBattleClear", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
            // Both opposing handles are defeated.
            Assert.Equal(new[] { 10, 11 }, battle.Log.All("OnDefeat").Select(a => (int)a[0]).Where(h => h >= 10).OrderBy(h => h));
            Assert.Contains(battle.Log.All("OnUseSkill"), a => (int)a[0] >= 10);
        }

        [Fact]
        public void RecordedArenaBattlePlaysBackTheSameEvents()
        {
            var battle = new Battle();
            battle.Processor.InitializeArenaBattle(Deck(12), Deck(8), new AcademyTechnicData[0], new AcademyTechnicData[0], false);
            battle.Processor.SetAIMode(true);
            battle.Run();
            // Saves the recording of the battle just played, to feed to a new processor.
            byte[] replay = battle.Processor.GetReplayArray();

            var player = new BattleProcessor();
            // The replay constructor does not call Initialize and does not seed the generator.
            // InitializeReplay registers the receiver of this log instead.
            var replayed = new Battle(player);
            player.InitializeReplay(replayed.Log.Receiver);
            Assert.True(player.StartReplay(replay, true));
            replayed.Continue();

            // Initiative gauge ticks are not recorded; everything else comes back in order.
            Assert.Contains("OnBattleClear", replayed.Log.Calls);
            // Compares the two logs through Line, so array arguments match by length only. The
            // initiative ticks are removed from the first log, and every other call must match in
            // order.
            Assert.Equal(battle.Log.Calls.Select((c, i) => battle.Log.Line(i)).Where(l => !l.StartsWith("OnUpdateInitiativeAttackPoint")),
                replayed.Log.Calls.Select((c, i) => replayed.Log.Line(i)));
        }

        /// <summary>
        /// Starts the first dungeon with the given deck and fails the test if initialization is
        /// refused.
        /// </summary>
        static Battle Dungeon(params GameCharacterData[] deck)
        {
            var battle = new Battle();
            Assert.True(battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D01, deck, new AcademyTechnicData[0], SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None));
            return battle;
        }

        [Fact]
        public void ElementalMatchupDecidesMissesAndFatalBlows()
        {
            Battle battle = Dungeon(Deck());
            battle.Run();

            // The event that follows a hit tells how it landed: Fire beats Wind, Water yields to it.
            var hits = battle.Log.Calls.Select((c, i) => c == "OnDamage" ? i : -1).Where(i => i >= 0)
                .Select(i => new { By = (int)battle.Log.Args[i][0], Then = Enumerable.Range(i + 1, 3).Where(j => battle.Log.Calls[j] == "OnEvent").Select(j => battle.Log.Args[j][1].ToString()).FirstOrDefault() }).ToList();
            // The knight (handle 0) never misses and lands a fatal blow or a critical at least
            // once. The mage (handle 1) never lands a fatal blow and misses at least once.
            Assert.DoesNotContain(hits, h => h.By == 0 && h.Then == "Miss");
            Assert.Contains(hits, h => h.By == 0 && (h.Then == "FatalBlow" || h.Then == "Critical"));
            Assert.DoesNotContain(hits, h => h.By == 1 && h.Then == "FatalBlow");
            Assert.Contains(hits, h => h.By == 1 && h.Then == "Miss");
        }

        [Fact]
        public void StunSkipsATurnAndShieldTakesTheBlow()
        {
            Battle battle = Dungeon(Hero(ChrID.HeroKnight, 0, 10, SkillID.StunBlow), Hero(ChrID.HeroMage, 1, 10, SkillID.GuardShield));
            battle.Run();

            // Uses only the first Stun added. The stunned handle's next turn after that must
            // contain no OnUseSkill.
            int stun = battle.Log.IndexOf("OnAddBuff", a => (BuffID)a[2] == BuffID.Stun);
            int stunned = (int)battle.Log.Args[stun][1];
            Assert.Contains(battle.Log.All("OnStun"), a => (int)a[0] == stunned && (bool)a[1]);
            int turn = battle.Log.IndexOf("OnTurnStart", a => (int)a[0] == stunned, stun);
            int end = battle.Log.IndexOf("OnTurnEnd", a => (int)a[0] == stunned, turn);
            Assert.DoesNotContain(battle.Log.Calls.Skip(turn).Take(end - turn), c => c == "OnUseSkill");

            int shield = battle.Log.IndexOf("OnAddBuff", a => (BuffID)a[2] == BuffID.Shield);
            // The first hit by an enemy after the first Shield is added deals 0.
            int blow = battle.Log.IndexOf("OnDamage", a => (int)a[0] >= 10, shield);
            Assert.Equal(0, battle.Log.Args[blow][2]);
            // The Shield event after that hit names the hit's target, and its third argument is 0.
            Assert.Equal("OnEvent " + battle.Log.Args[blow][1] + " Shield 0", battle.Log.Line(battle.Log.IndexOf("OnEvent", a => (BattleProcessorEvent)a[1] == BattleProcessorEvent.Shield, blow)));
        }

        [Fact]
        public void ImmuneRefusesTheStunAndCounterAttackStrikesBack()
        {
            var battle = new Battle();
            // The player's side has the mage (handle 0, GuardImmune) and the knight (handle 1,
            // KnightSlash and GuardCounter). The only opponent is a knight with StunBlow as handle
            // 10.
            Assert.True(battle.Processor.InitializeArenaBattle(new[] { Hero(ChrID.HeroMage, 0, 10, SkillID.GuardImmune), Hero(ChrID.HeroKnight, 1, 10, SkillID.KnightSlash, SkillID.GuardCounter) },
                new[] { Hero(ChrID.HeroKnight, 0, 10, SkillID.StunBlow) }, new AcademyTechnicData[0], new AcademyTechnicData[0], true));
            var choose = battle.ChooseSkill;
            // Handle 1 always casts GuardCounter on itself. The other player character uses the
            // default chooser, which aims ally skills at their owner.
            battle.ChooseSkill = (skills, owner) => owner == 1 ? Tuple.Create(SkillID.GuardCounter, 1) : choose(skills, owner);
            battle.Run(until: () => battle.Log.Count("OnTurnEnd") >= 6);

            int immune = battle.Log.IndexOf("OnAddBuff", a => (BuffID)a[2] == BuffID.Immune && (int)a[1] == 1);
            int counter = battle.Log.IndexOf("OnAddBuff", a => (BuffID)a[2] == BuffID.CounterAttack && (int)a[1] == 1);
            // The first time the opponent uses a skill on handle 1 after both Immune and
            // CounterAttack are on it. The checks below stay inside that turn.
            int blow = battle.Log.IndexOf("OnUseSkill", a => (int)a[0] == 10 && (int)a[1] == 1, Math.Max(immune, counter));
            int turnEnd = battle.Log.IndexOf("OnTurnEnd", a => (int)a[0] == 10, blow);
            int refused = battle.Log.IndexOf("OnEvent", a => (int)a[0] == 1 && (BattleProcessorEvent)a[1] == BattleProcessorEvent.Immun, blow);
            Assert.DoesNotContain(battle.Log.Calls.Skip(blow).Take(turnEnd - blow), c => c == "OnStun");
            Assert.True(refused < turnEnd);

            // The counterattack is damage from handle 1 to handle 10 before that turn ends.
            int answer = battle.Log.IndexOf("OnDamage", a => (int)a[0] == 1 && (int)a[1] == 10, blow);
            Assert.True(answer < turnEnd);
        }

        [Fact]
        public void DefeatConditionShieldsTheTeamWhenAnEnemyFalls()
        {
            Battle battle = Dungeon(Hero(ChrID.HeroKnight, 0, 10, SkillID.AvengerVow, SkillID.KnightSlash), Hero(ChrID.HeroMage, 1, 10, SkillID.MageFireBolt));
            battle.Run();

            // The first defeat heard after AvengerVow's DefeatShield is added.
            int defeat = battle.Log.IndexOf("OnDefeat", a => true, battle.Log.IndexOf("OnAddBuff", a => (BuffID)a[2] == BuffID.DefeatShield));
            // This is the first Shield added at all, so requiring it to come after the defeat also
            // means no Shield came earlier.
            int shield = battle.Log.IndexOf("OnAddBuff", a => (BuffID)a[2] == BuffID.Shield);
            Assert.True(shield > defeat);
            Assert.True(shield < battle.Log.IndexOf("OnTurnEnd", a => true, defeat));
            Assert.Equal(new[] { 0, 1 }, battle.Log.All("OnAddBuff").Where(a => (BuffID)a[2] == BuffID.Shield).Select(a => (int)a[1]).Distinct().OrderBy(h => h));
        }

        [Fact]
        public void PincerStrikeBringsAnAllyIntoTheAttack()
        {
            Battle battle = Dungeon(Hero(ChrID.HeroKnight, 0, 10, SkillID.PincerStrike), Hero(ChrID.HeroMage, 1, 10, SkillID.MageFireBolt));
            // Stops once the knight has used a skill, then runs on until the last call heard is a
            // turn end.
            battle.Run(until: () => battle.Log.All("OnUseSkill").Any(a => (int)a[0] == 0));
            battle.Continue(until: () => battle.Log.Calls.Last() == "OnTurnEnd");

            int strike = battle.Log.IndexOf("OnUseSkill", a => (int)a[0] == 0);
            int target = (int)battle.Log.Args[strike][1];
            // The mage (handle 1) is called into the attack, and it must hit the knight's target
            // before the knight's turn ends.
            int call = battle.Log.IndexOf("OnEvent", a => (int)a[0] == 1 && (BattleProcessorEvent)a[1] == BattleProcessorEvent.PincerAttack, strike);
            int joined = battle.Log.IndexOf("OnDamage", a => (int)a[0] == 1 && (int)a[1] == target, call);
            Assert.True(joined < battle.Log.IndexOf("OnTurnEnd", a => (int)a[0] == 0, strike));
        }

        [Fact]
        public void AIAttacksTheFoeItsElementBeats()
        {
            var battle = new Battle();
            // The mage alone against the slime (handle 10) and the knight (handle 11). Single also
            // requires that the mage used exactly one skill by the time the run stops.
            battle.Processor.InitializeArenaBattle(new[] { Hero(ChrID.HeroMage, 0, 10, SkillID.MageFireBolt) },
                new[] { Hero(ChrID.EnemySlime, 0, 10, SkillID.SlimeTackle), Hero(ChrID.HeroKnight, 1, 10, SkillID.KnightSlash) }, new AcademyTechnicData[0], new AcademyTechnicData[0], true);
            battle.Processor.SetAIMode(true);
            battle.Run(until: () => battle.Log.All("OnUseSkill").Any(a => (int)a[0] == 0));

            // Water beats the Fire knight (11) and yields to the Wind slime (10).
            Assert.Equal(11, battle.Log.All("OnUseSkill").Single(a => (int)a[0] == 0)[1]);
        }

        // Drives a BattleProcessor as the battle scene does, answering each phase when its event is heard.
        internal class Battle
        {
            public readonly BattleProcessor Processor;
            public readonly EventLog Log = EventLog.Create();
            /// <summary>
            /// Gets the offered skills and the owner's handle, and returns the skill and the target
            /// handle. Returning null uses no skill.
            /// </summary>
            public Func<SkillStatus[], int, Tuple<SkillID, int>> ChooseSkill;

            /// <summary>
            /// Initializes the processor with the log's receiver, then seeds the shared random
            /// generator with the given seed, which is 7 unless another is passed.
            /// </summary>
            public Battle(int seed = 7)
            {
                Processor = new BattleProcessor();
                Processor.Initialize(Log.Receiver);
                RandomGenerator.Initialize(RandomType.Basic, seed);
                // Picks the first enabled skill. An ally skill is aimed at its owner, and any
                // other skill at the living foe with the lowest handle. First throws if no skill
                // is enabled or no foe is alive.
                ChooseSkill = (skills, owner) =>
                {
                    SkillStatus skill = skills.First(s => s.IsEnable);
                    return Tuple.Create(skill.Id, skill.SkillTargetType == SkillTargetType.Ally ? owner : Log.AliveFoes(owner).First());
                };
            }

            public Battle(BattleProcessor replayProcessor)
            {
                Processor = replayProcessor;
                // This chooser ignores the target type and always aims at the first living foe.
                ChooseSkill = (skills, owner) => Tuple.Create(skills.First(s => s.IsEnable).Id, Log.AliveFoes(owner).First());
            }

            public bool Run(int maxUpdates = 20000, Func<bool> until = null)
            {
                Processor.StartBattle(false);
                return Continue(maxUpdates, until);
            }

            /// <summary>
            /// The stop condition is checked before each step, and is Log.IsOver by default.
            /// Returns true when the stop condition is met and false after maxUpdates steps. Most
            /// tests ignore the result and let their assertions decide.
            /// </summary>
            public bool Continue(int maxUpdates = 20000, Func<bool> until = null)
            {
                for (int i = 0; i < maxUpdates; ++i)
                {
                    if (until != null ? until() : Log.IsOver)
                        return true;
                    Answer();
                    Processor.Update();
                }
                return false;
            }

            /// <summary>
            /// Drains the queue in the order the calls were heard. A Notify or UseSkill made here
            /// can log more calls, and the loop picks them up in the same drain because it checks
            /// Count on every pass.
            /// </summary>
            void Answer()
            {
                while (Log.Pending.Count > 0)
                {
                    string call = Log.Pending.Dequeue();
                    switch (call)
                    {
                        case "OnStageStart": Processor.NotifyProcessStartStageFinished(); break;
                        case "OnPreTurnEnd": Processor.NotifyProcessPreTurnFinished(); break;
                        case "OnProcessTurnEnd": Processor.NotifyProcessTurnFinished(); break;
                        case "OnPostTurnEnd": Processor.NotifyProcessPostTurnFinished(); break;
                        case "OnProcessSummonEnd": Processor.NotifyProcessSummonFinished(); break;
                        case "OnTurnReadyStart":
                            // Answers with the skills and owner of the last OnTurnReadyStart
                            // heard.
                            var choice = ChooseSkill(Log.ReadySkills, Log.ReadyOwner);
                            if (choice != null)
                                Processor.UseSkill(choice.Item1, choice.Item2);
                            break;
                    }
                }
            }
        }

        // Hears every receiver call, keeps who is alive and queues the calls the driver answers.
        public class EventLog : DispatchProxy
        {
            /// <summary>
            /// Only these calls are queued for Battle.Answer. Every other call is only recorded.
            /// </summary>
            static readonly string[] Answered = { "OnStageStart", "OnPreTurnEnd", "OnProcessTurnEnd", "OnPostTurnEnd", "OnProcessSummonEnd", "OnTurnReadyStart" };
            /// <summary>
            /// Calls[i] and Args[i] describe the same call. Both lists grow together, one entry for
            /// each call heard.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public readonly List<object[]> Args = new List<object[]>();
            public readonly Queue<string> Pending = new Queue<string>();
            /// <summary>
            /// Maps each handle to its last known Hp. It is filled from the stage roster and
            /// updated by Hp changes, defeats and revives.
            /// </summary>
            public readonly Dictionary<int, int> Hp = new Dictionary<int, int>();
            public SkillStatus[] ReadySkills;
            public int ReadyOwner;

            public static EventLog Create()
            {
                // DispatchProxy.Create returns an object of a generated subclass of EventLog that
                // implements the interface. The cast through object gets the EventLog view of that
                // object.
                return (EventLog)(object)Create<IBattleProcessorEventReceiver, EventLog>();
            }

            public IBattleProcessorEventReceiver Receiver { get { return (IBattleProcessorEventReceiver)(object)this; } }

            /// <summary>
            /// Looks at the whole log, so it stays true after a revive once any outcome has been
            /// heard.
            /// </summary>
            public bool IsOver { get { return Calls.Any(c => c == "OnBattleClear" || c == "OnBattleFail" || c == "OnBattleGiveUp" || c == "OnBattleDraw"); } }

            public int Count(string call) { return Calls.Count(c => c == call); }

            /// <summary>
            /// The search starts at from, inclusive. If no match is found it throws an xUnit
            /// failure with a message, rather than returning -1.
            /// </summary>
            public int IndexOf(string call, Func<object[], bool> match, int from = 0)
            {
                for (int i = from; i < Calls.Count; ++i)
                    if (Calls[i] == call && match(Args[i]))
                        return i;
                throw new Xunit.Sdk.XunitException(call + " not heard after " + from);
            }

            /// <summary>
            /// Joins the call name and its arguments with spaces, and writes each array as its
            /// length in brackets. For example: "OnStageStart 1 [4]".
            /// </summary>
            public string Line(int i) { return Calls[i] + " " + string.Join(" ", Args[i].Select(a => a is Array ar ? "[" + ar.Length + "]" : Convert.ToString(a))); }

            public IEnumerable<object[]> All(string call) { return Calls.Select((c, i) => c == call ? Args[i] : null).Where(a => a != null); }

            /// <summary>
            /// Returns the living handles on the other side of the 10 boundary, in ascending order.
            /// For example, owner 0 with Hp {10: 0, 11: 40, 12: 5} gives 11, then 12.
            /// </summary>
            public IEnumerable<int> AliveFoes(int handle)
            {
                return Hp.Where(h => h.Value > 0 && (h.Key >= 10) != (handle >= 10)).Select(h => h.Key).OrderBy(h => h);
            }

            /// <summary>
            /// Every interface call lands here. It is recorded before Hp is updated, and it returns
            /// null.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add(method.Name);
                Args.Add(args);
                switch (method.Name)
                {
                    case "OnStageStart":
                        // A new stage overwrites each handle's Hp from the roster passed as the
                        // second argument.
                        foreach (ChrData chr in (ChrData[])args[1])
                            Hp[chr.Handle] = chr.Hp;
                        break;
                    case "OnModifiedIntStat":
                        if ((CharacterStatType)args[1] == CharacterStatType.Hp)
                            Hp[(int)args[0]] = (int)args[2];
                        break;
                    case "OnDefeat": Hp[(int)args[0]] = 0; break;
                    case "OnRevive": Hp[(int)args[0]] = (int)args[1]; break;
                    case "OnTurnReadyStart": ReadyOwner = (int)args[0]; ReadySkills = (SkillStatus[])args[1]; break;
                }
                // Queued after it is recorded, so it is answered on the driver's next pass.
                if (Answered.Contains(method.Name))
                    Pending.Enqueue(method.Name);
                return null;
            }
        }
    }
}
