using System;
using System.IO;
using GameLogic;
using ProtoBuf;
using ProtoBuf.Meta;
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
            serializer.SerializeWithLengthPrefix(stream, header, typeof(ReplayHeader), PrefixStyle.Base128, 0);
            serializer.SerializeWithLengthPrefix(stream, new ReplayHeader { Type = ReplayDataType.TurnEnd }, typeof(ReplayHeader), PrefixStyle.Base128, 0);

            stream.Position = 0;
            var read = (ReplayHeader)((TypeModel)serializer).DeserializeWithLengthPrefix(stream, null, typeof(ReplayHeader), PrefixStyle.Base128, 0);
            Assert.Equal(ReplayDataType.Damage, read.Type);
            var back = (ReplayDamage)serializer.Deserialize(new MemoryStream(read.Data), null, typeof(ReplayDamage));
            Assert.Equal(3, back.AttackerHandle);
            Assert.Equal(17, back.TargetHandle);
            Assert.Equal(1234, back.Damage);
            Assert.True(back.IsCritical);
            Assert.True(back.IsIgnoreAnimation);

            var second = (ReplayHeader)((TypeModel)serializer).DeserializeWithLengthPrefix(stream, null, typeof(ReplayHeader), PrefixStyle.Base128, 0);
            Assert.Equal(ReplayDataType.TurnEnd, second.Type);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void TypeOutsideTheKeyTableIsRefused()
        {
            var serializer = new ReplayProtocolSerializer();
            Assert.Throws<InvalidOperationException>(() => serializer.Serialize(new MemoryStream(), new Version(1, 2)));
        }
    }
}
