/*
 * Protobuf-net contracts for character operations: awakening, collection lookup, evolution,
 * level-up, strengthening, synthesis, equipping and unequipping, locking, selling, representative
 * selection, storage changes and training slots. Many requests name a target by CharacterUid and
 * list the characters to consume in VictimUidList, and the matching responses echo those uids with
 * the result and updated values. Every list is created in its initializer, so instances never
 * start with a null collection. Nested types such as PkCharacterInfo and PkCharacterUpdateInfo
 * come from the shared info contracts.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocol
{
	[ProtoContract]
	public class PkReqCharacterAwakening
	{
		[ProtoMember(1)]
		public long CharacterUid;
		[ProtoMember(2)]
		public long MailUid;
	}

	[ProtoContract]
	public class PkReqCharacterCollection
	{
		/// <summary>
		/// ElementalType is a plain int rather than an enum, so the contract accepts any integer.
		/// The response returns the id list together with TotalCount.
		/// </summary>
		[ProtoMember(1)]
		public int ElementalType;
	}

	[ProtoContract]
	public class PkReqCharacterEvolution
	{
		[ProtoMember(1)]
		public long CharacterUid;
		/// <summary>
		/// Evolution takes exactly one victim uid, while level-up, strengthening and synthesis take
		/// a list.
		/// </summary>
		[ProtoMember(2)]
		public long VictimUid;
	}

	[ProtoContract]
	public class PkReqCharacterLevelUp
	{
		[ProtoMember(1)]
		public long CharacterUid;
		/// <summary>
		/// The repeated field allows any number of entries, including none or the same uid more
		/// than once. The contract does not check either case.
		/// </summary>
		[ProtoMember(2)]
		public List<long> VictimUidList = new List<long>();
	}

	[ProtoContract]
	public class PkReqCharacterStrengthen
	{
		[ProtoMember(1)]
		public long CharacterUid;
		[ProtoMember(2)]
		public List<long> VictimUidList = new List<long>();
	}

	[ProtoContract]
	public class PkReqCharacterSynthesis
	{
		[ProtoMember(1)]
		public int CharacterId;
		[ProtoMember(2)]
		public List<long> VictimUidList = new List<long>();
	}

	[ProtoContract]
	public class PkReqEquipItem
	{
		[ProtoMember(1)]
		public long CharacterUid;
		[ProtoMember(2)]
		public long ItemUid;
	}

	[ProtoContract]
	public class PkReqEvolutionSummonedCreature
	{
		[ProtoMember(1)]
		public int SummonedCreatureId;
		/// <summary>
		/// The two feed counts are separate ints with no range set by the contract, so a negative
		/// value would still serialize.
		/// </summary>
		[ProtoMember(2)]
		public int FeedCount1;
		[ProtoMember(3)]
		public int FeedCount2;
	}

	[ProtoContract]
	public class PkReqLockCharacter
	{
		[ProtoMember(1)]
		public long CharacterUid;
		/// <summary>
		/// False is the default and protobuf-net does not write it, so an unlock request carries
		/// only the uid.
		/// </summary>
		[ProtoMember(2)]
		public bool IsLock;
	}

	[ProtoContract]
	public class PkReqRecvTrainingExp
	{
		[ProtoMember(1)]
		public long CharacterUid;
	}

	[ProtoContract]
	public class PkReqSellCharacter
	{
		[ProtoMember(1)]
		public long CharacterUid;
	}

	[ProtoContract]
	public class PkReqSetGuildRepresentativeCharacter
	{
		[ProtoMember(1)]
		public long CharacterUid;
	}

	[ProtoContract]
	public class PkReqSetRepresentativeCharacter
	{
		[ProtoMember(1)]
		public long CharacterUid;
	}

	[ProtoContract]
	public class PkReqUnequipItem
	{
		[ProtoMember(1)]
		public long CharacterUid;
		[ProtoMember(2)]
		public long ItemUid;
	}

	[ProtoContract]
	public class PkReqUpdateCharacterStorage
	{
		/// <summary>
		/// The removals and additions travel as separate repeated fields. The response echoes both
		/// lists at tags 2 and 3, after Result at tag 1.
		/// </summary>
		[ProtoMember(1)]
		public List<long> RemoveList = new List<long>();
		[ProtoMember(2)]
		public List<long> AddList = new List<long>();
	}

	[ProtoContract]
	public class PkReqUpdateTrainingCharacter
	{
		/// <summary>
		/// Holds the uids in slot order. The response reports the slot state as PkTrainingSlotInfo
		/// entries.
		/// </summary>
		[ProtoMember(1)]
		public List<long> SlotCharacterUidList = new List<long>();
	}

	[ProtoContract]
	public class PkResCharacterAwakening
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long CharacterUid;
		[ProtoMember(3)]
		public long MailUid;
		/// <summary>
		/// AwakenCharacterId is an int id, while the awakened character's own identity is the long
		/// CharacterUid.
		/// </summary>
		[ProtoMember(4)]
		public int AwakenCharacterId;
	}

	[ProtoContract]
	public class PkResCharacterCollection
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<int> CharacterIdList = new List<int>();
		[ProtoMember(3)]
		public int TotalCount;
	}

	[ProtoContract]
	public class PkResCharacterEvolution
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public long CharacterUid;
		[ProtoMember(4)]
		public int Rank;
		/// <summary>
		/// This list is typed as indexes rather than levels, so each entry refers to a skill
		/// position.
		/// </summary>
		[ProtoMember(5)]
		public List<int> LevelUpSkillIndexList = new List<int>();
		[ProtoMember(6)]
		public long VictimUid;
	}

	[ProtoContract]
	public class PkResCharacterLevelUp
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// A nested message that was never set is not written and decodes as null, so readers must
		/// check it before use.
		/// </summary>
		[ProtoMember(2)]
		public PkCharacterUpdateInfo CharacterUpdateInfo;
		/// <summary>
		/// False is omitted on the wire, so only a true value adds bytes to the message.
		/// </summary>
		[ProtoMember(3)]
		public bool IsGreatSuccess;
		[ProtoMember(4)]
		public int Gold;
		[ProtoMember(5)]
		public List<int> LevelUpSkillIndexList = new List<int>();
		[ProtoMember(6)]
		public List<long> VictimUidList = new List<long>();
	}

	[ProtoContract]
	public class PkResCharacterStrengthen
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public long CharacterUid;
		[ProtoMember(4)]
		public int StrengthenLv;
		[ProtoMember(5)]
		public List<int> LevelUpSkillIndexList = new List<int>();
		[ProtoMember(6)]
		public List<long> VictimUidList = new List<long>();
	}

	[ProtoContract]
	public class PkResCharacterSynthesis
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public List<long> VictimUidList = new List<long>();
		/// <summary>
		/// The synthesized character arrives as a full PkCharacterInfo rather than a uid, and it is
		/// null if the field was not set.
		/// </summary>
		[ProtoMember(4)]
		public PkCharacterInfo NewCharacterInfo;
	}

	[ProtoContract]
	public class PkResEquipItem
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long CharacterUid;
		/// <summary>
		/// OldItemUid is zero when nothing was set. Because zero is omitted, it is
		/// indistinguishable from an unsent field.
		/// </summary>
		[ProtoMember(3)]
		public long OldItemUid;
		[ProtoMember(4)]
		public long ItemUid;
	}

	[ProtoContract]
	public class PkResEvolutionSummonedCreature
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int HonorPoint;
		[ProtoMember(3)]
		public int SummonedCreatureId;
		[ProtoMember(4)]
		public int EvolutionLv;
		[ProtoMember(5)]
		public int Exp;
	}

	[ProtoContract]
	public class PkResLockCharacter
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long CharacterUid;
		[ProtoMember(3)]
		public bool IsLock;
	}

	[ProtoContract]
	public class PkResPopularCharacterList
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// Each entry is a PkPopularCharacterInfo that carries its own ranking and position change.
		/// </summary>
		[ProtoMember(2)]
		public List<PkPopularCharacterInfo> PopularCharacterInfoList = new List<PkPopularCharacterInfo>();
	}

	[ProtoContract]
	public class PkResRecvTrainingExp
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public PkCharacterUpdateInfo CharacterUpdateInfo;
	}

	[ProtoContract]
	public class PkResSellCharacter
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public long CharacterUid;
	}

	[ProtoContract]
	public class PkResSetGuildRepresentativeCharacter
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long CharacterUid;
	}

	[ProtoContract]
	public class PkResSetRepresentativeCharacter
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public long CharacterUid;
	}

	[ProtoContract]
	public class PkResUnequipItem
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// The unequip response returns Gold, while the equip response above does not.
		/// </summary>
		[ProtoMember(2)]
		public int Gold;
		[ProtoMember(3)]
		public long CharacterUid;
		[ProtoMember(4)]
		public long ItemUid;
	}

	[ProtoContract]
	public class PkResUpdateCharacterStorage
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		[ProtoMember(2)]
		public List<long> RemoveList = new List<long>();
		[ProtoMember(3)]
		public List<long> AddList = new List<long>();
	}

	[ProtoContract]
	public class PkResUpdateTrainingCharacter
	{
		[ProtoMember(1)]
		public PacketResultCode Result;
		/// <summary>
		/// After Result, the response carries the updated slots and a separate list of
		/// PkCharacterUpdateInfo entries under the name RemoveCharacterUpdateInfoList.
		/// </summary>
		[ProtoMember(2)]
		public List<PkTrainingSlotInfo> TrainingSlotList = new List<PkTrainingSlotInfo>();
		[ProtoMember(3)]
		public List<PkCharacterUpdateInfo> RemoveCharacterUpdateInfoList = new List<PkCharacterUpdateInfo>();
	}
}
