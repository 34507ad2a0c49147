/*
 * Loads the guild dungeon daily reward table from XML as an array and turns it into a lookup by
 * ID. CreateData must run before GetData, since GetData reads the dictionary it builds.
 * CheckValidityInTool runs the same duplicate scan into a local dictionary and keeps nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GuildDungeonDailyRewardDatas")]
[Serializable]
public class GuildDungeonDailyRewardDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary< GuildDungeonDailyRewardID, GuildDungeonDailyRewardData >		Datas;
	[XmlElement("GuildDungeonDailyRewardData")]
	public GuildDungeonDailyRewardData[]		ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< GuildDungeonDailyRewardID, GuildDungeonDailyRewardData >	dicData = new Dictionary< GuildDungeonDailyRewardID, GuildDungeonDailyRewardData >();
		foreach ( GuildDungeonDailyRewardData guilddungeondailyrewarddata in ArrayDatas )
		{
			if ( dicData.ContainsKey(guilddungeondailyrewarddata.ID) == true )
				Debug.LogError( " is duplicated : " + guilddungeondailyrewarddata.ID );
			else
				dicData.Add( guilddungeondailyrewarddata.ID, guilddungeondailyrewarddata );
		}
	}
	public override void CreateData()
	{
		Datas = new Dictionary< GuildDungeonDailyRewardID, GuildDungeonDailyRewardData >();
		foreach ( GuildDungeonDailyRewardData guilddungeondailyrewarddata in ArrayDatas )
		{
			// On a repeated ID the first row stays and later ones are only logged: IDs A, B, A
			// give two entries, holding the first A.
			if ( Datas.ContainsKey(guilddungeondailyrewarddata.ID) == true )
				Debug.LogError( " is duplicated : " + guilddungeondailyrewarddata.ID );
			else
				Datas.Add( guilddungeondailyrewarddata.ID, guilddungeondailyrewarddata );
		}
	}
	public GuildDungeonDailyRewardData	 GetData( GuildDungeonDailyRewardID id )
	{
		GuildDungeonDailyRewardData	guilddungeondailyrewarddata;
		if ( Datas.TryGetValue(id, out guilddungeondailyrewarddata) == true )
			return guilddungeondailyrewarddata;
		// A missing ID yields null rather than an exception, so callers must check.
		return null;
	}
}
