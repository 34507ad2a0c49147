/*
 * Declares protobuf-net message contracts for a login request, a dungeon entry request and a
 * header pairing an int tag with a byte array. At Start the component builds both requests,
 * passing each with its ZalretoDataType value to AddHeader against one memory stream. It then
 * copies that stream's bytes into a second stream and hands the copy to Dispatch.
 */
using UnityEngine;
using ProtoBuf;
using System.IO;

[ProtoContract]
public class ZalretoPkReqLogin
{
	/// <summary>
	/// ProtoMember numbers are the field numbers written to the wire, so changing one breaks
	/// reading data written earlier.
	/// </summary>
	[ProtoMember(1)]
	public long Uid;

	[ProtoMember(2)]
	public string AccountKey;

	[ProtoMember(3)]
	public string Nickname;

	[ProtoMember(4)]
	public DummyClass[] Dummys;
}

public class DummyClass
{
	public int i;
	public int j;
}

[ProtoContract]
public class ZalretoPkReqEnterDungeon
{
	[ProtoMember(1)]
	public string DungeonID;
}

[ProtoContract]
public class ZalretoHeader
{
	[ProtoMember(1)]
	public int tag;

	[ProtoMember(2)]
	public byte[] data;
}

public class TestProtobuf : MonoBehaviour
{
	void Start()
	{
		var stream = new MemoryStream();
		// The login request is added before the dungeon entry request, so it comes first in the
		// stream.
		AddLoginInfo(stream, 1, "tester", "testnick");
		AddEnterDungeonInfo(stream, "010101");

		// ToArray copies the whole buffer no matter where the stream is positioned, and the new
		// stream reads from position 0.
		var stream2 = new MemoryStream(stream.ToArray());
		Dispatch(stream2);
	}

	public void Dispatch(Stream stream)
	{

	}

	public _Ty Deserialize<_Ty>(byte[] data)
	{
		return default(_Ty);
	}

	public void AddLoginInfo(Stream destStream, int uid, string account, string nickname)
	{
		// The int uid widens to the long Uid field.
		var reqLogin = new ZalretoPkReqLogin()
		{
			Uid = uid,
			AccountKey = account,
			Nickname = nickname
		};

		// Two zeroed DummyClass entries fill the array.
		reqLogin.Dummys = new DummyClass[2];
		reqLogin.Dummys[0] = new DummyClass();
		reqLogin.Dummys[0].i = 0;
		reqLogin.Dummys[0].j = 0;

		reqLogin.Dummys[1] = new DummyClass();
		reqLogin.Dummys[1].i = 0;
		reqLogin.Dummys[1].j = 0;

		this.AddHeader(destStream, reqLogin, ZalretoDataType.Login);
	}

	public void AddEnterDungeonInfo(Stream destStream, string dungeonID)
	{
		var reqEnterDungeon = new ZalretoPkReqEnterDungeon()
		{
			DungeonID = dungeonID
		};

		this.AddHeader(destStream, reqEnterDungeon, ZalretoDataType.EnterDungeon);
	}

	public void AddHeader<T>(Stream destStream, T obj, ZalretoDataType tag)
	{
	}
}
