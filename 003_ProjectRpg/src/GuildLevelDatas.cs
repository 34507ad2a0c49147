/*
 * Builds the guild level lookup: ArrayDatas comes from XML, and CreateData copies it into Datas
 * keyed by ID, keeping the first row for each ID. GetData reads from that dictionary and returns
 * null for an absent ID. CheckValidityInTool runs the duplicate check on its own, into a
 * dictionary it discards.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GuildLevelDatas")]
[Serializable]
public class GuildLevelDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary< GuildLevelID, GuildLevelData >		Datas;
	[XmlElement("GuildLevelData")]
	public GuildLevelData[]		ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< GuildLevelID, GuildLevelData >	dicData = new Dictionary< GuildLevelID, GuildLevelData >();
		foreach ( GuildLevelData guildleveldata in ArrayDatas )
		{
			if ( dicData.ContainsKey(guildleveldata.ID) == true )
				Debug.LogError( " is duplicated : " + guildleveldata.ID );
			else
				dicData.Add( guildleveldata.ID, guildleveldata );
		}
	}
	public override void CreateData()
	{
		Datas = new Dictionary< GuildLevelID, GuildLevelData >();
		foreach ( GuildLevelData guildleveldata in ArrayDatas )
		{
			if ( Datas.ContainsKey(guildleveldata.ID) == true )
				Debug.LogError( " is duplicated : " + guildleveldata.ID );
			else
				Datas.Add( guildleveldata.ID, guildleveldata );
		}
	}
	public GuildLevelData	 GetData( GuildLevelID id )
	{
		GuildLevelData	guildleveldata;
		// Depends on CreateData having filled Datas first.
		if ( Datas.TryGetValue(id, out guildleveldata) == true )
			return guildleveldata;
		return null;
	}
}
