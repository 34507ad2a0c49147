/*
 * Turns the XML array of basic guild emblems into a dictionary keyed by ID and serves lookups from
 * it. CreateData has to run before GetData. CheckValidityInTool only logs duplicate IDs from a
 * local dictionary and leaves Datas untouched.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GuildEmblemBasics")]
[Serializable]
public class GuildEmblemBasics : GameDataBase
{
	[XmlIgnore]
	public Dictionary< GuildEmblemBasicID, GuildEmblemBasic >		Datas;
	[XmlElement("GuildEmblemBasic")]
	public GuildEmblemBasic[]		ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< GuildEmblemBasicID, GuildEmblemBasic >	dicData = new Dictionary< GuildEmblemBasicID, GuildEmblemBasic >();
		foreach ( GuildEmblemBasic guildemblembasic in ArrayDatas )
		{
			if ( dicData.ContainsKey(guildemblembasic.ID) == true )
				Debug.LogError( " is duplicated : " + guildemblembasic.ID );
			else
				dicData.Add( guildemblembasic.ID, guildemblembasic );
		}
	}
	public override void CreateData()
	{
		Datas = new Dictionary< GuildEmblemBasicID, GuildEmblemBasic >();
		foreach ( GuildEmblemBasic guildemblembasic in ArrayDatas )
		{
			// Later rows whose ID is already present are logged and dropped, so the first one is
			// kept.
			if ( Datas.ContainsKey(guildemblembasic.ID) == true )
				Debug.LogError( " is duplicated : " + guildemblembasic.ID );
			else
				Datas.Add( guildemblembasic.ID, guildemblembasic );
		}
	}
	public GuildEmblemBasic	 GetData( GuildEmblemBasicID id )
	{
		GuildEmblemBasic	guildemblembasic;
		if ( Datas.TryGetValue(id, out guildemblembasic) == true )
			return guildemblembasic;
		// Unknown IDs return null.
		return null;
	}
}
