/*
 * Turns the XML array of guild skills into a dictionary keyed by ID. CreateData fills Datas,
 * keeping the first row for each ID and logging the rest, and GetData reads it, returning null
 * when the ID is absent. CheckValidityInTool logs the same duplicates without keeping its
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GuildSkillDatas")]
[Serializable]
public class GuildSkillDatas : GameDataBase
{
	[XmlIgnore]
	public Dictionary< GuildSkillID, GuildSkillData >		Datas;
	[XmlElement("GuildSkillData")]
	public GuildSkillData[]		ArrayDatas;

	public override void CheckValidityInTool()
	{
		Dictionary< GuildSkillID, GuildSkillData >	dicData = new Dictionary< GuildSkillID, GuildSkillData >();
		foreach ( GuildSkillData guildskilldata in ArrayDatas )
		{
			if ( dicData.ContainsKey(guildskilldata.ID) == true )
				Debug.LogError( " is duplicated : " + guildskilldata.ID );
			else
				dicData.Add( guildskilldata.ID, guildskilldata );
		}
	}
	public override void CreateData()
	{
		Datas = new Dictionary< GuildSkillID, GuildSkillData >();
		foreach ( GuildSkillData guildskilldata in ArrayDatas )
		{
			if ( Datas.ContainsKey(guildskilldata.ID) == true )
				Debug.LogError( " is duplicated : " + guildskilldata.ID );
			else
				Datas.Add( guildskilldata.ID, guildskilldata );
		}
	}
	/// <summary>
	/// Reads Datas, which has no initializer, so CreateData must have run before this.
	/// </summary>
	public GuildSkillData	 GetData( GuildSkillID id )
	{
		GuildSkillData	guildskilldata;
		if ( Datas.TryGetValue(id, out guildskilldata) == true )
			return guildskilldata;
		return null;
	}
}
