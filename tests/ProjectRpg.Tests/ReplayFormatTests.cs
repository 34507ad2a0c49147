/*
 * Checks the replay format from both ends. Each record is a protobuf message stored as bytes in
 * the Data field of a ReplayHeader, and headers are written back to back, each with a Base128
 * length prefix, so a reader can take them one at a time. A recorder fed battle events yields a
 * bzip2 stream. A player turns that stream back into the same receiver calls, but holds after the
 * stage start until it is told the stage has finished starting. EventLog listens on both sides of
 * that comparison, and the size cap is tested by filling a recorder until it reports it is full.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameLogic;
using ProtoBuf;
using Xunit;

namespace ProjectRpg.Tests
{
    public class ReplayFormatTests
    {
        [Fact]
        public void DamageRecordRoundTripsThroughLengthPrefixedHeader()
        {
            var serializer = new ReplayProtocolSerializer();
            var damage = new ReplayDamage { AttackerHandle = 3, TargetHandle = 17, Damage = 1234, IsCritical = true, IsIgnoreAnimation = true };

            var payload = new MemoryStream();
            serializer.Serialize(payload, damage);
            var header = new ReplayHeader { Type = ReplayDataType.Damage, Data = payload.ToArray() };
            var stream = new MemoryStream();
            // With protobuf-net, a field number of 0 writes only the varint length, with no field
            // header; the reads below pass 0 as well, so both sides use the same layout.
            serializer.SerializeWithLengthPrefix(stream, header, typeof(ReplayHeader), PrefixStyle.Base128, 0);
            // A second header, with no Data, shows that the first read stops exactly at the end of
            // the first header.
            serializer.SerializeWithLengthPrefix(stream, new ReplayHeader { Type = ReplayDataType.TurnEnd }, typeof(ReplayHeader), PrefixStyle.Base128, 0);

            stream.Position = 0;
            var read = (ReplayHeader)serializer.DeserializeWithLengthPrefix(stream, null, typeof(ReplayHeader), PrefixStyle.Base128, 0);
            Assert.Equal(ReplayDataType.Damage, read.Type);
            var back = (ReplayDamage)serializer.Deserialize(new MemoryStream(read.Data), null, typeof(ReplayDamage));
            Assert.Equal(3, back.AttackerHandle);
            Assert.Equal(17, back.TargetHandle);
            Assert.Equal(1234, back.Damage);
            Assert.True(back.IsCritical);
            Assert.True(back.IsIgnoreAnimation);

            var second = (ReplayHeader)serializer.DeserializeWithLengthPrefix(stream, null, typeof(ReplayHeader), PrefixStyle.Base128, 0);
            Assert.Equal(ReplayDataType.TurnEnd, second.Type);
            // The stream is fully consumed, so the two prefixed headers account for every byte
            // written.
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void TypeOutsideTheKeyTableIsRefused()
        {
            var serializer = new ReplayProtocolSerializer();
            // System.Version is not a replay type, so the serializer must refuse it with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => serializer.Serialize(new MemoryStream(), new Version(1, 2)));
        }
            [Fact]
        public void RecordedBattleIsCompressedAndPlayedBackInOrder()
        {
            var heard = EventLog.Create();
            var recorder = new ReplayRecorder();
            recorder.SetReceiver(heard);
            recorder.OnBattleStart();
            recorder.OnStageStart(3, new[] { new ChrData { ChrID = (ChrID)1, Handle = 7, Name = "hero", Hp = 90, MaxHp = 100 } }, SummonedCreatureID.None);
            recorder.OnTurnStart(7);
            recorder.OnDamage(7, 8, 55, true, false);
            recorder.OnTurnEnd(7);
            recorder.OnBattleClear();

            // The first three bytes are the bzip2 magic, which shows that true selects the
            // compressed form.
            byte[] data = recorder.GetReplayData(true);
            Assert.Equal("BZh", System.Text.Encoding.ASCII.GetString(data, 0, 3));
            var player = new ReplayPlayer();
            // The stage start can be read straight from the compressed data without playing it,
            // giving stage 3.
            Assert.Equal(3, player.GetInfoReplayStageStart(data, true).StageID);

            var replayed = EventLog.Create();
            player.Initialize(data, true, replayed);
            player.Update();
            // One Update replays only the battle start and the stage start; the rest waits for
            // NotifyProcessStartStageFinished.
            Assert.Equal(new[] { "OnBattleStart", "OnStageStart" }, ((EventLog)(object)replayed).Calls);
            player.NotifyProcessStartStageFinished();
            player.Update();
            // After the notice, a second Update replays the remaining calls, and the whole
            // sequence matches what the recorder heard, in order.
            Assert.Equal(((EventLog)(object)heard).Calls, ((EventLog)(object)replayed).Calls);
            Assert.Equal("OnDamage 7 8 55 True False", ((EventLog)(object)replayed).Details.Single(d => d.StartsWith("OnDamage")));
        }

        [Fact]
        public void ReplayPastItsSizeCapGivesNone()
        {
            var recorder = new ReplayRecorder();
            // Each StageStart record carries 2000 names of 100 characters, at least 200,000
            // characters, so only a few records are needed to pass the cap.
            var big = new ReplayStageStart { StageID = 1, CharacterList = Enumerable.Range(0, 2000).Select(i => new ReplayChrData { Name = new string('x', 100), Handle = i }).ToArray() };
            while (!recorder.CheckStreamMaxSize())
                recorder.AddReplayData(ReplayDataType.StageStart, big);
            // Once the stream is past its cap, GetReplayData gives null.
            Assert.Null(recorder.GetReplayData(true));
        }

        // Hears every receiver call, by name and arguments.
        public class EventLog : DispatchProxy
        {
            public readonly List<string> Calls = new List<string>();
            public readonly List<string> Details = new List<string>();

            public static IBattleProcessorEventReceiver Create()
            {
                // DispatchProxy builds a class that implements the receiver interface and routes
                // every call to Invoke.
                return Create<IBattleProcessorEventReceiver, EventLog>();
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add(method.Name);
                // Entries read as the method name followed by each argument through
                // Convert.ToString, which turns a null argument into an empty string, as in
                // "OnDamage 7 8 55 True False".
                Details.Add(string.Join(" ", new[] { method.Name }.Concat(args.Select(a => Convert.ToString(a)))));
                return null;
            }
        }
    }
}
