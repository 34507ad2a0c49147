/*
 * Protobuf-net contracts for accepting, completing, giving up and refreshing quests and missions.
 * The accept, complete and give-up responses carry QuestType and QuestId alongside the Result, and
 * the refresh responses return lists of quest or event mission state.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqAcceptQuest
	{
		[ProtoMember(1)]
		public QuestType QuestType;
		[ProtoMember(2)]
		public int QuestId;
	}

	[ProtoContract]
	public class PkReqCompleteQuest
	{
		[ProtoMember(1)]
		public QuestType QuestType;
		[ProtoMember(2)]
		public int QuestId;
	}

	[ProtoContract]
	public class PkReqGiveUpQuest
	{
		/// <summary>
		/// Here QuestId is tag 1 and QuestType tag 2, the reverse of PkReqAcceptQuest and
		/// PkReqCompleteQuest. Tags are per class, so copying tag numbers from one of these classes
		/// to another would misread the data.
		/// </summary>
		[ProtoMember(1)]
		public int QuestId;
		[ProtoMember(2)]
		public QuestType QuestType;
	}

	[ProtoContract]
	public class PkResAcceptQuest
	{
		[ProtoMember(1)]
		public QuestType QuestType;
		[ProtoMember(2)]
		public PacketResultCode Result;
		[ProtoMember(3)]
		public int QuestId;
	}

	[ProtoContract]
	public class PkResCompleteQuest
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public QuestType QuestType;
		[ProtoMember(3)]
		public int QuestId;
		[ProtoMember(4)]
		public List<int> OpenQuestList = new List<int>();
		[ProtoMember(5)]
		public PkRewardResultInfo RewardResultInfo;
		/// <summary>
		/// UpdatedQuestList holds full PkQuestInfo entries, while OpenQuestList carries only quest
		/// ids as ints.
		/// </summary>
		[ProtoMember(6)]
		public List<PkQuestInfo> UpdatedQuestList = new List<PkQuestInfo>();
	}

	[ProtoContract]
	public class PkResGiveUpQuest
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public QuestType QuestType;
		[ProtoMember(3)]
		public int QuestId;
	}

	[ProtoContract]
	public class PkResRefreshMissionDetail
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<PkQuestInfo> QuestInfoList = new List<PkQuestInfo>();
	}

	[ProtoContract]
	public class PkResRefreshQuest
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int ActivationDay;
		[ProtoMember(3)]
		public int ActivationWeekIndex;
		/// <summary>
		/// EventMissionList is sent together with the activation day and week index, which
		/// PkResPlayerInfo also carries under tags 42 and 43.
		/// </summary>
		[ProtoMember(4)]
		public List<PkEventMissionInfo> EventMissionList = new List<PkEventMissionInfo>();
	}
}
