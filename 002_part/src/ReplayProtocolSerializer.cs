/*
 * Converts each GameLogic replay record class, and the ReplayDataType enum, to and from the
 * protocol-buffers wire format by extending protobuf-net's TypeModel with hand-written Write and
 * Read overloads for each type. The library asks GetKeyImpl for a type's integer key from the
 * knownTypes table, then calls Serialize or Deserialize with that key, and their switches cast the
 * object and call the matching overload. Writers emit a field only when it differs from its
 * default: zero ints, false bools, and null strings, arrays or byte arrays produce no bytes.
 * Readers loop over field headers to the end of the current message, store known field numbers,
 * skip unknown ones, and create the target object lazily, so an empty message still returns a new
 * instance. Character and skill-status lists recurse through the same overloads inside
 * length-delimited sub-items.
 */
using System;

using ProtoBuf;

using System.Collections.Generic;



/// <summary>
/// A sealed TypeModel whose keys are positions in knownTypes. The same integer picks the type in
/// GetKeyImpl, Serialize and Deserialize, so all three must agree for every type or an object is
/// cast to the wrong class.
/// </summary>
public sealed class ReplayProtocolSerializer : global::ProtoBuf.Meta.TypeModel

{

	/// <summary>
	/// Maps each handled Type to its key. The static constructor fills it once with 29 entries,
	/// keys 0 to 28, which matches the initial capacity. A type missing from the table gets -1 from
	/// GetKeyImpl, and this model does not handle it.
	/// </summary>
	private static readonly Dictionary<global::System.Type, int> knownTypes = new Dictionary<global::System.Type, int>(29);

	/// <summary>
	/// Runs before the class is first used, so the table is complete before any lookup. Each key
	/// must equal the case label that handles the same type in Serialize and Deserialize. A
	/// duplicate type makes Dictionary.Add throw ArgumentException, which fails type initialization
	/// for the whole model.
	/// </summary>
	static ReplayProtocolSerializer()

	{

		// Key 0 matches case 0 in both dispatch switches. The keys that follow rise by one per
		// type in the same order the switches list them.
		knownTypes.Add(typeof(global::GameLogic.ReplayAddBuff), (int)0);

		knownTypes.Add(typeof(global::GameLogic.ReplayAddPermanentBuff), (int)1);

		knownTypes.Add(typeof(global::GameLogic.ReplayBuffExecute), (int)2);

		knownTypes.Add(typeof(global::GameLogic.ReplayChrData), (int)3);

		knownTypes.Add(typeof(global::GameLogic.ReplayDamage), (int)4);

		knownTypes.Add(typeof(global::GameLogic.ReplayDefeat), (int)5);

		knownTypes.Add(typeof(global::GameLogic.ReplayEvent), (int)6);

		knownTypes.Add(typeof(global::GameLogic.ReplayFreeze), (int)7);

		knownTypes.Add(typeof(global::GameLogic.ReplayHeader), (int)8);

		knownTypes.Add(typeof(global::GameLogic.ReplayModifiedIntGameInfo), (int)9);

		knownTypes.Add(typeof(global::GameLogic.ReplayModifiedIntStat), (int)10);

		knownTypes.Add(typeof(global::GameLogic.ReplayProcessTurnStep), (int)11);

		knownTypes.Add(typeof(global::GameLogic.ReplayReadySummon), (int)12);

		knownTypes.Add(typeof(global::GameLogic.ReplayRecovery), (int)13);

		knownTypes.Add(typeof(global::GameLogic.ReplayRemoveAllBuff), (int)14);

		knownTypes.Add(typeof(global::GameLogic.ReplayRemoveBuff), (int)15);

		knownTypes.Add(typeof(global::GameLogic.ReplayRemovePermanentBuff), (int)16);

		knownTypes.Add(typeof(global::GameLogic.ReplayRequestSummon), (int)17);

		knownTypes.Add(typeof(global::GameLogic.ReplayRevive), (int)18);

		knownTypes.Add(typeof(global::GameLogic.ReplaySkillStatus), (int)19);

		knownTypes.Add(typeof(global::GameLogic.ReplaySleep), (int)20);

		knownTypes.Add(typeof(global::GameLogic.ReplayStageStart), (int)21);

		knownTypes.Add(typeof(global::GameLogic.ReplayStun), (int)22);

		knownTypes.Add(typeof(global::GameLogic.ReplayTurnEnd), (int)23);

		knownTypes.Add(typeof(global::GameLogic.ReplayTurnReadyStart), (int)24);

		knownTypes.Add(typeof(global::GameLogic.ReplayTurnStart), (int)25);

		knownTypes.Add(typeof(global::GameLogic.ReplayUpdateBuffInfo), (int)26);

		knownTypes.Add(typeof(global::GameLogic.ReplayUseSkill), (int)27);

		// The enum gets a key of its own, 28. Serialize and Deserialize send it to the enum
		// overloads, not to a message writer.
		knownTypes.Add(typeof(global::GameLogic.ReplayDataType), (int)28);

	}

	/// <summary>
	/// Writes the six int properties as varint fields 1 to 6 in ascending field order and leaves
	/// out any that are zero. Example: BuffID 5 with every other value 0 gives exactly two bytes,
	/// the header 0x18 (field 3 shifted left by three, wire type 0) followed by 0x05.
	/// </summary>
	private static void Write(global::GameLogic.ReplayAddBuff a, global::ProtoBuf.ProtoWriter b)

	{

		// Throws when the runtime type is a subclass of ReplayAddBuff, because only the members
		// declared here would be written. Every message writer in this class starts with the same
		// exact-type test for its own type.
		if (a.GetType() != typeof(global::GameLogic.ReplayAddBuff)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayAddBuff), a.GetType());

		int c = a.CreatorHandle;

