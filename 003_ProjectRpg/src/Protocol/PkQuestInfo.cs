/*
 * Protobuf-net contract for one quest's type, id, client-side state and list of integer condition
 * values.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkQuestInfo
	{
		[ProtoMember(1)]
		public QuestType QuestType;
		[ProtoMember(2)]
		public int QuestId;
		[ProtoMember(3)]
		public ProjectRpg.ClientQuestState State;
		[ProtoMember(4)]
		public List<int> ConditionValList = new List<int>();
	}
}