		// Zero is the default and is not written. When reading, an absent field leaves the
		// property at whatever a newly constructed object holds. So zero round-trips as zero only
		// while the class itself starts the property at zero.
		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			// WriteInt32 uses plain varint encoding without zigzag. A handle from 1 to 127 takes
			// one byte, 128 takes two, and any negative value takes ten.
			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.TargetHandle;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		int e = a.BuffID;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}

		int f = a.BuffLevel;

		if (f != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(f, b);

		}

		else {}

		int g = a.Duration;

		if (g != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(g, b);

		}

		else {}

		// BuffHandle is field 6 in this message. The permanent-buff messages put their BuffHandle
		// at field 4, so the two layouts cannot be read with each other's readers.
		int h = a.BuffHandle;

		if (h != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(h, b);

		}

		else {}



	}

	/// <summary>
	/// Fills the instance passed in, or creates one if it is null, by reading field headers until
	/// ReadFieldHeader returns 0. Fields may arrive in any order. If a field number repeats, the
	/// later value overwrites the earlier one, so the last occurrence wins.
	/// </summary>
	private static global::GameLogic.ReplayAddBuff Read(global::GameLogic.ReplayAddBuff a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		// A zero header means there are no more fields in the current scope. The loop therefore
		// stops at the end of a nested sub-item as well as at the end of the stream, and that is
		// what lets this reader run inside a parent message.
		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					// The object is created only when a field is actually seen, so a
					// caller-supplied instance is reused, not replaced. NoteObject registers the
					// newly created instance with the reader. Every case in every reader repeats
					// this guard, because any field can be the first one.
					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddBuff(), b);

					// ReadInt32 decodes according to the wire type in the header just consumed.
					// For the varint fields this writer produces, it reverses WriteInt32 exactly,
					// including the ten-byte form of negatives.
					int d = b.ReadInt32();

					a.CreatorHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddBuff(), b);

					int d = b.ReadInt32();

					a.TargetHandle = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddBuff(), b);

					int d = b.ReadInt32();

					a.BuffID = d;

					break;

				}

				case 4:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddBuff(), b);

					int d = b.ReadInt32();

					a.BuffLevel = d;

					break;

				}

				case 5:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddBuff(), b);

					int d = b.ReadInt32();

					a.Duration = d;

					break;

				}

				case 6:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddBuff(), b);

					int d = b.ReadInt32();

					a.BuffHandle = d;

					break;

				}

				// Any field number without its own case, for example 7 here, is passed over whole
				// by SkipField. Input carrying extra fields therefore still reads without error.
				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddBuff(), b);

					b.SkipField();

					break;

				}

			}

		}

		// This line runs only when the loop saw no fields at all. That happens, for instance, for
		// a ReplayAddBuff whose six values were all zero and so wrote nothing. The caller still
		// receives a non-null object.
		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddBuff(), b);

		return a;

	}

	/// <summary>
	/// Same scheme as the ReplayAddBuff writer, with four fields: creator 1, target 2, buff id 3,
	/// buff handle 4. There is no level or duration field.
	/// </summary>
	private static void Write(global::GameLogic.ReplayAddPermanentBuff a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayAddPermanentBuff)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayAddPermanentBuff), a.GetType());

		int c = a.CreatorHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.TargetHandle;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		int e = a.BuffID;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}

		// On the wire this is field 4. A ReplayAddBuff reader given these bytes would store the
		// handle in BuffLevel, which is why each message must be read with its own overload.
		int f = a.BuffHandle;

		if (f != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(f, b);

		}

		else {}



	}

	/// <summary>
	/// Mirror of the four-field writer. Fields 1 to 4 go to their properties, and any higher
	/// number, such as a stray field 6, is skipped.
	/// </summary>
	private static global::GameLogic.ReplayAddPermanentBuff Read(global::GameLogic.ReplayAddPermanentBuff a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddPermanentBuff(), b);

					int d = b.ReadInt32();

					a.CreatorHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddPermanentBuff(), b);

					int d = b.ReadInt32();

					a.TargetHandle = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddPermanentBuff(), b);

					int d = b.ReadInt32();

					a.BuffID = d;

					break;

				}

				case 4:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddPermanentBuff(), b);

					int d = b.ReadInt32();

					a.BuffHandle = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddPermanentBuff(), b);

					b.SkipField();

					break;

				}

			}

		}

		// Covers an empty permanent-buff message, where all four values were zero and no header
		// was written.
		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayAddPermanentBuff(), b);

		return a;

	}

	/// <summary>
	/// Two varint fields: CharacterHandle as 1 and BuffID as 2. A record with both values zero
	/// serializes to zero bytes.
	/// </summary>
	private static void Write(global::GameLogic.ReplayBuffExecute a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayBuffExecute)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayBuffExecute), a.GetType());

		int c = a.CharacterHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.BuffID;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}



	}

	/// <summary>
	/// Reads fields 1 and 2 into a ReplayBuffExecute. A zero-length body goes straight to the final
	/// creation step.
	/// </summary>
	private static global::GameLogic.ReplayBuffExecute Read(global::GameLogic.ReplayBuffExecute a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayBuffExecute(), b);

					int d = b.ReadInt32();

					a.CharacterHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayBuffExecute(), b);

					int d = b.ReadInt32();

					a.BuffID = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayBuffExecute(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayBuffExecute(), b);

		return a;

	}

	/// <summary>
	/// Writes eleven fields in declaration order. Ints and bools use the varint wire type, and
	/// bools are written only when true. Name uses the length-delimited wire type and is tested
	/// only against null, so an empty string is still sent.
	/// </summary>
	private static void Write(global::GameLogic.ReplayChrData a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayChrData)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayChrData), a.GetType());

		int c = a.ChrID;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		// A false IsEnemy reaches the reader only as the absence of field 2. A true value is
		// written as header 0x10 followed by the byte 1.
		bool d = a.IsEnemy;

		if (d)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(d, b);

		}

		else {}

		bool e = a.IsBoss;

		if (e)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(e, b);

		}

		else {}

		int f = a.Position;

		if (f != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(f, b);

		}

		else {}

		// Null is the only value skipped here. An empty string is written as header 0x2A (field 5,
		// wire type 2) followed by a zero length byte.
		string g = a.Name;

		if (g != null)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, b);

			global::ProtoBuf.ProtoWriter.WriteString(g, b);

		}

		else {}

		int h = a.Handle;

		if (h != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(h, b);

		}

		else {}

		int i = a.Rank;

		if (i != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(i, b);

		}

		else {}

		int j = a.Level;

		if (j != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(j, b);

		}

		else {}

		int k = a.Hp;

		if (k != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(k, b);

		}

		else {}

		// Headers up to field 15 fit in a single byte, so MaxHp's header is 0x50 (10 shifted left
		// by three, wire type 0). A MaxHp of 300 adds the two varint bytes 0xAC 0x02.
		int l = a.MaxHp;

		if (l != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(l, b);

		}

		else {}

		int m = a.AttackPoint;

		if (m != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(m, b);

		}

		else {}



	}

	/// <summary>
	/// Reads up to eleven fields into a ReplayChrData. The ReplayStageStart reader also calls it
	/// with a null instance for each character sub-item, and there the header loop ends at that
	/// sub-item's boundary.
	/// </summary>
	private static global::GameLogic.ReplayChrData Read(global::GameLogic.ReplayChrData a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					int d = b.ReadInt32();

					a.ChrID = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					// ReadBoolean turns the varint written by WriteBoolean back into a bool. The
					// writer only ever sends 1 for this field.
					bool d = b.ReadBoolean();

					a.IsEnemy = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					bool d = b.ReadBoolean();

					a.IsBoss = d;

					break;

				}

				case 4:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					int d = b.ReadInt32();

					a.Position = d;

					break;

				}

				case 5:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					// The string is read using the length prefix from the wire. A zero-length
					// string comes back as empty text, not as a missing value.
					string d = b.ReadString();

					// Only a non-null result replaces Name, so an existing name on a reused
					// instance survives if no string is produced.
					if (d != null)

					{

						a.Name = d;

					}

					break;

				}

				case 6:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					int d = b.ReadInt32();

					a.Handle = d;

					break;

				}

				case 7:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					int d = b.ReadInt32();

					a.Rank = d;

					break;

				}

				case 8:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					int d = b.ReadInt32();

					a.Level = d;

					break;

				}

				case 9:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					int d = b.ReadInt32();

					a.Hp = d;

					break;

				}

				case 10:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					int d = b.ReadInt32();

					a.MaxHp = d;

					break;

				}

				case 11:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					int d = b.ReadInt32();

					a.AttackPoint = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayChrData(), b);

		return a;

	}

	/// <summary>
	/// Three int fields, then the two flags. A non-critical hit that plays its animation writes
	/// only the handles and the damage, because both flags are false.
	/// </summary>
	private static void Write(global::GameLogic.ReplayDamage a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayDamage)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayDamage), a.GetType());

		int c = a.AttackerHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.TargetHandle;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		// Damage is written without zigzag. A negative amount is still accepted, but it costs ten
		// bytes like any negative int here.
		int e = a.Damage;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}

		bool f = a.IsCritical;

		if (f)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(f, b);

		}

		else {}

		bool g = a.IsIgnoreAnimation;

		if (g)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(g, b);

		}

		else {}



	}

	/// <summary>
	/// Reads handles, amount and the two flags into a ReplayDamage. Fields 4 and 5 are read as
	/// bools, and any later field number is skipped.
	/// </summary>
	private static global::GameLogic.ReplayDamage Read(global::GameLogic.ReplayDamage a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDamage(), b);

					int d = b.ReadInt32();

					a.AttackerHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDamage(), b);

					int d = b.ReadInt32();

					a.TargetHandle = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDamage(), b);

					int d = b.ReadInt32();

					a.Damage = d;

					break;

				}

				case 4:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDamage(), b);

					bool d = b.ReadBoolean();

					a.IsCritical = d;

					break;

				}

				case 5:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDamage(), b);

					bool d = b.ReadBoolean();

					a.IsIgnoreAnimation = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDamage(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDamage(), b);

		return a;

	}

	/// <summary>
	/// Single-field message. A DefeatedCharacterHandle of 0 produces an empty body, which the
	/// reader turns back into a default instance.
	/// </summary>
	private static void Write(global::GameLogic.ReplayDefeat a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayDefeat)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayDefeat), a.GetType());

		int c = a.DefeatedCharacterHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the one known field. Any other field number is skipped, and an empty body still
	/// returns a new object.
	/// </summary>
	private static global::GameLogic.ReplayDefeat Read(global::GameLogic.ReplayDefeat a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDefeat(), b);

					int d = b.ReadInt32();

					a.DefeatedCharacterHandle = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDefeat(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayDefeat(), b);

		return a;

	}

	/// <summary>
	/// Writes TargetHandle, Ev and Param as fields 1 to 3. Ev and Param are plain ints here, so
	/// neither side checks their range.
	/// </summary>
	private static void Write(global::GameLogic.ReplayEvent a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayEvent)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayEvent), a.GetType());

		int c = a.TargetHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.Ev;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		int e = a.Param;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the three event fields. Ev is stored exactly as read, with no table lookup like the
	/// one the ReplayHeader reader applies to its type number.
	/// </summary>
	private static global::GameLogic.ReplayEvent Read(global::GameLogic.ReplayEvent a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayEvent(), b);

					int d = b.ReadInt32();

					a.TargetHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayEvent(), b);

					int d = b.ReadInt32();

					a.Ev = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayEvent(), b);

					int d = b.ReadInt32();

					a.Param = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayEvent(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayEvent(), b);

		return a;

	}

	/// <summary>
	/// Handle plus the IsFreeze flag. A record with IsFreeze false writes only the handle, and the
	/// reader then leaves IsFreeze at the new object's value.
	/// </summary>
	private static void Write(global::GameLogic.ReplayFreeze a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayFreeze)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayFreeze), a.GetType());

		int c = a.Handle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		bool d = a.IsFreeze;

		if (d)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(d, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the handle and flag. Field 2 with value 0 is never produced by the writer but would
	/// still be read as false.
	/// </summary>
	private static global::GameLogic.ReplayFreeze Read(global::GameLogic.ReplayFreeze a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayFreeze(), b);

					int d = b.ReadInt32();

					a.Handle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayFreeze(), b);

					bool d = b.ReadBoolean();

					a.IsFreeze = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayFreeze(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayFreeze(), b);

		return a;

	}

	/// <summary>
	/// Writes the ReplayDataType as field 1 through an explicit switch and the Data byte array as
	/// length-delimited field 2. Enum value 0 counts as the default and is left out. A value
	/// outside 0 to 43 reaches ThrowEnumException and is not written.
	/// </summary>
	private static void Write(global::GameLogic.ReplayHeader a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayHeader)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayHeader), a.GetType());

		global::GameLogic.ReplayDataType d = a.Type;

		// A header whose Type is 0 writes only its Data. It reads back as 0 because the reader's
		// variable starts at the enum default.
		if (d != (global::GameLogic.ReplayDataType)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			// Each label writes the same number it matches, so the wire value equals the
			// underlying enum number. What the switch adds is rejection of values without a label:
			// for example, (ReplayDataType)44 falls to default and throws.
			switch (d)

			{

				case (global::GameLogic.ReplayDataType)0: global::ProtoBuf.ProtoWriter.WriteInt32((int)0, b); break;

				case (global::GameLogic.ReplayDataType)1: global::ProtoBuf.ProtoWriter.WriteInt32((int)1, b); break;

				case (global::GameLogic.ReplayDataType)2: global::ProtoBuf.ProtoWriter.WriteInt32((int)2, b); break;

				case (global::GameLogic.ReplayDataType)3: global::ProtoBuf.ProtoWriter.WriteInt32((int)3, b); break;

				case (global::GameLogic.ReplayDataType)4: global::ProtoBuf.ProtoWriter.WriteInt32((int)4, b); break;

				case (global::GameLogic.ReplayDataType)5: global::ProtoBuf.ProtoWriter.WriteInt32((int)5, b); break;

				case (global::GameLogic.ReplayDataType)6: global::ProtoBuf.ProtoWriter.WriteInt32((int)6, b); break;

				case (global::GameLogic.ReplayDataType)7: global::ProtoBuf.ProtoWriter.WriteInt32((int)7, b); break;

				case (global::GameLogic.ReplayDataType)8: global::ProtoBuf.ProtoWriter.WriteInt32((int)8, b); break;

				case (global::GameLogic.ReplayDataType)9: global::ProtoBuf.ProtoWriter.WriteInt32((int)9, b); break;

				case (global::GameLogic.ReplayDataType)10: global::ProtoBuf.ProtoWriter.WriteInt32((int)10, b); break;

				case (global::GameLogic.ReplayDataType)11: global::ProtoBuf.ProtoWriter.WriteInt32((int)11, b); break;

				case (global::GameLogic.ReplayDataType)12: global::ProtoBuf.ProtoWriter.WriteInt32((int)12, b); break;

				case (global::GameLogic.ReplayDataType)13: global::ProtoBuf.ProtoWriter.WriteInt32((int)13, b); break;

				case (global::GameLogic.ReplayDataType)14: global::ProtoBuf.ProtoWriter.WriteInt32((int)14, b); break;

				case (global::GameLogic.ReplayDataType)15: global::ProtoBuf.ProtoWriter.WriteInt32((int)15, b); break;

				case (global::GameLogic.ReplayDataType)16: global::ProtoBuf.ProtoWriter.WriteInt32((int)16, b); break;

				case (global::GameLogic.ReplayDataType)17: global::ProtoBuf.ProtoWriter.WriteInt32((int)17, b); break;

				case (global::GameLogic.ReplayDataType)18: global::ProtoBuf.ProtoWriter.WriteInt32((int)18, b); break;

				case (global::GameLogic.ReplayDataType)19: global::ProtoBuf.ProtoWriter.WriteInt32((int)19, b); break;

				case (global::GameLogic.ReplayDataType)20: global::ProtoBuf.ProtoWriter.WriteInt32((int)20, b); break;

				case (global::GameLogic.ReplayDataType)21: global::ProtoBuf.ProtoWriter.WriteInt32((int)21, b); break;

				case (global::GameLogic.ReplayDataType)22: global::ProtoBuf.ProtoWriter.WriteInt32((int)22, b); break;

				case (global::GameLogic.ReplayDataType)23: global::ProtoBuf.ProtoWriter.WriteInt32((int)23, b); break;

				case (global::GameLogic.ReplayDataType)24: global::ProtoBuf.ProtoWriter.WriteInt32((int)24, b); break;

				case (global::GameLogic.ReplayDataType)25: global::ProtoBuf.ProtoWriter.WriteInt32((int)25, b); break;

				case (global::GameLogic.ReplayDataType)26: global::ProtoBuf.ProtoWriter.WriteInt32((int)26, b); break;

				case (global::GameLogic.ReplayDataType)27: global::ProtoBuf.ProtoWriter.WriteInt32((int)27, b); break;

				case (global::GameLogic.ReplayDataType)28: global::ProtoBuf.ProtoWriter.WriteInt32((int)28, b); break;

				case (global::GameLogic.ReplayDataType)29: global::ProtoBuf.ProtoWriter.WriteInt32((int)29, b); break;

				case (global::GameLogic.ReplayDataType)30: global::ProtoBuf.ProtoWriter.WriteInt32((int)30, b); break;

				case (global::GameLogic.ReplayDataType)31: global::ProtoBuf.ProtoWriter.WriteInt32((int)31, b); break;

				case (global::GameLogic.ReplayDataType)32: global::ProtoBuf.ProtoWriter.WriteInt32((int)32, b); break;

				case (global::GameLogic.ReplayDataType)33: global::ProtoBuf.ProtoWriter.WriteInt32((int)33, b); break;

				case (global::GameLogic.ReplayDataType)34: global::ProtoBuf.ProtoWriter.WriteInt32((int)34, b); break;

				case (global::GameLogic.ReplayDataType)35: global::ProtoBuf.ProtoWriter.WriteInt32((int)35, b); break;

				case (global::GameLogic.ReplayDataType)36: global::ProtoBuf.ProtoWriter.WriteInt32((int)36, b); break;

				case (global::GameLogic.ReplayDataType)37: global::ProtoBuf.ProtoWriter.WriteInt32((int)37, b); break;

				case (global::GameLogic.ReplayDataType)38: global::ProtoBuf.ProtoWriter.WriteInt32((int)38, b); break;

				case (global::GameLogic.ReplayDataType)39: global::ProtoBuf.ProtoWriter.WriteInt32((int)39, b); break;

				case (global::GameLogic.ReplayDataType)40: global::ProtoBuf.ProtoWriter.WriteInt32((int)40, b); break;

				case (global::GameLogic.ReplayDataType)41: global::ProtoBuf.ProtoWriter.WriteInt32((int)41, b); break;

				case (global::GameLogic.ReplayDataType)42: global::ProtoBuf.ProtoWriter.WriteInt32((int)42, b); break;

				case (global::GameLogic.ReplayDataType)43: global::ProtoBuf.ProtoWriter.WriteInt32((int)43, b); break;

				// ThrowEnumException raises an error, so an undefined type never produces a partly
				// written header field.
				default: global::ProtoBuf.ProtoWriter.ThrowEnumException(b, d); break;

			}

		}

		else {}

		// Data is written whole with a length prefix. A non-null empty array still writes the
		// header 0x12 and a zero length, while null writes nothing.
		byte[] e = a.Data;

		if (e != null)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, b);

			global::ProtoBuf.ProtoWriter.WriteBytes(e, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the type number and the data bytes into a ReplayHeader. The type passes through the
	/// same 0 to 43 table the writer uses, and the bytes are appended.
	/// </summary>
	private static global::GameLogic.ReplayHeader Read(global::GameLogic.ReplayHeader a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayHeader(), b);

					// The raw number is read first and then mapped through a switch. A stored 44
					// or a negative number throws through ThrowEnumException instead of becoming
					// an undefined enum value.
					int e = b.ReadInt32();

					// Starting from the default gives the variable a value on every path through
					// the switch, including the throwing one, as definite assignment requires.
					global::GameLogic.ReplayDataType d = default(global::GameLogic.ReplayDataType);

					switch (e)

					{

						case 0: d = (global::GameLogic.ReplayDataType)0; break;

						case 1: d = (global::GameLogic.ReplayDataType)1; break;

						case 2: d = (global::GameLogic.ReplayDataType)2; break;

						case 3: d = (global::GameLogic.ReplayDataType)3; break;

						case 4: d = (global::GameLogic.ReplayDataType)4; break;

						case 5: d = (global::GameLogic.ReplayDataType)5; break;

						case 6: d = (global::GameLogic.ReplayDataType)6; break;

						case 7: d = (global::GameLogic.ReplayDataType)7; break;

						case 8: d = (global::GameLogic.ReplayDataType)8; break;

						case 9: d = (global::GameLogic.ReplayDataType)9; break;

						case 10: d = (global::GameLogic.ReplayDataType)10; break;

						case 11: d = (global::GameLogic.ReplayDataType)11; break;

						case 12: d = (global::GameLogic.ReplayDataType)12; break;

						case 13: d = (global::GameLogic.ReplayDataType)13; break;

						case 14: d = (global::GameLogic.ReplayDataType)14; break;

						case 15: d = (global::GameLogic.ReplayDataType)15; break;

						case 16: d = (global::GameLogic.ReplayDataType)16; break;

						case 17: d = (global::GameLogic.ReplayDataType)17; break;

						case 18: d = (global::GameLogic.ReplayDataType)18; break;

						case 19: d = (global::GameLogic.ReplayDataType)19; break;

						case 20: d = (global::GameLogic.ReplayDataType)20; break;

						case 21: d = (global::GameLogic.ReplayDataType)21; break;

						case 22: d = (global::GameLogic.ReplayDataType)22; break;

						case 23: d = (global::GameLogic.ReplayDataType)23; break;

						case 24: d = (global::GameLogic.ReplayDataType)24; break;

						case 25: d = (global::GameLogic.ReplayDataType)25; break;

						case 26: d = (global::GameLogic.ReplayDataType)26; break;

						case 27: d = (global::GameLogic.ReplayDataType)27; break;

						case 28: d = (global::GameLogic.ReplayDataType)28; break;

						case 29: d = (global::GameLogic.ReplayDataType)29; break;

						case 30: d = (global::GameLogic.ReplayDataType)30; break;

						case 31: d = (global::GameLogic.ReplayDataType)31; break;

						case 32: d = (global::GameLogic.ReplayDataType)32; break;

						case 33: d = (global::GameLogic.ReplayDataType)33; break;

						case 34: d = (global::GameLogic.ReplayDataType)34; break;

						case 35: d = (global::GameLogic.ReplayDataType)35; break;

						case 36: d = (global::GameLogic.ReplayDataType)36; break;

						case 37: d = (global::GameLogic.ReplayDataType)37; break;

						case 38: d = (global::GameLogic.ReplayDataType)38; break;

						case 39: d = (global::GameLogic.ReplayDataType)39; break;

						case 40: d = (global::GameLogic.ReplayDataType)40; break;

						case 41: d = (global::GameLogic.ReplayDataType)41; break;

						case 42: d = (global::GameLogic.ReplayDataType)42; break;

						case 43: d = (global::GameLogic.ReplayDataType)43; break;

						// Throws with the enum type and the offending number, so a replay carrying
						// an unknown record type fails while its header is being read.
						default: b.ThrowEnumException(typeof(global::GameLogic.ReplayDataType), e); break;

					}

					a.Type = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayHeader(), b);

					// AppendBytes adds the read bytes to whatever Data already holds. A reused
					// object with existing bytes, or a stream that repeats field 2, ends up with
					// the pieces joined in order: for example, 3 existing bytes plus 4 read gives
					// 7.
					byte[] d = a.Data;

					d = global::ProtoBuf.ProtoReader.AppendBytes(d, b);

					// Only a non-null result is stored back. A missing field 2 never reaches this
					// line, so Data stays as the instance had it.
					if (d != null)

					{

						a.Data = d;

					}

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayHeader(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayHeader(), b);

		return a;

	}

	/// <summary>
	/// Type and Value as fields 1 and 2. Type is an int here, not ReplayDataType, so it gets no
	/// enum validation on either side.
	/// </summary>
	private static void Write(global::GameLogic.ReplayModifiedIntGameInfo a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayModifiedIntGameInfo)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayModifiedIntGameInfo), a.GetType());

		int c = a.Type;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.Value;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}



	}

	/// <summary>
	/// Reads Type and Value. A message with Value 0 arrives with only field 1, and Value keeps the
	/// new object's starting value.
	/// </summary>
	private static global::GameLogic.ReplayModifiedIntGameInfo Read(global::GameLogic.ReplayModifiedIntGameInfo a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntGameInfo(), b);

					int d = b.ReadInt32();

					a.Type = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntGameInfo(), b);

					int d = b.ReadInt32();

					a.Value = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntGameInfo(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntGameInfo(), b);

		return a;

	}

	/// <summary>
	/// Adds CharacterHandle at field 1, which moves Type and Value to 2 and 3 compared with
	/// ReplayModifiedIntGameInfo. The two messages' Type fields therefore do not line up on the
	/// wire.
	/// </summary>
	private static void Write(global::GameLogic.ReplayModifiedIntStat a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayModifiedIntStat)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayModifiedIntStat), a.GetType());

		int c = a.CharacterHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.Type;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		int e = a.Value;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the three stat fields. Fields 1 to 3 map to handle, type and value, and any other
	/// number is skipped.
	/// </summary>
	private static global::GameLogic.ReplayModifiedIntStat Read(global::GameLogic.ReplayModifiedIntStat a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntStat(), b);

					int d = b.ReadInt32();

					a.CharacterHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntStat(), b);

					int d = b.ReadInt32();

					a.Type = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntStat(), b);

					int d = b.ReadInt32();

					a.Value = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntStat(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayModifiedIntStat(), b);

		return a;

	}

	/// <summary>
	/// ActorHandle and Index as fields 1 and 2. An Index of 0 is left out like every zero int and
	/// relies on the reader's default.
	/// </summary>
	private static void Write(global::GameLogic.ReplayProcessTurnStep a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayProcessTurnStep)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayProcessTurnStep), a.GetType());

		int c = a.ActorHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.Index;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}



	}

	/// <summary>
	/// Reads actor and index. An empty body, where both values were zero, returns a new object from
	/// the final check.
	/// </summary>
	private static global::GameLogic.ReplayProcessTurnStep Read(global::GameLogic.ReplayProcessTurnStep a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayProcessTurnStep(), b);

					int d = b.ReadInt32();

					a.ActorHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayProcessTurnStep(), b);

					int d = b.ReadInt32();

					a.Index = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayProcessTurnStep(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayProcessTurnStep(), b);

		return a;

	}

	/// <summary>
	/// The only field is the IsReadySummon flag. A false value serializes to an empty message, and
	/// the reader rebuilds it through the fallback creation at the end of Read.
	/// </summary>
	private static void Write(global::GameLogic.ReplayReadySummon a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayReadySummon)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayReadySummon), a.GetType());

		bool c = a.IsReadySummon;

		if (c)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(c, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the single flag. With no field present, the returned object carries the new instance's
	/// value for IsReadySummon.
	/// </summary>
	private static global::GameLogic.ReplayReadySummon Read(global::GameLogic.ReplayReadySummon a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayReadySummon(), b);

					bool d = b.ReadBoolean();

					a.IsReadySummon = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayReadySummon(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayReadySummon(), b);

		return a;

	}

	/// <summary>
	/// TargetHandle, Amount and IsVamp as fields 1 to 3. A negative Amount would be written as a
	/// ten-byte varint because WriteInt32 does not zigzag-encode.
	/// </summary>
	private static void Write(global::GameLogic.ReplayRecovery a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayRecovery)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayRecovery), a.GetType());

		int c = a.TargetHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.Amount;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		bool e = a.IsVamp;

		if (e)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(e, b);

		}

		else {}



	}

	/// <summary>
	/// Reads target, amount and the IsVamp flag. Field 3 is read as a bool, and unknown numbers are
	/// skipped.
	/// </summary>
	private static global::GameLogic.ReplayRecovery Read(global::GameLogic.ReplayRecovery a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRecovery(), b);

					int d = b.ReadInt32();

					a.TargetHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRecovery(), b);

					int d = b.ReadInt32();

					a.Amount = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRecovery(), b);

					bool d = b.ReadBoolean();

					a.IsVamp = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRecovery(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRecovery(), b);

		return a;

	}

	/// <summary>
	/// Single-field message carrying OwnerHandle. An owner handle of 0 gives an empty body.
	/// </summary>
	private static void Write(global::GameLogic.ReplayRemoveAllBuff a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayRemoveAllBuff)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayRemoveAllBuff), a.GetType());

		int c = a.OwnerHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}



	}

	/// <summary>
	/// Reads OwnerHandle when present, and otherwise returns a new instance.
	/// </summary>
	private static global::GameLogic.ReplayRemoveAllBuff Read(global::GameLogic.ReplayRemoveAllBuff a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemoveAllBuff(), b);

					int d = b.ReadInt32();

					a.OwnerHandle = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemoveAllBuff(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemoveAllBuff(), b);

		return a;

	}

	/// <summary>
	/// OwnerHandle and BuffHandle as fields 1 and 2, both omitted when zero.
	/// </summary>
	private static void Write(global::GameLogic.ReplayRemoveBuff a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayRemoveBuff)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayRemoveBuff), a.GetType());

		int c = a.OwnerHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.BuffHandle;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}



	}

	/// <summary>
	/// Reads owner and buff handles. The field numbers match the update-buff message's first two
	/// fields, but that message adds a third.
	/// </summary>
	private static global::GameLogic.ReplayRemoveBuff Read(global::GameLogic.ReplayRemoveBuff a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemoveBuff(), b);

					int d = b.ReadInt32();

					a.OwnerHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemoveBuff(), b);

					int d = b.ReadInt32();

					a.BuffHandle = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemoveBuff(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemoveBuff(), b);

		return a;

	}

	/// <summary>
	/// Uses the same field layout as ReplayAddPermanentBuff: creator 1, target 2, buff id 3, buff
	/// handle 4. Only the key chosen in Serialize tells the two apart.
	/// </summary>
	private static void Write(global::GameLogic.ReplayRemovePermanentBuff a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayRemovePermanentBuff)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayRemovePermanentBuff), a.GetType());

		int c = a.CreatorHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.TargetHandle;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		int e = a.BuffID;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}

		int f = a.BuffHandle;

		if (f != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(f, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the four permanent-buff fields and skips anything above field 4.
	/// </summary>
	private static global::GameLogic.ReplayRemovePermanentBuff Read(global::GameLogic.ReplayRemovePermanentBuff a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemovePermanentBuff(), b);

					int d = b.ReadInt32();

					a.CreatorHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemovePermanentBuff(), b);

					int d = b.ReadInt32();

					a.TargetHandle = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemovePermanentBuff(), b);

					int d = b.ReadInt32();

					a.BuffID = d;

					break;

				}

				case 4:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemovePermanentBuff(), b);

					int d = b.ReadInt32();

					a.BuffHandle = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemovePermanentBuff(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRemovePermanentBuff(), b);

		return a;

	}

	/// <summary>
	/// Single flag at field 1. A false value is written as an empty message.
	/// </summary>
	private static void Write(global::GameLogic.ReplayRequestSummon a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayRequestSummon)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayRequestSummon), a.GetType());

		bool c = a.IsRequestSummon;

		if (c)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(c, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the IsRequestSummon flag. A body without field 1 yields a new instance.
	/// </summary>
	private static global::GameLogic.ReplayRequestSummon Read(global::GameLogic.ReplayRequestSummon a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRequestSummon(), b);

					bool d = b.ReadBoolean();

					a.IsRequestSummon = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRequestSummon(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRequestSummon(), b);

		return a;

	}

	/// <summary>
	/// TargetHandle and RecoveryAmount as fields 1 and 2. A revive with RecoveryAmount 0 writes
	/// only the target.
	/// </summary>
	private static void Write(global::GameLogic.ReplayRevive a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayRevive)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayRevive), a.GetType());

		int c = a.TargetHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.RecoveryAmount;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}



	}

	/// <summary>
	/// Reads target and recovery amount into a ReplayRevive.
	/// </summary>
	private static global::GameLogic.ReplayRevive Read(global::GameLogic.ReplayRevive a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRevive(), b);

					int d = b.ReadInt32();

					a.TargetHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRevive(), b);

					int d = b.ReadInt32();

					a.RecoveryAmount = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRevive(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayRevive(), b);

		return a;

	}

	/// <summary>
	/// Writes five scalar fields, then EnableTargetList as repeated field 6 with one header per
	/// element rather than one packed block. Elements are written even when zero, because only the
	/// array as a whole is tested for null. An empty array writes nothing, exactly like null.
	/// </summary>
	private static void Write(global::GameLogic.ReplaySkillStatus a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplaySkillStatus)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplaySkillStatus), a.GetType());

		int c = a.Id;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.SkillTargetType;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		int e = a.CoolTime;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}

		int f = a.RemainCoolTime;

		if (f != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(f, b);

		}

		else {}

		bool g = a.IsEnable;

		if (g)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(g, b);

		}

		else {}

		int[] h = a.EnableTargetList;

		if (h != null)

		{

			int i;

			// Example: EnableTargetList {3, 0} gives 0x30 0x03 0x30 0x00, four bytes, because 0x30
			// is field 6 with wire type 0.
			for (i = 0; i < h.Length; i++)

			{

				int j = h[i];

				global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, b);

				global::ProtoBuf.ProtoWriter.WriteInt32(j, b);

			}

		}

		else {}



	}

	/// <summary>
	/// Reads five scalars and the repeated target list. This reader runs both on its own, through
	/// key 19, and nested inside ReplayTurnReadyStart, where the header loop stops at the
	/// sub-item's end.
	/// </summary>
	private static global::GameLogic.ReplaySkillStatus Read(global::GameLogic.ReplaySkillStatus a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySkillStatus(), b);

					int d = b.ReadInt32();

					a.Id = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySkillStatus(), b);

					int d = b.ReadInt32();

					a.SkillTargetType = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySkillStatus(), b);

					int d = b.ReadInt32();

					a.CoolTime = d;

					break;

				}

				case 4:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySkillStatus(), b);

					int d = b.ReadInt32();

					a.RemainCoolTime = d;

					break;

				}

				case 5:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySkillStatus(), b);

					bool d = b.ReadBoolean();

					a.IsEnable = d;

					break;

				}

				case 6:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySkillStatus(), b);

					// Field 6 appends to any list the instance already holds. A reused object
					// keeps its earlier targets ahead of the new ones.
					int[] d = a.EnableTargetList;

					int[] e;

					List<int> f = new List<int>();

					// Accepts both encodings: an unpacked run of varint headers, as the writer
					// above produces, or a packed block, recognized by the length-delimited String
					// wire type.
					if (b.WireType != global::ProtoBuf.WireType.String)

					{

						// The field number is saved so that TryReadFieldHeader consumes the next
						// header only if it repeats field 6. Consecutive entries are gathered in
						// one pass, and a different header is left for the outer loop.
						int g = b.FieldNumber;

						do

						{

							int h = b.ReadInt32();

							f.Add(h);

						}

						while (b.TryReadFieldHeader(g));

					}

					else

					{

						// Packed form: values are read while the block has bytes left. EndSubItem
						// then closes the block and returns the reader to the enclosing message.
						global::ProtoBuf.SubItemToken i = global::ProtoBuf.ProtoReader.StartSubItem(b);

						while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, b))

						{

							int h = b.ReadInt32();

							f.Add(h);

						}

						global::ProtoBuf.ProtoReader.EndSubItem(i, b);

					}

					int[] j = d;

					// The new array is sized for old plus newly read values. For example, 2
					// existing targets and 3 read give a length of 5, with the old ones first.
					int k = j == null ? 0 : j.Length;

					int l = k;

					e = new int[k + f.Count];

					// Copying is skipped when there was no earlier array, which avoids calling
					// CopyTo on null.
					if (l != 0)

					d.CopyTo(e, 0);

					// The new values go after the old ones, starting at the old length.
					f.CopyTo(e, l);

					e = e;

					if (e != null)

					{

						a.EnableTargetList = e;

					}

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySkillStatus(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySkillStatus(), b);

		return a;

	}

	private static void Write(global::GameLogic.ReplaySleep a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplaySleep)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplaySleep), a.GetType());

		int c = a.Handle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		bool d = a.IsSleep;

		if (d)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(d, b);

		}

		else {}



	}

	private static global::GameLogic.ReplaySleep Read(global::GameLogic.ReplaySleep a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySleep(), b);

					int d = b.ReadInt32();

					a.Handle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySleep(), b);

					bool d = b.ReadBoolean();

					a.IsSleep = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySleep(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplaySleep(), b);

		return a;

	}

	/// <summary>
	/// Writes StageID, the CharacterList as repeated sub-messages in field 2, then
	/// SummonedCreatureID. Null entries in CharacterList are skipped, so an array {x, null, y}
	/// reads back with two elements and y moves from index 2 to index 1.
	/// </summary>
	private static void Write(global::GameLogic.ReplayStageStart a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayStageStart)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayStageStart), a.GetType());

		int c = a.StageID;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		global::GameLogic.ReplayChrData[] d = a.CharacterList;

		if (d != null)

		{

			int i;

			for (i = 0; i < d.Length; i++)

			{

				global::GameLogic.ReplayChrData e = d[i];

				if (e != null)

				{

					// Each character is framed as a length-delimited sub-item. StartSubItem opens
					// the frame, the ReplayChrData writer fills the body, and EndSubItem closes it
					// and settles the length. These three calls must stay paired and in this
					// order.
					global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, b);

					global::ProtoBuf.SubItemToken f = global::ProtoBuf.ProtoWriter.StartSubItem(e, b);

					// Overload resolution picks the ReplayChrData writer, which runs its own
					// exact-type check on each element.
					Write(e, b);

					global::ProtoBuf.ProtoWriter.EndSubItem(f, b);

				}

			}

		}

		else {}

		// Written after the list, but field order does not matter to the reader's switch.
		int j = a.SummonedCreatureID;

		if (j != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(j, b);

		}

		else {}



	}

	/// <summary>
	/// Reads StageID, the character list and SummonedCreatureID. Characters read through the
	/// ReplayChrData overload, one sub-item at a time.
	/// </summary>
	private static global::GameLogic.ReplayStageStart Read(global::GameLogic.ReplayStageStart a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStageStart(), b);

					int d = b.ReadInt32();

					a.StageID = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStageStart(), b);

					global::GameLogic.ReplayChrData[] d = a.CharacterList;

					global::GameLogic.ReplayChrData[] e;

					// Gathers the characters from one run of consecutive field-2 entries. A later,
					// separate run of field 2 enters this case again and appends to the array
					// built so far.
					List<global::GameLogic.ReplayChrData> o = new List<global::GameLogic.ReplayChrData>();

					int g = b.FieldNumber;

					do

					{

						// Passing null makes the ReplayChrData reader create a new object for each
						// element, so entries never share an instance.
						global::GameLogic.ReplayChrData f = null;

						// Opens the sub-item, which limits the nested reader to this character's
						// bytes.
						global::ProtoBuf.SubItemToken h = global::ProtoBuf.ProtoReader.StartSubItem(b);

						f = Read(f, b);

						// Must follow the inner Read so the outer loop resumes just after this
						// character's bytes.
						global::ProtoBuf.ProtoReader.EndSubItem(h, b);

						o.Add(f);

					}

					while (b.TryReadFieldHeader(g));

					global::GameLogic.ReplayChrData[] i = d;

					int j = i == null ? 0 : i.Length;

					int k = j;

					// Existing CharacterList entries come first, then the newly read ones. Reading
					// into an object that already has 4 characters, with 2 more on the wire, gives
					// 6.
					e = new global::GameLogic.ReplayChrData[j + o.Count];

					if (k != 0)

					d.CopyTo(e, 0);

					o.CopyTo(e, k);

					e = e;

					if (e != null)

					{

						a.CharacterList = e;

					}

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStageStart(), b);

					int d = b.ReadInt32();

					a.SummonedCreatureID = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStageStart(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStageStart(), b);

		return a;

	}

	private static void Write(global::GameLogic.ReplayStun a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayStun)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayStun), a.GetType());

		int c = a.Handle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		bool d = a.IsStun;

		if (d)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteBoolean(d, b);

		}

		else {}



	}

	private static global::GameLogic.ReplayStun Read(global::GameLogic.ReplayStun a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStun(), b);

					int d = b.ReadInt32();

					a.Handle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStun(), b);

					bool d = b.ReadBoolean();

					a.IsStun = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStun(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayStun(), b);

		return a;

	}

	private static void Write(global::GameLogic.ReplayTurnEnd a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayTurnEnd)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayTurnEnd), a.GetType());

		int c = a.TurnOwnerHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}



	}

	private static global::GameLogic.ReplayTurnEnd Read(global::GameLogic.ReplayTurnEnd a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnEnd(), b);

					int d = b.ReadInt32();

					a.TurnOwnerHandle = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnEnd(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnEnd(), b);

		return a;

	}

	/// <summary>
	/// Writes TurnOwnerHandle, each non-null ReplaySkillStatus as a nested sub-message in field 2,
	/// and PassiveSkillIds as unpacked repeated varints in field 3.
	/// </summary>
	private static void Write(global::GameLogic.ReplayTurnReadyStart a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayTurnReadyStart)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayTurnReadyStart), a.GetType());

		int d = a.TurnOwnerHandle;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		global::GameLogic.ReplaySkillStatus[] e = a.SkillStatusList;

		if (e != null)

		{

			int i;

			for (i = 0; i < e.Length; i++)

			{

				global::GameLogic.ReplaySkillStatus f = e[i];

				if (f != null)

				{

					// Same framing as the characters in ReplayStageStart. Each skill status is
					// wrapped in its own length-delimited sub-item, and the nested writer emits
					// its target list inside that frame.
					global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, b);

					global::ProtoBuf.SubItemToken g = global::ProtoBuf.ProtoWriter.StartSubItem(f, b);

					Write(f, b);

					global::ProtoBuf.ProtoWriter.EndSubItem(g, b);

				}

			}

		}

		else {}

		// Passive skill ids get one header per id, zeros included. An empty or null array writes
		// nothing, so the reader cannot tell the two apart.
		int[] h = a.PassiveSkillIds;

		if (h != null)

		{

			int j;

			for (j = 0; j < h.Length; j++)

			{

				int k = h[j];

				global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

				global::ProtoBuf.ProtoWriter.WriteInt32(k, b);

			}

		}

		else {}



	}

	/// <summary>
	/// Reads the turn owner, the nested skill statuses and the passive skill ids. Both repeated
	/// fields append to arrays the instance may already hold.
	/// </summary>
	private static global::GameLogic.ReplayTurnReadyStart Read(global::GameLogic.ReplayTurnReadyStart a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnReadyStart(), b);

					int d = b.ReadInt32();

					a.TurnOwnerHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnReadyStart(), b);

					global::GameLogic.ReplaySkillStatus[] d = a.SkillStatusList;

					global::GameLogic.ReplaySkillStatus[] e;

					// Collects one run of field-2 sub-messages. Each element is built from null by
					// the ReplaySkillStatus reader.
					List<global::GameLogic.ReplaySkillStatus> n = new List<global::GameLogic.ReplaySkillStatus>();

					int f = b.FieldNumber;

					do

					{

						global::GameLogic.ReplaySkillStatus g = null;

						global::ProtoBuf.SubItemToken h = global::ProtoBuf.ProtoReader.StartSubItem(b);

						g = Read(g, b);

						// Closes this status's sub-item before the next header is tried.
						global::ProtoBuf.ProtoReader.EndSubItem(h, b);

						n.Add(g);

					}

					while (b.TryReadFieldHeader(f));

					global::GameLogic.ReplaySkillStatus[] i = d;

					int j = i == null ? 0 : i.Length;

					int k = j;

					// The merged length is the old count plus the new count. With no earlier
					// array, that is simply the number just read.
					e = new global::GameLogic.ReplaySkillStatus[j + n.Count];

					if (k != 0)

					d.CopyTo(e, 0);

					n.CopyTo(e, k);

					e = e;

					if (e != null)

					{

						a.SkillStatusList = e;

					}

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnReadyStart(), b);

					int[] d = a.PassiveSkillIds;

					int[] e;

					List<int> l = new List<int>();

					// As with the skill targets, both unpacked and packed forms of field 3 are
					// accepted, chosen by the wire type on the header.
					if (b.WireType != global::ProtoBuf.WireType.String)

					{

						int f = b.FieldNumber;

						do

						{

							int g = b.ReadInt32();

							l.Add(g);

						}

						while (b.TryReadFieldHeader(f));

					}

					else

					{

						global::ProtoBuf.SubItemToken m = global::ProtoBuf.ProtoReader.StartSubItem(b);

						while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, b))

						{

							int g = b.ReadInt32();

							l.Add(g);

						}

						global::ProtoBuf.ProtoReader.EndSubItem(m, b);

					}

					int[] h = d;

					int i = h == null ? 0 : h.Length;

					int n = i;

					// Sized for the old ids plus those just read. For example, 1 existing id and 2
					// read give 3, in that order.
					e = new int[i + l.Count];

					if (n != 0)

					d.CopyTo(e, 0);

					l.CopyTo(e, n);

					e = e;

					if (e != null)

					{

						a.PassiveSkillIds = e;

					}

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnReadyStart(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnReadyStart(), b);

		return a;

	}

	/// <summary>
	/// Single-field message carrying TurnOwnerHandle, which is left out when zero.
	/// </summary>
	private static void Write(global::GameLogic.ReplayTurnStart a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayTurnStart)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayTurnStart), a.GetType());

		int c = a.TurnOwnerHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}



	}

	/// <summary>
	/// Reads TurnOwnerHandle. The layout matches ReplayTurnEnd, so the key alone decides which
	/// class is produced.
	/// </summary>
	private static global::GameLogic.ReplayTurnStart Read(global::GameLogic.ReplayTurnStart a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnStart(), b);

					int d = b.ReadInt32();

					a.TurnOwnerHandle = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnStart(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayTurnStart(), b);

		return a;

	}

	/// <summary>
	/// OwnerHandle, BuffHandle and RemainDuration as fields 1 to 3. A RemainDuration of 0 is not
	/// written.
	/// </summary>
	private static void Write(global::GameLogic.ReplayUpdateBuffInfo a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayUpdateBuffInfo)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayUpdateBuffInfo), a.GetType());

		int c = a.OwnerHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.BuffHandle;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		int e = a.RemainDuration;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}



	}

	/// <summary>
	/// Reads the three buff-info fields. A missing RemainDuration keeps the new object's starting
	/// value.
	/// </summary>
	private static global::GameLogic.ReplayUpdateBuffInfo Read(global::GameLogic.ReplayUpdateBuffInfo a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUpdateBuffInfo(), b);

					int d = b.ReadInt32();

					a.OwnerHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUpdateBuffInfo(), b);

					int d = b.ReadInt32();

					a.BuffHandle = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUpdateBuffInfo(), b);

					int d = b.ReadInt32();

					a.RemainDuration = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUpdateBuffInfo(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUpdateBuffInfo(), b);

		return a;

	}

	/// <summary>
	/// Five int fields. SlotIndex 0 is left out like any other zero, so the reader sees slot 0 only
	/// as an absent field 3.
	/// </summary>
	private static void Write(global::GameLogic.ReplayUseSkill a, global::ProtoBuf.ProtoWriter b)

	{

		if (a.GetType() != typeof(global::GameLogic.ReplayUseSkill)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::GameLogic.ReplayUseSkill), a.GetType());

		int c = a.AttackerHandle;

		if (c != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(c, b);

		}

		else {}

		int d = a.TargetHandle;

		if (d != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(d, b);

		}

		else {}

		int e = a.SlotIndex;

		if (e != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(e, b);

		}

		else {}

		int f = a.SkillCameraType;

		if (f != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(f, b);

		}

		else {}

		int g = a.SkillStep;

		if (g != (int)0)

		{

			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, b);

			global::ProtoBuf.ProtoWriter.WriteInt32(g, b);

		}

		else {}



	}

	/// <summary>
	/// Reads attacker, target, slot, camera type and step. Fields arriving out of order are handled
	/// the same way by the switch.
	/// </summary>
	private static global::GameLogic.ReplayUseSkill Read(global::GameLogic.ReplayUseSkill a, global::ProtoBuf.ProtoReader b)

	{

		int c;

		while ((c = b.ReadFieldHeader()) > 0)

		{

			switch (c)

			{

				case 1:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUseSkill(), b);

					int d = b.ReadInt32();

					a.AttackerHandle = d;

					break;

				}

				case 2:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUseSkill(), b);

					int d = b.ReadInt32();

					a.TargetHandle = d;

					break;

				}

				case 3:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUseSkill(), b);

					int d = b.ReadInt32();

					a.SlotIndex = d;

					break;

				}

				case 4:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUseSkill(), b);

					int d = b.ReadInt32();

					a.SkillCameraType = d;

					break;

				}

				case 5:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUseSkill(), b);

					int d = b.ReadInt32();

					a.SkillStep = d;

					break;

				}

				default:

				{

					if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUseSkill(), b);

					b.SkipField();

					break;

				}

			}

		}

		if (a == null) global::ProtoBuf.ProtoReader.NoteObject(a = new global::GameLogic.ReplayUseSkill(), b);

		return a;

	}

	/// <summary>
	/// Standalone writer for a ReplayDataType value, used through key 28. Unlike the ReplayHeader
	/// path, it always writes field 1, including for value 0, and it throws for values outside 0 to
	/// 43.
	/// </summary>
	private static void Write(global::GameLogic.ReplayDataType a, global::ProtoBuf.ProtoWriter b)

	{

		// The header is written before the switch, so for an undefined value the header is already
		// out when ThrowEnumException is raised.
		global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b);

		switch (a)

		{

			case (global::GameLogic.ReplayDataType)0: global::ProtoBuf.ProtoWriter.WriteInt32((int)0, b); break;

			case (global::GameLogic.ReplayDataType)1: global::ProtoBuf.ProtoWriter.WriteInt32((int)1, b); break;

			case (global::GameLogic.ReplayDataType)2: global::ProtoBuf.ProtoWriter.WriteInt32((int)2, b); break;

			case (global::GameLogic.ReplayDataType)3: global::ProtoBuf.ProtoWriter.WriteInt32((int)3, b); break;

			case (global::GameLogic.ReplayDataType)4: global::ProtoBuf.ProtoWriter.WriteInt32((int)4, b); break;

			case (global::GameLogic.ReplayDataType)5: global::ProtoBuf.ProtoWriter.WriteInt32((int)5, b); break;

			case (global::GameLogic.ReplayDataType)6: global::ProtoBuf.ProtoWriter.WriteInt32((int)6, b); break;

			case (global::GameLogic.ReplayDataType)7: global::ProtoBuf.ProtoWriter.WriteInt32((int)7, b); break;

			case (global::GameLogic.ReplayDataType)8: global::ProtoBuf.ProtoWriter.WriteInt32((int)8, b); break;

			case (global::GameLogic.ReplayDataType)9: global::ProtoBuf.ProtoWriter.WriteInt32((int)9, b); break;

			case (global::GameLogic.ReplayDataType)10: global::ProtoBuf.ProtoWriter.WriteInt32((int)10, b); break;

			case (global::GameLogic.ReplayDataType)11: global::ProtoBuf.ProtoWriter.WriteInt32((int)11, b); break;

			case (global::GameLogic.ReplayDataType)12: global::ProtoBuf.ProtoWriter.WriteInt32((int)12, b); break;

			case (global::GameLogic.ReplayDataType)13: global::ProtoBuf.ProtoWriter.WriteInt32((int)13, b); break;

			case (global::GameLogic.ReplayDataType)14: global::ProtoBuf.ProtoWriter.WriteInt32((int)14, b); break;

			case (global::GameLogic.ReplayDataType)15: global::ProtoBuf.ProtoWriter.WriteInt32((int)15, b); break;

			case (global::GameLogic.ReplayDataType)16: global::ProtoBuf.ProtoWriter.WriteInt32((int)16, b); break;

			case (global::GameLogic.ReplayDataType)17: global::ProtoBuf.ProtoWriter.WriteInt32((int)17, b); break;

			case (global::GameLogic.ReplayDataType)18: global::ProtoBuf.ProtoWriter.WriteInt32((int)18, b); break;

			case (global::GameLogic.ReplayDataType)19: global::ProtoBuf.ProtoWriter.WriteInt32((int)19, b); break;

			case (global::GameLogic.ReplayDataType)20: global::ProtoBuf.ProtoWriter.WriteInt32((int)20, b); break;

			case (global::GameLogic.ReplayDataType)21: global::ProtoBuf.ProtoWriter.WriteInt32((int)21, b); break;

			case (global::GameLogic.ReplayDataType)22: global::ProtoBuf.ProtoWriter.WriteInt32((int)22, b); break;

			case (global::GameLogic.ReplayDataType)23: global::ProtoBuf.ProtoWriter.WriteInt32((int)23, b); break;

			case (global::GameLogic.ReplayDataType)24: global::ProtoBuf.ProtoWriter.WriteInt32((int)24, b); break;

			case (global::GameLogic.ReplayDataType)25: global::ProtoBuf.ProtoWriter.WriteInt32((int)25, b); break;

			case (global::GameLogic.ReplayDataType)26: global::ProtoBuf.ProtoWriter.WriteInt32((int)26, b); break;

			case (global::GameLogic.ReplayDataType)27: global::ProtoBuf.ProtoWriter.WriteInt32((int)27, b); break;

			case (global::GameLogic.ReplayDataType)28: global::ProtoBuf.ProtoWriter.WriteInt32((int)28, b); break;

			case (global::GameLogic.ReplayDataType)29: global::ProtoBuf.ProtoWriter.WriteInt32((int)29, b); break;

			case (global::GameLogic.ReplayDataType)30: global::ProtoBuf.ProtoWriter.WriteInt32((int)30, b); break;

			case (global::GameLogic.ReplayDataType)31: global::ProtoBuf.ProtoWriter.WriteInt32((int)31, b); break;

			case (global::GameLogic.ReplayDataType)32: global::ProtoBuf.ProtoWriter.WriteInt32((int)32, b); break;

			case (global::GameLogic.ReplayDataType)33: global::ProtoBuf.ProtoWriter.WriteInt32((int)33, b); break;

			case (global::GameLogic.ReplayDataType)34: global::ProtoBuf.ProtoWriter.WriteInt32((int)34, b); break;

			case (global::GameLogic.ReplayDataType)35: global::ProtoBuf.ProtoWriter.WriteInt32((int)35, b); break;

			case (global::GameLogic.ReplayDataType)36: global::ProtoBuf.ProtoWriter.WriteInt32((int)36, b); break;

			case (global::GameLogic.ReplayDataType)37: global::ProtoBuf.ProtoWriter.WriteInt32((int)37, b); break;

			case (global::GameLogic.ReplayDataType)38: global::ProtoBuf.ProtoWriter.WriteInt32((int)38, b); break;

			case (global::GameLogic.ReplayDataType)39: global::ProtoBuf.ProtoWriter.WriteInt32((int)39, b); break;

			case (global::GameLogic.ReplayDataType)40: global::ProtoBuf.ProtoWriter.WriteInt32((int)40, b); break;

			case (global::GameLogic.ReplayDataType)41: global::ProtoBuf.ProtoWriter.WriteInt32((int)41, b); break;

			case (global::GameLogic.ReplayDataType)42: global::ProtoBuf.ProtoWriter.WriteInt32((int)42, b); break;

			case (global::GameLogic.ReplayDataType)43: global::ProtoBuf.ProtoWriter.WriteInt32((int)43, b); break;

			default: global::ProtoBuf.ProtoWriter.ThrowEnumException(b, a); break;

		}

	}

	/// <summary>
	/// Reads one int32 at the reader's current position without reading a field header itself, then
	/// maps it through the same 0 to 43 table. The parameter a is never consulted, so the result
	/// depends only on the stream.
	/// </summary>
	private static global::GameLogic.ReplayDataType Read(global::GameLogic.ReplayDataType a, global::ProtoBuf.ProtoReader b)

	{

		// Any number without a label, such as 44 or -1, falls to the default case and throws.
		int c = b.ReadInt32();

		global::GameLogic.ReplayDataType d = default(global::GameLogic.ReplayDataType);

		switch (c)

		{

			case 0: d = (global::GameLogic.ReplayDataType)0; break;

			case 1: d = (global::GameLogic.ReplayDataType)1; break;

			case 2: d = (global::GameLogic.ReplayDataType)2; break;

			case 3: d = (global::GameLogic.ReplayDataType)3; break;

			case 4: d = (global::GameLogic.ReplayDataType)4; break;

			case 5: d = (global::GameLogic.ReplayDataType)5; break;

			case 6: d = (global::GameLogic.ReplayDataType)6; break;

			case 7: d = (global::GameLogic.ReplayDataType)7; break;

			case 8: d = (global::GameLogic.ReplayDataType)8; break;

			case 9: d = (global::GameLogic.ReplayDataType)9; break;

			case 10: d = (global::GameLogic.ReplayDataType)10; break;

			case 11: d = (global::GameLogic.ReplayDataType)11; break;

			case 12: d = (global::GameLogic.ReplayDataType)12; break;

			case 13: d = (global::GameLogic.ReplayDataType)13; break;

			case 14: d = (global::GameLogic.ReplayDataType)14; break;

			case 15: d = (global::GameLogic.ReplayDataType)15; break;

			case 16: d = (global::GameLogic.ReplayDataType)16; break;

			case 17: d = (global::GameLogic.ReplayDataType)17; break;

			case 18: d = (global::GameLogic.ReplayDataType)18; break;

			case 19: d = (global::GameLogic.ReplayDataType)19; break;

			case 20: d = (global::GameLogic.ReplayDataType)20; break;

			case 21: d = (global::GameLogic.ReplayDataType)21; break;

			case 22: d = (global::GameLogic.ReplayDataType)22; break;

			case 23: d = (global::GameLogic.ReplayDataType)23; break;

			case 24: d = (global::GameLogic.ReplayDataType)24; break;

			case 25: d = (global::GameLogic.ReplayDataType)25; break;

			case 26: d = (global::GameLogic.ReplayDataType)26; break;

			case 27: d = (global::GameLogic.ReplayDataType)27; break;

			case 28: d = (global::GameLogic.ReplayDataType)28; break;

			case 29: d = (global::GameLogic.ReplayDataType)29; break;

			case 30: d = (global::GameLogic.ReplayDataType)30; break;

			case 31: d = (global::GameLogic.ReplayDataType)31; break;

			case 32: d = (global::GameLogic.ReplayDataType)32; break;

			case 33: d = (global::GameLogic.ReplayDataType)33; break;

			case 34: d = (global::GameLogic.ReplayDataType)34; break;

			case 35: d = (global::GameLogic.ReplayDataType)35; break;

			case 36: d = (global::GameLogic.ReplayDataType)36; break;

			case 37: d = (global::GameLogic.ReplayDataType)37; break;

			case 38: d = (global::GameLogic.ReplayDataType)38; break;

			case 39: d = (global::GameLogic.ReplayDataType)39; break;

			case 40: d = (global::GameLogic.ReplayDataType)40; break;

			case 41: d = (global::GameLogic.ReplayDataType)41; break;

			case 42: d = (global::GameLogic.ReplayDataType)42; break;

			case 43: d = (global::GameLogic.ReplayDataType)43; break;

			default: b.ThrowEnumException(typeof(global::GameLogic.ReplayDataType), c); break;

		}

		return d;

	}

	/// <summary>
	/// Looks the exact Type up in knownTypes. A subclass of a handled class is a different Type, is
	/// not found, and gets -1.
	/// </summary>
	protected override int GetKeyImpl(global::System.Type a)

	{

		int b;

		if (knownTypes.TryGetValue(a, out b))

		{

			return b;

		}

		// -1 marks a type this model does not handle.
		return -1;

	}

	/// <summary>
	/// Casts the object to the class chosen by the key and calls its writer. A key with no case,
	/// such as -1, falls through the switch and writes nothing.
	/// </summary>
	protected override void Serialize(int a, object b, global::ProtoBuf.ProtoWriter c)

	{

		switch (a)

		{

			case 0: Write((global::GameLogic.ReplayAddBuff) b, c); break;

			case 1: Write((global::GameLogic.ReplayAddPermanentBuff) b, c); break;

			case 2: Write((global::GameLogic.ReplayBuffExecute) b, c); break;

			case 3: Write((global::GameLogic.ReplayChrData) b, c); break;

			case 4: Write((global::GameLogic.ReplayDamage) b, c); break;

			case 5: Write((global::GameLogic.ReplayDefeat) b, c); break;

			case 6: Write((global::GameLogic.ReplayEvent) b, c); break;

			case 7: Write((global::GameLogic.ReplayFreeze) b, c); break;

			case 8: Write((global::GameLogic.ReplayHeader) b, c); break;

			case 9: Write((global::GameLogic.ReplayModifiedIntGameInfo) b, c); break;

			case 10: Write((global::GameLogic.ReplayModifiedIntStat) b, c); break;

			case 11: Write((global::GameLogic.ReplayProcessTurnStep) b, c); break;

			case 12: Write((global::GameLogic.ReplayReadySummon) b, c); break;

			case 13: Write((global::GameLogic.ReplayRecovery) b, c); break;

			case 14: Write((global::GameLogic.ReplayRemoveAllBuff) b, c); break;

			case 15: Write((global::GameLogic.ReplayRemoveBuff) b, c); break;

			case 16: Write((global::GameLogic.ReplayRemovePermanentBuff) b, c); break;

			case 17: Write((global::GameLogic.ReplayRequestSummon) b, c); break;

			case 18: Write((global::GameLogic.ReplayRevive) b, c); break;

			case 19: Write((global::GameLogic.ReplaySkillStatus) b, c); break;

			case 20: Write((global::GameLogic.ReplaySleep) b, c); break;

			case 21: Write((global::GameLogic.ReplayStageStart) b, c); break;

			case 22: Write((global::GameLogic.ReplayStun) b, c); break;

			case 23: Write((global::GameLogic.ReplayTurnEnd) b, c); break;

			case 24: Write((global::GameLogic.ReplayTurnReadyStart) b, c); break;

			case 25: Write((global::GameLogic.ReplayTurnStart) b, c); break;

			case 26: Write((global::GameLogic.ReplayUpdateBuffInfo) b, c); break;

			case 27: Write((global::GameLogic.ReplayUseSkill) b, c); break;

			// Key 28 unboxes the object to the enum. A boxed value of any other type throws
			// InvalidCastException here.
			case 28: Write((global::GameLogic.ReplayDataType) b, c); break;

		}

	}

	/// <summary>
	/// Returns the object built by the matching Read overload. b is passed through, so an existing
	/// instance is filled in place, and a null b makes the reader create one.
	/// </summary>
	protected override object Deserialize(int a, object b, global::ProtoBuf.ProtoReader c)

	{

		switch (a)

		{

			case 0: return Read((global::GameLogic.ReplayAddBuff) b, c);

			case 1: return Read((global::GameLogic.ReplayAddPermanentBuff) b, c);

			case 2: return Read((global::GameLogic.ReplayBuffExecute) b, c);

			case 3: return Read((global::GameLogic.ReplayChrData) b, c);

			case 4: return Read((global::GameLogic.ReplayDamage) b, c);

			case 5: return Read((global::GameLogic.ReplayDefeat) b, c);

			case 6: return Read((global::GameLogic.ReplayEvent) b, c);

			case 7: return Read((global::GameLogic.ReplayFreeze) b, c);

			case 8: return Read((global::GameLogic.ReplayHeader) b, c);

			case 9: return Read((global::GameLogic.ReplayModifiedIntGameInfo) b, c);

			case 10: return Read((global::GameLogic.ReplayModifiedIntStat) b, c);

			case 11: return Read((global::GameLogic.ReplayProcessTurnStep) b, c);

			case 12: return Read((global::GameLogic.ReplayReadySummon) b, c);

			case 13: return Read((global::GameLogic.ReplayRecovery) b, c);

			case 14: return Read((global::GameLogic.ReplayRemoveAllBuff) b, c);

			case 15: return Read((global::GameLogic.ReplayRemoveBuff) b, c);

			case 16: return Read((global::GameLogic.ReplayRemovePermanentBuff) b, c);

			case 17: return Read((global::GameLogic.ReplayRequestSummon) b, c);

			case 18: return Read((global::GameLogic.ReplayRevive) b, c);

			case 19: return Read((global::GameLogic.ReplaySkillStatus) b, c);

			case 20: return Read((global::GameLogic.ReplaySleep) b, c);

			case 21: return Read((global::GameLogic.ReplayStageStart) b, c);

			case 22: return Read((global::GameLogic.ReplayStun) b, c);

			case 23: return Read((global::GameLogic.ReplayTurnEnd) b, c);

			case 24: return Read((global::GameLogic.ReplayTurnReadyStart) b, c);

			case 25: return Read((global::GameLogic.ReplayTurnStart) b, c);

			case 26: return Read((global::GameLogic.ReplayUpdateBuffInfo) b, c);

			case 27: return Read((global::GameLogic.ReplayUseSkill) b, c);

			// The enum case goes through _28 because a null object cannot be unboxed to the enum
			// type.
			case 28: return _28(b, c);

			// An unknown key returns null instead of throwing.
			default: return null;

		}

	}

	/// <summary>
	/// A null object becomes the enum's zero value as the starting point; otherwise the boxed value
	/// is unboxed. Either way the enum Read ignores its starting value, so the result comes only
	/// from the stream.
	/// </summary>
	internal static object _28(object a, global::ProtoBuf.ProtoReader b)

	{

		return a == null ? (object)Read(default(global::GameLogic.ReplayDataType), b) : (object)Read((global::GameLogic.ReplayDataType) a, b);

	}

}
